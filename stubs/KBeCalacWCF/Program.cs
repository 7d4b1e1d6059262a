// Stand-in of the Kactus application server, which can't be had here: it hosts the contract
// IKBeCalacWCF with WCF's ServiceHost on loopback, for KBeCalacBD's example and tests.
// Its answers are computed from what it receives; it keeps the providers' data in memory.
// Under Mono, WCF leaves out the known types that the contract declares on its operations, so an
// object[] can't cross where the contract says object: AS_DataRequest answers its items joined
// with commas, and a MIDAS data packet is best sent as a byte array, as Delphi sends it.
// Run: mono KBeCalacWCF.exe port user password
using System;
using System.Collections.Generic;
using System.ServiceModel;
using System.ServiceModel.Description;
using System.Threading;
using KBeCalacBD.ServiceReference;

namespace KBeCalacWCF
{
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.PerSession)]
    public class KBeCalacService : IKBeCalacWCF
    {
        static string user, password;
        string sessionUser;
        readonly Dictionary<string, object> data = new Dictionary<string, object>();
        readonly Dictionary<string, object> parameters = new Dictionary<string, object>();

        public static ServiceHost Open(int port, string user, string password)
        {
            KBeCalacService.user = user;
            KBeCalacService.password = password;
            ServiceHost host = new ServiceHost(typeof(KBeCalacService));
            host.AddServiceEndpoint(typeof(IKBeCalacWCF), new NetTcpBinding(SecurityMode.Transport),
                "net.tcp://127.0.0.1:" + port + "/" + typeof(IKBeCalacWCF).Name);
            host.Description.Behaviors.Find<ServiceDebugBehavior>().IncludeExceptionDetailInFaults = true;
            host.Open();
            return host;
        }

        static void Main(string[] args)
        {
            using (ServiceHost host = Open(int.Parse(args[0]), args[1], args[2]))
            {
                Console.WriteLine("KBeCalacWCF listening on " + host.Description.Endpoints[0].Address);
                Thread.Sleep(Timeout.Infinite);
            }
        }

        void LoggedIn()
        {
            if (sessionUser == null)
                throw new FaultException("La sesión no ha sido iniciada");
        }

        public int ProgramLogin(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            pDataOUT = null;
            pStError = "";
            if (pDataIN == null || pDataIN.Length < 2 || !user.Equals(pDataIN[0]) || !password.Equals(pDataIN[1]))
            {
                pStError = "Usuario o clave incorrectos";
                return 1;
            }
            sessionUser = user;
            pDataOUT = new object[] { user };
            return 0;
        }

        public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
        {
            LoggedIn();
            data[ProviderName] = Delta;
            ErrorCount = 0;
            return null;
        }

        public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object[] Params, ref object OwnerData)
        {
            LoggedIn();
            object records;
            data.TryGetValue(ProviderName, out records);
            RecsOut = records == null ? 0 : (records as object[] ?? new object[] { records }).Length;
            return records;
        }

        public object AS_DataRequest(string ProviderName, object[] Data)
        {
            LoggedIn();
            return string.Join(",", Data);
        }

        public object AS_GetProviderNames()
        {
            LoggedIn();
            return string.Join(",", data.Keys);
        }

        public object AS_GetParams(string ProviderName, ref object OwnerData)
        {
            LoggedIn();
            object value;
            parameters.TryGetValue(ProviderName, out value);
            return value;
        }

        public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData)
        {
            LoggedIn();
            return Row;
        }

        public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
        {
            LoggedIn();
            parameters[ProviderName] = Params;
        }

        public int Generic(object[] pDataIN, out object[] pDataOUT)
        {
            LoggedIn();
            pDataOUT = pDataIN;
            return pDataIN.Length;
        }

        public DateTime BuscarFechaServidor()
        {
            LoggedIn();
            return DateTime.Now;
        }

        public void ActualizarSalidas(string pStCodProg)
        {
            LoggedIn();
            Console.WriteLine("ActualizarSalidas: " + pStCodProg);
        }

        public void BuscarPathProgramaArreglo(object[] pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object[] pDataOUT)
        {
            LoggedIn();
            pDataOUT = pArrPrograma;
        }

        public int GenerarRMT(object[] pDataIN)
        {
            LoggedIn();
            return pDataIN.Length;
        }

        public void AsignaEmpresa(object[] pDataIN)
        {
            LoggedIn();
            Console.WriteLine("AsignaEmpresa: " + string.Join(", ", pDataIN));
        }

        public int EjecutarSQL(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            LoggedIn();
            pDataOUT = pDataIN;
            pStError = "";
            return 0;
        }
    }
}

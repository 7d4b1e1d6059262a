/*
 * Runs KBeCalacBD.KBeCalac against the in-process KBeCalacService over net.tcp on loopback, with a
 * new host for each test, because xUnit builds a new instance of this class per test and disposes
 * it afterwards. Most tests take a client from Connect, which calls Set_Appserver before
 * ProgramLogin; every test keeps that order. Server faults reach the test as COMException, and the
 * test checks the server's text inside its message. The service echoes or counts what it receives,
 * so each expected value follows from what the test sent.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.ServiceModel;
using System.Text;
using KBeCalacWCF;
using Xunit;

namespace KBeCalac.Tests
{
    public class KBeCalacTests : IDisposable
    {
        readonly int port;
        ServiceHost host;

        public KBeCalacTests()
        {
            // Binding to port 0 lets the system choose a free port; the listener is stopped at
            // once so the host can open on that port.
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            // Login and the login test send this same user and password pair.
            host = KBeCalacService.Open(port, "usuario", "clave");
        }

        public void Dispose()
        {
            // The dropped-session test reassigns host, so this closes whichever host is current.
            host.Close();
        }

        KBeCalacBD.KBeCalac Connect()
        {
            KBeCalacBD.KBeCalac kbe = new KBeCalacBD.KBeCalac();
            kbe.Set_Appserver("localhost", port.ToString());
            Login(kbe);
            return kbe;
        }

        static void Login(KBeCalacBD.KBeCalac kbe)
        {
            object dataOut;
            string error;
            Assert.Equal(0, kbe.ProgramLogin(new object[] { "usuario", "clave" }, out dataOut, out error));
        }

        [Fact]
        public void ProgramLogin_AcceptsTheRightPairAndRefusesAWrongPassword()
        {
            KBeCalacBD.KBeCalac kbe = new KBeCalacBD.KBeCalac();
            kbe.Set_Appserver("localhost", port.ToString());
            object dataOut;
            string error;
            // A wrong password gives a nonzero code and the server's text in error, and the same
            // client can still log in afterwards.
            Assert.NotEqual(0, kbe.ProgramLogin(new object[] { "usuario", "otra" }, out dataOut, out error));
            Assert.Equal("Usuario o clave incorrectos", error);

            Assert.Equal(0, kbe.ProgramLogin(new object[] { "usuario", "clave" }, out dataOut, out error));
            Assert.Equal(new object[] { "usuario" }, (object[])dataOut);
            kbe.Dispose();
        }

        [Fact]
        public void BuscarFechaServidor_GivesTheServersDate()
        {
            using (KBeCalacBD.KBeCalac kbe = Connect())
                Assert.InRange(kbe.BuscarFechaServidor(), DateTime.Now.AddMinutes(-1), DateTime.Now.AddMinutes(1));
        }

        [Fact]
        public void Generic_SendsTheDataAndDBNullAsOneEmptyString()
        {
            using (KBeCalacBD.KBeCalac kbe = Connect())
            {
                object dataOut;
                Assert.Equal(2, kbe.Generic(new object[] { "EMPRESA", 7 }, out dataOut));
                Assert.Equal(new object[] { "EMPRESA", 7 }, (object[])dataOut);

                // Passing DBNull.Value instead of an array reaches the server as a one-item array
                // holding an empty string, which is why the count is 1.
                Assert.Equal(1, kbe.Generic(DBNull.Value, out dataOut));
                Assert.Equal(new object[] { "" }, (object[])dataOut);
            }
        }

        [Fact]
        public void EjecutarSQL_BuscarPathProgramaArreglo_GenerarRMT_GiveTheServersAnswer()
        {
            using (KBeCalacBD.KBeCalac kbe = Connect())
            {
                object dataOut;
                string error;
                Assert.Equal(0, kbe.EjecutarSQL(new object[] { "SELECT 1" }, out dataOut, out error));
                Assert.Equal(new object[] { "SELECT 1" }, (object[])dataOut);
                Assert.Equal("", error);

                kbe.BuscarPathProgramaArreglo(new object[] { "NM001", "NM002" }, "", "A", "usuario", out dataOut);
                Assert.Equal(new object[] { "NM001", "NM002" }, (object[])dataOut);

                // The service returns the number of items it received: 1, 2 and 3 give 3.
                Assert.Equal(3, kbe.GenerarRMT(new object[] { 1, 2, 3 }));
            }
        }

        [Fact]
        public void AsignaEmpresa_ActualizarSalidas_ReachTheServerOnlyAfterALogin()
        {
            using (KBeCalacBD.KBeCalac kbe = new KBeCalacBD.KBeCalac())
            {
                kbe.Set_Appserver("localhost", port.ToString());
                // Before a login, the service's LoggedIn check raises a fault, and the client
                // passes it on as a COMException carrying the fault's text.
                COMException error = Assert.Throws<COMException>(() => kbe.AsignaEmpresa(new object[] { "01" }));
                Assert.Contains("La sesión no ha sido iniciada", error.Message);
                error = Assert.Throws<COMException>(() => kbe.ActualizarSalidas("NM001"));
                Assert.Contains("La sesión no ha sido iniciada", error.Message);

                Login(kbe);
                kbe.AsignaEmpresa(new object[] { "01" });
                kbe.ActualizarSalidas("NM001");
            }
        }

        [Fact]
        public void MidasProvider_KeepsAndGivesBackTheProvidersData()
        {
            using (KBeCalacBD.KBeCalac kbe = Connect())
            {
                byte[] packet = Encoding.UTF8.GetBytes("Ana;Luis");
                object ownerData = null;
                int errorCount, recsOut;
                // The service stores the packet under Empleados and returns null, which reaches
                // the caller as DBNull.Value.
                Assert.Equal(DBNull.Value, kbe.AS_ApplyUpdates("Empleados", packet, -1, out errorCount, ref ownerData));
                Assert.Equal(0, errorCount);

                object parameters = DBNull.Value;
                Assert.Equal(packet, kbe.AS_GetRecords("Empleados", -1, out recsOut, 0, null, ref parameters, ref ownerData));
                // The stored value is one byte array, not an object array, so the service counts
                // it as one record.
                Assert.Equal(1, recsOut);
                // Only Empleados holds data, so the comma-joined list is that single name.
                Assert.Equal("Empleados", kbe.AS_GetProviderNames());

                object executeParams = "01";
                // AS_Execute stores executeParams under Nomina, and AS_GetParams reads the same
                // value back.
                kbe.AS_Execute("Nomina", "UPDATE", ref executeParams, ref ownerData);
                Assert.Equal("01", kbe.AS_GetParams("Nomina", ref ownerData));

                // DBNull.Value arrives as one empty string, and joining a single empty item with
                // commas gives "".
                Assert.Equal("", kbe.AS_DataRequest("Empleados", DBNull.Value));
                Assert.Equal("Ana", kbe.AS_RowRequest("Empleados", "Ana", 1, ref ownerData));
            }
        }

        [Fact]
        public void DroppedSession_ExpiresAndWorksAgainAfterANewLogin()
        {
            using (KBeCalacBD.KBeCalac kbe = Connect())
            {
                // Restarting the host on the same port drops the client's session; the service
                // never sends the expired-session text, so the client produces that message
                // itself.
                host.Close();
                host = KBeCalacService.Open(port, "usuario", "clave");

                COMException error = Assert.Throws<COMException>(() => kbe.BuscarFechaServidor());
                Assert.Contains("Su Sesión ha expirado, por favor ingrese nuevamente", error.Message);

                // Calling Set_Appserver again gives a working channel, but a login is still needed
                // because the new session has no user yet.
                kbe.Set_Appserver("localhost", port.ToString());
                Login(kbe);
                object dataOut;
                Assert.Equal(1, kbe.Generic(new object[] { "x" }, out dataOut));
            }
        }

        [Fact]
        public void Dispose_ClosesTheChannel()
        {
            KBeCalacBD.KBeCalac kbe = Connect();
            kbe.Dispose();
            // Any call made after Dispose fails with a COMException.
            Assert.Throws<COMException>(() => kbe.BuscarFechaServidor());
        }
    }
}

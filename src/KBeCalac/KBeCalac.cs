/*
 * Exposes a remote WCF service to COM clients through a COM-visible interface and the Midas
 * IAppServer interface. Each method converts COM variant arguments (DBNull, plain object) into the
 * object[] shapes the IKBeCalacWCF contract expects, then forwards the call over the channel held
 * in com. Callers must call Set_Appserver first to create the channel, then ProgramLogin, whose
 * input is kept so a reconnect can replay it. On a CommunicationException every wrapped call
 * except ProgramLogin rebuilds the channel, logs in again through InicializaServer and retries
 * once. Other failures raised inside the try blocks are rethrown as COMException so COM clients
 * receive an error HRESULT.
 */
using System;
using System.ServiceModel;
using System.Runtime.InteropServices;
using KactusDiscovery;
using KBeCalacBD.ServiceReference;

namespace KBeCalacBD
{
    /// <summary>
    /// COM contract with a fixed GUID; array-valued arguments are typed as object because COM hands
    /// them over as variants, and the class casts them to object[] before calling the service.
    /// </summary>
    [ComVisibleAttribute(true), Guid("9BD18590-DC56-4FCD-83ED-64110DBDC4A3")]
    public interface IKBeCalac
    {
        void Set_Appserver(string host, string port);
        int ProgramLogin(object p_data_in, out object p_data_out, out string p_txtError);
        int Generic(object pDataIN, out object pDataOUT);
        DateTime BuscarFechaServidor();
        void ActualizarSalidas(string pStCodProg);
        void BuscarPathProgramaArreglo(object pArrPrograma, string pStParams, string pStTipUsua,
           string pStCodUsua, out object pDataOUT);
        int GenerarRMT(object pDataIN);
        void AsignaEmpresa(object pDataIN);
        int EjecutarSQL(object pDataIN, out object pDataOUT, out String pStError);
    }

    /// <summary>
    /// AutoDual exposes the class members directly to late- and early-bound COM clients under the
    /// ProgId, in addition to IKBeCalac and IAppServer.
    /// </summary>
    [ComVisibleAttribute(true), ClassInterfaceAttribute(ClassInterfaceType.AutoDual), Guid("40C85C0D-EDA8-4452-A324-54C8462A3EA7"), ProgId("KBeCalacBD.KBeCalac")]
    public class KBeCalac : IKBeCalac, Midas.IAppServer, IDisposable
    {
        /// <summary>
        /// Service channel; it is null until Set_Appserver runs and is replaced on every reconnect,
        /// so any call made before Set_Appserver ends in the generic Exception handler.
        /// </summary>
        IKBeCalacWCF com;
        /// <summary>
        /// Login input kept by ProgramLogin so InicializaServer can repeat the same login after a
        /// communication failure.
        /// </summary>
        object g_data_in;
        object g_data_out;
        /// <summary>
        /// Receives the error text of the replayed login; InicializaServer throws it when that
        /// login returns a non-zero code.
        /// </summary>
        string g_Txterror;
        string g_host;
        string g_port;
        /// <summary>
        /// Spanish session-expired text appended to the exception type name when a call times out.
        /// </summary>
        string Message = @"Su Sesión ha expirado, por favor ingrese nuevamente";

        #region Constructores
        public KBeCalac()
        {

        }
        #endregion

        #region MIDAS INTERFACE

        #region IAppServer Members

        /// <summary>
        /// Forwards a delta to the service provider; ErrorCount and OwnerData come back through
        /// out/ref from whichever attempt succeeds.
        /// </summary>
        public Object AS_ApplyUpdates(String ProviderName, Object Delta, Int32 MaxErrors, out Int32 ErrorCount, ref Object OwnerData)
        {
            object _RT;

            try
            {
                _RT = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out  ErrorCount, ref OwnerData);
                // A null result is turned into DBNull.Value so the COM caller receives a
                // database-null variant instead of an empty reference.
                return _RT == null ? DBNull.Value : _RT;
            }
            catch (FaultException ex)
            {
                // FaultException derives from CommunicationException, so it must be caught first;
                // otherwise a server-side fault would trigger a reconnect and retry instead of
                // being reported.
                throw new COMException(ex.Message);

            }
            catch (CommunicationException ex)
            {
                // Reconnects, logs in again with the saved credentials and retries once; the retry
                // runs outside the try, so a second failure reaches the caller as the raw
                // exception rather than a COMException.
                InicializaServer();
                _RT = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out  ErrorCount, ref OwnerData);

                return _RT == null ? DBNull.Value : _RT;

            }
            catch (TimeoutException ex)
            {
                // TimeoutException is not a CommunicationException, so a timeout is never retried
                // and surfaces as the type name followed by the session-expired text.
                throw new COMException(ex.GetType().FullName + Message);

            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }


        /// <summary>
        /// Normalises the COM Params variant into the object[] the contract requires before asking
        /// the provider for records.
        /// </summary>
        public Object AS_GetRecords(String ProviderName, Int32 Count, out Int32 RecsOut, Int32 Options, String CommandText, ref Object Params, ref Object OwnerData)
        {
            Object[] arobj = null;
            // A null CommandText becomes an empty string before it is sent to the service.
            if (CommandText == null) CommandText = "";
            // DBNull cannot be sent as a parameter, so it is replaced by an empty string, which
            // then falls into the single-element wrap below.
            if (Params is DBNull)
                Params = "";

            // An existing array is passed as is; any other value is wrapped, e.g. Params = 5
            // becomes { 5 }, DBNull becomes { "" } and null becomes { null }.
            if ((Params is Object[]) && !(Params is DBNull))
                arobj = (Object[])Params;
            else
            {
                arobj = new Object[1];
                arobj[0] = Params;
            }
            try
            {
                var retorno = com.AS_GetRecords(ProviderName, Count, out  RecsOut, Options, CommandText, ref arobj, ref OwnerData);
                // The caller always gets Params back as an empty string; whatever the service
                // wrote into arobj through ref stays local to this method.
                Params = "";
                return retorno;
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException ex)
            {
                InicializaServer();

                var retorno = com.AS_GetRecords(ProviderName, Count, out  RecsOut, Options, CommandText, ref arobj, ref OwnerData);
                Params = "";
                return retorno;

            }
            catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + Message);

            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }
        /// <summary>
        /// Forwards a provider data request; Data must be DBNull or an object[].
        /// </summary>
        public Object AS_DataRequest(String ProviderName, Object Data)
        {
            Object[] arobj = null;
            // This cast runs before the try, so a non-array Data escapes as an
            // InvalidCastException rather than a COMException.
            if (!(Data is DBNull))
                arobj = (object[])Data;
            else
            {
                arobj = new Object[1] { "" };
            }
            try
            {
                return com.AS_DataRequest(ProviderName, arobj);
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException ex)
            {
                InicializaServer();
                return com.AS_DataRequest(ProviderName, arobj);

            }
            catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + Message);

            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }
        /// <summary>
        /// Asks the service for its provider list, using the same reconnect-and-retry pattern.
        /// </summary>
        public Object AS_GetProviderNames()
        {
            try
            {
                return com.AS_GetProviderNames();
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException ex)
            {
                InicializaServer();
                return com.AS_GetProviderNames();

            }
            catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + Message);

            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }
        public Object AS_GetParams(String ProviderName, ref Object OwnerData)
        {
            try
            {
                return  com.AS_GetParams(ProviderName, ref OwnerData);  
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException ex)
            {
                InicializaServer();
                return com.AS_GetParams(ProviderName, ref OwnerData);

            }
            catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + Message);

            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }
        public Object AS_RowRequest(String ProviderName, Object Row, Int32 RequestType, ref Object OwnerData)
        {
            try
            {
                return com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException ex)
            {
                InicializaServer();
                return com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
            }
            catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + Message);

            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }
        /// <summary>
        /// Params and OwnerData are passed by ref, so values written by the service flow straight
        /// back to the COM caller.
        /// </summary>
        public void AS_Execute(String ProviderName, String CommandText, ref Object Params, ref Object OwnerData)
        {

            try
            { com.AS_Execute(ProviderName, CommandText, ref Params, ref OwnerData); }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException ex)
            {
                InicializaServer();
                com.AS_Execute(ProviderName, CommandText, ref Params, ref OwnerData);

            }
            catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + Message);

            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }
        #endregion

        #endregion

        #region server kactusBase
        /// <summary>
        /// Rebuilds the channel from the stored host and port, then replays the last login;
        /// ProgramLogin must have been called once before, or g_data_in is null.
        /// </summary>
        private void InicializaServer()
        {
            Set_Appserver(g_host, g_port);

            // The replayed login wraps its own failures as COMException, and a non-zero result
            // code aborts the pending retry with the server's error text.
            if (ProgramLogin(g_data_in, out g_data_out, out g_Txterror) != 0)
                throw new COMException(g_Txterror);
        }

        /// <summary>
        /// Stores the endpoint for later reconnects and builds a fresh channel through
        /// ServiceWrapper, discarding the previous one held in com.
        /// </summary>
        public void Set_Appserver(string host, string port)
        {
            g_host = host;
            g_port = port;
            ServiceWrapper<IKBeCalacWCF> sw = new ServiceWrapper<IKBeCalacWCF>(host, port);
            com = sw.Channel;
        }

        /// <summary>
        /// Logs in on the current channel; unlike the other calls it never reconnects, and every
        /// failure becomes a COMException carrying only the message, without the exception type
        /// name.
        /// </summary>
        public int ProgramLogin(object p_data_in, out object p_data_out, out string p_txtError)
        {
            try
            {
                // Saved before the cast, so a later reconnect replays exactly what the caller
                // passed, even when this attempt fails.
                g_data_in = p_data_in;
                object[] data_in = (object[])p_data_in;
                object[] pDataOUT;
                // The return code is passed through unchanged; InicializaServer treats any value
                // other than 0 as a failed login.
                int valor = com.ProgramLogin(data_in, out  pDataOUT, out  p_txtError);
                p_data_out = pDataOUT;
                return valor;
            }
            catch (FaultException e)
            {
                throw new COMException(e.Message);
            }
            catch (CommunicationException e)
            {
                if (((IClientChannel)com).State != CommunicationState.Opened)
                    throw new COMException(e.Message);


                throw new COMException(e.Message);

            }
            catch (TimeoutException e)
            {
                throw new COMException(e.Message);

            }
            catch (Exception e)
            {

                throw new COMException(e.Message);
            }
        }
        private void OnChannelFaulted(object sender, EventArgs e)
        {
        }
        /// <summary>
        /// Generic service call; DBNull input is sent as { "" } and any other input must already be
        /// an object[].
        /// </summary>
        public int Generic(object pDataIN, out object pDataOUT)
        {
            object[] vdata_in;
            // The conversion happens outside the try, so a non-array input throws
            // InvalidCastException directly to the caller.
            if (pDataIN is DBNull)
                vdata_in = new Object[1] { "" };
            else
                vdata_in = (Object[])pDataIN;
            object[] pDataOut;
            int valor;
            try
            {
                valor = com.Generic(vdata_in, out pDataOut);
                pDataOUT = pDataOut;
                return valor;

            }
            catch (FaultException e)
            {
                throw new COMException(e.Message);
            }
            catch (CommunicationException e)
            {
                InicializaServer();
                valor = com.Generic(vdata_in, out pDataOut);
                pDataOUT = pDataOut;
                return valor;

            }
            catch (TimeoutException e)
            {
                throw new COMException(e.GetType().FullName + Message);

            }
            catch (Exception e)
            {

                throw new COMException(e.GetType().FullName + e.Message);
            }
        }



        /// <summary>
        /// Returns the server's date and time, reconnecting once on a communication failure.
        /// </summary>
        public DateTime BuscarFechaServidor()
        {
            try
            {
                return com.BuscarFechaServidor();

            }
            catch (FaultException e)
            {
                throw new COMException(e.Message);
            }
            catch (CommunicationException e)
            {
                InicializaServer();
                return com.BuscarFechaServidor();

            }
            catch (TimeoutException e)
            {
                throw new COMException(e.GetType().FullName + Message);

            }
            catch (Exception e)
            {

                throw new COMException(e.GetType().FullName + e.Message);
            }
        }
        /// <summary>
        /// Sends a program code to the service with no result; only exceptions signal failure.
        /// </summary>
        public void ActualizarSalidas(string pStCodProg)
        {
            try
            {
                com.ActualizarSalidas(pStCodProg);

            }
            catch (FaultException e)
            {
                throw new COMException(e.Message);
            }
            catch (CommunicationException e)
            {
                InicializaServer();
                com.ActualizarSalidas(pStCodProg);

            }
            catch (TimeoutException e)
            {
                throw new COMException(e.GetType().FullName + Message);

            }
            catch (Exception e)
            {

                throw new COMException(e.GetType().FullName + e.Message);
            }
        }

        /// <summary>
        /// The cast sits inside the try, so a non-array pArrPrograma is reported as a COMException;
        /// the retry branch repeats the cast after reconnecting.
        /// </summary>
        public void BuscarPathProgramaArreglo(object pArrPrograma, string pStParams, string pStTipUsua,
            string pStCodUsua, out object pDataOUT)
        {
            try
            {
                object[] objPrograma = (object[])pArrPrograma;
                object[] pDataOut;
                com.BuscarPathProgramaArreglo(objPrograma, pStParams, pStTipUsua, pStCodUsua, out pDataOut);
                pDataOUT = pDataOut;
            }
            catch (FaultException e)
            {
                throw new COMException(e.Message);
            }
            catch (CommunicationException e)
            {
                InicializaServer();
                object[] objPrograma = (object[])pArrPrograma;
                object[] pDataOut;
                com.BuscarPathProgramaArreglo(objPrograma, pStParams, pStTipUsua, pStCodUsua, out pDataOut);
                pDataOUT = pDataOut;
            }
            catch (TimeoutException e)
            {
                throw new COMException(e.GetType().FullName + Message);

            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + e.Message);
            }
        }

        /// <summary>
        /// Casting inside the try means a wrong argument type becomes a COMException prefixed with
        /// InvalidCastException's type name.
        /// </summary>
        public int GenerarRMT(object pDataIN)
        {
            object[] pDataIn;
            try
            {
                pDataIn = (Object[])pDataIN;
                return com.GenerarRMT(pDataIn);

            }
            catch (FaultException e)
            {
                throw new COMException(e.Message);
            }
            catch (CommunicationException e)
            {
                InicializaServer();
                pDataIn = (Object[])pDataIN;
                return com.GenerarRMT(pDataIn);


            }
            catch (TimeoutException e)
            {
                throw new COMException(e.GetType().FullName + Message);

            }
            catch (Exception e)
            {

                throw new COMException(e.GetType().FullName + e.Message);
            }
        }

        /// <summary>
        /// Sends an object[] to the service with no result; the cast is repeated in the retry
        /// branch because the reconnect may follow it.
        /// </summary>
        public void AsignaEmpresa(object pDataIN)
        {
            object[] pDataIn;
            try
            {
                pDataIn = (Object[])pDataIN;
                com.AsignaEmpresa(pDataIn);

            }
            catch (FaultException e)
            {
                throw new COMException(e.Message);
            }
            catch (CommunicationException e)
            {
                InicializaServer();
                pDataIn = (Object[])pDataIN;
                com.AsignaEmpresa(pDataIn);

            }
            catch (TimeoutException e)
            {
                throw new COMException(e.GetType().FullName + Message);

            }
            catch (Exception e)
            {

                throw new COMException(e.GetType().FullName + e.Message);
            }
        }

        /// <summary>
        /// Runs the service's SQL operation; the integer result and pStError come straight from the
        /// service on the successful attempt.
        /// </summary>
        public int EjecutarSQL(object pDataIN, out object pDataOUT, out String pStError)
        {
            object[] pDataIn, pDataOut;
            int valor;
            try
            {
                pDataIn = (Object[])pDataIN;
                valor = com.EjecutarSQL(pDataIn, out pDataOut, out  pStError);
                pDataOUT = pDataOut;
                return valor;

            }
            catch (FaultException e)
            {
                throw new COMException(e.Message);
            }
            catch (CommunicationException e)
            {
                InicializaServer();
                pDataIn = (Object[])pDataIN;
                valor = com.EjecutarSQL(pDataIn, out pDataOut, out  pStError);
                pDataOUT = pDataOut;
                return valor;


            }
            catch (TimeoutException e)
            {
                throw new COMException(e.GetType().FullName + Message);

            }
            catch (Exception e)
            {

                throw new COMException(e.GetType().FullName + e.Message);
            }
        }




        #endregion

        #region IDisposable Members

        /// <summary>
        /// Releases the channel, using Abort when it is faulted because Close on a faulted WCF
        /// channel throws.
        /// </summary>
        public void Dispose()
        {
            if (com != null)
            {
                if (((IClientChannel)com).State == CommunicationState.Faulted)
                {
                    ((IClientChannel)com).Abort();
                }
                else
                {
                    ((IClientChannel)com).Close();
                }
            }
        }

        #endregion
    }


}

/*
 * Exposes a remote application server to COM clients. AppServerGateway takes COM-style variant
 * arguments, casts or wraps them into the object arrays the WCF contract IAppServerService
 * expects, forwards each call over the channel held in com, and hands the results back.
 * Set_Appserver must run first to open that channel and record host and port, and ProgramLogin
 * then records the login data; InicializaServer replays both to rebuild the session. Some calls
 * answer a CommunicationException, and AS_GetRecords also a TimeoutException, by rebuilding the
 * session once and repeating the call, while the rest turn each failure into a COMException.
 * Dispose closes the channel, or aborts it if it has faulted.
 */
using Midas;
using System;
using System.Runtime.InteropServices;
using System.ServiceModel;
using KactusDiscovery;
using AppServerClient.ServiceReference;

namespace AppServerClient
{
    /// <summary>
    /// COM lays these members out in declaration order under the fixed Guid, so reordering them or
    /// changing a signature changes the interface that compiled COM clients bind to.
    /// </summary>
    [ComVisible(true)]
    [Guid("6076B7E7-CC39-42F6-9148-6603BA8C7129")]
    public interface IAppServerGateway
    {
        void Set_Appserver(string host, string port);
        int ProgramLogin(object p_data_in, out object p_data_out, out string p_txtError);
        int Generic(object pDataIN, out object pDataOUT);
        DateTime BuscarFechaServidor();
        void ActualizarSalidas(string pStCodProg);
        void BuscarPathProgramaArreglo(object pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua,
            out object pDataOUT);
        int GenerarRMT(object pDataIN);
        void AsignaEmpresa(object pDataIN);
        int EjecutarSQL(object pDataIN, out object pDataOUT, out string pStError);
    }

    /// <summary>
    /// AutoDual gives COM clients a class interface with every public method, which is how the AS_
    /// methods, absent from IAppServerGateway, reach callers that create the object through this
    /// ProgId.
    /// </summary>
    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.AutoDual)]
    [ProgId("KNmCcdepBD.KNmCcdep")]
    [Guid("257D7BE7-979D-4143-BE14-F4A69E3D41BE")]
    public class AppServerGateway : IAppServerGateway, IAppServer, System.IDisposable
    {
        #region "Reconnect"

        /// <summary>
        /// Appended to the exception type name on timeouts and some communication failures; the AS_
        /// methods and Generic join the two with no separator, the later methods with two spaces,
        /// e.g. "System.TimeoutException" followed directly by this text.
        /// </summary>
        private string Message = "El tiempo de inactividad ha sido superado, por favor ingrese nuevamente";

        /// <summary>
        /// COM creation through the ProgId needs this public parameterless constructor; com stays
        /// null until Set_Appserver runs, and a call made before that fails with a
        /// NullReferenceException that the catch-all blocks turn into a COMException.
        /// </summary>
        public AppServerGateway()
        {
        }

        /// <summary>
        /// Rebuilds the session after a lost connection by reopening the channel with the host and
        /// port saved by Set_Appserver and logging in again with the data saved by the last
        /// ProgramLogin, so both must have been called before any retry path runs.
        /// </summary>
        private void InicializaServer()
        {
            Set_Appserver(g_host, g_port);
            // Only a result of 1 counts as a failed login here, and the server's error text
            // becomes the exception message; ProgramLogin's own communication and timeout failures
            // come back as 0, not 1.
            if (ProgramLogin(g_data_in, out g_data_out, out g_Txterror) == 1)
                throw new COMException(g_Txterror);
        }

        #endregion


        /// <summary>
        /// The WCF channel proxy; every forwarding method calls through it, and Set_Appserver
        /// replaces it, so a reconnect during one call also changes the channel used by all later
        /// calls on this object.
        /// </summary>
        private IAppServerService com;
        /// <summary>
        /// g_data_in holds the argument of the last ProgramLogin for replay; g_data_out and
        /// g_Txterror only receive the outputs of that replay.
        /// </summary>
        object g_data_in, g_data_out;
        string g_Txterror;
        string g_host, g_port;

        #region "AppServer Migrado"

        public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
        {
            try
            {
                object result_value = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                // A null result is returned as DBNull.Value, which COM interop passes as a Null
                // variant instead of an Empty one.
                return result_value == null ? DBNull.Value : result_value;
            }
            catch (System.ServiceModel.FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException)
            {
                // The repeat sits inside the catch block, so an exception from it reaches the
                // caller unwrapped rather than as a COMException; the other retry paths behave the
                // same way.
                InicializaServer();
                object result = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                return result == null ? DBNull.Value : result;
            }
            catch (TimeoutException exep)
            {
                // A timeout does not show whether the server applied the delta, so it is not repeated.
                throw new COMException(exep.GetType().FullName + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }

        public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object Params, ref object OwnerData)
        {

            // The service always gets a string, never null, for CommandText.
            if (CommandText == null)
                CommandText = "";

            // DBNull becomes "" and is then wrapped below, so DBNull is sent as {""}; a single
            // non-array value such as 5 is sent as {5}, and an object[] is passed through as is.
            if (Params is DBNull)
                Params = "";

            object[] PARAM;

            if ((Params is object[]) && !(Params is DBNull))
                PARAM = (object[])Params;
            else
            {
                PARAM = new object[1];
                PARAM[0] = Params;
            }
            try
            {
                object result = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref PARAM, ref OwnerData);
                // Params comes back to the caller as an empty string whatever the service wrote
                // into PARAM.
                Params = "";
                return result;
            }
            catch (System.ServiceModel.FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException)
            {
                InicializaServer();
                object result = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref PARAM, ref OwnerData);
                Params = "";
                return result;
            }
            catch (TimeoutException)
            {
                // Unlike the other AS_ calls, a timeout here also gets a new session and one
                // repeat of the read.
                InicializaServer();
                object result = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref PARAM, ref OwnerData);
                Params = "";
                return result;
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }

        }
        public object AS_DataRequest(string ProviderName, object Data)
        {
            object[] PARAM;

            // Anything other than DBNull must already be object[]; the cast sits outside the try
            // block, so a failed cast is not turned into a COMException. DBNull is sent as {""}.
            if (!(Data is DBNull))
                PARAM = (object[])Data;
            else
            {
                PARAM = new object[1];
                PARAM[0] = "";
            }
            
            try
            {
                return com.AS_DataRequest(ProviderName, PARAM);
            }
            catch (System.ServiceModel.FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException)
            {
                InicializaServer();
                return com.AS_DataRequest(ProviderName, PARAM);
            }
            catch (TimeoutException exep)
            {
                throw new COMException(exep.GetType().FullName + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }

        }
        public object AS_GetProviderNames()
        {
            try
            {
                return com.AS_GetProviderNames();
            }
            catch (System.ServiceModel.FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException)
            {
                InicializaServer();
                return com.AS_GetProviderNames();
            }
            catch (TimeoutException exep)
            {
                throw new COMException(exep.GetType().FullName + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }
        public object AS_GetParams(string ProviderName, ref object OwnerData)
        {
            try
            {
                return com.AS_GetParams(ProviderName, ref OwnerData);
            }
            catch (System.ServiceModel.FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException)
            {
                InicializaServer();
                return com.AS_GetParams(ProviderName, ref OwnerData);
            }
            catch (TimeoutException exep)
            {
                throw new COMException(exep.GetType().FullName + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }
        public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData)
        {
            try
            {
                return com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
            }
            catch (System.ServiceModel.FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException)
            {
                InicializaServer();
                return com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
            }
            catch (TimeoutException exep)
            {
                throw new COMException(exep.GetType().FullName + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }

        public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
        {
            try
            {
                com.AS_Execute(ProviderName, CommandText, ref Params, ref OwnerData);
            }
            catch (System.ServiceModel.FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException ex)
            {
                // Unlike its neighbours, AS_Execute does not reconnect on a
                // CommunicationException; the exception text is passed on as the COMException
                // message.
                throw new COMException(ex.Message);
            }
            catch (TimeoutException exep)
            {
                throw new COMException(exep.GetType().FullName + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }

        #endregion

        /// <summary>
        /// Forwards the login and passes the server's result and error text back; a communication
        /// or timeout failure is not thrown but returned as 0, with the exception text in
        /// p_txtError and 0 in p_data_out.
        /// </summary>
        public int ProgramLogin( object p_data_in, out object p_data_out, out string p_txtError)
        {
            try
            {
                // Saved before the cast so InicializaServer can replay it; a non-array input is
                // still stored, and its cast failure then surfaces through the catch-all as a
                // COMException.
                g_data_in = p_data_in;
                object[] pDataIN = (object[])p_data_in;
                object[] pDataOUT;
                int res = com.ProgramLogin(pDataIN, out pDataOUT,out p_txtError);
                p_data_out = pDataOUT;
                return res;
            }
            catch (System.ServiceModel.FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException ex)
            {
                p_data_out = 0;
                p_txtError = ex.Message;
                return 0;
            }
            catch (TimeoutException exep)
            {
                p_data_out = 0;
                p_txtError = exep.Message;
                return 0;
            }
            catch (Exception ex)
            {
                throw new COMException(ex.Message);
            }
        }

        public int Generic(object pDataIN, out object pDataOUT)
        {
            object[] PARAM;
            // DBNull is sent as {""}; any other value must be object[], and that cast happens
            // outside the try block, so its failure is not wrapped.
            if (pDataIN is DBNull)
            {
                PARAM = new object[1];
                PARAM[0] = "";
            }
            else
                PARAM = (object[])pDataIN;
            try
            {
                object[] DATOS_OUT;

                int res = com.Generic(PARAM, out DATOS_OUT);

                pDataOUT = DATOS_OUT;

                return res;

            }
            catch (System.ServiceModel.FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException ex)
            {
                // No reconnect here: a lost connection is reported with the inactivity message
                // instead of the exception's own text.
                throw new COMException(ex.GetType().FullName + Message);
            }
            catch (TimeoutException exep)
            {
                throw new COMException(exep.GetType().FullName + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }

        public DateTime BuscarFechaServidor()
        {
            try
            {
                // Returns the server's clock value; every failure is thrown as a COMException
                // whose text joins the exception type name and a message with two spaces.
                return com.BuscarFechaServidor();
            }
            catch (System.ServiceModel.FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException exep)
            {
                throw new COMException(exep.GetType().FullName + "  " + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }

        public void ActualizarSalidas(string pStCodProg)
        {
            try
            {
                com.ActualizarSalidas(pStCodProg);
            }
            catch (System.ServiceModel.FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException exep)
            {
                throw new COMException(exep.GetType().FullName + "  " + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }

        public void BuscarPathProgramaArreglo(object pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua,
            out object pDataOUT)
        {
            try
            {
                // The cast is inside the try block, so a non-array argument ends in the catch-all
                // as a COMException naming InvalidCastException; GenerarRMT, AsignaEmpresa and
                // EjecutarSQL cast the same way.
                object[] PARAM = (object[])pArrPrograma;
                object[] o_DatosOut;
                com.BuscarPathProgramaArreglo(PARAM, pStParams, pStTipUsua, pStCodUsua, out o_DatosOut);
                pDataOUT = o_DatosOut;
            }
            catch (System.ServiceModel.FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException exep)
            {
                throw new COMException(exep.GetType().FullName + "  " + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }

        public int GenerarRMT(object pDataIN)
        {
            try
            {
                object[] PARAM = (object[])pDataIN;
                return com.GenerarRMT(PARAM);
            }
            catch (System.ServiceModel.FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException exep)
            {
                throw new COMException(exep.GetType().FullName + "  " + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }

        public void AsignaEmpresa(object pDataIN)
        {
            try
            {
                object[] PARAM = (object[])pDataIN;
                com.AsignaEmpresa(PARAM);
            }
            catch (System.ServiceModel.FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException exep)
            {
                throw new COMException(exep.GetType().FullName + "  " + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }

        /// <summary>
        /// Returns the server's integer result and hands back its output rows and error text; this
        /// is the only call outside the AS_ group that reconnects and repeats.
        /// </summary>
        public int EjecutarSQL(object pDataIN, out object pDataOUT, out string pStError)
        {
            try
            {
                object[] PARAM = (object[])pDataIN;
                object[] Datos;
                int res = com.EjecutarSQL(PARAM,out Datos, out pStError);
                pDataOUT = Datos;
                return res;
            }
            catch (System.ServiceModel.FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException)
            {
                // pDataIN is cast again because the PARAM of the try block is out of scope in this
                // catch block.
                InicializaServer();
                object[] PARAM = (object[])pDataIN;
                object[] Datos;
                int res = com.EjecutarSQL(PARAM, out Datos, out pStError);
                pDataOUT = Datos;
                return res;
            }
            catch (TimeoutException exep)
            {
                // A timeout does not show whether the server ran the statement, so it is not repeated.
                throw new COMException(exep.GetType().FullName + "  " + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }

        #region COM GPR Section

        /// <summary>
        /// The two values go straight to ServiceWrapper to open the channel. They are also kept so
        /// InicializaServer can open a new channel later. Calling this again aborts the previous
        /// channel before it replaces com.
        /// </summary>
        public void Set_Appserver(string host, string port)
        {
            g_host = host;
            g_port = port;

            // Abort rather than Close drops the previous channel at once without the closing
            // exchange, and it works even when that channel has faulted.
            if (com != null)
                ((IClientChannel)com).Abort();

            com = new ServiceWrapper<IAppServerService>(host, port).Channel;
        }

        /// <summary>
        /// Close on a Faulted channel throws, so a faulted channel is aborted instead; com keeps
        /// its reference after either step.
        /// </summary>
        public void Dispose()
        {
            if (com != null)
            {
                IClientChannel channel = (IClientChannel)com;
                if (channel.State == System.ServiceModel.CommunicationState.Faulted)
                {
                    channel.Abort();
                    return;
                }
                channel.Close();
            }
        }
        #endregion

    }
}

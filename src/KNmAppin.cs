/*
 * Exposes a session-based WCF service to COM clients: each public method forwards its arguments to
 * the channel held in com and rethrows failures as COMException so the COM caller sees an error.
 * Set_Appserver must run first to build the channel, and ProgramLogin then logs in; both store
 * their inputs so InicializaServer can rebuild the channel and log in again. Some methods react to
 * a CommunicationException or TimeoutException by doing that once and repeating the call, while
 * others only report the inactivity text. Variant arguments arrive as object and are reshaped into
 * the object[] values the service contract expects.
 */
using Midas;
using System;
using System.Runtime.InteropServices;
using System.Dynamic;
using System.ServiceModel;
using System.ServiceModel.Channels;
using KactusDiscovery;
using KNmAppinBD.ServiceReference;

namespace KNmAppinBD
{
    /// <summary>
    /// AutoDual puts the class's public methods on a dual interface, so COM callers can bind early
    /// or late to members beyond IKNmAppin, including the IAppServer ones.
    /// </summary>
    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.AutoDual)]
    [Guid("07BC6A58-BCF5-40A6-9831-3DEE678BDE98")]
    [ProgId("KNmAppinBD.KNmAppin")]
    public class KNmAppin : IKNmAppin, IAppServer, IDisposable
    {
        /// <summary>
        /// Null until Set_Appserver runs; a call made before that throws NullReferenceException
        /// inside the try, and the general catch clause turns it into a COMException.
        /// </summary>
        private IKNmAppinWCF com = null;
        /// <summary>
        /// Spanish text asking the user to log in again after inactivity, reported in place of the
        /// transport's own message when a timeout or connection failure is not retried.
        /// </summary>
        private string Message = "El tiempo de inactividad ha sido superado, por favor ingrese nuevamente";

        /// <summary>
        /// Last login input, replayed by InicializaServer; it stays null if ProgramLogin was never
        /// called.
        /// </summary>
        private object g_data_in;
        /// <summary>
        /// Only receive the replayed login's outputs; g_Txterror becomes the COMException text when
        /// a re-login returns 1.
        /// </summary>
        private object g_data_out;

        private string g_Txterror;
        /// <summary>
        /// Endpoint arguments from the last Set_Appserver, reused when the channel is rebuilt.
        /// </summary>
        private string g_valueA;
        private string g_valueB;

        /// <summary>
        /// COM activation needs a public parameterless constructor; no channel exists until
        /// Set_Appserver is called.
        /// </summary>
        public KNmAppin()
        {
        }

        /// <summary>
        /// Rebuilds the channel from the stored endpoint and logs in again with the stored login
        /// data. ProgramLogin turns communication and timeout failures into a return of 1, so an
        /// unreachable server also ends here as a COMException carrying the transport message.
        /// Return values other than 1 are not treated as failure.
        /// </summary>
        private void InicializaServer()
        {
            Set_Appserver(g_valueA, g_valueB);
            if (this.ProgramLogin(g_data_in, out g_data_out, out g_Txterror) == 1)
            {
                throw (new COMException(g_Txterror));
            }
        }




        /// <summary>
        /// Replacing the channel aborts the previous one, which may be faulted after a lost
        /// connection.
        /// </summary>
        public void Set_Appserver(string valueA, string valueB)
        {
            g_valueA = valueA;
            g_valueB = valueB;            
            if (this.com != null)
            {
                ((IClientChannel)this.com).Abort();
            }
            // The channel must also implement IClientChannel, because the Abort above and Dispose
            // both cast it to that.
            this.com = new ServiceWrapper<IKNmAppinWCF>(valueA, valueB).Channel;
        }

        private void OnChannelFaulted(object sender, EventArgs e) {

          
        }

        /// <summary>
        /// Sends a delta of changes for the named provider. FaultException derives from
        /// CommunicationException, so its clause must stay first, or a server-side error would
        /// trigger a reconnect and a second send of the delta.
        /// </summary>
        public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
        {
            try
            {
                var LoRetorno = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);

                // A null result becomes DBNull.Value, so the COM caller receives a Null variant
                // instead of an Empty one.
                if (LoRetorno == null)
                {
                    return DBNull.Value;
                }
                return LoRetorno;
            }
            catch (FaultException oErr)
            {
                throw (new COMException(oErr.Message));
            }
            catch (CommunicationException oErr)
            {
                // Inicializando nuevamente el servidor
                InicializaServer();
                // Retried only once. An exception from this retry is not caught by the sibling
                // clauses, so it reaches the caller unwrapped instead of as a COMException.
                var LoRetorno = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);

                if (LoRetorno == null)
                {
                    return DBNull.Value;
                }
                return LoRetorno;
            }
            catch (TimeoutException oErr)
            {
                // Inicializando nuevamente el servidor
                InicializaServer();
                // A timeout is handled like a lost connection: the server is reinitialized and the
                // delta is sent again.
                var LoRetorno = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);

                if (LoRetorno == null)
                {
                    return DBNull.Value;
                }
                return LoRetorno;
            }

            catch (Exception oErr)
            {
                // Unexpected exceptions keep their full type name, placed directly before the
                // message text.
                throw (new COMException(oErr.GetType().FullName + oErr.Message));
            }
        }

        /// <summary>
        /// Normalizes COM variants before the call: a null CommandText becomes an empty string, and
        /// Params becomes an object[] because the contract takes ref object[].
        /// </summary>
        public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object Params, ref object OwnerData)
        {
            if (CommandText == null)
            {
                CommandText = "";
            }

            // DBNull is replaced with an empty string, which the next step wraps, so the service
            // receives { "" }.
            if (Params is DBNull)
            {
                Params = "";
            }

            object[] loParams;
            // An array is passed as is; any other single value, for example the integer 5, is
            // wrapped as { 5 }.
            if ((Params is object[]) && !(Params is DBNull))
                loParams = (object[])Params;
            else
            {
                loParams = new object[1];
                loParams[0] = Params;
            }

            object loRetorno;
            try
            {           
                loRetorno = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref loParams, ref OwnerData);
                // Params is reset to an empty string after the call, so whatever the service
                // writes back into loParams is not handed to the caller.
                Params = "";
                return loRetorno;
            }
            catch (FaultException oErr)
            {
                throw (new COMException(oErr.Message));
            }
            catch (CommunicationException oErr)
            {
                // Inicializando nuevamente el servidor
                InicializaServer();

                loRetorno = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref loParams, ref OwnerData);
                Params = "";
                return loRetorno;

            }
            catch (TimeoutException oErr)
            {
                // Inicializando nuevamente el servidor
                InicializaServer();
                loRetorno = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref loParams, ref OwnerData);
                Params = "";
                return loRetorno;
            }
            catch (Exception oErr)
            {
                throw (new COMException(oErr.GetType().FullName + oErr.Message));
            }

        }

        /// <summary>
        /// Only a connection failure is retried here; a timeout is reported with the inactivity
        /// text and no reconnect.
        /// </summary>
        public object AS_DataRequest(string ProviderName, object Data)
        {

            object[] loData;
            // This cast runs outside the try, so a Data value that is neither DBNull nor object[],
            // such as a string, escapes as InvalidCastException rather than COMException. DBNull
            // becomes { "" }.
            if (!(Data is DBNull))
                loData = (object[])Data;
            else
            {
                loData = new object[1];
                loData[0] = "";
            }

            try
            {
                return com.AS_DataRequest(ProviderName, loData);
            }
            catch (FaultException oErr)
            {
                throw (new COMException(oErr.Message));
            }
            catch (CommunicationException oErr)
            {
                // Inicializando nuevamente el servidor
                InicializaServer();
                return com.AS_DataRequest(ProviderName, loData);

            }
            catch (TimeoutException oErr)
            {
                throw (new COMException(oErr.GetType().FullName + Message));
            }
            catch (Exception oErr)
            {
                throw (new COMException(oErr.GetType().FullName + oErr.Message));
            }

        }

        /// <summary>
        /// Follows the AS_DataRequest pattern: one reconnect and retry on a connection failure, and
        /// the inactivity text on a timeout.
        /// </summary>
        public object AS_GetProviderNames()
        {
            try
            {
                return com.AS_GetProviderNames();
            }
            catch (FaultException oErr)
            {
                throw (new COMException(oErr.Message));
            }
            catch (CommunicationException oErr)
            {
                // Inicializando nuevamente el servidor
                InicializaServer();
                return com.AS_GetProviderNames();
            }
            catch (TimeoutException oErr)
            {
                throw (new COMException(oErr.GetType().FullName + Message));
            }
            catch (Exception oErr)
            {
                throw (new COMException(oErr.GetType().FullName + oErr.Message));
            }
        }

        /// <summary>
        /// Uses the same pattern as AS_DataRequest; OwnerData is passed through by reference in
        /// both attempts.
        /// </summary>
        public object AS_GetParams(string ProviderName, ref object OwnerData)
        {
            try
            {
                return com.AS_GetParams(ProviderName, ref OwnerData);
            }
            catch (FaultException oErr)
            {
                throw (new COMException(oErr.Message));
            }
            catch (CommunicationException oErr)
            {
                // Inicializando nuevamente el servidor
                InicializaServer();
                return com.AS_GetParams(ProviderName, ref OwnerData);
            }
            catch (TimeoutException oErr)
            {
                throw (new COMException(oErr.GetType().FullName + Message));
            }
            catch (Exception oErr)
            {
                throw (new COMException(oErr.GetType().FullName + oErr.Message));
            }
        }

        /// <summary>
        /// Uses the same single-retry pattern; Row is forwarded without reshaping.
        /// </summary>
        public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData)
        {

            try
            {
                return com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
            }
            catch (FaultException oErr)
            {
                throw (new COMException(oErr.Message));
            }
            catch (CommunicationException oErr)
            {
                // Inicializando nuevamente el servidor
                InicializaServer();
                return com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);

            }
            catch (TimeoutException oErr)
            {
                throw (new COMException(oErr.GetType().FullName + Message));
            }
            catch (Exception oErr)
            {
                throw (new COMException(oErr.GetType().FullName + oErr.Message));
            }
        }
        /// <summary>
        /// Never retries. A connection failure reports the transport message and a timeout reports
        /// the inactivity text, so this method does not run the command a second time.
        /// </summary>
        public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
        {

            try
            {
                com.AS_Execute(ProviderName, CommandText, ref Params, ref OwnerData);
            }
            catch (FaultException oErr)
            {
                throw (new COMException(oErr.Message));
            }
            catch (CommunicationException oErr)
            {
                throw (new COMException(oErr.Message));
            }
            catch (TimeoutException oErr)
            {
                throw (new COMException(oErr.GetType().FullName + Message));
            }
            catch (Exception oErr)
            {
                throw (new COMException(oErr.GetType().FullName + oErr.Message));
            }
        }


        /// <summary>
        /// Stores the input before calling the service, so InicializaServer can replay it even if
        /// this login fails. Communication and timeout failures are not thrown: they return 1, with
        /// the exception message in p_txtError and the integer 0 in p_data_out.
        /// </summary>
        public int ProgramLogin(object p_data_in, out object p_data_out, out string p_txtError)
        {
            try
            {
                g_data_in = p_data_in;
                // The cast is inside the try, so input that is not an object[] ends in the general
                // clause as a COMException with only the cast message; a null input passes through
                // as a null array.
                object[] LoParDat = (object[])p_data_in;
                // The same local is both input and output; after the call it holds the array the
                // service returned.
                int iRes = com.ProgramLogin(LoParDat, out LoParDat, out p_txtError);
                p_data_out = LoParDat;
                return iRes;
            }
            catch (FaultException oErr)
            {
                throw (new COMException(oErr.Message));
            }
            catch (CommunicationException e)
            {
                p_data_out = 0;
                p_txtError = e.Message;
                return 1;
            }
            catch(TimeoutException e)
            {
                p_data_out = 0;
                p_txtError = e.Message;
                return 1;
            }
            catch (Exception oErr)
            {
                throw (new COMException(oErr.Message));
            }
        }

        /// <summary>
        /// Turns DBNull into { "" }, like AS_DataRequest, with the cast outside the try. It never
        /// retries: connection failures and timeouts both report the inactivity text after the
        /// exception type name.
        /// </summary>
        public int Generic(object pDataIN, out object pDataOUT)
        {
            object[] LoParDat;
            if (!(pDataIN is DBNull))
                LoParDat = (object[])pDataIN;
            else
            {
                LoParDat = new object[1];
                LoParDat[0] = "";
            }
            try
            {
                int iRes = com.Generic(LoParDat, out LoParDat);
                pDataOUT = LoParDat;
                return iRes;
            }
            catch (FaultException oErr)
            {
                throw (new COMException(oErr.Message));
            }
            catch (CommunicationException oErr)
            {
                throw (new COMException(oErr.GetType().FullName + Message));
            }
            catch (TimeoutException oErr)
            {
                throw (new COMException(oErr.GetType().FullName + Message));
            }
            catch (Exception oErr)
            {
                throw (new COMException(oErr.GetType().FullName + oErr.Message));
            }
        }
        /// <summary>
        /// Returns the server's date and time with no retry. In this method and those below it, the
        /// type name and text are separated by two spaces.
        /// </summary>
        public DateTime BuscarFechaServidor()
        {
            
            try
            {
                return com.BuscarFechaServidor();
            }
            catch (FaultException oErr)
            {
                throw (new COMException(oErr.Message));
            }
            catch (CommunicationException oErr)
            {
                throw (new COMException(oErr.GetType().FullName + "  " + Message));
            }
            catch (TimeoutException oErr)
            {
                throw (new COMException(oErr.GetType().FullName + "  " + Message));
            }
            catch (Exception oErr)
            {
                throw (new COMException(oErr.GetType().FullName + "  " + oErr.Message));
            }
        }

        /// <summary>
        /// Forwards the program code with no retry; failures follow the same two-space message
        /// form.
        /// </summary>
        public void ActualizarSalidas(string pStCodProg)
        {

            try
            {
                com.ActualizarSalidas(pStCodProg);
            }
            catch (FaultException oErr)
            {
                throw (new COMException(oErr.Message));
            }
            catch (CommunicationException oErr)
            {
                throw (new COMException(oErr.GetType().FullName + "  " + Message));
            }
            catch (TimeoutException oErr)
            {
                throw (new COMException(oErr.GetType().FullName + "  " + Message));
            }
            catch (Exception oErr)
            {
                throw (new COMException(oErr.GetType().FullName + "  " +  oErr.Message));
            }
        }

        /// <summary>
        /// The program array is cast inside the try, so a wrong type is wrapped with its type name.
        /// The service's output array is returned unchanged as pDataOUT.
        /// </summary>
        public void BuscarPathProgramaArreglo(object pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object pDataOUT) 
        {

            try
            {
                object[] LoParCol =(object[]) pArrPrograma;
                object[] LoParDat;
                com.BuscarPathProgramaArreglo(LoParCol, pStParams,pStTipUsua,pStCodUsua, out LoParDat);
                pDataOUT = LoParDat;
            }
            catch (FaultException oErr)
            {
                throw (new COMException(oErr.Message));
            }
            catch (CommunicationException oErr)
            {
                throw (new COMException(oErr.GetType().FullName + "  " + Message));
            }
            catch (TimeoutException oErr)
            {
                throw (new COMException(oErr.GetType().FullName + "  " + Message));
            }
            catch (Exception oErr)
            {
                throw (new COMException(oErr.GetType().FullName + "  " + oErr.Message));
            }
        }

        /// <summary>
        /// Returns the service's integer result; the input must be an object[], otherwise the cast
        /// failure is wrapped as a COMException.
        /// </summary>
        public int GenerarRMT(object pDataIN)
        {
            try
            {
                object[] LoParDat = (object[])pDataIN;
                return com.GenerarRMT(LoParDat);
            }
            catch (FaultException oErr)
            {
                throw (new COMException(oErr.Message));
            }
            catch (CommunicationException oErr)
            {
                throw (new COMException(oErr.GetType().FullName + "  " + Message));
            }
            catch (TimeoutException oErr)
            {
                throw (new COMException(oErr.GetType().FullName + "  " + Message));
            }
            catch (Exception oErr)
            {
                throw (new COMException(oErr.GetType().FullName + "  " + oErr.Message));
            }
        }

        /// <summary>
        /// Has no result. A wrong input type or any failure is wrapped as a COMException, with no
        /// retry.
        /// </summary>
        public void AsignaEmpresa(object pDataIN)
        {
            try
            {
                object[] LoParDat = (object[])pDataIN;
                com.AsignaEmpresa(LoParDat);
            }
            catch (FaultException oErr)
            {
                throw (new COMException(oErr.Message));
            }
            catch (CommunicationException oErr)
            {
                throw (new COMException(oErr.GetType().FullName + "  " + Message));
            }
            catch (TimeoutException oErr)
            {
                throw (new COMException(oErr.GetType().FullName + "  " + Message));
            }
            catch (Exception oErr)
            {
                throw (new COMException(oErr.GetType().FullName + "  " + oErr.Message));
            }
        }

        /// <summary>
        /// Retries once after reinitializing, on either a connection failure or a timeout, so the
        /// statement is sent a second time after the new login.
        /// </summary>
        public int EjecutarSQL(object pDataIN,out object pDataOUT, out string pStError)
        {
            try
            {
                object[] LoParDat = (object[])pDataIN;
                object[] LoParSalida = null;
                int iRes = com.EjecutarSQL(LoParDat,out LoParSalida, out pStError);
                pDataOUT = LoParSalida;
                return iRes;
            }
            catch (FaultException oErr)
            {
                throw (new COMException(oErr.Message));
            }
            catch (CommunicationException oErr)
            {
                // Inicializando nuevamente el servidor
                InicializaServer();
                // The input is cast again because the locals declared in the try block are out of
                // scope in this clause.
                object[] LoParDat = (object[])pDataIN;
                object[] LoParSalida = null;
                int iRes = com.EjecutarSQL(LoParDat, out LoParSalida, out pStError);
                pDataOUT = LoParSalida;
                return iRes;
            }
            catch (TimeoutException oErr)
            {
                // Inicializando nuevamente el servidor
                InicializaServer();
                object[] LoParDat = (object[])pDataIN;
                object[] LoParSalida = null;
                int iRes = com.EjecutarSQL(LoParDat, out LoParSalida, out pStError);
                pDataOUT = LoParSalida;
                return iRes;
            }
            catch (Exception oErr)
            {
                throw (new COMException(oErr.GetType().FullName + "  " + oErr.Message));
            }
        }

        /// <summary>
        /// A faulted channel is aborted because Close on a faulted WCF channel throws. Otherwise
        /// Close lets the channel end its session normally.
        /// </summary>
        public void Dispose()
        {
            if (com != null)
            {
                IClientChannel channel = (IClientChannel)com;
                if (channel.State == CommunicationState.Faulted)
                {
                    channel.Abort();
                }
                else
                {
                    channel.Close();
                }
            }
        }
    }

}

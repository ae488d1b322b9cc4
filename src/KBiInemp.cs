/*
 * Exposes a COM object that relays each call to a session-based WCF service channel held in com
 * and turns service errors into COMException for COM callers. Set_Appserver must run first to
 * build the channel, then ProgramLogin; both record their arguments in fields that
 * InicializaServer replays to rebuild a lost session. Several methods answer a communication
 * failure, and a few a timeout as well, by reconnecting and repeating the call once. ProgramLogin
 * returns such failures as code 1, and most other methods report them with the inactivity Message.
 * AS_GetRecords, AS_DataRequest and Generic send a DBNull input as a one-element array holding an
 * empty string.
 */
using System;
using System.Runtime.InteropServices;

namespace KBiInempBD
{
    /// <summary>
    /// AutoDual exposes the class's public methods to COM through a dual interface, and the ProgId
    /// lets late-bound COM clients create the object by that name.
    /// </summary>
    [ClassInterface(ClassInterfaceType.AutoDual)]
    [ComVisible(true)]
    [Guid("26DC7029-794A-4463-8F71-D77FEA657033"), ProgId("KBiInempBD.KBiInemp")]
    public class KBiInemp : IKBiInemp, Midas.IAppServer, IDisposable
    {
        /// <summary>
        /// Fixed user-facing text appended after the exception type name when a call fails on a
        /// lost connection or timeout and does not reconnect.
        /// </summary>
        String Message = "El tiempo de inactividad ha sido superado, por favor ingrese nuevamente";
        /// <summary>
        /// Channel to the service, created by Set_Appserver and replaced each time it runs; while
        /// it is null, calls fail with a NullReferenceException that the catch-all handlers rewrap
        /// as COMException.
        /// </summary>
        KBiInempBD.ServiceReference.IKBiInempWCF com;

        /// <summary>
        /// Login input from the last ProgramLogin call, replayed by InicializaServer; g_data_out
        /// and g_Txterror only receive the outputs of that replay.
        /// </summary>
        private object g_data_in;
        private object g_data_out;
        private String g_Txterror;
        /// <summary>
        /// Endpoint arguments from the last Set_Appserver call, kept so InicializaServer can build
        /// an equivalent channel.
        /// </summary>
        private String g_valueA;
        private String g_valueB;

        /// <summary>
        /// Forwards the update delta and maps a null service result to DBNull.Value, so a returned
        /// value is never a null reference.
        /// </summary>
        public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
        {
            try
            {
                object valor = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);

                if (valor == null) return DBNull.Value; else return valor;
            }
            catch (System.ServiceModel.FaultException ex) { throw new COMException(ex.Message); }
            catch (System.ServiceModel.CommunicationException ex) 
            {
                // Rebuilds the channel, logs in again and repeats the call once; an exception from
                // the relogin or the repeat is not handled by the sibling catch blocks and reaches
                // the caller as thrown.
                InicializaServer();
                object valor = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);

                if (valor == null) return DBNull.Value; else return valor;
            }
            catch (TimeoutException ex) 
            {
                InicializaServer();
                object valor = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);

                if (valor == null) return DBNull.Value; else return valor;
            }

            catch (Exception e) { throw new COMException(e.GetType().FullName + e.Message); }
        }

        public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object Params, ref object OwnerData)
        {
            // The service receives an empty string rather than null or DBNull for these two
            // arguments.
            if (CommandText == null) CommandText = "";
            if (Params is DBNull) Params = "";

            object[] pParams; 

            // Arrays are sent as they are; any other value, including the empty string from a
            // DBNull, is wrapped in a one-element array, so Params 5 becomes [5] and DBNull
            // becomes [""].
            if (Params is object[] && !(Params is DBNull))
                pParams = (object[])Params;
            else
            {
                pParams = new object[1];
                pParams[0] = Params;
            }
            
            try
            {
                object valor = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref pParams, ref OwnerData);
                // The caller's Params always comes back as an empty string; changes the service
                // made to pParams are not passed back.
                Params = "";
                return valor;
            }
            catch (System.ServiceModel.FaultException ex) { throw new COMException(ex.Message); }
            catch (System.ServiceModel.CommunicationException ex) 
            {
                InicializaServer();

                object valor = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref pParams, ref OwnerData);
                Params = "";
                return valor;
            }
            catch (TimeoutException ex) 
            {
                InicializaServer();

                object valor = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref pParams, ref OwnerData);
                Params = "";
                return valor;
            }
            catch (Exception e) { throw new COMException(e.GetType().FullName + e.Message); }
        }

        public object AS_DataRequest(string ProviderName, object Data) 
        {
            object[] pParams;
            // A non-DBNull Data must already be an object[]; this cast runs before the try, so any
            // other type raises InvalidCastException without COMException wrapping.
            if (!(Data is DBNull))
            {
                pParams = (object[])Data;
            }
            else
            {
                 pParams = new object[1];
                pParams[0] = "";
            }

            // A communication failure triggers one reconnect and repeat, but a timeout is reported
            // with the inactivity Message instead of being retried.
            try { return com.AS_DataRequest(ProviderName, pParams); }
            catch (System.ServiceModel.FaultException ex) { throw new COMException(ex.Message); }
            catch (System.ServiceModel.CommunicationException ex) 
            {
                InicializaServer();
                return com.AS_DataRequest(ProviderName, pParams); 
            }
            catch (TimeoutException ex) { throw new COMException(ex.GetType().FullName + Message); }
            catch (Exception e) { throw new COMException(e.GetType().FullName + e.Message); }
        }

        /// <summary>
        /// This and the next two one-line wrappers follow the AS_DataRequest pattern: reconnect and
        /// repeat once on a communication failure, report a timeout as its type name plus Message.
        /// </summary>
        public object AS_GetProviderNames() { try { return com.AS_GetProviderNames(); } catch (System.ServiceModel.FaultException ex) { throw new COMException(ex.Message); } catch (System.ServiceModel.CommunicationException ex) { InicializaServer(); return com.AS_GetProviderNames(); } catch (TimeoutException ex) { throw new COMException(ex.GetType().FullName + Message); } catch (Exception e) { throw new COMException(e.GetType().FullName + e.Message); } }
        public object AS_GetParams(string ProviderName, ref object OwnerData) { try { return com.AS_GetParams(ProviderName, ref OwnerData); } catch (System.ServiceModel.FaultException ex) { throw new COMException(ex.Message); } catch (System.ServiceModel.CommunicationException ex) { InicializaServer(); return com.AS_GetParams(ProviderName, ref OwnerData); } catch (TimeoutException ex) { throw new COMException(ex.GetType().FullName + Message); } catch (Exception e) { throw new COMException(e.GetType().FullName + e.Message); } }
        public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData) { try { return com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData); } catch (System.ServiceModel.FaultException ex) { throw new COMException(ex.Message); } catch (System.ServiceModel.CommunicationException ex) { InicializaServer(); return com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData); } catch (TimeoutException ex) { throw new COMException(ex.GetType().FullName + Message); } catch (Exception e) { throw new COMException(e.GetType().FullName + e.Message); } }
        
        /// <summary>
        /// Unlike the other AS_ methods, never reconnects: a communication failure becomes a
        /// COMException carrying that exception's own text.
        /// </summary>
        public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
        {
            try { com.AS_Execute(ProviderName, CommandText, ref Params, ref OwnerData); }
            catch (System.ServiceModel.FaultException ex) { throw new COMException(ex.Message); }
            catch (System.ServiceModel.CommunicationException ex) { throw new COMException(ex.Message); }
            catch (TimeoutException ex) { throw new COMException(ex.GetType().FullName + Message); }
            catch (Exception e) { throw new COMException(e.GetType().FullName + e.Message); }
        }

        /// <summary>
        /// Rebuilds the channel from the last Set_Appserver arguments and replays the last login
        /// data. The service contract requires a session, so a new channel starts a new session
        /// that has to log in again. Set_Appserver and ProgramLogin must both have run first. A
        /// login result of 1, from the service or a failed connection, becomes a COMException
        /// carrying its error text.
        /// </summary>
        private void InicializaServer()
        {
            this.Set_Appserver(g_valueA, g_valueB);

            if (this.ProgramLogin(g_data_in, out g_data_out, out g_Txterror) == 1)
                throw new COMException(g_Txterror);
        }

        /// <summary>
        /// Saves the input for replay, forwards it as an object[] and passes back the service's
        /// output array and error text. Communication failures and timeouts return 1, with
        /// p_data_out set to 0 and the exception text, which is the code InicializaServer treats as
        /// a failed login.
        /// </summary>
        public int ProgramLogin(object p_data_in, out object p_data_out, out string p_txtError)
        {
            try
            {
                // Stored before the cast, so the saved value is exactly what the caller passed,
                // even if the cast then fails.
                g_data_in = p_data_in;

                object[] lPdataIN = (object[])p_data_in;

                // lPdataIN doubles as the out target, so after the call it holds the service's
                // output array, not the input.
                int retorno = com.ProgramLogin(lPdataIN, out lPdataIN, out p_txtError);

                p_data_out = lPdataIN;

                return retorno;          
            }
            catch (System.ServiceModel.FaultException ex) { throw new COMException(ex.Message); }
            catch (System.ServiceModel.CommunicationException ex) { p_data_out = 0; p_txtError = ex.Message; return 1; }
            catch (TimeoutException ex) { p_data_out = 0; p_txtError = ex.Message; return 1; }
            catch (Exception e) { throw new COMException(e.Message); }
        }

        /// <summary>
        /// Does not reconnect; a communication failure or timeout becomes a COMException built from
        /// the exception type name and the inactivity Message.
        /// </summary>
        public int Generic(object pDataIN, out object pDataOUT)
        {
            object[] lPdataIN;

            // Any non-DBNull input must be an object[], and since this cast precedes the try, a
            // failed cast is not turned into a COMException.
            if (pDataIN is DBNull)
            {
                lPdataIN = new object[1];
                lPdataIN[0] = "";
            }
            else
                lPdataIN = (object[])pDataIN;

            try
            {
                int retorno = com.Generic(lPdataIN, out lPdataIN);

                pDataOUT = lPdataIN;

                return retorno;
            }
            catch (System.ServiceModel.FaultException ex) { throw new COMException(ex.Message); }
            catch (System.ServiceModel.CommunicationException ex) { throw new COMException(ex.GetType().FullName + Message); }
            catch (TimeoutException ex) { throw new COMException(ex.GetType().FullName + Message); }
            catch (Exception e) { throw new COMException(e.GetType().FullName + e.Message); }
        }

        /// <summary>
        /// This method and the four after it share one error mapping with no reconnect: apart from
        /// service faults, failures become COMException text joined with two spaces, using Message
        /// for lost connections and timeouts.
        /// </summary>
        public DateTime BuscarFechaServidor()
        {
            try
            {
                return com.BuscarFechaServidor();
            }
            catch (System.ServiceModel.FaultException ex) { throw new COMException(ex.Message); }
            catch (System.ServiceModel.CommunicationException ex) { throw new COMException(ex.GetType().FullName + "  " + Message); }
            catch (TimeoutException ex) { throw new COMException(ex.GetType().FullName + "  " + Message); }
            catch (Exception e) { throw new COMException(e.GetType().FullName + "  " + e.Message); }
        }

        public void ActualizarSalidas(string pStCodProg)
        {
            try
            {
                com.ActualizarSalidas(pStCodProg);
            }
            catch (System.ServiceModel.FaultException ex) { throw new COMException(ex.Message); }
            catch (System.ServiceModel.CommunicationException ex) { throw new COMException(ex.GetType().FullName + "  " + Message); }
            catch (TimeoutException ex) { throw new COMException(ex.GetType().FullName + "  " + Message); }
            catch (Exception e) { throw new COMException(e.GetType().FullName + "  " + e.Message); }
        }

        public void BuscarPathProgramaArreglo(object pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object pDataOUT)
        {
            try
            {
                object[] lpDataOUT;

                // pArrPrograma must be an object[]; the cast sits inside the try, so a wrong type
                // surfaces as a COMException.
                com.BuscarPathProgramaArreglo((object[])pArrPrograma, pStParams, pStTipUsua, pStCodUsua, out lpDataOUT);

                pDataOUT = lpDataOUT;
            }
            catch (System.ServiceModel.FaultException ex) { throw new COMException(ex.Message); }
            catch (System.ServiceModel.CommunicationException ex) { throw new COMException(ex.GetType().FullName + "  " + Message); }
            catch (TimeoutException ex) { throw new COMException(ex.GetType().FullName + "  " + Message); }
            catch (Exception e) { throw new COMException(e.GetType().FullName + "  " + e.Message); }
        }

        public int GenerarRMT(object pDataIN)
        {
            try
            {
                return com.GenerarRMT((object[])pDataIN);
            }
            catch (System.ServiceModel.FaultException ex) { throw new COMException(ex.Message); }
            catch (System.ServiceModel.CommunicationException ex) { throw new COMException(ex.GetType().FullName + "  " + Message); }
            catch (TimeoutException ex) { throw new COMException(ex.GetType().FullName + "  " + Message); }
            catch (Exception e) { throw new COMException(e.GetType().FullName + "  " + e.Message); }
        }

        public void AsignaEmpresa(object pDataIN)
        {
            try
            {
                com.AsignaEmpresa((object[])pDataIN);
            }
            catch (System.ServiceModel.FaultException ex) { throw new COMException(ex.Message); }
            catch (System.ServiceModel.CommunicationException ex) { throw new COMException(ex.GetType().FullName + "  " + Message); }
            catch (TimeoutException ex) { throw new COMException(ex.GetType().FullName + "  " + Message); }
            catch (Exception e) { throw new COMException(e.GetType().FullName + "  " + e.Message ); }
        }

        /// <summary>
        /// Like AS_ApplyUpdates, retries once after reconnecting on both a communication failure
        /// and a timeout, and returns the service's status code with its output array and error
        /// text.
        /// </summary>
        public int EjecutarSQL(object pDataIN, out object pDataOUT, out string pStError)
        {
            try
            {
                object[] lPdataIN = (object[])pDataIN;

                int retorno = com.EjecutarSQL(lPdataIN, out lPdataIN, out pStError);

                pDataOUT = lPdataIN;

                return retorno;
            }
            catch (System.ServiceModel.FaultException ex) { throw new COMException(ex.Message); }
            catch (System.ServiceModel.CommunicationException ex) 
            {
                InicializaServer();

                // The input is cast again because the first attempt's local belongs to the try
                // block's scope.
                object[] lPdataIN = (object[])pDataIN;

                int retorno = com.EjecutarSQL(lPdataIN, out lPdataIN, out pStError);

                pDataOUT = lPdataIN;

                return retorno;
            }
            catch (TimeoutException ex) 
            {
                InicializaServer();

                object[] lPdataIN = (object[])pDataIN;

                int retorno = com.EjecutarSQL(lPdataIN, out lPdataIN, out pStError);

                pDataOUT = lPdataIN;

                return retorno;
            }
            catch (Exception e) { throw new COMException(e.GetType().FullName + "  " + e.Message); }
        }

        /// <summary>
        /// Records the endpoint arguments and replaces the channel; the new channel starts without
        /// a login, so ProgramLogin must follow, as InicializaServer does.
        /// </summary>
        public void Set_Appserver(String valueA, String valueB)
        {
            g_valueA = valueA;
            g_valueB = valueB;

            // Aborts the channel it replaces, so that its connection is released.
            if (com != null) ((System.ServiceModel.IClientChannel)com).Abort();
            // Builds the channel through a service wrapper from valueA and valueB and keeps only
            // its Channel.
            com = new KactusDiscovery.ServiceWrapper<KBiInempBD.ServiceReference.IKBiInempWCF>(valueA, valueB).Channel;
        }

        private void OnChannelFaulted(object sender, EventArgs e)
        {
        }

        #region IDisposable Members

        /// <summary>
        /// A faulted WCF channel throws when closed, so it is aborted instead, while a healthy
        /// channel is closed gracefully.
        /// </summary>
        public void Dispose()
        {
            if (com != null)
            {
                if (((System.ServiceModel.IClientChannel)com).State == System.ServiceModel.CommunicationState.Faulted)
                {
                    ((System.ServiceModel.IClientChannel)com).Abort();
                }
                else
                {
                    ((System.ServiceModel.IClientChannel)com).Close();
                }
            }
        }
        #endregion
    }
}

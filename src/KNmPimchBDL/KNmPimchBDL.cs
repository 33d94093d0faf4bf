/*
 * Exposes a COM object that passes most public calls on to a remote WCF service through one
 * channel. It turns loosely typed COM arguments into the object arrays the service contract
 * expects, and turns service failures into COMException. Set_Appserver must run first to build the
 * channel. ProgramLogin then logs in and keeps its input, so that InicializaServer can rebuild the
 * channel from the stored server and service names and log in again. After a
 * CommunicationException some methods reconnect this way and retry once, while others only report
 * the failure.
 */
using System;
using KactusDiscovery;
using KNmPimchBD.ServiceReference;
using System.ServiceModel;
using System.Runtime.InteropServices;


namespace KNmPimchBD
{
	/// <summary>
	/// The ProgId and AutoDual class interface let COM clients create this object by name and bind
	/// to its members directly. It also implements Midas.IAppServer, whose AS_ members are passed
	/// one to one to the same channel.
	/// </summary>
	[Guid("771F1D4B-6772-4F89-AD4E-DC1F8B089A3E")]
	[ProgId("KNmPimchBD.KNmPimch")]
	[ClassInterface(ClassInterfaceType.AutoDual)]
	[ComVisible(true)]
	public class KNmPimch : IKNmPimch, Midas.IAppServer, IDisposable
	{
		 
		/// <summary>
		/// Stays null until Set_Appserver runs. A call made before that fails inside its try block,
		/// and the general catch reports it as a COMException.
		/// </summary>
		private IBridgeService com = null;
		/// <summary>
		/// Text appended to the exception type name when a call times out, or when the channel
		/// fails and the method does not retry.
		/// </summary>
		String Message = "El tiempo de inactividad ha sido superado, por favor ingrese nuevamente";

		/// <summary>
		/// Login input saved by ProgramLogin so a reconnect can replay the same login; g_data_out
		/// and g_Txterror receive the replay's results.
		/// </summary>
		private Object g_data_in;
		private Object g_data_out;
		private String g_Txterror;
		/// <summary>
		/// Last server and service passed to Set_Appserver, reused by InicializaServer when it
		/// rebuilds the channel.
		/// </summary>
		private string g_servidor;
		private string g_servicio;

		public KNmPimch()
		{
		}

		private void InicializaServer()
		{
			// The channel is rebuilt before logging in, because the old one may be unusable after
			// a communication failure.
			Set_Appserver(g_servidor, g_servicio);
			// ProgramLogin reports communication failures and timeouts as return code 1, so a
			// failed reconnect surfaces here as a COMException carrying that message.
			if (ProgramLogin(g_data_in, out g_data_out, out g_Txterror) == 1)
			{
				throw new System.Runtime.InteropServices.COMException(g_Txterror);
			}
		}
		public void Set_Appserver(string servidor, string servicio)
		{
			g_servidor = servidor;
			g_servicio = servicio;
			com = new ServiceWrapper<IBridgeService>(servidor, servicio).Channel;
		}

		# region IAppServer Members
		/// <summary>
		/// The first failure of each kind is handled separately; the retry in the
		/// CommunicationException branch runs outside the try, so a second failure reaches the
		/// caller unwrapped.
		/// </summary>
		public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
		{
			object ret;
			try {
				ret = com.AS_ApplyUpdates(ProviderName,Delta,MaxErrors,out ErrorCount, ref OwnerData);
				// A null result is swapped for DBNull.Value, which COM interop marshals as a Null
				// variant rather than Empty.
				if (ret == null)
				{
					return System.DBNull.Value;
				}
				else {
					return ret;
				}
			}
			catch (FaultException fe) {
				throw new System.Runtime.InteropServices.COMException(fe.Message);
			}
			catch (CommunicationException)
			{
				InicializaServer();
				ret = com.AS_ApplyUpdates(ProviderName,Delta,MaxErrors,out ErrorCount, ref OwnerData);
				if (ret == null)
				{
					return System.DBNull.Value;
				}
				else {
					return ret;
				}
			}
			catch (TimeoutException ex) {
				// Reconnects for the benefit of later calls but still reports this call as failed,
				// so the updates are not resent automatically.
				InicializaServer();
				throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + Message);
			}
			catch (Exception e) {
				throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + e.Message);
			}
		}

		public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object Params, ref object OwnerData)
		{
			// The contract needs a non-null string and an object array, so inputs are normalised
			// before the call.
			if (CommandText==null)
			{
				CommandText = "";
			}
			
			// A DBNull becomes "" and is then wrapped below. For example, DBNull gives {""}, the
			// value 5 gives {5}, and an object[] is passed as it is.
			if (Params is System.DBNull)
			{
				Params = "";
			} // if

			object[] Params2;

            if (Params is object[])
		    {
			    Params2 = (object[])Params;
		    }
		    else {
			    Params2 = new object[1];
			    Params2[0] = Params;
		    }

            object ret;
			try
			{
				ret = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref Params2, ref OwnerData);
				// Params is reset to "" after every successful call, so values the service writes
				// back through Params2 are not returned to the caller.
				Params = ""; 
				return ret;
			}
			catch (FaultException fe)
			{
				throw new System.Runtime.InteropServices.COMException(fe.Message);
			}
			catch (CommunicationException)
			{
				InicializaServer();
				ret = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref Params2, ref OwnerData);
				Params = ""; 
				return ret;
			}
			catch (TimeoutException)
			{
				// Unlike most methods, a timeout here also reconnects and retries once.
				InicializaServer();
				ret = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref Params2, ref OwnerData);
				Params = "";
				return ret;
			}
			catch (Exception e) {
				throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + e.Message);
			}
		}

		public object AS_DataRequest(string ProviderName, Object Data)
		{
			object[] Data2;
			// Any value other than DBNull is cast to object[]. A non-array value therefore throws
			// InvalidCastException before the try and is not wrapped in a COMException.
			if (!(Data is System.DBNull))
			{
				Data2 = (object[])Data;
			} // if
			else {
				Data2 = new object[1];
				Data2[0] = "";
			}

			try
			{
				return com.AS_DataRequest(ProviderName, Data2);
			}
			catch (FaultException fe)
			{
				throw new System.Runtime.InteropServices.COMException(fe.Message);
			}
			catch (CommunicationException)
			{
				// Reconnects and retries once; a second failure propagates unwrapped.
				InicializaServer();
				return com.AS_DataRequest(ProviderName, Data2);
			}
			catch (TimeoutException ex)
			{
				// Timeouts are neither reconnected nor retried here.
				throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + Message);
			}
			catch (Exception e)
			{
				throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + e.Message);
			}
		}

		/// <summary>
		/// Follows the same pattern as AS_DataRequest: one reconnect and retry after a
		/// CommunicationException, a COMException for everything else. AS_GetParams and
		/// AS_RowRequest below do the same.
		/// </summary>
		public object AS_GetProviderNames()
		{
			try
			{
				return com.AS_GetProviderNames();
			}
			catch (FaultException fe)
			{
				throw new System.Runtime.InteropServices.COMException(fe.Message);
			}
			catch (CommunicationException)
			{
				InicializaServer();
				return com.AS_GetProviderNames();
			}
			catch (TimeoutException ex)
			{
				throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + Message);
			}
			catch (Exception e)
			{
				throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + e.Message);
			}
		}

		public object AS_GetParams(string ProviderName, ref Object OwnerData)
		{
			try
			{
			    return com.AS_GetParams(ProviderName, ref OwnerData);
            }
			catch (FaultException fe)
			{
				throw new System.Runtime.InteropServices.COMException(fe.Message);
			}
			catch (CommunicationException)
			{
				InicializaServer();
				return com.AS_GetParams(ProviderName, ref OwnerData);
			}
			catch (TimeoutException ex)
			{
				throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + Message);
			}
			catch (Exception e)
			{
				throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + e.Message);
			}
		}

		public object AS_RowRequest(string ProviderName, Object Row, int RequestType, ref Object OwnerData)
		{
			try
			{
                return com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
			}
            catch (FaultException fe)
            {
                throw new System.Runtime.InteropServices.COMException(fe.Message);
            }
			catch (CommunicationException)
			{
				InicializaServer();
                return com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
			}
			catch (TimeoutException ex)
			{
				throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + Message);
			}
			catch (Exception e)
			{
				throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + e.Message);
			}
		}

		/// <summary>
		/// Never reconnects; a communication failure is reported at once using the exception's own
		/// message.
		/// </summary>
		public void AS_Execute(string ProviderName, string CommandText, ref Object Params, ref Object OwnerData)
		{
			try
			{
				com.AS_Execute(ProviderName, CommandText, ref Params, ref OwnerData);
			}
            catch (FaultException fe)
            {
                throw new System.Runtime.InteropServices.COMException(fe.Message);
            }
			catch (CommunicationException ce)
			{
                throw new System.Runtime.InteropServices.COMException(ce.Message);
			}
			catch (TimeoutException ex)
			{
				throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + Message);
			}
			catch (Exception e)
			{
				throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + e.Message);
			}
		}
		#endregion

		//Implementación GeneralC
		public int ProgramLogin(Object p_data_in, out Object p_data_out, out string p_txtError)
		{
			try
			{
                // Stored before the call, so a later reconnect replays this login even if this
                // attempt fails.
                g_data_in = p_data_in;
                object[] pDataOut = null;
				// p_data_in must be an object[]; any other type fails the cast and is reported as
				// a COMException.
				int ret = com.ProgramLogin((object[])p_data_in, out pDataOut, out p_txtError);
				p_data_out = pDataOut;
				return ret;
			}
			catch (FaultException fe)
			{
				throw new System.Runtime.InteropServices.COMException(fe.Message);
			}
			catch (CommunicationException ce)
			{
				// Communication failures and timeouts are returned as code 1, with the text in
				// p_txtError and a boxed 0 as output, instead of being thrown.
				p_data_out = 0;
				p_txtError = ce.Message;
				return 1;
			}
			catch (TimeoutException te)
			{
				p_data_out = 0;
				p_txtError = te.Message;
				return 1;
			}
			catch (Exception e)
			{
				throw new System.Runtime.InteropServices.COMException(e.Message);
			}
		}

		public int Generic(Object pDataIN, out Object pDataOUT)
		{
			object[] tmpDato;
			// As in AS_DataRequest, DBNull becomes the one-element array {""} and anything else is
			// cast to object[].
			if (pDataIN is System.DBNull)
			{
				tmpDato = new object[1];
				tmpDato[0] = "";
			}
			else {
				tmpDato = (object[])pDataIN;
			}

			try
			{
				object[] pDataOut = null;
				int ret = com.Generic (tmpDato, out pDataOut);
				pDataOUT = pDataOut;
				return ret;
			}
			catch (FaultException fe)
			{
				throw new System.Runtime.InteropServices.COMException(fe.Message);
			}
			catch (CommunicationException ce)
			{
				// No reconnect here; the caller only gets the type name and the inactivity
				// message.
				throw new System.Runtime.InteropServices.COMException(ce.GetType().FullName + Message);
			}
			catch (TimeoutException te)
			{
				throw new System.Runtime.InteropServices.COMException(te.GetType().FullName + Message);
			}
			catch (Exception e)
			{
				throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + e.Message);
			}
		}

		/// <summary>
		/// This method and the four after it pass calls straight through with no reconnect, and
		/// build messages from the type name, two spaces and the text.
		/// </summary>
		public DateTime BuscarFechaServidor()
		{
			try
			{
				return com.BuscarFechaServidor();
			}
			catch (FaultException fe)
			{
				throw new System.Runtime.InteropServices.COMException(fe.Message);
			}
			catch (CommunicationException ce)
			{
				throw new System.Runtime.InteropServices.COMException(ce.GetType().FullName + "  " + Message);
			}
			catch (TimeoutException te)
			{
				throw new System.Runtime.InteropServices.COMException(te.GetType().FullName + "  " + Message);
			}
			catch (Exception e)
			{
				throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + "  " + e.Message);
			}
		}

		public void ActualizarSalidas(string pStCodProg)
		{
			try
			{
				com.ActualizarSalidas(pStCodProg);
			}
			catch (FaultException fe)
			{
				throw new System.Runtime.InteropServices.COMException(fe.Message);
			}
			catch (CommunicationException ce)
			{
				throw new System.Runtime.InteropServices.COMException(ce.GetType().FullName + "  " + Message);
			}
			catch (TimeoutException te)
			{
				throw new System.Runtime.InteropServices.COMException(te.GetType().FullName + "  " + Message);
			}
			catch (Exception e)
			{
				throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + "  " + e.Message);
			}
		}

		public void BuscarPathProgramaArreglo(Object pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out Object pDataOUT)
		{
			try
			{
				object[] pDataOut = null;
				com.BuscarPathProgramaArreglo((object[])pArrPrograma, pStParams, pStTipUsua, pStCodUsua, out pDataOut);
				pDataOUT = pDataOut;
			}
			catch (FaultException fe)
			{
				throw new System.Runtime.InteropServices.COMException(fe.Message);
			}
			catch (CommunicationException ce)
			{
				throw new System.Runtime.InteropServices.COMException(ce.GetType().FullName + "  " + Message);
			}
			catch (TimeoutException te)
			{
				throw new System.Runtime.InteropServices.COMException(te.GetType().FullName + "  " + Message);
			}
			catch (Exception e)
			{
				throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + "  " + e.Message);
			}
		}

		/// <summary>
		/// A pDataIN that is not an object[] throws InvalidCastException inside the try, which the
		/// general catch wraps.
		/// </summary>
		public int GenerarRMT(Object pDataIN)
		{
			try
			{
				return com.GenerarRMT((object[])pDataIN);
			}
			catch (FaultException fe)
			{
				throw new System.Runtime.InteropServices.COMException(fe.Message);
			}
			catch (CommunicationException ce)
			{
				throw new System.Runtime.InteropServices.COMException(ce.GetType().FullName + "  " + Message);
			}
			catch (TimeoutException te)
			{
				throw new System.Runtime.InteropServices.COMException(te.GetType().FullName + "  " + Message);
			}
			catch (Exception e)
			{
				throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + "  " + e.Message);
			}
		}

		public void AsignaEmpresa(Object pDataIN)
		{
			try
			{
				com.AsignaEmpresa((object[])pDataIN);
			}
			catch (FaultException fe)
			{
				throw new System.Runtime.InteropServices.COMException(fe.Message);
			}
			catch (CommunicationException ce)
			{
				throw new System.Runtime.InteropServices.COMException(ce.GetType().FullName + "  " + Message);
			}
			catch (TimeoutException te)
			{
				throw new System.Runtime.InteropServices.COMException(te.GetType().FullName + "  " + Message);
			}
			catch (Exception e)
			{
				throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + "  " + e.Message);
			}
		}

		public int EjecutarSQL(Object pDataIN, out Object pDataOUT, out string pStError)
		{
			object[] pDataOUT2;
            int retorno;
			try
			{
                retorno =com.EjecutarSQL((object[]) pDataIN, out pDataOUT2, out pStError);
			    pDataOUT = pDataOUT2;
				return retorno;
			}
			catch (FaultException fe)
			{
				throw new System.Runtime.InteropServices.COMException(fe.Message);
			}
			catch (CommunicationException ce)
			{
				// Reconnects and retries the statement once; a second failure propagates
				// unwrapped.
				InicializaServer();
                retorno =com.EjecutarSQL((object[]) pDataIN, out pDataOUT2, out pStError);
				pDataOUT = pDataOUT2;
                return retorno;
			}
			catch (TimeoutException te)
			{
				// After a timeout the session is rebuilt but the statement is not rerun, since it
				// may already have taken effect on the server.
				InicializaServer();
				throw new System.Runtime.InteropServices.COMException(te.GetType().FullName + "  " + Message);
			}
			catch (Exception e)
			{
				throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + "  " + e.Message);
			}
		}

		/// <summary>
		/// Failure handling matches ProgramLogin: communication errors and timeouts return 1 with
		/// the message in pStError, and no reconnect happens.
		/// </summary>
		public int Procesar(Object pDataIn, out Object pDataOut, out string pStError)
		{
			try
			{
				object[] pDataOUT = null;
				int ret = com.Procesar((object[])pDataIn, out pDataOUT, out pStError);
				pDataOut = pDataOUT;
				return ret;
			}
			catch (FaultException fe)
			{
				throw new System.Runtime.InteropServices.COMException(fe.Message);
			}
			catch (CommunicationException ce)
			{
				pDataOut = 0;
				pStError = ce.Message;
				return 1;
			}
			catch (TimeoutException te)
			{
				pDataOut = 0;
				pStError = te.Message;
				return 1;
			}
			catch (Exception e)
			{
				throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + "  " + e.Message);
			}
		}

		/// <summary>
		/// Both communication failures and timeouts lead to one reconnect and retry.
		/// </summary>
		public int Progreso(Object pDataIn, out Object pDataOut, out string pStError)
		{
			object[] pDataOUT2;
            int retorno;
			try
			{
                retorno =com.Progreso((object[]) pDataIn,out pDataOUT2, out pStError);
			    pDataOut = pDataOUT2;
				return retorno;
			}
			catch (FaultException fe)
			{
				throw new System.Runtime.InteropServices.COMException(fe.Message);
			}
			catch (CommunicationException ce)
			{
					InicializaServer();
                    retorno =com.Progreso((object[]) pDataIn, out pDataOUT2, out pStError);
				    pDataOut = pDataOUT2;
				    return retorno;
				
			}
			catch (TimeoutException te)
			{
					InicializaServer();
                    retorno =com.Progreso((object[]) pDataIn, out pDataOUT2, out pStError);
				    pDataOut = pDataOUT2;
                    return retorno;
			}
			catch (Exception e)
			{
				throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + "  " + e.Message);
			}
		}

        private void OnChannelFaulted(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// A faulted WCF channel must be aborted, because Close on a faulted channel throws. A
        /// healthy channel is closed gracefully instead.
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
    }
}

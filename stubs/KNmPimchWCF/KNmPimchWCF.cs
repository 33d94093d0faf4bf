// Stand-in for the Kactus application server, not the server: it hosts the contract IBridgeService
// (IKNmPimchWCF) over net.tcp and answers from what it is sent, in memory, so that KNmPimch's calls run.
using System;
using System.Collections.Generic;
using System.ServiceModel;
using System.Threading;
using KNmPimchBD.ServiceReference;

namespace KNmPimchWCF
{
	[ServiceBehavior(InstanceContextMode = InstanceContextMode.PerSession, IncludeExceptionDetailInFaults = true)]
	public class Servicio : IBridgeService
	{
		// los datos de cada proveedor, compartidos por todas las sesiones
		private static Dictionary<string, object> proveedores = new Dictionary<string, object>();
		private string usuario;
		private object empresa;
		private List<string> procesos = new List<string>();

		public static ServiceHost Abrir(int puerto)
		{
			ServiceHost host = new ServiceHost(typeof(Servicio));
			host.AddServiceEndpoint(typeof(IBridgeService), new NetTcpBinding(SecurityMode.None), "net.tcp://localhost:" + puerto + "/KNmPimchWCF");
			host.Open();
			return host;
		}

		public static void Main(string[] args)
		{
			ServiceHost host = Abrir(int.Parse(args[0]));
			Console.WriteLine(host.Description.Endpoints[0].Address);
			Thread.Sleep(Timeout.Infinite);
		}

		public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
		{
			lock (proveedores) proveedores[ProviderName] = Delta;
			ErrorCount = 0;
			return null;
		}

		public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object[] Params, ref object OwnerData)
		{
			lock (proveedores)
			{
				if (!proveedores.ContainsKey(ProviderName))
					throw new FaultException("El proveedor " + ProviderName + " no existe");
				RecsOut = 1;
				OwnerData = CommandText;
				return proveedores[ProviderName];
			}
		}

		public object AS_DataRequest(string ProviderName, object[] Data)
		{
			return Data.Length;
		}

		public object AS_GetProviderNames()
		{
			lock (proveedores) return string.Join(",", proveedores.Keys);
		}

		public object AS_GetParams(string ProviderName, ref object OwnerData)
		{
			return ProviderName;
		}

		public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData)
		{
			return Row;
		}

		public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
		{
			OwnerData = CommandText;
		}

		public int ProgramLogin(object[] pDataIN, out object[] pDataOUT, out string pStError)
		{
			pDataOUT = null;
			pStError = null;
			if (string.IsNullOrEmpty(pDataIN[0] as string))
				pStError = "Falta el usuario";
			else if (string.IsNullOrEmpty(pDataIN[1] as string))
				pStError = "Falta la clave";
			if (pStError != null)
				return 1;
			usuario = (string)pDataIN[0];
			pDataOUT = new object[] { usuario };
			return 0;
		}

		public int Generic(object[] pDataIN, out object[] pDataOUT)
		{
			List<object> datos = new List<object> { usuario, empresa };
			datos.AddRange(pDataIN);
			pDataOUT = datos.ToArray();
			return pDataIN.Length;
		}

		public DateTime BuscarFechaServidor()
		{
			return DateTime.Now;
		}

		public void ActualizarSalidas(string pStCodProg)
		{
			if (string.IsNullOrEmpty(pStCodProg))
				throw new FaultException("Falta el código del programa");
			Console.WriteLine("Salida de " + usuario + ": " + pStCodProg);
		}

		public void BuscarPathProgramaArreglo(object[] pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object[] pDataOUT)
		{
			pDataOUT = new object[pArrPrograma.Length];
			for (int i = 0; i < pArrPrograma.Length; i++)
				pDataOUT[i] = pArrPrograma[i] + ".exe " + pStParams;
		}

		public int GenerarRMT(object[] pDataIN)
		{
			return pDataIN.Length;
		}

		public void AsignaEmpresa(object[] pDataIN)
		{
			empresa = pDataIN[0];
		}

		public int EjecutarSQL(object[] pDataIN, out object[] pDataOUT, out string pStError)
		{
			pDataOUT = null;
			pStError = null;
			if (string.IsNullOrEmpty(pDataIN[0] as string))
			{
				pStError = "Falta la sentencia SQL";
				return 1;
			}
			pDataOUT = new object[] { pDataIN[0], usuario };
			return 0;
		}

		public int Procesar(object[] pDataIn, out object[] pDataOut, out string pStError)
		{
			procesos.Add((string)pDataIn[0]);
			pDataOut = new object[] { procesos.Count };
			pStError = null;
			return 0;
		}

		public int Progreso(object[] pDataIn, out object[] pDataOut, out string pStError)
		{
			int id = Convert.ToInt32(pDataIn[0]);
			pDataOut = null;
			pStError = null;
			if (id < 1 || id > procesos.Count)
			{
				pStError = "No existe el proceso " + id;
				return 1;
			}
			pDataOut = new object[] { id, procesos[id - 1], 100 };
			return 0;
		}
	}
}

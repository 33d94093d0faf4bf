/*
 * Runs KNmPimch against the in-memory service, which each test opens on a free loopback port and
 * closes in Dispose together with KNmPimch. xUnit builds a new instance for each test, so the
 * port, host and client are fresh each time. The service's provider store is static, though, so it
 * survives across tests and restarts in the process. Entrar logs in because the service keeps the
 * user per session and echoes it back. Reiniciar reopens the host on the same port to drop that
 * session.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.ServiceModel;
using System.Text;
using KNmPimchBD;
using KNmPimchWCF;
using Xunit;

namespace KNmPimchBDL.Tests
{
	// KNmPimch as the host uses it, against the stand-in's service hosted in this process
	public class KNmPimchTests : IDisposable
	{
		readonly int puerto = PuertoLibre();
		ServiceHost host;
		readonly KNmPimch kactus = new KNmPimch();
		object datos, owner;
		string error;
		int n;

		public KNmPimchTests()
		{
			host = Servicio.Abrir(puerto);
			kactus.Set_Appserver("localhost:" + puerto, "KNmPimchWCF");
		}

		public void Dispose()
		{
			kactus.Dispose();
			host.Close();
		}

		/// <summary>
		/// Binding to port 0 lets the system pick an unused loopback port. The listener is then
		/// stopped so the service can open that port.
		/// </summary>
		static int PuertoLibre()
		{
			TcpListener l = new TcpListener(IPAddress.Loopback, 0);
			l.Start();
			int p = ((IPEndPoint)l.LocalEndpoint).Port;
			l.Stop();
			return p;
		}

		void Entrar()
		{
			Assert.Equal(0, kactus.ProgramLogin(new object[] { "ana", "clave" }, out datos, out error));
		}

		// la sesión se pierde; bajo Mono la llamada siguiente del canal viejo da TimeoutException
		void Reiniciar()
		{
			host.Close();
			host = Servicio.Abrir(puerto);
		}

		[Fact]
		public void ProgramLogin_entra_o_devuelve_el_rechazo()
		{
			Entrar();
			Assert.Equal(new object[] { "ana" }, (object[])datos);
			Assert.Equal(1, kactus.ProgramLogin(new object[] { "ana", "" }, out datos, out error));
			Assert.Equal("Falta la clave", error);
			Reiniciar();
			// This first login after the restart goes over the lost session, and the test expects
			// KNmPimch to report it as 1 rather than throw.
			Assert.Equal(1, kactus.ProgramLogin(new object[] { "ana", "clave" }, out datos, out error));
		}

		[Fact]
		public void AS_GetRecords_devuelve_el_paquete_de_AS_ApplyUpdates()
		{
			Entrar();
			byte[] paquete = Encoding.UTF8.GetBytes("1;Ana");
			// The service returns null for an update, and the test expects KNmPimch to hand back
			// DBNull.Value instead.
			Assert.Equal(DBNull.Value, kactus.AS_ApplyUpdates("Empleados", paquete, 0, out n, ref owner));
			object parametros = new object[] { "p" };
			Assert.Equal(paquete, kactus.AS_GetRecords("Empleados", -1, out n, 0, "select", ref parametros, ref owner));
			Assert.Equal(1, n);
			Reiniciar();
			// The first call after the restart is expected to fail. The read below still returns
			// the first packet, so the byte 9 update never reached the store.
			Assert.Throws<COMException>(() => kactus.AS_ApplyUpdates("Empleados", new byte[] { 9 }, 0, out n, ref owner));
			Assert.Equal(paquete, kactus.AS_GetRecords("Empleados", -1, out n, 0, "select", ref parametros, ref owner));
		}

		[Fact]
		public void AS_GetProviderNames_lista_los_proveedores()
		{
			Entrar();
			kactus.AS_ApplyUpdates("Cargos", new byte[] { 1 }, 0, out n, ref owner);
			// Uses Contains rather than equality because the static store also holds providers
			// that other tests wrote.
			Assert.Contains("Cargos", ((string)kactus.AS_GetProviderNames()).Split(','));
		}

		[Fact]
		public void AS_GetParams_AS_RowRequest_y_AS_Execute_llegan_al_servidor()
		{
			Entrar();
			Assert.Equal("Cargos", kactus.AS_GetParams("Cargos", ref owner));
			Assert.Equal(new byte[] { 7 }, kactus.AS_RowRequest("Cargos", new byte[] { 7 }, 0, ref owner));
			object parametros = "p";
			kactus.AS_Execute("Cargos", "delete", ref parametros, ref owner);
			Assert.Equal("delete", owner);
		}

		[Fact]
		public void AS_DataRequest_y_Generic_envian_los_datos()
		{
			Entrar();
			Assert.Equal(2, kactus.AS_DataRequest("Cargos", new object[] { "a", "b" }));
			kactus.AsignaEmpresa(new object[] { "E01" });
			Assert.Equal(1, kactus.Generic(new object[] { "x" }, out datos));
			// Generic puts the session's user and company before the input and returns the input's
			// length, here 1.
			Assert.Equal(new object[] { "ana", "E01", "x" }, (object[])datos);
		}

		[Fact]
		public void DBNull_y_null_viajan_como_cadena_vacia()
		{
			Entrar();
			kactus.AS_ApplyUpdates("Nulos", new byte[] { 3 }, 0, out n, ref owner);
			object parametros = DBNull.Value;
			Assert.Equal(new byte[] { 3 }, kactus.AS_GetRecords("Nulos", -1, out n, 0, null, ref parametros, ref owner));
			// The service leaves Params alone and sets OwnerData to the null command text, yet
			// both come back as empty strings.
			Assert.Equal("", parametros);
			Assert.Equal("", owner);
			Assert.Equal(1, kactus.AS_DataRequest("Nulos", DBNull.Value));
			Assert.Equal(1, kactus.Generic(DBNull.Value, out datos));
			// The service returns Data.Length, so DBNull went as a one-element array holding an
			// empty string. The company is null because AsignaEmpresa was not called in this
			// session.
			Assert.Equal(new object[] { "ana", null, "" }, (object[])datos);
		}

		[Fact]
		public void BuscarFechaServidor_devuelve_la_fecha_del_servidor()
		{
			Entrar();
			Assert.InRange(kactus.BuscarFechaServidor(), DateTime.Now.AddMinutes(-1), DateTime.Now.AddMinutes(1));
		}

		[Fact]
		public void ActualizarSalidas_registra_la_salida_del_usuario()
		{
			Entrar();
			TextWriter consola = Console.Out;
			StringWriter salida = new StringWriter();
			// The service runs in this process and writes the exit line to the console, so
			// Console.Out is captured here and restored in finally even if the call throws.
			Console.SetOut(salida);
			try { kactus.ActualizarSalidas("NM001"); }
			finally { Console.SetOut(consola); }
			Assert.Contains("ana: NM001", salida.ToString());
		}

		[Fact]
		public void BuscarPathProgramaArreglo_y_GenerarRMT_llegan_al_servidor()
		{
			Entrar();
			kactus.BuscarPathProgramaArreglo(new object[] { "NmNomina", "NmCargo" }, "/e", "A", "ana", out datos);
			Assert.Equal(new object[] { "NmNomina.exe /e", "NmCargo.exe /e" }, (object[])datos);
			Assert.Equal(3, kactus.GenerarRMT(new object[] { 1, 2, 3 }));
		}

		[Fact]
		public void EjecutarSQL_devuelve_la_respuesta_del_servidor()
		{
			Entrar();
			Assert.Equal(0, kactus.EjecutarSQL(new object[] { "select 1" }, out datos, out error));
			Assert.Equal(new object[] { "select 1", "ana" }, (object[])datos);
			Reiniciar();
			// After the restart the first call fails with the timeout's name in its message, and
			// the next call succeeds again.
			Assert.Contains("TimeoutException", Assert.Throws<COMException>(() => kactus.EjecutarSQL(new object[] { "select 2" }, out datos, out error)).Message);
			Assert.Equal(0, kactus.EjecutarSQL(new object[] { "select 3" }, out datos, out error));
		}

		[Fact]
		public void Progreso_informa_del_proceso_de_Procesar()
		{
			Entrar();
			Assert.Equal(0, kactus.Procesar(new object[] { "Liquidar" }, out datos, out error));
			object id = ((object[])datos)[0];
			Assert.Equal(0, kactus.Progreso(new object[] { id }, out datos, out error));
			Assert.Equal(new object[] { id, "Liquidar", 100 }, (object[])datos);
			Reiniciar();
			// Procesar after the restart is expected to return 1 rather than throw.
			Assert.Equal(1, kactus.Procesar(new object[] { "Liquidar" }, out datos, out error));
		}

		[Fact]
		public void Un_fallo_del_servidor_llega_como_COMException_con_su_texto()
		{
			Entrar();
			Assert.Equal("Falta el código del programa", Assert.Throws<COMException>(() => kactus.ActualizarSalidas("")).Message);
			object parametros = DBNull.Value;
			Assert.Contains("NoHay", Assert.Throws<COMException>(() => kactus.AS_GetRecords("NoHay", -1, out n, 0, "", ref parametros, ref owner)).Message);
		}

		[Fact]
		public void Tras_perder_la_sesion_entra_de_nuevo_y_repite_la_llamada()
		{
			Entrar();
			kactus.AS_ApplyUpdates("Sesion", new byte[] { 5 }, 0, out n, ref owner);
			Reiniciar();
			object parametros = DBNull.Value;
			// The restart dropped the session but not the static store, so this read returns the
			// packet written before it.
			Assert.Equal(new byte[] { 5 }, kactus.AS_GetRecords("Sesion", -1, out n, 0, "", ref parametros, ref owner));
		}

		[Fact]
		public void Tras_Dispose_una_llamada_falla_con_COMException()
		{
			Entrar();
			kactus.Dispose();
			Assert.Throws<COMException>(() => kactus.BuscarFechaServidor());
		}
	}
}

// Does the Delphi MIDAS host's part: creates KNmPimch, connects, logs in and calls it.
// KNmPimchHost.exe SERVER SERVICE USER PASSWORD
using System;
using System.Text;
using KNmPimchBD;

/// <summary>
/// Sends the user and password as one object array. A return of 1 counts as a refusal, so the
/// reason in error is printed and the program exits with 1.
/// </summary>
class KNmPimchHost
{
	static int Main(string[] args)
	{
		KNmPimch kactus = new KNmPimch();
		kactus.Set_Appserver(args[0], args[1]);
		object datos;
		string error;
		int ret = kactus.ProgramLogin(new object[] { args[2], args[3] }, out datos, out error);
		Console.WriteLine("ProgramLogin: " + ret);
		if (ret == 1)
		{
			Console.WriteLine(error);
			kactus.Dispose();
			return 1;
		}
		Console.WriteLine("Fecha del servidor: " + kactus.BuscarFechaServidor());
		int errores, registros;
		object owner = null, parametros = DBNull.Value;
		kactus.AS_ApplyUpdates("Empleados", Encoding.UTF8.GetBytes("1;Ana;Nómina"), 0, out errores, ref owner);
		Console.WriteLine("Proveedores: " + kactus.AS_GetProviderNames());
		// Reads back the provider written above. The cast expects a byte array, which is decoded
		// below with the same UTF-8 encoding it was sent in.
		byte[] paquete = (byte[])kactus.AS_GetRecords("Empleados", -1, out registros, 0, null, ref parametros, ref owner);
		Console.WriteLine("Empleados: " + Encoding.UTF8.GetString(paquete));
		kactus.Dispose();
		return 0;
	}
}

/*
 * Declares the COM contract, under a fixed interface GUID, that KNmPimch implements: channel
 * setup, login, and a set of calls passed on to a remote service. Parameters are loosely typed
 * objects so that COM callers can pass variants.
 */
using System;
using System.Runtime.InteropServices;

namespace KNmPimchBD
{
    [Guid("340D4DD0-168C-410D-A895-24C7778511A1")]
    [ComVisible(true)]
    public interface IKNmPimch
     {

        /// <summary>
        /// Must be called before any other member, because the implementation builds its service
        /// channel here.
        /// </summary>
        void Set_Appserver(string servidor, string servicio);
		int ProgramLogin(object p_data_in, out object p_data_out, out string p_txtError);
        
        //Implementación de GeneralC
        int Generic(Object pDataIN, out Object pDataOUT);
        DateTime BuscarFechaServidor();
        void ActualizarSalidas(string pStCodProg);
        void BuscarPathProgramaArreglo(Object pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out Object pDataOUT);
        int GenerarRMT(Object pDataIN);
        void AsignaEmpresa(Object pDataIN);
        int EjecutarSQL(Object pDataIN, out Object pDataOUT, out string pStError);
        int Procesar(object pDataIn, out object pDataOut, out string pStError);
        int Progreso(object pDataIn, out object pDataOut, out string pStError);
	}
}

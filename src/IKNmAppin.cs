/*
 * Declares the COM-visible contract, with a fixed GUID, for everything beyond the data-provider
 * calls: choosing the server, logging in, generic calls, the server date, program paths and SQL
 * execution.
 */
using System;
using System.Runtime.InteropServices;

namespace KNmAppinBD
{
    [ComVisible(true)]
    [GuidAttribute("A0647786-E8B5-4E14-B368-0F89F3D7A554")]
    public interface IKNmAppin
    {

        void Set_Appserver(string valueA, string valueB);

        /// <summary>
        /// A result of 1 means the login failed, with the reason in p_txtError; the reconnect logic
        /// in KNmAppin checks only for that value.
        /// </summary>
        int ProgramLogin(object p_data_in, out object p_data_out, out string p_txtError);
                   
        int Generic  (object   pDataIN, out object pDataOUT );
        DateTime BuscarFechaServidor();
        void ActualizarSalidas(string pStCodProg);
        void BuscarPathProgramaArreglo(object pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object pDataOUT);

        int GenerarRMT(object pDataIN);

        void AsignaEmpresa(object pDataIN);

        int EjecutarSQL(object pDataIN, out object pDataOUT, out string pStError);
    }
}

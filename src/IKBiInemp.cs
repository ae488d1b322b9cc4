/*
 * Declares the COM-visible contract, under a fixed interface GUID, that COM clients use to reach
 * the remote service. Set_Appserver chooses the endpoint and ProgramLogin opens a session, then
 * the other calls exchange data arrays, status codes or results.
 */
using System;
using System.Runtime.InteropServices;

namespace KBiInempBD
{
    [Guid("7CAE129F-BB4E-400F-93CE-F326F9DAE729")]
    [ComVisible(true)]
    public interface IKBiInemp
    {
        void Set_Appserver(String valueA, String valueB);
        int ProgramLogin(object p_data_in, out object p_data_out, out string p_txtError);
        int Generic(object pDataIN, out object pDataOUT);
        DateTime BuscarFechaServidor();
        void ActualizarSalidas(string pStCodProg);
        void BuscarPathProgramaArreglo(object pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object pDataOUT);
        int GenerarRMT(object pDataIN);
        void AsignaEmpresa(object pDataIN);
        int EjecutarSQL(object pDataIN, out object pDataOUT, out string pStError);

    }
}

// Stand-in for the IAppServer interface of the MIDAS type library, which COM clients of the MIDAS
// data interface are built against and which can't be had here. It holds only the members that
// KBiInempBD.KBiInemp implements, with the signatures it gives them.
using System.Runtime.InteropServices;

namespace Midas
{
    [ComVisible(true)]
    public interface IAppServer
    {
        object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData);
        object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object Params, ref object OwnerData);
        object AS_DataRequest(string ProviderName, object Data);
        object AS_GetProviderNames();
        object AS_GetParams(string ProviderName, ref object OwnerData);
        object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData);
        void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData);
    }
}

// Stand-in for the application server that KBiInempBD talks to, which can't be had here. It hosts
// the session contract on net.tcp at net.tcp://localhost:{port}/KBiInempWCF until it is stopped.
// Its answers are made from what each call sent; an operation that returns nothing writes one line
// to the console naming itself and the values it received.
using System;
using System.Linq;
using System.ServiceModel;
using System.Threading;
using KBiInempBD.ServiceReference;

namespace AppServer
{
    // Under Mono a FaultException reaches the client with its own text only when exception details
    // are included.
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.PerSession, IncludeExceptionDetailInFaults = true)]
    public class Servidor : IKBiInempWCF
    {
        private string usuario;

        private void ValidarSesion()
        {
            if (usuario == null) throw new FaultException("La sesión no ha ingresado");
        }

        // Writes each value as it arrived, so that null, "" and an empty array read apart.
        private static string Unir(params object[] valores)
        {
            return string.Join("|", valores.Select(Texto));
        }

        private static string Texto(object valor)
        {
            if (valor is object[]) return "[" + string.Join(",", ((object[])valor).Select(Texto)) + "]";
            if (valor is string) return "'" + valor + "'";
            return valor == null ? "null" : Convert.ToString(valor);
        }

        public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
        {
            ValidarSesion();
            ErrorCount = MaxErrors;
            return Delta;
        }

        public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object[] Params, ref object OwnerData)
        {
            ValidarSesion();
            RecsOut = Count;
            string registros = Unir(usuario, ProviderName, Options, CommandText, Params);
            Params = new object[] { registros };
            return registros;
        }

        public object AS_DataRequest(string ProviderName, object[] Data)
        {
            ValidarSesion();
            return Unir(ProviderName, Data);
        }

        public object AS_GetProviderNames()
        {
            ValidarSesion();
            return Unir(usuario);
        }

        public object AS_GetParams(string ProviderName, ref object OwnerData)
        {
            ValidarSesion();
            return Unir(ProviderName, OwnerData);
        }

        public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData)
        {
            ValidarSesion();
            return Unir(ProviderName, Row, RequestType, OwnerData);
        }

        public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
        {
            ValidarSesion();
            OwnerData = Unir(ProviderName, Params, OwnerData);
            Params = CommandText;
        }

        public int ProgramLogin(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            string lUsuario = pDataIN != null && pDataIN.Length > 0 ? Convert.ToString(pDataIN[0]) : "";
            pDataOUT = new object[] { lUsuario };
            if (lUsuario == "")
            {
                pStError = "Usuario no válido";
                return 1;
            }
            usuario = lUsuario;
            pStError = "";
            return 0;
        }

        public int Generic(object[] pDataIN, out object[] pDataOUT)
        {
            ValidarSesion();
            pDataOUT = pDataIN;
            return pDataIN.Length;
        }

        public DateTime BuscarFechaServidor()
        {
            return DateTime.Now;
        }

        public void ActualizarSalidas(string pStCodProg)
        {
            ValidarSesion();
            Console.WriteLine("ActualizarSalidas " + pStCodProg);
        }

        public void BuscarPathProgramaArreglo(object[] pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object[] pDataOUT)
        {
            ValidarSesion();
            pDataOUT = pArrPrograma.Select(p => (object)Unir(pStParams, pStTipUsua, pStCodUsua, p)).ToArray();
        }

        public int GenerarRMT(object[] pDataIN)
        {
            ValidarSesion();
            Console.WriteLine("GenerarRMT " + Unir(pDataIN));
            return pDataIN.Length;
        }

        public void AsignaEmpresa(object[] pDataIN)
        {
            ValidarSesion();
            Console.WriteLine("AsignaEmpresa " + Unir(pDataIN));
        }

        public int EjecutarSQL(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            ValidarSesion();
            pDataOUT = new object[] { Unir(usuario, pDataIN) };
            pStError = "";
            return 0;
        }
    }

    public static class Program
    {
        public static void Main(string[] args)
        {
            ServiceHost host = new ServiceHost(typeof(Servidor), new Uri("net.tcp://localhost:" + args[0] + "/KBiInempWCF"));
            host.AddServiceEndpoint(typeof(IKBiInempWCF), new NetTcpBinding(SecurityMode.None), "");
            host.Open();
            Console.WriteLine("Servidor escuchando en el puerto " + args[0]);
            Thread.Sleep(Timeout.Infinite);
        }
    }
}

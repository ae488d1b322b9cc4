/*
 * Each test runs a separate server process (Servidor) on a free port and drives a KBiInemp client
 * against it the way a COM caller would. That server builds its replies from what it received:
 * strings in quotes, arrays in brackets, values joined by "|". The expected strings therefore show
 * exactly how the client converted each argument on the way out and on the way back. Some tests
 * kill or restart the process to check reconnection and the inactivity error. Dispose kills the
 * process after each test.
 */
using System;
using System.Runtime.InteropServices;
using Xunit;

namespace KBiInempBD.Tests
{
    /// <summary>
    /// Each test calls KBiInemp as a COM client does, against its own stand-in server.
    /// </summary>
    public class KBiInempTests : IDisposable
    {
        /// <summary>
        /// The tests match this text with Contains, so the client's COMException message may carry
        /// more text around it.
        /// </summary>
        const string Inactividad = "El tiempo de inactividad ha sido superado";
        /// <summary>
        /// xUnit builds a new instance for each test, so every test gets its own server process and
        /// port.
        /// </summary>
        private readonly Servidor servidor = new Servidor();
        private readonly KBiInemp cliente = new KBiInemp();
        /// <summary>
        /// These are fields so that the out values from Ingresar can be read afterwards by the test
        /// that called it.
        /// </summary>
        private object datos;
        private string error;

        public void Dispose()
        {
            servidor.Dispose();
        }

        /// <summary>
        /// Sets the address on every call and then logs in with a fixed password. It returns the
        /// server's code: 0 when accepted, 1 when the user name is empty.
        /// </summary>
        private int Ingresar(string usuario)
        {
            cliente.Set_Appserver("localhost", servidor.Puerto);
            return cliente.ProgramLogin(new object[] { usuario, "clave" }, out datos, out error);
        }

        [Fact]
        public void IngresaYEjecutaSQL()
        {
            Assert.Equal(0, Ingresar("ana"));
            Assert.Equal(new object[] { "ana" }, datos);
            Assert.Equal("", error);

            Assert.Equal(0, cliente.EjecutarSQL(new object[] { "SELECT * FROM EMPLEADOS" }, out datos, out error));
            // The server joins the session user with the array it received: 'ana', then "|", then
            // the bracketed array holding the query.
            Assert.Equal(new object[] { "'ana'|['SELECT * FROM EMPLEADOS']" }, datos);
            Assert.Equal("", error);
        }

        [Fact]
        public void LeeRegistros()
        {
            Ingresar("ana");
            object parametros = new object[] { "p1", 2 }, propietario = "dueño";
            int registros;

            // The reply reads, in order: session user, provider, Options 1, CommandText, and
            // Params as it arrived. Count 5 is echoed back as RecsOut.
            Assert.Equal("'ana'|'Empleados'|1|'SELECT'|['p1',2]", cliente.AS_GetRecords("Empleados", 5, out registros, 1, "SELECT", ref parametros, ref propietario));
            Assert.Equal(5, registros);
            // The server replaced Params with a one-item array, yet the caller gets "" back.
            Assert.Equal("", parametros);
        }

        [Fact]
        public void AplicaCambios()
        {
            Ingresar("ana");
            object propietario = null;
            int errores;

            // The server returns Delta unchanged and sets ErrorCount to MaxErrors, so the results
            // are "delta" and 3.
            Assert.Equal("delta", cliente.AS_ApplyUpdates("Empleados", "delta", 3, out errores, ref propietario));
            Assert.Equal(3, errores);
        }

        [Fact]
        public void AtiendePedidosDelProveedor()
        {
            Ingresar("ana");
            object propietario = "dueño";

            Assert.Equal("'P'|['d']", cliente.AS_DataRequest("P", new object[] { "d" }));
            Assert.Equal("'P'|'fila'|2|'dueño'", cliente.AS_RowRequest("P", "fila", 2, ref propietario));
            Assert.Equal("'P'|'dueño'", cliente.AS_GetParams("P", ref propietario));
            Assert.Equal("'ana'", cliente.AS_GetProviderNames());
        }

        [Fact]
        public void EjecutaComandoDelProveedor()
        {
            Ingresar("ana");
            object parametros = "x", propietario = "dueño";

            cliente.AS_Execute("P", "BORRAR", ref parametros, ref propietario);
            // The server sets Params to the command text and OwnerData to the joined provider, old
            // Params and old OwnerData. Both ref values reach the caller.
            Assert.Equal("BORRAR", parametros);
            Assert.Equal("'P'|'x'|'dueño'", propietario);
        }

        [Fact]
        public void LlamaGenerico()
        {
            Ingresar("ana");

            Assert.Equal(2, cliente.Generic(new object[] { "a", 1 }, out datos));
            Assert.Equal(new object[] { "a", 1 }, datos);
        }

        [Fact]
        public void BuscaFechaDelServidor()
        {
            Ingresar("ana");

            // The server reads DateTime.Now on the same machine, so a one-minute window is enough.
            Assert.InRange(cliente.BuscarFechaServidor(), DateTime.Now.AddMinutes(-1), DateTime.Now.AddMinutes(1));
        }

        [Fact]
        public void BuscaPathsDeProgramas()
        {
            Ingresar("ana");

            cliente.BuscarPathProgramaArreglo(new object[] { "NOM001", "NOM002" }, "prm", "A", "ana", out datos);
            // The server returns one entry per program, each joined with the three shared
            // arguments.
            Assert.Equal(new object[] { "'prm'|'A'|'ana'|'NOM001'", "'prm'|'A'|'ana'|'NOM002'" }, datos);
        }

        [Fact]
        public void EnviaSalidasEmpresaYRMT()
        {
            Ingresar("ana");

            cliente.ActualizarSalidas("NOM001");
            cliente.AsignaEmpresa(new object[] { "EMP1" });
            Assert.Equal(2, cliente.GenerarRMT(new object[] { "RMT", 3 }));
            // These calls return nothing to check, so the test reads the lines the server wrote to
            // its console. Esperar waits up to 30 seconds because that output arrives
            // asynchronously.
            Assert.Equal("ActualizarSalidas NOM001", servidor.Esperar("ActualizarSalidas"));
            Assert.Equal("AsignaEmpresa 'EMP1'", servidor.Esperar("AsignaEmpresa"));
            Assert.Equal("GenerarRMT 'RMT'|3", servidor.Esperar("GenerarRMT"));
        }

        [Fact]
        public void CerradoNoAtiende()
        {
            Ingresar("ana");
            cliente.Dispose();

            // Once the client is disposed, a call fails with a COMException instead of reaching
            // the server.
            Assert.Throws<COMException>(() => cliente.Generic(new object[] { "a" }, out datos));
        }

        [Fact]
        public void UsuarioVacioNoIngresaYLaFallaLlegaComoCOMException()
        {
            // An empty user is rejected with code 1, and the session stays without a user.
            Assert.Equal(1, Ingresar(""));
            Assert.Equal("Usuario no válido", error);

            // The server's FaultException text reaches the caller as the COMException message.
            COMException e = Assert.Throws<COMException>(() => cliente.EjecutarSQL(new object[] { "SELECT 1" }, out datos, out error));
            Assert.Equal("La sesión no ha ingresado", e.Message);
        }

        [Fact]
        public void ConvierteValoresCOM()
        {
            Ingresar("ana");
            object nulo = DBNull.Value, uno = 7, propietario = null;
            int registros;

            // A null CommandText arrives as '', and DBNull Params arrives as a one-item array
            // holding ''. The ref value comes back as "".
            Assert.Equal("'ana'|'P'|0|''|['']", cliente.AS_GetRecords("P", 1, out registros, 0, null, ref nulo, ref propietario));
            Assert.Equal("", nulo);
            // A scalar Params of 7 arrives wrapped in an array, [7].
            Assert.Equal("'ana'|'P'|0|'C'|[7]", cliente.AS_GetRecords("P", 1, out registros, 0, "C", ref uno, ref propietario));
            Assert.Equal("'P'|['']", cliente.AS_DataRequest("P", DBNull.Value));
            // DBNull input becomes { "" }, so the server counts one item.
            Assert.Equal(1, cliente.Generic(DBNull.Value, out datos));
            Assert.Equal(new object[] { "" }, datos);
            // A null Delta comes back as DBNull.Value.
            Assert.Equal(DBNull.Value, cliente.AS_ApplyUpdates("P", null, 0, out registros, ref propietario));
        }

        [Fact]
        public void ReconectaEIngresaDeNuevo()
        {
            Ingresar("ana");
            object parametros = "x", propietario = null;
            int registros;

            // The new process has no session. Because the call still reports 'ana', the client
            // must have logged in again with the credentials it kept before retrying.
            servidor.Reiniciar();
            Assert.Equal(0, cliente.EjecutarSQL(new object[] { "SELECT 1" }, out datos, out error));
            Assert.Equal(new object[] { "'ana'|['SELECT 1']" }, datos);
            servidor.Reiniciar();
            Assert.Equal("'ana'|'P'|0|'C'|['x']", cliente.AS_GetRecords("P", 1, out registros, 0, "C", ref parametros, ref propietario));
        }

        [Fact]
        public void ReconectaConIngresoRechazado()
        {
            Ingresar("");
            servidor.Reiniciar();

            // After the restart, the repeated login is rejected, and its error text becomes the
            // COMException message.
            COMException e = Assert.Throws<COMException>(() => cliente.EjecutarSQL(new object[] { "SELECT 1" }, out datos, out error));
            Assert.Equal("Usuario no válido", e.Message);
        }

        [Fact]
        public void SinConexionAvisaInactividad()
        {
            Ingresar("ana");
            servidor.Dispose();
            // With the server gone, the call throws a COMException carrying the inactivity text.
            Assert.Contains(Inactividad, Assert.Throws<COMException>(() => cliente.Generic(new object[] { "a" }, out datos)).Message);

            // Iniciar starts a new process on the same port, so the client has to log in again.
            servidor.Iniciar();
            Ingresar("ana");
            servidor.Dispose();
            Assert.Contains(Inactividad, Assert.Throws<COMException>(() => cliente.BuscarFechaServidor()).Message);

            servidor.Iniciar();
            Ingresar("ana");
            servidor.Dispose();
            // Unlike the other calls, ProgramLogin does not throw when the server is down; it
            // returns 1.
            Assert.Equal(1, cliente.ProgramLogin(new object[] { "ana", "clave" }, out datos, out error));
            // Restarts the server so the Dispose that ends every test has a running process to
            // kill.
            servidor.Iniciar();
        }
    }
}

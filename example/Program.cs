// Plays a COM client of KBiInempBD.KBiInemp: Example <host> <port> <usuario> <clave> <sql>
using System;
using KBiInempBD;

public static class Program
{
    public static void Main(string[] args)
    {
        KBiInemp servidor = new KBiInemp();
        // The host and port have to be set before any server call. The tests do the same, calling
        // Set_Appserver before ProgramLogin.
        servidor.Set_Appserver(args[0], args[1]);

        object datos;
        string error;
        int retorno = servidor.ProgramLogin(new object[] { args[2], args[3] }, out datos, out error);
        // datos comes back typed as object but holds an array, so it is cast to object[] before
        // its items are joined.
        Console.WriteLine("ProgramLogin: " + retorno + " " + string.Join(",", (object[])datos) + " " + error);

        Console.WriteLine("BuscarFechaServidor: " + servidor.BuscarFechaServidor());

        retorno = servidor.EjecutarSQL(new object[] { args[4] }, out datos, out error);
        Console.WriteLine("EjecutarSQL: " + retorno + " " + string.Join(",", (object[])datos) + " " + error);

        int registros;
        // DBNull.Value is how a COM caller passes an empty parameter. In the tests it reaches the
        // server as a one-item array holding "" and comes back to the caller as "".
        object parametros = DBNull.Value, propietario = null;
        object valor = servidor.AS_GetRecords("Proveedor", -1, out registros, 0, args[4], ref parametros, ref propietario);
        Console.WriteLine("AS_GetRecords: " + registros + " " + valor);

        servidor.Dispose();
    }
}

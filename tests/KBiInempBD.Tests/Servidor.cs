using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace KBiInempBD.Tests
{
    /// <summary>
    /// Starts the stand-in application server (stubs/AppServer) as its own process on a free port,
    /// and keeps the lines it writes to its console.
    /// </summary>
    public class Servidor : IDisposable
    {
        public readonly string Puerto;
        private readonly List<string> Lineas = new List<string>();
        private Process proceso;

        public Servidor()
        {
            TcpListener libre = new TcpListener(IPAddress.Loopback, 0);
            libre.Start();
            Puerto = ((IPEndPoint)libre.LocalEndpoint).Port.ToString();
            libre.Stop();
            Iniciar();
        }

        public void Iniciar()
        {
            ProcessStartInfo inicio = new ProcessStartInfo("mono", "AppServer.exe " + Puerto) { UseShellExecute = false, RedirectStandardOutput = true };
            lock (Lineas) Lineas.Clear();
            proceso = Process.Start(inicio);
            proceso.OutputDataReceived += (s, e) => { if (e.Data != null) lock (Lineas) Lineas.Add(e.Data); };
            proceso.BeginOutputReadLine();
            Esperar("Servidor escuchando");
        }

        /// <summary>
        /// Returns the first console line that starts with texto, waiting up to 30 seconds for it.
        /// </summary>
        public string Esperar(string texto)
        {
            for (int i = 0; i < 300; i++)
            {
                lock (Lineas)
                {
                    string linea = Lineas.Find(l => l.StartsWith(texto));
                    if (linea != null) return linea;
                }
                Thread.Sleep(100);
            }
            return null;
        }

        public void Reiniciar()
        {
            Dispose();
            Iniciar();
        }

        public void Dispose()
        {
            proceso.Kill();
            proceso.WaitForExit();
        }
    }
}

/*
 * Serves byte arrays from Files over HTTP on the loopback address, so game code under test can
 * fetch them. The constructor picks a free port, starts the listener and the Serve loop, and then
 * publishes the base address in GAME_WWW_BASE. Dispose clears the variable and stops the listener,
 * which ends the loop.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;

/// <summary>
/// The studio's web server on this machine: WWW reaches it through GAME_WWW_BASE.
/// </summary>
public sealed class Server : IDisposable
{
    private readonly HttpListener listener = new HttpListener();

    /// <summary>
    /// Entries are keyed by the request's absolute path. Serve reads them under a lock on this
    /// dictionary, so writers should take the same lock.
    /// </summary>
    public readonly Dictionary<string, byte[]> Files = new Dictionary<string, byte[]>();

    public Server()
    {
        // Port 0 lets the system choose a free port, which is read back and released for
        // HttpListener to take.
        TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        int port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        string address = "http://127.0.0.1:" + port + "/";
        listener.Prefixes.Add(address);
        listener.Start();
        Task.Run(Serve);
        Environment.SetEnvironmentVariable("GAME_WWW_BASE", address);
    }

    private async Task Serve()
    {
        while (listener.IsListening)
        {
            HttpListenerContext context;
            try
            {
                // Stopping the listener makes this wait throw, which ends the loop.
                context = await listener.GetContextAsync();
            }
            catch (Exception)
            {
                return;
            }
            byte[] body;
            lock (Files)
            {
                Files.TryGetValue(context.Request.Url.AbsolutePath, out body);
            }
            // A path with no entry gets 404 and an empty body.
            context.Response.StatusCode = null == body ? 404 : 200;
            if (null != body)
            {
                context.Response.OutputStream.Write(body, 0, body.Length);
            }
            context.Response.Close();
        }
    }

    public void Dispose()
    {
        Environment.SetEnvironmentVariable("GAME_WWW_BASE", null);
        listener.Stop();
    }
}

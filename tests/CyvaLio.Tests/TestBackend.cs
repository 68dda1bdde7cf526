/*
 * Runs the backend server in process on a localhost port and gives tests its URL. Disposing the
 * object stops the server.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;

namespace CyvaLio.Tests
{
    /// <summary>
    /// The server stand-in, started in-process on a free localhost port with fresh data.
    /// </summary>
    public sealed class TestBackend : IAsyncDisposable
    {
        WebApplication _app;
        public string Url { get; private set; }

        public static async Task<TestBackend> StartAsync()
        {
            // Binding to port 0 lets the operating system choose a free port, which is read and
            // then released so the server can bind to it.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            var backend = new TestBackend { Url = $"http://localhost:{port}/" };
            // The server gets the address without its trailing slash, while Url keeps the slash.
            backend._app = await Backend.BackendServer.StartAsync(backend.Url.TrimEnd('/'));
            return backend;
        }

        public async ValueTask DisposeAsync() => await _app.DisposeAsync();
    }
}

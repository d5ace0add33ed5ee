// Stand-in for the update server that autoUpd and dalbeLix ask (CONST.linkXML, nConst.linkXML),
// which can't be had here. A small HTTP server on 127.0.0.1 that serves the files of one folder
// by the path of the request, whether the request names the path alone or the whole URL (as it
// does when the program's config or http_proxy points its proxy here): so version.xml and the
// zip packages that the list names are served as they are on disk.
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace Stubs
{
    public sealed class UpdateServer : IDisposable
    {
        private readonly TcpListener listener;
        private readonly string folder;

        public int Port => ((IPEndPoint)listener.LocalEndpoint).Port;

        public UpdateServer(string folder, int port = 0)
        {
            this.folder = Path.GetFullPath(folder);
            listener = new TcpListener(IPAddress.Loopback, port);
            listener.Start();
            new Thread(Accept) { IsBackground = true }.Start();
        }

        private void Accept()
        {
            try
            {
                while (true)
                {
                    TcpClient client = listener.AcceptTcpClient();
                    new Thread(() => Serve(client)) { IsBackground = true }.Start();
                }
            }
            catch (SocketException) { }
            catch (ObjectDisposedException) { }
        }

        private void Serve(TcpClient client)
        {
            using (client)
            using (NetworkStream stream = client.GetStream())
            {
                var reader = new StreamReader(stream, Encoding.ASCII);
                string requestLine = reader.ReadLine();
                while (!string.IsNullOrEmpty(reader.ReadLine())) { }
                string[] parts = (requestLine ?? "").Split(' ');
                if (parts.Length < 2) return;
                string target = parts[1];
                if (Uri.TryCreate(target, UriKind.Absolute, out Uri uri)) target = uri.AbsolutePath;
                string file = Path.Combine(folder, Uri.UnescapeDataString(target).TrimStart('/'));
                byte[] body = File.Exists(file) && Path.GetFullPath(file).StartsWith(folder) ? File.ReadAllBytes(file) : null;
                string head = body != null
                    ? $"HTTP/1.1 200 OK\r\nContent-Type: application/octet-stream\r\nContent-Length: {body.Length}\r\nConnection: close\r\n\r\n"
                    : "HTTP/1.1 404 Not Found\r\nContent-Length: 0\r\nConnection: close\r\n\r\n";
                byte[] headBytes = Encoding.ASCII.GetBytes(head);
                stream.Write(headBytes, 0, headBytes.Length);
                if (body != null && parts[0] != "HEAD") stream.Write(body, 0, body.Length);
                Console.WriteLine($"{parts[0]} {parts[1]} -> {(body != null ? "200" : "404")}");
            }
        }

        public void Dispose() => listener.Stop();

        // UpdateServer.exe <folder> [port]: serves until Enter or the process is ended.
        public static void Main(string[] args)
        {
            using (var server = new UpdateServer(args.Length > 0 ? args[0] : ".", args.Length > 1 ? int.Parse(args[1]) : 8765))
            {
                Console.WriteLine($"Serving {server.folder} on http://127.0.0.1:{server.Port}/");
                if (Console.IsInputRedirected) Thread.Sleep(Timeout.Infinite);
                Console.ReadLine();
            }
        }
    }
}

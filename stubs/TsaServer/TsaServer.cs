// Stand-in for the timestamp server (TSA) that the signing of PDF files asks (tsa.xml's url,
// PdfSignature.TimeStamping.ServerUrl), which can't be had here. A small RFC 3161 server on
// 127.0.0.1: each POSTed timestamp query gets a token from BouncyCastle's TimeStampResponseGenerator,
// signed with a key and self-signed timestamping certificate made when the server starts.
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Org.BouncyCastle.Asn1.X509;
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Crypto.Generators;
using Org.BouncyCastle.Crypto.Operators;
using Org.BouncyCastle.Math;
using Org.BouncyCastle.Security;
using Org.BouncyCastle.Tsp;
using Org.BouncyCastle.Utilities.Collections;
using Org.BouncyCastle.X509;

namespace Stubs
{
    public sealed class TsaServer : IDisposable
    {
        private readonly HttpListener listener = new HttpListener();
        private readonly TimeStampResponseGenerator generator;
        private long serial;

        public int Port { get; }
        public string Url => $"http://127.0.0.1:{Port}/";
        public X509Certificate Certificate { get; }

        public TsaServer(int port = 0)
        {
            if (port == 0)
            {
                var probe = new TcpListener(IPAddress.Loopback, 0);
                probe.Start();
                port = ((IPEndPoint)probe.LocalEndpoint).Port;
                probe.Stop();
            }
            Port = port;
            var keys = new RsaKeyPairGenerator();
            keys.Init(new KeyGenerationParameters(new SecureRandom(), 2048));
            AsymmetricCipherKeyPair key = keys.GenerateKeyPair();
            var name = new X509Name("CN=Local Timestamp Server");
            var cert = new X509V3CertificateGenerator();
            cert.SetSerialNumber(BigInteger.ValueOf(DateTime.UtcNow.Ticks));
            cert.SetIssuerDN(name);
            cert.SetSubjectDN(name);
            cert.SetNotBefore(DateTime.UtcNow.AddDays(-1));
            cert.SetNotAfter(DateTime.UtcNow.AddYears(10));
            cert.SetPublicKey(key.Public);
            cert.AddExtension(X509Extensions.ExtendedKeyUsage, true, new ExtendedKeyUsage(KeyPurposeID.id_kp_timeStamping));
            Certificate = cert.Generate(new Asn1SignatureFactory("SHA256WITHRSA", key.Private));
            var tokens = new TimeStampTokenGenerator(key.Private, Certificate, TspAlgorithms.Sha256, "1.3.6.1.4.1.0.3161");
            tokens.SetCertificates(CollectionUtilities.CreateStore(new[] { Certificate }));
            generator = new TimeStampResponseGenerator(tokens, TspAlgorithms.Allowed);

            listener.Prefixes.Add(Url);
            listener.Start();
            new Thread(Accept) { IsBackground = true }.Start();
        }

        private void Accept()
        {
            try
            {
                while (true)
                {
                    HttpListenerContext context = listener.GetContext();
                    ThreadPool.QueueUserWorkItem(_ => Serve(context));
                }
            }
            catch (HttpListenerException) { }
            catch (ObjectDisposedException) { }
            catch (InvalidOperationException) { }
        }

        private void Serve(HttpListenerContext context)
        {
            using (HttpListenerResponse response = context.Response)
            {
                byte[] body;
                try
                {
                    var query = new MemoryStream();
                    context.Request.InputStream.CopyTo(query);
                    var request = new TimeStampRequest(query.ToArray());
                    TimeStampResponse answer;
                    lock (generator) answer = generator.Generate(request, BigInteger.ValueOf(++serial), DateTime.UtcNow);
                    body = answer.GetEncoded();
                    response.ContentType = "application/timestamp-reply";
                    Console.WriteLine($"timestamp {serial}: status {answer.Status}");
                }
                catch (Exception ex)
                {
                    response.StatusCode = 400;
                    body = System.Text.Encoding.UTF8.GetBytes(ex.Message);
                }
                response.ContentLength64 = body.Length;
                response.OutputStream.Write(body, 0, body.Length);
            }
        }

        public void Dispose() => listener.Close();

        // TsaServer.exe [port]: serves until Enter or the process is ended (default port 8766).
        public static void Main(string[] args)
        {
            using (var server = new TsaServer(args.Length > 0 ? int.Parse(args[0]) : 8766))
            {
                Console.WriteLine($"Timestamps on {server.Url}");
                if (Console.IsInputRedirected) Thread.Sleep(Timeout.Infinite);
                Console.ReadLine();
            }
        }
    }
}

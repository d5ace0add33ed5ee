using System;
using System.Diagnostics;
using System.IO;
using System.Net.Http;
using System.Security.Cryptography.X509Certificates;
using System.Threading;
using Stubs;

namespace Tests.DalbeLix
{
    // dalbeLix.exe installed in a folder of its own and started as its users start it (Main, with
    // isUpd "0": the update check first, through the proxy of its config pointed at the stand-in
    // update server), for a user whose roaming AppData (XDG_CONFIG_HOME under Mono) is a new folder
    // that also holds the user's certificate store. SignHost listens on its fixed address.
    public sealed class DalbeLixApp : IDisposable
    {
        public const string Address = "http://127.0.0.1:32001/";
        public readonly string AppFolder, AppData, Feed;
        public readonly HttpClient Http = new HttpClient(new HttpClientHandler { UseProxy = false }) { BaseAddress = new Uri(Address), Timeout = TimeSpan.FromSeconds(30) };
        readonly UpdateServer server;
        readonly Process process;

        public DalbeLixApp()
        {
            string root = Suite.NewFolder();
            AppFolder = Directory.CreateDirectory(Path.Combine(root, "app")).FullName;
            AppData = Directory.CreateDirectory(Path.Combine(root, "appdata")).FullName;
            Feed = Directory.CreateDirectory(Path.Combine(root, "feed", "app", "update")).FullName;
            string exe = Suite.Install(AppFolder, "dalbeLix.exe");
            File.Copy(Path.Combine(Suite.Bin, "libe_sqlite3.so"), Path.Combine(AppFolder, "libe_sqlite3.so"));
            CopyFolder(Path.Combine(Suite.Bin, "CTSigningHub"), Path.Combine(AppFolder, "CTSigningHub"));
            CopyFolder(Path.Combine(Suite.Bin, "font"), Path.Combine(AppFolder, "font"));
            // the version list names the version that runs: nothing newer, the app starts
            File.WriteAllText(Path.Combine(Feed, "version.xml"),
                "<UpdateApp><item><VersionApp><number>1.0.0.0</number><linkUrl>http://update.vendor.example/app/update/p.zip</linkUrl></VersionApp></item></UpdateApp>");
            server = new UpdateServer(Path.Combine(root, "feed"));
            string config = exe + ".config";
            File.WriteAllText(config, File.ReadAllText(config).Replace("127.0.0.1:8765", "127.0.0.1:" + server.Port));

            if (Answers()) throw new Exception("Another program already listens on " + Address + ": stop it first");
            var psi = new ProcessStartInfo("mono", $"\"{exe}\"") { UseShellExecute = false, WorkingDirectory = AppFolder };
            psi.EnvironmentVariables["MONO_IOMAP"] = "all";
            psi.EnvironmentVariables["XDG_CONFIG_HOME"] = AppData;
            process = Process.Start(psi);
            for (int i = 0; ; i++)
            {
                if (Answers()) break;
                if (process.HasExited || i > 120) throw new Exception("dalbeLix did not start to listen on " + Address);
                Thread.Sleep(500);
            }
        }

        bool Answers()
        {
            try { return Http.GetAsync("api/Info/GetInfoCert").Result.IsSuccessStatusCode; }
            catch (AggregateException) { return false; }
        }

        static void CopyFolder(string from, string to)
        {
            Directory.CreateDirectory(to);
            foreach (string f in Directory.GetFiles(from)) File.Copy(f, Path.Combine(to, Path.GetFileName(f)));
            foreach (string d in Directory.GetDirectories(from)) CopyFolder(d, Path.Combine(to, Path.GetFileName(d)));
        }

        public string UserFile(string name) => Path.Combine(AppData, "CTSigningHub", name);

        // The test signing certificate with its key (signer.pfx, password "test", self-signed, valid
        // to 2126), put in the user's My store with Mono's certmgr and trusted as a root (Mono's user
        // trust folder and Trust store), as the README says. It is one that Mono's store pairs with its key: for
        // some made with openssl it does not.
        public X509Certificate2 ImportCertificate()
        {
            string pfx = Path.Combine(Path.GetDirectoryName(typeof(DalbeLixApp).Assembly.Location), "DalbeLix", "signer.pfx");
            Tool("certmgr", $"-add -c -p test My \"{pfx}\"");
            var cert = new X509Certificate2(File.ReadAllBytes(pfx), "test");
            string pem = Path.Combine(Directory.CreateDirectory(Path.Combine(AppData, ".mono", "new-certs", "Trust")).FullName, "signer.pem");
            File.WriteAllText(pem, "-----BEGIN CERTIFICATE-----\n" + Convert.ToBase64String(cert.RawData, Base64FormattingOptions.InsertLineBreaks) + "\n-----END CERTIFICATE-----\n");
            File.Move(pem, Path.Combine(Path.GetDirectoryName(pem), Tool("openssl", $"x509 -hash -noout -in \"{pem}\"").Trim() + ".0"));
            // X509Chain (the status check before signing) trusts the roots of Mono's Trust store
            string cer = Path.Combine(AppData, "signer.cer");
            File.WriteAllBytes(cer, cert.RawData);
            Tool("certmgr", $"-add -c Trust \"{cer}\"");
            return new X509Certificate2(cert.RawData);
        }

        public void RemoveCertificates()
        {
            string dir = Path.Combine(AppData, ".mono");
            if (Directory.Exists(dir)) Directory.Delete(dir, true);
        }

        string Tool(string file, string args)
        {
            var psi = new ProcessStartInfo(file, args) { UseShellExecute = false, RedirectStandardOutput = true, RedirectStandardError = true };
            psi.EnvironmentVariables["XDG_CONFIG_HOME"] = AppData;
            using (Process p = Process.Start(psi))
            {
                string output = p.StandardOutput.ReadToEnd();
                p.StandardError.ReadToEnd();
                p.WaitForExit();
                if (p.ExitCode != 0) throw new Exception(file + " " + args + " failed");
                return output;
            }
        }

        public void Dispose()
        {
            if (!process.HasExited) process.Kill();
            process.WaitForExit();
            process.Dispose();
            server.Dispose();
            Http.Dispose();
        }
    }
}

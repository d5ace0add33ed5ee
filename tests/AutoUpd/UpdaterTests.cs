using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Xml.Linq;
using Stubs;
using Xunit;

namespace Tests.AutoUpd
{
    // autoUpd.exe run as dalbeLix starts it, against the stand-in update server: the feed URL in
    // CONST.linkXML stays as written and the proxy of autoUpd.exe.config points the requests at the server.
    public class UpdaterTests : IDisposable
    {
        readonly string app, feed, exe;
        readonly UpdateServer server;

        public UpdaterTests()
        {
            string root = Suite.NewFolder();
            app = Directory.CreateDirectory(Path.Combine(root, "app")).FullName;
            feed = Directory.CreateDirectory(Path.Combine(root, "feed", "tct", "update")).FullName;
            exe = Suite.Install(app, "autoUpd.exe");
            Suite.FakeProgram(Path.Combine(app, "dalbeLix.exe"));
            Package("p1.zip", "a.txt", "one");
            Package("p2.zip", "b.txt", "two");
            File.WriteAllText(Path.Combine(feed, "version.xml"),
                "<UpdateApp><item>" + Item("1.0.0.1", "p1.zip") + Item("1.0.0.2", "p2.zip") + "</item></UpdateApp>");
            server = new UpdateServer(Path.Combine(root, "feed"));
            string config = exe + ".config";
            File.WriteAllText(config, File.ReadAllText(config).Replace("127.0.0.1:8765", $"127.0.0.1:{server.Port}"));
        }

        void Package(string zip, string file, string text)
        {
            using (var z = ZipFile.Open(Path.Combine(feed, zip), ZipArchiveMode.Create))
            using (var w = new StreamWriter(z.CreateEntry(file).Open())) w.Write(text);
        }

        static string Item(string number, string zip) =>
            $"<VersionApp><number>{number}</number><linkUrl>http://update.alroto.com/tct/update/{zip}</linkUrl><dateModified>2024-02-01</dateModified></VersionApp>";

        void Installed(params string[] numbers) =>
            new XElement("UpdateAppLocal", new XElement("item", numbers.Select(n =>
                new XElement("VersionAppLocal", new XElement("number", n), new XElement("dateModified", "1/1/2024"))))).Save(Path.Combine(app, "vrs.xml"));

        string[] Recorded() => XDocument.Load(Path.Combine(app, "vrs.xml")).Descendants("number").Select(n => n.Value).ToArray();

        void RunUpdate() => Suite.Run(exe, "", 60000);

        [Fact]
        public void First_update_downloads_every_package_extracts_it_records_it_and_starts_dalbeLix()
        {
            RunUpdate();
            Assert.Equal("one", File.ReadAllText(Path.Combine(app, "a.txt")));
            Assert.Equal("two", File.ReadAllText(Path.Combine(app, "b.txt")));
            Assert.Equal(new[] { "1.0.0.1", "1.0.0.2" }, Recorded());
            Assert.False(File.Exists(Path.Combine(app, "p1.zip")));
            Assert.True(File.Exists(Path.Combine(app, "dalbeLix.exe.started")));
        }

        [Fact]
        public void Only_versions_newer_than_the_last_recorded_are_queued_and_appended()
        {
            Installed("1.0.0.0", "1.0.0.1");
            RunUpdate();
            Assert.False(File.Exists(Path.Combine(app, "a.txt")));
            Assert.True(File.Exists(Path.Combine(app, "b.txt")));
            Assert.Equal(new[] { "1.0.0.0", "1.0.0.1", "1.0.0.2" }, Recorded());
        }

        [Fact]
        public void Nothing_newer_downloads_nothing_leaves_vrs_xml_and_still_starts_dalbeLix()
        {
            Installed("1.0.0.2");
            string before = File.ReadAllText(Path.Combine(app, "vrs.xml"));
            RunUpdate();
            Assert.False(File.Exists(Path.Combine(app, "a.txt")) || File.Exists(Path.Combine(app, "b.txt")));
            Assert.Equal(before, File.ReadAllText(Path.Combine(app, "vrs.xml")));
            Assert.True(File.Exists(Path.Combine(app, "dalbeLix.exe.started")));
        }

        public void Dispose() => server.Dispose();
    }
}

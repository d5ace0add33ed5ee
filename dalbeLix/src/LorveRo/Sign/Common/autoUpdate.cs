using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using System.Net;
using System.Diagnostics;
using System.Windows.Forms;
using log4net;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using System.Threading;
using dalbeLix.Helpers;
using System.Security.Principal;
using Ionic.Zip;
using System.Security.AccessControl;


namespace LorveRo.Sign.Common
{
    public class AutoUpdate
    {
        private static readonly ILog _logger = LogManager.GetLogger(typeof(AutoUpdate).Name);
        /// <summary>
        /// Returns true only after the updater process has been started; it does not wait for that
        /// process. Every other path returns false, including a missing updater (after
        /// Application.Exit) and any exception, which is logged.
        /// </summary>
        public static bool Update()
        {
            try
            {
                var lgAus = "true";
                if (string.IsNullOrEmpty(lgAus))
                {
                    return false;
                }
                // The zip is looked for beside argument zero of the command line, but it is
                // extracted into Application.StartupPath.
                string assemblyFile = Path.GetDirectoryName(Environment.GetCommandLineArgs()[0]);
                if (File.Exists(assemblyFile + "/" + nConst.ZipUpdateFile))
                {
                    File.SetAttributes(assemblyFile, FileAttributes.Normal);
                    DirectorySecurity ds = Directory.GetAccessControl(assemblyFile);
                    SecurityIdentifier currentUser = WindowsIdentity.GetCurrent().User;

                    // The inheritance flags make the rule also cover files and subfolders created
                    // in the folder later, so files extracted from the zip can be overwritten.
                    ds.AddAccessRule(new FileSystemAccessRule(currentUser, FileSystemRights.CreateFiles
                        | FileSystemRights.CreateDirectories
                        | FileSystemRights.Write
                        | FileSystemRights.AppendData
                        | FileSystemRights.ReadExtendedAttributes
                        | FileSystemRights.WriteExtendedAttributes
                        | FileSystemRights.Traverse
                        | FileSystemRights.ExecuteFile
                        | FileSystemRights.ReadAttributes
                        | FileSystemRights.WriteAttributes
                        | FileSystemRights.Delete
                        | FileSystemRights.ReadPermissions
                        | FileSystemRights.Read
                        | FileSystemRights.ReadAndExecute
                        | FileSystemRights.Modify
                        | FileSystemRights.Synchronize,
                            InheritanceFlags.ObjectInherit | InheritanceFlags.ContainerInherit,
                        PropagationFlags.None,
                        AccessControlType.Allow));
                    // Writing the ACL back can throw when the process may not change permissions;
                    // the catch then skips the version check entirely for this run.
                    Directory.SetAccessControl(assemblyFile, ds);

                    var filePath = assemblyFile + "\\" + nConst.ZipUpdateFile;
                    FileSecurity securityFile = File.GetAccessControl(filePath);
                    SecurityIdentifier currentUserFile = WindowsIdentity.GetCurrent().User;
                    // Full control on the zip lets it be read by the extractor and then deleted.
                    securityFile.AddAccessRule(new FileSystemAccessRule(currentUserFile, FileSystemRights.FullControl, AccessControlType.Allow));
                    File.SetAccessControl(filePath, securityFile);

                    // unZip reports failure as false instead of throwing, so the zip stays in
                    // place and extraction is tried again on the next run.
                    if (Func.unZip(filePath, Application.StartupPath))
                    {
                        File.Delete(assemblyFile + "\\" + nConst.ZipUpdateFile); //xoa file zip
                    }
                }

                Version versionLastest = Information.GetLatestVersion();
                Version versionCurrent = Information.GetLocalVersionNumber();

                _logger.Info("versionLastest:" + versionLastest);
                _logger.Info("versionCurrent:" + versionCurrent);
                _logger.Info("lgAu:" + lgAus);

                if (versionLastest != new Version("0.0.0.0") && Information.ShallIDownloadTheLatest(versionCurrent, versionLastest) && lgAus == "true")
                {

                    Process process = new Process();

                    if (File.Exists(Application.StartupPath + "\\" + nConst.UpdateFile))
                    {
                        _logger.Info("START UPDATE");
                        // the updater that was found in the program folder, whatever the current folder is
                        process.StartInfo.FileName = Path.Combine(Application.StartupPath, nConst.UpdateFile);
                        process.Start();
                        return true;
                    }
                    else
                    {
                        MessageBox.Show("Không có file " + nConst.UpdateFile + " trong thư mục");
                        // Application.Exit does not end this method; control falls through to
                        // return false.
                        Application.Exit();
                    }
                }
            }
            catch (Exception ex)
            {
                _logger.Error("Auto update failed :" + ex);
            }
            return false;
        }


        /// <summary>
        /// Matching is a case-sensitive substring test on ProcessName, which has no ".exe" suffix.
        /// For example, "App" matches "MyApp", and the current process counts as well if its name
        /// contains the text.
        /// </summary>
        public static bool IsProcessOpen(string name)
        {
            var current = Process.GetCurrentProcess();
            Process[] processlist = Process.GetProcesses();

            foreach (Process process in processlist)
            {
                if (process.ProcessName.Contains(name))
                {
                    return true;
                }
            }
            return false;
        }
    }

    public class Func
    {
        /// <summary>
        /// Existing files in unZipTo are overwritten without prompting. Any exception, such as an
        /// unreadable archive, turns into a false result.
        /// </summary>
        public static bool unZip(string file, string unZipTo)
        {
            try
            {
                using (ZipFile zip = ZipFile.Read(file))
                {
                    zip.ExtractAll(unZipTo, ExtractExistingFileAction.OverwriteSilently);
                    return true;
                }
            }
            catch (Exception)
            {
                return false;
            }
        }
        /// <summary>
        /// File.Create creates the file or truncates an existing one. The serializer is built from
        /// the runtime type of input, so the root element follows that type.
        /// </summary>
        public static void WriteDataToXML(object input, string path)
        {
            XmlSerializer xsSubmit = new XmlSerializer(input.GetType());
            FileStream xmlStream = File.Create(path);
            xsSubmit.Serialize(xmlStream, input);
            xmlStream.Close();
        }
    }

    public class Information
    {
        private static readonly ILog _logger = LogManager.GetLogger(typeof(Information).Name);
        /// <summary>
        /// Lay ra string tu xml
        /// </summary>
        public static string DownloadString(string address)
        {
            string content;
            using (var client = new WebClient())
            {
                content = client.DownloadString(address);
            }
            return content;
        }


        /// <summary>
        /// Lay ra phien ban moi nhat
        /// </summary>
        public static Version GetLatestVersion()
        {
            try
            {
                var serializer = new XmlSerializer(typeof(UpdateApp));
                UpdateApp result = null;

                string xml = string.Empty;
                try
                {
                    xml = DownloadString(nConst.linkXML).Trim();
                }
                catch (Exception ex)
                {
                    _logger.Error("GetLatestVersion download xml : " + ex);
                }

                using (TextReader reader = new StringReader(xml))
                {
                    result = (UpdateApp)serializer.Deserialize(reader);
                }

                // A document without item elements leaves item null; Count then throws, and the
                // outer catch returns 0.0.0.0.
                if (result != null && result.item.Count > 0)
                {
                    var results = new List<UpdateApp>();
                    Version versionLast = new Version("0.0.0.0");
                    results.Add(result);
                    // results holds only result, so this walks result.item.
                    foreach (var a in results[results.Count - 1].item)
                    {
                        versionLast = new Version(a.number.Replace("update.", ""));
                    }

                    return versionLast;

                }
                else
                {
                    return new Version("0.0.0.0");
                }

            }
            catch (Exception ex)
            {
                _logger.Error("GetLatestVersion : " + ex);
                return new Version("0.0.0.0");
            }
        }

        /// <summary>
        /// kiem tra xem co ban moi nhat
        /// </summary>
        public static bool ShallIDownloadTheLatest(Version localVersion, Version latestVersion)
        {
            if (localVersion.CompareTo(latestVersion) < 0)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Lay ra version hien tai
        /// </summary>
        public static Version GetLocalVersionNumber()
        {
            try
            {
                var serializer = new XmlSerializer(typeof(UpdateAppLocal));
                FileInfo files = new FileInfo(Path.GetDirectoryName(Environment.GetCommandLineArgs()[0]) + "\\" + nConst.LocalVersionApp);
                if (files.Exists)
                {
                    _logger.Info("GetLocalVersionNumber vrs.xml" + Path.GetDirectoryName(Environment.GetCommandLineArgs()[0]) + "\\" + nConst.LocalVersionApp);
                    using (StreamReader r = new StreamReader(files.FullName))
                    {
                        var updateAppLocal = (UpdateAppLocal)serializer.Deserialize(r);
                        if (updateAppLocal != null && updateAppLocal.item.Count > 0)
                        {
                            var results = new List<UpdateAppLocal>();
                            Version versionCurrent = new Version("0.0.0.0");
                            results.Add(updateAppLocal);
                            foreach (var a in results[results.Count - 1].item)
                            {
                                versionCurrent = new Version(a.number);
                                _logger.Info("FOR versionCurrent: " + versionCurrent);
                            }
                            return versionCurrent;
                        }
                        else
                        {
                            return new Version("0.0.0.0");
                        }
                    }
                }
                else
                {
                    _logger.Info("GetLocalVersionNumber NOT vrs.xml");
                    Version versionCurrent = System.Reflection.Assembly.GetExecutingAssembly().GetName().Version;

                    // dateModified: the program's date (autoUpd writes dates there), not its path
                    var newLocalApp = new VersionAppLocal { number = versionCurrent.ToString(), dateModified = File.GetLastWriteTime(Application.ExecutablePath).ToShortDateString() };
                    UpdateAppLocal vAppLocals = new UpdateAppLocal() { item = new List<VersionAppLocal>() { newLocalApp } };

                    // Once this file exists, later runs read it instead of the assembly version,
                    // so the updater can record newer versions there.
                    Func.WriteDataToXML(vAppLocals, Path.GetDirectoryName(Environment.GetCommandLineArgs()[0]) + "\\" + nConst.LocalVersionApp);

                    return versionCurrent;
                }


            }
            catch (Exception ex)
            {
                _logger.Error("GetLocalVersionNumber : " + ex);
                return new Version("0.0.0.0");
            }
        }

        /// <summary>
        /// WebRequest.Timeout is in milliseconds, so requests made through this client time out
        /// after 20 ms.
        /// </summary>
        private class MyWebClient : WebClient
        {
            protected override WebRequest GetWebRequest(Uri uri)
            {
                WebRequest w = base.GetWebRequest(uri);
                w.Timeout = 20;
                return w;
            }
        }
    }
    /// <summary>
    /// Shape of the remote feed for XmlSerializer. The public fields map to child elements of the
    /// same names, and each item's number is expected as "update." followed by a version.
    /// </summary>
    public class UpdateApp
    {
        public List<VersionApp> item;
    }

    public class VersionApp
    {
        public string number;
        public string linkUrl;
        public List<string> fileName;
        public string dateModified;
    }

    /// <summary>
    /// Shape of the local version file. GetLocalVersionNumber reads this shape and also writes it
    /// when the file is missing.
    /// </summary>
    public class UpdateAppLocal
    {
        public List<VersionAppLocal> item;
    }

    public class VersionAppLocal
    {
        public string number;
        public string dateModified;
    }

}

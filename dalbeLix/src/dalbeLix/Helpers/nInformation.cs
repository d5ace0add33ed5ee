using dalbeLix.Common;
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Windows.Forms;
using System.Xml.Serialization;

namespace dalbeLix.Helpers
{
    public class nInformation
    {
        #region  Version

        public static Version GetLatestVersion()
        {
            try
            {
                XmlSerializer serializer = new XmlSerializer(typeof(UpdateApp));


                WebClient client = new WebClient();
                
                UpdateApp data = null;
                string result = string.Empty;

                try
                {
                    // A failed download is swallowed and leaves result empty; deserializing an
                    // empty string then throws, so the outer catch returns 0.0.0.0.
                    result = client.DownloadString(nConst.linkXML).Trim();
                }
                catch (Exception)
                {
                }

                // result sẽ là nội dung XML cần parse

                using (TextReader reader = new StringReader(result))
                {
                    data = (UpdateApp)serializer.Deserialize(reader);
                }


                if (data != null && data.item.Count > 0)
                {
                    List<UpdateApp> list = new List<UpdateApp>();
                    Version version = new Version("0.0.0.0");

                    list.Add(data);
                    foreach (VersionApp item in list[list.Count - 1].item)
                    {
                        version = new Version(item.number);
                    }
                    return version;
                }
                else
                {
                    return new Version("0.0.0.0");
                }
            }
            catch (Exception)
            {
                return new Version("0.0.0.0");
            }

        }

        public static bool ShallIDownloadTheLatest(Version localVersion, Version latestVersion)
        {

            // Nếu mà mới update lên > local thì ok update luôn

            if (localVersion.CompareTo(latestVersion) < 0)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        public static Version GetLocalVersionNumber()
        {
            try
            {
                XmlSerializer serializer = new XmlSerializer(typeof(UpdateAppLocal));

                // The file is looked up in the directory of the first command-line argument, the
                // running executable's path.
                FileInfo fi = new FileInfo(Path.GetDirectoryName(Environment.GetCommandLineArgs()[0]) + "\\" + nConst.LocalVersionApp);
                if (fi.Exists)
                {
                    using (StreamReader reader = new StreamReader(fi.FullName))
                    {
                        UpdateAppLocal data = (UpdateAppLocal)serializer.Deserialize(reader);
                        if (data != null && data.item.Count > 0)
                        {
                            List<UpdateAppLocal> list = new List<UpdateAppLocal>();
                            Version latestVersion = new Version("0.0.0.0");

                            list.Add(data);
                            foreach (VersionAppLocal item in list[list.Count - 1].item)
                            {
                                latestVersion = new Version(item.number);
                            }
                            return latestVersion;

                        }

                    }
                }
                else
                {
                    // With no local file, the assembly's own version is written out as a one-entry
                    // file for later calls to read back, and is returned directly.
                    Version localVersion = System.Reflection.Assembly.GetExecutingAssembly().GetName().Version;

                    VersionAppLocal items = new VersionAppLocal()
                    {
                        number = localVersion.ToString(),
                        dateModified = Application.ExecutablePath
                    };

                    var Data = new UpdateAppLocal()
                    {
                        item = new List<VersionAppLocal>()
                        {
                            items
                        }
                    };

                    nFunc.WriteDataToXML(Data, Path.GetDirectoryName(Environment.GetCommandLineArgs()[0]) + "\\" + nConst.LocalVersionApp);

                    return localVersion;

                }
                // Reached when the file exists but holds no version entries.
                return new Version("0.0.0.0");

            }
            catch (Exception)
            {
                return new Version("0.0.0.0");
            }

        }

        #endregion END Version
    }

    #region XML Update

    /// <summary>
    /// Root item element of the remote feed; each version child becomes one list entry.
    /// </summary>
    [XmlRoot(ElementName = "item")]
    public class UpdateApp
    {
        [XmlElement(ElementName = "version")]
        public List<VersionApp> item;
    }

    [XmlRoot(ElementName = "version")]
    public class VersionApp
    {
        [XmlElement(ElementName = "number")]
        public string number;
        [XmlElement(ElementName = "linkUrl")]
        public string linkUrl;
        /// <summary>
        /// filename may repeat within one version, each occurrence becoming one entry.
        /// </summary>
        [XmlElement(ElementName = "filename")]
        public List<string> fileName;
        [XmlElement(ElementName = "dateModified")]
        public string dateModified;
    }

    /// <summary>
    /// Same XML shape as UpdateApp, but each version carries only number and dateModified.
    /// </summary>
    [XmlRoot(ElementName = "item")]
    public class UpdateAppLocal
    {
        [XmlElement(ElementName = "version")]
        public List<VersionAppLocal> item;
    }

    [XmlRoot(ElementName = "version")]
    public class VersionAppLocal
    {
        [XmlElement(ElementName = "number")]
        public string number;
        /// <summary>
        /// GetLocalVersionNumber fills this with Application.ExecutablePath when it creates the
        /// file.
        /// </summary>
        [XmlElement(ElementName = "dateModified")]
        public string dateModified;
    }
    #endregion
}

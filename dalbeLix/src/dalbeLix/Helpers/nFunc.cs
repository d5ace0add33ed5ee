/*
 * Wraps Ionic.Zip extraction and XmlSerializer output to a file.
 */
using Ionic.Zip;
using System;
using System.IO;
using System.Xml.Serialization;

namespace dalbeLix.Helpers
{
    public class nFunc
    {

        public static bool unZip(string file, string unZipTo)
        {
            try
            {
                using (ZipFile zip = ZipFile.Read(file))
                {
                    // Existing files are overwritten silently; any failure, such as a missing or
                    // corrupt archive, yields false.
                    zip.ExtractAll(unZipTo, ExtractExistingFileAction.OverwriteSilently);
                    return true;
                }
            }
            catch (Exception)
            {
                return false;
            }
        }

        public static void WriteDataToXML(object input, string path)
        {
            // The serializer uses the runtime type, so a null input throws; File.Create replaces
            // any existing file at path.
            XmlSerializer writer = new XmlSerializer(input.GetType());

            FileStream File = System.IO.File.Create(path);
            writer.Serialize(File, input);
            File.Close();
        }
    }
}

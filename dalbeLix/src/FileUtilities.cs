/*
 * Extracts a zip archive with DotNetZip only after checking that every entry resolves inside the
 * destination folder, and writes any object to a file as XML. TryExtractArchive resolves the
 * destination once, tests each entry name through IsInsideFolder, and extracts everything only if
 * no entry escapes; an escaping entry or any exception yields false and nothing is extracted.
 */
using System;

using Ionic.Zip;
using System.Xml.Serialization;
using System.IO;

public sealed class FileUtilities
{
    // Methods
    public static bool TryExtractArchive(string archivePath, string destination)
    {
        try
        {
            using (ZipFile zip = ZipFile.Read(archivePath))
            {
                // A null or empty destination is checked against the current directory, the same
                // folder ExtractAll then writes into.
                string baseDir = Path.GetFullPath(string.IsNullOrEmpty(destination) ? "." : destination);
                foreach (ZipEntry entry in zip)
                {
                    if (!IsInsideFolder(baseDir, entry.FileName))
                    {
                        return false;
                    }
                }
                zip.ExtractAll(destination, ExtractExistingFileAction.OverwriteSilently);
                return true;
            }
        }
        catch (Exception)
        {
            return false;
        }
    }

    private static bool IsInsideFolder(string baseDir, string entryName)
    {
        string root = baseDir.TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar);
        string target = Path.GetFullPath(Path.Combine(baseDir, entryName));
        // Example: base C:\out with entry ..\x resolves to C:\x and fails both tests; appending
        // the separator keeps C:\outer\y from matching the root C:\out.
        return string.Equals(target.TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar), root, StringComparison.OrdinalIgnoreCase)
            || target.StartsWith(root + Path.DirectorySeparatorChar, StringComparison.OrdinalIgnoreCase);
    }

    public static void SaveAsXml(object value, string path)
    {
        // The serializer is built from the runtime type of value, so a null value throws here.
        XmlSerializer serializer = new XmlSerializer(value.GetType());
        FileStream stream = File.Create(path);
        serializer.Serialize(stream, value);
        stream.Close();
    }
}

/*
 * Holds shared values: a backtick split character, a start-up number, the update manifest address,
 * and the local version and update file names.
 */
namespace dalbeLix.Helpers
{
    public class nConst
    {
        public const char CHARSPLIT = '`';
        public const int startUp = 0;
        public static string linkXML = "http://update.vendor.example/app/update/version.xml";
        public static string LocalVersionApp = "vrs.xml";
        public static string ZipUpdateFile = "autoUpd.zip";
        public static string UpdateFile = "autoUpd.exe";
    }
}

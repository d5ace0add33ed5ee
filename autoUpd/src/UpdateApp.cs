/*
 * XML-serialized shapes for the remote version list (UpdateApp of VersionApp) and the local
 * install record (UpdateAppLocal of VersionAppLocal); public field names become element names.
 */
using System.Collections.Generic;

namespace autoUpd
{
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

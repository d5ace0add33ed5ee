/*
 * Shared settings for the updater: the address of the remote version list, the executable to
 * launch afterwards, the local version file name, and a helper that logs an exception and shows it
 * in a message box.
 */
using log4net;
using System;
using System.Windows.Forms;

namespace autoUpd
{
    public static class CONST
    {
        private static readonly ILog _logger = LogManager.GetLogger(typeof(CONST).Name);
        public static void ShowException(Exception exception)
        {
            _logger.Error(exception);
            MessageBox.Show(exception.ToString(), "Cập nhật phiên bản SyriLor Sign", MessageBoxButtons.OK, MessageBoxIcon.Error);
        }

        public static string linkXML = "http://update.alroto.com/tct/update/version.xml";
        public static string CapBuFileStart = "dalbeLix.exe";
        public static string LocalVersionApp = "vrs.xml";
    }
}

/*
 * Runs the application as a tray icon instead of a main window. The constructor builds the icon
 * and its four-item menu, makes sure a SQLite database file exists under the user's
 * ApplicationData folder, and then starts a SignHost. Each menu handler does one thing: it opens
 * frm_Main, opens frm_autochecksignature, shows the log file in Notepad, or hides the icon and
 * exits. Both the database path and the log path come from nFolder.
 */
using log4net;
using log4net.Config;
using dalbeLix.Common;
using System;
using System.Data.SQLite;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Windows.Forms;

namespace dalbeLix
{
    public class SignApplicationContext : ApplicationContext
    {
        private NotifyIcon trayIcon;
        private static readonly ILog _logger = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        private SignHost host;

        public SignApplicationContext()
        {
            trayIcon = new NotifyIcon()
            {
                Icon = Properties.Resources.logo1,
                ContextMenu = new ContextMenu(new MenuItem[]
                {
                    new MenuItem("Ký số điện tử", OpenSigning),
                    new MenuItem("Xem Log", ViewLog),
                    new MenuItem("Kiểm tra chữ ký tự động", KiemTraCksTuDong),
                    new MenuItem("Đóng", Exit),
                }),
                Visible = true
            };

            var specificFoderDB = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), nFolder.fDb);
            _logger.Info("specificFoldeDB:" + specificFoderDB);

            // The table is created only when the file itself is missing, so an existing file that
            // lacks the table is left as it is.
            if (!File.Exists(specificFoderDB))
            {
                // CreateFile makes an empty database, so CreateTable must follow for
                // LogCheckAutoVerify to exist.
                SQLiteConnection.CreateFile(specificFoderDB);
                _logger.Info("Database created successfully!");
                CreateTable();
            }

            // The host starts last, after the database file has been ensured.
            host = new SignHost();
            host.Start();
        }


        private void CreateTable()
        {
            var specificFoderDB = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), nFolder.fDb);
            _logger.Info("specificFoldeDB:" + specificFoderDB);

            using (SQLiteConnection conn = new SQLiteConnection($"Data Source={specificFoderDB};Version=3;"))
            {
                conn.Open();
                // IF NOT EXISTS makes a repeated run harmless. STATUS defaults to 0, and
                // CREATED_AT defaults to the local time of insertion.
                using (SQLiteCommand cmd = new SQLiteCommand("CREATE TABLE IF NOT EXISTS LogCheckAutoVerify (Id INTEGER PRIMARY KEY AUTOINCREMENT, FileName TEXT, FileSignature TEXT,NumberSignature INT,STATUS INT DEFAULT(0),InfoSignature TEXT,CREATED_AT TEXT DEFAULT (datetime('now', 'localtime')))", conn))
                {
                    cmd.ExecuteNonQuery();
                }
                conn.Close();
                _logger.Info("Table created successfully!");
            }
        }

        private void Exit(object sender, EventArgs e)
        {
            // Hiding the icon first keeps it from lingering in the notification area after the
            // process ends.
            trayIcon.Visible = false;
            Application.Exit();
        }

        private void OpenSigning(object sender, EventArgs e)
        {
            // Each click creates a new form, so several can be open at once.
            new frm_Main().Show();
        }

        private void ViewLog(object sender, EventArgs e)
        {
            var filePath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), nFolder.fLog);
            Process.Start("notepad.exe", filePath);
        }

        private void KiemTraCksTuDong(object sender, EventArgs e)
        {
            new Forms.frm_autochecksignature().Show();
        }
    }
}

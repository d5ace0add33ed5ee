/*
 * Starts the desktop signing app: it seeds per-user folders under roaming AppData from copies in
 * the install folder, then either runs a single-instance start with update checks or goes straight
 * to the UI. Main reads the isUpd setting from the exe's own config to choose between the two. On
 * the update path it clears leftover *.tmp and *.PendingOverwrite files and asks AutoUpdate
 * whether an update took over. Only when none did does it swap in any staged autoUpd files and run
 * SignApplicationContext. CopyFolder, RemoveTMP and ReplaceUpdateApp are private helpers called
 * only from Main.
 */
using log4net;
using dalbeLix.Common;
using dalbeLix.Forms;
using LorveRo.Sign.Common;
using System;
using System.Configuration;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;

namespace dalbeLix
{
    static class Program
    {
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);

            // Logger is named after the Program type.
            ILog _logger = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

            _logger.Info($"START APP");

            // Opened from the assembly's own path, so the settings come from the exe's .config
            // file; isUpd is read from it below.
            Configuration config = ConfigurationManager.OpenExeConfiguration(Assembly.GetExecutingAssembly().Location);
             //folder installed
             string appRoot = Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location);
            // folder roaming
            string APPDAT = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);

            // Each per-user folder is AppData plus a relative name from nFolder. The install-side
            // source uses the same name with every "MimeLix" substring removed, so a name like
            // "CacheMimeLix" would be copied from "<install>\Cache".
            string tmpFolderCache = Path.Combine(APPDAT, nFolder.foCache);
            string tmpFolderConfig = Path.Combine(APPDAT, nFolder.foConfig);
            string tmpFolderTmp = Path.Combine(APPDAT, nFolder.foTemp);
            string tmpFolderTemplate = Path.Combine(APPDAT, nFolder.foTemplate);

            // A folder is seeded only when it is missing, so an existing one keeps its contents
            // across restarts. If the install-side source is absent, CopyFolder throws and Main
            // ends before the UI starts.
            if (!Directory.Exists(tmpFolderCache))
            {
                _logger.Info($"tmpFolderCache not found");
                CopyFolder(Path.Combine(appRoot, nFolder.foCache.Replace("MimeLix", "")), @"" + tmpFolderCache);
            }
            if (!Directory.Exists(tmpFolderConfig))
            {
                _logger.Info($"tmpFolderConfig not found");
                CopyFolder(Path.Combine(appRoot, nFolder.foConfig.Replace("MimeLix", "")), @"" + tmpFolderConfig);
            }
            if (!Directory.Exists(tmpFolderTmp))
            {
                _logger.Info($"tmpFolderTmp not found");
                CopyFolder(Path.Combine(appRoot, nFolder.foTemp.Replace("MimeLix", "")), @"" + tmpFolderTmp);
            }
            if (!Directory.Exists(tmpFolderTemplate))
            {
                _logger.Info($"tmpFolderTmp not found");
                CopyFolder(Path.Combine(appRoot, nFolder.foTemplate.Replace("MimeLix", "")), @"" + tmpFolderTemplate);
            }


            // A value of "0" selects the single-instance, self-updating start; any other value
            // goes straight to the UI. The isUpd key must be present, because a missing key yields
            // null and reading .Value then throws.
            if (config.AppSettings.Settings["isUpd"].Value == "0")
            {
                Application.EnableVisualStyles();
                Application.SetCompatibleTextRenderingDefault(false);

                // GetProcessesByName includes this process, so a count above one means another
                // copy with the same exe name is running; this copy then only shows a message and
                // returns.
                Process[] processes = Process.GetProcessesByName(Path.GetFileNameWithoutExtension(Assembly.GetEntryAssembly().Location));
                if (processes.Length > 1)
                {
                    MessageBox.Show("Phần mềm hiện đang được mở");
                }
                else
                {
                    string path = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
                    DirectoryInfo parent = new DirectoryInfo(path);
                    path = parent.Parent.FullName + "\\Local\\dalbeLix.exe";
                    if (!string.IsNullOrEmpty(path) && Directory.Exists(path))
                    {
                        Directory.Delete(path, true);
                    }

                    _logger.Info($"Remove TMP:" + Path.GetDirectoryName(Process.GetCurrentProcess().MainModule.FileName));
                    // Sweeps leftovers from the running exe's install folder before the update
                    // check.
                    RemoveTMP(Path.GetDirectoryName(Process.GetCurrentProcess().MainModule.FileName));

                    // When Update returns true, nothing else runs and Main returns without a
                    // message loop, so the process exits. Only a false result goes on to replace
                    // the updater files and show the app.
                    if (AutoUpdate.Update())
                    {
                    }
                    else
                    {
                        // Must come before Application.Run, which blocks until the app closes.
                        ReplaceUpdateApp();
                        Application.Run(new SignApplicationContext());
                    }
                }
            }
            else
            {
                // Any non-zero isUpd skips the instance check, the cleanup and the update, and
                // only starts the UI.
                _logger.Info("0000000000000000000");
                Application.EnableVisualStyles();
                Application.SetCompatibleTextRenderingDefault(false);
                Application.Run(new SignApplicationContext());
            }
        }

        /// <summary>
        /// Recursively copies source into destination, creating destination and each subfolder as
        /// needed and overwriting files of the same name. Files already in destination that are not
        /// in source are kept. Source must exist, or GetFiles throws.
        /// </summary>
        static void CopyFolder(string source, string destination)
        {
            Directory.CreateDirectory(destination);

            // Copy files from source to destination directory
            string[] files = Directory.GetFiles(source);
            foreach (string file in files)
            {
                string destFile = Path.Combine(destination, Path.GetFileName(file));
                File.Copy(file, destFile, true); // Set overwrite to false if you don't want to overwrite existing files
            }

            // Recursively copy subdirectories from source to destination directory
            string[] subDirectories = Directory.GetDirectories(source);
            foreach (string subDirectory in subDirectories)
            {
                string destSubDirectory = Path.Combine(destination, Path.GetFileName(subDirectory));
                CopyFolder(subDirectory, destSubDirectory);
            }
        }

        /// <summary>
        /// Deletes every *.tmp and *.PendingOverwrite file under path, including subfolders. The
        /// first failure, such as a locked file, stops the sweep and is swallowed, so any remaining
        /// files stay behind.
        /// </summary>
        private static void RemoveTMP(string path)
        {
            try
            {
                foreach (var file in Directory.GetFiles(path, "*.tmp", SearchOption.AllDirectories))
                {
                    File.Delete(file);
                }
                foreach (var file in Directory.GetFiles(path, "*.PendingOverwrite", SearchOption.AllDirectories))
                {
                    File.Delete(file);
                }
            }
            catch (Exception ex)
            {

            }
        }

        private static void ReplaceUpdateApp()
        {
            // Any exception is swallowed, including GetVersionInfo on a missing autoUpd.exe or a
            // failure partway through the swaps; steps already completed stay done.
            try
            {
                String pathUpd = Path.GetDirectoryName(Assembly.GetEntryAssembly().Location) + "\\autoUpd.exe";
                FileVersionInfo fileInfo = FileVersionInfo.GetVersionInfo(pathUpd);
                if (fileInfo.FileVersion == "1.0.0.0")
                {
                    string str1 = Path.GetDirectoryName(Assembly.GetEntryAssembly().Location) + "\\autoUpd.exep";
                    string str2 = Path.GetDirectoryName(Assembly.GetEntryAssembly().Location) + "\\autoUpd.exe.configp";
                    string str3 = Path.GetDirectoryName(Assembly.GetEntryAssembly().Location) + "\\autoUpd.pdbp";
                    // All three staged files must exist, so a partial set leaves the current
                    // updater untouched.
                    if (File.Exists(str1) && File.Exists(str2) && File.Exists(str3))
                    {
                        File.Delete(Path.GetDirectoryName(Assembly.GetEntryAssembly().Location) + "\\autoUpd.exe");
                        // ChangeExtension replaces only the last extension: autoUpd.exep ->
                        // autoUpd.exe, autoUpd.exe.configp -> autoUpd.exe.config, autoUpd.pdbp ->
                        // autoUpd.pdb.
                        File.Move(str1, Path.ChangeExtension(str1, ".exe"));
                        File.Delete(Path.GetDirectoryName(Assembly.GetEntryAssembly().Location) + "\\autoUpd.exe.config");
                        File.Move(str2, Path.ChangeExtension(str2, ".config"));
                        File.Delete(Path.GetDirectoryName(Assembly.GetEntryAssembly().Location) + "\\autoUpd.pdb");
                        File.Move(str3, Path.ChangeExtension(str3, ".pdb"));
                    }
                }
            }
            catch (Exception ex)
            {

            }
        }
    }
}

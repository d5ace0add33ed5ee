using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using TAX.HTKK.Utilities.Core;
using TAX.HTKK.Utilities.Implement;

namespace HTKK
{
    static class Program
    {
        /// <summary>
        /// Runs in its Project folder (the data folders sit beside it). The taxpayer is the one
        /// whose Header.xml is under DATAFILES (the first, by name); with none, the start screen
        /// asks for the tax code.
        /// </summary>
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Directory.SetCurrentDirectory(Application.StartupPath);
            string mst = Directory.Exists(HTKKConfig.DATAFILES)
                ? Directory.GetDirectories(HTKKConfig.DATAFILES).Where(d => File.Exists(Path.Combine(d, "Header.xml"))).Select(Path.GetFileName).OrderBy(d => d).FirstOrDefault()
                : null;
            if (mst == null)
            {
                Application.Run(new Forms.frmFormStart());
                return;
            }
            HTKKFactory.GetInstanceHTKKHeader().SetPropertyHeader(ref WinSettings.HTKKHeaderInfo, mst);
            Application.Run(new frmHTKKSystems());
        }
    }
}

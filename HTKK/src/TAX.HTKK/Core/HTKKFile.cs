using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Text;
using System.Xml;
using FarPoint.Win.Spread;
using TAX.HTKK.Utilities.Entity;

namespace TAX.HTKK.Utilities.Core
{
    /// <summary>
    /// Files, logs, messages and the marks put on cells that fail a check.
    /// Columns are numbered from 1 ("A" = 1, "Z" = 26, "AA" = 27).
    /// </summary>
    public static class HTKKFile
    {
        public const string MESSAGE_FILE = "../Project/Message.xml";
        public static string LOG_FILE = "HTKK_Log.txt";
        public static string LOG_RUN_FILE = "HTKK_LogRun.txt";
        /// <summary>Errors of large data checks, one a line, shown in the error details window.</summary>
        public static string LOG_ERROR_BIG_DATA = "log_error_big_data.txt";

        private static XMLMessage message;

        public static int ColumnLettersToIndex(string letters)
        {
            int index = 0;
            foreach (char ch in letters.Trim().ToUpperInvariant())
            {
                if (ch < 'A' || ch > 'Z')
                    break;
                index = index * 26 + (ch - 'A' + 1);
            }
            return index;
        }

        public static string ColumnIndexToLetters(int index)
        {
            string letters = "";
            while (index > 0)
            {
                int m = (index - 1) % 26;
                letters = (char)('A' + m) + letters;
                index = (index - m) / 26;
            }
            return letters;
        }

        public static void Log(string where, Exception ex)
        {
            Write(LOG_FILE, where + ": " + ex);
        }

        public static void Log(string text)
        {
            Write(LOG_FILE, text);
        }

        public static void LogRun(string where, string text)
        {
            Write(LOG_RUN_FILE, where + ": " + text);
        }

        private static void Write(string file, string text)
        {
            try
            {
                File.AppendAllText(file, DateTime.Now.ToString("dd/MM/yyyy HH:mm:ss") + " " + text + Environment.NewLine, Encoding.UTF8);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>The text of a file (UTF-8); "" when it does not exist.</summary>
        public static string LoadFile(string path)
        {
            if (!File.Exists(path))
                return "";
            return File.ReadAllText(path, Encoding.UTF8);
        }

        /// <summary>The text of message id of Message.xml.</summary>
        public static string GetMessage(string id)
        {
            try
            {
                if (message == null)
                    message = new XMLMessage(MESSAGE_FILE);
                return message.GetMessage(id);
            }
            catch (Exception ex)
            {
                Log("GetMessage", ex);
                return "";
            }
        }

        /// <summary>Marks a cell (0-based) as wrong: pink with the message as its note.</summary>
        public static void SetNodeBackGroundPink(SheetView sView, int iRow, int iCol, string note)
        {
            SetNodeBackGroundPink(sView, iRow, iCol, note, 0);
        }

        public static void SetNodeBackGroundPink(SheetView sView, int iRow, int iCol, string note, int type)
        {
            sView.Cells[iRow, iCol].BackColor = Color.Pink;
            sView.Cells[iRow, iCol].Note = note;
        }

        /// <summary>Marks a cell (0-based) as a warning: yellow with the message as its note.</summary>
        public static void SetNodeBackGroundYellow(SheetView sView, int iRow, int iCol, string note)
        {
            sView.Cells[iRow, iCol].BackColor = Color.Yellow;
            sView.Cells[iRow, iCol].Note = note;
        }

        /// <summary>Takes the mark of a check off a cell (0-based): its note and, when pink or yellow, its colour.</summary>
        public static void RemoveValidate(SheetView sView, int iRow, int iCol, bool keepBackColor)
        {
            if (!keepBackColor)
                RemoveValidateBackGround(sView, iRow, iCol);
            sView.Cells[iRow, iCol].ResetNote();
        }

        public static void RemoveValidateBackGround(SheetView sView, int iRow, int iCol)
        {
            Color c = sView.Cells[iRow, iCol].BackColor;
            if (c == Color.Pink || c == Color.Yellow)
                sView.Cells[iRow, iCol].ResetBackColor();
        }

        /// <summary>The Value attribute of the node xpath selects in file path; "" when none.</summary>
        public static string GetValueByAttributes(string path, string xpath)
        {
            try
            {
                XmlNode node = new HTKKCMCXML(path).XDocument.SelectSingleNode(xpath);
                return node == null || node.Attributes["Value"] == null ? "" : node.Attributes["Value"].Value;
            }
            catch (Exception ex)
            {
                Log("GetValueByAttributes", ex);
                return "";
            }
        }

        public static void DeleteFile(string path)
        {
            if (File.Exists(path))
                File.Delete(path);
        }

        /// <summary>Writes text to folder\fileName, creating the folder.</summary>
        public static void saveFile(string folder, string fileName, string text)
        {
            try
            {
                Directory.CreateDirectory(folder);
                File.WriteAllText(Path.Combine(folder, fileName), text, Encoding.UTF8);
            }
            catch (Exception ex)
            {
                Log("saveFile", ex);
            }
        }

        /// <summary>The XML files of a folder: FileName, FullName, LastWriteTime.</summary>
        public static DataTable GetDataTableFilesInDirectory(string folder)
        {
            DataTable table = new DataTable();
            table.Columns.Add("FileName", typeof(string));
            table.Columns.Add("FullName", typeof(string));
            table.Columns.Add("LastWriteTime", typeof(DateTime));
            if (Directory.Exists(folder))
                foreach (FileInfo f in new DirectoryInfo(folder).GetFiles("*.xml"))
                    table.Rows.Add(f.Name, f.FullName, f.LastWriteTime);
            return table;
        }

        /// <summary>True when another program holds the file open.</summary>
        public static bool IsFileLocked(FileInfo file)
        {
            try
            {
                using (file.Open(FileMode.Open, FileAccess.ReadWrite, FileShare.None)) { }
                return false;
            }
            catch (FileNotFoundException)
            {
                return false;
            }
            catch (IOException)
            {
                return true;
            }
            catch (UnauthorizedAccessException)
            {
                return false;
            }
        }

        /// <summary>The errors of the last large data check; "" when there are none.</summary>
        public static string readLogErrorBigData()
        {
            return LoadFile(LOG_ERROR_BIG_DATA);
        }

        /// <summary>
        /// From CellFormat.xml (/Root/Menu[@ID]/Sheet[@Index]/Table[@Index]/Format[@Type]):
        /// the "~"-framed column letters that get format type of a table; null when none.
        /// Type 2 columns lose only their colour when a row is cleared, type 3 keep their check.
        /// </summary>
        public static string getCellFormat(string menuID, int sheetIndex, int tableIndex, int type)
        {
            try
            {
                string file = Path.Combine(HTKKConfig.INTERFACE_INI, "CellFormat.xml");
                if (!File.Exists(file))
                    return null;
                XmlNode node = new HTKKCMCXML(file).XDocument.SelectSingleNode(string.Format(
                    "/Root/Menu[@ID='{0}']/Sheet[@Index='{1}']/Table[@Index='{2}']/Format[@Type='{3}']", menuID, sheetIndex, tableIndex, type));
                return node == null ? null : "~" + node.InnerText.Trim().Trim('~') + "~";
            }
            catch (Exception ex)
            {
                Log("getCellFormat", ex);
                return null;
            }
        }

        /// <summary>Registers a COM control with the Windows shell (regsvr32).</summary>
        public static void RegisterDll(string file)
        {
            try
            {
                Process p = Process.Start(new ProcessStartInfo("regsvr32", "/s \"" + file + "\"") { UseShellExecute = false, CreateNoWindow = true });
                p?.WaitForExit();
            }
            catch (Exception ex)
            {
                Log("RegisterDll", ex);
            }
        }

        public static bool IsEmptyFolder(string folder)
        {
            return !Directory.Exists(folder) || Directory.GetFileSystemEntries(folder).Length == 0;
        }

        public static void Delete_Folder(string folder)
        {
            if (Directory.Exists(folder))
                Directory.Delete(folder, true);
        }

        /// <summary>A session number of length digits from the current time (it tells apart barcodes printed for one declaration).</summary>
        public static string GetSession(int length)
        {
            string s = DateTime.Now.ToString("HHmmssfff");
            return s.Length >= length ? s.Substring(s.Length - length) : s.PadLeft(length, '0');
        }

        public static void AddOrUpdateDicStr(Dictionary<string, string> dic, string key, string value)
        {
            dic[key] = value;
        }

        public static void AddOrUpdate(Dictionary<object, object> dic, object key, object value)
        {
            dic[key] = value;
        }
    }
}

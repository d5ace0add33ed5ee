/*
 * Watches a folder the user types in and checks the digital signatures of each PDF written there,
 * storing one summary row per check in a local SQLite database. Clicking the button starts a
 * FileSystemWatcher whose Changed events go to OnFileCreated. That handler drops repeated events
 * for the same path, waits until the file can be opened exclusively, and then calls
 * verifySignatureauto. verifySignatureauto reads the PDF's signatures, checks each signer
 * certificate over OCSP, and passes the result to InsertData. The static lastProcessed map is
 * shared by every instance and watcher thread.
 */
using log4net;
using Newtonsoft.Json;
using NEACSignLib.Certificates;
using NEACSignLib.Pdf;
using dalbeLix.Common;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data.Common;
using System.Data.SQLite;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Security.Cryptography.X509Certificates;
using System.Threading;
using System.Windows.Forms;

namespace dalbeLix.Forms
{
    public class frm_autochecksignature : Form
    {
        private IContainer components;
        /// <summary>
        /// One static logger for the type, named after the declaring class.
        /// </summary>
        private static readonly ILog _logger = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        private Button button1;
        private TextBox textBox1;
        private TextBox textBox2;
        private Label label1;
        private Label label2;
        /// <summary>
        /// Static and set when the type is initialised, so the first OnTimedEvent run reports files
        /// written after that moment.
        /// </summary>
        private static DateTime lastCheckTime = DateTime.Now;
        /// <summary>
        /// Keyed by full file path; each accepted event overwrites the time for its path.
        /// </summary>
        private static Dictionary<string, DateTime> lastProcessed = new Dictionary<string, DateTime>();
        public frm_autochecksignature()
        {
            InitializeComponent();
        }

        private void label1_Click(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Each click creates a new watcher. An empty or missing folder makes the Path assignment
        /// throw before any watching starts.
        /// </summary>
        private void button1_Click(object sender, EventArgs e)
        {
            // the folder the user typed in "Thư mục kiểm tra"
            string folderPath = textBox1.Text.Trim();

            FileSystemWatcher watcher = new FileSystemWatcher();
            watcher.Path = folderPath;

            // Only last-write changes raise Changed, and "*.*" passes every name. The PDF filter
            // is applied later in verifySignatureauto.
            watcher.NotifyFilter = NotifyFilters.LastWrite;
            watcher.Filter = "*.*";
            // Bound to Changed rather than Created, so rewrites of existing files are handled too.
            watcher.Changed += new FileSystemEventHandler(OnFileCreated);


            // Events start only from here, and they arrive on thread-pool threads.
            watcher.EnableRaisingEvents = true;
        }
        /// <summary>
        /// Logs every file in a fixed folder whose last write is later than lastCheckTime. For
        /// example, with the last run at minute 0, a file written at minute 2 is logged at minute
        /// 5, and not at the next run unless it is written again.
        /// </summary>
        private static void OnTimedEvent(Object source, System.Timers.ElapsedEventArgs e)
        {
            _logger.Info($"[CHECK] Kiểm tra thư mục lúc: {DateTime.Now}");

            // Kiểm tra các thay đổi trong thư mục
            foreach (string file in Directory.GetFiles(@"D:\LanlaDor\HSMduan\KDTTCT\TCTCLIENT\testfolder"))
            {
                if (File.GetLastWriteTime(file) > lastCheckTime)
                {
                    _logger.Info("File mới/thay đổi: " + file);
                }
            }

            lastCheckTime = DateTime.Now;
        }
        /// <summary>
        /// Opening with FileShare.None succeeds only when no other handle is open on the file. An
        /// IOException, including FileNotFoundException, yields false; other exceptions propagate.
        /// </summary>
        private bool IsFileReady(string filePath)
        {
            try
            {
                using (FileStream fs = new FileStream(filePath, FileMode.Open, FileAccess.Read, FileShare.None))
                {
                    return true;
                }
            }
            catch (IOException)
            {
                return false;
            }
        }
        private void InsertData(ListSignatureForExcel listSignatureForExcel)
        {
            // The database path is nFolder.fDb under the roaming application-data folder.
            string specificFoldeDB = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), nFolder.fDb);

            _logger.Info("specificFoldeDB:" + specificFoldeDB);

            // A connection is opened and closed for each insert, and the values go in as
            // parameters rather than SQL text.
            using (var connection = new SQLiteConnection("Data Source=" + specificFoldeDB + ";Version=3;"))
            {
                connection.Open();
                using (var command = new SQLiteCommand("INSERT INTO LogCheckAutoVerify (FileName, FileSignature,NumberSignature,InfoSignature) VALUES (@FileName, @FileSignature,@NumberSignature,@InfoSignature)", connection))
                {
                    command.Parameters.AddWithValue("@FileName", listSignatureForExcel.FileName);
                    command.Parameters.AddWithValue("@FileSignature", listSignatureForExcel.FileSignature);
                    command.Parameters.AddWithValue("@NumberSignature", listSignatureForExcel.NumberSignature);
                    // The list of signature lines is stored as one JSON array string.
                    command.Parameters.AddWithValue("@InfoSignature", JsonConvert.SerializeObject(listSignatureForExcel.InfoSignature));
                    command.ExecuteNonQuery();
                }
                connection.Close();
            }
        }
        private void OnFileCreated(object sender, FileSystemEventArgs e)
        {
            DateTime lastTime;
            DateTime now = DateTime.Now;
            // Collapses the burst of Changed events a single save produces: a repeat for the same
            // path within 1000 ms is dropped. For example, events at 0 ms and 400 ms yield one
            // check, and a third at 1200 ms is processed again.
            // The watchers raise their events on thread-pool threads, so the map is read and
            // written under its lock.
            lock (lastProcessed)
            {
                if (lastProcessed.TryGetValue(e.FullPath, out lastTime))
                {
                    if ((now - lastTime).TotalMilliseconds < 1000) // Bỏ qua nếu trùng trong 1 giây
                        return;
                }
                lastProcessed[e.FullPath] = now;
            }

            _logger.Info("File " + e.FullPath + " đã thay đổi.");

            // The loop also ends if the file is deleted; for a PDF, verifySignatureauto then
            // throws and logs FileNotFoundException.
            while (File.Exists(e.FullPath) && !IsFileReady(e.FullPath))
            {
                Thread.Sleep(500); // Đợi file được ghi xong
            }
            // This runs on the watcher's callback thread, so the waiting above blocks that thread.
            verifySignatureauto(e.FullPath);
        }

        private void verifySignatureauto(string filePath)
        {
            try
            {

                _logger.Info("Bat dau verify " + filePath + ".");

                // ToUpper makes ".pdf" and ".PDF" match. Other extensions are skipped without
                // logging.
                if (Path.GetExtension(filePath).ToUpper() == ".PDF")
                {
                    PdfSignature pdfSignatureForVerify = new PdfSignature();

                    if (!File.Exists(filePath))
                    {
                        throw new FileNotFoundException();
                    }
                    pdfSignatureForVerify.LoadPdfDocument(filePath);
                    List<PdfSignatureInfo> _byteRangeList = pdfSignatureForVerify.DocumentProperties.DigitalSignatures;
                    int NumberSignature = _byteRangeList.Count;
                    var listSignatureForExcel = new ListSignatureForExcel();
                    bool FileSignature = true;
                    string FileName = Path.GetFileName(filePath);
                    List<string> InfoSignature = new List<string>();

                    // Ordering by signing time puts the earliest signature first in InfoSignature.
                    foreach (var item in _byteRangeList.OrderBy(x => x.SignatureTime))
                    {
                        string ngayKy = item.SignatureTime.ToString();
                        // A single invalid signature marks the whole file as changed. With zero
                        // signatures, the flag stays true and count 0 is stored.
                        if (!item.SignatureIsValid)
                        {
                            FileSignature = false;
                        }
                        // Each entry has three comma-separated parts: signer simple name, signing
                        // time, then certificate status text.
                        string infoSignature = item.SignatureCertificate.GetNameInfo(X509NameType.SimpleName, false) + ',' + ngayKy;
                        VerificationType verifyTypes = VerificationType.Ocsp;
                        // Any status other than Well from the OCSP check gives the "không hợp lệ"
                        // text.
                        infoSignature += DigitalCertificate.VerifyDigitalCertificate(item.SignatureCertificate, verifyTypes) == CertificateStatus.Well
                            ? ",Chứng thư số hợp lệ" : ",Chứng thư số không hợp lệ";
                        InfoSignature.Add(infoSignature);
                    }
                    listSignatureForExcel.NumberSignature = NumberSignature;
                    listSignatureForExcel.FileName = FileName;
                    listSignatureForExcel.FileSignature = FileSignature ? "File toàn vẹn" : "File đã bị thay đổi";
                    listSignatureForExcel.InfoSignature = InfoSignature;
                    InsertData(listSignatureForExcel);
                    _logger.Info("Ket Thuc verify " + filePath + ".");
                }
            }
            catch (Exception ex)
            {
                _logger.Error(ex);

            }
        }
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        /// <summary>
        /// Lays out the form's controls and binds button1's Click to button1_Click, which starts
        /// the watching.
        /// </summary>
        private void InitializeComponent()
        {
            button1 = new System.Windows.Forms.Button();
            textBox1 = new System.Windows.Forms.TextBox();
            textBox2 = new System.Windows.Forms.TextBox();
            label1 = new System.Windows.Forms.Label();
            label2 = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // button1
            // 
            button1.Location = new System.Drawing.Point(339, 248);
            button1.Name = "button1";
            button1.Size = new System.Drawing.Size(97, 23);
            button1.TabIndex = 0;
            button1.Text = "Bắt đầu xử lý";
            button1.UseVisualStyleBackColor = true;
            button1.Click += new EventHandler(button1_Click);
            // 
            // textBox1
            // 
            textBox1.Location = new System.Drawing.Point(179, 71);
            textBox1.Name = "textBox1";
            textBox1.Size = new System.Drawing.Size(257, 22);
            textBox1.TabIndex = 1;
            // 
            // textBox2
            // 
            textBox2.Location = new System.Drawing.Point(179, 134);
            textBox2.Name = "textBox2";
            textBox2.Size = new System.Drawing.Size(257, 22);
            textBox2.TabIndex = 2;
            // 
            // label1
            // 
            label1.AutoSize = true;
            label1.Location = new System.Drawing.Point(47, 76);
            label1.Name = "label1";
            label1.Size = new System.Drawing.Size(108, 16);
            label1.TabIndex = 3;
            label1.Text = "Thư mục kiểm tra";
            label1.Click += new System.EventHandler(label1_Click);
            // 
            // label2
            // 
            label2.AutoSize = true;
            label2.Location = new System.Drawing.Point(47, 140);
            label2.Name = "label2";
            label2.Size = new System.Drawing.Size(76, 16);
            label2.TabIndex = 4;
            label2.Text = "File kết quả";
            // 
            // frm_autochecksignature
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 16F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(481, 311);
            this.Controls.Add(label2);
            this.Controls.Add(label1);
            this.Controls.Add(textBox2);
            this.Controls.Add(textBox1);
            this.Controls.Add(button1);
            this.Name = "frm_autochecksignature";
            this.Text = "frm_autochecksignature";
            this.ResumeLayout(false);
            this.PerformLayout();

        }
    }
}

/*
 * Updates the installed program by comparing a local version record with a remote version list,
 * then downloading and unpacking the newer packages. On load, the last entry of the local XML
 * record gives the current version. Every remote entry newer than it is queued, or every entry
 * when no record exists. Packages download one at a time, each completion handler starting the
 * next, and finished downloads move to a second queue. When the download queue is empty, a
 * BackgroundWorker extracts each archive into the startup folder and appends its version to the
 * record. On completion the record is saved, the target executable is started and the application
 * exits; errors are logged, shown and followed by Application.Exit.
 */
using Ionic.Zip;
using log4net;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Threading;
using System.Windows.Forms;
using System.Xml.Serialization;

namespace autoUpd
{
    public partial class FormLoading : Form
    {
        protected static readonly ILog log = LogManager.GetLogger(typeof(Program));
        private static bool isRun = true; //isRun = true: tiến trình có thể diễn ra
                                          // = false: tiến trình đang hủy bỏ
        private const int CS_DROPSHADOW = 131072;
        /// <summary>
        /// _togMove is 1 while a mouse button is held on the drag control and 0 otherwise; _mvalX
        /// and _mvalY hold where inside that control it was grabbed.
        /// </summary>
        private int _togMove;
        private int _mvalX;
        private int _mvalY;
        /// <summary>
        /// Makes the borderless form draggable by a control. On every move while the button is
        /// held, the form's top-left is placed at the cursor's screen position minus the grab
        /// offset. For example, grabbing at (20,5) with the cursor at screen (500,300) puts the
        /// form at (480,295).
        /// </summary>
        public void MoveObj(Control control, Form form)
        {
            control.MouseDown += (o, e) =>
            {
                _togMove = 1;
                _mvalX = e.X;
                _mvalY = e.Y;
            };

            control.MouseUp += (o, e) =>
            {
                _togMove = 0;
            };

            control.MouseMove += (o, e) =>
            {

                if (_togMove != 1) return;
                form.SetDesktopLocation(Cursor.Position.X - _mvalX, Cursor.Position.Y - _mvalY);
            };

            // Pressing Escape while the control has focus disposes the whole form, not just the
            // control.
            control.KeyDown += (o, e) =>
            {
                if (e.KeyCode == Keys.Escape)
                {
                    form.Dispose();
                }
            };

        }
        /// <summary>
        /// addressOutput holds downloaded packages waiting for extraction. linkInput holds remote
        /// entries selected as newer than the installed version. downloadUrls holds entries still
        /// to be fetched and is drained one per download.
        /// </summary>
        Queue<VersionApp> addressOutput = new Queue<VersionApp>();
        Queue<VersionApp> linkInput = new Queue<VersionApp>();
        Queue<VersionApp> downloadUrls = new Queue<VersionApp>();

        /// <summary>
        /// Background worker that extracts the downloaded packages asynchronously.
        /// WorkerSupportsCancellation: lets the user cancel the update.
        /// </summary>
        private BackgroundWorker bw = new BackgroundWorker();
        /// <summary>
        /// Set by OnStartUpdate once the worker is started. btnCancel_Click waits on it while the
        /// worker is busy, and sets it again when the user declines to cancel.
        /// </summary>
        private ManualResetEvent _busy = new ManualResetEvent(false);
        #region [------ Khai báo xử lý version ------]

        UpdateAppLocal localVersion = new UpdateAppLocal();
        Version versionCurrent = new Version("0.0.0.0");
        Version versionUpdate = new Version("0.0.0.0");
        Version versionEmpty = new Version("0.0.0.0");
        /// <summary>
        /// Folder of the running executable, filled in FormLoading_Load; downloads are saved here
        /// and the local record is written here.
        /// </summary>
        string urlFolderSave = "";
        #endregion

        public FormLoading()
        {
            try
            {
                InitializeComponent();
                ProcessBar.Value = 0;
                // The form has no border, so the title label serves as its drag handle.
                MoveObj(title, this);
                bw.WorkerReportsProgress = true;
                bw.WorkerSupportsCancellation = true;
                bw.DoWork += new DoWorkEventHandler(bw_DoWork);
                bw.ProgressChanged += new ProgressChangedEventHandler(bw_ProgressChanged);
                bw.RunWorkerCompleted += new RunWorkerCompletedEventHandler(bw_RunWorkerCompleted);
            }
            catch (Exception ex)
            {
                log.Error(ex);

                CONST.ShowException(ex);
                Application.Exit();
            }
        }

        /// <summary>
        /// Adds the Win32 drop-shadow class style so the borderless window still stands out from
        /// what is behind it.
        /// </summary>
        protected override CreateParams CreateParams
        {
            get
            {
                CreateParams param = base.CreateParams;
                param.ClassStyle = param.ClassStyle | CS_DROPSHADOW;
                return param;
            }
        }

        /// <summary>
        /// Returns null when the version file is absent, which the caller treats as nothing
        /// installed. A file that fails to deserialize shows the error, requests exit and also
        /// returns null.
        /// </summary>
        public UpdateAppLocal LoadLocal()
        {
            try
            {
                XmlSerializer serializer = new XmlSerializer(typeof(UpdateAppLocal));
                FileInfo fi_local = new FileInfo($"{Application.StartupPath}\\{CONST.LocalVersionApp}");
                if (fi_local.Exists)
                {
                    using (StreamReader sr = new StreamReader(fi_local.FullName))
                    {
                        return (UpdateAppLocal)serializer.Deserialize(sr);
                    }
                }
                return null;
            }
            catch (Exception ex)
            {
                log.Error(ex);

                CONST.ShowException(ex);
                Application.Exit();
                return null;
            }
        }

        private void PopulateItemsQueue()
        {
            try
            {
                XmlSerializer serializer = new XmlSerializer(typeof(UpdateApp));
                WebClient client = new WebClient();
                UpdateApp data = null;
                string Response = string.Empty;
                try
                {
                    // A blank response is fetched once more before parsing; a second blank leaves
                    // an empty string for the deserializer.
                    Response = client.DownloadString(CONST.linkXML).Trim();
                    if (string.IsNullOrEmpty(Response))
                    {
                        Response = client.DownloadString(CONST.linkXML).Trim();
                    }
                }
                catch (Exception ex)
                {
                    log.Error(ex);

                    CONST.ShowException(ex);
                    Application.Exit();
                }

                using (TextReader reader = new StringReader(Response))
                {
                    data = (UpdateApp)serializer.Deserialize(reader);
                }

                if (data != null)
                {
                    foreach (var item in data.item)
                    {
                        if (versionCurrent.CompareTo(versionEmpty) == 0)
                        {
                            linkInput.Enqueue(item);
                        }
                        else if (versionCurrent.CompareTo(versionEmpty) != 0)
                        {
                            Version versionTMP = new Version(item.number);
                            if (versionTMP.CompareTo(versionCurrent) > 0)
                            {
                                linkInput.Enqueue(item);
                            }
                        }
                    }
                    DownloadFile(linkInput);
                }
            }
            catch (Exception ex)
            {
                log.Error(ex);

                CONST.ShowException(ex);
                Application.Exit();
            }
        }

        /// <summary>
        /// Copies the selected entries into the download queue and starts the chain. An empty
        /// selection goes straight to extraction with nothing to extract, so the target program
        /// launches at once.
        /// </summary>
        private void DownloadFile(IEnumerable<VersionApp> urls)
        {
            try
            {
                foreach (var url in urls)
                {
                    downloadUrls.Enqueue(url);
                }
                lblProcess.Visible = true;
                lblPercent.Visible = true;
                DownloadFile();

            }
            catch (Exception ex)
            {
                log.Error(ex);

                CONST.ShowException(ex);
                Application.Exit();
            }
        }

        /// <summary>
        /// Starts at most one download. Its completion handler calls back here for the next entry,
        /// and once the queue is empty extraction begins.
        /// </summary>
        private void DownloadFile()
        {
            try
            {
                if (downloadUrls.Count > 0)
                {
                    WebClient client = new WebClient();
                    client.DownloadProgressChanged += client_DownloadProgressChanged;
                    client.DownloadFileCompleted += client_DownloadFileCompleted;
                    var downloadData = downloadUrls.Dequeue();
                    var url = downloadData.linkUrl;
                    // The saved file name is the text after the last '/'; for example,
                    // ".../pkg/v1.3.zip" gives "v1.3.zip". It is saved in the executable's folder,
                    // which is where Extract looks for it.
                    var fileName = url.Substring(url.LastIndexOf("/") + 1, url.Length - url.LastIndexOf("/") - 1);
                    // The entry is passed as user state so the completion handler knows which
                    // version finished.
                    client.DownloadFileAsync(new Uri(url), Path.GetDirectoryName(Environment.GetCommandLineArgs()[0]) + "\\" + fileName, downloadData);
                }
                else
                {
                    OnStartUpdate();
                }
            }
            catch (Exception ex)
            {
                log.Error(ex);

                CONST.ShowException(ex);
                Application.Exit();
            }
        }

        /// <summary>
        /// Switches the labels to the installing message and starts the worker only if it is not
        /// already running.
        /// </summary>
        void OnStartUpdate()
        {
            try
            {
                lblPercent.Visible = false;
                lblProcess.Text = "Đang tiến hành nâng cấp hệ thống. \nVui lòng chờ trong ít phút.";
                if (!bw.IsBusy)
                {
                    bw.RunWorkerAsync();
                }
                _busy.Set();
            }
            catch (Exception ex)
            {
                log.Error(ex);
                throw ex;
            }
        }
        /// <summary>
        /// On success, queues the package for extraction and records its number. Downloads follow
        /// remote order, so versionUpdate ends as the last one fetched. On an error it shows the
        /// message and stops without starting further downloads.
        /// </summary>
        void client_DownloadFileCompleted(object sender, AsyncCompletedEventArgs e)
        {
            try
            {
                if (e.Error == null)
                {
                    if (e.UserState != null)
                    {
                        VersionApp vrs = (VersionApp)e.UserState;
                        addressOutput.Enqueue(vrs);
                        versionUpdate = new Version(vrs.number);
                    }
                }
                else
                {
                    log.Error(e.Error);
                    CONST.ShowException(e.Error);
                    Application.Exit();
                    return;
                }

                DownloadFile();
            }
            catch (Exception ex)
            {
                log.Error(ex);

                CONST.ShowException(ex);
                Application.Exit();
            }
        }

        void client_DownloadProgressChanged(object sender, DownloadProgressChangedEventArgs e)
        {
            try
            {
                double bytesIn = double.Parse(e.BytesReceived.ToString());
                double totalBytes = double.Parse(e.TotalBytesToReceive.ToString());
                // TotalBytesToReceive is -1 when the server sends no length, so the maximum takes
                // the larger value and Value never exceeds it. For example, with total -1 and 5000
                // bytes received, both become 5000.
                ProcessBar.Maximum = (int)Math.Max(e.TotalBytesToReceive, e.BytesReceived);
                if (bytesIn == 0)
                    ProcessBar.Value = ProcessBar.Maximum;
                else
                    ProcessBar.Value = (int)bytesIn;

                ProcessBar.Refresh();
                lblProcess.Text = "Đang tải tập tin... ";
                lblPercent.Text = e.ProgressPercentage + "%";

            }
            catch (Exception ex)
            {
                log.Error(ex);

                CONST.ShowException(ex);
                Application.Exit();
            }
        }

        void bw_DoWork(object sender, DoWorkEventArgs e)
        {
            Extract();
        }

        /// <summary>
        /// Runs on the UI thread after Extract. Version's != operator compares values, so the
        /// record is written only if at least one download completed. Then the target program is
        /// launched and the updater exits.
        /// </summary>
        void bw_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            #region [------ Update lại file local version ------]
            if (versionUpdate != versionEmpty)
            {// tồn tại bản cập nhật
                XmlSerializer serializer = new XmlSerializer(typeof(UpdateAppLocal));
                StreamWriter writer = new StreamWriter($"{urlFolderSave}\\{CONST.LocalVersionApp}");
                serializer.Serialize(writer, localVersion);
                writer.Close();
            }
            #endregion
            OpenBHXH();
            Application.Exit();
        }

        void bw_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
        }

        /// <summary>
        /// Runs on the worker thread. It skips queued packages whose file is missing, and the one
        /// named autoUpd.zip, which is never extracted here. A failed extraction is retried once
        /// after 10 seconds; if that also fails, the package's version is not recorded.
        /// </summary>
        void Extract()
        {
            try
            {
                while (addressOutput.Count > 0)
                {
                    VersionApp sVer = addressOutput.Dequeue();
                    var url = sVer.linkUrl;
                    string fileName = url.Substring(url.LastIndexOf("/") + 1, url.Length - url.LastIndexOf("/") - 1);
                    string tmpFile = $"{urlFolderSave}\\{fileName}";
                    if (File.Exists(tmpFile) && fileName != "autoUpd.zip")
                    {
                        if (unZip(tmpFile, Application.StartupPath))
                        {
                            File.Delete($"{urlFolderSave}\\{fileName}");
                            if (sVer.fileName != null)
                            {
                                foreach (string item in sVer.fileName)
                                {
                                    FileInfo fileTMP = new FileInfo($"{urlFolderSave}\\{item}");
                                }
                            }
                        }
                        else
                        {
                            Thread.Sleep(10000);
                            if (unZip(tmpFile, Application.StartupPath))
                            {
                                File.Delete($"{urlFolderSave}\\{fileName}");
                                if (sVer.fileName != null)
                                {
                                    foreach (string item in sVer.fileName)
                                    {
                                        FileInfo fileTMP = new FileInfo($"{urlFolderSave}\\{item}");
                                    }
                                }
                            }
                            else
                            {
                                continue;
                            }
                        }
                        #region [------ Update lại file local version ------]
                        // Appends the version with today's short date, creating a new record when
                        // none was loaded. The next run reads the last appended entry as its
                        // current version.
                        if (localVersion != null)
                        {
                            localVersion.item.Add(new VersionAppLocal { number = sVer.number, dateModified = DateTime.Now.ToShortDateString() });
                        }
                        else
                        {
                            List<VersionAppLocal> itemTmp = new List<VersionAppLocal>();
                            itemTmp.Add(new VersionAppLocal { number = sVer.number, dateModified = DateTime.Now.ToShortDateString() });
                            localVersion = new UpdateAppLocal();
                            localVersion.item = itemTmp;
                        }

                        #endregion
                    }
                }
            }
            catch (Exception ex)
            {
                log.Error(ex);

                CONST.ShowException(ex);
                Application.Exit();
            }
        }

        /// <summary>
        /// Extracts every entry and overwrites existing files without prompting. It returns false
        /// after showing and logging the error.
        /// </summary>
        private bool unZip(string file, string unZipTo)
        {
            try
            {
                using (ZipFile zip = ZipFile.Read(file))
                {
                    zip.ExtractAll(unZipTo, ExtractExistingFileAction.OverwriteSilently);
                    return true;
                }
            }
            catch (Exception ex)
            {
                log.Error(ex);

                CONST.ShowException(ex);
                Application.Exit();
                return false;
            }
        }
        /// <summary>
        /// Starts the configured executable from the startup folder; a failure is shown and the
        /// updater exits.
        /// </summary>
        private void OpenBHXH()
        {
            try
            {
                Process pc = new Process();
                pc.StartInfo.FileName = Path.Combine(Application.StartupPath, CONST.CapBuFileStart);
                pc.Start();
            }
            catch (Exception ex)
            {
                CONST.ShowException(ex);
                Application.Exit();
            }
        }
        private static bool updateDone = false;
        /// <summary>
        /// isRun is false while the question is shown. If the worker is busy, the handler first
        /// waits for _busy. Yes requests worker cancellation and exits, while No sets _busy again.
        /// </summary>
        private void btnCancel_Click(object sender, EventArgs e)
        {
            isRun = false;
            if (bw.IsBusy)
                _busy.WaitOne();
            DialogResult rs = MessageBox.Show(this, "Bạn muốn hủy quá trình cập nhật phần mềm ?", "vTelteLio", MessageBoxButtons.YesNo, MessageBoxIcon.Question);
            if (rs == DialogResult.Yes)
            {
                if (bw.WorkerSupportsCancellation)
                {
                    bw.CancelAsync();
                }
                Application.Exit();
            }
            else
            { // nếu hủy, tiếp tục tiến trình nâng cấp
                _busy.Set();
            }
            isRun = true;
        }



        private void FormLoading_Load(object sender, EventArgs e)
        {
            try
            {
                List<UpdateAppLocal> myVersionLocal = new List<UpdateAppLocal>();

                localVersion = LoadLocal();
                if (localVersion != null)
                {
                    myVersionLocal.Add(localVersion);
                    foreach (var item in myVersionLocal[myVersionLocal.Count - 1].item)
                    {
                        versionCurrent = new Version(item.number);
                    }
                }

                // Must be set before PopulateItemsQueue, because downloads, extraction and the
                // record write all use this folder.
                urlFolderSave = Path.GetDirectoryName(Environment.GetCommandLineArgs()[0]);
                PopulateItemsQueue();
            }
            catch (Exception ex)
            {
                log.Error(ex);

                CONST.ShowException(ex);
                Application.Exit();
            }
        }
    }
}

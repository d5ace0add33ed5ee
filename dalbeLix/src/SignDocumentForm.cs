/*
 * Lets the user pick a certificate from the local store, check it offline, queue XML and x.zip
 * files, choose an output folder, and sign each queued file into that folder. Loading fills the
 * combo box and listedCertificates together. Each selection change runs the offline check and sets
 * the certificateValid flag that the signing button requires. Browsing adds entries to
 * filesToSign, and the grid always shows a copy of that list. Signing walks a snapshot of the
 * queue on the UI thread, asks whether to go on after each failing file, and clears the queue and
 * folder only when every file succeeds.
 */
using MetroFramework.Forms;
using Ionic.Zip;
using NEACSignLib.Certificates;
using NEACSignLib.Xml;
using dalbeLix.Helpers;

using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Security.Cryptography.X509Certificates;
using System.Windows.Forms;
using System.Xml.Schema;

/// <summary>
/// Form for signing the selected XML files into an output folder with a certificate from the local
/// store. Signing is allowed only after the chosen certificate passes the offline check.
/// </summary>
public sealed class frm_MultiSign : MetroForm
{
    /// <summary>
    /// Read only by _BtnSignature_Click. Written only by _LoadCertificates and
    /// _CbCertificates_SelectedIndexChanged, so it always reflects the current selection's verdict.
    /// </summary>
    private bool certificateValid = false;

    /// <summary>
    /// Container created in InitializeComponent that owns _BindingSource, and disposed in Dispose.
    /// </summary>
    private System.ComponentModel.IContainer components;
    private MetroFramework.Controls.MetroButton _BtnClose;
    private System.Windows.Forms.StatusStrip _StatusStrip;
    private System.Windows.Forms.ToolStripStatusLabel _StatusLabel;
    private System.Windows.Forms.ToolStripProgressBar _Pr1;
    private MetroFramework.Controls.MetroButton _BtnSignature;
    private System.Windows.Forms.GroupBox _GroupCertificate;
    private System.Windows.Forms.PictureBox _PicRefresh;
    private System.Windows.Forms.Label _LblRequired;
    private System.Windows.Forms.Label _LblCertificate;
    private System.Windows.Forms.LinkLabel _LinkDetail;
    private System.Windows.Forms.GroupBox _GroupCertificateInfo;
    private System.Windows.Forms.Label _LblCertificateInfo;
    private System.Windows.Forms.Label _LblCheckStatusCertificate;
    private System.Windows.Forms.ComboBox _CbCertificates;
    private System.Windows.Forms.GroupBox _GroupFiles;
    private System.Windows.Forms.Label _LblOutFolder;
    private MetroFramework.Controls.MetroButton _BtnBrowseOut;
    private MetroFramework.Controls.MetroTextBox _TbOutFolder;
    private MetroFramework.Controls.MetroGrid _GridCerFiles;
    private MetroFramework.Controls.MetroButton _BtnBrowse;
    private System.Windows.Forms.PictureBox _PicLogo;
    private System.Windows.Forms.DataGridViewTextBoxColumn _ColSTT;
    private System.Windows.Forms.DataGridViewTextBoxColumn _ColPathFile;
    private System.Windows.Forms.DataGridViewTextBoxColumn _ColAction;
    private System.Windows.Forms.BindingSource _BindingSource;

    /// <summary>
    /// Logger keyed to this form's type. Catch blocks write the exception here before showing the
    /// user a message.
    /// </summary>
    private static readonly log4net.ILog log = log4net.LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
    #region Event Form

    /// <summary>
    /// Everything DigitalCertificate.LoadCertificate returned on the last load. It is read only by
    /// the loop in _LoadCertificates.
    /// </summary>
    private List<X509Certificate2> allCertificates = new List<X509Certificate2>();
    /// <summary>
    /// Supplies the certificate for the detail viewer, the offline check and the signer.
    /// </summary>
    private List<X509Certificate2> listedCertificates = new List<X509Certificate2>();
    /// <summary>
    /// Queue of files to sign, in grid order. The grid is bound to copies, so this list is the one
    /// to change.
    /// </summary>
    private List<nObj_ListFileSign> filesToSign = new List<nObj_ListFileSign>();

    #endregion
    #region "Constructor"

    public frm_MultiSign()
    {
        // Builds the controls and wires every event handler, including Load to _Form_Load.
        InitializeComponent();
    }

    #endregion
    #region Event Form Load Map

    /// <summary>
    /// Load các chứng thư số có trên máy vào combobox (mặc định sẽ dữ liệu offline)
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void _Form_Load(object sender, EventArgs e)
    {
        // Passes false, the same argument the refresh icon uses. What the flag selects is decided
        // inside DigitalCertificate.LoadCertificate.
        _LoadCertificates(false);
    }
    /// <summary>
    /// Load tất cả các chứng thư số CÒN hạn sử dụng có trên máy vào combobox
    /// </summary>
    /// <param name="isLoadAll"></param>
    private void _LoadCertificates(bool isLoadAll)
    {
        // Both the combo items and listedCertificates are cleared together so they can be rebuilt
        // in step from index 0.
        _CbCertificates.Items.Clear();
        listedCertificates.Clear();
        // A reload drops any earlier Valid verdict, so signing stays blocked until a certificate
        // from the new list is picked and verified.
        certificateValid = false;
        // Replaces the list object rather than adding to it, so earlier results are dropped.
        allCertificates = DigitalCertificate.LoadCertificate(isLoadAll);
        // Certificates whose name lookup throws are skipped, so listedCertificates holds exactly the certificates
        // shown in the combo box, in the same order. Every listedCertificates[_CbCertificates.SelectedIndex]
        // lookup in this form relies on that alignment; allCertificates may hold more entries.
        foreach (X509Certificate2 _x in allCertificates)
        {
            try
            {
                _CbCertificates.Items.Add(_x.GetNameInfo(X509NameType.SimpleName, false));
                listedCertificates.Add(_x);
            }
            catch (Exception _ex)
            {
                // A certificate whose name cannot be read is skipped without logging or a message.
                continue;
            }
        }
        // The detail and status labels stay hidden until a selection change fills them and shows
        // them again.
        _LblCertificateInfo.Visible = false;
        _LblCheckStatusCertificate.Visible = false;
    }

    #endregion

    #region Event Combobox Certificate Index Changed

    /// <summary>
    /// Hiển thị và kiểm tra thông tin của chứng thư số
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void _CbCertificates_SelectedIndexChanged(object sender, EventArgs e)
    {
        try
        {
            // The flag is reset before anything that can throw, so an exception or any non-Good
            // result leaves signing blocked.
            certificateValid = false;
            _LblCheckStatusCertificate.Text = string.Empty;
            X509Certificate2 _x = listedCertificates[_CbCertificates.SelectedIndex];
            // GetNameInfo with false reads the subject and with true reads the issuer, so the
            // first line shows the subject's simple name and the "Chi tiết" line shows the
            // issuer's. Dates use the current culture's short format.
            _LblCertificateInfo.Text = "Đơn vị chứng thực: " + listedCertificates[_CbCertificates.SelectedIndex].GetNameInfo(X509NameType.SimpleName, false) + Environment.NewLine + Environment.NewLine +
                                    "Chi tiết: " + listedCertificates[_CbCertificates.SelectedIndex].GetNameInfo(X509NameType.SimpleName, true) + Environment.NewLine + Environment.NewLine +
                                    "Hiệu lực từ:" + listedCertificates[_CbCertificates.SelectedIndex].NotBefore.ToShortDateString() + " đến:" + listedCertificates[_CbCertificates.SelectedIndex].NotAfter.ToShortDateString();
            _LblCertificateInfo.Visible = true;
            _LblCheckStatusCertificate.ForeColor = System.Drawing.Color.Red;
            // The label stays red for every result except Good. A status with no branch leaves the
            // label text empty.
            CertificateStatus _result = DigitalCertificate.VerifyDigitalCertificate(_x, VerificationType.Offline);
            // Only the offline verification mode is used here. Online checking is never requested
            // from this form.
            if (_result == CertificateStatus.Good)/*Chứng thư số hợp lệ*/
            {
                _LblCheckStatusCertificate.Text = "Chứng thư số hợp lệ (Valid)";
                _LblCheckStatusCertificate.ForeColor = System.Drawing.Color.Green;
                certificateValid = true;
            }
            else if (_result == CertificateStatus.Revoked) /*Chứng thư số đã bị thu hồi*/
            {
                _LblCheckStatusCertificate.Text = "Chứng thư số đã bị thu hồi (Revoked)";
            }
            else if (_result == CertificateStatus.Expired)/*Chứng thư số đã hết hạn*/
            {
                _LblCheckStatusCertificate.Text = "Chứng thư số đã hết hạn (Expired)";
            }
            else if (_result == CertificateStatus.DigitalSignatureInvalid)/*Phần mở rộng chữ ký số không sử dụng được*/
            {
                _LblCheckStatusCertificate.Text = "Phần mở rộng chữ ký số không sử dụng được (DigitalSignatureInvalid)";
            }
            else if (_result == CertificateStatus.NotAllowPurpose) /*Chứng thư số không phải chữ ký số*/
            {
                _LblCheckStatusCertificate.Text = "Chứng thư số không phải chữ ký số (NotAllow)";
            }
            else if (_result == CertificateStatus.SerialNumberInvalid) /*Serial không hợp lệ => đã hết hạn sử dụng*/
            {
                _LblCheckStatusCertificate.Text = "Chứng thư số đã hết hạn sử dụng (SerialNumberInvalid)";
            }
            // The status label is shown even when no branch set its text, leaving it visible but
            // empty.
            _LblCheckStatusCertificate.Visible = true;
        }
        catch (Exception _ex)
        {
            log.Error(_ex);
            // Because certificateValid was cleared at the top, the user is told of the error and
            // signing remains blocked.
            MessageBox.Show("Đã xảy ra lỗi trong quá trình chọn chứng thư số!", "Thông báo", MessageBoxButtons.OK, MessageBoxIcon.Error);
        }
    }
    /// <summary>
    /// Load lại chứng thư số (Mặc định offline)
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void _LinkRefresh_Click(object sender, EventArgs e)
    {
        // Wired to the refresh picture's Click. Reloading clears the list and the verdict, so a
        // certificate must be picked again before signing.
        _LoadCertificates(false);
    }
    /// <summary>
    /// Hiển thị chi tiết chứng thư số
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void _LinkDetail_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
    {
        try
        {
            // A negative index means nothing is selected, for example right after a reload or when
            // no certificate was listed.
            if (_CbCertificates.SelectedIndex >= 0)
            {
                // A new X509Certificate2 is built from the selected entry and passed to the
                // viewer, rather than the list entry itself.
                X509Certificate2UI.DisplayCertificate(new X509Certificate2(listedCertificates[_CbCertificates.SelectedIndex]));
            }
            else
            {
                MessageBox.Show("Bạn phải chọn chứng thư số !", "Thông báo", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }
        catch (Exception _ex)
        {
            log.Error(_ex);
            MessageBox.Show("Hiển thị thông tin chứng thư số lỗi", "Thông báo", MessageBoxButtons.OK, MessageBoxIcon.Error);
        }
    }
    #endregion
    #region Event Button Map
    /// <summary>
    /// Browse từng file và put vào list signature (kiểm tra del)
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void _BtnBrowse_Click(object sender, EventArgs e)
    {
        // Multiselect lets one dialog queue several files. The filter limits the visible choices
        // to .xml and the x.zip variants.
        OpenFileDialog _ofd = new OpenFileDialog();
        _ofd.RestoreDirectory = true; _ofd.Multiselect = true;
        _ofd.Filter = "XML Files(*.xml;*.x.zip;*.x.zip.sig;*.x.zip.xml)|*.xml;*.x.zip;*.x.zip.sig;*.x.zip.xml";
        _ofd.Title = "Chọn file cần ký";

        // Cancelling leaves filesToSign and the grid untouched.
        if (_ofd.ShowDialog() != DialogResult.OK)
        {
            return;
        }
        // Numbering starts at 1 for each dialog, counting only the files picked in that dialog.
        int _stt = 1;
        foreach (string _fileName in _ofd.FileNames)
        {
            try
            {
                // Paths already queued are added again as new rows. For example, picking 2 files
                // and then 3 files gives STT values 1, 2, 1, 2, 3. The Action text "File" is what
                // shows in the column that removes a row.
                filesToSign.Add(new nObj_ListFileSign() { STT = _stt, PathFile = _fileName, Action = "File" });
                _stt += 1;

            }
            catch (Exception _ex)
            {
                log.Error(_ex);
                MessageBox.Show("Đã xảy ra lỗi khi chọn chữ ký!", "Thông báo", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }
        // The grid is bound to a fresh copy of filesToSign, so assigning DataSource rebinds and shows the
        // new rows.
        _GridCerFiles.DataSource = filesToSign.ToList<nObj_ListFileSign>();
        // Update repaints the grid now instead of waiting for the next paint message.
        _GridCerFiles.Update();
    }

    /// <summary>
    /// Xóa file khỏi danh sách  lựa chọn
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void _GridCerFiles_CellContentClick(object sender, DataGridViewCellEventArgs e)
    {
        // The row comes from CurrentCell rather than from e, so the removal follows the grid's
        // current cell.
        int _index = _GridCerFiles.CurrentCell.RowIndex;
        // Column 2 is the Action column. Clicking it removes that row. The row index equals the filesToSign
        // index because the grid shows a copy of filesToSign in the same order.
        if (_GridCerFiles.CurrentCell.ColumnIndex == 2)
        {
            // Remaining rows keep their STT values. Removing the row with STT 2 from 1, 2, 3
            // leaves 1, 3.
            filesToSign.RemoveAt(_index);
            // Rebinding to a fresh copy makes the grid drop the removed row.
            _GridCerFiles.DataSource = filesToSign.ToList<nObj_ListFileSign>();
            _GridCerFiles.Update();
        }
    }

    /// <summary>
    /// Browse thư mục nhận kết quả signature
    /// Hàm này kiểm tra thư mục có tồn tại file trước đó có chứa đuôi .xml/ .x.zip / .x.zip.sig ko ?
    /// Nếu có thì hỏi người dùng có tiếp tục không, sau đó trả lại trường browse out folder
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void _BtnBrowseOut_Click(object sender, EventArgs e)
    {
        try
        {
            // The chosen path is only copied into _TbOutFolder after the existing-file check
            // passes.
            FolderBrowserDialog _fb = new FolderBrowserDialog();
            _fb.Description = "Chọn vị trí lưu File ký:";
            if (_fb.ShowDialog() != DialogResult.OK)
            {
                return;
            }
            // Errors from the folder scan are rethrown by _NumFilterSig and land in the catch
            // below.
            int _numFileSig = _NumFilterSig(_fb.SelectedPath);
            DialogResult _get = DialogResult.Yes;
            // Any matching file anywhere under the chosen folder, subfolders included, triggers
            // the prompt. Answering No keeps the previous output folder.
            if (_numFileSig > 0)
            {
                _get = MessageBox.Show(
                           "Thư mục hiện tại đã có file signature (*.xml; *.x.zip; *.x.zip.sig), bạn có muốn thực hiện tiếp không ?", "Thông báo",
                           MessageBoxButtons.YesNo, MessageBoxIcon.Warning);
            }
            if (_get == DialogResult.No)
            {
                return;
            }
            // This is the only place this code writes the folder text. Signing later reads it back
            // from the text box.
            _TbOutFolder.Text = _fb.SelectedPath;
        }
        catch (Exception _ex)
        {
            log.Error(_ex);
            MessageBox.Show("Đã xảy ra lỗi khi chọn chữ ký!", "Thông báo", MessageBoxButtons.OK, MessageBoxIcon.Error);
        }

    }

    /// <summary>
    /// Counts files under the given folder, subfolders included, that match any of the same
    /// patterns the open-file dialog uses.
    /// </summary>
    private int _NumFilterSig(string file)
    {
        try
        {
            // Kept in the same order as the dialog filter. Each pattern is searched separately.
            string[] _tempFile = "*.xml;*.x.zip;*.x.zip.sig;*.x.zip.xml".Split(';');
            ArrayList _ar = new ArrayList();
            DirectoryInfo _di = new DirectoryInfo(file);
            foreach (string _filter in _tempFile)
            {
                // SearchOption.AllDirectories makes GetFiles walk every subfolder of the chosen
                // folder.
                _ar.AddRange(_di.GetFiles(_filter, SearchOption.AllDirectories));
            }
            // A file that matches more than one pattern is counted once per pattern. For example,
            // a folder holding a.xml and b.x.zip.xml gives 3, since b.x.zip.xml matches both *.xml
            // and *.x.zip.xml. Callers only test for a count above zero.
            return ((FileInfo[])_ar.ToArray(typeof(FileInfo))).Length;
        }
        catch (Exception _ex)
        {
            log.Error(_ex);
            // The error is logged here and rethrown, so _BtnBrowseOut_Click shows the message and
            // leaves the output folder unchanged.
            throw;
        }

    }

    #endregion

    #region Map Signature File Button

    /// <summary>
    /// Thực hiện signature
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void _BtnSignature_Click(object sender, EventArgs e)
    {
        // The checks run in this order: files, output folder, then certificate validity. Only the
        // first failing check is reported.
        if (filesToSign.Count == 0)
        {
            MessageBox.Show("Bạn chưa chọn file cần ký", "Thông báo", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            return;
        }
        if (string.IsNullOrWhiteSpace(_TbOutFolder.Text))
        {
            MessageBox.Show("Bạn phải lựa chọn vị trí lưu file ký", "Thông báo", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            return;
        }
        // certificateValid is set to true only when the offline check in _CbCertificates_SelectedIndexChanged
        // returns Good. It is reset on every reload and every selection change.
        if (!certificateValid)
        {
            MessageBox.Show("Chứng thư số không hợp lệ", "Thông báo", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            return;
        }
        // Holds the output folder first and then, for the same file, the full output path.
        string _outFile;
        int _stt = 1;
        // The progress bar counts files: after file n its value is n, so it reaches Maximum on the
        // last file.
        _Pr1.Maximum = filesToSign.Count;
        bool _isAmend = false;
        // One signer is created with an empty string and reused for every file. Only its
        // certificate is set inside the loop.
        XmlSignature _sign = new XmlSignature(string.Empty);
        // The loop walks a copy of filesToSign, so the queue is left as it was while the files are
        // signed.
        foreach (var _item in filesToSign.ToList())
        {
            try
            {
                // The loop runs on the UI thread. DoEvents lets the status label and progress bar
                // repaint between files.
                _StatusLabel.Text = "Thông báo:" + _stt++ + ". Ký trên File: " + Path.GetFileName(_item.PathFile); _Pr1.Value = _stt - 1; System.Windows.Forms.Application.DoEvents();
                // Text is trimmed, so leading or trailing spaces in the box do not reach the path.
                _outFile = _TbOutFolder.Text.Trim();
                // The folder is checked and created inside the loop, before each file is written.
                if (!Directory.Exists(_outFile))
                {
                    Directory.CreateDirectory(_outFile);
                }
                string _nameFile = Path.GetFileName(_item.PathFile);
                // The output name is just the source file name, so two selected files with the
                // same name from different folders map to the same output path.
                _outFile = _outFile + @"\" + _nameFile;
                // The certificate is read from the current combo box selection on each file, not
                // captured once before the loop.
                _sign.DigitalSignatureCertificate = listedCertificates[_CbCertificates.SelectedIndex];

                // Reads the source file and writes the signed result to the output path. Any
                // exception goes to the per-file catch below.
                _sign.ApplyDigitalSignature(_item.PathFile, _outFile);
            }
            catch (Exception _ex)
            {
                // The exception text and file name are shown together. Yes moves on to the next
                // file and No ends the run.
                DialogResult _rt = MessageBox.Show("Lỗi chữ ký trên file:" + _ex.Message + ".File: " + Path.GetFileName(_item.PathFile) + " \r\n Bạn có muốn tiếp tục ký file tiếp theo không ?", "Thông báo", MessageBoxButtons.YesNo, MessageBoxIcon.Error);
                // Any single failure marks the whole run as failed. The file list and output
                // folder are then kept so the user can retry, and only a run with no failures
                // clears them.
                _isAmend = true;
                if (_rt == DialogResult.No)
                {
                    // Breaking out still reaches the summary below, which reports failure because
                    // _isAmend is set.
                    break;
                }
            }

        }
        // The progress bar is hidden after every run, whether it succeeded or failed.
        _Pr1.Visible = false;
        if (!_isAmend)
        {
            filesToSign.Clear();
            // Setting DataSource to null empties the grid, matching the now empty filesToSign.
            _GridCerFiles.DataSource = null;
            _GridCerFiles.Update();
            // Clearing the folder means the next run must choose an output folder again.
            _TbOutFolder.Clear();
            _StatusLabel.Text = "Ký thành công";
            MessageBox.Show("Ký tệp tin thành công", "Thông báo", MessageBoxButtons.OK, MessageBoxIcon.Information);
        }
        else
        {
            // The list and folder are left as they were, so pressing the button again re-signs
            // every queued file, including the ones that succeeded.
            _StatusLabel.Text = "Ký thất bại";
            MessageBox.Show("Đã xảy ra lỗi trong quá trình ký", "Thông báo", MessageBoxButtons.OK, MessageBoxIcon.Warning);
        }
    }

    #endregion
    #region "Close Application"

    private void _BtnClose_Click(object sender, EventArgs e)
    {
        // Closing runs Dispose, which releases the components container.
        this.Close();
    }

    #endregion

    protected override void Dispose(bool disposing)
    {
        // Managed components are released only when disposing is true, that is, on an explicit
        // Dispose or Close rather than from a finalizer.
        if (disposing && components != null)
        {
            components.Dispose();
        }
        base.Dispose(disposing);
    }

    /// <summary>
    /// Creates and lays out every control and wires the handlers used above: Load, combo selection
    /// change, detail link, refresh picture, the three buttons and grid cell clicks. The grid has
    /// AutoGenerateColumns off and exactly three columns bound by DataPropertyName to
    /// nObj_ListFileSign. Their order places the Action column at index 2, which
    /// _GridCerFiles_CellContentClick checks. The grid starts bound to _BindingSource, typed to
    /// nObj_ListFileSign, until the handlers replace DataSource with list copies.
    /// </summary>
    private void InitializeComponent()
    {
        this.components = new System.ComponentModel.Container();
        System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
        System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle2 = new System.Windows.Forms.DataGridViewCellStyle();
        System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle3 = new System.Windows.Forms.DataGridViewCellStyle();
        this._BtnClose = new MetroFramework.Controls.MetroButton();
        this._StatusStrip = new System.Windows.Forms.StatusStrip();
        this._StatusLabel = new System.Windows.Forms.ToolStripStatusLabel();
        this._Pr1 = new System.Windows.Forms.ToolStripProgressBar();
        this._BtnSignature = new MetroFramework.Controls.MetroButton();
        this._GroupCertificate = new System.Windows.Forms.GroupBox();
        this._PicRefresh = new System.Windows.Forms.PictureBox();
        this._LblRequired = new System.Windows.Forms.Label();
        this._LblCertificate = new System.Windows.Forms.Label();
        this._LinkDetail = new System.Windows.Forms.LinkLabel();
        this._GroupCertificateInfo = new System.Windows.Forms.GroupBox();
        this._LblCertificateInfo = new System.Windows.Forms.Label();
        this._LblCheckStatusCertificate = new System.Windows.Forms.Label();
        this._CbCertificates = new System.Windows.Forms.ComboBox();
        this._GroupFiles = new System.Windows.Forms.GroupBox();
        this._LblOutFolder = new System.Windows.Forms.Label();
        this._BtnBrowseOut = new MetroFramework.Controls.MetroButton();
        this._TbOutFolder = new MetroFramework.Controls.MetroTextBox();
        this._GridCerFiles = new MetroFramework.Controls.MetroGrid();
        this._BtnBrowse = new MetroFramework.Controls.MetroButton();
        this._PicLogo = new System.Windows.Forms.PictureBox();
        this._BindingSource = new System.Windows.Forms.BindingSource(this.components);
        this._ColSTT = new System.Windows.Forms.DataGridViewTextBoxColumn();
        this._ColPathFile = new System.Windows.Forms.DataGridViewTextBoxColumn();
        this._ColAction = new System.Windows.Forms.DataGridViewTextBoxColumn();
        this._StatusStrip.SuspendLayout();
        this._GroupCertificate.SuspendLayout();
        ((System.ComponentModel.ISupportInitialize)(this._PicRefresh)).BeginInit();
        this._GroupCertificateInfo.SuspendLayout();
        this._GroupFiles.SuspendLayout();
        ((System.ComponentModel.ISupportInitialize)(this._GridCerFiles)).BeginInit();
        ((System.ComponentModel.ISupportInitialize)(this._PicLogo)).BeginInit();
        ((System.ComponentModel.ISupportInitialize)(this._BindingSource)).BeginInit();
        this.SuspendLayout();
        // 
        // _BtnClose
        // 
        this._BtnClose.Location = new System.Drawing.Point(501, 528);
        this._BtnClose.Name = "_BtnClose";
        this._BtnClose.Size = new System.Drawing.Size(75, 23);
        this._BtnClose.TabIndex = 37;
        this._BtnClose.Text = StringTable2.ml(1131683647);
        this._BtnClose.UseSelectable = true;
        this._BtnClose.Click += new System.EventHandler(this._BtnClose_Click);
        // 
        // _StatusStrip
        // 
        this._StatusStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
        this._StatusLabel,
        this._Pr1});
        this._StatusStrip.Location = new System.Drawing.Point(20, 560);
        this._StatusStrip.Name = "_StatusStrip";
        this._StatusStrip.Size = new System.Drawing.Size(556, 22);
        this._StatusStrip.TabIndex = 39;
        this._StatusStrip.Text = StringTable2.ml(1131682362);
        // 
        // _StatusLabel
        // 
        this._StatusLabel.Name = "_StatusLabel";
        this._StatusLabel.Size = new System.Drawing.Size(47, 17);
        this._StatusLabel.Text = StringTable2.ml(1131798536);
        // 
        // _Pr1
        // 
        this._Pr1.Name = "_Pr1";
        this._Pr1.Size = new System.Drawing.Size(100, 16);
        // 
        // _BtnSignature
        // 
        this._BtnSignature.Location = new System.Drawing.Point(417, 528);
        this._BtnSignature.Name = "_BtnSignature";
        this._BtnSignature.Size = new System.Drawing.Size(75, 23);
        this._BtnSignature.TabIndex = 36;
        this._BtnSignature.Text = StringTable2.ml(1131799973);
        this._BtnSignature.UseSelectable = true;
        this._BtnSignature.Click += new System.EventHandler(this._BtnSignature_Click);
        // 
        // _GroupCertificate
        // 
        this._GroupCertificate.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
        | System.Windows.Forms.AnchorStyles.Right)));
        this._GroupCertificate.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
        this._GroupCertificate.Controls.Add(this._PicRefresh);
        this._GroupCertificate.Controls.Add(this._LblRequired);
        this._GroupCertificate.Controls.Add(this._LblCertificate);
        this._GroupCertificate.Controls.Add(this._LinkDetail);
        this._GroupCertificate.Controls.Add(this._GroupCertificateInfo);
        this._GroupCertificate.Controls.Add(this._CbCertificates);
        this._GroupCertificate.Location = new System.Drawing.Point(29, 60);
        this._GroupCertificate.Name = "_GroupCertificate";
        this._GroupCertificate.Size = new System.Drawing.Size(546, 212);
        this._GroupCertificate.TabIndex = 38;
        this._GroupCertificate.TabStop = false;
        this._GroupCertificate.Text = StringTable2.ml(1131680915);
        // 
        // _PicRefresh
        // 
        this._PicRefresh.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
        this._PicRefresh.Cursor = System.Windows.Forms.Cursors.Hand;
        this._PicRefresh.Image = dalbeLix.Properties.Resources.refreshx32;
        this._PicRefresh.Location = new System.Drawing.Point(388, 21);
        this._PicRefresh.Name = "_PicRefresh";
        this._PicRefresh.Size = new System.Drawing.Size(34, 22);
        this._PicRefresh.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
        this._PicRefresh.TabIndex = 7;
        this._PicRefresh.TabStop = false;
        this._PicRefresh.Click += new System.EventHandler(this._LinkRefresh_Click);
        // 
        // _LblRequired
        // 
        this._LblRequired.AutoSize = true;
        this._LblRequired.Font = new System.Drawing.Font(StringTable2.ml(1131691998), 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
        this._LblRequired.ForeColor = System.Drawing.Color.Red;
        this._LblRequired.Location = new System.Drawing.Point(98, 0);
        this._LblRequired.Name = "_LblRequired";
        this._LblRequired.Size = new System.Drawing.Size(14, 16);
        this._LblRequired.TabIndex = 3;
        this._LblRequired.Text = StringTable2.ml(1131680770);
        // 
        // _LblCertificate
        // 
        this._LblCertificate.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
        | System.Windows.Forms.AnchorStyles.Left)
        | System.Windows.Forms.AnchorStyles.Right)));
        this._LblCertificate.AutoSize = true;
        this._LblCertificate.Location = new System.Drawing.Point(19, 24);
        this._LblCertificate.Name = "_LblCertificate";
        this._LblCertificate.Size = new System.Drawing.Size(100, 13);
        this._LblCertificate.TabIndex = 6;
        this._LblCertificate.Text = StringTable2.ml(1131680778);
        // 
        // _LinkDetail
        // 
        this._LinkDetail.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
        this._LinkDetail.AutoSize = true;
        this._LinkDetail.Location = new System.Drawing.Point(428, 26);
        this._LinkDetail.Name = "_LinkDetail";
        this._LinkDetail.Size = new System.Drawing.Size(79, 13);
        this._LinkDetail.TabIndex = 5;
        this._LinkDetail.TabStop = true;
        this._LinkDetail.Text = StringTable2.ml(1131680836);
        this._LinkDetail.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this._LinkDetail_LinkClicked);
        // 
        // _GroupCertificateInfo
        // 
        this._GroupCertificateInfo.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
        | System.Windows.Forms.AnchorStyles.Left)
        | System.Windows.Forms.AnchorStyles.Right)));
        this._GroupCertificateInfo.Controls.Add(this._LblCertificateInfo);
        this._GroupCertificateInfo.Controls.Add(this._LblCheckStatusCertificate);
        this._GroupCertificateInfo.Location = new System.Drawing.Point(22, 56);
        this._GroupCertificateInfo.Name = "_GroupCertificateInfo";
        this._GroupCertificateInfo.Size = new System.Drawing.Size(503, 137);
        this._GroupCertificateInfo.TabIndex = 4;
        this._GroupCertificateInfo.TabStop = false;
        this._GroupCertificateInfo.Text = StringTable2.ml(1131680875);
        // 
        // _LblCertificateInfo
        // 
        this._LblCertificateInfo.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
        | System.Windows.Forms.AnchorStyles.Left)
        | System.Windows.Forms.AnchorStyles.Right)));
        this._LblCertificateInfo.AutoSize = true;
        this._LblCertificateInfo.Location = new System.Drawing.Point(6, 25);
        this._LblCertificateInfo.Name = "_LblCertificateInfo";
        this._LblCertificateInfo.Size = new System.Drawing.Size(103, 13);
        this._LblCertificateInfo.TabIndex = 4;
        this._LblCertificateInfo.Text = StringTable2.ml(1131681713);
        // 
        // _LblCheckStatusCertificate
        // 
        this._LblCheckStatusCertificate.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
        | System.Windows.Forms.AnchorStyles.Left)
        | System.Windows.Forms.AnchorStyles.Right)));
        this._LblCheckStatusCertificate.ForeColor = System.Drawing.Color.Green;
        this._LblCheckStatusCertificate.Location = new System.Drawing.Point(7, 100);
        this._LblCheckStatusCertificate.Name = "_LblCheckStatusCertificate";
        this._LblCheckStatusCertificate.Size = new System.Drawing.Size(490, 34);
        this._LblCheckStatusCertificate.TabIndex = 3;
        this._LblCheckStatusCertificate.Text = StringTable2.ml(1131681790);
        // 
        // _CbCertificates
        // 
        this._CbCertificates.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
        | System.Windows.Forms.AnchorStyles.Left)
        | System.Windows.Forms.AnchorStyles.Right)));
        this._CbCertificates.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
        this._CbCertificates.FormattingEnabled = true;
        this._CbCertificates.Location = new System.Drawing.Point(127, 18);
        this._CbCertificates.Name = "_CbCertificates";
        this._CbCertificates.Size = new System.Drawing.Size(255, 21);
        this._CbCertificates.TabIndex = 1;
        this._CbCertificates.SelectedIndexChanged += new System.EventHandler(this._CbCertificates_SelectedIndexChanged);
        // 
        // _GroupFiles
        // 
        this._GroupFiles.Controls.Add(this._LblOutFolder);
        this._GroupFiles.Controls.Add(this._BtnBrowseOut);
        this._GroupFiles.Controls.Add(this._TbOutFolder);
        this._GroupFiles.Controls.Add(this._GridCerFiles);
        this._GroupFiles.Controls.Add(this._BtnBrowse);
        this._GroupFiles.Location = new System.Drawing.Point(23, 278);
        this._GroupFiles.Name = "_GroupFiles";
        this._GroupFiles.Size = new System.Drawing.Size(552, 242);
        this._GroupFiles.TabIndex = 35;
        this._GroupFiles.TabStop = false;
        this._GroupFiles.Text = StringTable2.ml(1131799988);
        // 
        // _LblOutFolder
        // 
        this._LblOutFolder.AutoSize = true;
        this._LblOutFolder.Location = new System.Drawing.Point(25, 179);
        this._LblOutFolder.Name = "_LblOutFolder";
        this._LblOutFolder.Size = new System.Drawing.Size(131, 13);
        this._LblOutFolder.TabIndex = 6;
        this._LblOutFolder.Text = StringTable2.ml(1131800029);
        // 
        // _BtnBrowseOut
        // 
        this._BtnBrowseOut.Location = new System.Drawing.Point(456, 201);
        this._BtnBrowseOut.Name = "_BtnBrowseOut";
        this._BtnBrowseOut.Size = new System.Drawing.Size(75, 23);
        this._BtnBrowseOut.TabIndex = 5;
        this._BtnBrowseOut.Text = StringTable2.ml(1131680201);
        this._BtnBrowseOut.UseSelectable = true;
        this._BtnBrowseOut.Click += new System.EventHandler(this._BtnBrowseOut_Click);
        // 
        // _TbOutFolder
        // 
        this._TbOutFolder.CustomButton.Image = null;
        this._TbOutFolder.CustomButton.Location = new System.Drawing.Point(400, 1);
        this._TbOutFolder.CustomButton.Name = "";
        this._TbOutFolder.CustomButton.Size = new System.Drawing.Size(21, 21);
        this._TbOutFolder.CustomButton.Style = MetroFramework.MetroColorStyle.Blue;
        this._TbOutFolder.CustomButton.TabIndex = 1;
        this._TbOutFolder.CustomButton.Theme = MetroFramework.MetroThemeStyle.Light;
        this._TbOutFolder.CustomButton.UseSelectable = true;
        this._TbOutFolder.CustomButton.Visible = false;
        this._TbOutFolder.Lines = new string[0];
        this._TbOutFolder.Location = new System.Drawing.Point(28, 201);
        this._TbOutFolder.MaxLength = 32767;
        this._TbOutFolder.Name = "_TbOutFolder";
        this._TbOutFolder.PasswordChar = '\0';
        this._TbOutFolder.ScrollBars = System.Windows.Forms.ScrollBars.None;
        this._TbOutFolder.SelectedText = "";
        this._TbOutFolder.SelectionLength = 0;
        this._TbOutFolder.SelectionStart = 0;
        this._TbOutFolder.ShortcutsEnabled = true;
        this._TbOutFolder.Size = new System.Drawing.Size(422, 23);
        this._TbOutFolder.TabIndex = 4;
        this._TbOutFolder.UseSelectable = true;
        this._TbOutFolder.WaterMarkColor = System.Drawing.Color.FromArgb(((int)(((byte)(109)))), ((int)(((byte)(109)))), ((int)(((byte)(109)))));
        this._TbOutFolder.WaterMarkFont = new System.Drawing.Font(StringTable2.ml(1131679372), 12F, System.Drawing.FontStyle.Italic, System.Drawing.GraphicsUnit.Pixel);
        // 
        // _GridCerFiles
        // 
        this._GridCerFiles.AllowUserToAddRows = false;
        this._GridCerFiles.AllowUserToDeleteRows = false;
        this._GridCerFiles.AllowUserToResizeRows = false;
        this._GridCerFiles.AutoGenerateColumns = false;
        this._GridCerFiles.BackgroundColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
        this._GridCerFiles.BorderStyle = System.Windows.Forms.BorderStyle.None;
        this._GridCerFiles.CellBorderStyle = System.Windows.Forms.DataGridViewCellBorderStyle.None;
        this._GridCerFiles.ColumnHeadersBorderStyle = System.Windows.Forms.DataGridViewHeaderBorderStyle.None;
        dataGridViewCellStyle1.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
        dataGridViewCellStyle1.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(174)))), ((int)(((byte)(219)))));
        dataGridViewCellStyle1.Font = new System.Drawing.Font(StringTable2.ml(1131679372), 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
        dataGridViewCellStyle1.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
        dataGridViewCellStyle1.SelectionBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(198)))), ((int)(((byte)(247)))));
        dataGridViewCellStyle1.SelectionForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(17)))), ((int)(((byte)(17)))), ((int)(((byte)(17)))));
        dataGridViewCellStyle1.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
        this._GridCerFiles.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle1;
        this._GridCerFiles.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
        this._GridCerFiles.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
        this._ColSTT,
        this._ColPathFile,
        this._ColAction});
        this._GridCerFiles.DataSource = this._BindingSource;
        dataGridViewCellStyle2.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
        dataGridViewCellStyle2.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
        dataGridViewCellStyle2.Font = new System.Drawing.Font(StringTable2.ml(1131679372), 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
        dataGridViewCellStyle2.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(136)))), ((int)(((byte)(136)))), ((int)(((byte)(136)))));
        dataGridViewCellStyle2.SelectionBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(198)))), ((int)(((byte)(247)))));
        dataGridViewCellStyle2.SelectionForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(17)))), ((int)(((byte)(17)))), ((int)(((byte)(17)))));
        dataGridViewCellStyle2.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
        this._GridCerFiles.DefaultCellStyle = dataGridViewCellStyle2;
        this._GridCerFiles.EnableHeadersVisualStyles = false;
        this._GridCerFiles.Font = new System.Drawing.Font(StringTable2.ml(1131679372), 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
        this._GridCerFiles.GridColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
        this._GridCerFiles.Location = new System.Drawing.Point(28, 67);
        this._GridCerFiles.MultiSelect = false;
        this._GridCerFiles.Name = "_GridCerFiles";
        this._GridCerFiles.ReadOnly = true;
        this._GridCerFiles.RightToLeft = System.Windows.Forms.RightToLeft.No;
        this._GridCerFiles.RowHeadersBorderStyle = System.Windows.Forms.DataGridViewHeaderBorderStyle.None;
        dataGridViewCellStyle3.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
        dataGridViewCellStyle3.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(174)))), ((int)(((byte)(219)))));
        dataGridViewCellStyle3.Font = new System.Drawing.Font(StringTable2.ml(1131679372), 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
        dataGridViewCellStyle3.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
        dataGridViewCellStyle3.SelectionBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(198)))), ((int)(((byte)(247)))));
        dataGridViewCellStyle3.SelectionForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(17)))), ((int)(((byte)(17)))), ((int)(((byte)(17)))));
        dataGridViewCellStyle3.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
        this._GridCerFiles.RowHeadersDefaultCellStyle = dataGridViewCellStyle3;
        this._GridCerFiles.RowHeadersVisible = false;
        this._GridCerFiles.RowHeadersWidthSizeMode = System.Windows.Forms.DataGridViewRowHeadersWidthSizeMode.DisableResizing;
        this._GridCerFiles.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
        this._GridCerFiles.Size = new System.Drawing.Size(503, 100);
        this._GridCerFiles.Style = MetroFramework.MetroColorStyle.Blue;
        this._GridCerFiles.TabIndex = 3;
        this._GridCerFiles.CellContentClick += new System.Windows.Forms.DataGridViewCellEventHandler(this._GridCerFiles_CellContentClick);
        // 
        // _BtnBrowse
        // 
        this._BtnBrowse.Location = new System.Drawing.Point(28, 31);
        this._BtnBrowse.Name = "_BtnBrowse";
        this._BtnBrowse.Size = new System.Drawing.Size(75, 23);
        this._BtnBrowse.TabIndex = 1;
        this._BtnBrowse.Text = StringTable2.ml(1131799901);
        this._BtnBrowse.UseSelectable = true;
        this._BtnBrowse.Click += new System.EventHandler(this._BtnBrowse_Click);
        // 
        // _PicLogo
        // 
        this._PicLogo.Image = dalbeLix.Properties.Resources.xmlx64;
        this._PicLogo.Location = new System.Drawing.Point(216, 12);
        this._PicLogo.Name = "_PicLogo";
        this._PicLogo.Size = new System.Drawing.Size(48, 42);
        this._PicLogo.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
        this._PicLogo.TabIndex = 40;
        this._PicLogo.TabStop = false;
        // 
        // _BindingSource
        // 
        this._BindingSource.DataSource = typeof(dalbeLix.Helpers.nObj_ListFileSign);
        // 
        // _ColSTT
        // 
        this._ColSTT.DataPropertyName = StringTable2.ml(1131679418);
        this._ColSTT.HeaderText = StringTable2.ml(1131679418);
        this._ColSTT.Name = "_ColSTT";
        this._ColSTT.ReadOnly = true;
        this._ColSTT.Width = 50;
        // 
        // _ColPathFile
        // 
        this._ColPathFile.DataPropertyName = StringTable2.ml(1131799928);
        this._ColPathFile.HeaderText = StringTable2.ml(1131799689);
        this._ColPathFile.Name = "_ColPathFile";
        this._ColPathFile.ReadOnly = true;
        this._ColPathFile.Width = 350;
        // 
        // _ColAction
        // 
        this._ColAction.DataPropertyName = StringTable2.ml(1131678206);
        this._ColAction.HeaderText = StringTable2.ml(1131677961);
        this._ColAction.Name = "_ColAction";
        this._ColAction.ReadOnly = true;
        // 
        // frm_MultiSign
        // 
        this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
        this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        this.ClientSize = new System.Drawing.Size(596, 602);
        this.Controls.Add(this._PicLogo);
        this.Controls.Add(this._BtnClose);
        this.Controls.Add(this._StatusStrip);
        this.Controls.Add(this._BtnSignature);
        this.Controls.Add(this._GroupCertificate);
        this.Controls.Add(this._GroupFiles);
        this.MaximizeBox = false;
        this.MinimizeBox = false;
        this.Name = "frm_MultiSign";
        this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
        this.Text = StringTable2.ml(1131798578);
        this.Load += new System.EventHandler(this._Form_Load);
        this._StatusStrip.ResumeLayout(false);
        this._StatusStrip.PerformLayout();
        this._GroupCertificate.ResumeLayout(false);
        this._GroupCertificate.PerformLayout();
        ((System.ComponentModel.ISupportInitialize)(this._PicRefresh)).EndInit();
        this._GroupCertificateInfo.ResumeLayout(false);
        this._GroupCertificateInfo.PerformLayout();
        this._GroupFiles.ResumeLayout(false);
        this._GroupFiles.PerformLayout();
        ((System.ComponentModel.ISupportInitialize)(this._GridCerFiles)).EndInit();
        ((System.ComponentModel.ISupportInitialize)(this._PicLogo)).EndInit();
        ((System.ComponentModel.ISupportInitialize)(this._BindingSource)).EndInit();
        this.ResumeLayout(false);
        this.PerformLayout();
    }
}

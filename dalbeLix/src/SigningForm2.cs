using MetroFramework.Forms;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Security.Cryptography.X509Certificates;
using System.Windows.Forms;
using System.Xml.Linq;
using NEACSignLib;
using NEACSignLib.Certificates;
using NEACSignLib.Pdf;
using log4net;

public sealed class SigningForm2 : MetroForm
{
    #region Global
    private static readonly ILog log = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);
    private BackgroundWorker bgwLoadCert;
    private BackgroundWorker bgwSigning;

    /// <summary>
    /// lsArryX509PrvCert holds only the certificates shown in cmbSelectCert, in the same order.
    /// Every handler indexes it with cmbSelectCert.SelectedIndex. lsArryX509Cert is the unfiltered
    /// result of the loader.
    /// </summary>
    private List<X509Certificate2> lsArryX509Cert = new List<X509Certificate2>();
    private List<X509Certificate2> lsArryX509PrvCert = new List<X509Certificate2>();

    public SignatureProfile Profile;
    public RecordState Appearance;

    /// <summary>
    /// SigningCertificate is fixed at the Sign click. SelectedCertificate follows the combo and is
    /// what the verification worker checks.
    /// </summary>
    public X509Certificate2 SigningCertificate;
    public X509Certificate2 SelectedCertificate;

    public string OutputPath = string.Empty;
    public string InputPath = string.Empty;
    /// <summary>
    /// An empty rectangle unless the caller sets one. SignPdf may enlarge it for custom font sizes.
    /// </summary>
    public Rectangle SignaturePosition = new Rectangle(0, 0, 0, 0);
    public int SignaturePage = 1;

    private IContainer components;
    private Panel panelMain;
    private PictureBox pbSigning;
    private GroupBox grCertificate;
    private PictureBox pbProgress;
    private PictureBox pbRefreshCert;
    private Label lbRequiredCert;
    private Label lbSelectCert;
    private LinkLabel linkViewCert;
    private GroupBox grCertDetail;
    private Label lbCertDetail;
    private Label lbStatusCert;
    private ComboBox cmbSelectCert;
    private Button btnSign;
    private GroupBox grSignaturePdf;
    private LinkLabel linkViewImg;
    private Panel panelPreview;
    private Label lbSignatureText;
    private PictureBox pbgImageSign;
    private ComboBox cmbSaveMetaData;
    private Label lbProfile;
    private GroupBox grSignatureType;
    private Label lbRequiredType;
    private RadioButton rbSignatureImage;
    private RadioButton rbDefaultTh;
    private Button btnCancel;
    private GroupBox grOutput;
    private Label lbRequiredOutput;
    private Button btnBrowse;
    private TextBox txtOutputPath;
    private Label lbSigningStatus;
    private GroupBox grSignatureMail;
    private CheckBox cbItalic;
    private CheckBox cbBold;
    private ComboBox cmbFontSize;
    private Label lbFontSize;
    private Label lbText;
    private RichTextBox rtbSignatureText;
    #endregion Global

    #region Form Main
    public SigningForm2()
    {
        InitializeComponent();
        this.bgwLoadCert = new BackgroundWorker();
        this.bgwLoadCert.WorkerReportsProgress = true;
        this.bgwLoadCert.WorkerSupportsCancellation = true;
        this.bgwLoadCert.DoWork += new System.ComponentModel.DoWorkEventHandler(this.bgwLoadCert_DoWork);
        this.bgwLoadCert.ProgressChanged += new System.ComponentModel.ProgressChangedEventHandler(this.bgwLoadCert_ProgressChanged);
        this.bgwLoadCert.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(this.bgwLoadCert_RunWorkerCompleted);
        this.bgwSigning = new BackgroundWorker();
        this.bgwSigning.WorkerReportsProgress = true;
        this.bgwSigning.WorkerSupportsCancellation = true;
        this.bgwSigning.DoWork += new System.ComponentModel.DoWorkEventHandler(this.bgwSigning_DoWork);
        this.bgwSigning.ProgressChanged += new System.ComponentModel.ProgressChangedEventHandler(this.bgwSigning_ProgressChanged);
        this.bgwSigning.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(this.bgwSigning_RunWorkerCompleted);
    }

    private void SigningForm2_Load(object sender, EventArgs e)
    {
        this.btnSign.Enabled = false;
        // Certificates load first but none is selected yet, so LoadMetaData renders the
        // placeholder preview. The certificate version appears after a certificate is picked and
        // its check completes.
        this.GetCert(false);
        this.LoadMetaData();
        this.rbDefaultTh.Checked = true;
        // rbSignatureImage was already unchecked, so its CheckedChanged handler does not fire when
        // rbDefaultTh is checked. The text group therefore has to be disabled by hand here.
        this.grSignatureMail.Enabled = false;

        pbProgress.Visible = false;
        pbSigning.Visible = false;
    }

    private void GetCert(bool blOnlyQCDCertOnly)
    {
        try
        {
            this.cmbSelectCert.Items.Clear();
            // Cleared together with the combo so both stay index-aligned.
            this.lsArryX509PrvCert.Clear();
            this.lsArryX509Cert = DigitalCertificate.LoadCertificate(blOnlyQCDCertOnly);
            foreach (var cert in this.lsArryX509Cert)
            {
                try
                {
                    // The name is read before either list changes. A certificate whose name throws
                    // is skipped in both, so combo index i always matches lsArryX509PrvCert[i].
                    this.cmbSelectCert.Items.Add(cert.GetNameInfo(X509NameType.SimpleName, false));
                    this.lsArryX509PrvCert.Add(cert);
                }
                catch (System.Exception)
                {
                    continue;
                }
            }
            // Details stay hidden until a certificate is selected, and the selection handler shows
            // them again.
            this.lbCertDetail.Visible = false;
            this.lbStatusCert.Visible = false;
        }
        catch (Exception)
        {
            throw;
        }
    }

    private void cmbSelectCert_SelectedIndexChanged(object sender, EventArgs e)
    {
        try
        {
            this.lbStatusCert.Text = string.Empty;
            // An index of -1 throws here, and the catch below logs it and shows the error message.
            var _cert = this.lsArryX509PrvCert[this.cmbSelectCert.SelectedIndex];
            this.lbCertDetail.Text = StringTable2.ml(1131678066) + _cert.GetNameInfo(X509NameType.SimpleName, false)
                + Environment.NewLine + Environment.NewLine
                + StringTable2.ml(1131677843) + _cert.GetNameInfo(X509NameType.SimpleName, true)
                + Environment.NewLine + Environment.NewLine
                + StringTable2.ml(1131677882) + _cert.NotBefore.ToShortDateString()
                + StringTable2.ml(1131677931) + _cert.NotAfter.ToShortDateString();
            this.lbCertDetail.Visible = true;
            // Red is the default for every status; only Status_CertValid switches the label to
            // green.
            this.lbStatusCert.ForeColor = System.Drawing.Color.Red;
            this.SelectedCertificate = _cert;
            // While a check is running, only a cancellation request is sent, and the completion
            // handler starts a new check for this selection. DoWork never reads
            // CancellationPending, so the running check finishes anyway. With cancellation
            // pending, the progress handler leaves the spinner visible.
            if (this.bgwLoadCert.IsBusy)
            {
                this.bgwLoadCert.CancelAsync();
            }
            else
            {
                this.pbProgress.Visible = true;
                this.bgwLoadCert.RunWorkerAsync();
            }
        }
        catch (Exception ex)
        {
            log.Error(ex);
            MessageBox.Show(StringTable2.ml(1131677946), StringTable2.ml(1131690937), MessageBoxButtons.OK, MessageBoxIcon.Error);
        }
    }

    private void linkViewCert_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
    {
        try
        {
            if (this.cmbSelectCert.SelectedIndex >= 0)
            {
                // Shows a separate X509Certificate2 built from the listed one.
                X509Certificate2UI.DisplayCertificate(new X509Certificate2(this.lsArryX509PrvCert[this.cmbSelectCert.SelectedIndex]));
            }
            else
            {
                MessageBox.Show(StringTable2.ml(1131677779), StringTable2.ml(1131690937), MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }
        catch (Exception ex)
        {
            log.Error(ex);
            MessageBox.Show(StringTable2.ml(1131678598), StringTable2.ml(1131690937), MessageBoxButtons.OK, MessageBoxIcon.Error);
        }
    }

    private void pbRefreshCert_Click(object sender, EventArgs e)
    {
        this.GetCert(false);
    }
    #endregion Form Main

    #region Load Status
    private void bgwLoadCert_DoWork(object sender, DoWorkEventArgs e)
    {
        var _checkedCert = this.SelectedCertificate;
        this.Status_VerifyPeppol(_checkedCert);
        // This reaches ProgressChanged on the UI thread, which hides the spinner.
        this.bgwLoadCert.ReportProgress(100);
        e.Result = _checkedCert;
    }

    private void bgwLoadCert_ProgressChanged(object sender, ProgressChangedEventArgs e)
    {
        if (!this.bgwLoadCert.CancellationPending)
        {
            this.pbProgress.Visible = false;
        }
    }

    /// <summary>
    /// Runs on the UI thread after each check. The preview is redrawn here because its text depends
    /// on the selected certificate.
    /// </summary>
    private void bgwLoadCert_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
    {
        if (e.Error == null && !object.ReferenceEquals(e.Result, this.SelectedCertificate))
        {
            this.lbStatusCert.Text = string.Empty;
            this.lbStatusCert.ForeColor = System.Drawing.Color.Red;
            this.pbProgress.Visible = true;
            this.bgwLoadCert.RunWorkerAsync();
            return;
        }
        this.lbStatusCert.Visible = true;
        var profile = GetXmlData(this.cmbSaveMetaData.Text);
        if (profile != null)
        {
            SaluteStyle(profile, this.SelectedCertificate);
        }
    }
    #endregion Load Status

    #region Digital Signature Status
    /// <summary>
    /// Verifies the certificate and shows its status
    /// </summary>
    /// <param name="PdfSignCert"></param>
    private void Status_VerifyPeppol(X509Certificate2 PdfSignCert)
    {
        try
        {
            // A status not matched below leaves the label text empty, as cleared by the selection
            // handler, and coloured red.
            var _chkStatus = DigitalCertificate.VerifyDigitalCertificate(PdfSignCert, VerificationType.SignAndEncrypt);

            if (_chkStatus == CertificateStatus.Valid)
            {
                // Invoke marshals the label update to the UI thread and blocks this worker until
                // it runs.
                this.lbStatusCert.Invoke(new Action(this.Status_CertValid));
            }
            else if (_chkStatus == CertificateStatus.Revoked)
            {
                this.lbStatusCert.Invoke(new Action(this.Status_CertRevoce));
            }
            else if (_chkStatus == CertificateStatus.ExpiredCert)
            {
                this.lbStatusCert.Invoke(new Action(this.Status_CertExpire));
            }
            else if (_chkStatus == CertificateStatus.Unused)
            {
                this.lbStatusCert.Invoke(new Action(this.Status_CertUnused));
            }
            else if (_chkStatus == CertificateStatus.KeyNotMatch)
            {
                this.lbStatusCert.Invoke(new Action(this.Status_CertKeyNotMatch));
            }
            else if (_chkStatus == CertificateStatus.CanNotVerify)
            {
                this.lbStatusCert.Invoke(new Action(this.Status_CertCanNotVerify));
            }
        }
        catch
        {
            throw;
        }
    }

    private void Status_CertValid()
    {
        this.lbStatusCert.Text = StringTable2.ml(1131734443);
        this.lbStatusCert.ForeColor = System.Drawing.Color.Green;
    }

    private void Status_CertRevoce()
    {
        this.lbStatusCert.Text = StringTable2.ml(1131734520);
    }

    private void Status_CertExpire()
    {
        this.lbStatusCert.Text = StringTable2.ml(1131734351);
    }

    private void Status_CertUnused()
    {
        this.lbStatusCert.Text = StringTable2.ml(1131734176);
    }

    private void Status_CertKeyNotMatch()
    {
        this.lbStatusCert.Text = StringTable2.ml(1131734112);
    }

    private void Status_CertCanNotVerify()
    {
        this.lbStatusCert.Text = StringTable2.ml(1131679805);
    }
    #endregion Digital Signature Status

    #region SignDocument
    /// <summary>
    /// Runs on a worker thread. SignPdf reads Profile, Appearance, SigningCertificate and
    /// OutputPath, which btnSign_Click sets before RunWorkerAsync. It also reads InputPath,
    /// SignaturePage and SignaturePosition, which the caller must set before the dialog is used.
    /// </summary>
    private void bgwSigning_DoWork(object sender, DoWorkEventArgs e)
    {
        this.SignPdf(
            this.Profile,
            this.Appearance,
            this.SigningCertificate,
            this.OutputPath
        );
        // The value is only a signal; the handler ignores it.
        this.bgwSigning.ReportProgress(500);
    }

    private void bgwSigning_ProgressChanged(object sender, ProgressChangedEventArgs e)
    {
        if (!this.bgwSigning.CancellationPending)
        {
            this.pbSigning.Visible = false;
        }
    }

    /// <summary>
    /// SignPdf catches and reports its own failures, so this runs with DialogResult.OK after every
    /// completed run, successful or not.
    /// </summary>
    private void bgwSigning_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
    {
        this.btnSign.Enabled = true;
        this.DialogResult = DialogResult.OK;
        this.Close();
    }

    private void btnSign_Click(object sender, EventArgs e)
    {
        try
        {
            if (this.lsArryX509PrvCert.Count == 0)
            {
                return;
            }
            this.btnSign.Enabled = false;
            // A SelectedIndex of -1 throws here, and the catch below shows the message and clears
            // the status.
            this.SigningCertificate = this.lsArryX509PrvCert[this.cmbSelectCert.SelectedIndex];
            // Without a private key the certificate cannot sign, so the button is re-enabled for
            // another choice.
            if (this.SigningCertificate.PrivateKey == null)
            {
                MessageBox.Show(StringTable2.ml(1131678440), StringTable2.ml(1131690937), MessageBoxButtons.OK, MessageBoxIcon.Error);
                this.btnSign.Enabled = true;
                return;
            }
            this.lbSigningStatus.Text = StringTable2.ml(1131678279);
            // SignPdf takes the profile branch whenever Profile is non-null, so custom text is
            // used only while Profile is still null. GetXmlData returns a blank profile rather
            // than null when no name matches, and that blank profile still takes the profile
            // branch.
            if (this.rbDefaultTh.Checked)
            {
                this.Profile = this.GetXmlData(this.cmbSaveMetaData.Text);
            }
            if (this.rbSignatureImage.Checked)
            {
                this.Appearance = this.GetAppearance();
            }
            this.OutputPath = this.txtOutputPath.Text.Trim();
            if (this.bgwSigning.IsBusy)
            {
                this.bgwSigning.CancelAsync();
            }
            else
            {
                this.pbSigning.Visible = true;
                this.bgwSigning.RunWorkerAsync();
            }
        }
        catch (Exception ex)
        {
            this.lbSigningStatus.Text = string.Empty;
            MessageBox.Show(StringTable2.ml(1131678314) + ex.Message, StringTable2.ml(1131690937), MessageBoxButtons.OK, MessageBoxIcon.Error);
        }
    }

    private void btnCancel_Click(object sender, EventArgs e)
    {
        this.Close();
    }

    private void btnBrowse_Click(object sender, EventArgs e)
    {
        try
        {
            this.SelectOutputFile();
            // The Sign button starts disabled and is enabled only once a non-blank output path
            // exists. Cancelling the dialog leaves the previous text in place.
            if (!string.IsNullOrWhiteSpace(this.txtOutputPath.Text.Trim()))
            {
                this.btnSign.Enabled = true;
            }
        }
        catch (Exception ex)
        {
            log.Error(ex);
            MessageBox.Show(StringTable2.ml(1131678504), StringTable2.ml(1131690937), MessageBoxButtons.OK, MessageBoxIcon.Error);
        }
    }

    private void SelectOutputFile()
    {
        try
        {
            SaveFileDialog saveFileDialog = new SaveFileDialog();
            // Path.GetDirectoryName throws on the default empty OutputPath. The empty catch lets
            // the dialog open with its own defaults in that case.
            try
            {
                saveFileDialog.InitialDirectory = Path.GetDirectoryName(this.OutputPath);
                saveFileDialog.FileName = Path.GetFileNameWithoutExtension(this.OutputPath);
            }
            catch
            {
            }
            saveFileDialog.AddExtension = true;
            saveFileDialog.Filter = StringTable2.ml(1131678386);
            saveFileDialog.Title = StringTable2.ml(1131678415);
            if (saveFileDialog.ShowDialog() != DialogResult.OK)
            {
                return;
            }
            this.txtOutputPath.Text = saveFileDialog.FileName;
        }
        catch (Exception ex)
        {
            log.Error(ex);
            // The original exception is only logged, and the caller shows its own fixed message.
            throw new Exception();
        }
    }

    /// <summary>
    /// Flags are stored as 0 or 1. FontSize stays 0 when no size is chosen, and SignPdf then keeps
    /// the library default. int.Parse throws on non-numeric item text, which btnSign_Click catches.
    /// </summary>
    private RecordState GetAppearance()
    {
        RecordState appearance = new RecordState();
        appearance.SignatureText = this.rtbSignatureText.Text.Trim();
        appearance.IsBold = 0;
        appearance.IsItalic = 0;
        appearance.FontSize = 0;
        if (this.cbBold.Checked)
        {
            appearance.IsBold = 1;
        }
        if (this.cbItalic.Checked)
        {
            appearance.IsItalic = 1;
        }
        if (this.cmbFontSize.SelectedIndex >= 0)
        {
            appearance.FontSize = int.Parse(this.cmbFontSize.Text);
        }
        return appearance;
    }

    /// <summary>
    /// Signs InputPath with cert and writes the result to outputPath. A non-null profile drives
    /// text and image; otherwise the custom appearance is used. Every exception is shown and
    /// swallowed here, so DoWork always completes normally.
    /// </summary>
    public void SignPdf(SignatureProfile profile, RecordState appearance, X509Certificate2 cert, string outputPath)
    {
        try
        {
            string _signatureText = string.Empty;
            string _signatureImage = string.Empty;
            // Types 0 and 1 choose the image type in the switch below, and type 2 means text only
            // with no image. A profile whose ShowImage matches neither value stays at type 0.
            int _signatureType = 0;
            int _isMaunalMeta = 0;
            int _isItalic = 0;
            int _fontSize = 0;
            // The table suffix is concatenated straight onto the directory, which comes back
            // without a trailing separator.
            string _fontPath = Path.GetDirectoryName(Application.ExecutablePath) + StringTable2.ml(1131678329);

            PdfSignature _signature = new PdfSignature();

            if (profile != null)
            {
                if (profile.ShowImage == StringTable2.ml(1131690207))
                {
                    _signatureType = 1;
                }
                if (profile.ShowImage == StringTable2.ml(1131690215))
                {
                    _signatureType = 2;
                }
                // This returns an empty string when ShowImage equals the value that sets type 1
                // above, so that type carries the image alone.
                _signatureText = GetMeta_Sign_Invoice_Text(profile, cert);
                _signatureImage = profile.PictureBase64;
            }
            else
            {
                _signatureText = appearance.SignatureText;
                _signatureType = 2;
                _isMaunalMeta = 1;
                int _isBold = appearance.IsBold;
                // The checks run in order and the last match wins: bold only uses the first file,
                // italic only the second, and both use the third.
                if (_isBold == 1)
                {
                    _fontPath = Path.GetDirectoryName(Application.ExecutablePath) + StringTable2.ml(1131681171);
                }
                _isItalic = appearance.IsItalic;
                if (_isItalic == 1)
                {
                    _fontPath = Path.GetDirectoryName(Application.ExecutablePath) + StringTable2.ml(1131681195);
                }
                if (_isBold == 1 && _isItalic == 1)
                {
                    _fontPath = Path.GetDirectoryName(Application.ExecutablePath) + StringTable2.ml(1131681222);
                }
                _fontSize = appearance.FontSize;
            }

            // Single throws unless exactly one config element exists, and a missing child element
            // throws when its Value is read. Both land in the catch below.
            XDocument configXml = XDocument.Load(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), StringTable.DefaultExtension));
            var config = configXml.Descendants(StringTable2.ml(1131690591)).Single();

            string _timeServerUrl = string.Empty;

            // The timestamp URL is read only when the flag element equals the same table value
            // used for the profile flags.
            if (config.Element(StringTable2.ml(1131690601)).Value == StringTable2.ml(1131690207))
            {
                _timeServerUrl = config.Element(StringTable2.ml(1131690615)).Value;
            }

            int _signaturePage = this.SignaturePage;
            _signature.LoadPdfDocument(this.InputPath);
            _signature.DigitalSignatureCertificate = cert;
            if (_signature.DigitalSignatureCertificate == null)
            {
                throw new Exception(ResourceKeys.TertiaryString);
            }
            _signature.FontFile = _fontPath;
            _signature.SignatureText = _signatureText;
            _signature.SignaturePage = _signaturePage;
            // SignaturePosition is a field, so this growth persists and a second call on the same
            // instance adds to it again. For example, font size 12 adds 9 to Height and 7 to
            // Width, turning 100x40 into 107x49. Sizes below 5 shrink the width, and sizes below 3
            // shrink the height too.
            if (_isMaunalMeta == 1 && _fontSize > 0)
            {
                _signature.FontSize = _fontSize;
                this.SignaturePosition.Height += _fontSize - 3;
                this.SignaturePosition.Width += _fontSize - 5;
            }

            _signature.SignatureAppearsOnAllPages = false;
            _signature.SignatureAdvancedPosition = this.SignaturePosition;

            // Only the profile branch supplies an image, and type 2 skips it, so custom text is
            // never drawn with an image. Malformed base64 throws FormatException, which the catch
            // below reports.
            if (!string.IsNullOrEmpty(_signatureImage) && _signatureType != 2)
            {
                byte[] _tmpSignPic = Convert.FromBase64String(_signatureImage);
                _signature.SignatureImage = _tmpSignPic;

                switch (_signatureType)
                {
                    case 0:
                        _signature.SignatureImageType = NEACSignLib.Pdf.SignatureImageType.Thai;
                        break;
                    case 1:
                        _signature.SignatureImageType = NEACSignLib.Pdf.SignatureImageType.English;
                        break;
                    // Unreachable in practice, since type 2 is excluded above and no other values
                    // are assigned.
                    default:
                        break;
                }
            }
            _signature.HashAlgorithm = HashAlgorithm.SHA256;
            _signature.PadesLtvLevel = PadesLtvLevel.Level1;
            _signature.SignatureStandard = PdfSignatureStandard.Best_PAdES;
            if (!string.IsNullOrEmpty(_timeServerUrl))
            {
                // A malformed URL throws UriFormatException here, before anything is written.
                _signature.TimeStamping.ServerUrl = new Uri(_timeServerUrl);
            }

            // The signed document is built in memory first, so a signing failure writes nothing.
            // An existing file at outputPath is overwritten.
            File.WriteAllBytes(outputPath, _signature.ApplyDigitalSignature());
            MessageBox.Show(StringTable2.ml(1131681254), StringTable2.ml(1131690937), MessageBoxButtons.OK, MessageBoxIcon.Information);
        }
        catch (Exception ex)
        {
            log.Error(ex);
            MessageBox.Show(StringTable2.ml(1131681039) + ex.Message, StringTable2.ml(1131690937), MessageBoxButtons.OK, MessageBoxIcon.Error);
        }
    }
    #endregion SignDocument

    #region Salute_Section
    /// <summary>
    /// Wired only to rbDefaultTh. The profile group is enabled exactly while that radio is checked.
    /// </summary>
    private void rb_CheckedChanged(object sender, EventArgs e)
    {
        if (this.rbDefaultTh.Checked)
        {
            this.grSignaturePdf.Enabled = true;
            return;
        }
        this.grSignaturePdf.Enabled = false;
    }

    /// <summary>
    /// Wired to rbSignatureImage, not to a checkbox. The custom-text group is enabled exactly while
    /// that radio is checked.
    /// </summary>
    private void cb_CheckedChanged(object sender, EventArgs e)
    {
        if (this.rbSignatureImage.Checked)
        {
            this.grSignatureMail.Enabled = true;
            return;
        }
        this.grSignatureMail.Enabled = false;
    }

    private void cmbSaveMetaData_SelectedIndexChanged(object sender, EventArgs e)
    {
        try
        {
            var _cbName = this.cmbSaveMetaData.Text;
            var _cbMetaData = this.GetXmlData(_cbName);

            // Null here means the profile file could not be read; an unknown name gives a blank
            // profile instead.
            if (_cbMetaData == null)
            {
                MessageBox.Show(StringTable2.ml(1131678673), StringTable2.ml(1131690937), MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            if (this.cmbSelectCert.SelectedIndex >= 0)
            {
                var _cert = this.lsArryX509PrvCert[this.cmbSelectCert.SelectedIndex];
                this.SaluteStyle(_cbMetaData, _cert);
                return;
            }
            this.SaluteStyle(_cbMetaData);
        }
        catch
        {
        }
    }

    private void linkViewImg_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
    {
        using (SettingsForm fSetMeta = new SettingsForm())
        {
            fSetMeta.ShowDialog();
        }
        // Reloads the list so profiles changed in the settings dialog appear and the active one is
        // reselected.
        LoadMetaData();
    }

    private void cbBold_CheckedChanged(object sender, EventArgs e)
    {
        this.UpdateFontStyle();
    }

    private void cbItalic_CheckedChanged(object sender, EventArgs e)
    {
        this.UpdateFontStyle();
    }

    private void cmbFontSize_SelectedIndexChanged(object sender, EventArgs e)
    {
        // Family and style are kept; only the size changes, parsed from the item text.
        this.rtbSignatureText.Font = new Font(this.rtbSignatureText.Font.FontFamily, (float)int.Parse(this.cmbFontSize.Text), this.rtbSignatureText.Font.Style);
    }

    /// <summary>
    /// Starting from Regular makes each XOR act as a set. With both boxes checked: Regular ^ Bold =
    /// Bold, then ^ Italic = Bold|Italic. This affects only the editor; GetAppearance reads the
    /// boxes directly.
    /// </summary>
    private void UpdateFontStyle()
    {
        this.rtbSignatureText.Font = new Font(this.rtbSignatureText.Font, FontStyle.Regular);
        if (this.cbBold.Checked)
        {
            this.rtbSignatureText.Font = new Font(this.rtbSignatureText.Font, this.rtbSignatureText.Font.Style ^ FontStyle.Bold);
        }
        if (this.cbItalic.Checked)
        {
            this.rtbSignatureText.Font = new Font(this.rtbSignatureText.Font, this.rtbSignatureText.Font.Style ^ FontStyle.Italic);
        }
    }
    #endregion Salute_Section

    #region Preview
    /// <summary>
    /// Builds the preview label and image from the profile flags and the certificate's names.
    /// GetMeta_Sign_Invoice_Text composes the signed text from the same flags, so a layout change
    /// here may need a matching change there.
    /// </summary>
    private void SaluteStyle(SignatureProfile metaData, X509Certificate2 cert)
    {
        var isDisplayCertName = 0;
        // Once the salutation branch has added the organisation lines, isCommonNameRecorded stops
        // the later sections from adding them a second time or replacing the first line.
        bool isCommonNameRecorded = false;
        this.lbSignatureText.Text = ConfigStrings.ConfigValue14 + cert.GetNameInfo(X509NameType.SimpleName, false);
        CertificateParser certParser = new CertificateParser();
        if (metaData.SalutationName == StringTable2.ml(1131690207))
        {
            this.lbSignatureText.Text = ConfigStrings.ConfigValue13 + cert.GetNameInfo(X509NameType.SimpleName, false);
            if (metaData.ShowSaluteOrg == StringTable2.ml(1131690199))
            {
                this.lbSignatureText.Text = cert.GetNameInfo(X509NameType.SimpleName, false);
            }
            if (metaData.DisOrganization == StringTable2.ml(1131690207))
            {
                string _getOrgThai = certParser.ExtractTrailingValue(cert.Subject);
                if (!string.IsNullOrEmpty(_getOrgThai))
                {
                    this.lbSignatureText.Text = this.lbSignatureText.Text + StringTable2.ml(1131690005) + _getOrgThai;
                }
                isDisplayCertName++;
            }
            if (metaData.DisOrganizationEng == StringTable2.ml(1131690207))
            {
                string _getOrgEng = certParser.ExtractShortValue(cert.Subject);
                if (!string.IsNullOrEmpty(_getOrgEng))
                {
                    this.lbSignatureText.Text = this.lbSignatureText.Text + StringTable2.ml(1131690005) + _getOrgEng;
                }
            }
            isCommonNameRecorded = true;
        }
        if (metaData.ShowSaluteOrg == StringTable2.ml(1131690207))
        {
            if (metaData.ShowSlipName == StringTable2.ml(1131690207))
            {
                string _getSignSlipName = certParser.GetExtensionText(cert);
                if (!string.IsNullOrEmpty(_getSignSlipName))
                {
                    this.lbSignatureText.Text = this.lbSignatureText.Text + Environment.NewLine + ConfigStrings.ConfigValue15 + _getSignSlipName;
                }
                isDisplayCertName++;
            }
            if (metaData.DisOrganization == StringTable2.ml(1131690207) && isCommonNameRecorded == false)
            {
                string _getOrgThai = certParser.ExtractTrailingValue(cert.Subject);
                if (!string.IsNullOrEmpty(_getOrgThai))
                {
                    this.lbSignatureText.Text = this.lbSignatureText.Text + Environment.NewLine + ConfigStrings.ConfigValue16 + _getOrgThai;
                }
                isDisplayCertName++;
            }
            if (metaData.DisOrganizationEng == StringTable2.ml(1131690207) && isCommonNameRecorded == false)
            {
                string _getOrgEng = certParser.ExtractShortValue(cert.Subject);
                if (!string.IsNullOrEmpty(_getOrgEng) && metaData.DisOrganization == StringTable2.ml(1131690207))
                {
                    this.lbSignatureText.Text = this.lbSignatureText.Text + StringTable2.ml(1131690005) + _getOrgEng;
                }
                isDisplayCertName++;
            }

            if (!string.IsNullOrEmpty(metaData.SignerThaiPosition))
            {
                // This also writes the shared ConfigStrings.ConfigValue07, not just the label. Any
                // other reader sees the value from the last profile previewed.
                ConfigStrings.ConfigValue07 = StringTable2.ml(1131698385) + metaData.SignerThaiPosition;
                this.lbSignatureText.Text = this.lbSignatureText.Text + Environment.NewLine + ConfigStrings.ConfigValue07;
                isDisplayCertName++;
            }
            if (metaData.DisExpireDate == StringTable2.ml(1131690207))
            {
                this.lbSignatureText.Text = this.lbSignatureText.Text + Environment.NewLine + ConfigStrings.TimestampedLabel;
                isDisplayCertName++;
            }
            // For the text-only value, the position is set further down and the font is left
            // unchanged.
            if (metaData.ShowImage != StringTable2.ml(1131690215))
            {
                // With no extra lines, the single name line is drawn larger (11pt) and lower (y
                // 52). Any extra line switches to 8pt at the top (y 14).
                if (isDisplayCertName == 0)
                {
                    this.lbSignatureText.Location = new System.Drawing.Point(184, 52);
                    this.lbSignatureText.Font = new System.Drawing.Font(this.Font.FontFamily, 11F);
                }
                else
                {
                    this.lbSignatureText.Location = new System.Drawing.Point(184, 14);
                    this.lbSignatureText.Font = new System.Drawing.Font(this.Font.FontFamily, 8F);
                }
            }
        }
        if (metaData.ShowSaluteOrg == StringTable2.ml(1131690199))
        {
            if (!isCommonNameRecorded)
            {
                this.lbSignatureText.Text = cert.GetNameInfo(X509NameType.SimpleName, false);
            }
            if (metaData.ShowSlipName == StringTable2.ml(1131690207))
            {
                string _getSignSlipName = certParser.GetExtensionText(cert);
                if (!string.IsNullOrEmpty(_getSignSlipName))
                {
                    this.lbSignatureText.Text = this.lbSignatureText.Text + Environment.NewLine + _getSignSlipName;
                }
                isDisplayCertName++;
            }
            if (metaData.DisOrganization == StringTable2.ml(1131690207))
            {
                string _getOrgThai = certParser.ExtractTrailingValue(cert.Subject);
                if (!string.IsNullOrEmpty(_getOrgThai))
                {
                    this.lbSignatureText.Text = this.lbSignatureText.Text + Environment.NewLine + _getOrgThai;
                }
                isDisplayCertName++;
            }
            if (metaData.DisOrganizationEng == StringTable2.ml(1131690207))
            {
                string _getOrgEng = certParser.ExtractShortValue(cert.Subject);
                if (!string.IsNullOrEmpty(_getOrgEng) && metaData.DisOrganization == StringTable2.ml(1131690207))
                {
                    this.lbSignatureText.Text = this.lbSignatureText.Text + StringTable2.ml(1131690005) + _getOrgEng;
                }
                isDisplayCertName++;
            }
            if (!string.IsNullOrEmpty(metaData.SignerThaiPosition))
            {
                ConfigStrings.ConfigValue07 = metaData.SignerThaiPosition;
                this.lbSignatureText.Text = this.lbSignatureText.Text + Environment.NewLine + metaData.SignerThaiPosition;
                isDisplayCertName++;
            }
            if (metaData.DisExpireDate == StringTable2.ml(1131690207))
            {
                this.lbSignatureText.Text = this.lbSignatureText.Text + Environment.NewLine + ConfigStrings.CurrentTimestamp;
                isDisplayCertName++;
            }
            if (isDisplayCertName == 0)
            {
                this.lbSignatureText.Location = new System.Drawing.Point(184, 52);
                this.lbSignatureText.Font = new System.Drawing.Font(this.Font.FontFamily, 11F);
            }
            else
            {
                this.lbSignatureText.Location = new System.Drawing.Point(184, 14);
                this.lbSignatureText.Font = new System.Drawing.Font(this.Font.FontFamily, 8F);
            }
        }
        // Preview layouts by ShowImage: with the first value, a 162-wide image sits beside text at
        // x 184; with the second, a 398-wide image shows and the text is hidden; with the third,
        // the image is hidden and the text starts at x 15. In SignPdf these same last two values
        // select type 1 and type 2, and every other value gives type 0.
        if (metaData.ShowImage == StringTable2.ml(1131690199))
        {
            if (!this.lbSignatureText.Visible)
            {
                this.lbSignatureText.Visible = true;
            }
            this.lbSignatureText.Location = new System.Drawing.Point(184, 14);
            if (!this.pbgImageSign.Visible)
            {
                this.pbgImageSign.Visible = true;
            }
            this.pbgImageSign.Width = 162;
        }
        if (metaData.ShowImage == StringTable2.ml(1131690207))
        {
            if (!this.pbgImageSign.Visible)
            {
                this.pbgImageSign.Visible = true;
            }
            this.pbgImageSign.Width = 398;
            this.lbSignatureText.Visible = false;
        }
        if (metaData.ShowImage == StringTable2.ml(1131690215))
        {
            this.pbgImageSign.Visible = false;
            if (!this.lbSignatureText.Visible)
            {
                this.lbSignatureText.Visible = true;
            }
            this.lbSignatureText.Location = new System.Drawing.Point(15, 14);
        }
        // An empty picture leaves whatever image the box already shows.
        if (!string.IsNullOrEmpty(metaData.PictureBase64))
        {
            using (MemoryStream ms = new MemoryStream(Convert.FromBase64String(metaData.PictureBase64)))
            {
                this.pbgImageSign.Image = Image.FromStream(ms);
            }
        }
    }

    /// <summary>
    /// Same layout as the overload above, but it fills fields from ConfigStrings placeholders,
    /// because no certificate is selected yet.
    /// </summary>
    private void SaluteStyle(SignatureProfile metaData)
    {
        int countSignSlip = 0;
        bool isCommonNameRecorded = false;
        this.lbSignatureText.Text = ConfigStrings.ConfigValue04;
        if (metaData.SalutationName == StringTable2.ml(1131690207))
        {
            this.lbSignatureText.Text = ConfigStrings.ConfigValue01;
            if (metaData.ShowSaluteOrg == StringTable2.ml(1131690199))
            {
                this.lbSignatureText.Text = ConfigStrings.ConfigValue08;
            }
            if (metaData.DisOrganization == StringTable2.ml(1131690207))
            {
                string _getOrgThai = ConfigStrings.ConfigValue03;
                if (!string.IsNullOrEmpty(_getOrgThai))
                {
                    this.lbSignatureText.Text = this.lbSignatureText.Text + StringTable2.ml(1131690005) + _getOrgThai;
                }
                countSignSlip++;
            }
            if (metaData.DisOrganizationEng == StringTable2.ml(1131690207))
            {
                string _getOrgEng = ConfigStrings.ConfigValue02;
                if (!string.IsNullOrEmpty(_getOrgEng))
                {
                    this.lbSignatureText.Text = this.lbSignatureText.Text + StringTable2.ml(1131690005) + _getOrgEng;
                }
            }
            isCommonNameRecorded = true;
        }
        if (metaData.ShowSaluteOrg == StringTable2.ml(1131690207))
        {
            if (metaData.ShowSlipName == StringTable2.ml(1131690207))
            {
                string _getSignSlipName = ConfigStrings.ConfigValue05;
                if (!string.IsNullOrEmpty(_getSignSlipName))
                {
                    this.lbSignatureText.Text = this.lbSignatureText.Text + Environment.NewLine + _getSignSlipName;
                }
                countSignSlip++;
            }
            if (metaData.DisOrganizationEng == StringTable2.ml(1131690207) && isCommonNameRecorded == false)
            {
                string _getOrgEng = ConfigStrings.ConfigValue06;
                if (!string.IsNullOrEmpty(_getOrgEng) && metaData.DisOrganization == StringTable2.ml(1131690207))
                {
                    this.lbSignatureText.Text = this.lbSignatureText.Text + Environment.NewLine + _getOrgEng;
                }
                countSignSlip++;
            }

            if (!string.IsNullOrEmpty(metaData.SignerThaiPosition))
            {
                ConfigStrings.ConfigValue07 = StringTable2.ml(1131698385) + metaData.SignerThaiPosition;
                this.lbSignatureText.Text = this.lbSignatureText.Text + Environment.NewLine + ConfigStrings.ConfigValue07;
                countSignSlip++;
            }
            if (metaData.DisExpireDate == StringTable2.ml(1131690207))
            {
                this.lbSignatureText.Text = this.lbSignatureText.Text + Environment.NewLine + ConfigStrings.TimestampedLabel;
                countSignSlip++;
            }
            if (metaData.ShowImage != StringTable2.ml(1131690215))
            {
                if (countSignSlip == 0)
                {
                    this.lbSignatureText.Location = new System.Drawing.Point(184, 52);
                    this.lbSignatureText.Font = new System.Drawing.Font(this.Font.FontFamily, 11F);
                }
                else
                {
                    this.lbSignatureText.Location = new System.Drawing.Point(184, 14);
                    this.lbSignatureText.Font = new System.Drawing.Font(this.Font.FontFamily, 8F);
                }
            }
        }
        if (metaData.ShowSaluteOrg == StringTable2.ml(1131690199))
        {
            if (!isCommonNameRecorded)
            {
                this.lbSignatureText.Text = ConfigStrings.ConfigValue09;
            }
            if (metaData.ShowSlipName == StringTable2.ml(1131690207))
            {
                string _getSignSlipName = ConfigStrings.ConfigValue10;
                if (!string.IsNullOrEmpty(_getSignSlipName))
                {
                    this.lbSignatureText.Text = this.lbSignatureText.Text + Environment.NewLine + _getSignSlipName;
                }
                countSignSlip++;
            }
            if (metaData.DisOrganizationEng == StringTable2.ml(1131690207))
            {
                string _getOrgEng = ConfigStrings.ConfigValue11;
                if (!string.IsNullOrEmpty(_getOrgEng) && metaData.DisOrganization == StringTable2.ml(1131690207))
                {
                    this.lbSignatureText.Text = this.lbSignatureText.Text + StringTable2.ml(1131690005) + _getOrgEng;
                }
                countSignSlip++;
            }
            if (!string.IsNullOrEmpty(metaData.SignerThaiPosition))
            {
                ConfigStrings.ConfigValue07 = metaData.SignerThaiPosition;
                this.lbSignatureText.Text = this.lbSignatureText.Text + Environment.NewLine + metaData.SignerThaiPosition;
                countSignSlip++;
            }
            if (metaData.DisExpireDate == StringTable2.ml(1131690207))
            {
                this.lbSignatureText.Text = this.lbSignatureText.Text + Environment.NewLine + ConfigStrings.CurrentTimestamp;
                countSignSlip++;
            }
            if (countSignSlip == 0)
            {
                this.lbSignatureText.Location = new System.Drawing.Point(184, 52);
                this.lbSignatureText.Font = new System.Drawing.Font(this.Font.FontFamily, 11F);
            }
            else
            {
                this.lbSignatureText.Location = new System.Drawing.Point(184, 14);
                this.lbSignatureText.Font = new System.Drawing.Font(this.Font.FontFamily, 8F);
            }
        }
        if (metaData.ShowImage == StringTable2.ml(1131690199))
        {
            if (!this.lbSignatureText.Visible)
            {
                this.lbSignatureText.Visible = true;
            }
            this.lbSignatureText.Location = new System.Drawing.Point(184, 14);
            if (!this.pbgImageSign.Visible)
            {
                this.pbgImageSign.Visible = true;
            }
            this.pbgImageSign.Width = 162;
        }
        if (metaData.ShowImage == StringTable2.ml(1131690207))
        {
            if (!this.pbgImageSign.Visible)
            {
                this.pbgImageSign.Visible = true;
            }
            this.pbgImageSign.Width = 398;
            this.lbSignatureText.Visible = false;
        }
        if (metaData.ShowImage == StringTable2.ml(1131690215))
        {
            this.pbgImageSign.Visible = false;
            if (!this.lbSignatureText.Visible)
            {
                this.lbSignatureText.Visible = true;
            }
            this.lbSignatureText.Location = new Point(15, 14);
        }
        if (!string.IsNullOrEmpty(metaData.PictureBase64))
        {
            using (MemoryStream ms = new MemoryStream(Convert.FromBase64String(metaData.PictureBase64)))
            {
                this.pbgImageSign.Image = Image.FromStream(ms);
            }
        }
    }

    /// <summary>
    /// Builds the visible text for the signature from the profile and certificate. In the
    /// ShowSaluteOrg section below, slip name, organisation and English organisation are appended
    /// without an emptiness check, so a missing value still adds its separator.
    /// </summary>
    private string GetMeta_Sign_Invoice_Text(SignatureProfile cbMeta, X509Certificate2 cert)
    {
        string _getMetaString = string.Empty;
        bool isCommonNameRecorded = false;
        CertificateParser _certParser = new CertificateParser();

        if (cbMeta.ShowImage != StringTable2.ml(1131690207))
        {
            _getMetaString = ConfigStrings.ConfigValue14 + cert.GetNameInfo(X509NameType.SimpleName, false);
            if (cbMeta.SalutationName == StringTable2.ml(1131690207))
            {
                _getMetaString = ConfigStrings.ConfigValue13 + cert.GetNameInfo(X509NameType.SimpleName, false);
                if (cbMeta.ShowSaluteOrg == StringTable2.ml(1131690199))
                {
                    _getMetaString = cert.GetNameInfo(X509NameType.SimpleName, false);
                }
                if (cbMeta.DisOrganization == StringTable2.ml(1131690207))
                {
                    string _getOrgThai = _certParser.ExtractTrailingValue(cert.Subject);
                    if (!string.IsNullOrEmpty(_getOrgThai))
                    {
                        _getMetaString += StringTable2.ml(1131690005) + _getOrgThai;
                    }
                }
                if (cbMeta.DisOrganizationEng == StringTable2.ml(1131690207))
                {
                    string _getOrgEng = _certParser.ExtractShortValue(cert.Subject);
                    if (!string.IsNullOrEmpty(_getOrgEng))
                    {
                        _getMetaString += StringTable2.ml(1131690005) + _getOrgEng;
                    }
                }
                isCommonNameRecorded = true;
            }
            if (cbMeta.ShowSaluteOrg == StringTable2.ml(1131690207))
            {
                if (cbMeta.ShowSlipName == StringTable2.ml(1131690207))
                {
                    string _getSignSlipName = _certParser.GetExtensionText(cert);
                    _getMetaString += System.Environment.NewLine + ConfigStrings.ConfigValue15 + _getSignSlipName;
                }
                if (cbMeta.DisOrganization == StringTable2.ml(1131690207) && isCommonNameRecorded == false)
                {
                    string _getOrgThai = _certParser.ExtractTrailingValue(cert.Subject);
                    if (!string.IsNullOrEmpty(_getOrgThai))
                    {
                        _getMetaString += System.Environment.NewLine + ConfigStrings.ConfigValue16 + _getOrgThai;
                    }
                }
                if (cbMeta.DisOrganizationEng == StringTable2.ml(1131690207) && isCommonNameRecorded == false)
                {
                    string _getOrgEng = _certParser.ExtractShortValue(cert.Subject);
                    if (!string.IsNullOrEmpty(_getOrgEng))
                    {
                        _getMetaString += StringTable2.ml(1131690005) + _getOrgEng;
                    }
                }
                if (!string.IsNullOrEmpty(cbMeta.SignerThaiPosition))
                {
                    _getMetaString += Environment.NewLine + ConfigStrings.ConfigValue17 + cbMeta.SignerThaiPosition;
                }
                if (cbMeta.DisExpireDate == StringTable2.ml(1131690207))
                {
                    // The local clock and current culture format this time when the text is built.
                    // It is separate from any server timestamp.
                    _getMetaString += Environment.NewLine + ConfigStrings.ConfigValue18 + DateTime.Now.ToString();
                }
            }
            if (cbMeta.ShowSaluteOrg == StringTable2.ml(1131690199))
            {
                if (!isCommonNameRecorded)
                {
                    _getMetaString = cert.GetNameInfo(X509NameType.SimpleName, false);
                }
                if (cbMeta.ShowSlipName == StringTable2.ml(1131690207))
                {
                    string _getSignSlipName = _certParser.GetExtensionText(cert);
                    _getMetaString += Environment.NewLine + _getSignSlipName;
                }
                if (cbMeta.DisOrganization == StringTable2.ml(1131690207))
                {
                    string _getOrgThai = _certParser.ExtractTrailingValue(cert.Subject);
                    _getMetaString += Environment.NewLine + _getOrgThai;
                }
                if (cbMeta.DisOrganizationEng == StringTable2.ml(1131690207))
                {
                    string _getOrgEng = _certParser.ExtractShortValue(cert.Subject);
                    _getMetaString += StringTable2.ml(1131690005) + _getOrgEng;
                }
                if (!string.IsNullOrEmpty(cbMeta.SignerThaiPosition))
                {
                    _getMetaString += Environment.NewLine + cbMeta.SignerThaiPosition;
                }
                if (cbMeta.DisExpireDate == StringTable2.ml(1131690207))
                {
                    _getMetaString += Environment.NewLine + DateTime.Now.ToString();
                }
            }
        }
        return _getMetaString;
    }

    private void LoadMetaData()
    {
        try
        {
            this.cmbSaveMetaData.Items.Clear();

            XDocument xmlFile = XDocument.Load(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), StringTable.FileFilterName));
            var names = xmlFile.Root.Elements(StringTable2.ml(1131690272)).Attributes(StringTable2.ml(1131690267))
                           .Select(x => x.Value)
                           .ToList();
            // Single throws when there is no active element or more than one, and the catch below
            // rethrows that to the caller.
            var activeCb = xmlFile.Descendants(StringTable2.ml(1131690223)).Single().Attribute(StringTable2.ml(1131689987)).Value;
            int index;

            foreach (string name in names)
            {
                this.cmbSaveMetaData.Items.Add(name.ToString());
                // The active marker holds a position as text and is compared with
                // index.ToString(). For example, an active value of "2" selects the third profile
                // element. A duplicated name always resolves to its first position here, so a
                // later duplicate never matches its own marker.
                index = xmlFile.Descendants(StringTable2.ml(1131690272))
                            .Select((item, i) => new { Item = item, Index = i })
                            .Where(x => x.Item.Attribute(StringTable2.ml(1131690267)).Value == name)
                            .Select(x => x.Index)
                            .First();
                if (index.ToString() == activeCb)
                {
                    // Setting SelectedIndex raises cmbSaveMetaData_SelectedIndexChanged, which
                    // already renders the preview once before the explicit SaluteStyle call below.
                    // The index equals the item just added, since items are added in element
                    // order; an index beyond the current item count would throw.
                    this.cmbSaveMetaData.SelectedIndex = index;
                    var xmlDataObj = GetXmlData(name.ToString());

                    if (xmlDataObj == null)
                    {
                        log.Error(StringTable2.ml(1131678591));
                        MessageBox.Show(StringTable2.ml(1131678673), StringTable2.ml(1131690937), MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return;
                    }

                    if (this.cmbSelectCert.SelectedIndex >= 0)
                    {
                        var _cert = this.lsArryX509PrvCert[this.cmbSelectCert.SelectedIndex];
                        this.SaluteStyle(xmlDataObj, _cert);
                    }
                    else
                    {
                        this.SaluteStyle(xmlDataObj);
                    }
                }
            }
        }
        catch
        {
            throw;
        }
    }

    /// <summary>
    /// Reads the profile file on every call. It returns null only when reading or parsing fails,
    /// including a missing attribute or element on a matching entry. It returns a blank profile
    /// when no name matches, and the last entry wins if a name repeats.
    /// </summary>
    private SignatureProfile GetXmlData(string cbName)
    {
        try
        {
            XDocument xmlFile = XDocument.Load(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), StringTable.FileFilterName));
            var elements = xmlFile.Descendants(StringTable2.ml(1131690272));

            SignatureProfile returnObj = new SignatureProfile();

            foreach (XElement item in elements)
            {
                var _cbName = item.Attribute(StringTable2.ml(1131690267)).Value;
                if (_cbName == cbName)
                {
                    SignatureProfile _obj = new SignatureProfile();
                    _obj.Name = _cbName;
                    _obj.ShowImage = item.Attribute(StringTable2.ml(1131690316)).Value;
                    _obj.SalutationName = item.Attribute(StringTable2.ml(1131690343)).Value;
                    _obj.ShowSaluteOrg = item.Attribute(StringTable2.ml(1131690358)).Value;
                    _obj.ShowSlipName = item.Attribute(StringTable2.ml(1131690113)).Value;
                    _obj.DisOrganizationEng = item.Attribute(StringTable2.ml(1131690124)).Value;
                    _obj.DisOrganization = item.Attribute(StringTable2.ml(1131690137)).Value;
                    // Position and picture are child elements, while the flags are attributes.
                    _obj.SignerThaiPosition = item.Element(StringTable2.ml(1131690149)).Value;
                    _obj.DisExpireDate = item.Attribute(StringTable2.ml(1131690166)).Value;
                    _obj.PictureBase64 = item.Element(StringTable2.ml(1131690178)).Value;

                    returnObj = _obj;
                }
            }
            return returnObj;
        }
        catch (Exception ex)
        {
            log.Error(StringTable2.ml(1131678359) + ex.Message);
            return null;
        }
    }
    #endregion Preview

    #region Designer
    protected override void Dispose(bool disposing)
    {
        if (disposing && components != null)
        {
            components.Dispose();
        }
        base.Dispose(disposing);
    }

    private void InitializeComponent()
    {
        System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SigningForm2));
        this.panelMain = new System.Windows.Forms.Panel();
        this.pbSigning = new System.Windows.Forms.PictureBox();
        this.grCertificate = new System.Windows.Forms.GroupBox();
        this.pbProgress = new System.Windows.Forms.PictureBox();
        this.pbRefreshCert = new System.Windows.Forms.PictureBox();
        this.lbRequiredCert = new System.Windows.Forms.Label();
        this.lbSelectCert = new System.Windows.Forms.Label();
        this.linkViewCert = new System.Windows.Forms.LinkLabel();
        this.grCertDetail = new System.Windows.Forms.GroupBox();
        this.lbCertDetail = new System.Windows.Forms.Label();
        this.lbStatusCert = new System.Windows.Forms.Label();
        this.cmbSelectCert = new System.Windows.Forms.ComboBox();
        this.btnSign = new System.Windows.Forms.Button();
        this.grSignaturePdf = new System.Windows.Forms.GroupBox();
        this.linkViewImg = new System.Windows.Forms.LinkLabel();
        this.panelPreview = new System.Windows.Forms.Panel();
        this.lbSignatureText = new System.Windows.Forms.Label();
        this.pbgImageSign = new System.Windows.Forms.PictureBox();
        this.cmbSaveMetaData = new System.Windows.Forms.ComboBox();
        this.lbProfile = new System.Windows.Forms.Label();
        this.grSignatureType = new System.Windows.Forms.GroupBox();
        this.lbRequiredType = new System.Windows.Forms.Label();
        this.rbSignatureImage = new System.Windows.Forms.RadioButton();
        this.rbDefaultTh = new System.Windows.Forms.RadioButton();
        this.btnCancel = new System.Windows.Forms.Button();
        this.grOutput = new System.Windows.Forms.GroupBox();
        this.lbRequiredOutput = new System.Windows.Forms.Label();
        this.btnBrowse = new System.Windows.Forms.Button();
        this.txtOutputPath = new System.Windows.Forms.TextBox();
        this.lbSigningStatus = new System.Windows.Forms.Label();
        this.grSignatureMail = new System.Windows.Forms.GroupBox();
        this.cbItalic = new System.Windows.Forms.CheckBox();
        this.cbBold = new System.Windows.Forms.CheckBox();
        this.cmbFontSize = new System.Windows.Forms.ComboBox();
        this.lbFontSize = new System.Windows.Forms.Label();
        this.lbText = new System.Windows.Forms.Label();
        this.rtbSignatureText = new System.Windows.Forms.RichTextBox();
        this.panelMain.SuspendLayout();
        ((System.ComponentModel.ISupportInitialize)(this.pbSigning)).BeginInit();
        this.grCertificate.SuspendLayout();
        ((System.ComponentModel.ISupportInitialize)(this.pbProgress)).BeginInit();
        ((System.ComponentModel.ISupportInitialize)(this.pbRefreshCert)).BeginInit();
        this.grCertDetail.SuspendLayout();
        this.grSignaturePdf.SuspendLayout();
        this.panelPreview.SuspendLayout();
        ((System.ComponentModel.ISupportInitialize)(this.pbgImageSign)).BeginInit();
        this.grSignatureType.SuspendLayout();
        this.grOutput.SuspendLayout();
        this.grSignatureMail.SuspendLayout();
        this.SuspendLayout();
        // 
        // panelMain
        // 
        this.panelMain.AutoScroll = true;
        this.panelMain.Controls.Add(this.pbSigning);
        this.panelMain.Controls.Add(this.grCertificate);
        this.panelMain.Controls.Add(this.btnSign);
        this.panelMain.Controls.Add(this.grSignaturePdf);
        this.panelMain.Controls.Add(this.grSignatureType);
        this.panelMain.Controls.Add(this.btnCancel);
        this.panelMain.Controls.Add(this.grOutput);
        this.panelMain.Controls.Add(this.lbSigningStatus);
        this.panelMain.Controls.Add(this.grSignatureMail);
        this.panelMain.Location = new System.Drawing.Point(20, 60);
        this.panelMain.Name = StringTable2.ml(1131681072);
        this.panelMain.Size = new System.Drawing.Size(589, 690);
        this.panelMain.TabIndex = 1;
        // 
        // pbSigning
        // 
        this.pbSigning.BackColor = System.Drawing.Color.White;
        this.pbSigning.Image = ((System.Drawing.Image)(resources.GetObject(StringTable2.ml(1131681091))));
        this.pbSigning.Location = new System.Drawing.Point(18, 646);
        this.pbSigning.Name = StringTable2.ml(1131681115);
        this.pbSigning.Size = new System.Drawing.Size(39, 33);
        this.pbSigning.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
        this.pbSigning.TabIndex = 35;
        this.pbSigning.TabStop = false;
        // 
        // grCertificate
        // 
        this.grCertificate.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
        this.grCertificate.Controls.Add(this.pbProgress);
        this.grCertificate.Controls.Add(this.pbRefreshCert);
        this.grCertificate.Controls.Add(this.lbRequiredCert);
        this.grCertificate.Controls.Add(this.lbSelectCert);
        this.grCertificate.Controls.Add(this.linkViewCert);
        this.grCertificate.Controls.Add(this.grCertDetail);
        this.grCertificate.Controls.Add(this.cmbSelectCert);
        this.grCertificate.Location = new System.Drawing.Point(20, 10);
        this.grCertificate.Name = StringTable2.ml(1131681129);
        this.grCertificate.Size = new System.Drawing.Size(546, 212);
        this.grCertificate.TabIndex = 26;
        this.grCertificate.TabStop = false;
        this.grCertificate.Text = StringTable2.ml(1131680915);
        // 
        // pbProgress
        // 
        this.pbProgress.BackColor = System.Drawing.Color.White;
        this.pbProgress.Image = ((System.Drawing.Image)(resources.GetObject(StringTable2.ml(1131680952))));
        this.pbProgress.Location = new System.Drawing.Point(504, 16);
        this.pbProgress.Name = StringTable2.ml(1131680977);
        this.pbProgress.Size = new System.Drawing.Size(37, 28);
        this.pbProgress.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
        this.pbProgress.TabIndex = 8;
        this.pbProgress.TabStop = false;
        // 
        // pbRefreshCert
        // 
        this.pbRefreshCert.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
        this.pbRefreshCert.Cursor = System.Windows.Forms.Cursors.Hand;
        this.pbRefreshCert.Image = ResourceStrings.GetBitmap23();
        this.pbRefreshCert.Location = new System.Drawing.Point(382, 17);
        this.pbRefreshCert.Name = StringTable2.ml(1131680992);
        this.pbRefreshCert.Size = new System.Drawing.Size(34, 22);
        this.pbRefreshCert.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
        this.pbRefreshCert.TabIndex = 7;
        this.pbRefreshCert.TabStop = false;
        this.pbRefreshCert.Click += new System.EventHandler(this.pbRefreshCert_Click);
        // 
        // lbRequiredCert
        // 
        this.lbRequiredCert.AutoSize = true;
        this.lbRequiredCert.Font = new System.Drawing.Font(StringTable2.ml(1131691998), 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
        this.lbRequiredCert.ForeColor = System.Drawing.Color.Red;
        this.lbRequiredCert.Location = new System.Drawing.Point(98, 0);
        this.lbRequiredCert.Name = StringTable2.ml(1131681015);
        this.lbRequiredCert.Size = new System.Drawing.Size(14, 16);
        this.lbRequiredCert.TabIndex = 3;
        this.lbRequiredCert.Text = StringTable2.ml(1131680770);
        // 
        // lbSelectCert
        // 
        this.lbSelectCert.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
        this.lbSelectCert.AutoSize = true;
        this.lbSelectCert.Location = new System.Drawing.Point(13, 24);
        this.lbSelectCert.Name = StringTable2.ml(1131678954);
        this.lbSelectCert.Size = new System.Drawing.Size(100, 13);
        this.lbSelectCert.TabIndex = 6;
        this.lbSelectCert.Text = StringTable2.ml(1131680778);
        // 
        // linkViewCert
        // 
        this.linkViewCert.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
        this.linkViewCert.AutoSize = true;
        this.linkViewCert.Location = new System.Drawing.Point(422, 21);
        this.linkViewCert.Name = StringTable2.ml(1131680823);
        this.linkViewCert.Size = new System.Drawing.Size(79, 13);
        this.linkViewCert.TabIndex = 5;
        this.linkViewCert.TabStop = true;
        this.linkViewCert.Text = StringTable2.ml(1131680836);
        this.linkViewCert.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkViewCert_LinkClicked);
        // 
        // grCertDetail
        // 
        this.grCertDetail.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
        this.grCertDetail.Controls.Add(this.lbCertDetail);
        this.grCertDetail.Controls.Add(this.lbStatusCert);
        this.grCertDetail.Location = new System.Drawing.Point(22, 56);
        this.grCertDetail.Name = StringTable2.ml(1131678818);
        this.grCertDetail.Size = new System.Drawing.Size(503, 137);
        this.grCertDetail.TabIndex = 4;
        this.grCertDetail.TabStop = false;
        this.grCertDetail.Text = StringTable2.ml(1131680875);
        // 
        // lbCertDetail
        // 
        this.lbCertDetail.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
        this.lbCertDetail.AutoSize = true;
        this.lbCertDetail.Location = new System.Drawing.Point(6, 25);
        this.lbCertDetail.Name = StringTable2.ml(1131681688);
        this.lbCertDetail.Size = new System.Drawing.Size(103, 13);
        this.lbCertDetail.TabIndex = 4;
        this.lbCertDetail.Text = StringTable2.ml(1131681713);
        // 
        // lbStatusCert
        // 
        this.lbStatusCert.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
        this.lbStatusCert.ForeColor = System.Drawing.Color.Green;
        this.lbStatusCert.Location = new System.Drawing.Point(7, 100);
        this.lbStatusCert.Name = StringTable2.ml(1131681756);
        this.lbStatusCert.Size = new System.Drawing.Size(490, 34);
        this.lbStatusCert.TabIndex = 3;
        this.lbStatusCert.Text = StringTable2.ml(1131681790);
        // 
        // cmbSelectCert
        // 
        this.cmbSelectCert.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
        this.cmbSelectCert.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
        this.cmbSelectCert.FormattingEnabled = true;
        this.cmbSelectCert.Location = new System.Drawing.Point(121, 18);
        this.cmbSelectCert.Name = StringTable2.ml(1131681555);
        this.cmbSelectCert.Size = new System.Drawing.Size(255, 21);
        this.cmbSelectCert.TabIndex = 1;
        this.cmbSelectCert.SelectedIndexChanged += new System.EventHandler(this.cmbSelectCert_SelectedIndexChanged);
        // 
        // btnSign
        // 
        this.btnSign.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
        this.btnSign.FlatAppearance.BorderColor = System.Drawing.Color.LimeGreen;
        this.btnSign.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
        this.btnSign.Image = ResourceStrings.GetBitmap03();
        this.btnSign.Location = new System.Drawing.Point(355, 649);
        this.btnSign.Name = StringTable2.ml(1131681576);
        this.btnSign.Size = new System.Drawing.Size(103, 25);
        this.btnSign.TabIndex = 32;
        this.btnSign.Text = StringTable2.ml(1131681599);
        this.btnSign.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
        this.btnSign.UseVisualStyleBackColor = true;
        this.btnSign.Click += new System.EventHandler(this.btnSign_Click);
        // 
        // grSignaturePdf
        // 
        this.grSignaturePdf.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
        this.grSignaturePdf.Controls.Add(this.linkViewImg);
        this.grSignaturePdf.Controls.Add(this.panelPreview);
        this.grSignaturePdf.Controls.Add(this.cmbSaveMetaData);
        this.grSignaturePdf.Controls.Add(this.lbProfile);
        this.grSignaturePdf.Location = new System.Drawing.Point(20, 267);
        this.grSignaturePdf.Name = StringTable2.ml(1131681618);
        this.grSignaturePdf.Size = new System.Drawing.Size(549, 197);
        this.grSignaturePdf.TabIndex = 28;
        this.grSignaturePdf.TabStop = false;
        this.grSignaturePdf.Text = StringTable2.ml(1131678783);
        // 
        // linkViewImg
        // 
        this.linkViewImg.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
        this.linkViewImg.AutoSize = true;
        this.linkViewImg.Location = new System.Drawing.Point(426, 33);
        this.linkViewImg.Name = StringTable2.ml(1131681633);
        this.linkViewImg.Size = new System.Drawing.Size(101, 13);
        this.linkViewImg.TabIndex = 6;
        this.linkViewImg.TabStop = true;
        this.linkViewImg.Text = StringTable2.ml(1131681654);
        this.linkViewImg.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkViewImg_LinkClicked);
        // 
        // panelPreview
        // 
        this.panelPreview.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
        this.panelPreview.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
        this.panelPreview.Controls.Add(this.lbSignatureText);
        this.panelPreview.Controls.Add(this.pbgImageSign);
        this.panelPreview.Location = new System.Drawing.Point(22, 59);
        this.panelPreview.Name = StringTable2.ml(1131681443);
        this.panelPreview.Size = new System.Drawing.Size(505, 122);
        this.panelPreview.TabIndex = 5;
        // 
        // lbSignatureText
        // 
        this.lbSignatureText.AutoSize = true;
        this.lbSignatureText.Location = new System.Drawing.Point(184, 14);
        this.lbSignatureText.MaximumSize = new System.Drawing.Size(220, 0);
        this.lbSignatureText.Name = StringTable2.ml(1131679180);
        this.lbSignatureText.Size = new System.Drawing.Size(49, 13);
        this.lbSignatureText.TabIndex = 1;
        this.lbSignatureText.Text = StringTable2.ml(1131679202);
        // 
        // pbgImageSign
        // 
        this.pbgImageSign.Image = ResourceStrings.GetBitmap20();
        this.pbgImageSign.Location = new System.Drawing.Point(3, 3);
        this.pbgImageSign.Name = StringTable2.ml(1131679227);
        this.pbgImageSign.Size = new System.Drawing.Size(162, 114);
        this.pbgImageSign.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
        this.pbgImageSign.TabIndex = 0;
        this.pbgImageSign.TabStop = false;
        // 
        // cmbSaveMetaData
        // 
        this.cmbSaveMetaData.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
        this.cmbSaveMetaData.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
        this.cmbSaveMetaData.FormattingEnabled = true;
        this.cmbSaveMetaData.Location = new System.Drawing.Point(57, 25);
        this.cmbSaveMetaData.Name = StringTable2.ml(1131679698);
        this.cmbSaveMetaData.Size = new System.Drawing.Size(345, 21);
        this.cmbSaveMetaData.TabIndex = 2;
        this.cmbSaveMetaData.SelectedIndexChanged += new System.EventHandler(this.cmbSaveMetaData_SelectedIndexChanged);
        // 
        // lbProfile
        // 
        this.lbProfile.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
        this.lbProfile.AutoSize = true;
        this.lbProfile.Location = new System.Drawing.Point(23, 28);
        this.lbProfile.Name = StringTable2.ml(1131692027);
        this.lbProfile.Size = new System.Drawing.Size(28, 13);
        this.lbProfile.TabIndex = 0;
        this.lbProfile.Text = StringTable2.ml(1131681454);
        // 
        // grSignatureType
        // 
        this.grSignatureType.Controls.Add(this.lbRequiredType);
        this.grSignatureType.Controls.Add(this.rbSignatureImage);
        this.grSignatureType.Controls.Add(this.rbDefaultTh);
        this.grSignatureType.Location = new System.Drawing.Point(20, 228);
        this.grSignatureType.Name = StringTable2.ml(1131681465);
        this.grSignatureType.Size = new System.Drawing.Size(549, 35);
        this.grSignatureType.TabIndex = 27;
        this.grSignatureType.TabStop = false;
        this.grSignatureType.Text = StringTable2.ml(1131681481);
        // 
        // lbRequiredType
        // 
        this.lbRequiredType.AutoSize = true;
        this.lbRequiredType.Font = new System.Drawing.Font(StringTable2.ml(1131691998), 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
        this.lbRequiredType.ForeColor = System.Drawing.Color.Red;
        this.lbRequiredType.Location = new System.Drawing.Point(95, -2);
        this.lbRequiredType.Name = StringTable2.ml(1131681526);
        this.lbRequiredType.Size = new System.Drawing.Size(14, 16);
        this.lbRequiredType.TabIndex = 7;
        this.lbRequiredType.Text = StringTable2.ml(1131680770);
        // 
        // rbSignatureImage
        // 
        this.rbSignatureImage.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
        this.rbSignatureImage.AutoSize = true;
        this.rbSignatureImage.Location = new System.Drawing.Point(310, 12);
        this.rbSignatureImage.Name = StringTable2.ml(1131681280);
        this.rbSignatureImage.Size = new System.Drawing.Size(99, 17);
        this.rbSignatureImage.TabIndex = 1;
        this.rbSignatureImage.TabStop = true;
        this.rbSignatureImage.Text = StringTable2.ml(1131681303);
        this.rbSignatureImage.UseVisualStyleBackColor = true;
        this.rbSignatureImage.CheckedChanged += new System.EventHandler(this.cb_CheckedChanged);
        // 
        // rbDefaultTh
        // 
        this.rbDefaultTh.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
        this.rbDefaultTh.AutoSize = true;
        this.rbDefaultTh.Location = new System.Drawing.Point(148, 12);
        this.rbDefaultTh.Name = StringTable2.ml(1131681336);
        this.rbDefaultTh.Size = new System.Drawing.Size(96, 17);
        this.rbDefaultTh.TabIndex = 0;
        this.rbDefaultTh.TabStop = true;
        this.rbDefaultTh.Text = StringTable2.ml(1131678783);
        this.rbDefaultTh.UseVisualStyleBackColor = true;
        this.rbDefaultTh.CheckedChanged += new System.EventHandler(this.rb_CheckedChanged);
        // 
        // btnCancel
        // 
        this.btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
        this.btnCancel.FlatAppearance.BorderColor = System.Drawing.Color.DarkRed;
        this.btnCancel.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
        this.btnCancel.Image = ResourceStrings.GetBitmap02();
        this.btnCancel.Location = new System.Drawing.Point(464, 649);
        this.btnCancel.Name = StringTable2.ml(1131681352);
        this.btnCancel.Size = new System.Drawing.Size(105, 25);
        this.btnCancel.TabIndex = 33;
        this.btnCancel.Text = StringTable2.ml(1131681370);
        this.btnCancel.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
        this.btnCancel.UseVisualStyleBackColor = true;
        this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
        // 
        // grOutput
        // 
        this.grOutput.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
        this.grOutput.Controls.Add(this.lbRequiredOutput);
        this.grOutput.Controls.Add(this.btnBrowse);
        this.grOutput.Controls.Add(this.txtOutputPath);
        this.grOutput.Location = new System.Drawing.Point(20, 558);
        this.grOutput.Name = StringTable2.ml(1131681395);
        this.grOutput.Size = new System.Drawing.Size(547, 82);
        this.grOutput.TabIndex = 30;
        this.grOutput.TabStop = false;
        this.grOutput.Text = StringTable2.ml(1131680131);
        // 
        // lbRequiredOutput
        // 
        this.lbRequiredOutput.AutoSize = true;
        this.lbRequiredOutput.Font = new System.Drawing.Font(StringTable2.ml(1131691998), 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
        this.lbRequiredOutput.ForeColor = System.Drawing.Color.Red;
        this.lbRequiredOutput.Location = new System.Drawing.Point(97, 0);
        this.lbRequiredOutput.Name = StringTable2.ml(1131680168);
        this.lbRequiredOutput.Size = new System.Drawing.Size(14, 16);
        this.lbRequiredOutput.TabIndex = 2;
        this.lbRequiredOutput.Text = StringTable2.ml(1131680770);
        // 
        // btnBrowse
        // 
        this.btnBrowse.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
        this.btnBrowse.Location = new System.Drawing.Point(463, 37);
        this.btnBrowse.Name = StringTable2.ml(1131680187);
        this.btnBrowse.Size = new System.Drawing.Size(62, 21);
        this.btnBrowse.TabIndex = 1;
        this.btnBrowse.Text = StringTable2.ml(1131680201);
        this.btnBrowse.UseVisualStyleBackColor = true;
        this.btnBrowse.Click += new System.EventHandler(this.btnBrowse_Click);
        // 
        // txtOutputPath
        // 
        this.txtOutputPath.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
        this.txtOutputPath.Location = new System.Drawing.Point(24, 37);
        this.txtOutputPath.Name = StringTable2.ml(1131680218);
        this.txtOutputPath.Size = new System.Drawing.Size(433, 20);
        this.txtOutputPath.TabIndex = 0;
        // 
        // lbSigningStatus
        // 
        this.lbSigningStatus.AutoSize = true;
        this.lbSigningStatus.Font = new System.Drawing.Font(StringTable2.ml(1131691998), 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
        this.lbSigningStatus.ForeColor = System.Drawing.Color.Teal;
        this.lbSigningStatus.Location = new System.Drawing.Point(65, 625);
        this.lbSigningStatus.Name = StringTable2.ml(1131680232);
        this.lbSigningStatus.Size = new System.Drawing.Size(0, 15);
        this.lbSigningStatus.TabIndex = 34;
        // 
        // grSignatureMail
        // 
        this.grSignatureMail.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
        this.grSignatureMail.Controls.Add(this.cbItalic);
        this.grSignatureMail.Controls.Add(this.cbBold);
        this.grSignatureMail.Controls.Add(this.cmbFontSize);
        this.grSignatureMail.Controls.Add(this.lbFontSize);
        this.grSignatureMail.Controls.Add(this.lbText);
        this.grSignatureMail.Controls.Add(this.rtbSignatureText);
        this.grSignatureMail.Location = new System.Drawing.Point(20, 469);
        this.grSignatureMail.Name = StringTable2.ml(1131680250);
        this.grSignatureMail.Size = new System.Drawing.Size(549, 84);
        this.grSignatureMail.TabIndex = 29;
        this.grSignatureMail.TabStop = false;
        this.grSignatureMail.Text = StringTable2.ml(1131681303);
        // 
        // cbItalic
        // 
        this.cbItalic.AutoSize = true;
        this.cbItalic.Font = new System.Drawing.Font(StringTable2.ml(1131691998), 8.25F, ((System.Drawing.FontStyle)((System.Drawing.FontStyle.Bold | System.Drawing.FontStyle.Italic))), System.Drawing.GraphicsUnit.Point, ((byte)(0)));
        this.cbItalic.Location = new System.Drawing.Point(141, 19);
        this.cbItalic.Name = StringTable2.ml(1131680008);
        this.cbItalic.Size = new System.Drawing.Size(30, 17);
        this.cbItalic.TabIndex = 10;
        this.cbItalic.Text = StringTable2.ml(1131680034);
        this.cbItalic.UseVisualStyleBackColor = true;
        this.cbItalic.CheckedChanged += new System.EventHandler(this.cbItalic_CheckedChanged);
        // 
        // cbBold
        // 
        this.cbBold.AutoSize = true;
        this.cbBold.Font = new System.Drawing.Font(StringTable2.ml(1131691998), 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
        this.cbBold.Location = new System.Drawing.Point(86, 20);
        this.cbBold.Name = StringTable2.ml(1131680042);
        this.cbBold.Size = new System.Drawing.Size(34, 17);
        this.cbBold.TabIndex = 9;
        this.cbBold.Text = StringTable2.ml(1131680062);
        this.cbBold.UseVisualStyleBackColor = true;
        this.cbBold.CheckedChanged += new System.EventHandler(this.cbBold_CheckedChanged);
        // 
        // cmbFontSize
        // 
        this.cmbFontSize.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
        this.cmbFontSize.FormattingEnabled = true;
        this.cmbFontSize.Items.AddRange(new object[] {
        StringTable2.ml(1131680070),
        StringTable2.ml(1131680078),
        StringTable2.ml(1131680086),
        StringTable2.ml(1131680093),
        StringTable2.ml(1131680100),
        StringTable2.ml(1131680115),
        StringTable2.ml(1131680122),
        StringTable2.ml(1131679873),
        StringTable2.ml(1131679880),
        StringTable2.ml(1131679895)});
        this.cmbFontSize.Location = new System.Drawing.Point(388, 16);
        this.cmbFontSize.Name = StringTable2.ml(1131679902);
        this.cmbFontSize.Size = new System.Drawing.Size(152, 21);
        this.cmbFontSize.TabIndex = 8;
        this.cmbFontSize.SelectedIndexChanged += new System.EventHandler(this.cmbFontSize_SelectedIndexChanged);
        // 
        // lbFontSize
        // 
        this.lbFontSize.AutoSize = true;
        this.lbFontSize.Location = new System.Drawing.Point(319, 19);
        this.lbFontSize.Name = StringTable2.ml(1131676485);
        this.lbFontSize.Size = new System.Drawing.Size(63, 13);
        this.lbFontSize.TabIndex = 7;
        this.lbFontSize.Text = StringTable2.ml(1131679926);
        // 
        // lbText
        // 
        this.lbText.AutoSize = true;
        this.lbText.Location = new System.Drawing.Point(24, 23);
        this.lbText.Name = StringTable2.ml(1131675993);
        this.lbText.Size = new System.Drawing.Size(55, 13);
        this.lbText.TabIndex = 5;
        this.lbText.Text = StringTable2.ml(1131679953);
        // 
        // rtbSignatureText
        // 
        this.rtbSignatureText.Location = new System.Drawing.Point(27, 43);
        this.rtbSignatureText.Name = StringTable2.ml(1131679982);
        this.rtbSignatureText.Size = new System.Drawing.Size(513, 31);
        this.rtbSignatureText.TabIndex = 0;
        this.rtbSignatureText.Text = string.Empty;
        // 
        // SigningForm2
        // 
        this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
        this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        this.ClientSize = new System.Drawing.Size(629, 764);
        this.Controls.Add(this.panelMain);
        this.Icon = ((System.Drawing.Icon)(resources.GetObject(StringTable2.ml(1131691555))));
        this.MaximizeBox = false;
        this.MinimumSize = new System.Drawing.Size(612, 726);
        this.Name = StringTable2.ml(1131679998);
        this.Resizable = false;
        this.Text = StringTable2.ml(1131679770);
        this.Load += new System.EventHandler(this.SigningForm2_Load);
        this.panelMain.ResumeLayout(false);
        this.panelMain.PerformLayout();
        ((System.ComponentModel.ISupportInitialize)(this.pbSigning)).EndInit();
        this.grCertificate.ResumeLayout(false);
        this.grCertificate.PerformLayout();
        ((System.ComponentModel.ISupportInitialize)(this.pbProgress)).EndInit();
        ((System.ComponentModel.ISupportInitialize)(this.pbRefreshCert)).EndInit();
        this.grCertDetail.ResumeLayout(false);
        this.grCertDetail.PerformLayout();
        this.grSignaturePdf.ResumeLayout(false);
        this.grSignaturePdf.PerformLayout();
        this.panelPreview.ResumeLayout(false);
        this.panelPreview.PerformLayout();
        ((System.ComponentModel.ISupportInitialize)(this.pbgImageSign)).EndInit();
        this.grSignatureType.ResumeLayout(false);
        this.grSignatureType.PerformLayout();
        this.grOutput.ResumeLayout(false);
        this.grOutput.PerformLayout();
        this.grSignatureMail.ResumeLayout(false);
        this.grSignatureMail.PerformLayout();
        this.ResumeLayout(false);
    }
    #endregion Designer
}

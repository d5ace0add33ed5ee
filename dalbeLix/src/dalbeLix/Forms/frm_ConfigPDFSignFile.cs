/*
 * Lets the user pick a certificate, choose how the signature will look and where to save, and then
 * signs the PDF at filePath on the given page inside rect, which the caller sets through the
 * public fields before showing the form. On load the certificate and template combos are filled.
 * Picking a certificate starts backgroundWorker1, which checks the certificate's status and then
 * redraws the preview through ShowLabel. Template settings come from an XML file under
 * ApplicationData and timestamp settings from another. The approve button gathers the template or
 * note plus savePath, backgroundWorker2 runs SignPdf, and signFailed decides whether the dialog
 * closes with OK.
 */
using MetroFramework.Forms;
using Newtonsoft.Json;
using dalbeLix.Common;
using dalbeLix.Helpers;
using Patagames.Pdf.Net;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Security;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Windows.Forms;
using System.Xml.Linq;
using System.Xml.XPath;
using HashAlgorithm = NEACSignLib.HashAlgorithm;
using Path = System.IO.Path;

namespace dalbeLix.Forms
{
    public partial class frm_ConfigPDFSignFile : MetroForm
    {
        #region Fields

        /// <summary>
        /// The logger is named after the declaring type, so this form's entries are tagged with its
        /// full class name.
        /// </summary>
        private readonly static log4net.ILog _logger = log4net.LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Set by the approve button when the template radio is checked. SignPdf takes the template
        /// path whenever this is non-null and uses the note only when it is null.
        /// </summary>
        public dalbeLix.Common.nTemplate _tempPdf;
        public dalbeLix.Common.brivaDorNote _ckyGhiChuPdf;
        /// <summary>
        /// certStore holds every certificate the library returned. signingCerts holds only those
        /// whose display name could be read, so item i of comboBoxCertificates always matches
        /// signingCerts[i]. Every lookup in this form indexes signingCerts with the combo's
        /// SelectedIndex and relies on that match.
        /// </summary>
        List<X509Certificate2> certStore = new List<X509Certificate2>();
        List<X509Certificate2> signingCerts = new List<X509Certificate2>();
        /// <summary>
        /// Captured on the UI thread when approve is clicked, so backgroundWorker2 reads a fixed
        /// certificate instead of reading the combo from its own thread.
        /// </summary>
        public X509Certificate2 selectedSigningCert;
        /// <summary>
        /// Captured on each certificate selection and read by backgroundWorker1, including when it
        /// restarts after a cancel, so the check always targets the most recent choice.
        /// </summary>
        public X509Certificate2 selectedCert;
        /// <summary>
        /// Seeds the save dialog's folder and file name, and is overwritten with the text box
        /// contents when approve is clicked. SignPdf receives it as the output path.
        /// </summary>
        public string savePath = String.Empty;
        /// <summary>
        /// Source PDF that SignPdf loads; the caller is expected to fill it before the form is
        /// shown.
        /// </summary>
        public string filePath = String.Empty;
        /// <summary>
        /// Passed to the signer as the signature's position. For a note with a font size it is
        /// grown in place first, e.g. size 12 adds 9 to its height and 7 to its width.
        /// </summary>
        public Rectangle rect = new Rectangle(0, 0, 0, 0);
        /// <summary>
        /// Passed unchanged to the signer as SignaturePage.
        /// </summary>
        public int page = 1;
        private System.ComponentModel.BackgroundWorker backgroundWorker1;
        private System.ComponentModel.BackgroundWorker backgroundWorker2;
        /// <summary>
        /// Written by SignPdf on the worker thread and read in backgroundWorker2_RunWorkerCompleted
        /// after the worker ends, which is what gates the OK result.
        /// </summary>
        private bool signFailed = false;
        #endregion Fields

        #region Constructors
        /// <summary>
        /// The two workers are created here rather than in InitializeComponent. Both report
        /// progress and accept cancellation requests, and their handlers do the certificate check
        /// and the signing respectively.
        /// </summary>
        public frm_ConfigPDFSignFile()
        {
            InitializeComponent();
            #region BackgroudWorker

            this.backgroundWorker1 = new System.ComponentModel.BackgroundWorker();
            this.backgroundWorker1.WorkerReportsProgress = true;
            this.backgroundWorker1.WorkerSupportsCancellation = true;
            this.backgroundWorker1.DoWork += new System.ComponentModel.DoWorkEventHandler(this.backgroundWorker1_DoWork);
            this.backgroundWorker1.ProgressChanged += new System.ComponentModel.ProgressChangedEventHandler(this.backgroundWorker1_ProgressChanged);
            this.backgroundWorker1.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(this.backgroundWorker1_RunWorkerCompleted);
            this.backgroundWorker2 = new System.ComponentModel.BackgroundWorker();
            this.backgroundWorker2.WorkerReportsProgress = true;
            this.backgroundWorker2.WorkerSupportsCancellation = true;
            this.backgroundWorker2.DoWork += new System.ComponentModel.DoWorkEventHandler(this.backgroundWorker2_DoWork);
            this.backgroundWorker2.ProgressChanged += new System.ComponentModel.ProgressChangedEventHandler(this.backgroundWorker2_ProgressChanged);
            this.backgroundWorker2.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(this.backgroundWorker2_RunWorkerCompleted);
            #endregion
        }

        #endregion Constructors

        #region Methods

        /// <summary>
        /// Approve stays disabled until btnSavePath_Click has put a non-blank path in the text box.
        /// </summary>
        private void frm_ConfigPDFSignFile_Load(object sender, EventArgs e)
        {
            btnAproove.Enabled = false;
            // false is passed straight through as the loader's validonly argument.
            LoadCertificates(false);
            LoadTemplate();
            // Setting this raises rdioHTCKy_CheckedChanged, which enables the template group. The
            // note group is disabled explicitly because its own handler may not run here.
            rdioHTCKy.Checked = true;
            this.groupHTGChu.Enabled = false;
            // Both spinners stay hidden until a background worker is started.
            this.picLoading.Visible = false;
            this.picloadSign.Visible = false;
        }

        /// <summary>
        /// Lấy danh sách chứng thư số
        /// </summary>
        /// <param name="validonly"></param>
        private void LoadCertificates(bool validonly)
        {
            // The combo and signingCerts are cleared together so their indexes keep matching after
            // a refresh.
            comboBoxCertificates.Items.Clear();
            signingCerts.Clear();
            certStore = NEACSignLib.Certificates.DigitalCertificate.LoadCertificate(validonly);
            foreach (X509Certificate2 x509 in certStore)
            {
                // A certificate whose name cannot be read throws before either Add, so it is left
                // out of both lists and the lists stay aligned.
                try
                {
                    comboBoxCertificates.Items.Add(x509.GetNameInfo(X509NameType.SimpleName, false));
                    signingCerts.Add(x509);
                }
                catch (Exception ex)
                {
                }
            }

            // The detail and status labels stay hidden until a certificate is selected again.
            lblInfoSignature.Visible = false;
            labelStatusCertificates.Visible = false;
        }

        /// <summary>
        /// Sự kiện khi nhấn chọn chứng thư số
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void comboBoxCertificates_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Builds the certificate details, records selectedCert and starts the status check on
            // backgroundWorker1. The preview is redrawn only after the check completes.
            try
            {
                this.labelStatusCertificates.Text = "";
                X509Certificate2 x509 = signingCerts[comboBoxCertificates.SelectedIndex];

                // GetNameInfo with forIssuer false gives the subject's simple name, and with true
                // gives the issuer's. The validity range uses NotBefore and NotAfter in short date
                // format.
                this.lblInfoSignature.Text = "Chủ sở hữu: " + signingCerts[comboBoxCertificates.SelectedIndex].GetNameInfo(X509NameType.SimpleName, false) + System.Environment.NewLine + System.Environment.NewLine +
                    "Đơn vị cấp phát: " + signingCerts[comboBoxCertificates.SelectedIndex].GetNameInfo(X509NameType.SimpleName, true) + System.Environment.NewLine + System.Environment.NewLine +
                    "Thời gian hiệu lực: " + signingCerts[comboBoxCertificates.SelectedIndex].NotBefore.ToShortDateString() + " đến " + signingCerts[comboBoxCertificates.SelectedIndex].NotAfter.ToShortDateString();
                this.lblInfoSignature.Visible = true;
                // Red is set before the check starts. Only a Good result in checkCertificate turns
                // it green, so every other status is shown in red.
                this.labelStatusCertificates.ForeColor = System.Drawing.Color.Red;
                selectedCert = signingCerts[comboBoxCertificates.SelectedIndex];
                // If a check is already running, this only requests a cancel. The check for the
                // newly chosen certificate starts when the running one completes.
                if (backgroundWorker1.IsBusy)
                {
                    this.backgroundWorker1.CancelAsync();
                }
                else
                {
                    picLoading.Visible = true;
                    this.backgroundWorker1.RunWorkerAsync();
                }
            }
            catch (Exception ex)
            {
                _logger.Error(ex);
                MessageBox.Show("Có lỗi xảy ra khi kiểm tra chứng thư số.", "Thông báo", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Sự kiện xem chứng thư số
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void linkViewCert_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            try
            {
                if (comboBoxCertificates.SelectedIndex >= 0)
                {
                    // Opens a copy of the selected certificate in the standard Windows certificate
                    // viewer.
                    X509Certificate2UI.DisplayCertificate(new X509Certificate2(signingCerts[comboBoxCertificates.SelectedIndex]));
                }
                else
                {
                    MessageBox.Show("Chưa chọn chứng thư số.", "Thông báo", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }
            }
            catch (Exception ex)
            {
                _logger.Error(ex);
                MessageBox.Show("Có lỗi xảy ra khi xem chứng thư số.", "Thông báo", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Sự kiện nhấn button làm mới danh sách chứng thư số
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void picRefresh_Click(object sender, EventArgs e)
        {
            // Reloads the certificate list, which also hides the detail and status labels.
            LoadCertificates(false);
        }

        /// <summary>
        /// Sựu kiện hiển thị hình thức chữ ký
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void rdioHTCKy_CheckedChanged(object sender, EventArgs e)
        {
            // Both radios sit in groupBox4, so at most one is checked at a time. Each handler
            // enables only its own settings group, which keeps the two groups mutually exclusive.
            if (rdioHTCKy.Checked)
            {
                this.groupHTCKy.Enabled = true;
            }
            else
            {
                this.groupHTCKy.Enabled = false;
            }
        }

        /// <summary>
        /// Sự kiện nhấn radiobutton hiển thị ghi chú
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void rdioHTGChu_CheckedChanged(object sender, EventArgs e)
        {
            if (rdioHTGChu.Checked)
            {
                this.groupHTGChu.Enabled = true;
            }
            else
            {
                this.groupHTGChu.Enabled = false;
            }
        }

        /// <summary>
        /// Sự kiện khi thay đổi mẫu chữ ký
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void cbxTemplate_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                // The combo is a DropDownList, so Text is always one of the template names that
                // LoadTemplate added.
                string templateName = cbxTemplate.Text;

                // LoadContentTemplate returns null only when reading fails. A name with no match
                // returns an empty nTemplate instead.
                nTemplate temp = LoadContentTemplate(templateName);
                if (temp == null)
                {
                    MessageBox.Show("Có lỗi xảy ra trong quá trình đọc mẫu ký ", "Thông báo", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }
                // The preview shows real certificate values when a certificate is selected, and
                // placeholder labels otherwise.
                if (comboBoxCertificates.SelectedIndex >= 0)
                {
                    X509Certificate2 x509 = signingCerts[comboBoxCertificates.SelectedIndex];
                    ShowLabel(temp, x509);
                }
                else
                {
                    ShowLabelTemp(temp);
                }
            }
            catch { }
        }

        /// <summary>
        /// Sự kiện quản lý mẫu chữ ký
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void linkMauChuKy_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // The template manager is shown modally. Templates are reloaded afterwards so that
            // added or edited templates appear in the combo.
            using (frm_Config frmCF = new frm_Config())
            {
                frmCF.ShowDialog();
            }
            LoadTemplate();
        }

        /// <summary>
        /// Sự kiện chọn kiểu chữ là in đậm
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void checkFontBold_CheckedChanged(object sender, EventArgs e)
        {
            // Both style checkboxes call the same method, which rebuilds the style from both boxes
            // instead of toggling one bit.
            showFontStyleNote();
        }

        /// <summary>
        /// Sự kiện chọn check kiểu chữ là nghiêng
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void checkFontIlique_CheckedChanged(object sender, EventArgs e)
        {
            showFontStyleNote();
        }

        /// <summary>
        /// Sự kiện theo sõi khi thay đổi kích thước font
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void checkSizeFontNote_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Every size item is an integer string, so int.Parse succeeds. The family and current
            // style are kept and only the size changes.
            txtGhiChu.Font = new System.Drawing.Font(txtGhiChu.Font.FontFamily, int.Parse(checkSizeFontNote.Text.ToString()), txtGhiChu.Font.Style);
        }

        /// <summary>
        /// Sự kiện khi nhấn btnSavePath lấy đường dẫn lưu file
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnSavePath_Click(object sender, EventArgs e)
        {
            try
            {
                // Cancelling the dialog keeps the previous text, so approve stays enabled if an
                // earlier path is still there.
                saveSingleDocument();
                if (!String.IsNullOrWhiteSpace(txtPathSave.Text.Trim()))
                {
                    btnAproove.Enabled = true;
                }
            }
            catch (Exception ex)
            {
                _logger.Error(ex);
                MessageBox.Show("Có lỗi xảy ra khi chọn đường dẫn lưu.", "Thông báo", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Sử lý chức năng chọn font chữ trong textbox ghi chú
        /// </summary>
        private void showFontStyleNote()
        {
            // The style is reset to Regular first, so the XOR steps below only add bits. With both
            // boxes checked it goes Regular, then Bold, then Bold|Italic.
            txtGhiChu.Font = new Font(txtGhiChu.Font, FontStyle.Regular);
            if (checkFontBold.Checked)
            {
                txtGhiChu.Font = new Font(txtGhiChu.Font, txtGhiChu.Font.Style ^ FontStyle.Bold);
            }
            if (checkFontIlique.Checked)
            {
                txtGhiChu.Font = new Font(txtGhiChu.Font, txtGhiChu.Font.Style ^ FontStyle.Italic);
            }
        }

        /// <summary>
        /// Tải danh sách mẫu ký
        /// </summary>
        private void LoadTemplate()
        {
            try
            {
                // Fills the combo with the Name attribute of each Template element under the root.
                // DefaultTemplate on the single SignerProfile element holds a position as text,
                // e.g. "1" selects the second template. Single() throws unless there is exactly
                // one SignerProfile, and the catch below rethrows to the caller.
                cbxTemplate.Items.Clear();

                XDocument xml = XDocument.Load(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), nFolder.fTemplate));
                List<string> value = (from x in xml.Root.Elements("Template").Attributes("Name")
                                      select (string)x).ToList();

                string SelectItem = xml.Descendants("SignerProfile").Single().Attribute("DefaultTemplate").Value;

                foreach (string item in value)
                {
                    cbxTemplate.Items.Add(item.ToString());

                    // The position is counted over all Template descendants. It agrees with the
                    // combo index when every template sits directly under the root. The first
                    // template with this name supplies the index.
                    int x = (from element in xml.Descendants("Template").Select((element, index) => new { Item = element, Index = index })
                             where element.Item.Attribute("Name").Value == item.ToString()
                             select element.Index).First();
                    if (x.ToString() == SelectItem)
                    {
                        // Setting SelectedIndex raises cbxTemplate_SelectedIndexChanged, which
                        // also draws the preview from the same template and certificate.
                        cbxTemplate.SelectedIndex = x;
                        nTemplate temp = LoadContentTemplate(item.ToString());
                        if (temp == null)
                        {
                            _logger.Error("LoadTemplate null");
                            MessageBox.Show("Có lỗi xảy ra trong quá trình đọc mẫu ký ", "Thông báo", MessageBoxButtons.OK, MessageBoxIcon.Error);
                            return;
                        }
                        if (comboBoxCertificates.SelectedIndex >= 0)
                        {
                            X509Certificate2 x509 = signingCerts[comboBoxCertificates.SelectedIndex];
                            ShowLabel(temp, x509);
                        }
                        else
                        {
                            ShowLabelTemp(temp);
                        }
                    }
                }
            }
            catch
            {
                // A bare throw keeps the original stack trace, so the failure reaches the caller,
                // e.g. the Load handler or the template manager link.
                throw;
            }
        }

        /// <summary>
        /// Tải nội dung mẫu ký
        /// </summary>
        /// <param name="nameTemplate"></param>
        /// <returns></returns>
        private nTemplate LoadContentTemplate(string nameTemplate)
        {
            // Reloads the XML file on every call. If several templates share the name, the last
            // match wins. A missing attribute or element throws, and the catch turns that into a
            // logged null.
            try
            {
                var template = from temp in (XDocument.Load(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), nFolder.fTemplate))).Descendants("Template") select temp;
                nTemplate nTemp = new nTemplate();
                foreach (var item in template)
                {
                    string templateName = item.Attribute("Name").Value;
                    if (templateName == nameTemplate)
                    {
                        nTemp = new nTemplate
                        {
                            Name = templateName,
                            AppearanceMode = item.Attribute("AppearanceMode").Value,
                            OrgProfile = item.Attribute("OrgProfile").Value,
                            SLabel = item.Attribute("SLabel").Value,
                            SEmail = item.Attribute("SEmail").Value,
                            SOrg = item.Attribute("SOrg").Value,
                            SUnit = item.Attribute("SUnit").Value,
                            Position = item.Element("Position").Value,
                            STime = item.Attribute("STime").Value,
                            Base64Images = item.Element("Base64Images").Value

                        };
                    }
                }
                return nTemp;
            }
            catch (Exception ex)
            {
                _logger.Error("Load Content Template " + ex.Message);
                return null;
            }
        }

        /// <summary>
        /// Hiển thị lên PictureList
        /// </summary>
        private void ShowLabel(nTemplate temp, X509Certificate2 x509)
        {
            // Renders the preview in lblThongTin from the template flags and the certificate's
            // values. count counts the optional lines that were enabled. With none the label moves
            // lower and uses 11pt, otherwise it sits at the top in 8pt. The AppearanceMode blocks
            // at the end then place the logo and label.
            int count = 0;
            bool isOThenOU = false;

            lblThongTin.Text = nLabelSignTemplate.lblNhan_NguoiKy_Sign + x509.GetNameInfo(X509NameType.SimpleName, false);
            // The nInfoCertificate helpers read OU and O from the subject string and the email
            // from the certificate.
            nInfoCertificate nInfoCer = new nInfoCertificate();
            // With the organisation profile, OU and O are added to the first line separated by
            // commas. isOThenOU then stops the later unit and org blocks from adding them again.
            if (temp.OrgProfile == "1")
            {
                lblThongTin.Text = nLabelSignTemplate.lblTCNhan_Sign + x509.GetNameInfo(X509NameType.SimpleName, false);
                if (temp.SLabel == "0")
                {
                    lblThongTin.Text = x509.GetNameInfo(X509NameType.SimpleName, false);
                }
                if (temp.SUnit == "1")
                {
                    String unitOU = nInfoCer.getOUCertificate(x509.Subject);
                    if (!String.IsNullOrEmpty(unitOU))
                    {
                        lblThongTin.Text += "," + unitOU;
                    }
                    // count rises whether or not an OU was found, so an enabled but empty field
                    // still selects the compact layout.
                    count++;
                }
                if (temp.SOrg == "1")
                {
                    String org = nInfoCer.getOCertificate(x509.Subject);
                    if (!String.IsNullOrEmpty(org))
                    {
                        lblThongTin.Text += "," + org;
                    }
                }
                isOThenOU = true;

            }
            if (temp.SLabel == "1")
            {
                if (temp.SEmail == "1")
                {
                    String Email = nInfoCer.getEmailCertificate(x509);
                    if (!String.IsNullOrEmpty(Email))
                    {
                        lblThongTin.Text += Environment.NewLine + nLabelSignTemplate.lblNhan_Email_Sign + Email;
                    }
                    count++;
                }
                if (temp.SUnit == "1" && !isOThenOU)
                {
                    String unitOU = nInfoCer.getOUCertificate(x509.Subject);
                    if (!String.IsNullOrEmpty(unitOU))
                    {
                        lblThongTin.Text += Environment.NewLine + nLabelSignTemplate.lblNhan_CoQuan_Sign + unitOU;
                    }
                    count++;
                }
                if (temp.SOrg == "1" && !isOThenOU)
                {
                    String org = nInfoCer.getOCertificate(x509.Subject);
                    if (!String.IsNullOrEmpty(org) && temp.SUnit == "1")
                    {
                        lblThongTin.Text += "," + org;
                    }
                    count++;
                }
                if (!String.IsNullOrEmpty(temp.Position))
                {
                    // Writes the prefixed position into nLabelSignTemplate.lblNhan_ChucVu, so
                    // later reads of that member see this template's value.
                    nLabelSignTemplate.lblNhan_ChucVu = "Chức vụ: " + temp.Position;
                    lblThongTin.Text += Environment.NewLine + nLabelSignTemplate.lblNhan_ChucVu;
                    count++;
                }
                if (temp.STime == "1")
                {
                    lblThongTin.Text = lblThongTin.Text + Environment.NewLine + nLabelSignTemplate.lblNhan_ThoiGianKy;
                    count++;
                }
                // The layout is chosen here only for modes with an image. Text-only mode "2" is
                // positioned by its own block further down.
                if (temp.AppearanceMode != "2")
                {
                    if (count == 0)
                    {
                        lblThongTin.Location = new Point(184, 52);
                        lblThongTin.Font = new System.Drawing.Font(this.Font.FontFamily, 11);
                    }
                    else
                    {
                        lblThongTin.Location = new Point(184, 14);
                        lblThongTin.Font = new System.Drawing.Font(this.Font.FontFamily, 8);
                    }
                }
            }
            // The no-label branch builds the same content without prefixes, starting again from
            // the bare subject name unless the organisation line was already written.
            if (temp.SLabel == "0")
            {
                if (!isOThenOU)
                {
                    lblThongTin.Text = x509.GetNameInfo(X509NameType.SimpleName, false);
                }
                if (temp.SEmail == "1")
                {
                    String Email = nInfoCer.getEmailCertificate(x509);
                    if (!String.IsNullOrEmpty(Email))
                    {
                        lblThongTin.Text += Environment.NewLine + Email;
                    }
                    count++;
                }
                if (temp.SUnit == "1")
                {
                    String unitOU = nInfoCer.getOUCertificate(x509.Subject);
                    if (!String.IsNullOrEmpty(unitOU))
                    {
                        lblThongTin.Text += Environment.NewLine + unitOU;
                    }
                    count++;
                }
                if (temp.SOrg == "1")
                {
                    String org = nInfoCer.getOCertificate(x509.Subject);
                    if (!String.IsNullOrEmpty(org) && temp.SUnit == "1")
                    {
                        lblThongTin.Text += "," + org;
                    }
                    count++;
                }
                if (!String.IsNullOrEmpty(temp.Position))
                {
                    nLabelSignTemplate.lblNhan_ChucVu = temp.Position;
                    lblThongTin.Text += Environment.NewLine + temp.Position;
                    count++;
                }
                if (temp.STime == "1")
                {
                    lblThongTin.Text += Environment.NewLine + nLabelSignTemplate.lbl_ThoiGianKy;
                    count++;
                }
                if (count == 0)
                {
                    lblThongTin.Location = new Point(184, 52);
                    lblThongTin.Font = new System.Drawing.Font(this.Font.FontFamily, 11);
                }
                else
                {
                    lblThongTin.Location = new Point(184, 14);
                    lblThongTin.Font = new System.Drawing.Font(this.Font.FontFamily, 8);
                }
            }
            // These blocks run last and override the location set above. Mode "0" always pins the
            // label to (184,14), so with count 0 it keeps the 11pt font but sits at the top. Mode
            // "1" shows only the image, and "2" shows only the text.
            if (temp.AppearanceMode == "0")
            {
                if (!lblThongTin.Visible)
                {
                    lblThongTin.Visible = true;
                }
                lblThongTin.Location = new Point(184, 14);
                if (!picLogoTemplate.Visible)
                {
                    picLogoTemplate.Visible = true;
                }
                picLogoTemplate.Width = 162;
            }
            if (temp.AppearanceMode == "1")
            {
                if (!picLogoTemplate.Visible)
                {
                    picLogoTemplate.Visible = true;
                }
                picLogoTemplate.Width = 398;
                lblThongTin.Visible = false;
            }
            if (temp.AppearanceMode == "2")
            {
                picLogoTemplate.Visible = false;
                if (!lblThongTin.Visible)
                {
                    lblThongTin.Visible = true;
                }
                lblThongTin.Location = new Point(15, 14);
            }
            // The logo is replaced only when the template carries an image. Otherwise the previous
            // image, initially the resource logo, stays.
            if (!String.IsNullOrEmpty(temp.Base64Images))
            {
                using (MemoryStream ms = new MemoryStream(Convert.FromBase64String(temp.Base64Images)))
                {
                    picLogoTemplate.Image = Image.FromStream(ms);
                }
            }
        }

        /// <summary>
        /// Hiển thị lên picturelist khi chưa chọn chứng thư số
        /// </summary>
        /// <param name="temp"></param>
        private void ShowLabelTemp(nTemplate temp)
        {
            // Mirrors ShowLabel, but uses placeholder labels from nLabelSignTemplate in place of
            // certificate values. It is used when no certificate is selected, so the preview still
            // shows which fields the template includes.
            int count = 0;
            bool isOThenOU = false;
            lblThongTin.Text = nLabelSignTemplate.lblNhan_NguoiKy;
            if (temp.OrgProfile == "1")
            {
                lblThongTin.Text = nLabelSignTemplate.lblTCNhan;
                if (temp.SLabel == "0")
                {
                    lblThongTin.Text = nLabelSignTemplate.lblTC;
                }
                if (temp.SUnit == "1")
                {
                    String unitOU = nLabelSignTemplate.lblTCNhan_DonVi;
                    if (!String.IsNullOrEmpty(unitOU))
                    {
                        lblThongTin.Text += "," + unitOU;
                    }
                    count++;
                }
                if (temp.SOrg == "1")
                {
                    String org = nLabelSignTemplate.lblTCNhan_CoQuan;
                    if (!String.IsNullOrEmpty(org))
                    {
                        lblThongTin.Text += "," + org;
                    }
                }
                isOThenOU = true;
            }
            if (temp.SLabel == "1")
            {
                if (temp.SEmail == "1")
                {
                    String email = nLabelSignTemplate.lblNhan_Email;
                    if (!String.IsNullOrEmpty(email))
                    {
                        lblThongTin.Text += Environment.NewLine + email;
                    }
                    count++;
                }
                if (temp.SOrg == "1" && !isOThenOU)
                {
                    String unitOU = nLabelSignTemplate.lblNhan_CoQuan;
                    if (!String.IsNullOrEmpty(unitOU) && temp.SUnit == "1")
                    {
                        lblThongTin.Text += Environment.NewLine + unitOU;
                    }
                    count++;
                }
                if (!String.IsNullOrEmpty(temp.Position))
                {
                    nLabelSignTemplate.lblNhan_ChucVu = "Chức vụ: " + temp.Position;
                    lblThongTin.Text += Environment.NewLine + nLabelSignTemplate.lblNhan_ChucVu;
                    count++;
                }
                if (temp.STime == "1")
                {
                    lblThongTin.Text = lblThongTin.Text + Environment.NewLine + nLabelSignTemplate.lblNhan_ThoiGianKy;
                    count++;
                }

                // As in ShowLabel, text-only mode "2" skips the count-based layout and is placed
                // by its own block below.
                if (temp.AppearanceMode != "2")
                {
                    if (count == 0)
                    {
                        lblThongTin.Location = new Point(184, 52);
                        lblThongTin.Font = new System.Drawing.Font(this.Font.FontFamily, 11);
                    }
                    else
                    {
                        lblThongTin.Location = new Point(184, 14);
                        lblThongTin.Font = new System.Drawing.Font(this.Font.FontFamily, 8);
                    }
                }
            }
            if (temp.SLabel == "0")
            {
                if (!isOThenOU)
                {
                    lblThongTin.Text = nLabelSignTemplate.lbl_NguoiKy;
                }
                if (temp.SEmail == "1")
                {
                    String email = nLabelSignTemplate.lbl_Email;
                    if (!String.IsNullOrEmpty(email))
                    {
                        lblThongTin.Text += Environment.NewLine + email;
                    }
                    count++;
                }
                if (temp.SOrg == "1")
                {
                    String unitOU = nLabelSignTemplate.lbl_CoQuan;
                    if (!String.IsNullOrEmpty(unitOU) && temp.SUnit == "1")
                    {
                        lblThongTin.Text += "," + unitOU;
                    }
                    count++;
                }
                if (!String.IsNullOrEmpty(temp.Position))
                {
                    nLabelSignTemplate.lblNhan_ChucVu = temp.Position;
                    lblThongTin.Text += Environment.NewLine + temp.Position;
                    count++;
                }
                if (temp.STime == "1")
                {
                    lblThongTin.Text += Environment.NewLine + nLabelSignTemplate.lbl_ThoiGianKy;
                    count++;
                }
                if (count == 0)
                {
                    lblThongTin.Location = new Point(184, 52);
                    lblThongTin.Font = new System.Drawing.Font(this.Font.FontFamily, 11);
                }
                else
                {
                    lblThongTin.Location = new Point(184, 14);
                    lblThongTin.Font = new System.Drawing.Font(this.Font.FontFamily, 8);
                }
            }
            // These final blocks decide visibility and width in the same way as ShowLabel: width
            // 162 for image plus text, and 398 for image only.
            if (temp.AppearanceMode == "0")
            {
                if (!lblThongTin.Visible)
                {
                    lblThongTin.Visible = true;
                }
                lblThongTin.Location = new Point(184, 14);
                if (!picLogoTemplate.Visible)
                {
                    picLogoTemplate.Visible = true;
                }
                picLogoTemplate.Width = 162;
            }
            if (temp.AppearanceMode == "1")
            {
                if (!picLogoTemplate.Visible)
                {
                    picLogoTemplate.Visible = true;
                }
                picLogoTemplate.Width = 398;
                lblThongTin.Visible = false;
            }
            if (temp.AppearanceMode == "2")
            {
                picLogoTemplate.Visible = false;
                if (!lblThongTin.Visible)
                {
                    lblThongTin.Visible = true;
                }
                lblThongTin.Location = new Point(15, 14);
            }
            if (!String.IsNullOrEmpty(temp.Base64Images))
            {
                using (MemoryStream ms = new MemoryStream(Convert.FromBase64String(temp.Base64Images)))
                {
                    picLogoTemplate.Image = Image.FromStream(ms);
                }
            }
        }

        /// <summary>
        /// Lấy lable text theo mẫu chữ ký
        /// </summary>
        /// <param name="temp"></param>
        /// <param name="x509"></param>
        /// <returns></returns>
        private string GetTextSignature(nTemplate temp, X509Certificate2 x509)
        {
            // Produces the text that is embedded in the signature, using the same flag logic as
            // the preview but with real values. Mode "1" is image only and returns an empty
            // string. Example: OrgProfile "0", SLabel "1", SEmail "1", STime "1" gives a prefixed
            // name line, a prefixed email line, and a prefixed line with the current time.
            string textContent = String.Empty;
            int count = 0;
            bool isOThenOU = false;
            nInfoCertificate nInfoCer = new nInfoCertificate();

            if (temp.AppearanceMode != "1")
            {
                textContent = nLabelSignTemplate.lblNhan_NguoiKy_Sign + x509.GetNameInfo(X509NameType.SimpleName, false);
                if (temp.OrgProfile == "1")
                {
                    textContent = (nLabelSignTemplate.lblTCNhan_Sign + x509.GetNameInfo(X509NameType.SimpleName, false));
                    if (temp.SLabel == "0")
                    {
                        textContent = x509.GetNameInfo(X509NameType.SimpleName, false);
                    }
                    if (temp.SUnit == "1")
                    {
                        String unitOU = nInfoCer.getOUCertificate(x509.Subject);
                        if (!String.IsNullOrEmpty(unitOU))
                        {
                            textContent += "," + unitOU;
                        }
                        count++;
                    }
                    if (temp.SOrg == "1")
                    {
                        String org = nInfoCer.getOCertificate(x509.Subject);
                        if (!String.IsNullOrEmpty(org))
                        {
                            textContent += "," + org;
                        }
                    }
                    isOThenOU = true;
                }

                if (temp.SLabel == "1")
                {
                    if (temp.SEmail == "1")
                    {
                        String Email = nInfoCer.getEmailCertificate(x509);
                        textContent += Environment.NewLine + nLabelSignTemplate.lblNhan_Email_Sign + Email;
                        count++;
                    }
                    if (temp.SUnit == "1" && !isOThenOU)
                    {
                        String unitOU = nInfoCer.getOUCertificate(x509.Subject);
                        if (!String.IsNullOrEmpty(unitOU))
                        {
                            textContent += Environment.NewLine + nLabelSignTemplate.lblNhan_CoQuan_Sign + unitOU;
                        }
                        count++;
                    }
                    if (temp.SOrg == "1" && !isOThenOU)
                    {
                        String org = nInfoCer.getOCertificate(x509.Subject);
                        if (!String.IsNullOrEmpty(org))
                        {
                            textContent += "," + org;
                        }
                        count++;
                    }
                    if (!String.IsNullOrEmpty(temp.Position))
                    {
                        textContent += Environment.NewLine + nLabelSignTemplate.lblNhan_ChucVu_Sign + temp.Position;
                        count++;
                    }
                    if (temp.STime == "1")
                    {
                        // The time is DateTime.Now formatted in the current culture when SignPdf
                        // runs, not when the template was chosen.
                        textContent += Environment.NewLine + nLabelSignTemplate.lblNhan_ThoiGianKy_Sign + System.DateTime.Now.ToString();
                        count++;
                    }
                }
                // In the unprefixed branch, values are appended even when a lookup returns
                // nothing, so an enabled field always adds its separator.
                if (temp.SLabel == "0")
                {
                    if (!isOThenOU)
                    {
                        textContent = x509.GetNameInfo(X509NameType.SimpleName, false);
                    }
                    if (temp.SEmail == "1")
                    {
                        String Email = nInfoCer.getEmailCertificate(x509);
                        textContent += Environment.NewLine + Email;
                        count++;
                    }
                    if (temp.SUnit == "1" && !isOThenOU)
                    {
                        String unitOU = nInfoCer.getOUCertificate(x509.Subject);
                        textContent += Environment.NewLine + unitOU;
                        count++;
                    }
                    if (temp.SOrg == "1" && !isOThenOU)
                    {
                        String org = nInfoCer.getOCertificate(x509.Subject);
                        textContent += "," + org;
                        count++;
                    }
                    if (!String.IsNullOrEmpty(temp.Position))
                    {
                        textContent += Environment.NewLine + temp.Position;
                        count++;
                    }
                    if (temp.STime == "1")
                    {
                        textContent += Environment.NewLine + System.DateTime.Now.ToString();
                        count++;
                    }

                }
            }

            return textContent;
        }

        /// <summary>
        /// Hàm save tên file
        /// </summary>
        private void saveSingleDocument()
        {
            // Opens the save dialog seeded from savePath and writes the chosen file name into
            // txtPathSave. AddExtension and the filter add .pdf when the user leaves it off.
            try
            {
                SaveFileDialog saveDg = new SaveFileDialog();
                // Errors from an unusable savePath are swallowed here, so the dialog still opens
                // with its default folder and name.
                try
                {
                    saveDg.InitialDirectory = Path.GetDirectoryName(savePath);
                    saveDg.FileName = Path.GetFileNameWithoutExtension(savePath);
                    Path.GetExtension(savePath);
                }
                catch { }
                saveDg.AddExtension = true;
                saveDg.Filter = "PDF Documents|*.pdf;";
                saveDg.Title = "Save the signed document";
                if (saveDg.ShowDialog() == DialogResult.OK)
                {
                    txtPathSave.Text = saveDg.FileName;
                }
            }
            catch (Exception ex)
            {
                _logger.Error(ex);
                // The error is logged here and rethrown as a plain Exception. btnSavePath_Click
                // catches it and shows its own message.
                throw new Exception();
            }
        }

        /// <summary>
        /// Sự kiện khi nhấn thoát
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnExit_Click(object sender, EventArgs e)
        {
            // Closing this way leaves DialogResult unset, so the caller does not see OK.
            Close();
        }

        /// <summary>
        /// Hàm lấy object brivaDorNote
        /// </summary>
        /// <returns></returns>
        private dalbeLix.Common.brivaDorNote getObjectSignNote()
        {
            // Copies the note settings into a brivaDorNote with 0/1 flags for bold and italic.
            // Size stays 0 when no size is chosen, and SignPdf then neither sets FontSize nor
            // grows rect.
            dalbeLix.Common.brivaDorNote signNote = new dalbeLix.Common.brivaDorNote();
            signNote.Content = txtGhiChu.Text.ToString().Trim();
            signNote.TypeBold = 0;
            signNote.TypeItalics = 0;
            signNote.Size = 0;
            if (checkFontBold.Checked)
            {
                signNote.TypeBold = 1;
            }
            if (checkFontIlique.Checked)
            {
                signNote.TypeItalics = 1;
            }
            if (checkSizeFontNote.SelectedIndex >= 0)
            {
                signNote.Size = int.Parse(checkSizeFontNote.Text.ToString());
            }

            return signNote;
        }

        /// <summary>
        /// Sự kiện ký số
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnAproove_Click(object sender, EventArgs e)
        {
            try
            {
                // With an empty certificate list the click does nothing.
                if (signingCerts.Count == 0)
                {
                    return;
                }
                btnAproove.Enabled = false;

                // If no certificate is selected, indexing with -1 throws and the catch below shows
                // the exception text.
                selectedSigningCert = signingCerts[comboBoxCertificates.SelectedIndex];
                // A certificate without an accessible private key cannot sign. The button is
                // re-enabled so the user can pick another.
                if (selectedSigningCert.PrivateKey == null)
                {
                    MessageBox.Show("Không tìm thấy Private key chứng thư số." + "\n", "Thông báo", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    btnAproove.Enabled = true;
                    return;
                }
                this.lblInfo.Text = "Đang ký số ....";

                // Only the object for the checked mode is refreshed here. SignPdf chooses the
                // template path whenever _tempPdf is non-null.
                if (rdioHTCKy.Checked)
                {
                    _tempPdf = LoadContentTemplate(cbxTemplate.Text);
                }
                if (rdioHTGChu.Checked)
                {
                    _ckyGhiChuPdf = getObjectSignNote();
                }

                // The path is read on the UI thread, because the worker must not touch the text
                // box.
                savePath = txtPathSave.Text.Trim();

                if (backgroundWorker2.IsBusy)
                {
                    this.backgroundWorker2.CancelAsync();
                }
                else
                {
                    // The spinner stays visible until the worker reports progress after SignPdf
                    // returns.
                    picloadSign.Visible = true;
                    this.backgroundWorker2.RunWorkerAsync();

                }
            }
            catch (Exception ex)
            {
                this.lblInfo.Text = "";
                MessageBox.Show("Lỗi :" + ex.Message, "Thông báo", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// PDF ký số
        /// </summary>
        /// <param name="_tempPdf"></param>
        /// <param name="_ckyGhiChuPdf"></param>
        /// <param name="_x509Sign"></param>
        /// <param name="_saveFile"></param>
        public void SignPdf(nTemplate _tempPdf, brivaDorNote _ckyGhiChuPdf, X509Certificate2 _x509Sign, String _saveFile)
        {
            // Every failure is caught, logged and shown here, and recorded in signFailed so the
            // dialog closes with OK only after a successful signing.
            signFailed = false;
            // Runs on backgroundWorker2's thread. A template sets the mode ("1" image only, "2"
            // text only, anything else 0), builds the text with GetTextSignature and supplies the
            // image. A note forces text-only mode with a font chosen from the bold and italic
            // flags. Every exception is caught here, so the worker itself completes without error.
            try
            {
                string text = string.Empty;
                string base64Img = string.Empty;

                int AppearanceMode = 0;
                int isFont = 0;
                int typeFontB = 0;
                int typeFontI = 0;
                int sizeFont = 0;

                // The default font is times.ttf in the font folder next to the executable, and the
                // note branch may replace it.
                string fontFile = Path.GetDirectoryName(System.Windows.Forms.Application.ExecutablePath) + "\\font\\times.ttf";
                NEACSignLib.Pdf.PdfSignature sign = new NEACSignLib.Pdf.PdfSignature();

                if (_tempPdf != null)
                {
                    if (_tempPdf.AppearanceMode == "1")
                    {
                        AppearanceMode = 1;
                    }
                    if (_tempPdf.AppearanceMode == "2")
                    {
                        AppearanceMode = 2;
                    }
                    text = GetTextSignature(_tempPdf, _x509Sign);

                    base64Img = _tempPdf.Base64Images;
                }
                else
                {
                    text = _ckyGhiChuPdf.Content;
                    AppearanceMode = 2;
                    isFont = 1;
                    typeFontB = _ckyGhiChuPdf.TypeBold;
                    // Bold alone picks arialbd and italic alone picks arialItalics. Both together
                    // are overridden to timesbolditalic, and neither keeps times.ttf.
                    if (typeFontB == 1)
                    {
                        fontFile = Path.GetDirectoryName(System.Windows.Forms.Application.ExecutablePath) + "\\font\\arialbd.ttf";
                    }
                    typeFontI = _ckyGhiChuPdf.TypeItalics;
                    if (typeFontI == 1)
                    {
                        fontFile = Path.GetDirectoryName(System.Windows.Forms.Application.ExecutablePath) + "\\font\\arialItalics.ttf";
                    }
                    if (typeFontB == 1 && typeFontI == 1)
                    {
                        fontFile = Path.GetDirectoryName(System.Windows.Forms.Application.ExecutablePath) + "\\font\\timesbolditalic.ttf";
                    }

                    sizeFont = _ckyGhiChuPdf.Size;
                }

                // nạp thông tin TSA
                XElement tsa = (from setting in XDocument.Load(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), nFolder.fTSA)).Descendants("SignTSA") select setting).Single();
                // Timestamping is used only when the SignTSA element's use child is "1". The
                // Single() above throws unless exactly one SignTSA exists, and that is caught as a
                // signing failure.
                String serverTSA = String.Empty;

                if (tsa.Element("use").Value == "1")
                {
                    serverTSA = tsa.Element("url").Value;
                }
                // lấy vị trí trang ký
                int pagetSign = page;
                     
                // The source document comes from the public filePath field, not from a parameter.
                sign.LoadPdfDocument(filePath);
                sign.DigitalSignatureCertificate = _x509Sign;

                // A null certificate is turned into a library exception message, which the catch
                // then shows to the user.
                if (sign.DigitalSignatureCertificate == null)
                {
                    throw new Exception(nExceptions.InputCertificateNotFound);
                }
                sign.FontFile = fontFile;
                sign.SignatureText = text;
                sign.SignaturePage = pagetSign;
                // Only a note with a chosen size changes the font size and grows the box. Example:
                // size 14 adds 11 to the height and 9 to the width. Because rect is a field, the
                // growth stays on the form.
                if (isFont == 1 && sizeFont > 0)
                {
                    sign.FontSize = sizeFont;
                    rect.Height = rect.Height + sizeFont - 3;
                    rect.Width = rect.Width + sizeFont - 5;
                }

                sign.SignatureAppearsOnAllPages = false;
                sign.SignatureAdvancedPosition = rect;

                // An image is embedded only when the template supplied one and the mode is not
                // text-only. Mode 0 puts it on the right side of the text, and mode 1 fills the
                // whole box.
                if (!String.IsNullOrEmpty(base64Img) && AppearanceMode != 2)
                {
                    byte[] imageData = Convert.FromBase64String(base64Img);
                    sign.SignatureImage = imageData;
                    if (AppearanceMode == 0)
                    {
                        sign.SignatureImageType = NEACSignLib.Pdf.SignatureImageType.RightSide;
                    }
                    if (AppearanceMode == 1)
                    {
                        sign.SignatureImageType = NEACSignLib.Pdf.SignatureImageType.FullPage;
                    }
                }

                // Signs with SHA-256 as a PKCS#7 signature with no long-term validation data
                // added.
                sign.HashAlgorithm = NEACSignLib.HashAlgorithm.SHA256;
                sign.PadesLtvLevel = NEACSignLib.Pdf.PadesLtvLevel.None;
                sign.SignatureStandard = NEACSignLib.Pdf.PdfSignatureStandard.Pkcs7;
                // The timestamp server is set only when one is configured, so the signature has no
                // timestamp otherwise.
                if (!String.IsNullOrEmpty(serverTSA))
                {
                    sign.TimeStamping.ServerUrl = new Uri(serverTSA);
                }
                //Signed PDF bytes
                File.WriteAllBytes(_saveFile, sign.ApplyDigitalSignature());
                // The message box is shown from the worker thread before the completion handler
                // closes the dialog.
                MessageBox.Show("Ký số thành công", "Thông báo", MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
            catch (Exception ex)
            {
                _logger.Error(ex);
                // Read by backgroundWorker2_RunWorkerCompleted, which then keeps the dialog open
                // and clears the status text.
                signFailed = true;
                MessageBox.Show("Ký số thất bại." + "\n" + ex.Message, "Thông báo", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Hàm kiểm tra chứng thư số
        /// </summary>
        /// <param name="x509"></param>
        private void checkCertificate(X509Certificate2 x509)
        {
            // Runs on backgroundWorker1's thread and checks the certificate with the library's
            // Local verification. Each update goes through Invoke because the label belongs to the
            // UI thread. Only Good sets green. A status not listed here leaves the text empty, as
            // the selection handler cleared it.
            try
            {
                NEACSignLib.Certificates.CertificateStatus certStatus = NEACSignLib.Certificates.DigitalCertificate.VerifyDigitalCertificate(x509, NEACSignLib.Certificates.VerificationType.Local);
                if (certStatus == NEACSignLib.Certificates.CertificateStatus.Good)
                {
                    this.labelStatusCertificates.Invoke(new Action(() =>
                    {
                        this.labelStatusCertificates.Text = "Tình trạng: Chứng thư số có hiệu lực";
                        this.labelStatusCertificates.ForeColor = System.Drawing.Color.Green;

                    }));

                }
                else if (certStatus == NEACSignLib.Certificates.CertificateStatus.Expired)
                {
                    this.labelStatusCertificates.Invoke(new Action(() =>
                    {
                        this.labelStatusCertificates.Text = "Tình trạng: Chứng thư số đã hết hạn";

                    }));
                }
                else if (certStatus == NEACSignLib.Certificates.CertificateStatus.Revoked)
                {
                    this.labelStatusCertificates.Invoke(new Action(() =>
                    {
                        this.labelStatusCertificates.Text = "Tình trạng: Chứng thư số đã bị thu hồi";

                    }));
                }
                else if (certStatus == NEACSignLib.Certificates.CertificateStatus.UnableToCheck)
                {
                    this.labelStatusCertificates.Invoke(new Action(() =>
                    {
                        this.labelStatusCertificates.Text = "Tình trạng: Không kiểm tra được tình trạng thu hồi chứng thư số.\nVui lòng kiểm tra lại đường truyền Internet.";

                    }));
                }
                else if (certStatus == NEACSignLib.Certificates.CertificateStatus.Unknown)
                {
                    this.labelStatusCertificates.Invoke(new Action(() =>
                    {
                        this.labelStatusCertificates.Text = "Tình trạng: Không tìm thấy thông tin kiểm tra trạng thái thu hồi chứng thư số. ";

                    }));
                }
                else if (certStatus == NEACSignLib.Certificates.CertificateStatus.InvalidChain)
                {
                    this.labelStatusCertificates.Invoke(new Action(() =>
                    {
                        this.labelStatusCertificates.Text = "Tình trạng: Chứng chỉ CA Root không hợp lệ. ";

                    }));
                }
            }
            catch
            {
                // A bare rethrow hands the original exception to the worker, which reports it in
                // RunWorkerCompleted's e.Error.
                throw;
            }
        }
        #endregion

        /// <summary>
        /// selectedCert is read when the check starts. Cancel is set from CancellationPending only
        /// after the check, so a selection made during the check turns this run into a cancelled
        /// completion.
        /// </summary>
        private void backgroundWorker1_DoWork(object sender, DoWorkEventArgs e)
        {
            checkCertificate(selectedCert);
            this.backgroundWorker1.ReportProgress(100);
            e.Cancel = this.backgroundWorker1.CancellationPending;
        }

        private void backgroundWorker1_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            // The spinner is left visible while a cancel is pending, because the worker is about
            // to restart for the newer selection.
            if (!backgroundWorker1.CancellationPending)
            {
                picLoading.Visible = false;
            }
        }

        private void backgroundWorker1_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // Example: select A, then select B while A is being checked. A's run finishes as
            // cancelled, the status is cleared, and the worker restarts, now reading B from
            // selectedCert.
            if (e.Cancelled)
            {
                this.labelStatusCertificates.Text = "";
                this.backgroundWorker1.RunWorkerAsync();
                return;
            }
            // After a completed check the status is shown and the preview is redrawn with the
            // checked certificate and the current template.
            this.labelStatusCertificates.Visible = true;
            nTemplate temp = LoadContentTemplate(cbxTemplate.Text);
            ShowLabel(temp, selectedCert);
        }

        private void backgroundWorker2_DoWork(object sender, DoWorkEventArgs e)
        {
            // SignPdf handles its own exceptions and records the outcome in signFailed, which the
            // completion handler reads.
            SignPdf(_tempPdf, _ckyGhiChuPdf, selectedSigningCert, savePath);
            // The progress handler ignores the percentage value and only hides the spinner.
            this.backgroundWorker2.ReportProgress(500);
        }

        private void backgroundWorker2_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            // The signing spinner is hidden once SignPdf has returned, unless a cancel has been
            // requested.
            if (!backgroundWorker2.CancellationPending)
            {
                picloadSign.Visible = false;
            }
        }

        /// <summary>
        /// Runs after every signing, whether it succeeded or failed, and closes the dialog with OK
        /// only when it succeeded.
        /// </summary>
        private void backgroundWorker2_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // The button is re-enabled in both cases, so a failed signing can be retried without
            // reopening the form.
            btnAproove.Enabled = true;
            if (signFailed || e.Error != null)
            {
                this.lblInfo.Text = "";
                return;
            }
            // Only a successful signing reaches here, so callers can treat OK as meaning the
            // signed file was written.
            this.DialogResult = DialogResult.OK;
            this.Close();
        }
    }
}

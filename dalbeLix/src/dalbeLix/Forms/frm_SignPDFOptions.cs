/*
 * Shows a modal dialog that picks a certificate and a signature appearance, then signs a PDF. On
 * load it fills the certificate list from DigitalCertificate.LoadCertificate and the template list
 * from an XML file under the roaming application-data folder. Choosing a certificate starts
 * backgroundWorker1, which runs an offline verification and rebuilds the preview label. Clicking
 * the sign button captures the certificate, the template or note, and the output path into fields.
 * backgroundWorker2 then hands them to SignPdf, which reads filePath, page and rect and writes the
 * signed bytes. The shared signSucceeded flag decides whether the dialog closes with
 * DialogResult.OK.
 */
using System;
using System.IO;
using System.Linq;
using System.Drawing;
using System.Xml.Linq;
using System.ComponentModel;
using System.Windows.Forms;
using System.Collections.Generic;
using System.Reflection;
using System.Security.Cryptography.X509Certificates;
using log4net;
using dalbeLix.Helpers;
using dalbeLix.Common;
using NEACSignLib.Pdf;
using NEACSignLib.Certificates;
using MetroFramework.Forms;
using NEACSignLib;

namespace dalbeLix.Forms
{
    /// <summary>
    /// SignPdf reads the public fields filePath, page and rect, but this class never assigns them,
    /// apart from rect growing in note mode. Any value other than the defaults therefore has to
    /// come from outside the form.
    /// </summary>
    public class frm_SignPDFOptions : MetroForm
    {
        /// <summary>
        /// The logger is keyed by the declaring type. Handlers log exceptions here before showing a
        /// generic message box, so the message box itself carries no detail.
        /// </summary>
        private static readonly ILog _logger = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        #region Khởi tạo biến 

        /// <summary>
        /// Runs the certificate verification off the UI thread. Its DoWork reads selectedCert, and
        /// its completion handler restarts it after a cancel.
        /// </summary>
        private BackgroundWorker backgroundWorker1;
        /// <summary>
        /// Runs SignPdf off the UI thread. DoWork reads the fields that btnAproove_Click fills just
        /// before it calls RunWorkerAsync.
        /// </summary>
        private BackgroundWorker backgroundWorker2;
        /// <summary>
        /// Set from the template combo on each sign click in signature mode. In SignPdf a non-null
        /// value selects template mode over note mode.
        /// </summary>
        public nTemplate _tempPdf;
        /// <summary>
        /// Built from the note controls on each sign click in note mode. SignPdf reads it only when
        /// _tempPdf is null.
        /// </summary>
        public brivaDorNote _ckyGhiChuPdf;
        /// <summary>
        /// The certificate that is actually signed with. It is copied from signingCerts at click
        /// time, so a later change in the combo does not affect a run already started.
        /// </summary>
        public X509Certificate2 selectedSigningCert;
        /// <summary>
        /// The certificate being verified and previewed. It is overwritten on every combo
        /// selection, and a restarted check picks up the latest value.
        /// </summary>
        public X509Certificate2 selectedCert;
        /// <summary>
        /// Holds everything LoadCertificate returned, including any certificate that was later
        /// skipped because its name could not be read.
        /// </summary>
        private List<X509Certificate2> certStore = new List<X509Certificate2>();
        private List<X509Certificate2> signingCerts = new List<X509Certificate2>();
        /// <summary>
        /// The status from the last verification. It is written on the worker thread inside
        /// checkCertificate and read there to choose the message.
        /// </summary>
        private CertificateStatus icheck;

        /// <summary>
        /// Đường dẫn lưu tạm thời file nguồn
        /// </summary>
        public string savePath = string.Empty;

        /// <summary>
        /// Nơi lưu file ký
        /// </summary>
        public string filePath = string.Empty;

        /// <summary>
        /// Tọa độ được vẽ trên pdf
        /// </summary>
        public Rectangle rect = new Rectangle(0, 0, 0, 0);

        /// <summary>
        /// Trang đặt chữ ký
        /// </summary>
        public int page = 1;

        #endregion

        /// <summary>
        /// Both workers are created once per form instance and report progress. Each
        /// ProgressChanged handler hides its loading image, and cancellation is used only as a
        /// signal to restart or to ignore a second click.
        /// </summary>
        public frm_SignPDFOptions()
        {
            // The designer code has to run first, because the worker handlers and the Load handler
            // touch controls it creates.
            InitializeComponent();

            // The certificate-check worker. Its completion handler may call RunWorkerAsync again,
            // which is allowed because IsBusy is already false inside RunWorkerCompleted.
            backgroundWorker1 = new BackgroundWorker();
            backgroundWorker1.WorkerReportsProgress = true;
            backgroundWorker1.WorkerSupportsCancellation = true;
            backgroundWorker1.DoWork += new DoWorkEventHandler(backgroundWorker1_DoWork);
            backgroundWorker1.ProgressChanged += new ProgressChangedEventHandler(backgroundWorker1_ProgressChanged);
            backgroundWorker1.RunWorkerCompleted += new RunWorkerCompletedEventHandler(backgroundWorker1_RunWorkerCompleted);

            // The signing worker. Its completion handler re-enables the sign button and closes the
            // dialog with OK only after a successful write.
            backgroundWorker2 = new BackgroundWorker();
            backgroundWorker2.WorkerReportsProgress = true;
            backgroundWorker2.WorkerSupportsCancellation = true;
            backgroundWorker2.DoWork += new DoWorkEventHandler(backgroundWorker2_DoWork);
            backgroundWorker2.ProgressChanged += new ProgressChangedEventHandler(backgroundWorker2_ProgressChanged);
            backgroundWorker2.RunWorkerCompleted += new RunWorkerCompletedEventHandler(backgroundWorker2_RunWorkerCompleted);
        }

        #region Sự kiện

        /// <summary>
        /// + Load dữ liệu cho dialog
        /// </summary>
        private void frm_SignPDFOptions_Load(object sender, EventArgs e)
        {
            // The sign button stays disabled until a certificate check reports Valid.
            btnAproove.Enabled = false;
            // After this call the combo has no selection. LoadTemplate below therefore sees
            // SelectedIndex -1 and builds the placeholder preview through ShowLabelTemp, not the
            // certificate preview.
            LoadCertificates(false);
            // The templates load after the certificates because the default template's preview
            // depends on whether a certificate is selected.
            LoadTemplate();
            // Checking this radio fires rdioHTCKy_CheckedChanged, which shows the signature panel
            // and hides the note panel.
            rdioHTCKy.Checked = true;
            picLoading.Visible = false;
            picloadSign.Visible = false;
            // The note panel is hidden explicitly as well, in case the radio was already checked
            // and the CheckedChanged event did not fire.
            panelHTGhiChu.Visible = false;
        }

        /// <summary>
        /// + Load chứng thư số từ windows store và thiết bị thẻ chữ ký
        /// </summary>
        private void LoadCertificates(bool validonly)
        {
            // Both lists are rebuilt from scratch on every call, so a refresh reflects cards
            // inserted or removed since the last load.
            comboBoxCertificates.Items.Clear();
            signingCerts.Clear();
            // The combo box and signingCerts are filled in step. A certificate whose name lookup
            // throws is skipped in both, so their indexes stay aligned.
            certStore = DigitalCertificate.LoadCertificate(validonly);
            // Each certificate is added to the combo under its subject simple name. Two
            // certificates with the same holder name therefore appear as identical entries, told
            // apart only by position.
            foreach (X509Certificate2 cert in certStore)
            {
                try
                {
                    comboBoxCertificates.Items.Add(cert.GetNameInfo(X509NameType.SimpleName, false));
                    signingCerts.Add(cert);
                }
                catch (Exception) { }
            }
            // No certificate is selected after a reload, so the detail and status labels are
            // hidden until the next selection shows them again.
            lblInfoSignature.Visible = false;
            labelStatusCertificates.Visible = false;
        }

        /// <summary>
        /// + Chọn chứng thư số
        /// </summary>
        private void comboBoxCertificates_SelectedIndexChanged(object sender, EventArgs e)
        {
            // An exception here, including an index of -1 into signingCerts, is logged and
            // reported, and the sign button stays disabled.
            try
            {
                // Clearing the status and disabling the button first keeps a Valid result from the
                // previous certificate from showing while the new check runs.
                labelStatusCertificates.Text = "";
                btnAproove.Enabled = false;
                X509Certificate2 x509Sign = signingCerts[comboBoxCertificates.SelectedIndex];
                // Passing true to GetNameInfo returns the issuer's simple name rather than the
                // subject's. The validity dates come from NotBefore and NotAfter in the local
                // short date format.
                lblInfoSignature.Text = "Chủ sở hữu: " + signingCerts[comboBoxCertificates.SelectedIndex].GetNameInfo(X509NameType.SimpleName, false) + Environment.NewLine + Environment.NewLine +
                   "Đơn vị cấp phát: " + signingCerts[comboBoxCertificates.SelectedIndex].GetNameInfo(X509NameType.SimpleName, true) + Environment.NewLine + Environment.NewLine +
                   "Thời gian hiệu lực: " + signingCerts[comboBoxCertificates.SelectedIndex].NotBefore.ToShortDateString() + " đến " + signingCerts[comboBoxCertificates.SelectedIndex].NotAfter.ToShortDateString();

                lblInfoSignature.Visible = true;
                // Red is the default colour for any status text. checkCertificate switches it to
                // green only for a Valid result.
                labelStatusCertificates.ForeColor = Color.Red;

                // The background check reads selectedCert, so it must be assigned before
                // RunWorkerAsync.
                selectedCert = signingCerts[comboBoxCertificates.SelectedIndex];
                // If a check is already running, this call only requests cancellation. The check
                // for the newly selected certificate starts when the running one completes.
                if (backgroundWorker1.IsBusy)
                    backgroundWorker1.CancelAsync();
                else
                {
                    // The loading image stays visible until backgroundWorker1_ProgressChanged
                    // hides it after a check that was not cancelled.
                    picLoading.Visible = true;
                    backgroundWorker1.RunWorkerAsync();
                }
            }
            catch(Exception ex)
            {
                _logger.Error(ex);
                MessageBox.Show("Có lỗi xảy ra khi kiểm tra chứng thư số.", "Thông báo", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// + Xem Chi tiết chứng thư số đã chọn
        /// </summary>
        private void linkViewCert_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            try
            {
                // With no selection, SelectedIndex is -1, and the user gets a warning instead of
                // an out-of-range index.
                if (comboBoxCertificates.SelectedIndex >= 0)
                    X509Certificate2UI.DisplayCertificate(new X509Certificate2(signingCerts[comboBoxCertificates.SelectedIndex]));
                else
                    MessageBox.Show("Chưa chọn chứng thư số.", "Thông báo", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
            catch (Exception ex)
            {
                _logger.Error(ex);
                MessageBox.Show("Có lỗi xảy ra khi xem chứng thư số.", "Thông báo", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// + Lấy lại chứng thư số của thiết bị
        /// </summary>
        private void picRefresh_Click(object sender, EventArgs e)
        {
            // Only the certificate list is reloaded. The template list and the current preview
            // stay as they are.
            LoadCertificates(false);
        }

        /// <summary>
        /// + Chọn hình thức hiển thị chữ ký
        /// </summary>
        private void rdioHTCKy_CheckedChanged(object sender, EventArgs e)
        {
            // The two radio handlers mirror each other. Moving the selection fires both, and both
            // leave exactly one of the two panels visible.
            if (rdioHTCKy.Checked)
            {
                panelHTChuKy.Visible = true;
                panelHTGhiChu.Visible = false;
            }
            else
            {
                panelHTChuKy.Visible = false;
                panelHTGhiChu.Visible = true;
            }
        }

        /// <summary>
        /// + Chọn hình thức ghi chú
        /// </summary>
        private void rdioHTGChu_CheckedChanged(object sender, EventArgs e)
        {
            // Showing the note panel while hiding the signature panel lets the docked footer move
            // up into the space the hidden panel frees.
            if (rdioHTGChu.Checked)
            {
                panelHTGhiChu.Visible = true;
                panelHTChuKy.Visible = false;
            }
            else
            {
                panelHTGhiChu.Visible = false;
                panelHTChuKy.Visible = true;
            }
        }

        /// <summary>
        /// + Chọn mẫu chữ ký
        /// </summary>
        private void cbxTemplate_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                // The selected template name is used as the lookup key, and LoadContentTemplate
                // re-reads the XML file on every change of selection.
                string nameTemplate = cbxTemplate.Text;
                nTemplate temp = LoadContentTemplate(nameTemplate);
                // A null result means the file or one of the template's required attributes could
                // not be read. A name with no matching template returns a blank object and is not
                // reported.
                if(temp == null)
                {
                    MessageBox.Show("Có lỗi xảy ra trong quá trình đọc mẫu ký ", "Thông báo", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }
                // With a certificate selected the preview shows real subject fields. Without one
                // it shows the placeholder labels from nLabelSignTemplate.
                if (comboBoxCertificates.SelectedIndex >= 0)
                {
                    X509Certificate2 x509Sign = signingCerts[comboBoxCertificates.SelectedIndex];
                    ShowLabel(temp, x509Sign);
                }
                else
                    ShowLabelTemp(temp);
            }
            catch { }
        }

        /// <summary>
        /// + Quản lý template chữ ký
        /// </summary>
        private void linkMauChuKy_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // The template list is reloaded after the config dialog closes, so edits made there
            // show up immediately.
            using (frm_Config frm = new frm_Config())
            {
                // The config dialog is modal, so LoadTemplate below runs only after it closes.
                frm.ShowDialog();
            }
            LoadTemplate();
        }

        #region Font chữ ký

        /// <summary>
        /// + Font style cho chữ ký.
        /// + Hiển thị in nghiêng in đậm ghi chú
        /// </summary>
        private void checkFontBold_CheckedChanged(object sender, EventArgs e)
        {
            // Both style check boxes share one routine, which rebuilds the style from regular
            // every time rather than toggling a single flag.
            showFontStyleNote();
        }

        /// <summary>
        /// Font style cho chữ ký.
        /// Hiển thị in nghiêng in đậm ghi chú
        /// </summary>
        private void checkFontIlique_CheckedChanged(object sender, EventArgs e)
        {
            // Italic takes the same path as bold, so the order in which the boxes are ticked does
            // not change the result.
            showFontStyleNote();
        }

        /// <summary>
        /// + Chọn kích thước của chữ ký
        /// </summary>
        private void checkSizeFontNote_SelectedIndexChanged(object sender, EventArgs e)
        {
            // The font is reset to regular before the checked styles are applied. With the reset,
            // XOR adds each style exactly once instead of toggling a style that is already set.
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
        /// + Hiển thị in nghiêng in đậm ghi chú
        /// </summary>
        private void showFontStyleNote()
        {
            // For example, with both boxes ticked the font goes from Regular to Bold and then to
            // Bold|Italic. With neither ticked it stays Regular. The preview font size is never
            // changed here; the chosen size reaches only the object built in getObjectSignNote.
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

        #endregion

        #endregion

        #region Hiển thị dữ liệu mẫu chữ ký

        /// <summary>
        /// + Load danh sách mẫu ký
        /// </summary>
        private void LoadTemplate()
        {
            try
            {
                // Clearing first keeps a reload after the config dialog from duplicating entries.
                cbxTemplate.Items.Clear();

                // XDocument.Load throws when the file is missing or malformed. That exception
                // escapes this method, including during form Load.
                XDocument xdoc = XDocument.Load(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), nFolder.fTemplate));
                // Only Template elements that are direct children of the root are listed. The
                // index lookup below counts Template elements at any depth, so the two agree only
                // when every Template sits directly under the root.
                List<string> list = xdoc.Root.Elements("Template").Attributes("Name").Select(x => (string)x).ToList();

                // Single() throws unless there is exactly one SignerProfile. DefaultTemplate holds
                // the position of the template in document order, not its name.
                string templateDefaultName = xdoc.Descendants("SignerProfile").Single().Attribute("DefaultTemplate").Value;

                // Names are added in document order, so the combo position of each name matches
                // its position among the Template elements.
                foreach (var item in list)
                {
                    // The item is added before the default check. Setting SelectedIndex to the
                    // current position is then within range, because Items.Count is already at
                    // least that position plus one.
                    cbxTemplate.Items.Add(item.ToString());

                    // Returns the position of the first Template with this name. If names repeat,
                    // both copies match the first index.
                    var Indexs = xdoc.Descendants("Template").Select((element, index) => new { Item = element, Index = index }).Where(x => x.Item.Attribute("Name").Value == item.ToString()).Select(x => x.Index).First();
                    // Index and default are compared as strings, so "0" matches only the first
                    // template.
                    if (Indexs.ToString() == templateDefaultName)
                    {
                        // For example, with DefaultTemplate "2", the third name has index 2, three
                        // items exist, and item 2 is selected. This also fires
                        // cbxTemplate_SelectedIndexChanged, so the default preview is built twice.
                        cbxTemplate.SelectedIndex = Indexs;
                        // The template is loaded again by name. If names repeat,
                        // LoadContentTemplate returns the last match while the index above points
                        // at the first.
                        nTemplate temp = LoadContentTemplate(item.ToString());
                        if(temp == null)
                        {
                            _logger.Error("LoadTemplate null");
                            MessageBox.Show("Có lỗi xảy ra trong quá trình đọc mẫu ký ", "Thông báo", MessageBoxButtons.OK, MessageBoxIcon.Error);
                            // This return stops the loop, so templates after the default are not
                            // added to the list.
                            return;
                        }
                        // On first load no certificate is selected yet, so this branch falls to
                        // ShowLabelTemp.
                        if (comboBoxCertificates.SelectedIndex >= 0)
                        {
                            X509Certificate2 x509Sign = signingCerts[comboBoxCertificates.SelectedIndex];
                            ShowLabel(temp, x509Sign);
                        }
                        else
                            ShowLabelTemp(temp);
                    }
                }
            }
            catch
            {
                // A missing or malformed template file propagates out of Load.
                throw;
            }
        }

        /// <summary>
        /// + Lấy nội dung mẫu ký từ file mẫu chữ ký
        /// </summary>
        private nTemplate LoadContentTemplate(string nameTemplate)
        {
            try
            {
                // The file is read again on every call, so edits saved by the config dialog are
                // picked up without any cache.
                XDocument xdoc = XDocument.Load(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), nFolder.fTemplate));
                // Descendants matches Template elements at any depth, not only children of the
                // root.
                var elementTemplates = xdoc.Descendants("Template");
                // If no template matches, a blank nTemplate is returned rather than null. null
                // means the file or a required attribute could not be read.
                nTemplate temp = new nTemplate();
                foreach (var iItem in elementTemplates)
                {
                    // A Template without a Name attribute makes Value throw, and the whole lookup
                    // returns null through the catch.
                    string name = iItem.Attribute("Name").Value;
                    // Later duplicates overwrite earlier ones, so the last template with a
                    // matching name wins.
                    if (name == nameTemplate)
                    {
                        // Every listed attribute and both child elements are required. A single
                        // missing one throws a NullReferenceException, which the catch turns into
                        // null for the whole lookup.
                        temp = new nTemplate()
                        {
                            Name = name,
                            AppearanceMode = iItem.Attribute("AppearanceMode").Value,
                            OrgProfile = iItem.Attribute("OrgProfile").Value,
                            SLabel = iItem.Attribute("SLabel").Value,
                            SEmail = iItem.Attribute("SEmail").Value,
                            SOrg = iItem.Attribute("SOrg").Value,
                            SUnit = iItem.Attribute("SUnit").Value,
                            Position = iItem.Element("Position").Value,
                            STime = iItem.Attribute("STime").Value,
                            Base64Images = iItem.Element("Base64Images").Value
                        };
                    }
                }
                return temp;
            }
            catch(Exception ex)
            {
                // Only the message is logged, and the caller receives null rather than the
                // exception.
                _logger.Error("Load Content Template " + ex.Message);
                return null;
            }
        }

        /// <summary>
        /// + Hiển thị các tùy chỉnh trên mẫu chữ ký label
        /// </summary>
        private void ShowLabel(nTemplate temp, X509Certificate2 x509)
        {
            // iSlabel counts the optional fields the template asks for, even when a field turns
            // out empty. The count drives only the font and position choice. For example, a
            // template with only STime set gives iSlabel 1 and the small layout.
            int iSlabel = 0;
            // Set once the organisation-profile first line has been built. The labelled branch
            // then leaves out its separate unit and organisation lines.
            bool ckOGNhan = false;
            // The default first line is the signer label followed by the subject simple name. The
            // organisation-profile branch below may replace it.
            lblThongTin.Text = nLabelSignTemplate.lblNhan_NguoiKy_Sign + x509.GetNameInfo(X509NameType.SimpleName, false);

            nInfoCertificate infoCer = new nInfoCertificate();
            // In organisation profile mode the unit and organisation are appended on the first
            // line. ckOGNhan then stops the labelled block from adding them a second time.
            if (temp.OrgProfile == "1")
            {
                // In organisation-profile mode a different prefix replaces the signer label.
                // SLabel "0" removes the prefix entirely.
                lblThongTin.Text = nLabelSignTemplate.lblTCNhan_Sign + x509.GetNameInfo(X509NameType.SimpleName, false);

                if (temp.SLabel == "0")
                {
                    lblThongTin.Text = x509.GetNameInfo(X509NameType.SimpleName, false);
                }

                if (temp.SUnit == "1")
                {
                    // The unit and organisation are parsed from the Subject distinguished-name
                    // string by nInfoCertificate. An empty result adds nothing to the text but
                    // still counts toward iSlabel.
                    var unit = infoCer.getOUCertificate(x509.Subject);
                    if (!string.IsNullOrEmpty(unit))
                    {
                        lblThongTin.Text += "," + unit;
                    }
                    iSlabel++;
                }
                if (temp.SOrg == "1")
                {
                    // The organisation is added to the first line, but unlike the unit it does not
                    // increment iSlabel.
                    var org = infoCer.getOCertificate(x509.Subject);
                    if (!string.IsNullOrEmpty(org))
                    {
                        lblThongTin.Text += "," + org;
                    }
                }
                ckOGNhan = true;
            }

            // SLabel "1" prefixes each added line with its label. The "0" branch below adds the
            // bare values.
            if (temp.SLabel == "1")
            {
                // Hiển thị nhãn
                // Email
                if (temp.SEmail == "1")
                {
                    // The email comes from the certificate object itself rather than from its
                    // Subject string.
                    var tempEmail = infoCer.getEmailCertificate(x509);
                    if (!string.IsNullOrEmpty(tempEmail))
                    {
                        lblThongTin.Text += Environment.NewLine + nLabelSignTemplate.lblNhan_Email_Sign + tempEmail;
                    }
                    iSlabel++;
                }

                // Đơn vị
                if (temp.SUnit == "1" && ckOGNhan == false)
                {
                    var tempUnit = infoCer.getOUCertificate(x509.Subject);
                    if (!string.IsNullOrEmpty(tempUnit))
                    {
                        lblThongTin.Text += Environment.NewLine + nLabelSignTemplate.lblNhan_CoQuan_Sign + tempUnit;
                    }
                    iSlabel++;
                }
                // Cơ quan
                if (temp.SOrg == "1" && ckOGNhan == false)
                {
                    var tempOrG = infoCer.getOCertificate(x509.Subject);
                    if (!string.IsNullOrEmpty(tempOrG))
                    {
                        // The organisation is appended only when the unit is shown too, so it
                        // always follows the unit line.
                        if (temp.SUnit == "1")
                        {
                            lblThongTin.Text += "," + tempOrG;
                        }
                    }
                    iSlabel++;
                }
                // Chức vụ
                if (!string.IsNullOrEmpty(temp.Position))
                {
                    // The position text is stored in nLabelSignTemplate.lblNhan_ChucVu with a
                    // fixed prefix and then appended from there.
                    nLabelSignTemplate.lblNhan_ChucVu = "Chức vụ: " + temp.Position;
                    lblThongTin.Text += Environment.NewLine + nLabelSignTemplate.lblNhan_ChucVu;
                    iSlabel++;
                }
                // Thời gian ký đồng thời đóng dấu
                if (temp.STime == "1")
                {
                    lblThongTin.Text += Environment.NewLine + nLabelSignTemplate.lblNhan_ThoiGianKy;
                    iSlabel++;
                }
                // Mode 2 is text only, so the fixed label positions beside the logo are not
                // applied.
                if (temp.AppearanceMode != "2")
                {
                    // With no extra lines the single name line is centred vertically and enlarged.
                    // For example, it moves to y=52 at size 11 instead of y=14 at size 8.
                    if (iSlabel == 0)
                    {
                        lblThongTin.Location = new Point(184, 52);
                        lblThongTin.Font = new Font(this.Font.FontFamily, 11);
                    }
                    else
                    {
                        lblThongTin.Location = new Point(184, 14);
                        lblThongTin.Font = new Font(this.Font.FontFamily, 8);
                    }
                }
            }
            // In unlabelled mode the first line becomes the bare name, unless the
            // organisation-profile branch has already built it.
            if (temp.SLabel == "0")
            {
                if (!ckOGNhan)
                {
                    lblThongTin.Text = x509.GetNameInfo(X509NameType.SimpleName, false);
                }
                // Email
                if (temp.SEmail == "1")
                {
                    var TempEmail = infoCer.getEmailCertificate(x509);
                    if (!string.IsNullOrEmpty(TempEmail))
                    {
                        lblThongTin.Text += Environment.NewLine + TempEmail;
                    }
                    iSlabel++;
                }
                // Đơn vị
                if (temp.SUnit == "1")
                {
                    var tempUnit = infoCer.getOUCertificate(x509.Subject);
                    if (!string.IsNullOrEmpty(tempUnit))
                    {
                        // The unit goes on its own line here without checking ckOGNhan.
                        lblThongTin.Text += Environment.NewLine + tempUnit;
                    }
                    iSlabel++;
                }
                // Cơ quan
                if (temp.SOrg == "1")
                {
                    var tempOrG = infoCer.getOCertificate(x509.Subject);
                    if (!string.IsNullOrEmpty(tempOrG) && temp.SUnit == "1")
                    {
                        lblThongTin.Text += "," + tempOrG;
                    }
                    iSlabel++;
                }
                // Chức vụ
                if (!string.IsNullOrEmpty(temp.Position))
                {
                    nLabelSignTemplate.lblNhan_ChucVu = temp.Position;
                    lblThongTin.Text += Environment.NewLine + temp.Position;
                    iSlabel++;
                }
                // Thời gian ký đồng thời đóng dấu
                if (temp.STime == "1")
                {
                    lblThongTin.Text += Environment.NewLine + nLabelSignTemplate.lbl_ThoiGianKy;
                    iSlabel++;
                }
                // Unlike the labelled branch, this layout runs for every appearance mode. Mode 2
                // later moves the label to x=15 but keeps the font chosen here.
                if (iSlabel == 0)
                {
                    lblThongTin.Location = new Point(184, 52);
                    lblThongTin.Font = new Font(this.Font.FontFamily, 11);
                }
                else
                {
                    lblThongTin.Location = new Point(184, 14);
                    lblThongTin.Font = new Font(this.Font.FontFamily, 8);
                }
            }

            // Mode 0 always pins the text to y=14 after the layout step. A template with no extra
            // fields therefore keeps the size-11 font but loses the centred y=52 position.
            if (temp.AppearanceMode == "0")
            {
                if (!lblThongTin.Visible)
                    lblThongTin.Visible = true;

                lblThongTin.Location = new Point(184, 14);
                if (!picLogoTemplate.Visible)
                    picLogoTemplate.Visible = true;
                // Mode 0 shares the preview between a 162-wide logo and the text. Mode 1 gives the
                // logo 398 and hides the text.
                picLogoTemplate.Width = 162;
            }
            if (temp.AppearanceMode == "1")
            {
                if (!picLogoTemplate.Visible)
                    picLogoTemplate.Visible = true;
                picLogoTemplate.Width = 398;
                lblThongTin.Visible = false;
            }
            if (temp.AppearanceMode == "2")
            {
                // Mode 2 hides the logo and moves the text to x=15, close to the left edge of the
                // preview panel.
                picLogoTemplate.Visible = false;
                if (!lblThongTin.Visible)
                    lblThongTin.Visible = true;
                lblThongTin.Location = new Point(15, 14);
            }
            // A template without an image keeps whatever image the box already shows.
            if (!string.IsNullOrEmpty(temp.Base64Images))
            {
                // Invalid base64 throws a FormatException here. The exception leaves ShowLabel and
                // reaches its caller, which is swallowed in the template combo handler.
                var bytes = Convert.FromBase64String(temp.Base64Images);
                using (var stream = new MemoryStream(bytes))
                {
                    picLogoTemplate.Image = Image.FromStream(stream);
                }
            }
        }

        /// <summary>
        /// + Hiển thị các tùy chỉnh trên mẫu chữ ký khi chưa chọn chứng thư số
        /// </summary>
        private void ShowLabelTemp(nTemplate temp)
        {
            // This mirrors ShowLabel, with the fixed placeholder strings from nLabelSignTemplate
            // in place of certificate data. It is used whenever no certificate is selected.
            int iSlabel = 0;
            bool ckOGNhan = false;
            // Without a certificate the first line holds only a label, with no name appended.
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
                    var unit = nLabelSignTemplate.lblTCNhan_DonVi;
                    if (!string.IsNullOrEmpty(unit))
                    {
                        lblThongTin.Text += "," + unit;
                    }
                    iSlabel++;
                }
                if (temp.SOrg == "1")
                {
                    var org = nLabelSignTemplate.lblTCNhan_CoQuan;
                    if (!string.IsNullOrEmpty(org))
                    {
                        lblThongTin.Text += "," + org;
                    }
                }
                ckOGNhan = true;
            }

            // In this placeholder version the labelled branch has no separate unit line. The
            // organisation placeholder is added on a new line only when SUnit is also "1".
            if (temp.SLabel == "1")
            {
                // Hiển thị nhãn
                // Email
                if (temp.SEmail == "1")
                {
                    var tempEmail = nLabelSignTemplate.lblNhan_Email;
                    if (!string.IsNullOrEmpty(tempEmail))
                    {
                        lblThongTin.Text += Environment.NewLine + tempEmail;
                    }
                    iSlabel++;
                }
                // Cơ quan
                if (temp.SOrg == "1" && ckOGNhan == false)
                {
                    var tempOrG = nLabelSignTemplate.lblNhan_CoQuan;
                    if (!string.IsNullOrEmpty(tempOrG))
                    {
                        if (temp.SUnit == "1")
                        {
                            lblThongTin.Text += Environment.NewLine + tempOrG;
                        }
                    }
                    iSlabel++;
                }
                // Chức vụ
                if (!string.IsNullOrEmpty(temp.Position))
                {
                    nLabelSignTemplate.lblNhan_ChucVu = "Chức vụ: " + temp.Position;
                    lblThongTin.Text += Environment.NewLine + nLabelSignTemplate.lblNhan_ChucVu;
                    iSlabel++;
                }
                // Thời gian ký đồng thời đóng dấu
                if (temp.STime == "1")
                {
                    lblThongTin.Text += Environment.NewLine + nLabelSignTemplate.lblNhan_ThoiGianKy;
                    iSlabel++;
                }
                if (temp.AppearanceMode != "2")
                {
                    if (iSlabel == 0)
                    {
                        lblThongTin.Location = new Point(184, 52);
                        lblThongTin.Font = new Font(this.Font.FontFamily, 11);
                    }
                    else
                    {
                        lblThongTin.Location = new Point(184, 14);
                        lblThongTin.Font = new Font(this.Font.FontFamily, 8);
                    }
                }

            }
            // The unlabelled branch uses the lbl_ placeholders, which differ from the lblNhan_
            // ones used when labels are on.
            if (temp.SLabel == "0")
            {
                if (!ckOGNhan)
                {
                    lblThongTin.Text = nLabelSignTemplate.lbl_NguoiKy;
                }
                // Email
                if (temp.SEmail == "1")
                {
                    var TempEmail = nLabelSignTemplate.lbl_Email;
                    if (!string.IsNullOrEmpty(TempEmail))
                    {
                        lblThongTin.Text += Environment.NewLine + TempEmail;
                    }
                    iSlabel++;
                }
                // Cơ quan
                if (temp.SOrg == "1")
                {
                    var tempOrG = nLabelSignTemplate.lbl_CoQuan;
                    if (!string.IsNullOrEmpty(tempOrG) && temp.SUnit == "1")
                    {
                        lblThongTin.Text += "," + tempOrG;
                    }
                    iSlabel++;
                }
                // Chức vụ
                if (!string.IsNullOrEmpty(temp.Position))
                {
                    // As in ShowLabel, the bare position is also written back to
                    // nLabelSignTemplate.lblNhan_ChucVu.
                    nLabelSignTemplate.lblNhan_ChucVu = temp.Position;
                    lblThongTin.Text += Environment.NewLine + temp.Position;
                    iSlabel++;
                }
                // Thời gian ký đồng thời đóng dấu
                if (temp.STime == "1")
                {
                    lblThongTin.Text += Environment.NewLine + nLabelSignTemplate.lbl_ThoiGianKy;
                    iSlabel++;
                }
                if (iSlabel == 0)
                {
                    lblThongTin.Location = new Point(184, 52);
                    lblThongTin.Font = new Font(this.Font.FontFamily, 11);
                }
                else
                {
                    lblThongTin.Location = new Point(184, 14);
                    lblThongTin.Font = new Font(this.Font.FontFamily, 8);
                }
            }

            // The appearance-mode layout matches ShowLabel exactly, so both previews place the
            // logo and text in the same way.
            if (temp.AppearanceMode == "0")
            {
                if (!lblThongTin.Visible)
                    lblThongTin.Visible = true;

                lblThongTin.Location = new Point(184, 14);
                if (!picLogoTemplate.Visible)
                    picLogoTemplate.Visible = true;
                picLogoTemplate.Width = 162;
            }
            if (temp.AppearanceMode == "1")
            {
                if (!picLogoTemplate.Visible)
                    picLogoTemplate.Visible = true;
                picLogoTemplate.Width = 398;
                lblThongTin.Visible = false;
            }
            if (temp.AppearanceMode == "2")
            {
                picLogoTemplate.Visible = false;
                if (!lblThongTin.Visible)
                    lblThongTin.Visible = true;
                lblThongTin.Location = new Point(15, 14);
            }
            if (!string.IsNullOrEmpty(temp.Base64Images))
            {
                var bytes = Convert.FromBase64String(temp.Base64Images);
                using (var stream = new MemoryStream(bytes))
                {
                    picLogoTemplate.Image = Image.FromStream(stream);
                }
            }
        }

        /// <summary>
        /// + Tạo chuổi ký trên tài liệu pdf
        /// </summary>
        private string GetTextSignature(nTemplate temp, X509Certificate2 x509)
        {
            // This builds the text drawn into the PDF. It follows the same field rules as
            // ShowLabel but uses the _Sign label variants. Mode 1 returns an empty string, because
            // that mode draws only the image.
            string sTextSign = string.Empty;
            int iSlabel = 0;
            bool ckOGNhan = false;

            nInfoCertificate infoCer = new nInfoCertificate();
            // For mode "1" every step is skipped and the result stays empty.
            if (temp.AppearanceMode != "1")
            {
                // The first line starts as the signer label plus the subject name. The
                // organisation-profile check below may override it.
                sTextSign = nLabelSignTemplate.lblNhan_NguoiKy_Sign + x509.GetNameInfo(X509NameType.SimpleName, false);
                if (temp.OrgProfile == "1")
                {
                    sTextSign = nLabelSignTemplate.lblTCNhan_Sign + x509.GetNameInfo(X509NameType.SimpleName, false);

                    if (temp.SLabel == "0")
                    {
                        sTextSign = x509.GetNameInfo(X509NameType.SimpleName, false);
                    }

                    if (temp.SUnit == "1")
                    {
                        var unit = infoCer.getOUCertificate(x509.Subject);
                        if (!string.IsNullOrEmpty(unit))
                        {
                            sTextSign += "," + unit;
                        }
                        iSlabel++;
                    }
                    if (temp.SOrg == "1")
                    {
                        var org = infoCer.getOCertificate(x509.Subject);
                        if (!string.IsNullOrEmpty(org))
                        {
                            sTextSign += "," + org;
                        }
                    }
                    ckOGNhan = true;
                }
                // In the labelled branch each optional line is a newline, its _Sign label, and its
                // value.
                if (temp.SLabel == "1")
                {
                    // Hiển thị nhãn
                    // Email
                    if (temp.SEmail == "1")
                    {
                        var tempEmail = infoCer.getEmailCertificate(x509);
                        // Unlike the preview, the email and other fields are appended even when
                        // they are empty, which can leave a line holding only a label.
                        sTextSign += Environment.NewLine + nLabelSignTemplate.lblNhan_Email_Sign + tempEmail;
                        iSlabel++;
                    }

                    // Đơn vị
                    if (temp.SUnit == "1" && ckOGNhan == false)
                    {
                        // The unit is added only when non-empty. The email above is added even
                        // when empty.
                        var tempUnit = infoCer.getOUCertificate(x509.Subject);
                        if (!string.IsNullOrEmpty(tempUnit))
                        {
                            sTextSign += Environment.NewLine + nLabelSignTemplate.lblNhan_CoQuan_Sign + tempUnit;
                        }
                        iSlabel++;
                    }

                    // Cơ quan
                    if (temp.SOrg == "1" && ckOGNhan == false)
                    {
                        // Here the organisation is appended with a comma whenever it is non-empty,
                        // without the SUnit check the preview applies. With SUnit "0" it therefore
                        // trails whatever line came before.
                        var tempOrG = infoCer.getOCertificate(x509.Subject);
                        if (!string.IsNullOrEmpty(tempOrG))
                        {
                            sTextSign += "," + tempOrG;
                        }
                        iSlabel++;
                    }
                    // Chức vụ
                    if (!string.IsNullOrEmpty(temp.Position))
                    {
                        // The position uses the lblNhan_ChucVu_Sign prefix, not the value the
                        // preview stored in lblNhan_ChucVu.
                        sTextSign += Environment.NewLine + nLabelSignTemplate.lblNhan_ChucVu_Sign + temp.Position;
                        iSlabel++;
                    }
                    // Thời gian ký đồng thời đóng dấu
                    if (temp.STime == "1")
                    {
                        sTextSign += Environment.NewLine + nLabelSignTemplate.lblNhan_ThoiGianKy_Sign;
                        iSlabel++;
                    }
                }
                // The unlabelled branch appends raw values. The unit, organisation and email are
                // added even when they are empty, so a blank line or a lone comma can appear.
                if (temp.SLabel == "0")
                {
                    if (!ckOGNhan)
                    {
                        // Without the organisation profile the first line is reset to the bare
                        // name, dropping the signer label set earlier.
                        sTextSign = x509.GetNameInfo(X509NameType.SimpleName, false);
                    }

                    // Email
                    if (temp.SEmail == "1")
                    {
                        var TempEmail = infoCer.getEmailCertificate(x509);
                        sTextSign += Environment.NewLine + TempEmail;
                        iSlabel++;
                    }
                    // Đơn vị
                    if (temp.SUnit == "1" && ckOGNhan == false)
                    {
                        var tempUnit = infoCer.getOUCertificate(x509.Subject);
                        // With the organisation profile on, this and the organisation step are
                        // skipped, because the first line already carries both.
                        sTextSign += Environment.NewLine + tempUnit;
                        iSlabel++;
                    }
                    // Cơ quan
                    if (temp.SOrg == "1" && ckOGNhan == false)
                    {
                        var tempOrG = infoCer.getOCertificate(x509.Subject);
                        sTextSign += "," + tempOrG;
                        iSlabel++;
                    }
                    // Chức vụ
                    if (!string.IsNullOrEmpty(temp.Position))
                    {
                        sTextSign += Environment.NewLine + temp.Position;
                        iSlabel++;
                    }
                    // Thời gian ký đồng thời đóng dấu
                    if (temp.STime == "1")
                    {
                        // In unlabelled mode the signing time adds no text here.
                        iSlabel++;
                    }
                }
            }
            return sTextSign;
        }

        /// <summary>
        /// + Lưu đường dẫn ký
        /// </summary>
        private void saveSingleDocument()
        {
            try
            {
                // The dialog starts in the folder of savePath with its base name, so a path from
                // an earlier choice is offered again.
                SaveFileDialog dialog = new SaveFileDialog();
                try
                {
                    // These calls throw when savePath is empty. The catch lets the dialog open
                    // without an initial folder.
                    dialog.InitialDirectory = Path.GetDirectoryName(savePath);
                    dialog.FileName = Path.GetFileNameWithoutExtension(savePath);
                    Path.GetExtension(savePath);
                }
                catch { }

                // AddExtension makes the dialog append the filter's .pdf extension when the typed
                // name has none.
                dialog.AddExtension = true;
                dialog.Filter = "PDF Documents|*.pdf;";
                dialog.Title = "Save the signed document";

                // Show the dialog
                if (dialog.ShowDialog() == DialogResult.OK)
                {
                    // The text box is the only place the chosen path is kept until
                    // btnAproove_Click copies it into savePath.
                    txtPathSave.Text = dialog.FileName;
                }
            }
            catch(Exception ex)
            {
                _logger.Error(ex);
                // The logged exception is replaced by a bare one. btnSavePath_Click catches it and
                // shows its own message.
                throw new Exception();
            }
        }

        /// <summary>
        /// + Đóng dialogform
        /// </summary>
        private void btnExit_Click(object sender, EventArgs e)
        {
            // Close runs the normal form-closing path. DialogResult is OK only if a signing run
            // has completed successfully and set it.
            this.Close();
        }

        /// <summary>
        /// + Lấy object sign note
        /// </summary>
        private brivaDorNote getObjectSignNote()
        {
            // A fresh note object is built on every sign click from the current state of the note
            // controls.
            brivaDorNote noteSign = new brivaDorNote();

            // The note text is trimmed, so text made only of spaces becomes an empty string.
            noteSign.Content = txtGhiChu.Text.ToString().Trim();
            // 0 means off, and a Size of 0 means no size was chosen. SignPdf then keeps the
            // library's default font size and leaves rect unchanged.
            noteSign.TypeBold = 0;
            noteSign.TypeItalics = 0;
            noteSign.Size = 0;

            if (checkFontBold.Checked)
            {
                noteSign.TypeBold = 1;
            }

            if (checkFontIlique.Checked)
            {
                noteSign.TypeItalics = 1;
            }

            // For example, selecting "12" gives Size 12. SignPdf then sets FontSize 12 and grows
            // rect by 9 in height and 7 in width.
            if (checkSizeFontNote.SelectedIndex >= 0)
            {
                // The combo box is a drop-down list holding only numeric entries, so the parse
                // succeeds for any selection.
                noteSign.Size = int.Parse(checkSizeFontNote.Text.ToString());
            }

            return noteSign;
        }

        /// <summary>
        /// + Kiểm tra chứng thư số
        /// </summary>
        private void checkCertificate(X509Certificate2 x509)
        {
            // An exception from verification reaches DoWork, which then ends early. ReportProgress
            // never runs, so the loading image stays visible. The completion handler still
            // rebuilds the preview, while the status text stays empty and the sign button stays
            // disabled.
            try
            {
                // This is an offline check. A status that none of the branches handles leaves the
                // label text empty and the sign button disabled.
                icheck = DigitalCertificate.VerifyDigitalCertificate(x509, VerificationType.Offline);
                if (icheck == CertificateStatus.Valid)
                {
                    // Invoke blocks the worker until the UI thread has run the update, so the
                    // status and the button change before DoWork reports progress.
                    labelStatusCertificates.Invoke(new Action(() =>
                    {
                        labelStatusCertificates.Text = "Tình trạng: Chứng thư số có hiệu lực";
                        labelStatusCertificates.ForeColor = Color.Green;
                        // The sign button is enabled only for a Valid certificate. Every other
                        // handled status disables it.
                        btnAproove.Enabled = true;
                    }));
                }
                else if (icheck == CertificateStatus.Expired)
                {
                    // Expired and the other non-Valid statuses keep the red colour set in the
                    // selection handler.
                    labelStatusCertificates.Invoke(new Action(() =>
                    {
                        labelStatusCertificates.Text = "Tình trạng: Chứng thư số không có hiệu lực";
                        btnAproove.Enabled = false;
                    }));
                }
                else if (icheck == CertificateStatus.Revoked)
                {
                    labelStatusCertificates.Invoke(new Action(() =>
                    {
                        labelStatusCertificates.Text = "Tình trạng: Chứng thư số đã bị thu hồi";
                        btnAproove.Enabled = false;
                    }));
                }
                else if (icheck == CertificateStatus.Unknown)
                {
                    labelStatusCertificates.Invoke(new Action(() =>
                    {
                        // This message contains a literal line break, and the status label is tall
                        // enough for two lines.
                        labelStatusCertificates.Text = "Tình trạng: Không kiểm tra được tình trạng thu hồi chứng thư số.\nVui lòng kiểm tra lại đường truyền Internet.";
                        btnAproove.Enabled = false;
                    }));
                }
                else if (icheck == CertificateStatus.Unknown_01)
                {
                    labelStatusCertificates.Invoke(new Action(() =>
                    {
                        labelStatusCertificates.Text = "Tình trạng: Không tìm thấy thông tin kiểm tra trạng thái thu hồi chứng thư số. ";
                        btnAproove.Enabled = false;
                    }));
                }
                else if (icheck == CertificateStatus.Unknown_08)
                {
                    labelStatusCertificates.Invoke(new Action(() =>
                    {
                        labelStatusCertificates.Text = "Tình trạng: Chứng chỉ CA Root không hợp lệ. ";
                        btnAproove.Enabled = false;
                    }));
                }
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// selectedCert is read at the moment the check starts. A selection that arrives during the
        /// check is handled through the cancel-and-restart path.
        /// </summary>
        private void backgroundWorker1_DoWork(object sender, DoWorkEventArgs e)
        {
            // This runs on a worker thread. checkCertificate touches controls only through Invoke.
            checkCertificate(selectedCert);
            // The reported value does not matter. ProgressChanged uses the event only as the
            // moment to hide the loading image.
            backgroundWorker1.ReportProgress(100);
            // e.Cancel is set only after the check has finished, so a cancelled run is never
            // interrupted, only marked for a rerun.
            e.Cancel = backgroundWorker1.CancellationPending;
        }

        /// <summary>
        /// ProgressChanged runs on the UI thread, so the image can be hidden directly.
        /// </summary>
        private void backgroundWorker1_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            // The loading image is hidden only when no cancel was requested. A cancelled check
            // leaves it visible until a later run finishes.
            if (!backgroundWorker1.CancellationPending)
            {
                picLoading.Visible = false;
            }
        }

        private void backgroundWorker1_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // For example, picking A and then B while A is still being checked cancels A's run.
            // When it completes, this branch clears the status and runs the check again, now for
            // B.
            if (e.Cancelled)
            {
                labelStatusCertificates.Text = "";
                btnAproove.Enabled = false;
                // The loading image is shown again for the rerun and is hidden by ProgressChanged
                // when the rerun reports.
                picLoading.Visible = true;
                backgroundWorker1.RunWorkerAsync();
                return;
            }
            // Once verification has finished, the status label shows whatever text
            // checkCertificate set.
            labelStatusCertificates.Visible = true;
            // The preview is rebuilt after each check so the label reflects the newly selected
            // certificate. If the template cannot be read, temp is null and ShowLabel will throw.
            nTemplate temp = LoadContentTemplate(cbxTemplate.Text);
            ShowLabel(temp, selectedCert);
        }

        /// <summary>
        /// Written by SignPdf on the worker thread and read in the completion handler on the UI
        /// thread, after the worker has finished.
        /// </summary>
        private bool signSucceeded;

        /// <summary>
        /// The fields are passed as arguments. Inside SignPdf, the parameters with the same names
        /// hide the fields.
        /// </summary>
        private void backgroundWorker2_DoWork(object sender, DoWorkEventArgs e)
        {
            // The flag is reset at the start of each run, so a success from an earlier run cannot
            // close the dialog after a later failure.
            signSucceeded = false;
            SignPdf(_tempPdf, _ckyGhiChuPdf, selectedSigningCert, savePath);
            // ReportProgress is reached even after a failed signing, because SignPdf does not
            // rethrow. The loading image is therefore hidden in both cases.
            backgroundWorker2.ReportProgress(500);
        }

        private void backgroundWorker2_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            if (!backgroundWorker2.CancellationPending)
            {
                picloadSign.Visible = false;
            }
        }

        /// <summary>
        /// This runs on the UI thread once DoWork has returned.
        /// </summary>
        private void backgroundWorker2_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // The button is re-enabled before the success check, so a failed run leaves the user
            // able to try again.
            btnAproove.Enabled = true;
            // This runs after DoWork even when SignPdf failed, because SignPdf catches its own
            // exceptions. The form reports OK only when the signed file was written.
            if (e.Error != null || !signSucceeded)
                return;
            // Setting DialogResult on a modal form closes it. The explicit Close also ends a form
            // that was shown without ShowDialog.
            this.DialogResult = DialogResult.OK;
            this.Close();
        }

        /// <summary>
        /// + Chữ ký trên file PDF
        /// </summary>
        private void btnAproove_Click(object sender, EventArgs e)
        {
            // The output path is checked before anything else, so no certificate or template work
            // is done without one.
            if (string.IsNullOrEmpty(txtPathSave.Text))
            {
                MessageBox.Show("Vui lòng chọn đường dẫn lưu file ký.\n", "Thông báo", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            try
            {
                // With no certificates loaded the click does nothing and shows no message.
                if (signingCerts.Count == 0)
                {
                    return;
                }
                // Disabled to block repeat clicks. The signing worker's completion handler, or the
                // private-key branch below, turns it back on.
                btnAproove.Enabled = false;
                // SelectedIndex is -1 when no certificate is chosen, which makes this indexer
                // throw. The catch below then shows the generic error and closes the form.
                selectedSigningCert = signingCerts[comboBoxCertificates.SelectedIndex];

                // Signing needs the private key. Without this check the failure would only surface
                // inside the library.
                if (selectedSigningCert.PrivateKey == null)
                {
                    MessageBox.Show("Không tìm thấy Private key chứng thư số.\n", "Thông báo", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    btnAproove.Enabled = true;
                    return;
                }
                // This progress text is set here and cleared only by the catch below.
                lblInfo.Text = "Đang ký số ....";
                // Only the value for the checked mode is refreshed here. The other field keeps
                // whatever an earlier click left in it.
                if (rdioHTCKy.Checked)
                {
                    // The template is re-read on each click, so edits made since the preview was
                    // built are used for signing.
                    _tempPdf = LoadContentTemplate(cbxTemplate.Text);
                }
                if (rdioHTGChu.Checked)
                {
                    _ckyGhiChuPdf = getObjectSignNote();
                }
                // savePath is reused as the output path passed to SignPdf. It must be set before
                // the worker starts, because DoWork reads the field.
                savePath = txtPathSave.Text.Trim();
                // While a signing run is in progress, a second click only requests cancellation.
                // DoWork never checks for cancellation, so the current run continues.
                if (backgroundWorker2.IsBusy)
                    backgroundWorker2.CancelAsync();
                else
                {
                    // The signing image is hidden by backgroundWorker2_ProgressChanged once
                    // SignPdf returns.
                    picloadSign.Visible = true;
                    backgroundWorker2.RunWorkerAsync();
                }
            }
            catch (Exception)
            {
                lblInfo.Text = "";
                MessageBox.Show("Đã xảy ra lỗi.\nVui lòng kiểm tra lại.", "Thông báo", MessageBoxButtons.OK, MessageBoxIcon.Error);
                // Any exception while preparing the run closes the whole dialog, with no
                // DialogResult of OK.
                this.Close();
            }
        }

        /// <summary>
        /// + Ký số 
        /// </summary>
        public void SignPdf(nTemplate _tempPdf, brivaDorNote _ckyGhiChuPdf, X509Certificate2 _x509Sign, string _saveFile)
        {
            try
            {
                string _sign = string.Empty;
                string imageSign = string.Empty;
                // imageType 0 is the default and means a left logo. Any AppearanceMode other than
                // "1" or "2" keeps it.
                int imageType = 0;
                // Marks note mode so that the font size and the rect growth below apply only to
                // notes.
                int ghichucheck = 0;
                int lbFontBold = 0;
                int lbFontIQ = 0;
                int fontSize = 0;
                // The default font file sits in a font folder beside the executable. Template mode
                // always uses this file.
                var FontFile = Path.GetDirectoryName(Application.ExecutablePath) + "\\font\\times.ttf";
                // A new PdfSignature is built per call, so no signing settings carry over between
                // runs.
                PdfSignature pdfSignature = new PdfSignature();

                // Template mode is chosen whenever _tempPdf is non-null, even if the note radio is
                // now checked. A template loaded by an earlier click therefore takes precedence
                // over the note.
                if (_tempPdf != null)
                {
                    // For example, AppearanceMode "1" gives imageType 1 and a right logo, "2"
                    // gives 2 and text only, and "0" keeps 0 and a left logo.
                    if (_tempPdf.AppearanceMode == "1")
                    {
                        imageType = 1;
                    }
                    if (_tempPdf.AppearanceMode == "2")
                    {
                        imageType = 2;
                    }
                    _sign = GetTextSignature(_tempPdf, _x509Sign);
                    // The image is taken even for mode 2, but it is attached only when imageType
                    // is not 2.
                    imageSign = _tempPdf.Base64Images;
                }
                else
                {
                    // Note mode always draws text only (imageType 2), so no image is attached even
                    // if the template held one.
                    _sign = _ckyGhiChuPdf.Content;
                    // If template mode got null from LoadContentTemplate and no note was built on
                    // an earlier click, _ckyGhiChuPdf is null. Reading Content just above then
                    // throws, and the generic failure message is shown.
                    imageType = 2;
                    ghichucheck = 1;
                    // The style flags map to fonts as follows: bold only uses arialbd.ttf, italic
                    // only uses arialItalics.ttf, both use timesbolditalic.ttf, and neither keeps
                    // times.ttf.
                    if (_ckyGhiChuPdf.TypeBold == 1)
                    {
                        FontFile = Path.GetDirectoryName(Application.ExecutablePath) + "\\font\\arialbd.ttf";
                    }
                    lbFontBold = _ckyGhiChuPdf.TypeBold;
                    if (_ckyGhiChuPdf.TypeItalics == 1)
                    {
                        FontFile = Path.GetDirectoryName(Application.ExecutablePath) + "\\font\\arialItalics.ttf";
                    }
                    lbFontIQ = _ckyGhiChuPdf.TypeItalics;
                    // This check runs after the bold and italic checks, so when both flags are set
                    // the combined font file wins over either single-style file.
                    if (_ckyGhiChuPdf.TypeBold == 1 && _ckyGhiChuPdf.TypeItalics == 1)
                    {
                        FontFile = Path.GetDirectoryName(Application.ExecutablePath) + "\\font\\timesbolditalic.ttf";
                    }
                    // A size of 0 means no size was chosen. The check below then skips both
                    // FontSize and the growth of rect.
                    fontSize = _ckyGhiChuPdf.Size;

                }
                //Time stamping
                XElement signatureTSA = XDocument.Load(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), nFolder.fTSA)).Descendants("SignTSA").Single();
                // The TSA settings file must exist and hold exactly one SignTSA element. Otherwise
                // the Load or Single call above throws, and the generic failure path runs.
                string tsa = string.Empty;
                // A timestamp URL is used only when the "use" element is exactly "1". Otherwise
                // tsa stays empty and no timestamp server is set.
                if (signatureTSA.Element("use").Value == "1")
                {
                    // The url element is used unchecked. A value that Uri cannot parse throws
                    // UriFormatException further down, which takes the generic failure path rather
                    // than the TSAE01 one.
                    tsa = signatureTSA.Element("url").Value;
                }
                // page defaults to 1, so without an outside assignment the signature goes on the
                // first page.
                int _page = page;
                // The source document comes from filePath, and the signed bytes go to _saveFile,
                // which is the path the user chose.
                pdfSignature.LoadPdfDocument(filePath);
                // The certificate with its private key is handed to the library, which performs
                // the signing in ApplyDigitalSignature.
                pdfSignature.DigitalSignatureCertificate = _x509Sign;

                // The certificate was assigned on the line above, so this throws only when the
                // caller passed a null certificate.
                if (pdfSignature.DigitalSignatureCertificate == null)
                    throw new Exception(nExceptions.InputCertificateNotFound);

                // FontFile is only a path. A missing font file is left for the library to report,
                // and that report reaches the catch below.
                pdfSignature.FontFile = FontFile;
                pdfSignature.SignatureText = _sign;
                // SignaturePage and SignatureAdvancedPosition together place the visible
                // signature.
                pdfSignature.SignaturePage = _page;

                if (ghichucheck == 1 && fontSize > 0)
                {
                    pdfSignature.FontSize = fontSize;
                    // A note rendered at size fontSize grows the caller's rect in place by
                    // fontSize - 3 in height and fontSize - 5 in width, so size 12 adds 9 and 7.
                    // Because rect is a field, signing twice from the same form instance grows it
                    // twice.
                    rect.Height += (fontSize - 3);
                    rect.Width += (fontSize - 5);
                }
                //Signature appearance options
                pdfSignature.SignatureAppearsOnAllPages = false;
                // rect defaults to an empty rectangle at the origin, so without an outside
                // assignment the position holds only the note-size growth.
                pdfSignature.SignatureAdvancedPosition = rect;
                // Image type 2 means text only, so the image is attached only for mode 0 (left
                // logo) and mode 1 (right logo).
                if (!string.IsNullOrEmpty(imageSign) && imageType != 2)
                {
                    // Invalid base64 throws FormatException here, which shows the generic failure
                    // message.
                    var bytes = Convert.FromBase64String(imageSign);
                    pdfSignature.SignatureImage = bytes;

                    if (imageType == 0)
                    {
                        pdfSignature.SignatureImageType = SignatureImageType.LeftLogo;
                    }
                    if (imageType == 1)
                    {
                        pdfSignature.SignatureImageType = SignatureImageType.RightLogo;
                    }
                }

                // The signature uses SHA-256 in the PAdES standard without long-term validation
                // data. The only optional extra is a timestamp.
                pdfSignature.HashAlgorithm = HashAlgorithm.SHA256;
                pdfSignature.PadesLtvLevel = PadesLtvLevel.None;
                pdfSignature.SignatureStandard = PdfSignatureStandard.PAdES;
                if (!string.IsNullOrEmpty(tsa))
                {
                    // The timestamp server is set only when the config enables it and gives a URL.
                    pdfSignature.TimeStamping.ServerUrl = new Uri(tsa);
                }

                // Save the new signed file
                var signedBytes = pdfSignature.ApplyDigitalSignature();
                // This overwrites any existing file at _saveFile without asking.
                File.WriteAllBytes(_saveFile, signedBytes);
                // The flag is set after the write, so an exception from WriteAllBytes leaves it
                // false and the dialog does not report OK.
                signSucceeded = true;
                // This runs on the background worker thread. The message boxes and Close calls in
                // the catch block are marshalled to the UI thread.
                MessageBox.Show("Ký số thành công", "Thông báo", MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
            catch (Exception ex) 
            {
                // Every failure is logged in full before the user sees a shortened message.
                _logger.Error(ex);
                // The signing library reports an unusable timestamp server address through the
                // exception message "TSAE01". That case gets its own message, and every other
                // failure falls through to the generic one.
                if(ex.Message == "TSAE01")
                {
                    // The worker thread cannot touch the form directly, so the message and Close
                    // run on the UI thread through Invoke.
                    this.Invoke(new Action(() =>
                    {
                        MessageBox.Show("Ký số thất bại.\nĐịa chỉ máy chủ thời gian không hợp lệ", "Thông báo", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        this.Close();
                    }));
                    // The return keeps the generic message from appearing after the specific one.
                    return;
                }
                // After Close the dialog ends without OK, because signSucceeded is still false.
                this.Invoke(new Action(() =>
                {
                    MessageBox.Show("Ký số thất bại.\nVui lòng thử lòng thử lại sau.", "Thông báo", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    this.Close();
                }));
            }
        }

        /// <summary>
        /// + Show dialog save file sign
        /// </summary>
        private void btnSavePath_Click(object sender, EventArgs e)
        {
            try
            {
                // Errors from the save dialog are caught here, so a failure only shows a message
                // and leaves the path text unchanged.
                saveSingleDocument();
            }
            catch(Exception ex)
            {
                _logger.Error(ex);
                MessageBox.Show("Có lỗi xảy ra khi chọn đường dẫn lưu.", "Thông báo", MessageBoxButtons.OK, MessageBoxIcon.Error); 
            }
        }

        #endregion

        #region Windows Form Designer generated code

        /// <summary>
        /// The designer never assigns this container, so it stays null and Dispose skips it.
        /// </summary>
        private IContainer components = null;
        private Panel panelMain;
        private GroupBox groupBoxWindowsCertificateStore;
        private PictureBox picLoading;
        private PictureBox picRefresh;
        private Label label6;
        private Label label2;
        private LinkLabel linkViewCert;
        private GroupBox groupBox1;
        private Label lblInfoSignature;
        private Label labelStatusCertificates;
        /// <summary>
        /// Items are added in step with signingCerts, so SelectedIndex indexes both lists.
        /// </summary>
        private ComboBox comboBoxCertificates;
        private Button btnAproove;
        private GroupBox groupHTCKy;
        private LinkLabel linkMauChuKy;
        private Panel panel2;
        /// <summary>
        /// MaximumSize limits the preview text to 293 pixels wide with no height limit, so long
        /// lines wrap downwards.
        /// </summary>
        private Label lblThongTin;
        /// <summary>
        /// The designer width is 216. ShowLabel and ShowLabelTemp reset it to 162 for mode 0 and
        /// 398 for mode 1.
        /// </summary>
        private PictureBox picLogoTemplate;
        /// <summary>
        /// A drop-down list, so Text always equals one of the template names read from the XML
        /// file.
        /// </summary>
        private ComboBox cbxTemplate;
        private Label label1;
        private GroupBox groupBox4;
        private Label label10;
        private RadioButton rdioHTGChu;
        private RadioButton rdioHTCKy;
        private Button btnExit;
        private Label lblInfo;
        private GroupBox groupHTGChu;
        private CheckBox checkFontIlique;
        private CheckBox checkFontBold;
        /// <summary>
        /// A drop-down list of numeric sizes from 8 to 22. getObjectSignNote parses the selected
        /// text with int.Parse.
        /// </summary>
        private ComboBox checkSizeFontNote;
        private Label label4;
        private Label label3;
        private RichTextBox txtGhiChu;
        private PictureBox picloadSign;
        private GroupBox groupBox3;
        private Label label5;
        private Button btnSavePath;
        /// <summary>
        /// Holds the output path. It can be typed by hand or filled from the save dialog, and it is
        /// read when the sign button is clicked.
        /// </summary>
        private TextBox txtPathSave;
        private Panel panelTTNguoiKy;
        private Panel panelHTChuKy;
        private Panel panelHTHienThi;
        private Panel panelHTGhiChu;
        private Panel panelFooter;

        /// <summary>
        /// Disposes the component container when one exists, then lets the MetroForm base dispose
        /// the controls.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            // base.Dispose always runs, whether or not components is null.
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the control tree. The Top-docked panels are added footer first and header last;
        /// the last one added docks highest, giving Y positions 0, 270, 324, 576 and 828. The
        /// content is 942 pixels tall inside a 712-pixel panel, so panelMain scrolls. Hiding one of
        /// the two 252-pixel display panels lets the footer move up.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(frm_SignPDFOptions));
            this.panelMain = new Panel();
            this.panelFooter = new Panel();
            this.groupBox3 = new GroupBox();
            this.picloadSign = new PictureBox();
            this.btnExit = new Button();
            this.btnAproove = new Button();
            this.label5 = new Label();
            this.btnSavePath = new Button();
            this.txtPathSave = new TextBox();
            this.panelHTGhiChu = new Panel();
            this.groupHTGChu = new GroupBox();
            this.checkFontIlique = new CheckBox();
            this.checkFontBold = new CheckBox();
            this.checkSizeFontNote = new ComboBox();
            this.label4 = new Label();
            this.label3 = new Label();
            this.txtGhiChu = new RichTextBox();
            this.panelHTChuKy = new Panel();
            this.groupHTCKy = new GroupBox();
            this.linkMauChuKy = new LinkLabel();
            this.panel2 = new Panel();
            this.lblThongTin = new Label();
            this.picLogoTemplate = new PictureBox();
            this.cbxTemplate = new ComboBox();
            this.label1 = new Label();
            this.panelHTHienThi = new Panel();
            this.groupBox4 = new GroupBox();
            this.label10 = new Label();
            this.rdioHTGChu = new RadioButton();
            this.rdioHTCKy = new RadioButton();
            this.panelTTNguoiKy = new Panel();
            this.groupBoxWindowsCertificateStore = new GroupBox();
            this.picLoading = new PictureBox();
            this.picRefresh = new PictureBox();
            this.label6 = new Label();
            this.label2 = new Label();
            this.linkViewCert = new LinkLabel();
            this.groupBox1 = new GroupBox();
            this.lblInfoSignature = new Label();
            this.labelStatusCertificates = new Label();
            this.comboBoxCertificates = new ComboBox();
            this.lblInfo = new Label();
            this.panelMain.SuspendLayout();
            this.panelFooter.SuspendLayout();
            this.groupBox3.SuspendLayout();
            ((ISupportInitialize)(this.picloadSign)).BeginInit();
            this.panelHTGhiChu.SuspendLayout();
            this.groupHTGChu.SuspendLayout();
            this.panelHTChuKy.SuspendLayout();
            this.groupHTCKy.SuspendLayout();
            this.panel2.SuspendLayout();
            ((ISupportInitialize)(this.picLogoTemplate)).BeginInit();
            this.panelHTHienThi.SuspendLayout();
            this.groupBox4.SuspendLayout();
            this.panelTTNguoiKy.SuspendLayout();
            this.groupBoxWindowsCertificateStore.SuspendLayout();
            ((ISupportInitialize)(this.picLoading)).BeginInit();
            ((ISupportInitialize)(this.picRefresh)).BeginInit();
            this.groupBox1.SuspendLayout();
            this.SuspendLayout();
            // 
            // panelMain
            // 
            this.panelMain.AutoScroll = true;
            this.panelMain.Controls.Add(this.panelFooter);
            this.panelMain.Controls.Add(this.panelHTGhiChu);
            this.panelMain.Controls.Add(this.panelHTChuKy);
            this.panelMain.Controls.Add(this.panelHTHienThi);
            this.panelMain.Controls.Add(this.panelTTNguoiKy);
            this.panelMain.Controls.Add(this.lblInfo);
            this.panelMain.Dock = DockStyle.Left;
            this.panelMain.Location = new Point(13, 74);
            this.panelMain.Margin = new Padding(4, 4, 4, 4);
            this.panelMain.Name = "panelMain";
            this.panelMain.Size = new Size(771, 712);
            this.panelMain.TabIndex = 2;
            // 
            // panelFooter
            // 
            this.panelFooter.Controls.Add(this.groupBox3);
            this.panelFooter.Dock = DockStyle.Top;
            this.panelFooter.Location = new Point(0, 828);
            this.panelFooter.Margin = new Padding(4, 4, 4, 4);
            this.panelFooter.Name = "panelFooter";
            this.panelFooter.Size = new Size(754, 114);
            this.panelFooter.TabIndex = 39;
            // 
            // groupBox3
            // 
            this.groupBox3.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.groupBox3.Controls.Add(this.picloadSign);
            this.groupBox3.Controls.Add(this.btnExit);
            this.groupBox3.Controls.Add(this.btnAproove);
            this.groupBox3.Controls.Add(this.label5);
            this.groupBox3.Controls.Add(this.btnSavePath);
            this.groupBox3.Controls.Add(this.txtPathSave);
            this.groupBox3.Location = new Point(12, 0);
            this.groupBox3.Margin = new Padding(4, 4, 4, 4);
            this.groupBox3.Name = "groupBox3";
            this.groupBox3.Padding = new Padding(4, 4, 4, 4);
            this.groupBox3.Size = new Size(725, 108);
            this.groupBox3.TabIndex = 30;
            this.groupBox3.TabStop = false;
            this.groupBox3.Text = "Đường dẫn lưu file";
            // 
            // picloadSign
            // 
            this.picloadSign.BackColor = Color.White;
            this.picloadSign.Image = ((Image)(resources.GetObject("picloadSign.Image")));
            this.picloadSign.Location = new Point(15, 62);
            this.picloadSign.Margin = new Padding(4, 4, 4, 4);
            this.picloadSign.Name = "picloadSign";
            this.picloadSign.Size = new Size(52, 41);
            this.picloadSign.SizeMode = PictureBoxSizeMode.Zoom;
            this.picloadSign.TabIndex = 35;
            this.picloadSign.TabStop = false;
            // 
            // btnExit
            // 
            this.btnExit.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Right)));
            this.btnExit.FlatAppearance.BorderColor = Color.DarkRed;
            this.btnExit.FlatStyle = FlatStyle.Flat;
            this.btnExit.Image = Properties.Resources.cancelx16;
            this.btnExit.Location = new Point(571, 70);
            this.btnExit.Margin = new Padding(4, 4, 4, 4);
            this.btnExit.Name = "btnExit";
            this.btnExit.Size = new Size(140, 31);
            this.btnExit.TabIndex = 33;
            this.btnExit.Text = "  Hủy bỏ";
            this.btnExit.TextImageRelation = TextImageRelation.ImageBeforeText;
            this.btnExit.UseVisualStyleBackColor = true;
            this.btnExit.Click += new EventHandler(this.btnExit_Click);
            // 
            // btnAproove
            // 
            this.btnAproove.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Right)));
            this.btnAproove.FlatAppearance.BorderColor = Color.LimeGreen;
            this.btnAproove.FlatStyle = FlatStyle.Flat;
            this.btnAproove.Image = Properties.Resources.checkx16;
            this.btnAproove.Location = new Point(425, 71);
            this.btnAproove.Margin = new Padding(4, 4, 4, 4);
            this.btnAproove.Name = "btnAproove";
            this.btnAproove.Size = new Size(137, 31);
            this.btnAproove.TabIndex = 32;
            this.btnAproove.Text = "  Ký số";
            this.btnAproove.TextImageRelation = TextImageRelation.ImageBeforeText;
            this.btnAproove.UseVisualStyleBackColor = true;
            this.btnAproove.Click += new EventHandler(this.btnAproove_Click);
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Font = new Font("Microsoft Sans Serif", 9.75F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.label5.ForeColor = Color.Red;
            this.label5.Location = new Point(129, 0);
            this.label5.Margin = new Padding(4, 0, 4, 0);
            this.label5.Name = "label5";
            this.label5.Size = new Size(13, 16);
            this.label5.TabIndex = 2;
            this.label5.Text = "*";
            // 
            // btnSavePath
            // 
            this.btnSavePath.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Right)));
            this.btnSavePath.Location = new Point(613, 28);
            this.btnSavePath.Margin = new Padding(4, 4, 4, 4);
            this.btnSavePath.Name = "btnSavePath";
            this.btnSavePath.Size = new Size(97, 26);
            this.btnSavePath.TabIndex = 1;
            this.btnSavePath.Text = "Chọn";
            this.btnSavePath.UseVisualStyleBackColor = true;
            this.btnSavePath.Click += new EventHandler(this.btnSavePath_Click);
            // 
            // txtPathSave
            // 
            this.txtPathSave.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Left) | AnchorStyles.Right)));
            this.txtPathSave.Location = new Point(32, 28);
            this.txtPathSave.Margin = new Padding(4, 4, 4, 4);
            this.txtPathSave.Name = "txtPathSave";
            this.txtPathSave.Size = new Size(572, 22);
            this.txtPathSave.TabIndex = 0;
            // 
            // panelHTGhiChu
            // 
            this.panelHTGhiChu.Controls.Add(this.groupHTGChu);
            this.panelHTGhiChu.Dock = DockStyle.Top;
            this.panelHTGhiChu.Location = new Point(0, 576);
            this.panelHTGhiChu.Margin = new Padding(4, 4, 4, 4);
            this.panelHTGhiChu.Name = "panelHTGhiChu";
            this.panelHTGhiChu.Size = new Size(754, 252);
            this.panelHTGhiChu.TabIndex = 38;
            // 
            // groupHTGChu
            // 
            this.groupHTGChu.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.groupHTGChu.Controls.Add(this.checkFontIlique);
            this.groupHTGChu.Controls.Add(this.checkFontBold);
            this.groupHTGChu.Controls.Add(this.checkSizeFontNote);
            this.groupHTGChu.Controls.Add(this.label4);
            this.groupHTGChu.Controls.Add(this.label3);
            this.groupHTGChu.Controls.Add(this.txtGhiChu);
            this.groupHTGChu.Location = new Point(12, 7);
            this.groupHTGChu.Margin = new Padding(4, 4, 4, 4);
            this.groupHTGChu.Name = "groupHTGChu";
            this.groupHTGChu.Padding = new Padding(4, 4, 4, 4);
            this.groupHTGChu.Size = new Size(725, 238);
            this.groupHTGChu.TabIndex = 29;
            this.groupHTGChu.TabStop = false;
            this.groupHTGChu.Text = "Hiển thị ghi chú";
            // 
            // checkFontIlique
            // 
            this.checkFontIlique.AutoSize = true;
            this.checkFontIlique.Font = new Font("Microsoft Sans Serif", 8.25F, ((FontStyle)((FontStyle.Bold | FontStyle.Italic))), GraphicsUnit.Point, ((byte)(0)));
            this.checkFontIlique.Location = new Point(181, 68);
            this.checkFontIlique.Margin = new Padding(4, 4, 4, 4);
            this.checkFontIlique.Name = "checkFontIlique";
            this.checkFontIlique.Size = new Size(30, 17);
            this.checkFontIlique.TabIndex = 10;
            this.checkFontIlique.Text = "I";
            this.checkFontIlique.UseVisualStyleBackColor = true;
            this.checkFontIlique.CheckedChanged += new EventHandler(this.checkFontIlique_CheckedChanged);
            // 
            // checkFontBold
            // 
            this.checkFontBold.AutoSize = true;
            this.checkFontBold.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.checkFontBold.Location = new Point(108, 69);
            this.checkFontBold.Margin = new Padding(4, 4, 4, 4);
            this.checkFontBold.Name = "checkFontBold";
            this.checkFontBold.Size = new Size(34, 17);
            this.checkFontBold.TabIndex = 9;
            this.checkFontBold.Text = "B";
            this.checkFontBold.UseVisualStyleBackColor = true;
            this.checkFontBold.CheckedChanged += new EventHandler(this.checkFontBold_CheckedChanged);
            // 
            // checkSizeFontNote
            // 
            this.checkSizeFontNote.DropDownStyle = ComboBoxStyle.DropDownList;
            this.checkSizeFontNote.FormattingEnabled = true;
            this.checkSizeFontNote.Items.AddRange(new object[] {
            "8",
            "9",
            "10",
            "11",
            "12",
            "14",
            "16",
            "18",
            "20",
            "22"});
            this.checkSizeFontNote.Location = new Point(500, 63);
            this.checkSizeFontNote.Margin = new Padding(4, 4, 4, 4);
            this.checkSizeFontNote.Name = "checkSizeFontNote";
            this.checkSizeFontNote.Size = new Size(201, 24);
            this.checkSizeFontNote.TabIndex = 8;
            this.checkSizeFontNote.SelectedIndexChanged += new EventHandler(this.checkSizeFontNote_SelectedIndexChanged);
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new Point(407, 73);
            this.label4.Margin = new Padding(4, 0, 4, 0);
            this.label4.Name = "label4";
            this.label4.Size = new Size(70, 16);
            this.label4.TabIndex = 7;
            this.label4.Text = "Kích thước:";
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new Point(25, 73);
            this.label3.Margin = new Padding(4, 0, 4, 0);
            this.label3.Name = "label3";
            this.label3.Size = new Size(63, 16);
            this.label3.TabIndex = 5;
            this.label3.Text = "Kiểu chữ :";
            // 
            // txtGhiChu
            // 
            this.txtGhiChu.Location = new Point(19, 97);
            this.txtGhiChu.Margin = new Padding(4, 4, 4, 4);
            this.txtGhiChu.Name = "txtGhiChu";
            this.txtGhiChu.Size = new Size(683, 80);
            this.txtGhiChu.TabIndex = 0;
            this.txtGhiChu.Text = "";
            // 
            // panelHTChuKy
            // 
            this.panelHTChuKy.Controls.Add(this.groupHTCKy);
            this.panelHTChuKy.Dock = DockStyle.Top;
            this.panelHTChuKy.Location = new Point(0, 324);
            this.panelHTChuKy.Margin = new Padding(4, 4, 4, 4);
            this.panelHTChuKy.Name = "panelHTChuKy";
            this.panelHTChuKy.Size = new Size(754, 252);
            this.panelHTChuKy.TabIndex = 37;
            // 
            // groupHTCKy
            // 
            this.groupHTCKy.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.groupHTCKy.Controls.Add(this.linkMauChuKy);
            this.groupHTCKy.Controls.Add(this.panel2);
            this.groupHTCKy.Controls.Add(this.cbxTemplate);
            this.groupHTCKy.Controls.Add(this.label1);
            this.groupHTCKy.Location = new Point(12, 4);
            this.groupHTCKy.Margin = new Padding(4, 4, 4, 4);
            this.groupHTCKy.Name = "groupHTCKy";
            this.groupHTCKy.Padding = new Padding(4, 4, 4, 4);
            this.groupHTCKy.Size = new Size(725, 242);
            this.groupHTCKy.TabIndex = 28;
            this.groupHTCKy.TabStop = false;
            this.groupHTCKy.Text = "Hiển thị chữ ký";
            // 
            // linkMauChuKy
            // 
            this.linkMauChuKy.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Right)));
            this.linkMauChuKy.AutoSize = true;
            this.linkMauChuKy.Location = new Point(561, 41);
            this.linkMauChuKy.Margin = new Padding(4, 0, 4, 0);
            this.linkMauChuKy.Name = "linkMauChuKy";
            this.linkMauChuKy.Size = new Size(122, 16);
            this.linkMauChuKy.TabIndex = 6;
            this.linkMauChuKy.TabStop = true;
            this.linkMauChuKy.Text = "Quản lý mẫu chữ ký";
            this.linkMauChuKy.LinkClicked += new LinkLabelLinkClickedEventHandler(this.linkMauChuKy_LinkClicked);
            // 
            // panel2
            // 
            this.panel2.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Left) | AnchorStyles.Right)));
            this.panel2.BorderStyle = BorderStyle.FixedSingle;
            this.panel2.Controls.Add(this.lblThongTin);
            this.panel2.Controls.Add(this.picLogoTemplate);
            this.panel2.Location = new Point(29, 73);
            this.panel2.Margin = new Padding(4, 4, 4, 4);
            this.panel2.Name = "panel2";
            this.panel2.Size = new Size(666, 150);
            this.panel2.TabIndex = 5;
            // 
            // lblThongTin
            // 
            this.lblThongTin.AutoSize = true;
            this.lblThongTin.Location = new Point(245, 17);
            this.lblThongTin.Margin = new Padding(4, 0, 4, 0);
            this.lblThongTin.MaximumSize = new Size(293, 0);
            this.lblThongTin.Name = "lblThongTin";
            this.lblThongTin.Size = new Size(60, 16);
            this.lblThongTin.TabIndex = 1;
            this.lblThongTin.Text = "Người ký";
            // 
            // picLogoTemplate
            // 
            this.picLogoTemplate.Image = Properties.Resources.optimized_logo;
            this.picLogoTemplate.Location = new Point(4, 4);
            this.picLogoTemplate.Margin = new Padding(4, 4, 4, 4);
            this.picLogoTemplate.Name = "picLogoTemplate";
            this.picLogoTemplate.Size = new Size(216, 140);
            this.picLogoTemplate.SizeMode = PictureBoxSizeMode.Zoom;
            this.picLogoTemplate.TabIndex = 0;
            this.picLogoTemplate.TabStop = false;
            // 
            // cbxTemplate
            // 
            this.cbxTemplate.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Left) | AnchorStyles.Right)));
            this.cbxTemplate.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cbxTemplate.FormattingEnabled = true;
            this.cbxTemplate.Location = new Point(76, 31);
            this.cbxTemplate.Margin = new Padding(4, 4, 4, 4);
            this.cbxTemplate.Name = "cbxTemplate";
            this.cbxTemplate.Size = new Size(452, 24);
            this.cbxTemplate.TabIndex = 2;
            this.cbxTemplate.SelectedIndexChanged += new EventHandler(this.cbxTemplate_SelectedIndexChanged);
            // 
            // label1
            // 
            this.label1.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Left) | AnchorStyles.Right)));
            this.label1.AutoSize = true;
            this.label1.Location = new Point(31, 34);
            this.label1.Margin = new Padding(4, 0, 4, 0);
            this.label1.Name = "label1";
            this.label1.Size = new Size(33, 16);
            this.label1.TabIndex = 0;
            this.label1.Text = "Mẫu";
            // 
            // panelHTHienThi
            // 
            this.panelHTHienThi.Controls.Add(this.groupBox4);
            this.panelHTHienThi.Dock = DockStyle.Top;
            this.panelHTHienThi.Location = new Point(0, 270);
            this.panelHTHienThi.Margin = new Padding(4, 4, 4, 4);
            this.panelHTHienThi.Name = "panelHTHienThi";
            this.panelHTHienThi.Size = new Size(754, 54);
            this.panelHTHienThi.TabIndex = 36;
            // 
            // groupBox4
            // 
            this.groupBox4.Controls.Add(this.label10);
            this.groupBox4.Controls.Add(this.rdioHTGChu);
            this.groupBox4.Controls.Add(this.rdioHTCKy);
            this.groupBox4.Location = new Point(12, 7);
            this.groupBox4.Margin = new Padding(4, 4, 4, 4);
            this.groupBox4.Name = "groupBox4";
            this.groupBox4.Padding = new Padding(4, 4, 4, 4);
            this.groupBox4.Size = new Size(725, 43);
            this.groupBox4.TabIndex = 27;
            this.groupBox4.TabStop = false;
            this.groupBox4.Text = "Hình thức hiển thị";
            // 
            // label10
            // 
            this.label10.AutoSize = true;
            this.label10.Font = new Font("Microsoft Sans Serif", 9.75F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.label10.ForeColor = Color.Red;
            this.label10.Location = new Point(127, -2);
            this.label10.Margin = new Padding(4, 0, 4, 0);
            this.label10.Name = "label10";
            this.label10.Size = new Size(13, 16);
            this.label10.TabIndex = 7;
            this.label10.Text = "*";
            // 
            // rdioHTGChu
            // 
            this.rdioHTGChu.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Left) | AnchorStyles.Right)));
            this.rdioHTGChu.AutoSize = true;
            this.rdioHTGChu.Location = new Point(413, 15);
            this.rdioHTGChu.Margin = new Padding(4, 4, 4, 4);
            this.rdioHTGChu.Name = "rdioHTGChu";
            this.rdioHTGChu.Size = new Size(114, 20);
            this.rdioHTGChu.TabIndex = 1;
            this.rdioHTGChu.TabStop = true;
            this.rdioHTGChu.Text = "Hiển thị ghi chú";
            this.rdioHTGChu.UseVisualStyleBackColor = true;
            this.rdioHTGChu.CheckedChanged += new EventHandler(this.rdioHTGChu_CheckedChanged);
            // 
            // rdioHTCKy
            // 
            this.rdioHTCKy.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Left) | AnchorStyles.Right)));
            this.rdioHTCKy.AutoSize = true;
            this.rdioHTCKy.Location = new Point(197, 15);
            this.rdioHTCKy.Margin = new Padding(4, 4, 4, 4);
            this.rdioHTCKy.Name = "rdioHTCKy";
            this.rdioHTCKy.Size = new Size(110, 20);
            this.rdioHTCKy.TabIndex = 0;
            this.rdioHTCKy.TabStop = true;
            this.rdioHTCKy.Text = "Hiển thị chữ ký";
            this.rdioHTCKy.UseVisualStyleBackColor = true;
            this.rdioHTCKy.CheckedChanged += new EventHandler(this.rdioHTCKy_CheckedChanged);
            // 
            // panelTTNguoiKy
            // 
            this.panelTTNguoiKy.Controls.Add(this.groupBoxWindowsCertificateStore);
            this.panelTTNguoiKy.Dock = DockStyle.Top;
            this.panelTTNguoiKy.Location = new Point(0, 0);
            this.panelTTNguoiKy.Margin = new Padding(4, 4, 4, 4);
            this.panelTTNguoiKy.Name = "panelTTNguoiKy";
            this.panelTTNguoiKy.Size = new Size(754, 270);
            this.panelTTNguoiKy.TabIndex = 35;
            // 
            // groupBoxWindowsCertificateStore
            // 
            this.groupBoxWindowsCertificateStore.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.groupBoxWindowsCertificateStore.Controls.Add(this.picLoading);
            this.groupBoxWindowsCertificateStore.Controls.Add(this.picRefresh);
            this.groupBoxWindowsCertificateStore.Controls.Add(this.label6);
            this.groupBoxWindowsCertificateStore.Controls.Add(this.label2);
            this.groupBoxWindowsCertificateStore.Controls.Add(this.linkViewCert);
            this.groupBoxWindowsCertificateStore.Controls.Add(this.groupBox1);
            this.groupBoxWindowsCertificateStore.Controls.Add(this.comboBoxCertificates);
            this.groupBoxWindowsCertificateStore.Location = new Point(12, 4);
            this.groupBoxWindowsCertificateStore.Margin = new Padding(4, 4, 4, 4);
            this.groupBoxWindowsCertificateStore.Name = "groupBoxWindowsCertificateStore";
            this.groupBoxWindowsCertificateStore.Padding = new Padding(4, 4, 4, 4);
            this.groupBoxWindowsCertificateStore.Size = new Size(725, 261);
            this.groupBoxWindowsCertificateStore.TabIndex = 26;
            this.groupBoxWindowsCertificateStore.TabStop = false;
            this.groupBoxWindowsCertificateStore.Text = "Thông tin người ký";
            // 
            // picLoading
            // 
            this.picLoading.BackColor = Color.White;
            this.picLoading.Image = ((Image)(resources.GetObject("picLoading.Image")));
            this.picLoading.Location = new Point(672, 20);
            this.picLoading.Margin = new Padding(4, 4, 4, 4);
            this.picLoading.Name = "picLoading";
            this.picLoading.Size = new Size(49, 34);
            this.picLoading.SizeMode = PictureBoxSizeMode.Zoom;
            this.picLoading.TabIndex = 8;
            this.picLoading.TabStop = false;
            // 
            // picRefresh
            // 
            this.picRefresh.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Right)));
            this.picRefresh.Cursor = Cursors.Hand;
            this.picRefresh.Image = Properties.Resources.refreshx32;
            this.picRefresh.Location = new Point(507, 21);
            this.picRefresh.Margin = new Padding(4, 4, 4, 4);
            this.picRefresh.Name = "picRefresh";
            this.picRefresh.Size = new Size(45, 27);
            this.picRefresh.SizeMode = PictureBoxSizeMode.Zoom;
            this.picRefresh.TabIndex = 7;
            this.picRefresh.TabStop = false;
            this.picRefresh.Click += new EventHandler(this.picRefresh_Click);
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.Font = new Font("Microsoft Sans Serif", 9.75F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.label6.ForeColor = Color.Red;
            this.label6.Location = new Point(131, 0);
            this.label6.Margin = new Padding(4, 0, 4, 0);
            this.label6.Name = "label6";
            this.label6.Size = new Size(13, 16);
            this.label6.TabIndex = 3;
            this.label6.Text = "*";
            // 
            // label2
            // 
            this.label2.Anchor = ((AnchorStyles)((((AnchorStyles.Top | AnchorStyles.Bottom) | AnchorStyles.Left) | AnchorStyles.Right)));
            this.label2.AutoSize = true;
            this.label2.Location = new Point(17, 30);
            this.label2.Margin = new Padding(4, 0, 4, 0);
            this.label2.Name = "label2";
            this.label2.Size = new Size(118, 16);
            this.label2.TabIndex = 6;
            this.label2.Text = "Chọn chứng thư số:";
            // 
            // linkViewCert
            // 
            this.linkViewCert.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Right)));
            this.linkViewCert.AutoSize = true;
            this.linkViewCert.Location = new Point(560, 26);
            this.linkViewCert.Margin = new Padding(4, 0, 4, 0);
            this.linkViewCert.Name = "linkViewCert";
            this.linkViewCert.Size = new Size(93, 16);
            this.linkViewCert.TabIndex = 5;
            this.linkViewCert.TabStop = true;
            this.linkViewCert.Text = "Xem chứng thư";
            this.linkViewCert.LinkClicked += new LinkLabelLinkClickedEventHandler(this.linkViewCert_LinkClicked);
            // 
            // groupBox1
            // 
            this.groupBox1.Anchor = ((AnchorStyles)((((AnchorStyles.Top | AnchorStyles.Bottom) | AnchorStyles.Left) | AnchorStyles.Right)));
            this.groupBox1.Controls.Add(this.lblInfoSignature);
            this.groupBox1.Controls.Add(this.labelStatusCertificates);
            this.groupBox1.Location = new Point(29, 69);
            this.groupBox1.Margin = new Padding(4, 4, 4, 4);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Padding = new Padding(4, 4, 4, 4);
            this.groupBox1.Size = new Size(668, 169);
            this.groupBox1.TabIndex = 4;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Thông tin chứng thư số";
            // 
            // lblInfoSignature
            // 
            this.lblInfoSignature.Anchor = ((AnchorStyles)((((AnchorStyles.Top | AnchorStyles.Bottom) | AnchorStyles.Left) | AnchorStyles.Right)));
            this.lblInfoSignature.AutoSize = true;
            this.lblInfoSignature.Location = new Point(8, 31);
            this.lblInfoSignature.Margin = new Padding(4, 0, 4, 0);
            this.lblInfoSignature.Name = "lblInfoSignature";
            this.lblInfoSignature.Size = new Size(121, 16);
            this.lblInfoSignature.TabIndex = 4;
            this.lblInfoSignature.Text = "Thông tin chứng thư";
            // 
            // labelStatusCertificates
            // 
            this.labelStatusCertificates.Anchor = ((AnchorStyles)((((AnchorStyles.Top | AnchorStyles.Bottom) | AnchorStyles.Left) | AnchorStyles.Right)));
            this.labelStatusCertificates.ForeColor = Color.Green;
            this.labelStatusCertificates.Location = new Point(9, 123);
            this.labelStatusCertificates.Margin = new Padding(4, 0, 4, 0);
            this.labelStatusCertificates.Name = "labelStatusCertificates";
            this.labelStatusCertificates.Size = new Size(651, 42);
            this.labelStatusCertificates.TabIndex = 3;
            this.labelStatusCertificates.Text = "certificates";
            // 
            // comboBoxCertificates
            // 
            this.comboBoxCertificates.Anchor = ((AnchorStyles)((((AnchorStyles.Top | AnchorStyles.Bottom) | AnchorStyles.Left) | AnchorStyles.Right)));
            this.comboBoxCertificates.DropDownStyle = ComboBoxStyle.DropDownList;
            this.comboBoxCertificates.FormattingEnabled = true;
            this.comboBoxCertificates.Location = new Point(161, 22);
            this.comboBoxCertificates.Margin = new Padding(4, 4, 4, 4);
            this.comboBoxCertificates.Name = "comboBoxCertificates";
            this.comboBoxCertificates.Size = new Size(336, 24);
            this.comboBoxCertificates.TabIndex = 1;
            this.comboBoxCertificates.SelectedIndexChanged += new EventHandler(this.comboBoxCertificates_SelectedIndexChanged);
            // 
            // lblInfo
            // 
            this.lblInfo.AutoSize = true;
            this.lblInfo.Font = new Font("Microsoft Sans Serif", 9F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.lblInfo.ForeColor = Color.Teal;
            this.lblInfo.Location = new Point(67, 769);
            this.lblInfo.Margin = new Padding(4, 0, 4, 0);
            this.lblInfo.Name = "lblInfo";
            this.lblInfo.Size = new Size(0, 15);
            this.lblInfo.TabIndex = 34;
            // 
            // frm_SignPDFOptions
            // 
            this.AutoScaleDimensions = new SizeF(8F, 16F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(791, 786);
            this.Controls.Add(this.panelMain);
            this.Icon = ((Icon)(resources.GetObject("$this.Icon")));
            this.Margin = new Padding(4, 4, 4, 4);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frm_SignPDFOptions";
            this.Padding = new Padding(13, 74, 0, 0);
            this.Resizable = false;
            this.Text = "Thông tin ký số";
            this.Load += new EventHandler(this.frm_SignPDFOptions_Load);
            this.panelMain.ResumeLayout(false);
            this.panelMain.PerformLayout();
            this.panelFooter.ResumeLayout(false);
            this.groupBox3.ResumeLayout(false);
            this.groupBox3.PerformLayout();
            ((ISupportInitialize)(this.picloadSign)).EndInit();
            this.panelHTGhiChu.ResumeLayout(false);
            this.groupHTGChu.ResumeLayout(false);
            this.groupHTGChu.PerformLayout();
            this.panelHTChuKy.ResumeLayout(false);
            this.groupHTCKy.ResumeLayout(false);
            this.groupHTCKy.PerformLayout();
            this.panel2.ResumeLayout(false);
            this.panel2.PerformLayout();
            ((ISupportInitialize)(this.picLogoTemplate)).EndInit();
            this.panelHTHienThi.ResumeLayout(false);
            this.groupBox4.ResumeLayout(false);
            this.groupBox4.PerformLayout();
            this.panelTTNguoiKy.ResumeLayout(false);
            this.groupBoxWindowsCertificateStore.ResumeLayout(false);
            this.groupBoxWindowsCertificateStore.PerformLayout();
            ((ISupportInitialize)(this.picLoading)).EndInit();
            ((ISupportInitialize)(this.picRefresh)).EndInit();
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.ResumeLayout(false);
        }

        #endregion
    }
}

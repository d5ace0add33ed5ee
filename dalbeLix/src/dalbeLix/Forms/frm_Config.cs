/*
 * Edits signing settings kept in three places and shows a fixed list of trusted root certificates.
 * Signature templates are Template elements under a SignerProfile root in an XML file in the
 * user's application-data folder. The combo box lists their names, and a selection loads one
 * template into the radio buttons and check boxes. Save appends a new element or rewrites the
 * selected one, and keeps SignerProfile's DefaultTemplate as a zero-based position. Every display
 * box change goes through ShowLabel, which rebuilds the preview text from the boxes and the shared
 * chucVu field. Timestamp settings live in a second XML file, and auto-update lives in the
 * assembly's config file and a version file beside the program.
 */
using dalbeLix.Common;
using dalbeLix.Helpers;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Net.NetworkInformation;
using System.Reflection;
using System.Security.Cryptography.X509Certificates;
using System.Windows.Forms;
using System.Xml.Linq;
using System.Xml.XPath;
using System.Xml.Serialization;
using MessageBox = System.Windows.Forms.MessageBox;
// vrs.xml has the one shape that autoUpd writes and AutoUpdate reads (UpdateAppLocal/VersionAppLocal);
// dalbeLix.Helpers' classes of the same names read and wrote another (<item><version>).
using UpdateAppLocal = LorveRo.Sign.Common.UpdateAppLocal;
using VersionAppLocal = LorveRo.Sign.Common.VersionAppLocal;

namespace dalbeLix.Forms
{
    public partial class frm_Config : MetroFramework.Forms.MetroForm
    {
        /// <summary>
        /// One logger for the form, named after its declaring type. The save, timestamp, update and
        /// delete paths log the exceptions they catch here before showing a message box.
        /// </summary>
        static readonly log4net.ILog _logger = log4net.LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);
        public int isNew;
        /// <summary>
        /// Position text shared by ShowLabel, loadContentTemplate, the position box handler and
        /// both save paths. Empty means no position has been entered yet. In that state ShowLabel
        /// opens frm_AddPosition the next time the position box is ticked, and unticking the box
        /// empties it again.
        /// </summary>
        public string chucVu = string.Empty;
        public frm_Config()
        {
            this.InitializeComponent();
        }
        /// <summary>
        /// The display group and name box stay disabled until a combo selection fires
        /// cbxTemplate_SelectedIndexChanged. loadDefault runs first so the preview shows the
        /// default boxes and logo even though no template is selected at start. The name box is
        /// empty here, so loadNameTemplate selects nothing.
        /// </summary>
        private void frm_Config_Load(object sender, EventArgs e)
        {
            this.groupBoxDisplaySignature.Enabled = false;
            this.txtNameTemplate.Enabled = false;
            this.loadDefault();
            // loadNameTemplate rethrows any error. A missing or unreadable template file therefore
            // ends this handler before the timestamp, update and trusted-root tabs are filled.
            this.loadNameTemplate();
            this.loadConfigTimestamp();
            this.loadConfigUpdate();
            this.loadTrustedCA();
        }

        /// <summary>
        /// Puts the boxes into the preset for a new template: image-and-text mode, every field
        /// except position shown, not the default, and delete disabled. The organisation box is not
        /// touched here. Each Checked change fires its handler, so ShowLabel redraws the preview as
        /// the boxes change.
        /// </summary>
        private void loadDefault()
        {
            this.rdioImageAndText.Checked = true;
            // The position box is cleared before the others. The ShowLabel calls fired by the
            // following boxes therefore never see it ticked and never open the position dialog.
            this.checkChucVu.Checked = false;
            this.checkNhan.Checked = true;
            this.checkEmail.Checked = true;
            this.checkCoQuan.Checked = true;
            this.checkDonVi.Checked = true;
            this.checkThoiGianKy.Checked = true;
            this.btnDeleteTemplate.Enabled = false;
            this.checkDefaultTemplate.Checked = false;
            // Decodes the built-in base64 logo from nFile.Logox150 into the preview picture.
            // GetTemplate stores the same string when no picture file was chosen.
            using (MemoryStream mm = new MemoryStream(Convert.FromBase64String(nFile.Logox150)))
            {
                this.picLogoTemplate.Image = Image.FromStream(mm);
            }
        }

        /// <summary>
        /// Refills the combo box. Item 0 is always the create-new entry and the template names
        /// follow in file order, so combo index n stands for the template at position n - 1. Errors
        /// are rethrown to the caller.
        /// </summary>
        private void loadNameTemplate()
        {
            try
            {
                this.cbxTemplate.Items.Clear();
                // Only direct Template children of the root that have a Name attribute are listed,
                // because Attributes skips elements lacking it. The other methods find templates
                // with Descendants, which gives the same set as long as templates sit directly
                // under the root.
                List<string> templates = XDocument.Load(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), nFolder.fTemplate))
                               .Root.Elements("Template").Attributes("Name").Select(x => (string)x).ToList();
                this.cbxTemplate.Items.Add("Tạo mẫu mới");
                foreach (string template in templates)
                {
                    this.cbxTemplate.Items.Add(template.ToString());
                }
                // On this DropDownList combo, setting Text selects the item with that name when
                // one exists, which raises SelectedIndexChanged and reloads that template. After a
                // save this reselects the template just saved; at start the empty name box selects
                // nothing.
                this.cbxTemplate.Text = this.txtNameTemplate.Text;
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Fills the boxes from the Template named nameTemplate. All boxes are cleared first, and
        /// then only flags equal to "1" tick their box, so "0" or any other value leaves it clear.
        /// Each tick fires its handler, so ShowLabel reruns after every step and the final preview
        /// matches the whole template. A missing attribute or element throws, and the exception is
        /// rethrown to the combo handler.
        /// </summary>
        private void loadContentTemplate(string nameTemplate)
        {
            try
            {
                XDocument doc = XDocument.Load(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), nFolder.fTemplate));
                IEnumerable<XElement> datas = doc.Descendants("Template");
                this.loadUnCheckAll();
                foreach (XElement data in datas)
                {
                    string nameTemp = data.Attribute("Name").Value;
                    if (nameTemp == nameTemplate)
                    {
                        nTemplate template = new nTemplate();
                        template.Name = nameTemp;
                        // AppearanceMode is stored as "0", "1" or "2", meaning image and text,
                        // image only, and text only. GetTemplate writes the same codes.
                        template.AppearanceMode = data.Attribute("AppearanceMode").Value;
                        template.OrgProfile = data.Attribute("OrgProfile").Value;
                        template.SLabel = data.Attribute("SLabel").Value;
                        template.SEmail = data.Attribute("SEmail").Value;
                        template.SOrg = data.Attribute("SOrg").Value;
                        template.SUnit = data.Attribute("SUnit").Value;
                        template.Position = data.Element("Position").Value;
                        template.STime = data.Attribute("STime").Value;
                        template.Base64Images = data.Element("Base64Images").Value;

                        if (template.AppearanceMode == "0")
                        {
                            this.rdioImageAndText.Checked = true;
                        }
                        else if (template.AppearanceMode == "1")
                        {
                            this.rdioImage.Checked = true;
                        }
                        else if (template.AppearanceMode == "2")
                        {
                            this.rdioText.Checked = true;
                        }
                        // The organisation box is ticked before the organisation, unit and
                        // position boxes. Its handler clears those three, so ticking it after them
                        // would undo what the template says for them.
                        if (template.OrgProfile == "1")
                        {
                            this.checkCKToChuc.Checked = true;
                        }
                        if (template.SLabel == "1")
                        {
                            this.checkNhan.Checked = true;
                        }
                        if (template.SEmail == "1")
                        {
                            this.checkEmail.Checked = true;
                        }
                        if (template.SOrg == "1")
                        {
                            this.checkCoQuan.Checked = true;
                        }
                        if (template.SUnit == "1")
                        {
                            this.checkDonVi.Checked = true;
                        }
                        // The position text is stored before the position box is ticked. The
                        // ShowLabel call from that box's handler then finds chucVu filled and
                        // shows it instead of opening the position dialog. A template with no
                        // position leaves chucVu empty.
                        if (!string.IsNullOrEmpty(template.Position))
                        {
                            this.chucVu = template.Position;
                            this.checkChucVu.Checked = true;
                        }
                        else
                        {
                            this.chucVu = string.Empty;
                        }
                        if (template.STime == "1")
                        {
                            this.checkThoiGianKy.Checked = true;
                        }
                        // A template without picture data keeps whatever image the preview already
                        // shows.
                        if (!string.IsNullOrEmpty(template.Base64Images))
                        {
                            using (MemoryStream mm = new MemoryStream(Convert.FromBase64String(template.Base64Images)))
                            {
                                this.picLogoTemplate.Image = Image.FromStream(mm);
                            }
                        }

                        // DefaultTemplate holds the zero-based position of the default among all
                        // Template elements, and is compared here as text. With templates A, B and
                        // C and DefaultTemplate "1", selecting B ticks the default box. Single
                        // throws unless there is exactly one SignerProfile, and First takes the
                        // first template with the name.
                        string chosenTemplate = doc.Descendants("SignerProfile").Single().Attribute("DefaultTemplate").Value;
                        int indexTemplate = doc.Descendants("Template").Select((element, index) => new { Item = element, Index = index })
                             .Where(item => item.Item.Attribute("Name").Value == nameTemplate)
                             .Select(item => item.Index)
                             .First();
                        if (indexTemplate.ToString() == chosenTemplate)
                        {
                            this.checkDefaultTemplate.Checked = true;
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
        /// Clears every radio button and box before a template is applied. Each change fires its
        /// handler, and unticking the position box empties chucVu.
        /// </summary>
        private void loadUnCheckAll()
        {
            this.rdioImageAndText.Checked = false;
            this.rdioImage.Checked = false;
            this.rdioText.Checked = false;
            this.checkChucVu.Checked = false;
            this.checkCKToChuc.Checked = false;
            this.checkNhan.Checked = false;
            this.checkEmail.Checked = false;
            this.checkCoQuan.Checked = false;
            this.checkDonVi.Checked = false;
            this.checkThoiGianKy.Checked = false;
            this.checkDefaultTemplate.Checked = false;
        }
        /// <summary>
        /// Index 0 is the create-new entry and resets the boxes to the defaults. Any other index
        /// loads that template by its displayed name and copies the name into the name box, where
        /// it can be edited to rename the template.
        /// </summary>
        private void cbxTemplate_SelectedIndexChanged(object sender, EventArgs e)
        {
            this.groupBoxDisplaySignature.Enabled = true;
            this.txtNameTemplate.Enabled = true;
            // Forgets any picture file picked for the previous selection. Both save paths read
            // ImageLocation to decide whether to store a new picture.
            this.picLogoTemplate.ImageLocation = string.Empty;
            int index = this.cbxTemplate.SelectedIndex;
            if (index != 0)
            {
                this.btnDeleteTemplate.Enabled = true;
                this.txtNameTemplate.Text = this.cbxTemplate.Text;
                this.loadContentTemplate(this.cbxTemplate.Text);
            }
            else
            {
                this.txtNameTemplate.Text = string.Empty;
                this.loadDefault();
                this.btnDeleteTemplate.Enabled = false;
                // loadDefault's box changes have already redrawn the preview step by step; this
                // call draws it once more from the final state.
                this.ShowLabel();
            }

        }
        /// <summary>
        /// Rebuilds the preview text from the boxes. With the label box ticked the lines use the
        /// lblNhan_ variants of nLabelSignTemplate, otherwise the lbl_ variants. The organisation
        /// branch runs first and sets chutc. count counts the extra lines: none gives an 11-point
        /// font at (184, 52), any gives 9-point at (184, 14). Example: label, email and signing
        /// time ticked give lblNhan_NguoiKy, lblNhan_Email and lblNhan_ThoiGianKy on three lines
        /// with count 2, so 9-point at (184, 14).
        /// </summary>
        private void ShowLabel()
        {
            int count = 0;
            bool chutc = false;
            this.lblThongTin.Text = dalbeLix.Common.nLabelSignTemplate.lblNhan_NguoiKy;
            if (this.checkCKToChuc.Checked)
            {
                // Organisation signature text starts from lblTCNhan, or from lblTC when the label
                // box is clear. Organisation and unit parts are appended on the same line,
                // separated by commas.
                this.lblThongTin.Text = dalbeLix.Common.nLabelSignTemplate.lblTCNhan;
                if (!this.checkNhan.Checked)
                {
                    this.lblThongTin.Text = dalbeLix.Common.nLabelSignTemplate.lblTC;
                }
                if (this.checkCoQuan.Checked)
                {
                    this.lblThongTin.Text = this.lblThongTin.Text + "," + dalbeLix.Common.nLabelSignTemplate.lblTCNhan_CoQuan;
                }
                if (this.checkDonVi.Checked)
                {
                    this.lblThongTin.Text = this.lblThongTin.Text + "," + dalbeLix.Common.nLabelSignTemplate.lblTCNhan_DonVi;
                    count++;
                }
                // With both organisation and unit ticked, the text built just above is replaced by
                // a fixed layout: unit first, then organisation on a new line. count reaches 2
                // here.
                if (this.checkCoQuan.Checked && this.checkDonVi.Checked)
                {
                    this.lblThongTin.Text = dalbeLix.Common.nLabelSignTemplate.lblTCNhan + "," + dalbeLix.Common.nLabelSignTemplate.lblTCNhan_DonVi + "," + Environment.NewLine + dalbeLix.Common.nLabelSignTemplate.lblTCNhan_CoQuan;
                    count++;
                }

                // chutc keeps the organisation text from being replaced by the plain signer line
                // in the unlabelled branch. It also keeps the personal organisation line out of
                // the labelled branch.
                chutc = true;
            }
            // Labelled personal lines are appended one per line under whatever text is already
            // there.
            if (this.checkNhan.Checked)
            {
                if (this.checkEmail.Checked)
                {
                    this.lblThongTin.Text = this.lblThongTin.Text + Environment.NewLine + dalbeLix.Common.nLabelSignTemplate.lblNhan_Email;
                    count++;
                }

                if (this.checkCoQuan.Checked && !chutc)
                {
                    this.lblThongTin.Text = this.lblThongTin.Text + Environment.NewLine + dalbeLix.Common.nLabelSignTemplate.lblNhan_CoQuan;
                    count++;
                }
                if (this.checkChucVu.Checked)
                {
                    // The position dialog opens only while chucVu is empty. The answer goes into
                    // chucVu and into the static nLabelSignTemplate.lblNhan_ChucVu, so later
                    // ShowLabel calls reuse it without asking again.
                    if (string.IsNullOrEmpty(this.chucVu))
                    {

                        frm_AddPosition frm = new frm_AddPosition();
                        frm.ShowDialog();
                        dalbeLix.Common.nLabelSignTemplate.lblNhan_ChucVu = "Chức vụ: " + frm.ChucVu;
                        this.chucVu = frm.ChucVu;
                        this.lblThongTin.Text = this.lblThongTin.Text + Environment.NewLine + dalbeLix.Common.nLabelSignTemplate.lblNhan_ChucVu;
                        count++;
                    }
                    else
                    {
                        dalbeLix.Common.nLabelSignTemplate.lblNhan_ChucVu = "Chức vụ: " + this.chucVu;
                        this.lblThongTin.Text = this.lblThongTin.Text + Environment.NewLine + dalbeLix.Common.nLabelSignTemplate.lblNhan_ChucVu;
                        count++;
                    }

                }

                if (this.checkThoiGianKy.Checked)
                {
                    this.lblThongTin.Text = this.lblThongTin.Text + Environment.NewLine + dalbeLix.Common.nLabelSignTemplate.lblNhan_ThoiGianKy;
                    count++;
                }
                // In text-only mode the label keeps the place rdioText_CheckedChanged gave it. In
                // the other two modes it is moved and its font resized beside the picture.
                if (!this.rdioText.Checked)
                {
                    if (count == 0)
                    {
                        this.lblThongTin.Location = new System.Drawing.Point(184, 52);
                        this.lblThongTin.Font = new Font(this.Font.FontFamily, 11);
                    }
                    else
                    {
                        this.lblThongTin.Location = new System.Drawing.Point(184, 14);
                        this.lblThongTin.Font = new Font(this.Font.FontFamily, 9);
                    }
                }


            }
            // Unlabelled personal lines. Without an organisation signature, the lblNhan_NguoiKy
            // start set at the top is replaced by lbl_NguoiKy before lines are appended.
            if (!this.checkNhan.Checked)
            {
                if (!chutc)
                {
                    this.lblThongTin.Text = dalbeLix.Common.nLabelSignTemplate.lbl_NguoiKy;
                }
                if (this.checkEmail.Checked)
                {
                    this.lblThongTin.Text = this.lblThongTin.Text + Environment.NewLine + dalbeLix.Common.nLabelSignTemplate.lbl_Email;
                    count++;
                }
                if (this.checkCoQuan.Checked)
                {
                    this.lblThongTin.Text = this.lblThongTin.Text + Environment.NewLine + dalbeLix.Common.nLabelSignTemplate.lbl_CoQuan;
                    count++;
                }
                if (this.checkChucVu.Checked)
                {
                    if (string.IsNullOrEmpty(this.chucVu))
                    {
                        frm_AddPosition frm = new frm_AddPosition();

                        frm.ShowDialog();
                        // In this branch the position text is stored without the prefix that the
                        // labelled branch puts before it.
                        dalbeLix.Common.nLabelSignTemplate.lblNhan_ChucVu = frm.ChucVu;
                       this.chucVu = frm.ChucVu;
                        this.lblThongTin.Text = this.lblThongTin.Text + Environment.NewLine + dalbeLix.Common.nLabelSignTemplate.lblNhan_ChucVu;
                        count++;
                    }
                    else
                    {
                        dalbeLix.Common.nLabelSignTemplate.lblNhan_ChucVu = this.chucVu;
                        this.lblThongTin.Text = this.lblThongTin.Text + Environment.NewLine + dalbeLix.Common.nLabelSignTemplate.lblNhan_ChucVu;
                        count++;
                    }

                }
                if (this.checkThoiGianKy.Checked)
                {
                    this.lblThongTin.Text = this.lblThongTin.Text + Environment.NewLine + dalbeLix.Common.nLabelSignTemplate.lbl_ThoiGianKy;
                    count++;
                }
                if (count == 0)
                {
                    this.lblThongTin.Location = new System.Drawing.Point(184, 52);
                    this.lblThongTin.Font = new Font(this.Font.FontFamily, 11);
                }
                else
                {
                    this.lblThongTin.Location = new System.Drawing.Point(184, 14);
                    this.lblThongTin.Font = new Font(this.Font.FontFamily, 9);
                }
            }
        }

        /// <summary>
        /// An organisation signature excludes the position, organisation and unit boxes. Ticking it
        /// clears all three, each clear firing its own ShowLabel, and locks the position box until
        /// it is unticked. The organisation and unit boxes stay enabled and can be ticked again
        /// afterwards.
        /// </summary>
        private void checkCKToChuc_CheckedChanged(object sender, EventArgs e)
        {
            if (this.checkCKToChuc.Checked)
            {
                this.checkChucVu.Checked = false;
                this.checkChucVu.Enabled = false;
                this.checkCoQuan.Checked = false;
                this.checkDonVi.Checked = false;
            }
            if (!this.checkCKToChuc.Checked)
            {
                this.checkChucVu.Enabled = true;
            }
            this.ShowLabel();
        }

        /// <summary>
        /// The label, email, organisation, unit and signing-time boxes only redraw the preview
        /// here. Their state is read back by GetTemplate or GetTemplateEdit when saving.
        /// </summary>
        private void checkNhan_CheckedChanged(object sender, EventArgs e)
        {
            this.ShowLabel();
        }

        private void checkEmail_CheckedChanged(object sender, EventArgs e)
        {
            this.ShowLabel();
        }

        private void checkCoQuan_CheckedChanged(object sender, EventArgs e)
        {
            this.ShowLabel();
        }

        private void checkDonVi_CheckedChanged(object sender, EventArgs e)
        {
            this.ShowLabel();
        }

        private void checkThoiGianKy_CheckedChanged(object sender, EventArgs e)
        {
            this.ShowLabel();
        }

        /// <summary>
        /// Unticking empties chucVu, so ticking the box again makes ShowLabel ask for the position
        /// afresh.
        /// </summary>
        private void checkChucVu_CheckedChanged(object sender, EventArgs e)
        {
            if (this.checkChucVu.Checked && string.IsNullOrEmpty(this.chucVu))
            {
                this.chucVu = string.Empty;
            }
            if (!this.checkChucVu.Checked)
            {
                this.chucVu = string.Empty;
            }
            this.ShowLabel();
        }

        /// <summary>
        /// Image-and-text layout. The picture at x 4 is narrowed to 162 pixels, so it ends at x
        /// 166, before the label at x 184 inside the 541-pixel panel. Like the other two radio
        /// handlers it does not test Checked, so it also runs when its button becomes unchecked.
        /// </summary>
        private void rdioImageAndText_CheckedChanged(object sender, EventArgs e)
        {
            {
                if (!this.lblThongTin.Visible)
                {
                    this.lblThongTin.Visible = true;
                }

                this.lblThongTin.Location = new System.Drawing.Point(184, 14);


            }

            if (!this.picLogoTemplate.Visible)
            {

                this.picLogoTemplate.Visible = true;
            }
            this.picLogoTemplate.Width = 162;
        }

        /// <summary>
        /// Image-only layout: the picture widens to 398 pixels and the label is hidden.
        /// </summary>
        private void rdioImage_CheckedChanged(object sender, EventArgs e)
        {
            if (!this.picLogoTemplate.Visible)
            {
                this.picLogoTemplate.Visible = true;
            }
            this.picLogoTemplate.Width = 398;
            this.lblThongTin.Visible = false;
        }

        /// <summary>
        /// Text-only layout: the picture is hidden and the label moves left to x 15. ShowLabel's
        /// labelled branch leaves that place unchanged in this mode.
        /// </summary>
        private void rdioText_CheckedChanged(object sender, EventArgs e)
        {
            this.picLogoTemplate.Visible = false;
            if (!this.lblThongTin.Visible)
            {
                this.lblThongTin.Visible = true;
            }
            this.lblThongTin.Location = new System.Drawing.Point(15, 14);
        }

        /// <summary>
        /// Lets the user pick a picture by clicking the preview. Setting ImageLocation makes the
        /// picture box load the file, and that path is what both save paths read. A cancelled
        /// dialog leaves FileName empty, so ImageLocation becomes empty. A new template then gets
        /// the built-in logo, and an edited one keeps its stored picture.
        /// </summary>
        private void picLogoTemplate_Click(object sender, EventArgs e)
        {
            OpenFileDialog ofdFIleOpen = new OpenFileDialog();
            ofdFIleOpen.Multiselect = false;
            ofdFIleOpen.Filter = "Picture|*.jpg;*.png;*.jpeg";
            ofdFIleOpen.Title = "Select document";
            ofdFIleOpen.ShowDialog();

            picLogoTemplate.ImageLocation = ofdFIleOpen.FileName;
        }

        /// <summary>
        /// Saves the boxes as a template. With the create-new entry selected, a new Template is
        /// appended if the name is unused. Otherwise the selected template, found by its old name,
        /// is rewritten and may be renamed to any name no other template holds. An empty or blank
        /// name is refused before the file is read.
        /// </summary>
        private void btnSaveTemplate_Click(object sender, EventArgs e)
        {
            string nameTemplate = txtNameTemplate.Text.Trim();
            if (!string.IsNullOrEmpty(nameTemplate))
            {
                if (this.cbxTemplate.SelectedIndex == 0)
                {
                    try
                    {
                        // Built before the file is loaded, so a picture file that cannot be read
                        // throws into the catch below and nothing is written.
                        nTemplate template = GetTemplate(nameTemplate, this.picLogoTemplate.ImageLocation, this.chucVu);
                        string nameFile = Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData), nFolder.fTemplate);
                        XDocument doc = XDocument.Load(nameFile);
                        // Kiểm tra trùng tên mẫu chữ ký
                        if (doc.Descendants("Template").Where(x => x.Attribute("Name").Value == nameTemplate).ToList().Count == 0)
                        {
                            XElement template1 = new XElement("Template");
                            template1.Add(new XAttribute("Name", template.Name));
                            template1.Add(new XAttribute("AppearanceMode", template.AppearanceMode));
                            template1.Add(new XAttribute("OrgProfile", template.OrgProfile));
                            template1.Add(new XAttribute("SLabel", template.SLabel));
                            template1.Add(new XAttribute("SEmail", template.SEmail));
                            template1.Add(new XAttribute("SOrg", template.SOrg));
                            template1.Add(new XAttribute("SUnit", template.SUnit));
                            template1.Add(new XAttribute("STime", template.STime));
                            template1.Add(new XElement("Position", template.Position));
                            template1.Add(new XElement("Base64Images", template.Base64Images));
                            doc.Element("SignerProfile").Add(template1);
                            if (checkDefaultTemplate.Checked == true)
                            {
                                // The new template is already appended, so it is last and its
                                // position is count - 1. With three existing templates, count is 4
                                // and DefaultTemplate becomes "3".
                                int count = doc.XPathSelectElements("//SignerProfile//Template").Count();
                                doc.Descendants("SignerProfile").Single().Attribute("DefaultTemplate").Value = (count - 1).ToString();
                            }
                            doc.Save(nameFile);
                            // Reloads the combo and reselects the new template by the name still
                            // in the name box, which loads it back from the file.
                            this.loadNameTemplate();
                            MessageBox.Show("Thêm mới mẫu chữ ký thành công.", "Thông báo", MessageBoxButtons.OK, MessageBoxIcon.Information);
                            return;
                        }
                        else
                        {
                            MessageBox.Show("Tên mẫu chữ ký đã tồn tại", "Thông báo", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        }

                    }
                    catch (Exception ex)
                    {
                        _logger.Error(ex);
                        MessageBox.Show("Lỗi trong quá trình lưu mẫu chữ ký.\nVui lòng liên hệ nhà phát triển. ", "Thông báo", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    }


                }
                else
                {
                    // flag marks a rename onto a name another template already has. Keeping the
                    // same name is allowed.
                    bool flag = false;
                    string nameOldTemplate = this.cbxTemplate.Text;
                    nTemplate template = GetTemplateEdit(nameTemplate, this.picLogoTemplate.ImageLocation, this.chucVu);

                    string nameFile = Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData), nFolder.fTemplate);
                    XDocument doc = XDocument.Load(nameFile);
                    if (nameTemplate != this.cbxTemplate.Text && doc.Descendants("Template").Where(x => x.Attribute("Name").Value == nameTemplate).ToList().Count != 0)
                    {
                        flag = true;
                    }
                    if (flag == false)
                    {
                        // The element is found by the name still shown in the combo box, before
                        // the rename below is applied.
                        XElement ele = doc.Descendants("Template").Where(x => x.Attribute("Name").Value == nameOldTemplate).First();
                        ele.Attribute("Name").Value = template.Name;
                        ele.Attribute("AppearanceMode").Value = template.AppearanceMode;
                        ele.Attribute("OrgProfile").Value = template.OrgProfile;
                        ele.Attribute("SLabel").Value = template.SLabel;
                        ele.Attribute("SEmail").Value = template.SEmail;
                        ele.Attribute("SOrg").Value = template.SOrg;
                        ele.Attribute("SUnit").Value = template.SUnit;
                        ele.Attribute("STime").Value = template.STime;
                        ele.Element("Position").Value = template.Position;
                        // Without a newly picked picture the stored picture is kept, since
                        // GetTemplateEdit leaves Base64Images empty in that case.
                        if (!string.IsNullOrEmpty(template.Base64Images))
                        {
                            ele.Element("Base64Images").Value = template.Base64Images;
                        }
                        if (checkDefaultTemplate.Checked == true)
                        {
                            XElement eleDefault = doc.Descendants("SignerProfile").Single();
                            // The rename was already applied to ele above, so looking up the new
                            // name finds this template's position. With templates A, B and C and B
                            // renamed to D, the index is 1.
                            int indexTemplate = doc.Descendants("Template").Select((element, index) => new { Item = element, Index = index })
                                 .Where(item => item.Item.Attribute("Name").Value == nameTemplate)
                                 .Select(item => item.Index)
                                 .First();
                            eleDefault.Attribute("DefaultTemplate").Value = indexTemplate.ToString();
                        }
                        else if (doc.Descendants("Template").ToList().IndexOf(ele).ToString() == doc.Descendants("SignerProfile").Single().Attribute("DefaultTemplate").Value)
                        {
                            // Unticking the box of the default template clears the default; another
                            // template that is the default stays so.
                            doc.Descendants("SignerProfile").Single().Attribute("DefaultTemplate").Value = "-1";
                        }

                        doc.Save(nameFile);
                        // Reloads the combo; the name box now holds the possibly new name, so that
                        // template is selected again.
                        this.loadNameTemplate();
                        MessageBox.Show("Cập nhật mẫu chữ ký thành công.", "Thông báo", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    }
                    else
                    {
                        MessageBox.Show("Tên mẫu chữ ký đã tồn tại ", "Thông báo", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    }
                }
            }
            else
            {
                MessageBox.Show("Chưa đặt tên cho mẫu chữ ký ", "Thông báo", MessageBoxButtons.OK, MessageBoxIcon.Warning);

                return;
            }
        }

        /// <summary>
        /// Turns the boxes into a new template. Every flag starts at "0" and becomes "1" when its
        /// box is ticked, and AppearanceMode is the code of the checked radio button. The picture
        /// is read from urlImages and re-encoded as base64 in its own format. With no path the
        /// built-in logo string is stored, so a new template always carries a picture.
        /// </summary>
        private nTemplate GetTemplate(string nameTemplate, string urlImages, string chuVu)
        {
            nTemplate template = new nTemplate();
            template.Name = nameTemplate;
            template.OrgProfile = "0";
            template.SLabel = "0";
            template.SEmail = "0";
            template.SOrg = "0";
            template.SUnit = "0";
            template.Position = chuVu;
            template.STime = "0";
            template.Base64Images = string.Empty;

            if (rdioImageAndText.Checked == true)
            {
                template.AppearanceMode = "0";
            }
            if (rdioImage.Checked == true)
            {
                template.AppearanceMode = "1";
            }
            if (rdioText.Checked == true)
            {
                template.AppearanceMode = "2";
            }
            if (checkCKToChuc.Checked == true)
            {
                template.OrgProfile = "1";
            }
            if (checkNhan.Checked == true)
            {
                template.SLabel = "1";
            }
            if (checkEmail.Checked == true)
            {
                template.SEmail = "1";
            }
            if (checkCoQuan.Checked == true)
            {
                template.SOrg = "1";
            }
            if (checkDonVi.Checked == true)
            {
                template.SUnit = "1";
            }
            if (checkThoiGianKy.Checked == true)
            {
                template.STime = "1";
            }
            if (!string.IsNullOrEmpty(urlImages))
            {
                // The using blocks release the picture file and the stream once the bytes are
                // encoded.
                using (System.Drawing.Image i = System.Drawing.Image.FromFile(urlImages))
                {
                    using (MemoryStream ms = new MemoryStream())
                    {
                        i.Save(ms, i.RawFormat);
                        string s = System.Convert.ToBase64String(ms.ToArray());
                        template.Base64Images = s;
                    }
                }
            }
            else
            {
                template.Base64Images = nFile.Logox150;
            }
            return template;
        }
        /// <summary>
        /// Sets the same flags as GetTemplate, but Base64Images is set only when a new picture path
        /// is given. An empty path leaves it empty, so the edit path keeps the picture already
        /// stored.
        /// </summary>
        private nTemplate GetTemplateEdit(string nameTemplate, string urlImages, string chuVu)
        {
            nTemplate template = new nTemplate();
            template.Name = nameTemplate;

            template.OrgProfile = "0";
            template.SLabel = "0";
            template.SEmail = "0";
            template.SOrg = "0";
            template.SUnit = "0";
            template.Position = chuVu;
            template.STime = "0";

            if (rdioImageAndText.Checked == true)
            {
                template.AppearanceMode = "0";
            }
            if (rdioImage.Checked == true)
            {
                template.AppearanceMode = "1";
            }
            if (rdioText.Checked == true)
            {
                template.AppearanceMode = "2";
            }
            if (checkCKToChuc.Checked == true)
            {
                template.OrgProfile = "1";
            }
            if (checkNhan.Checked == true)
            {
                template.SLabel = "1";
            }
            if (checkEmail.Checked == true)
            {
                template.SEmail = "1";
            }
            if (checkCoQuan.Checked == true)
            {
                template.SOrg = "1";
            }
            if (checkDonVi.Checked == true)
            {
                template.SUnit = "1";
            }
            if (checkThoiGianKy.Checked == true)
            {
                template.STime = "1";
            }
            if (!string.IsNullOrEmpty(urlImages))
            {
                using (System.Drawing.Image i = System.Drawing.Image.FromFile(urlImages))
                {
                    using (MemoryStream ms = new MemoryStream())
                    {
                        i.Save(ms, i.RawFormat);
                        string s = System.Convert.ToBase64String(ms.ToArray());
                        template.Base64Images = s;
                    }
                }
            }
            return template;
        }

        /// <summary>
        /// Each tab's close button closes the whole form without saving anything.
        /// </summary>
        private void btnCloseTemplate_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        private void loadConfigTimestamp()
        {
            try
            {
                XDocument doc = XDocument.Load(Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData), nFolder.fTSA));
                XElement eleTsa = doc.Descendants("SignTSA").Single();
                if (eleTsa.Element("use").Value == "1")
                {
                    this.checkUseTimestamp.Checked = true;
                }
                else
                {
                    this.txtUrlTimestamp.Enabled = false;
                }
                this.txtUrlTimestamp.Text = eleTsa.Element("url").Value;
                if (string.IsNullOrWhiteSpace(this.txtUrlTimestamp.Text))
                {
                    this.txtUrlTimestamp.Text = "http://";
                }
                // Disabled last because ticking the box and setting the text both fire handlers
                // that enable it. Saving is then enabled only by a change the user makes.
                this.btnSaveTimestamp.Enabled = false;
            }
            catch (Exception ex)
            {
                _logger.Error(ex);
                MessageBox.Show("Đã xảy ra lỗi.\nVui lòng kiểm tra lại ", "Thông báo", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// With the box ticked, the URL must be non-blank and its host must answer a ping before
        /// use "1" and the URL are written. With the box clear, use "0" is written together with
        /// the URL as typed, without checks. Failures to load or save the file are logged and
        /// shown.
        /// </summary>
        private void btnSaveTimestamp_Click(object sender, EventArgs e)
        {
            if (this.checkUseTimestamp.Checked)
            {
                if (!string.IsNullOrEmpty(this.txtUrlTimestamp.Text.Trim()))
                {
                    if (CheckForInternetConnection(this.txtUrlTimestamp.Text.Trim()))
                    {
                        try
                        {
                            string nameFile = Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData), nFolder.fTSA);
                            XDocument doc = XDocument.Load(nameFile);
                            XElement eleTsa = doc.Descendants("SignTSA").Single();
                            eleTsa.Element("use").Value = "1";
                            eleTsa.Element("url").Value = this.txtUrlTimestamp.Text.Trim();
                            doc.Save(nameFile);
                            MessageBox.Show("Cập nhật thành công", "Thông báo", MessageBoxButtons.OK, MessageBoxIcon.Information);
                        }
                        catch (Exception ex)
                        {
                            _logger.Error(ex);
                            MessageBox.Show("Có lỗi xảy ra khi cập nhật dịch vụ dấu thời gian\nVui lòng liên hệ nhà phát triển. ", "Thông báo", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        }
                    }
                    else
                    {
                        MessageBox.Show("Kết nối máy chủ dấu thời gian thất bại.\nVui lòng kiểm tra lại.", "Thông báo", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        return;
                    }
                }
                else
                {
                    MessageBox.Show("Địa chỉ dấu thời gian không được để trống", "Thông báo", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return;
                }
            }
            else
            {
                try
                {
                    string nameFile = Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData), nFolder.fTSA);
                    XDocument doc = XDocument.Load(nameFile);
                    XElement eleTsa = doc.Descendants("SignTSA").Single();
                    eleTsa.Element("use").Value = "0";
                    eleTsa.Element("url").Value = this.txtUrlTimestamp.Text.Trim();
                    doc.Save(nameFile);
                    MessageBox.Show("Cập nhật thành công", "Thông báo", MessageBoxButtons.OK, MessageBoxIcon.Information);
                }
                catch (Exception ex)
                {
                    _logger.Error(ex);
                    MessageBox.Show("Có lỗi xảy ra khi cập nhật dịch vụ dấu thời gian\nVui lòng liên hệ nhà phát triển. ", "Thông báo", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
        }
        public static bool CheckForInternetConnection(string http)
        {
            try
            {
                Uri urll = new Uri(http);
                string serverIP = urll.Host;
                Ping p1 = new Ping();
                PingReply rep = p1.Send(serverIP);
                if (rep.Status == IPStatus.Success)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch (Exception)
            {
                return false;
            }
        }
        /// <summary>
        /// Any edit of the URL allows saving again.
        /// </summary>
        private void txtUrlTimestamp_TextChanged(object sender, EventArgs e)
        {
            this.btnSaveTimestamp.Enabled = true;
        }

        /// <summary>
        /// The URL box is editable only while the service is ticked, and either change allows
        /// saving.
        /// </summary>
        private void checkUseTimestamp_CheckedChanged(object sender, EventArgs e)
        {
            if (this.checkUseTimestamp.Checked)
            {
                this.txtUrlTimestamp.Enabled = true;
            }
            else
            {
                this.txtUrlTimestamp.Enabled = false;
            }
            this.btnSaveTimestamp.Enabled = true;
        }

        private void btnClose_Timestamp_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        private void loadConfigUpdate()
        {
            // The setting is read from this assembly's own .config file. Only the value "0" ticks
            // auto-update: Main checks for updates at start for "0" alone.
            Configuration appConfig = ConfigurationManager.OpenExeConfiguration(Assembly.GetExecutingAssembly().Location);
            string isUpd = appConfig.AppSettings.Settings["isUpd"].Value;
            if (!string.IsNullOrEmpty(isUpd) && isUpd == "0")
            {
                this.checkAutoUpdate.Checked = true;
            }
            XmlSerializer serializer = new XmlSerializer(typeof(UpdateAppLocal));
            // The version file sits in the directory of the first command-line argument, which is
            // the program path.
            System.IO.FileInfo localVersion = new System.IO.FileInfo(System.IO.Path.GetDirectoryName(Environment.GetCommandLineArgs()[0]) + "\\" + nConst.LocalVersionApp);
            if (localVersion.Exists)
            {
                using (StreamReader sr = new StreamReader(localVersion.FullName))
                {
                    UpdateAppLocal versionApp = (UpdateAppLocal)serializer.Deserialize(sr);
                    // version updates
                    if (versionApp != null && versionApp.item.Count > 0)
                    {
                        List<UpdateAppLocal> versionUpdate = new List<UpdateAppLocal>();
                        Version _current = new Version("0.0.0.0");
                        string _dateModified = string.Empty;
                        versionUpdate.Add(versionApp);
                        // get the version and date modified
                        foreach (VersionAppLocal item in versionUpdate[versionUpdate.Count - 1].item)
                        {
                            _current = new Version(item.number);
                            _dateModified = item.dateModified;
                        }
                        this.lbl_VersionUpdate.Text = _current.ToString();
                        this.lbl_DateUpdate.Text = _dateModified;
                    }
                }
            }
            else
            {
                // No version file yet: one is created from this assembly's version and the
                // program's last write date. The labels keep their designer text until the form is
                // next loaded.
                Version ver = Assembly.GetExecutingAssembly().GetName().Version;
                VersionAppLocal vera = new VersionAppLocal()
                {
                    number = ver.ToString(),
                    // the date the program was installed, as the label shows it (not its path)
                    dateModified = File.GetLastWriteTime(System.Windows.Forms.Application.ExecutablePath).ToShortDateString()
                };
                UpdateAppLocal update = new UpdateAppLocal()
                {
                    item = new List<VersionAppLocal>() { vera }
                };
                nFunc.WriteDataToXML(update, $"{Path.GetDirectoryName(Environment.GetCommandLineArgs()[0])}\\{nConst.LocalVersionApp}");
            }
        }

        /// <summary>
        /// Writes isUpd back to this assembly's config file; Save with Modified writes only changed
        /// settings. A missing isUpd setting throws, and the error is logged and reported.
        /// </summary>
        private void btnSaveUpdate_Click(object sender, EventArgs e)
        {
            try
            {
                Configuration appConfig = ConfigurationManager.OpenExeConfiguration(Assembly.GetExecutingAssembly().Location);
                // "0" is the value for which Main checks for updates at start.
                if (this.checkAutoUpdate.Checked)
                {
                    appConfig.AppSettings.Settings["isUpd"].Value = "0";
                }
                else
                {
                    appConfig.AppSettings.Settings["isUpd"].Value = "1";
                }
                appConfig.Save(ConfigurationSaveMode.Modified);
                MessageBox.Show("Cập nhật thành công", "Thông báo", MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
            catch (Exception ex)
            {
                _logger.Error(ex);
                MessageBox.Show("Có lỗi xảy ra trong quá trình lưu cấu hình.\nVui lòng liên hệ nhà phát triển", "Thông báo", MessageBoxButtons.OK, MessageBoxIcon.Hand);
            }
        }

        private void btnCloseUpdate_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// Four fixed rows, not read from any store. Their order matters because the cell click
        /// handler maps row indexes 0 to 3 to the embedded certificates, so a row added or moved
        /// here must be matched there. Binding the list replaces the designer's binding source, and
        /// the columns pick properties by their DataPropertyName.
        /// </summary>
        private void loadTrustedCA()
        {
            List<nObj_RootCAList> list = new List<nObj_RootCAList>();

            list.Add(new nObj_RootCAList
            {
                STT = 1,
                Issued_To = "MIC National Root CA",
                Issued_By = "MIC National Root CA",
                Expiration_Date = "5/16/2040",
                Action = "Xem",
            });
            list.Add(new nObj_RootCAList
            {
                STT = 2,
                Issued_To = "Vietnam National Root CA",
                Issued_By = "Vietnam National Root CA",
                Expiration_Date = "4/15/2039",
                Action = "Xem",
            });
            list.Add(new nObj_RootCAList
            {
                STT = 3,
                Issued_To = "Co quan chung thuc so chuyen dung Chinh phu (RootCA)",
                Issued_By = "Co quan chung thuc so chuyen dung Chinh phu (RootCA)",
                Expiration_Date = "3/5/2030",
                Action = "Xem",
            });
            list.Add(new nObj_RootCAList
            {
                STT = 4,
                Issued_To = "RootCA chuyên dùng Chính phủ G2",
                Issued_By = "RootCA chuyên dùng Chính phủ G2",
                Expiration_Date = "8/4/2048",
                Action = "Xem",
            });
            this.metroGrid_ListRootCA.DataSource = list;


        }

        /// <summary>
        /// Shows a certificate when the link column, index 4, is clicked. Row and column come from
        /// CurrentCell rather than the event arguments. Each row decodes one base64 certificate
        /// from nListRootCA and opens it in the Windows certificate dialog.
        /// </summary>
        private void metroGrid_ListRootCA_CellContentClick(object sender, DataGridViewCellEventArgs e)
        {
            int rowIndex = this.metroGrid_ListRootCA.CurrentCell.RowIndex;

            if (this.metroGrid_ListRootCA.CurrentCell.ColumnIndex == 4)
            {
                if (rowIndex == 0)
                {
                    X509Certificate2 cer = new X509Certificate2(Convert.FromBase64String(dalbeLix.Common.nListRootCA.MIC_SHA1));
                    X509Certificate2UI.DisplayCertificate(cer);
                }
                else if (rowIndex == 1)
                {
                    X509Certificate2 cer = new X509Certificate2(Convert.FromBase64String(dalbeLix.Common.nListRootCA.MIC_SHA2));
                    X509Certificate2UI.DisplayCertificate(cer);
                }
                else if (rowIndex == 2)
                {
                    X509Certificate2 cer = new X509Certificate2(Convert.FromBase64String(dalbeLix.Common.nListRootCA.BCY_SHA1));
                    X509Certificate2UI.DisplayCertificate(cer);
                }
                else if (rowIndex == 3)
                {
                    X509Certificate2 cer = new X509Certificate2(Convert.FromBase64String(dalbeLix.Common.nListRootCA.BCY_SHA2));
                    X509Certificate2UI.DisplayCertificate(cer);
                }

            }
        }

        /// <summary>
        /// Deletes the template named in the combo box, adjusts the default position, saves, and
        /// resets the tab to its starting state with no template selected. With DefaultTemplate
        /// "2": deleting position 0 makes it "1", deleting position 2 makes it "-1", and deleting
        /// position 3 leaves it "2".
        /// </summary>
        private void btnDeleteTemplate_Click(object sender, EventArgs e)
        {
            try
            {
                string nameTemplate = this.cbxTemplate.Text;
                string nameFile = Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData), nFolder.fTemplate);
                XDocument doc = XDocument.Load(nameFile);
                XElement removed = doc.Descendants("Template").Where(x => x.Attribute("Name").Value == nameTemplate).First();
                // DefaultTemplate is the default's position: a delete before it moves it up by one,
                // deleting the default itself leaves none ("-1").
                XAttribute eleDefault = doc.Descendants("SignerProfile").Single().Attribute("DefaultTemplate");
                // Counts only preceding Template siblings, which matches the positions used
                // elsewhere as long as all templates share one parent. A DefaultTemplate that is
                // not a number makes int.Parse throw before anything is removed.
                int indexRemoved = removed.ElementsBeforeSelf("Template").Count();
                int indexDefault = int.Parse(eleDefault.Value);
                eleDefault.Value = (indexDefault == indexRemoved ? -1 : indexDefault > indexRemoved ? indexDefault - 1 : indexDefault).ToString();
                removed.Remove();

                doc.Save(nameFile);
                // The name box is cleared first, so loadNameTemplate selects nothing. The boxes
                // are then reset to the defaults with the display group disabled, as at load.
                this.txtNameTemplate.Text = string.Empty;
                this.cbxTemplate.Text = string.Empty;
                this.loadNameTemplate();
                this.groupBoxDisplaySignature.Enabled = false;
                this.txtNameTemplate.Enabled = false;
                this.loadDefault();
                MessageBox.Show("Xóa mẫu chữ ký thành công", "Thông báo", MessageBoxButtons.OK, MessageBoxIcon.Information);

            }
            catch (Exception ex)
            {
                _logger.Error(ex);
                MessageBox.Show("Đã xảy ra lỗi.\nVui lòng kiểm tra lại ");
            }
        }
    }
}

using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using System.IO;
using NEACSignLib.Pdf;
using System.Drawing;
using System.Security.Cryptography.X509Certificates;
using NEACSignLib.Certificates;
using System.Reflection;
using log4net;
using System.Linq;
using System.Xml.Linq;
using dalbeLix.Helpers;

public sealed class SigningForm : MetroFramework.Forms.MetroForm
{
    /// <summary>
    /// Only the certificate selection handler sets this flag, and signing requires it.
    /// </summary>
    private bool certificateValid;

    public SigningForm()
    {
        try
        {
            InitializeComponent();
            // Both combo boxes get their items in InitializeComponent, so index 0 can only be
            // selected after it runs.
            this.positionComboBox.SelectedIndex = 0;
            this.pageComboBox.SelectedIndex = 0;
        }
        catch (Exception exc)
        {
            // A failure is shown and the form is still constructed.
            MessageBox.Show(exc.Message, StringTable2.ml(1131690937), MessageBoxButtons.OK, MessageBoxIcon.Error);
        }
    }

    private static readonly ILog Log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

    private void SigningForm_Load(object sender, System.EventArgs e)
    {
        LoadCertificates(false);
        LoadProfiles();

    }

    private void LoadProfiles()
    {
        try
        {
            this.profileComboBox.Items.Clear();
            var document = XDocument.Load(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), StringTable.FileFilterName));

            // Names come from direct children of the root in document order, and the combo box
            // items follow that order.
            var profileNames = document.Root.Elements((StringTable2.ml(1131690272))).Attributes((StringTable2.ml(1131690267))).Select(attribute => attribute.Value).ToList();
            // Single() throws unless exactly one default element exists. The catch rethrows, so
            // the caller sees the failure.
            var defaultElement = (from element in document.Descendants((StringTable2.ml(1131690223))) select element).Single();
            string defaultIndex = defaultElement.Attribute(StringTable2.ml(1131689987)).Value;

            foreach (string profileName in profileNames)
            {
                this.profileComboBox.Items.Add(profileName);//hien thi danh sach ra combobox
                // The position is counted over matching elements in document order. For duplicate
                // names, First() takes the earliest. It is compared as text with the default
                // attribute, so "2" selects the third profile.
                int index = (from entry in document.Descendants((StringTable2.ml(1131690272))).Select((element, position) => new { element, position }) where entry.element.Attribute(StringTable2.ml(1131690267)).Value == profileName select entry.position).First();
                if (index.ToString() == defaultIndex)
                {
                    this.profileComboBox.SelectedIndex = index;
                }
            }
        }
        catch
        {
            throw;
        }
    }

    private void LoadCertificates(bool reload)
    {
        this.certificateComboBox.Items.Clear();
        this.certificates.Clear();
        this.certificateValid = false;
        this.loadedCertificates = DigitalCertificate.LoadCertificate(reload);
        foreach (X509Certificate2 certificate in this.loadedCertificates)
        {
            try
            {
                // The combo box item is added before the list entry. A certificate whose name
                // cannot be read is left out of both, which keeps combo box indexes aligned with
                // certificates.
                this.certificateComboBox.Items.Add(certificate.GetNameInfo(X509NameType.SimpleName, false));
                this.certificates.Add(certificate);
            }
            catch (Exception)
            {

            }
        }
        // Both labels are hidden because the list was rebuilt and no certificate is shown yet.
        this.certificateInfoLabel.Visible = false;
        this.certificateStatusLabel.Visible = false;
    }

    private void certificateComboBox_SelectedIndexChanged(object sender, System.EventArgs e)
    {
        try
        {
            this.certificateStatusLabel.Text = string.Empty;
            // The flag is cleared before any work, so an exception or any status other than
            // Trusted leaves signing blocked until a trusted certificate is selected.
            this.certificateValid = false;
            X509Certificate2 certificate = this.certificates[this.certificateComboBox.SelectedIndex];
            this.certificateInfoLabel.Text = (StringTable2.ml(1131678066) + this.certificates[this.certificateComboBox.SelectedIndex].GetNameInfo(X509NameType.SimpleName, false) + Environment.NewLine + Environment.NewLine + (StringTable2.ml(1131677843)) + this.certificates[this.certificateComboBox.SelectedIndex].GetNameInfo(X509NameType.SimpleName, true) + Environment.NewLine + Environment.NewLine + (StringTable2.ml(1131677882)) + this.certificates[this.certificateComboBox.SelectedIndex].NotBefore.ToShortDateString() + (StringTable2.ml(1131677931)) + this.certificates[this.certificateComboBox.SelectedIndex].NotAfter.ToShortDateString());
            this.certificateInfoLabel.Visible = true;
            // Red is the default for every non-Trusted status. Only the Trusted branch switches
            // the label to green.
            this.certificateStatusLabel.ForeColor = Color.Red;
            CertificateStatus Status = DigitalCertificate.VerifyDigitalCertificate(certificate, VerificationType.Full);
            if (Status == CertificateStatus.Trusted)
            {
                this.certificateStatusLabel.Text = (StringTable2.ml(1131734443));
                this.certificateStatusLabel.ForeColor = Color.Green;
                this.certificateValid = true;
            }
            else if (Status == CertificateStatus.Expired)
            {
                this.certificateStatusLabel.Text = (StringTable2.ml(1131734520));
            }
            else if (Status == CertificateStatus.NotYetValid)
            {
                this.certificateStatusLabel.Text = (StringTable2.ml(1131734351));
            }
            else if (Status == CertificateStatus.Untrusted)
            {
                this.certificateStatusLabel.Text = (StringTable2.ml(1131734176));
            }
            else if (Status == CertificateStatus.InvalidSignature)
            {
                this.certificateStatusLabel.Text = (StringTable2.ml(1131734112));
            }
            else if (Status == CertificateStatus.Revoked)
            {
                this.certificateStatusLabel.Text = (StringTable2.ml(1131799569));
            }
            this.certificateStatusLabel.Visible = true;
        }
        catch (Exception exc)
        {
            Log.Error(exc);
            MessageBox.Show((StringTable2.ml(1131677946)), (StringTable2.ml(1131690937)), MessageBoxButtons.OK, MessageBoxIcon.Hand);
        }
    }

    private void refreshCertificatesPictureBox_Click(object sender, System.EventArgs e)
    {
        LoadCertificates(false);
    }

    private void viewCertificateLinkLabel_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
    {
        try
        {
            // -1 means no certificate is selected.
            if (this.certificateComboBox.SelectedIndex >= 0)
            {
                X509Certificate2UI.DisplayCertificate(new X509Certificate2(this.certificates[this.certificateComboBox.SelectedIndex]));
            }
            else
            {
                MessageBox.Show(StringTable2.ml(1131677779), (StringTable2.ml(1131690937)), MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }
        catch (Exception exc)
        {
            Log.Error(exc);
            MessageBox.Show((StringTable2.ml(1131678598)), (StringTable2.ml(1131690937)), MessageBoxButtons.OK, MessageBoxIcon.Hand);
        }
    }
    private void addFilesButton_Click(object sender, System.EventArgs e)
    {
        OpenFileDialog dialog = new OpenFileDialog();
        dialog.RestoreDirectory = true;
        dialog.Multiselect = true;
        dialog.Filter = StringTable2.ml(1131678386);
        dialog.Title = (StringTable2.ml(1131690044));
        if (dialog.ShowDialog() != DialogResult.OK)
        {
            return;
        }

        // STT numbering starts from 1 for each dialog selection.
        int number = 1;
        foreach (string fileName in dialog.FileNames)
        {
            try
            {
                this.files.Add(new nObj_ListFileSign()
                {
                    STT = number,
                    PathFile = fileName,
                    Action = StringTable2.ml(1131683422)
                });
                number++;
            }
            catch (Exception exc)
            {
                Log.Error(exc);
                MessageBox.Show(StringTable2.ml(1131677082), (StringTable2.ml(1131690937)), MessageBoxButtons.OK, MessageBoxIcon.Hand);
            }
        }

        // A fresh copy is bound each time so the grid re-reads the rows. Reassigning the same list
        // instance would not rebind.
        this.filesGrid.DataSource = this.files.ToList();
        this.filesGrid.Update();
    }

    private void filesGrid_CellContentClick(object sender, DataGridViewCellEventArgs e)
    {
        int rowIndex = this.filesGrid.CurrentCell.RowIndex;
        // Column 2 is actionColumn, the third column added to the grid. The row index maps
        // directly into files because the grid shows a copy in the same order.
        if (this.filesGrid.CurrentCell.ColumnIndex == 2)
        {
            this.files.RemoveAt(rowIndex);
            this.filesGrid.DataSource = this.files.ToList();
            this.filesGrid.Update();
        }
    }

    private void browseOutputButton_Click(object sender, System.EventArgs e)
    {
        try
        {
            FolderBrowserDialog dialog = new FolderBrowserDialog();
            dialog.Description = StringTable2.ml(1131683428);
            if (dialog.ShowDialog() != DialogResult.OK)
            {
                return;
            }
            int existingCount = CountExistingFiles(dialog.SelectedPath);
            DialogResult answer = DialogResult.Yes;
            // The user is asked only when the folder already holds matching files. Answering No
            // keeps the previous output folder text.
            if (existingCount > 0)
                answer = MessageBox.Show((StringTable2.ml(1131682221)), (StringTable2.ml(1131690937)), MessageBoxButtons.YesNo, MessageBoxIcon.Warning);

            if (answer == DialogResult.No)//Khong dong y
                return;
            this.outputFolderTextBox.Text = dialog.SelectedPath;

        }
        catch (Exception exc)
        {
            Log.Error(exc);
            MessageBox.Show((StringTable2.ml(1131677082)), (StringTable2.ml(1131690937)), MessageBoxButtons.OK, MessageBoxIcon.Hand);
        }
    }

    private int CountExistingFiles(string folderPath)
    {
        try
        {
            // Patterns are separated by ';'. Subfolders are searched too, and a file matching two
            // patterns is counted twice.
            string[] patterns = StringTable2.ml(1131800460).Split(new char[] { ';' });
            ArrayList found = new ArrayList();

            DirectoryInfo directory = new DirectoryInfo(folderPath);
            foreach (string pattern in patterns)
            {
                found.AddRange(directory.GetFiles(pattern, SearchOption.AllDirectories));
            }

            return ((FileInfo[])found.ToArray(typeof(FileInfo))).Length;
        }
        catch (Exception exc)
        {
            Log.Error(exc);
            // The exception is logged here and rethrown, so browseOutputButton_Click shows the
            // error message.
            throw;
        }
    }
    private void signButton_Click(object sender, System.EventArgs e)
    {
        // The checks run in order: files, output folder, then certificate state. The first failure
        // shows its own message and stops.
        if (this.files.Count == 0)
        {
            MessageBox.Show((StringTable2.ml(1131681968)), (StringTable2.ml(1131690937)), MessageBoxButtons.OK, MessageBoxIcon.Warning);
            return;
        }
        if (string.IsNullOrWhiteSpace(this.outputFolderTextBox.Text))
        {
            MessageBox.Show((StringTable2.ml(1131682015)), (StringTable2.ml(1131690937)), MessageBoxButtons.OK, MessageBoxIcon.Warning);
            return;
        }
        if (!this.certificateValid)
        {
            MessageBox.Show((StringTable2.ml(1131681826)), (StringTable2.ml(1131690937)), MessageBoxButtons.OK, MessageBoxIcon.Warning);
            return;
        }
        PdfSignature signature;
        int pageMode, counter;
        string imageData, outputPath;
        string timestampUrl;
        bool failed = false;
        counter = 1;
        string signatureText = string.Empty;
        imageData = string.Empty;
        // 0 leads to an image-only signature, 1 to image and text, and 2 skips the image entirely.
        int imageMode = 0;
        // Single() requires exactly one matching element in the settings file and throws
        // otherwise.
        var timestampSettings = (from element in XDocument.Load(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), StringTable.DefaultExtension)).Descendants(StringTable2.ml(1131690591)) select element).Single();
        // An empty URL means no timestamp server is set on the signature.
        timestampUrl = string.Empty;
        if (timestampSettings.Element(StringTable2.ml(1131690601)).Value == StringTable2.ml(1131690207))
        {
            timestampUrl = timestampSettings.Element(StringTable2.ml(1131690615)).Value;

        }
        // With no profile selected, a blank profile is used. LoadProfile returns null on a read
        // error, which leaves the text and image empty.
        SignatureProfile profile = new SignatureProfile();
        if (this.profileComboBox.SelectedIndex != -1)
        {
            profile = LoadProfile(this.profileComboBox.Text);
        }
        if (profile != null)
        {
            if (profile.nk() == StringTable2.ml(1131690207)) imageMode = 1;
            if (profile.nk() == StringTable2.ml(1131690215)) imageMode = 2;
            signatureText = BuildSignatureText(profile, this.certificates[this.certificateComboBox.SelectedIndex]);
            imageData = profile.ni();
        }
        // Only indexes 0 and 1 are mapped. Any other selection keeps 0, which means page 1.
        pageMode = 0;
        if (pageComboBox.SelectedIndex == 0)
        {
            pageMode = 0;
        }
        if (pageComboBox.SelectedIndex == 1)
        {
            pageMode = 1;
        }
        int usePresetPosition = 0;
        int presetPosition = 0;
        Rectangle customArea = new Rectangle();
        if (customPositionRadioButton.Checked)
        {
            // Runs before the per-file try, so empty or non-numeric text shows the parse error and
            // stops the click before any file is touched. MaxLength 4 limits each box to at most
            // 9999.
            try
            {
                customArea = new Rectangle(int.Parse(xTextBox.Text), int.Parse(yTextBox.Text), int.Parse(widthTextBox.Text), int.Parse(heightTextBox.Text));
            }
            catch (FormatException exc)
            {
                MessageBox.Show(exc.Message, (StringTable2.ml(1131690937)), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }
        }
        else
        {
            usePresetPosition = 1;
            if (positionComboBox.SelectedIndex == 0)
                presetPosition = 0;
            if (positionComboBox.SelectedIndex == 1)
                presetPosition = 1;
            if (positionComboBox.SelectedIndex == 2)
                presetPosition = 2;
            if (positionComboBox.SelectedIndex == 3)
                presetPosition = 3;
        }
        signature = new PdfSignature();
        // Maximum is one above the file count because Value is set after counter has already been
        // incremented.
        this.progressBar.Maximum = this.files.Count + 1;
        this.progressBar.Visible = true;

        // One PdfSignature serves every file. Each pass reloads the document and sets all options
        // again, and the image settings depend only on values fixed before the loop, so they stay
        // the same for every file.
        foreach (nObj_ListFileSign file in this.files.ToList())
        {
            try
            {
                // counter++ shows the 1-based file number and then moves one ahead, so the bar
                // ends exactly at Maximum. With 3 files, Maximum is 4 and Value goes 2, 3, 4.
                this.statusLabel.Text = StringTable2.ml(1131681881) + counter++ + (StringTable2.ml(1131682692)) + Path.GetFileName(file.PathFile);
                this.progressBar.Value = counter;
                // The loop runs on the UI thread, so this lets the status text and progress bar
                // repaint between files. Other UI events can also run here.
                Application.DoEvents();
                outputPath = this.outputFolderTextBox.Text.Trim();
                // The output folder is created on demand and checked again for every file.
                if (!Directory.Exists(outputPath))
                    Directory.CreateDirectory(outputPath);
                string fileName = Path.GetFileName(file.PathFile);
                // The output name is the source file name only. Two inputs with the same name from
                // different folders write to the same path, and File.WriteAllBytes replaces the
                // earlier result.
                outputPath = outputPath + (StringTable2.ml(1131677612)) + fileName;

                signature.LoadPdfDocument(file.PathFile);
                signature.DigitalSignatureCertificate = this.certificates[this.certificateComboBox.SelectedIndex];
                if (signature.DigitalSignatureCertificate == null)
                    throw new Exception(ResourceKeys.TertiaryString);
                signature.FontFile = StringTable2.ml(1131800472);
                //Vi tri hien thi chu ky
                if (pageMode == 0)
                    signature.SignaturePage = 1;
                else if (pageMode == 1)
                    signature.SignaturePage = Int32.MaxValue;
                else
                    signature.SignaturePage = 0;
                //Vi tri hien thi chu ky
                if (usePresetPosition == 0)
                {
                    signature.SignatureAdvancedPosition = customArea;
                }
                else
                {
                    if (presetPosition == 0)
                        signature.SignaturePosition = SignaturePosition.TopLeft;
                    if (presetPosition == 1)
                        signature.SignaturePosition = SignaturePosition.TopRight;
                    if (presetPosition == 2)
                        signature.SignaturePosition = SignaturePosition.BottomLeft;
                    if (presetPosition == 3)
                        signature.SignaturePosition = SignaturePosition.BottomRight;
                }

                //Add image
                if ((!string.IsNullOrEmpty(imageData)) && (imageMode != 2))
                {
                    byte[] imageBytes = Convert.FromBase64String(imageData);
                    signature.SignatureImage = imageBytes;
                    if (imageMode == 0)
                        signature.SignatureImageType = SignatureImageType.ImageOnly;
                    if (imageMode == 1)
                        signature.SignatureImageType = SignatureImageType.ImageAndText;
                }
                //Add Text
                signature.SignatureText = signatureText;
                signature.HashAlgorithm = NEACSignLib.HashAlgorithm.SHA256;
                signature.PadesLtvLevel = PadesLtvLevel.Level2;
                signature.SignatureStandard = PdfSignatureStandard.AdbePkcs7Detached;
                if (!string.IsNullOrEmpty(timestampUrl))
                {
                    signature.TimeStamping.ServerUrl = new Uri((timestampUrl));
                }
                File.WriteAllBytes(outputPath, signature.ApplyDigitalSignature());
            }
            catch (Exception exc)
            {
                // One failure keeps the file list and output folder below, so the batch can be run
                // again. Answering No skips all remaining files.
                failed = true;
                string failedFileName = Path.GetFileName(file.PathFile);
                DialogResult answer = MessageBox.Show((StringTable2.ml(1131680623)) + exc.Message + (StringTable2.ml(1131682722)) + failedFileName + (StringTable2.ml(1131682737)), (StringTable2.ml(1131690937)), MessageBoxButtons.YesNo, MessageBoxIcon.Hand);
                if (answer == DialogResult.No)
                    break;

            }
        }
        this.progressBar.Visible = false;
        // On full success the list, grid and output folder are cleared for the next batch.
        if (!failed)
        {
            this.files.Clear();//Xoa danh sach files
            this.filesGrid.DataSource = null;
            this.filesGrid.Update();
            this.outputFolderTextBox.Clear();//Xoa duong dan

            this.statusLabel.Text = StringTable2.ml(1131682584);

            MessageBox.Show((StringTable2.ml(1131682649)), (StringTable2.ml(1131690937)), MessageBoxButtons.OK, MessageBoxIcon.Information);
        }
        else
        {
            this.statusLabel.Text = StringTable2.ml(1131682448);
            MessageBox.Show((StringTable2.ml(1131682543)), (StringTable2.ml(1131690937)), MessageBoxButtons.OK, MessageBoxIcon.Warning);
        }
    }
    private void customPositionRadioButton_CheckedChanged(object sender, System.EventArgs e)
    {
        xLabel.Enabled = customPositionRadioButton.Checked;
        xTextBox.Enabled = customPositionRadioButton.Checked;
        yLabel.Enabled = customPositionRadioButton.Checked;
        yTextBox.Enabled = customPositionRadioButton.Checked;
        widthLabel.Enabled = customPositionRadioButton.Checked;
        widthTextBox.Enabled = customPositionRadioButton.Checked;
        heightLabel.Enabled = customPositionRadioButton.Checked;
        heightTextBox.Enabled = customPositionRadioButton.Checked;
    }
    private void closeButton_Click(object sender, System.EventArgs e)
    {
        this.Close();
    }
    private void settingsLinkLabel_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
    {
        using (SettingsForm settingsForm = new SettingsForm())
        {
            settingsForm.ShowDialog();
        }
        // Profiles are reloaded after the settings dialog closes so that edits appear.
        // LoadProfiles rethrows any read error.
        LoadProfiles();
    }

    /// <summary>
    /// Load tham so cua user
    /// </summary>
    private SignatureProfile LoadProfile(string profileName)
    {
        try
        {

            // Returns a blank profile when no name matches. With duplicates, the last match wins.
            // A missing attribute or element throws and leads to null.
            var elements = from element in XDocument.Load(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), StringTable.FileFilterName)).Descendants(StringTable2.ml(1131690272)) select element;
            SignatureProfile result = new SignatureProfile();
            foreach (var element in elements)
            {
                string name = element.Attribute(StringTable2.ml(1131690267)).Value;
                if (name == profileName)
                {
                    SignatureProfile profile = new SignatureProfile();
                    profile.nj(name);
                    profile.nk(element.Attribute(StringTable2.ml(1131690316)).Value);
                    profile.nl(element.Attribute(StringTable2.ml(1131690343)).Value);
                    profile.nm(element.Attribute(StringTable2.ml(1131690358)).Value);
                    profile.nn(element.Attribute(StringTable2.ml(1131690113)).Value);
                    profile.no(element.Attribute(StringTable2.ml(1131690124)).Value);
                    profile.np(element.Attribute(StringTable2.ml(1131690137)).Value);
                    profile.nh(element.Element(StringTable2.ml(1131690149)).Value);
                    profile.nq(element.Attribute(StringTable2.ml(1131690166)).Value);
                    profile.ni(element.Element(StringTable2.ml(1131690178)).Value);
                    result = profile;
                }
            }
            return result;

        }
        catch (Exception exc)
        {
            Log.Error(StringTable2.ml(1131678359) + exc.Message);
            return null;
        }

    }

    private string BuildSignatureText(SignatureProfile profile, X509Certificate2 certificate)
    {
        string text = string.Empty;
        bool fullDisplay = false;
        CertificateParser parser = new CertificateParser();
        // When nk() matches this value, every branch is skipped and an empty string is returned.
        if (profile.nk() != StringTable2.ml(1131690207))
        {
            text = ConfigStrings.ConfigValue14 + certificate.GetNameInfo(X509NameType.SimpleName, false);

            if (profile.nl() == StringTable2.ml(1131690207))
            {
                // Replaces the prefix line above, and the next check may drop the prefix
                // altogether. With np() matching, the result is ConfigValue13 + name + separator +
                // trailing value.
                text = ConfigStrings.ConfigValue13 + certificate.GetNameInfo(X509NameType.SimpleName, false);
                if (profile.nm() == StringTable2.ml(1131690199))
                {
                    text = certificate.GetNameInfo(X509NameType.SimpleName, false);
                }

                if (profile.np() == StringTable2.ml(1131690207))
                {
                    string trailingValue = parser.ExtractTrailingValue(certificate.Subject);
                    if (!string.IsNullOrEmpty(trailingValue))
                    {
                        text += StringTable2.ml(1131690005) + trailingValue;
                    }
                }

                if (profile.no() == StringTable2.ml(1131690207))
                {
                    string shortValue = parser.ExtractShortValue(certificate.Subject);
                    if (!string.IsNullOrEmpty(shortValue))
                    {
                        text += StringTable2.ml(1131690005) + shortValue;
                    }
                }
                // Set after the name line and both subject values are built. The later branches
                // check it so they neither repeat those values nor replace the text.
                fullDisplay = true;
            }

            if (profile.nm() == StringTable2.ml(1131690207))
            {


                if (profile.nn() == StringTable2.ml(1131690207))
                {
                    string extensionText = parser.GetExtensionText(certificate);
                    text += Environment.NewLine + ConfigStrings.ConfigValue15 + extensionText;
                }

                if (profile.np() == StringTable2.ml(1131690207) && !fullDisplay)
                {
                    string trailingValue = parser.ExtractTrailingValue(certificate.Subject);
                    if (!string.IsNullOrEmpty(trailingValue))
                    {
                        text += Environment.NewLine + ConfigStrings.ConfigValue16 + trailingValue;
                    }
                }

                if (profile.no() == StringTable2.ml(1131690207) && !fullDisplay)
                {
                    string shortValue = parser.ExtractShortValue(certificate.Subject);
                    if (!string.IsNullOrEmpty(shortValue))
                    {
                        text += StringTable2.ml(1131690005) + shortValue;
                    }
                }

                //Hien thi text custom
                if (!string.IsNullOrEmpty(profile.nh()))
                {
                    text += Environment.NewLine + ConfigStrings.ConfigValue17 + profile.nh();
                }

                //Hien thi ngay thang nam
                if (profile.nq() == StringTable2.ml(1131690207))
                {
                    text += Environment.NewLine + ConfigStrings.ConfigValue18 + (System.DateTime.Now).ToString();
                }

            }

            // Unlike the branches above, this one appends the trailing and short values even when
            // empty, which can leave a blank line.
            if (profile.nm() == StringTable2.ml(1131690199))
            {
                if (!fullDisplay)
                {
                    // Rebuilds the text as the bare name unless the full display already produced
                    // it.
                    text = certificate.GetNameInfo(X509NameType.SimpleName, false);
                }

                if (profile.nn() == StringTable2.ml(1131690207))
                {
                    string extensionText = parser.GetExtensionText(certificate);
                    text += Environment.NewLine + extensionText;
                }

                if (profile.np() == StringTable2.ml(1131690207))
                {
                    string trailingValue = parser.ExtractTrailingValue(certificate.Subject);
                    text += Environment.NewLine + trailingValue;
                }

                if (profile.no() == StringTable2.ml(1131690207))
                {
                    string shortValue = parser.ExtractShortValue(certificate.Subject);
                    text += StringTable2.ml(1131690005) + shortValue;
                }

                //Hien thi text custom
                if (!string.IsNullOrEmpty(profile.nh()))
                {
                    text += Environment.NewLine + profile.nh();
                }

                //Hien thi ngay thang nam
                if (profile.nq() == StringTable2.ml(1131690207))
                {
                    text += Environment.NewLine + System.DateTime.Now.ToString();
                }
            }
        }
        return text;
    }


    protected override void Dispose(bool disposing)
    {
        if (disposing && (components != null))
        {
            components.Dispose();
        }
        base.Dispose(disposing);
    }

    private void InitializeComponent()
    {
        this.components = new System.ComponentModel.Container();
        DataGridViewCellStyle headerStyle = new DataGridViewCellStyle();
        DataGridViewCellStyle cellStyle = new DataGridViewCellStyle();
        DataGridViewCellStyle rowHeaderStyle = new DataGridViewCellStyle();
        this.filesGroupBox = new GroupBox();
        this.outputFolderLabel = new Label();
        this.browseOutputButton = new MetroFramework.Controls.MetroButton();
        this.outputFolderTextBox = new MetroFramework.Controls.MetroTextBox();
        this.filesGrid = new MetroFramework.Controls.MetroGrid();
        this.addFilesButton = new MetroFramework.Controls.MetroButton();
        this.closeButton = new MetroFramework.Controls.MetroButton();
        this.signButton = new MetroFramework.Controls.MetroButton();
        this.certificateGroupBox = new GroupBox();
        this.refreshCertificatesPictureBox = new PictureBox();
        this.requiredMarkLabel = new Label();
        this.certificateLabel = new Label();
        this.viewCertificateLinkLabel = new LinkLabel();
        this.certificateInfoGroupBox = new GroupBox();
        this.certificateInfoLabel = new Label();
        this.certificateStatusLabel = new Label();
        this.certificateComboBox = new ComboBox();
        this.statusStrip = new StatusStrip();
        this.statusLabel = new ToolStripStatusLabel();
        this.progressBar = new ToolStripProgressBar();
        this.positionGroupBox = new GroupBox();
        this.heightTextBox = new TextBox();
        this.widthTextBox = new TextBox();
        this.yTextBox = new TextBox();
        this.heightLabel = new Label();
        this.xTextBox = new TextBox();
        this.widthLabel = new Label();
        this.yLabel = new Label();
        this.xLabel = new Label();
        this.customPositionRadioButton = new RadioButton();
        this.pageComboBox = new ComboBox();
        this.presetPositionRadioButton = new RadioButton();
        this.positionComboBox = new ComboBox();
        this.pageLabel = new Label();
        this.logoPictureBox = new PictureBox();
        this.settingsLinkLabel = new LinkLabel();
        this.profileComboBox = new ComboBox();
        this.profileLabel = new Label();
        this.indexColumn = new DataGridViewTextBoxColumn();
        this.pathColumn = new DataGridViewTextBoxColumn();
        this.actionColumn = new DataGridViewLinkColumn();
        this.fileBindingSource = new BindingSource(this.components);
        filesGroupBox.SuspendLayout();
        ((System.ComponentModel.ISupportInitialize)(this.filesGrid)).BeginInit();
        this.certificateGroupBox.SuspendLayout();
        ((System.ComponentModel.ISupportInitialize)(this.refreshCertificatesPictureBox)).BeginInit();
        this.certificateInfoGroupBox.SuspendLayout();
        this.statusStrip.SuspendLayout();
        positionGroupBox.SuspendLayout();
        ((System.ComponentModel.ISupportInitialize)(this.logoPictureBox)).BeginInit();
        ((System.ComponentModel.ISupportInitialize)(this.fileBindingSource)).BeginInit();
        SuspendLayout();
        filesGroupBox.Controls.Add(outputFolderLabel);
        filesGroupBox.Controls.Add(browseOutputButton);
        filesGroupBox.Controls.Add(outputFolderTextBox);
        filesGroupBox.Controls.Add(filesGrid);
        filesGroupBox.Controls.Add(addFilesButton);
        filesGroupBox.Location = new Point(23, 281);
        filesGroupBox.Name = (StringTable2.ml(1131678818));
        filesGroupBox.Size = new Size(552, 242);
        filesGroupBox.TabIndex = 1;
        filesGroupBox.TabStop = false;
        filesGroupBox.Text = (StringTable2.ml(1131799988));
        outputFolderLabel.AutoSize = true;
        outputFolderLabel.Location = new Point(25, 179);
        outputFolderLabel.Name = (StringTable2.ml(1131678954));
        outputFolderLabel.Size = new Size(131, 13);
        outputFolderLabel.TabIndex = 6;
        outputFolderLabel.Text = (StringTable2.ml(1131800029));
        browseOutputButton.Location = new Point(456, 201);
        browseOutputButton.Name = (StringTable2.ml(1131799834));
        browseOutputButton.Size = new Size(75, 23);
        browseOutputButton.TabIndex = 5;
        browseOutputButton.Text = (StringTable2.ml(1131680201));
        browseOutputButton.UseSelectable = true;
        browseOutputButton.Click += new EventHandler(browseOutputButton_Click);
        outputFolderTextBox.CustomButton.Image = null;
        outputFolderTextBox.CustomButton.Location = new Point(400, 1);
        outputFolderTextBox.CustomButton.Name = string.Empty;
        outputFolderTextBox.CustomButton.Size = new Size(21, 21);
        outputFolderTextBox.CustomButton.Style = MetroFramework.MetroColorStyle.Blue;
        outputFolderTextBox.CustomButton.TabIndex = 1;
        outputFolderTextBox.CustomButton.Theme = MetroFramework.MetroThemeStyle.Light;
        outputFolderTextBox.CustomButton.UseSelectable = true;
        outputFolderTextBox.CustomButton.Visible = false;
        outputFolderTextBox.Lines = new string[0];
        outputFolderTextBox.Location = new Point(28, 201);
        outputFolderTextBox.MaxLength = 32767;
        outputFolderTextBox.Name = (StringTable2.ml(1131683784));
        outputFolderTextBox.PasswordChar = '\0';
        outputFolderTextBox.ScrollBars = ScrollBars.None;
        outputFolderTextBox.SelectedText = string.Empty;
        outputFolderTextBox.SelectionLength = 0;
        outputFolderTextBox.SelectionStart = 0;
        outputFolderTextBox.ShortcutsEnabled = true;
        outputFolderTextBox.Size = new Size(422, 23);
        outputFolderTextBox.TabIndex = 4;
        outputFolderTextBox.UseSelectable = true;
        outputFolderTextBox.WaterMarkColor = Color.FromArgb(109, 109, 109);
        outputFolderTextBox.WaterMarkFont = new Font(StringTable2.ml(1131679372), 12F, FontStyle.Italic, GraphicsUnit.Pixel);

        filesGrid.AllowUserToAddRows = false;
        filesGrid.AllowUserToDeleteRows = false;
        filesGrid.AllowUserToResizeRows = false;
        filesGrid.AutoGenerateColumns = false;
        filesGrid.BackgroundColor = Color.FromArgb(255, 255, 255);
        filesGrid.BorderStyle = BorderStyle.None;
        filesGrid.CellBorderStyle = DataGridViewCellBorderStyle.None;
        filesGrid.ColumnHeadersBorderStyle = DataGridViewHeaderBorderStyle.None;
        headerStyle.Alignment = DataGridViewContentAlignment.MiddleLeft;
        headerStyle.BackColor = Color.FromArgb(0, 174, 219);
        headerStyle.Font = new Font(StringTable2.ml(1131679372), 11F, FontStyle.Regular, GraphicsUnit.Pixel);
        headerStyle.ForeColor = Color.FromArgb(255, 255, 255);
        headerStyle.SelectionBackColor = Color.FromArgb(0, 198, 247);
        headerStyle.SelectionForeColor = Color.FromArgb(17, 17, 17);
        headerStyle.WrapMode = DataGridViewTriState.True;
        filesGrid.ColumnHeadersDefaultCellStyle = headerStyle;
        filesGrid.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
        filesGrid.Columns.AddRange(new DataGridViewColumn[] { indexColumn, pathColumn, actionColumn });
        filesGrid.DataSource = fileBindingSource;
        cellStyle.Alignment = DataGridViewContentAlignment.MiddleLeft;
        cellStyle.BackColor = Color.FromArgb(255, 255, 255);
        cellStyle.Font = new Font(StringTable2.ml(1131679372), 11F, FontStyle.Regular, GraphicsUnit.Pixel);
        cellStyle.ForeColor = Color.FromArgb(136, 136, 136);
        cellStyle.SelectionBackColor = Color.FromArgb(0, 198, 247);
        cellStyle.SelectionForeColor = Color.FromArgb(17, 17, 17);
        cellStyle.WrapMode = DataGridViewTriState.False;
        filesGrid.DefaultCellStyle = cellStyle;
        filesGrid.EnableHeadersVisualStyles = false;
        filesGrid.Font = new Font(StringTable2.ml(1131679372), 11F, FontStyle.Regular, GraphicsUnit.Pixel);
        filesGrid.GridColor = Color.FromArgb(255, 255, 255);
        filesGrid.Location = new Point(28, 67);
        filesGrid.MultiSelect = false;
        filesGrid.Name = (StringTable2.ml(1131799859));
        filesGrid.ReadOnly = true;
        filesGrid.RightToLeft = RightToLeft.No;
        filesGrid.RowHeadersBorderStyle = DataGridViewHeaderBorderStyle.None;
        rowHeaderStyle.Alignment = DataGridViewContentAlignment.MiddleLeft;
        rowHeaderStyle.BackColor = Color.FromArgb(0, 174, 219);
        rowHeaderStyle.Font = new Font(StringTable2.ml(1131679372), 11F, FontStyle.Regular, GraphicsUnit.Pixel);
        rowHeaderStyle.ForeColor = Color.FromArgb(255, 255, 255);
        rowHeaderStyle.SelectionBackColor = Color.FromArgb(0, 198, 247);
        rowHeaderStyle.SelectionForeColor = Color.FromArgb(17, 17, 17);
        rowHeaderStyle.WrapMode = DataGridViewTriState.True;
        filesGrid.RowHeadersDefaultCellStyle = rowHeaderStyle;
        filesGrid.RowHeadersVisible = false;
        filesGrid.RowHeadersWidthSizeMode = DataGridViewRowHeadersWidthSizeMode.DisableResizing;
        filesGrid.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
        filesGrid.Size = new Size(503, 100);
        filesGrid.Style = MetroFramework.MetroColorStyle.Blue;
        filesGrid.TabIndex = 3;
        filesGrid.CellContentClick += new DataGridViewCellEventHandler(filesGrid_CellContentClick);
        addFilesButton.Location = new Point(28, 31);
        addFilesButton.Name = (StringTable2.ml(1131799882));
        addFilesButton.Size = new Size(75, 23);
        addFilesButton.TabIndex = 1;
        addFilesButton.Text = (StringTable2.ml(1131799901));
        addFilesButton.UseSelectable = true;
        addFilesButton.Click += new EventHandler(addFilesButton_Click);
        closeButton.Location = new Point(500, 624);
        closeButton.Name = (StringTable2.ml(1131683631));
        closeButton.Size = new Size(75, 23);
        closeButton.TabIndex = 8;
        closeButton.Text = (StringTable2.ml(1131683647));
        closeButton.UseSelectable = true;
        closeButton.Click += new EventHandler(closeButton_Click);
        signButton.Location = new Point(416, 624);
        signButton.Name = (StringTable2.ml(1131799963));
        signButton.Size = new Size(75, 23);
        signButton.TabIndex = 7;
        signButton.Text = (StringTable2.ml(1131799973));
        signButton.UseSelectable = true;

        signButton.Click += new EventHandler(signButton_Click);
        certificateGroupBox.Anchor = ((AnchorStyles.Top | AnchorStyles.Left) | AnchorStyles.Right);
        certificateGroupBox.AutoSizeMode = AutoSizeMode.GrowAndShrink;
        certificateGroupBox.Controls.Add(refreshCertificatesPictureBox);
        certificateGroupBox.Controls.Add(requiredMarkLabel);
        certificateGroupBox.Controls.Add(certificateLabel);
        certificateGroupBox.Controls.Add(viewCertificateLinkLabel);
        certificateGroupBox.Controls.Add(certificateInfoGroupBox);
        certificateGroupBox.Controls.Add(certificateComboBox);
        certificateGroupBox.Location = new Point(29, 63);
        certificateGroupBox.Name = (StringTable2.ml(1131681129));
        certificateGroupBox.Size = new Size(546, 212);
        certificateGroupBox.TabIndex = 27;
        certificateGroupBox.TabStop = false;
        certificateGroupBox.Text = (StringTable2.ml(1131680915));
        refreshCertificatesPictureBox.Anchor = ((AnchorStyles.Top | AnchorStyles.Right));
        refreshCertificatesPictureBox.Cursor = Cursors.Hand;
        refreshCertificatesPictureBox.Image = ResourceStrings.GetBitmap23();
        refreshCertificatesPictureBox.Location = new Point(388, 21);
        refreshCertificatesPictureBox.Name = (StringTable2.ml(1131680992));
        refreshCertificatesPictureBox.Size = new Size(34, 22);
        refreshCertificatesPictureBox.SizeMode = PictureBoxSizeMode.Zoom;
        refreshCertificatesPictureBox.TabIndex = 7;
        refreshCertificatesPictureBox.TabStop = false;
        refreshCertificatesPictureBox.Click += new EventHandler(refreshCertificatesPictureBox_Click);

        requiredMarkLabel.AutoSize = true;
        requiredMarkLabel.Font = new Font(StringTable2.ml(1131691998), 9.75F, FontStyle.Bold, GraphicsUnit.Point, 0);
        requiredMarkLabel.ForeColor = Color.Red;
        requiredMarkLabel.Location = new Point(98, 0);
        requiredMarkLabel.Name = (StringTable2.ml(1131681015));
        requiredMarkLabel.Size = new Size(14, 16);
        requiredMarkLabel.TabIndex = 3;
        requiredMarkLabel.Text = (StringTable2.ml(1131680770));
        certificateLabel.Anchor = ((((AnchorStyles.Top | AnchorStyles.Bottom) | AnchorStyles.Left) | AnchorStyles.Right));
        certificateLabel.AutoSize = true;
        certificateLabel.Location = new Point(19, 24);
        certificateLabel.Name = (StringTable2.ml(1131675993));
        certificateLabel.Size = new Size(100, 13);
        certificateLabel.TabIndex = 6;
        certificateLabel.Text = (StringTable2.ml(1131680778));
        viewCertificateLinkLabel.Anchor = ((AnchorStyles.Top | AnchorStyles.Right));
        viewCertificateLinkLabel.AutoSize = true;
        viewCertificateLinkLabel.Location = new Point(428, 26);
        viewCertificateLinkLabel.Name = (StringTable2.ml(1131680823));
        viewCertificateLinkLabel.Size = new Size(79, 13);
        viewCertificateLinkLabel.TabIndex = 5;
        viewCertificateLinkLabel.TabStop = true;
        viewCertificateLinkLabel.Text = (StringTable2.ml(1131680836));
        viewCertificateLinkLabel.LinkClicked += new LinkLabelLinkClickedEventHandler(viewCertificateLinkLabel_LinkClicked);
        certificateInfoGroupBox.Anchor = ((((AnchorStyles.Top | AnchorStyles.Bottom) | AnchorStyles.Left) | AnchorStyles.Right));
        certificateInfoGroupBox.Controls.Add(certificateInfoLabel);
        certificateInfoGroupBox.Controls.Add(certificateStatusLabel);
        certificateInfoGroupBox.Location = new Point(22, 56);
        certificateInfoGroupBox.Name = (StringTable2.ml(1131676095));
        certificateInfoGroupBox.Size = new Size(503, 137);
        certificateInfoGroupBox.TabIndex = 4;
        certificateInfoGroupBox.TabStop = false;
        certificateInfoGroupBox.Text = (StringTable2.ml(1131680875));
        certificateInfoLabel.Anchor = ((((AnchorStyles.Top | AnchorStyles.Bottom) | AnchorStyles.Left) | AnchorStyles.Right));
        certificateInfoLabel.AutoSize = true;
        certificateInfoLabel.Location = new Point(6, 25);
        certificateInfoLabel.Name = (StringTable2.ml(1131681688));
        certificateInfoLabel.Size = new Size(103, 13);
        certificateInfoLabel.TabIndex = 4;
        certificateInfoLabel.Text = (StringTable2.ml(1131681713));
        certificateStatusLabel.Anchor = ((((AnchorStyles.Top | AnchorStyles.Bottom) | AnchorStyles.Left) | AnchorStyles.Right));
        certificateStatusLabel.ForeColor = Color.Green;
        certificateStatusLabel.Location = new Point(7, 100);
        certificateStatusLabel.Name = (StringTable2.ml(1131681756));
        certificateStatusLabel.Size = new Size(490, 34);
        certificateStatusLabel.TabIndex = 3;
        certificateStatusLabel.Text = (StringTable2.ml(1131681790));
        certificateComboBox.Anchor = ((((AnchorStyles.Top | AnchorStyles.Bottom) | AnchorStyles.Left) | AnchorStyles.Right));
        certificateComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
        certificateComboBox.FormattingEnabled = true;
        certificateComboBox.Location = new Point(127, 18);
        certificateComboBox.Name = (StringTable2.ml(1131681555));
        certificateComboBox.Size = new Size(255, 21);
        certificateComboBox.TabIndex = 1;
        certificateComboBox.SelectedIndexChanged += new EventHandler(certificateComboBox_SelectedIndexChanged);

        statusStrip.Items.AddRange(new ToolStripItem[] { statusLabel, progressBar });
        statusStrip.Location = new Point(20, 655);
        statusStrip.Name = (StringTable2.ml(1131682340));
        statusStrip.Size = new Size(556, 22);
        statusStrip.TabIndex = 28;
        statusStrip.Text = (StringTable2.ml(1131682362));
        statusLabel.Name = (StringTable2.ml(1131682383));
        statusLabel.Size = new Size(47, 17);
        statusLabel.Text = (StringTable2.ml(1131800498));
        progressBar.Name = (StringTable2.ml(1131682426));
        progressBar.Size = new Size(100, 16);

        positionGroupBox.Controls.Add(heightTextBox);
        positionGroupBox.Controls.Add(widthTextBox);
        positionGroupBox.Controls.Add(yTextBox);
        positionGroupBox.Controls.Add(heightLabel);
        positionGroupBox.Controls.Add(xTextBox);
        positionGroupBox.Controls.Add(widthLabel);
        positionGroupBox.Controls.Add(yLabel);
        positionGroupBox.Controls.Add(xLabel);
        positionGroupBox.Controls.Add(customPositionRadioButton);
        positionGroupBox.Controls.Add(pageComboBox);
        positionGroupBox.Controls.Add(presetPositionRadioButton);
        positionGroupBox.Controls.Add(positionComboBox);
        positionGroupBox.Controls.Add(pageLabel);
        positionGroupBox.Location = new Point(23, 533);
        positionGroupBox.Name = (StringTable2.ml(1131800515));
        positionGroupBox.Size = new Size(552, 81);
        positionGroupBox.TabIndex = 29;
        positionGroupBox.TabStop = false;
        positionGroupBox.Text = (StringTable2.ml(1131800547));
        heightTextBox.Enabled = false;
        heightTextBox.Location = new Point(496, 42);
        heightTextBox.MaxLength = 4;
        heightTextBox.Name = (StringTable2.ml(1131800330));
        heightTextBox.Size = new Size(32, 20);
        heightTextBox.TabIndex = 7;
        widthTextBox.Enabled = false;
        widthTextBox.Location = new Point(496, 15);
        widthTextBox.MaxLength = 4;
        widthTextBox.Name = (StringTable2.ml(1131800358));
        widthTextBox.Size = new Size(32, 20);
        widthTextBox.TabIndex = 6;
        yTextBox.Enabled = false;
        yTextBox.Location = new Point(388, 43);
        yTextBox.MaxLength = 4;
        yTextBox.Name = (StringTable2.ml(1131800387));
        yTextBox.Size = new Size(32, 20);
        yTextBox.TabIndex = 5;
        heightLabel.AutoSize = true;
        heightLabel.Enabled = false;
        heightLabel.Location = new Point(430, 46);
        heightLabel.Name = (StringTable2.ml(1131800415));
        heightLabel.Size = new Size(58, 13);
        heightLabel.TabIndex = 11;
        heightLabel.Text = (StringTable2.ml(1131800437));
        xTextBox.Enabled = false;
        xTextBox.Location = new Point(388, 15);
        xTextBox.MaxLength = 4;
        xTextBox.Name = (StringTable2.ml(1131800208));
        xTextBox.Size = new Size(32, 20);
        xTextBox.TabIndex = 4;
        widthLabel.AutoSize = true;
        widthLabel.Enabled = false;
        widthLabel.Location = new Point(430, 18);
        widthLabel.Name = (StringTable2.ml(1131800236));
        widthLabel.Size = new Size(61, 13);
        widthLabel.TabIndex = 9;
        widthLabel.Text = (StringTable2.ml(1131800267));
        yLabel.AutoSize = true;
        yLabel.Enabled = false;
        yLabel.Location = new Point(349, 46);
        yLabel.Name = (StringTable2.ml(1131800298));
        yLabel.Size = new Size(38, 13);
        yLabel.TabIndex = 7;
        yLabel.Text = (StringTable2.ml(1131800070));
        xLabel.AutoSize = true;
        xLabel.Enabled = false;
        xLabel.Location = new Point(349, 18);
        xLabel.Name = (StringTable2.ml(1131800080));
        xLabel.Size = new Size(38, 13);
        xLabel.TabIndex = 5;
        xLabel.Text = (StringTable2.ml(1131800109));
        customPositionRadioButton.AutoSize = true;
        customPositionRadioButton.Location = new Point(268, 18);
        customPositionRadioButton.Name = (StringTable2.ml(1131800127));
        customPositionRadioButton.Size = new Size(72, 17);
        customPositionRadioButton.TabIndex = 2;
        customPositionRadioButton.TabStop = true;
        customPositionRadioButton.Text = (StringTable2.ml(1131800156));
        customPositionRadioButton.UseVisualStyleBackColor = true;
        customPositionRadioButton.CheckedChanged += new EventHandler(customPositionRadioButton_CheckedChanged);
        pageComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
        pageComboBox.FormattingEnabled = true;
        pageComboBox.Items.AddRange(new object[] { StringTable2.ml(1131800173), StringTable2.ml(1131798922) });
        pageComboBox.Location = new Point(102, 18);
        pageComboBox.Name = (StringTable2.ml(1131798949));
        pageComboBox.Size = new Size(94, 21);
        pageComboBox.TabIndex = 0;
        presetPositionRadioButton.AutoSize = true;
        presetPositionRadioButton.Checked = true;
        presetPositionRadioButton.Location = new Point(40, 48);
        presetPositionRadioButton.Name = (StringTable2.ml(1131798980));
        presetPositionRadioButton.Size = new Size(59, 17);
        presetPositionRadioButton.TabIndex = 1;
        presetPositionRadioButton.TabStop = true;
        presetPositionRadioButton.Text = (StringTable2.ml(1131799012));
        presetPositionRadioButton.UseVisualStyleBackColor = true;
        positionComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
        positionComboBox.FormattingEnabled = true;
        positionComboBox.Items.AddRange(new object[] { StringTable2.ml(1131799039), StringTable2.ml(1131798799), StringTable2.ml(1131798808), StringTable2.ml(1131798829) });
        positionComboBox.Location = new Point(102, 47);
        positionComboBox.Name = (StringTable2.ml(1131798851));
        positionComboBox.Size = new Size(94, 21);
        positionComboBox.TabIndex = 3;
        pageLabel.AutoSize = true;
        pageLabel.Location = new Point(59, 22);
        pageLabel.Name = (StringTable2.ml(1131798886));
        pageLabel.Size = new Size(41, 13);
        pageLabel.TabIndex = 0;
        pageLabel.Text = (StringTable2.ml(1131798905));
        logoPictureBox.Image = ResourceStrings.GetBitmap21();
        logoPictureBox.Location = new Point(205, 15);
        logoPictureBox.Name = (StringTable2.ml(1131683065));
        logoPictureBox.Size = new Size(48, 42);
        logoPictureBox.SizeMode = PictureBoxSizeMode.Zoom;
        logoPictureBox.TabIndex = 0;
        logoPictureBox.TabStop = false;

        settingsLinkLabel.Anchor = ((AnchorStyles.Top | AnchorStyles.Right));
        settingsLinkLabel.AutoSize = true;
        settingsLinkLabel.Location = new Point(264, 627);
        settingsLinkLabel.Name = (StringTable2.ml(1131681633));
        settingsLinkLabel.Size = new Size(101, 13);
        settingsLinkLabel.TabIndex = 32;
        settingsLinkLabel.TabStop = true;
        settingsLinkLabel.Text = (StringTable2.ml(1131681654));
        settingsLinkLabel.LinkClicked += new LinkLabelLinkClickedEventHandler(settingsLinkLabel_LinkClicked);

        profileComboBox.Anchor = ((AnchorStyles.Top | AnchorStyles.Left) | AnchorStyles.Right);
        profileComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
        profileComboBox.FormattingEnabled = true;
        profileComboBox.Location = new Point(90, 624);
        profileComboBox.Name = (StringTable2.ml(1131679698));
        profileComboBox.Size = new Size(168, 21);
        profileComboBox.TabIndex = 31;
        profileLabel.Anchor = ((AnchorStyles.Top | AnchorStyles.Left) | AnchorStyles.Right);
        profileLabel.AutoSize = true;
        profileLabel.Location = new Point(17, 627);
        profileLabel.Name = (StringTable2.ml(1131692027));
        profileLabel.Size = new Size(69, 13);
        profileLabel.TabIndex = 30;
        profileLabel.Text = (StringTable2.ml(1131798667));
        indexColumn.DataPropertyName = (StringTable2.ml(1131679418));
        indexColumn.HeaderText = (StringTable2.ml(1131679418));
        indexColumn.Name = (StringTable2.ml(1131679424));
        indexColumn.ReadOnly = true;
        indexColumn.Width = 50;
        pathColumn.DataPropertyName = (StringTable2.ml(1131799928));
        pathColumn.HeaderText = (StringTable2.ml(1131799689));
        pathColumn.Name = (StringTable2.ml(1131799712));
        pathColumn.ReadOnly = true;
        pathColumn.Width = 350;
        actionColumn.DataPropertyName = (StringTable2.ml(1131678206));
        actionColumn.HeaderText = (StringTable2.ml(1131677961));
        actionColumn.Name = (StringTable2.ml(1131677984));
        actionColumn.ReadOnly = true;
        actionColumn.Resizable = DataGridViewTriState.True;
        actionColumn.SortMode = DataGridViewColumnSortMode.Automatic;
        fileBindingSource.DataSource = typeof(nObj_ListFileSign);
        AutoScaleDimensions = new SizeF(6F, 13F);
        AutoScaleMode = AutoScaleMode.Font;
        ClientSize = new Size(596, 697);
        Controls.Add(settingsLinkLabel);
        Controls.Add(profileComboBox);
        Controls.Add(profileLabel);
        Controls.Add(positionGroupBox);
        Controls.Add(closeButton);
        Controls.Add(statusStrip);
        Controls.Add(signButton);
        Controls.Add(certificateGroupBox);
        Controls.Add(logoPictureBox);
        Controls.Add(filesGroupBox);
        MaximizeBox = false;
        MinimizeBox = false;
        Name = StringTable2.ml(1131798692);
        Resizable = false;
        StartPosition = FormStartPosition.CenterParent;
        Text = (StringTable2.ml(1131798717));
        Load += new EventHandler(SigningForm_Load);
        filesGroupBox.ResumeLayout(false);
        filesGroupBox.PerformLayout();
        ((System.ComponentModel.ISupportInitialize)(this.filesGrid)).EndInit();
        certificateGroupBox.ResumeLayout(false);
        certificateGroupBox.PerformLayout();
        ((System.ComponentModel.ISupportInitialize)(this.refreshCertificatesPictureBox)).EndInit();
        certificateInfoGroupBox.ResumeLayout(false);
        certificateInfoGroupBox.PerformLayout();
        statusStrip.ResumeLayout(false);
        statusStrip.PerformLayout();
        positionGroupBox.ResumeLayout(false);
        positionGroupBox.PerformLayout();
        ((System.ComponentModel.ISupportInitialize)(this.logoPictureBox)).EndInit();
        ((System.ComponentModel.ISupportInitialize)(this.fileBindingSource)).EndInit();
        ResumeLayout(false);
        PerformLayout();
    }
    /// <summary>
    /// Holds everything loaded. certificates keeps only the entries listed in the combo box, at
    /// matching indexes.
    /// </summary>
    private List<X509Certificate2> loadedCertificates = new List<X509Certificate2>();
    private List<X509Certificate2> certificates = new List<X509Certificate2>();
    /// <summary>
    /// The order matches the grid rows and the signing order.
    /// </summary>
    private List<nObj_ListFileSign> files = new List<nObj_ListFileSign>();
    private IContainer components;
    private PictureBox logoPictureBox;
    private GroupBox filesGroupBox;
    private MetroFramework.Controls.MetroButton addFilesButton;
    private MetroFramework.Controls.MetroGrid filesGrid;
    private Label outputFolderLabel;
    private MetroFramework.Controls.MetroButton browseOutputButton;
    private MetroFramework.Controls.MetroTextBox outputFolderTextBox;
    private GroupBox certificateGroupBox;
    private PictureBox refreshCertificatesPictureBox;
    private Label requiredMarkLabel;
    private Label certificateLabel;
    private LinkLabel viewCertificateLinkLabel;
    private GroupBox certificateInfoGroupBox;
    private Label certificateInfoLabel;
    private Label certificateStatusLabel;
    private ComboBox certificateComboBox;
    private MetroFramework.Controls.MetroButton closeButton;
    private MetroFramework.Controls.MetroButton signButton;
    private StatusStrip statusStrip;
    private ToolStripStatusLabel statusLabel;
    private ToolStripProgressBar progressBar;
    private BindingSource fileBindingSource;
    private GroupBox positionGroupBox;
    private TextBox heightTextBox;
    private TextBox widthTextBox;
    private TextBox yTextBox;
    private Label heightLabel;
    private TextBox xTextBox;
    private Label widthLabel;
    private Label yLabel;
    private Label xLabel;
    private RadioButton customPositionRadioButton;
    private ComboBox pageComboBox;
    private RadioButton presetPositionRadioButton;
    private ComboBox positionComboBox;
    private Label pageLabel;
    private LinkLabel settingsLinkLabel;
    private ComboBox profileComboBox;
    private Label profileLabel;
    private DataGridViewTextBoxColumn indexColumn;
    private DataGridViewTextBoxColumn pathColumn;
    private DataGridViewLinkColumn actionColumn;

}

/*
 * Edits signature appearance profiles and a few application settings through one Metro-styled
 * form, writing each change straight back to its XML file. The Load handler resets the profile
 * controls, fills the profile list, then reads the proxy file, the shell file and a version file,
 * and binds a fixed certificate list. Picking a list entry either loads that profile into the tick
 * boxes or resets them for a new one, and every box change rebuilds a text preview from all boxes.
 * ImagePath carries the description text between the preview, its prompt dialog and the save
 * builders, and the preview also writes a shared ConfigStrings value.
 */
using System;
using System.Reflection;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Net.NetworkInformation;
using System.Windows.Forms;
using System.Xml.Serialization;
using System.Xml.XPath;
using System.Xml.Linq;
using System.Security.Cryptography.X509Certificates;

using MetroFramework;
using MetroFramework.Controls;
using MetroFramework.Forms;

using log4net;

using dalbeLix.Helpers;

/// <summary>
/// Settings window with four tabs: signature profiles, trusted root certificates, proxy, and shell.
/// Profiles are kept in one XML file under the roaming application-data folder, and proxy and shell
/// settings each have their own file there.
/// </summary>
public sealed class SettingsForm : MetroForm
{
    public int Mode;
    /// <summary>
    /// Owns the binding source created in InitializeComponent, so Dispose releases it together with
    /// the form.
    /// </summary>
    private System.ComponentModel.IContainer components;
    private System.Windows.Forms.Label profileLabel;
    private System.Windows.Forms.GroupBox proxyGroupBox;
    private System.Windows.Forms.Button proxyCloseButton;
    private System.Windows.Forms.Button proxySaveButton;
    private System.Windows.Forms.TextBox proxyTextBox;
    private System.Windows.Forms.Label proxyLabel;
    private System.Windows.Forms.CheckBox useProxyCheckBox;
    private MetroFramework.Controls.MetroTabPage proxyTabPage;
    private System.Windows.Forms.CheckBox nameCheckBox;
    private System.Windows.Forms.CheckBox labelCheckBox;
    private System.Windows.Forms.CheckBox descriptionCheckBox;
    private MetroFramework.Controls.MetroTabPage shellTabPage;
    private System.Windows.Forms.Label dateModifiedValueLabel;
    private System.Windows.Forms.Label dateModifiedLabel;
    private System.Windows.Forms.Label versionValueLabel;
    private System.Windows.Forms.Label versionLabel;
    private System.Windows.Forms.CheckBox hardCodeProxyCheckBox;
    private System.Windows.Forms.Button shellCloseButton;
    private System.Windows.Forms.Button shellSaveButton;
    private System.Windows.Forms.CheckBox contactCheckBox;
    private System.Windows.Forms.CheckBox defaultProfileCheckBox;
    private System.Windows.Forms.CheckBox locationCheckBox;
    private System.Windows.Forms.CheckBox reasonCheckBox;
    /// <summary>
    /// The panel is 406 wide and holds the 162-wide picture at x 3 and the label at x 184. The
    /// radio handlers resize and move these two.
    /// </summary>
    private System.Windows.Forms.Panel previewPanel;
    private System.Windows.Forms.Label previewLabel;
    private System.Windows.Forms.PictureBox previewPictureBox;
    private System.Windows.Forms.RadioButton textOnlyRadioButton;
    private System.Windows.Forms.RadioButton imageOnlyRadioButton;
    private System.Windows.Forms.RadioButton imageAndTextRadioButton;
    private System.Windows.Forms.CheckBox dateCheckBox;
    private System.Windows.Forms.Button removeProfileButton;
    private System.Windows.Forms.TextBox profileNameTextBox;
    private System.Windows.Forms.Label profileNameLabel;
    private System.Windows.Forms.Button profileCloseButton;
    private System.Windows.Forms.Button profileSaveButton;
    private System.Windows.Forms.GroupBox appearanceGroupBox;
    private System.Windows.Forms.GroupBox profileGroupBox;
    /// <summary>
    /// Drop-down list only, so its text can only be one of its items. Its selection handler drives
    /// every load of the editing controls.
    /// </summary>
    private System.Windows.Forms.ComboBox profileComboBox;
    private MetroFramework.Controls.MetroTabPage profileTabPage;
    private MetroFramework.Controls.MetroTabControl settingsTabControl;
    private MetroFramework.Controls.MetroTabPage certificatesTabPage;
    /// <summary>
    /// Its columns are declared by hand and AutoGenerateColumns is off, so each column shows the
    /// list property named by its DataPropertyName.
    /// </summary>
    private MetroFramework.Controls.MetroGrid CA_Trust_List_DataGridView;
    /// <summary>
    /// Only gives the grid its design-time type. LoadRootCAList later replaces the grid's
    /// DataSource with a plain list.
    /// </summary>
    private System.Windows.Forms.BindingSource rootCAListBindingSource;
    private System.Windows.Forms.DataGridViewTextBoxColumn sttColumn;
    private System.Windows.Forms.DataGridViewTextBoxColumn issuedToColumn;
    private System.Windows.Forms.DataGridViewTextBoxColumn issuedByColumn;
    private System.Windows.Forms.DataGridViewTextBoxColumn expirationDateColumn;
    /// <summary>
    /// Fifth column, index 4, which is the index the cell-click handler tests before showing a
    /// certificate.
    /// </summary>
    private System.Windows.Forms.DataGridViewLinkColumn actionColumn;
    /// <summary>
    /// Holds the custom description text, despite the name. An empty value means there is none.
    /// </summary>
    public string ImagePath = string.Empty;
    /// <summary>
    /// Logger named after this class. Handlers that catch exceptions log them here before showing a
    /// message box.
    /// </summary>
    private static readonly log4net.ILog Log = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

    /// <summary>
    /// Only builds the controls. All file reading waits for the Load event, which
    /// InitializeComponent wires as its last handler.
    /// </summary>
    public SettingsForm()
    {
        InitializeComponent();
    }

    private void SettingsForm_Load(object sender, EventArgs e)
    {
        // The editing controls stay disabled until an entry is picked. profileNameTextBox is still
        // empty when LoadProfileNames runs, so no entry is preselected. Exceptions from the
        // profile and shell loaders are not caught here.
        appearanceGroupBox.Enabled = false;
        profileNameTextBox.Enabled = false;
        // Runs before the list is filled, so the preview image and boxes start in a known state
        // even when no entry ends up selected.
        SetDefaultProfile();
        LoadProfileNames();
        // Unlike the other loaders, this one catches its own errors, so a missing or malformed
        // proxy file only shows a message and the form still opens.
        LoadProxySettings();
        LoadShellSettings();
        // Reads no file and runs last, so it is reached only if the shell loader did not throw.
        LoadRootCAList();
    }

    #region Config Profile
    /// <summary>
    /// Resets the option controls to the new-profile look. Image and text is chosen, description is
    /// unticked, and name, reason, location, contact and label are ticked. The default box is
    /// unticked, and date keeps whatever state it had. Description is cleared before the boxes
    /// whose handlers rebuild the preview, so those rebuilds never open the description prompt.
    /// Each assignment that changes a box raises its handler, so the preview is rebuilt several
    /// times here.
    /// </summary>
    private void SetDefaultProfile() 
    {
        imageAndTextRadioButton.Checked = true;
        descriptionCheckBox.Checked = false;
        nameCheckBox.Checked = true;
        reasonCheckBox.Checked = true;
        locationCheckBox.Checked = true;
        contactCheckBox.Checked = true;
        labelCheckBox.Checked = true;
        // The placeholder entry has nothing stored, so there is nothing to remove.
        removeProfileButton.Enabled = false;
        defaultProfileCheckBox.Checked = false;

        // Shows the built-in image from AppStrings.DisplayText, the same base64 value
        // CreateProfile stores when no file was picked.
        using (MemoryStream stream = new MemoryStream(Convert.FromBase64String(AppStrings.DisplayText))) { previewPictureBox.Image = Image.FromStream(stream); }
    }
    /// <summary>
    /// Refills the list from the profile file, then tries to reselect the name held in the name
    /// box. After a save, that reselect brings the saved entry back into the editing controls
    /// through the selection handler.
    /// </summary>
    private void LoadProfileNames()
    {
        try
        {
            // Clearing the items also drops the current selection before the refill.
            profileComboBox.Items.Clear();
            // Lists only Profile elements directly under the root, in document order, so list
            // positions follow element positions. A Profile without a Name attribute yields
            // nothing here and is left out.
            List<string> names = XDocument.Load(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), StringTable.FileFilterName)).Root.Elements("Profile").Attributes("Name").Select(attribute => attribute.Value).ToList();
    
            // Entry 0 is a placeholder, not a stored profile. Index 0 means "new profile" to the
            // selection and save handlers, so stored profile i sits at combo index i + 1.
            profileComboBox.Items.Add(StringTable2.GetString(1131690289));

            foreach (string name in names) { profileComboBox.Items.Add(name.ToString()); }

            // The combo is a drop-down list, so setting Text selects the entry with that text if
            // there is one. That raises SelectedIndexChanged and reloads the profile. An empty or
            // unmatched name leaves nothing selected.
            profileComboBox.Text = profileNameTextBox.Text;
        }
        catch { throw; }
    }
    /// <summary>
    /// Fills the option controls from the Profile element whose Name equals profileName. With no
    /// match, every option stays cleared. With several matches, each is applied in turn, while the
    /// default check uses the first. Date is ticked before location and contact, so when the file
    /// has those set, the date handler's clearing of them is undone by the lines that follow.
    /// </summary>
    private void LoadProfile(string profileName)
    {
        SignatureProfile profile;
        string selectedName = profileName;

        try
        {
            // Same file as the list, save and remove handlers. It is read again on every call, so
            // the controls reflect the file as it is now.
            XDocument document = XDocument.Load(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), StringTable.FileFilterName));
            IEnumerable<XElement> profiles = document.Descendants("Profile");
            
            // This must run before the loop. The branches below only ever set options to true, so
            // without it a previous profile's ticks would carry over.
            ClearProfileOptions();

            foreach (XElement element in profiles)
            {
                // Every Profile element needs all the attributes and child elements read here. A
                // missing one gives a NullReferenceException that reaches the caller.
                string name = element.Attribute("Name").Value;

                if (name == selectedName)
                {
                    profile = new SignatureProfile();

                    profile.Name(name);
                    profile.NoAppear(element.Attribute("NoAppear").Value);
                    profile.HideDate(element.Attribute("HideDate").Value);
                    profile.HideName(element.Attribute("HideName").Value);
                    profile.HideReason(element.Attribute("HideReason").Value);
                    profile.HideLocation(element.Attribute("HideLocation").Value);
                    profile.HideContact(element.Attribute("HideContact").Value);
                    // The description and the background are child elements rather than
                    // attributes, and Value gives each element's text.
                    profile.CustomDescription(element.Element("CustomDescription").Value);
                    profile.HideLabel(element.Attribute("HideLabel").Value);
                    profile.CustomBackground(element.Element("CustomBackground").Value);

                    // The stored values "False", "True" and "Onlytxt" select image and text, image
                    // only, and text only. Any other value leaves all three unchecked.
                    if (profile.NoAppear() == "False") { imageAndTextRadioButton.Checked = true; }
                    else if (profile.NoAppear() == "True") { imageOnlyRadioButton.Checked = true; }
                    else if (profile.NoAppear() == "Onlytxt") { textOnlyRadioButton.Checked = true; }

                    // A "True" Hide attribute ticks the box. The save builders write "True" for a
                    // ticked box, so these attributes mirror the boxes directly.
                    if (profile.HideDate() == "True") { dateCheckBox.Checked = true; }
                    if (profile.HideName() == "True") { nameCheckBox.Checked = true; }
                    if (profile.HideReason() == "True") { reasonCheckBox.Checked = true; }
                    if (profile.HideLocation() == "True") { locationCheckBox.Checked = true; }
                    if (profile.HideContact() == "True") { contactCheckBox.Checked = true; }

                    // ImagePath is set before the box is ticked, so the description handler and
                    // the preview it triggers find a stored value and do not open the prompt
                    // dialog. An empty element clears ImagePath and leaves the box unticked.
                    if (!string.IsNullOrEmpty(profile.CustomDescription())) { ImagePath = profile.CustomDescription(); descriptionCheckBox.Checked = true; }
                    else { ImagePath = string.Empty; }

                    if (profile.HideLabel() == "True") { labelCheckBox.Checked = true; }

                    // An empty CustomBackground leaves whatever image the preview already shows.
                    if (!string.IsNullOrEmpty(profile.CustomBackground())) { using (MemoryStream stream = new MemoryStream(Convert.FromBase64String(profile.CustomBackground()))) { previewPictureBox.Image = Image.FromStream(stream); } }

                    // Single throws unless the file has exactly one Profiles element.
                    string defaultIndex = document.Descendants("Profiles").Single().Attribute("Type").Value;
                    // The default profile is stored as a zero-based position among the Profile
                    // elements, written as text in the Type attribute of the Profiles element.
                    // This box is ticked only when this profile's position, as a string, equals
                    // that value. Adding or removing a Profile element shifts the positions of the
                    // elements after it.
                    if (document.Descendants("Profile").Select((item, position) => new { Element = item, Index = position }).Where(pair => pair.Element.Attribute("Name").Value == selectedName).Select(pair => pair.Index).First().ToString() == defaultIndex) { defaultProfileCheckBox.Checked = true; }
                }
            }
        }
        catch { throw; }
    }
    /// <summary>
    /// Unchecks every option, all three radio buttons included, so LoadProfile starts from nothing.
    /// Unticking date raises its handler, which enables the description box again.
    /// </summary>
    private void ClearProfileOptions()
    {
        imageAndTextRadioButton.Checked = false;
        imageOnlyRadioButton.Checked = false;
        textOnlyRadioButton.Checked = false;
        descriptionCheckBox.Checked = false;
        dateCheckBox.Checked = false;
        nameCheckBox.Checked = false;
        reasonCheckBox.Checked = false;
        locationCheckBox.Checked = false;
        contactCheckBox.Checked = false;
        labelCheckBox.Checked = false;
        defaultProfileCheckBox.Checked = false;
    }
    /// <summary>
    /// Runs when the user picks an entry, and also when LoadProfileNames selects one by setting the
    /// text.
    /// </summary>
    private void ProfileComboBox_SelectedIndexChanged(object sender, EventArgs e)
    {
        appearanceGroupBox.Enabled = true;
        profileNameTextBox.Enabled = true;
        // Forgets any file picked for the previous entry, since both save builders treat a
        // non-empty ImageLocation as a new image to store.
        previewPictureBox.ImageLocation = string.Empty;
        int selectedIndex = profileComboBox.SelectedIndex;

        // Every index other than 0 lands here, including -1 when nothing is selected.
        if (selectedIndex != 0)
        {
            removeProfileButton.Enabled = true;
            // The name box gets the stored name. Saving later compares it with the list text to
            // tell a rename from a plain update.
            profileNameTextBox.Text = profileComboBox.Text;
            LoadProfile(profileComboBox.Text);
        }
        else
        {
            profileNameTextBox.Text = string.Empty;
            SetDefaultProfile();
            removeProfileButton.Enabled = false;
            // A box already in its default state raises no handler, so this call makes sure the
            // preview matches the reset boxes.
            UpdatePreview();
        }
    }
    /// <summary>
    /// Rebuilds the preview text from the tick boxes. lineCount counts the lines added beyond the
    /// first. When it is zero, the single line sits lower at (184, 52) in size 11. Otherwise the
    /// block starts at (184, 14) in size 9 so that several lines fit.
    /// </summary>
    private void UpdatePreview()
    {
        int lineCount = 0;
        bool dateShown = false;

        // Label Sample
        previewLabel.Text = ConfigStrings.ConfigValue04;

        // Date replaces the base text. For example, with date, name and location ticked and
        // contact, reason and label unticked, the text is ConfigValue01, a space and ConfigValue02
        // on one line. lineCount stays 0, so the label sits at (184, 52) in size 11.
        if (dateCheckBox.Checked)
        {
            previewLabel.Text = ConfigStrings.ConfigValue01;

            if (!nameCheckBox.Checked) { previewLabel.Text = ConfigStrings.ConfigValue08; }

            if (locationCheckBox.Checked) { previewLabel.Text = previewLabel.Text + " " + ConfigStrings.ConfigValue02; }
            if (contactCheckBox.Checked) { previewLabel.Text = previewLabel.Text + " " + ConfigStrings.ConfigValue03; lineCount++; }
            // Location and contact together replace the text built so far and put location on its
            // own line. Contact has already counted a line, so lineCount ends at 2 when date,
            // location and contact are all ticked.
            if (locationCheckBox.Checked && contactCheckBox.Checked) { previewLabel.Text = ConfigStrings.ConfigValue01 + " " + ConfigStrings.ConfigValue03 + " " + Environment.NewLine + ConfigStrings.ConfigValue02; lineCount++; }

            dateShown = true;
        }

        // Runs only with name ticked. The block below is its exact complement, so exactly one of
        // the two finishes the text.
        if (nameCheckBox.Checked)
        {
            // For example, with name, reason and label ticked and date, location and description
            // unticked, the text is ConfigValue04, then ConfigValue05 and TimestampedLabel on new
            // lines. lineCount is 2, so the label moves to (184, 14) in size 9.
            if (reasonCheckBox.Checked) { previewLabel.Text = previewLabel.Text + Environment.NewLine + ConfigStrings.ConfigValue05; lineCount++; }
            // Skipped when the date block ran, because location was already handled there.
            if (locationCheckBox.Checked && !dateShown) { previewLabel.Text = previewLabel.Text + Environment.NewLine + ConfigStrings.ConfigValue06; lineCount++; }

            if (descriptionCheckBox.Checked)
            {
                // With no stored description, a modal dialog asks for one. The answer is kept in
                // ImagePath so later refreshes reuse it. An empty answer leaves ImagePath empty,
                // so the next refresh asks again.
                if (string.IsNullOrEmpty(ImagePath))
                {
                    // ShowDialog blocks until the dialog closes, and Description is read however
                    // it was closed.
                    DescriptionDialog dialog = new DescriptionDialog();
                    dialog.ShowDialog();
                    // ConfigValue07 is assigned through its type, so the value is shared beyond
                    // this form. The "+ " prefix is added only when the name is shown.
                    ConfigStrings.ConfigValue07 = "+ " + dialog.Description;
                    ImagePath = dialog.Description; 
                    previewLabel.Text = previewLabel.Text + Environment.NewLine + ConfigStrings.ConfigValue07; lineCount++;
                }
                else
                {
                    ConfigStrings.ConfigValue07 = "+ " + ImagePath;
                    previewLabel.Text = previewLabel.Text + Environment.NewLine + ConfigStrings.ConfigValue07; lineCount++;
                }
            }

            // The named layout ends with TimestampedLabel and the unnamed one with
            // CurrentTimestamp.
            if (labelCheckBox.Checked) { previewLabel.Text = previewLabel.Text + Environment.NewLine + ConfigStrings.TimestampedLabel; lineCount++; }

            if (!textOnlyRadioButton.Checked)
            {
                // In text-only mode the label keeps the x position set by its radio handler.
                if (lineCount == 0) { previewLabel.Location = new System.Drawing.Point(184, 52); previewLabel.Font = new Font(this.Font.FontFamily, 11); }
                else { previewLabel.Location = new System.Drawing.Point(184, 14); previewLabel.Font = new Font(this.Font.FontFamily, 9); }
            }
        }

        if (!nameCheckBox.Checked)
        {
            // When the date block ran, its text is kept and the lines below are appended to it.
            // Otherwise ConfigValue09 replaces the base text.
            if (!dateShown) { previewLabel.Text = ConfigStrings.ConfigValue09; }

            // The unnamed layout uses its own reason and location values, ConfigValue10 and
            // ConfigValue11. It appends location even when the date block already added
            // ConfigValue02.
            if (reasonCheckBox.Checked) { previewLabel.Text = previewLabel.Text + Environment.NewLine + ConfigStrings.ConfigValue10; lineCount++; }
            if (locationCheckBox.Checked) { previewLabel.Text = previewLabel.Text + Environment.NewLine + ConfigStrings.ConfigValue11; lineCount++; }

            if (descriptionCheckBox.Checked)
            {
                if (string.IsNullOrEmpty(ImagePath))
                {
                    DescriptionDialog dialog = new DescriptionDialog();
                    dialog.ShowDialog();
                    ConfigStrings.ConfigValue07 = dialog.Description;
                    ImagePath = dialog.Description;
                    previewLabel.Text = previewLabel.Text + Environment.NewLine + ConfigStrings.ConfigValue07; lineCount++;
                }
                else
                {
                    ConfigStrings.ConfigValue07 = ImagePath;
                    previewLabel.Text = previewLabel.Text + Environment.NewLine + ConfigStrings.ConfigValue07; lineCount++;
                }
            }

            if (labelCheckBox.Checked) { previewLabel.Text = previewLabel.Text + Environment.NewLine + ConfigStrings.CurrentTimestamp; lineCount++; }

            if (lineCount == 0) { previewLabel.Location = new System.Drawing.Point(184, 52); previewLabel.Font = new Font(this.Font.FontFamily, 11); }
            else { previewLabel.Location = new System.Drawing.Point(184, 14); previewLabel.Font = new Font(this.Font.FontFamily, 9); }
        }
    }
    private void DateCheckBox_CheckedChanged(object sender, EventArgs e)
    {
        // Ticking date turns off description, location and contact. Each change raises its own
        // handler, so the preview is rebuilt several times before the call below.
        if (dateCheckBox.Checked) { descriptionCheckBox.Checked = false; descriptionCheckBox.Enabled = false; locationCheckBox.Checked = false; contactCheckBox.Checked = false; }
        // Unticking date only re-enables the description box. Description, location and contact
        // stay unticked until ticked again.
        if (!dateCheckBox.Checked) { descriptionCheckBox.Enabled = true; }

        UpdatePreview();
    }
    /// <summary>
    /// These handlers only rebuild the preview. UpdatePreview reads every box afresh, so the text
    /// depends on the boxes' current states and ImagePath, not on the order of clicks.
    /// </summary>
    private void NameCheckBox_CheckedChanged(object sender, EventArgs e) { UpdatePreview(); }
    private void ReasonCheckBox_CheckedChanged(object sender, EventArgs e) { UpdatePreview(); }
    private void LocationCheckBox_CheckedChanged(object sender, EventArgs e) { UpdatePreview(); }
    private void ContactCheckBox_CheckedChanged(object sender, EventArgs e) { UpdatePreview(); }
    private void LabelCheckBox_CheckedChanged(object sender, EventArgs e) { UpdatePreview(); }
    private void DescriptionCheckBox_CheckedChanged(object sender, EventArgs e)
    {
        if (descriptionCheckBox.Checked && string.IsNullOrEmpty(ImagePath)) { ImagePath = string.Empty; }
        // Dropping the description means that ticking the box again prompts for a new one.
        if (!descriptionCheckBox.Checked) { ImagePath = string.Empty; }

        UpdatePreview();
    }
    /// <summary>
    /// Runs both when this button gains the check and when it loses it, since Checked is not
    /// tested. The width of 162 matches the picture box's design width and leaves room for the
    /// label at x 184.
    /// </summary>
    private void ImageAndTextRadioButton_CheckedChanged(object sender, EventArgs e)
    {
        if (!previewLabel.Visible) { previewLabel.Visible = true; }
        // The label is placed for a multi-line block. The next preview rebuild may move it down to
        // (184, 52) when there is a single line.
        previewLabel.Location = new System.Drawing.Point(184, 14);

        if (!previewPictureBox.Visible) { previewPictureBox.Visible = true; }
        previewPictureBox.Width = 162;
    }
    private void ImageOnlyRadioButton_CheckedChanged(object sender, EventArgs e)
    {
        if (!previewPictureBox.Visible) { previewPictureBox.Visible = true; }
        // A width of 398 fills the 406-wide panel from x 3.
        previewPictureBox.Width = 398;
        // The text is still rebuilt while the label is hidden, so switching back shows the current
        // text.
        previewLabel.Visible = false;
    }
    private void TextOnlyRadioButton_CheckedChanged(object sender, EventArgs e)
    {
        // A hidden picture box takes no clicks, so no new image can be picked in this mode.
        previewPictureBox.Visible = false;
        if (!previewLabel.Visible) { previewLabel.Visible = true; }
        // With no picture shown, the label moves to the left edge.
        previewLabel.Location = new System.Drawing.Point(15, 14);
    }
    /// <summary>
    /// Offers only .png files, one at a time. The chosen path goes to ImageLocation, which makes
    /// the picture box show that file, and the save builders read the same property to find the
    /// file to store.
    /// </summary>
    private void PreviewPictureBox_Click(object sender, EventArgs e)
    {
        OpenFileDialog dialog = new OpenFileDialog();
        dialog.Multiselect = false;
        dialog.Filter = "(*.png)|*.png";
        dialog.Title = "Image Attachment";
        dialog.ShowDialog();

        // Cancelling leaves FileName empty, which both save builders treat as "no new image".
        previewPictureBox.ImageLocation = dialog.FileName;
    }
    /// <summary>
    /// Before any entry is picked, the name box is empty and disabled, so a save then ends at the
    /// blank-name message. The new-profile branch reports failures through its catch. The update
    /// branch has none, so exceptions there leave the handler.
    /// </summary>
    private void ProfileSaveButton_Click(object sender, EventArgs e)
    {
        SignatureProfile profile;
        string profileName = profileNameTextBox.Text.Trim();

        if (!string.IsNullOrEmpty(profileName))
        {
            // Placeholder entry 0 creates a profile; any other entry updates the selected one.
            if (profileComboBox.SelectedIndex == 0)
            {
                try
                {
                    XElement element;

                    // Built before the duplicate check, so an unreadable image file fails here and
                    // lands in the catch below even when the name is taken.
                    profile = CreateProfile(profileName, previewPictureBox.ImageLocation, ImagePath);

                    string path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), StringTable.FileFilterName);
                    // The file is loaded fresh, so profiles written since the list was filled are
                    // seen by the duplicate check.
                    XDocument document = XDocument.Load(path);

                    // Names must be unique, and the match is exact and case-sensitive.
                    if (document.Descendants("Profile").Where((item) => item.Attribute("Name").Value == profileName).ToList().Count == 0)
                    {
                        // The attributes and children mirror what LoadProfile reads. It looks them
                        // up by name, so their order here does not matter to it.
                        element = new XElement("Profile");

                        element.Add(new XAttribute("Name", profile.Name()));
                        element.Add(new XAttribute("NoAppear", profile.NoAppear()));
                        element.Add(new XAttribute("HideDate", profile.HideDate()));
                        element.Add(new XAttribute("HideName", profile.HideName()));
                        element.Add(new XAttribute("HideReason", profile.HideReason()));
                        element.Add(new XAttribute("HideLocation", profile.HideLocation()));
                        element.Add(new XAttribute("HideContact", profile.HideContact()));
                        element.Add(new XAttribute("HideLabel", profile.HideLabel()));
                        element.Add(new XElement("CustomDescription", profile.CustomDescription()));
                        element.Add(new XElement("CustomBackground", profile.CustomBackground()));

                        // The root must be named Profiles. Otherwise Element returns null and the
                        // Add throws into the catch below.
                        document.Element("Profiles").Add(element);

                        // The new element was just appended, so its position is the count minus
                        // one. For example, after adding a third profile the count is 3 and Type
                        // becomes "2".
                        if (defaultProfileCheckBox.Checked) { int count = document.XPathSelectElements("//Profile").Count(); document.Descendants("Profiles").Single().Attribute("Type").Value = (count - 1).ToString(); }

                        // Reloading the list reselects the saved name when it matches the name
                        // box, which loads it back into the controls.
                        document.Save(path); LoadProfileNames(); MessageBox.Show(StringTable2.GetString(1131690102), StringTable2.GetString(1131690937), MessageBoxButtons.OK, MessageBoxIcon.Information);
                    }
                    else { MessageBox.Show(StringTable2.GetString(1131690953), StringTable2.GetString(1131690937), MessageBoxButtons.OK, MessageBoxIcon.Warning); }
                }
                catch (System.Exception ex) { Log.Error(ex); MessageBox.Show(StringTable2.GetString(1131690752), StringTable2.GetString(1131690937), MessageBoxButtons.OK, MessageBoxIcon.Warning); }
            }
            else
            {
                // Captures the name as it is selected now, for the lookup below.
                var selected = new { Value = profileComboBox.Text };

                bool exists = false;
                profile = BuildEditedProfile(profileName, previewPictureBox.ImageLocation, ImagePath);

                string path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), StringTable.FileFilterName);
                XDocument document = XDocument.Load(path);

                // The clash check runs only when the name changes, so saving under the same name
                // never trips it. The comparison is exact and case-sensitive.
                if (profileName != profileComboBox.Text && document.Descendants("Profile").Where((item) => (string)item.Attribute("Name").Value == profileName).ToList().Count != 0) { exists = true; }

                if (!exists)
                {
                    // Looked up by the name the profile had when it was selected, before the
                    // rename below. First throws if that name is no longer in the file.
                    XElement element = document.Descendants("Profile").Where((item) => (string)item.Attribute("Name").Value == selected.Value).First();

                    // Renaming in place keeps the element's position, so a stored default index
                    // still points at this profile.
                    element.Attribute("Name").Value = profile.Name();
                    element.Attribute("NoAppear").Value = profile.NoAppear();
                    element.Attribute("HideDate").Value = profile.HideDate();
                    element.Attribute("HideName").Value = profile.HideName();
                    element.Attribute("HideReason").Value = profile.HideReason();
                    element.Attribute("HideLocation").Value = profile.HideLocation();
                    element.Attribute("HideContact").Value = profile.HideContact();
                    element.Attribute("HideLabel").Value = profile.HideLabel();
                    // Written even when empty. Unticking description empties ImagePath, so this
                    // clears the stored description.
                    element.Element("CustomDescription").Value = profile.CustomDescription();

                    // Keeps the stored image unless a new file was picked.
                    if (!string.IsNullOrEmpty(profile.CustomBackground())) { element.Element("CustomBackground").Value = profile.CustomBackground(); }
                    // The position is looked up by the new name, which works because the element
                    // was renamed above. When the box is unchecked and this profile was the
                    // default, Type is overwritten with a fixed string-table value.
                    if (defaultProfileCheckBox.Checked) { XElement profilesElement = document.Descendants("Profiles").Single(); int index = document.Descendants("Profile").Select((item, position) => new { Element = item, Index = position }).Where((pair) => pair.Element.Attribute("Name").Value == profileName).Select((pair) => pair.Index).First(); profilesElement.Attribute("Type").Value = index.ToString(); } else { XElement profilesElement = document.Descendants("Profiles").Single(); int index = document.Descendants("Profile").Select((item, position) => new { Element = item, Index = position }).Where((pair) => pair.Element.Attribute("Name").Value == profileName).Select((pair) => pair.Index).First(); if (profilesElement.Attribute("Type").Value == index.ToString()) { profilesElement.Attribute("Type").Value = StringTable2.GetString(1131690647); } }

                    document.Save(path); LoadProfileNames(); MessageBox.Show(StringTable2.GetString(1131690654), StringTable2.GetString(1131690937), MessageBoxButtons.OK, MessageBoxIcon.Information);
                }
                else { MessageBox.Show(StringTable2.GetString(1131690721), StringTable2.GetString(1131690937), MessageBoxButtons.OK, MessageBoxIcon.Warning); }
            }
        }
        else { MessageBox.Show("Name cannot be blank.", StringTable2.GetString(1131690937), MessageBoxButtons.OK, MessageBoxIcon.Warning); }
    }
    /// <summary>
    /// Builds a profile for a new entry. Every Hide value starts as "False" and becomes "True" for
    /// each ticked box, and NoAppear follows the checked radio button. With no picked file, the
    /// built-in default image is stored.
    /// </summary>
    private SignatureProfile CreateProfile(string name, string imageFile, string description)
    {
        // For example, with image only, date and name ticked, NoAppear becomes "True", HideDate
        // and HideName become "True", and the other Hide values stay "False".
        SignatureProfile profile = new SignatureProfile();

        profile.Name(name);
        profile.HideDate("False");
        profile.HideName("False");
        profile.HideReason("False");
        profile.HideLocation("False");
        profile.HideContact("False");
        profile.CustomDescription(description);
        profile.HideLabel("False");
        // Always overwritten below, either with the encoded file or with the built-in image.
        profile.CustomBackground(string.Empty);

        // NoAppear is set only when one of the radio buttons is checked.
        if (imageAndTextRadioButton.Checked) { profile.NoAppear("False"); }
        if (imageOnlyRadioButton.Checked) { profile.NoAppear("True"); }
        if (textOnlyRadioButton.Checked) { profile.NoAppear("Onlytxt"); }
        if (dateCheckBox.Checked) { profile.HideDate("True"); }
        if (nameCheckBox.Checked) { profile.HideName("True"); }
        if (reasonCheckBox.Checked) { profile.HideReason("True"); }
        if (locationCheckBox.Checked) { profile.HideLocation("True"); }
        if (contactCheckBox.Checked) { profile.HideContact("True"); }
        if (labelCheckBox.Checked) { profile.HideLabel("True"); }
        // The file is re-encoded in its own format and stored as base64. The using blocks release
        // the file lock that Image.FromFile holds.
        if (!string.IsNullOrEmpty(imageFile)) { using (Image image = Image.FromFile(imageFile)) { using (MemoryStream stream = new MemoryStream()) { image.Save(stream, image.RawFormat); string encoded = Convert.ToBase64String(stream.ToArray()); profile.CustomBackground(encoded); } } }
        else { profile.CustomBackground(AppStrings.DisplayText); }

        return profile;
    }
    /// <summary>
    /// Same as CreateProfile, except that with no picked file CustomBackground stays unset, so the
    /// save keeps the image already stored.
    /// </summary>
    private SignatureProfile BuildEditedProfile(string name, string imageFile, string description)
    {
        SignatureProfile profile = new SignatureProfile();

        profile.Name(name);
        profile.HideDate("False");
        profile.HideName("False");
        profile.HideReason("False");
        profile.HideLocation("False");
        profile.HideContact("False");
        profile.CustomDescription(description);
        profile.HideLabel("False");

        if (imageAndTextRadioButton.Checked) { profile.NoAppear("False"); }
        if (imageOnlyRadioButton.Checked) { profile.NoAppear("True"); }
        if (textOnlyRadioButton.Checked) { profile.NoAppear("Onlytxt"); }
        if (dateCheckBox.Checked) { profile.HideDate("True"); }
        if (nameCheckBox.Checked) { profile.HideName("True"); }
        if (reasonCheckBox.Checked) { profile.HideReason("True"); }
        if (locationCheckBox.Checked) { profile.HideLocation("True"); }
        if (contactCheckBox.Checked) { profile.HideContact("True"); }
        if (labelCheckBox.Checked) { profile.HideLabel("True"); }
        // The picked file is read and re-encoded exactly as in CreateProfile. Any exception from
        // reading it reaches the save handler.
        if (!string.IsNullOrEmpty(imageFile)) { using (Image image = Image.FromFile(imageFile)) { using (MemoryStream stream = new MemoryStream()) { image.Save(stream, image.RawFormat); string encoded = Convert.ToBase64String(stream.ToArray()); profile.CustomBackground(encoded); } } }

        return profile;
    }
    #endregion

    #region Config Setting
    /// <summary>
    /// Closes the whole form. The proxy and shell tabs have their own close buttons that do the
    /// same.
    /// </summary>
    private void ProfileCloseButton_Click(object sender, EventArgs e)
    {
        Close();
    }
    /// <summary>
    /// Reads the UseProxy and Proxy children of the single Profile element in the proxy file, found
    /// in the roaming application-data folder under StringTable.DefaultExtension.
    /// </summary>
    private void LoadProxySettings()
    {
        try
        {
            string path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), StringTable.DefaultExtension);
            XDocument document = XDocument.Load(path);

            // The proxy file also uses a Profile element, and Single needs exactly one.
            XElement settings = document.Descendants("Profile").Single();
            // Ticking the box raises its handler, which enables the text box. When the value is
            // not "True", the text box is disabled directly.
            if (settings.Element("UseProxy").Value == "True") { useProxyCheckBox.Checked = true; }
            else { proxyTextBox.Enabled = false; }

            // The stored address is shown even when the proxy is off.
            proxyTextBox.Text = settings.Element("Proxy").Value;
            // An empty field is filled with a sample address.
            if (string.IsNullOrWhiteSpace(proxyTextBox.Text)) { proxyTextBox.Text = "http://proxy.com:8080/"; }

            // This must come last, because setting the text and ticking the proxy box both raise
            // handlers that enable this button.
            proxySaveButton.Enabled = false;
        }
        catch (System.Exception ex)
        {
            // Any failure, from a missing file to a missing child element, ends here. The controls
            // keep whatever was set before the failure.
            Log.Error(ex);
            MessageBox.Show(StringTable2.GetString(1131677082), StringTable2.GetString(1131690937), MessageBoxButtons.OK, MessageBoxIcon.Error);
        }
    }
    #endregion

    #region Save Proxy
    /// <summary>
    /// With the proxy on, an empty address or an unreachable host only shows a warning and writes
    /// nothing. Otherwise UseProxy and Proxy are written together and saved.
    /// </summary>
    private void ProxySaveButton_Click(object sender, EventArgs e)
    {
        if (useProxyCheckBox.Checked)
        {
            if (!string.IsNullOrEmpty(proxyTextBox.Text.Trim()))
            {
                // Only the URI's host is pinged, and this runs on the UI thread. A host that does
                // not answer ping is rejected.
                if (IsHostReachable(proxyTextBox.Text.Trim()))
                {
                    try
                    {
                        string path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), StringTable.DefaultExtension);
                        XDocument document = XDocument.Load(path);

                        // Both children must already exist. Element returns null for a missing
                        // one, and the assignment then throws into the catch.
                        XElement settings = document.Descendants("Profile").Single(); settings.Element("UseProxy").Value = "True"; settings.Element("Proxy").Value = proxyTextBox.Text.Trim();
                        document.Save(path);

                        MessageBox.Show(StringTable2.GetString(1131677161), StringTable2.GetString(1131690937), MessageBoxButtons.OK, MessageBoxIcon.Information);
                    }
                    catch (System.Exception ex) { Log.Error(ex); MessageBox.Show(StringTable2.GetString(1131676948), StringTable2.GetString(1131690937), MessageBoxButtons.OK, MessageBoxIcon.Error); }
                }
                else { MessageBox.Show(StringTable2.GetString(1131676865), StringTable2.GetString(1131690937), MessageBoxButtons.OK, MessageBoxIcon.Warning); }
            }
            else { MessageBox.Show(StringTable2.GetString(1131676742), StringTable2.GetString(1131690937), MessageBoxButtons.OK, MessageBoxIcon.Warning); }
        }
        else
        {
            try
            {
                string path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), StringTable.DefaultExtension);
                XDocument document = XDocument.Load(path);

                // With the proxy off, the text is saved as typed, without the reachability check.
                XElement settings = document.Descendants("Profile").Single(); settings.Element("UseProxy").Value = "False"; settings.Element("Proxy").Value = proxyTextBox.Text.Trim();
                document.Save(path);

                MessageBox.Show(StringTable2.GetString(1131677161), StringTable2.GetString(1131690937), MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
            catch (System.Exception ex) { Log.Error(ex); MessageBox.Show(StringTable2.GetString(1131676948), StringTable2.GetString(1131690937), MessageBoxButtons.OK, MessageBoxIcon.Error); }
        }
    }
    /// <summary>
    /// Any failure returns false, including a relative or malformed address that Uri rejects.
    /// </summary>
    public static bool IsHostReachable(string address)
    {
        try
        {
            Uri uri = new Uri(address);
            string host = uri.Host;
            Ping ping = new Ping();

            if (ping.Send(host).Status == IPStatus.Success) { return true; }
            return false;
        }
        catch (System.Exception) { return false; }
    }
    private void ProxyTextBox_TextChanged(object sender, EventArgs e){ proxySaveButton.Enabled = true; }
    /// <summary>
    /// Makes the text box's enabled state follow the tick. The typed text is kept either way.
    /// </summary>
    private void UseProxyCheckBox_CheckedChanged(object sender, EventArgs e)
    {
        if (useProxyCheckBox.Checked) { proxyTextBox.Enabled = true; }
        else { proxyTextBox.Enabled = false; }

        proxySaveButton.Enabled = true;
    }
    private void ProxyCloseButton_Click(object sender, EventArgs e){ Close(); }
    #endregion   

    #region Config Shell
    private void LoadShellSettings()
    {
        // The Shell element must occur exactly once and have a UseProxy child.
        if (XDocument.Load(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), StringTable.SaveTitle)).Descendants("Shell").Single().Element("UseProxy").Value == "True") { hardCodeProxyCheckBox.Checked = true; }
        else { hardCodeProxyCheckBox.Checked = false; }

        System.IO.FileInfo versionFile; 
        UpdateAppLocal update;

        // Deserialize throws on a file that is not a valid UpdateAppLocal document, and that
        // exception leaves the Load handler too.
        XmlSerializer serializer = new XmlSerializer(typeof(UpdateAppLocal));
        // Argument 0 is the executable path, so the version file is read from beside the
        // executable.
        versionFile = new FileInfo(Path.GetDirectoryName(Environment.GetCommandLineArgs()[0]) + "\\" + AppConstants.VersionFileName);

        // The path is the executable's directory joined with a backslash and the version file
        // name. The same path is used when writing the file below.
        if (versionFile.Exists)
        {
            using (System.IO.StreamReader reader = new StreamReader(versionFile.FullName))
            {
                update = (UpdateAppLocal)serializer.Deserialize(reader);

                if (update != null)
                {
                    // An empty item list leaves both labels with their design-time text.
                    if (update.item.Count > 0)
                    {
                        System.Version version = new Version("0.0");
                        string dateModified = String.Empty;

                        List<UpdateAppLocal> updates = new List<UpdateAppLocal>();

                        updates.Add(update);

                        // The list only ever holds the one deserialized object. The loop keeps the
                        // last item's number and date. A number that Version cannot parse throws
                        // out of the Load handler.
                        foreach (VersionAppLocal item in updates[updates.Count - 1].item)
                        {
                            version = new Version(item.number);
                            dateModified = item.dateModified;
                        }

                        versionValueLabel.Text = version.ToString();
                        dateModifiedValueLabel.Text = dateModified;
                    }
                }
            }
        }
        else
        {
            // With no version file, one is written from the assembly version. The labels keep
            // their design-time text until the next load.
            System.Version currentVersion = System.Reflection.Assembly.GetExecutingAssembly().GetName().Version;

            VersionAppLocal entry = new VersionAppLocal();

            entry.number = currentVersion.ToString();
            // The dateModified field is filled with the executable's full path.
            entry.dateModified = Application.ExecutablePath;

            List<VersionAppLocal> items = new List<VersionAppLocal>();
            items.Add(entry);

            UpdateAppLocal localUpdate = new UpdateAppLocal();
            localUpdate.item = items;

            FileUtilities.SaveAsXml(localUpdate, Path.GetDirectoryName(Environment.GetCommandLineArgs()[0]) + "\\" + AppConstants.VersionFileName);
        }
    }
    /// <summary>
    /// Only the UseProxy child of the single Shell element is rewritten. The rest of the file is
    /// saved as it was loaded.
    /// </summary>
    private void ShellSaveButton_Click(object sender, EventArgs e)
    {
        try
        {
            string path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), StringTable.SaveTitle);
            XDocument document = XDocument.Load(path);

            XElement shell = document.Descendants("Shell").Single();
            if (hardCodeProxyCheckBox.Checked) { shell.Element("UseProxy").Value = "True"; }
            else { shell.Element("UseProxy").Value = "False"; }
            document.Save(path);

            MessageBox.Show(StringTable2.GetString(1131677161), StringTable2.GetString(1131690937), MessageBoxButtons.OK, MessageBoxIcon.Information);
        }
        catch (System.Exception ex)
        {
            Log.Error(ex);
            MessageBox.Show(StringTable2.GetString(1131677638), StringTable2.GetString(1131690937), MessageBoxButtons.OK, MessageBoxIcon.Error);
        }
    }
    private void ShellCloseButton_Click(object sender, EventArgs e){ Close(); }
    #endregion

    #region Certificates
    /// <summary>
    /// Row order must match the row-index branches in CA_Trust_List_DataGridView_CellContentClick.
    /// </summary>
    private void LoadRootCAList()
    {
        // Rows are built in code on each load. STT numbers the rows from 1, and Action gives the
        // link column its text.
        List<nObj_RootCAList> rootCAs = new List<nObj_RootCAList>();

        rootCAs.Add(new nObj_RootCAList { STT = 1, Issued_To = "Cloud-CA, Global Sign nv-sa", Issued_By = "Cloud-CA, Global Sign nv-sa", Expiration_Date = "Dec 15, 2021", Action = "View" });
        rootCAs.Add(new nObj_RootCAList { STT = 2, Issued_To = "eID Root CA", Issued_By = "eID Root CA", Expiration_Date = "Mar 29, 2022", Action = "View" });
        rootCAs.Add(new nObj_RootCAList { STT = 3, Issued_To = "Trusted Root CA G2", Issued_By = "Trusted Root CA G2", Expiration_Date = "Mar 25, 2027", Action = "View" });
        rootCAs.Add(new nObj_RootCAList { STT = 4, Issued_To = "GlobalSign", Issued_By = "GlobalSign", Expiration_Date = "Jan 19, 2028", Action = "View" });

        // Assigning the list replaces the binding source set at design time.
        CA_Trust_List_DataGridView.DataSource = rootCAs;
    }
    /// <summary>
    /// Each click on the link column builds a certificate from embedded base64 data and opens the
    /// system certificate dialog for it.
    /// </summary>
    private void CA_Trust_List_DataGridView_CellContentClick(object sender, DataGridViewCellEventArgs e)
    {
        // Uses the current cell rather than the event's indices. Column 4 is actionColumn, the
        // fifth column added to the grid.
        int rowIndex = CA_Trust_List_DataGridView.CurrentCell.RowIndex;

        // Rows 0 to 3 map in order to the four RootCertificates members below. Any other row does
        // nothing.
        if (CA_Trust_List_DataGridView.CurrentCell.ColumnIndex == 4)
        {
            if (rowIndex == 0) { X509Certificate2UI.DisplayCertificate(new X509Certificate2(Convert.FromBase64String(RootCertificates.CloudCA))); }
            if (rowIndex == 1) { X509Certificate2UI.DisplayCertificate(new X509Certificate2(Convert.FromBase64String(RootCertificates.EidRootCA))); }
            if (rowIndex == 2) { X509Certificate2UI.DisplayCertificate(new X509Certificate2(Convert.FromBase64String(RootCertificates.TrustedRootCAG2))); }
            if (rowIndex == 3) { X509Certificate2UI.DisplayCertificate(new X509Certificate2(Convert.FromBase64String(RootCertificates.GlobalSign))); }
        }
    }
    #endregion

    #region Remove Profile
    /// <summary>
    /// Deletes the first Profile element whose Name equals the selected entry's text and saves the
    /// file. The Type attribute holding the default's position is left as it was. If no element
    /// matches, First throws, and the catch logs it and shows a message.
    /// </summary>
    private void RemoveProfileButton_Click(object sender, EventArgs e)
    {
        try
        {
            var selected = new { Value = profileComboBox.Text };

            string path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), StringTable.FileFilterName);
            XDocument document = XDocument.Load(path);

            document.Descendants("Profile").Where((item) => (string)item.Attribute("Name").Value == selected.Value).First().Remove();
            document.Save(path);

            profileNameTextBox.Text = string.Empty;
            // Clears the name first so that LoadProfileNames selects nothing.
            profileComboBox.Text = string.Empty;

            LoadProfileNames();

            // Returns to the state at load, so editing needs a fresh pick from the list.
            appearanceGroupBox.Enabled = false;
            profileNameTextBox.Enabled = false;

            // Also disables the remove button, since nothing is selected.
            SetDefaultProfile();

            System.Windows.Forms.MessageBox.Show(StringTable2.GetString(1131677287), StringTable2.GetString(1131690937), MessageBoxButtons.OK, MessageBoxIcon.Information);
        }
        catch (Exception ex) { Log.Error(ex); MessageBox.Show(StringTable2.GetString(1131677082)); }
    }
    #endregion

    /// <summary>
    /// Disposing components also releases the binding source it owns. base.Dispose then handles the
    /// form and its child controls.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
        if (disposing && components != null)
        {
            components.Dispose();
        }
        base.Dispose(disposing);
    }

    /// <summary>
    /// Creates every control, sets its layout, takes names and captions from the string tables, and
    /// wires the event handlers. The tabs are added in the order profile, certificates, proxy,
    /// shell. Layout is suspended while controls are added and resumed at the end. The form's Load
    /// handler is attached last, so no file is read until the form loads.
    /// </summary>
    private void InitializeComponent()
    {
        components = new System.ComponentModel.Container();
        System.Windows.Forms.DataGridViewCellStyle headerStyle = new System.Windows.Forms.DataGridViewCellStyle();
        System.Windows.Forms.DataGridViewCellStyle cellStyle = new System.Windows.Forms.DataGridViewCellStyle();
        System.Windows.Forms.DataGridViewCellStyle rowHeaderStyle = new System.Windows.Forms.DataGridViewCellStyle();
        System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SettingsForm));
        profileLabel = new System.Windows.Forms.Label();
        proxyGroupBox = new System.Windows.Forms.GroupBox();
        proxyCloseButton = new System.Windows.Forms.Button();
        proxySaveButton = new System.Windows.Forms.Button();
        proxyTextBox = new System.Windows.Forms.TextBox();
        proxyLabel = new System.Windows.Forms.Label();
        useProxyCheckBox = new System.Windows.Forms.CheckBox();
        proxyTabPage = new MetroFramework.Controls.MetroTabPage();
        nameCheckBox = new System.Windows.Forms.CheckBox();
        labelCheckBox = new System.Windows.Forms.CheckBox();
        descriptionCheckBox = new System.Windows.Forms.CheckBox();
        shellTabPage = new MetroFramework.Controls.MetroTabPage();
        dateModifiedValueLabel = new System.Windows.Forms.Label();
        dateModifiedLabel = new System.Windows.Forms.Label();
        versionValueLabel = new System.Windows.Forms.Label();
        versionLabel = new System.Windows.Forms.Label();
        hardCodeProxyCheckBox = new System.Windows.Forms.CheckBox();
        shellCloseButton = new System.Windows.Forms.Button();
        shellSaveButton = new System.Windows.Forms.Button();
        contactCheckBox = new System.Windows.Forms.CheckBox();
        defaultProfileCheckBox = new System.Windows.Forms.CheckBox();
        locationCheckBox = new System.Windows.Forms.CheckBox();
        reasonCheckBox = new System.Windows.Forms.CheckBox();
        previewPanel = new System.Windows.Forms.Panel();
        previewLabel = new System.Windows.Forms.Label();
        previewPictureBox = new System.Windows.Forms.PictureBox();
        textOnlyRadioButton = new System.Windows.Forms.RadioButton();
        imageOnlyRadioButton = new System.Windows.Forms.RadioButton();
        imageAndTextRadioButton = new System.Windows.Forms.RadioButton();
        dateCheckBox = new System.Windows.Forms.CheckBox();
        profileNameTextBox = new System.Windows.Forms.TextBox();
        profileNameLabel = new System.Windows.Forms.Label();
        appearanceGroupBox = new System.Windows.Forms.GroupBox();
        profileGroupBox = new System.Windows.Forms.GroupBox();
        removeProfileButton = new System.Windows.Forms.Button();
        profileCloseButton = new System.Windows.Forms.Button();
        profileSaveButton = new System.Windows.Forms.Button();
        profileComboBox = new System.Windows.Forms.ComboBox();
        profileTabPage = new MetroFramework.Controls.MetroTabPage();
        settingsTabControl = new MetroFramework.Controls.MetroTabControl();
        certificatesTabPage = new MetroFramework.Controls.MetroTabPage();
        CA_Trust_List_DataGridView = new MetroFramework.Controls.MetroGrid();
        sttColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
        issuedToColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
        issuedByColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
        expirationDateColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
        actionColumn = new System.Windows.Forms.DataGridViewLinkColumn();
        rootCAListBindingSource = new System.Windows.Forms.BindingSource(components);
        proxyGroupBox.SuspendLayout();
        proxyTabPage.SuspendLayout();
        shellTabPage.SuspendLayout();
        previewPanel.SuspendLayout();
        ((System.ComponentModel.ISupportInitialize)previewPictureBox).BeginInit();
        appearanceGroupBox.SuspendLayout();
        profileGroupBox.SuspendLayout();
        profileTabPage.SuspendLayout();
        settingsTabControl.SuspendLayout();
        certificatesTabPage.SuspendLayout();
        ((System.ComponentModel.ISupportInitialize)CA_Trust_List_DataGridView).BeginInit();
        ((System.ComponentModel.ISupportInitialize)rootCAListBindingSource).BeginInit();
        SuspendLayout();
        // 
        // profileLabel
        // 
        profileLabel.AutoSize = true;
        profileLabel.Location = new System.Drawing.Point(14, 25);
        profileLabel.Name = StringTable2.GetString(1131692027);
        profileLabel.Size = new System.Drawing.Size(69, 13);
        profileLabel.TabIndex = 1;
        profileLabel.Text = StringTable2.GetString(1131676062);
        // 
        // proxyGroupBox
        // 
        proxyGroupBox.BackColor = System.Drawing.Color.White;
        proxyGroupBox.Controls.Add(proxyCloseButton);
        proxyGroupBox.Controls.Add(proxySaveButton);
        proxyGroupBox.Controls.Add(proxyTextBox);
        proxyGroupBox.Controls.Add(proxyLabel);
        proxyGroupBox.Controls.Add(useProxyCheckBox);
        proxyGroupBox.Location = new System.Drawing.Point(3, 18);
        proxyGroupBox.Name = StringTable2.GetString(1131676095);
        proxyGroupBox.Size = new System.Drawing.Size(623, 143);
        proxyGroupBox.TabIndex = 2;
        proxyGroupBox.TabStop = false;
        proxyGroupBox.Text = StringTable2.GetString(1131676111);
        // 
        // proxyCloseButton
        // 
        proxyCloseButton.FlatAppearance.BorderColor = System.Drawing.Color.Goldenrod;
        proxyCloseButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
        proxyCloseButton.Image = ResourceStrings.GetBitmap02();
        proxyCloseButton.Location = new System.Drawing.Point(505, 105);
        proxyCloseButton.Name = StringTable2.GetString(1131675906);
        proxyCloseButton.Size = new System.Drawing.Size(88, 26);
        proxyCloseButton.TabIndex = 8;
        proxyCloseButton.Text = StringTable2.GetString(1131691775);
        proxyCloseButton.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
        proxyCloseButton.UseVisualStyleBackColor = true;
        proxyCloseButton.Click += new System.EventHandler(ProxyCloseButton_Click);
        // 
        // proxySaveButton
        // 
        proxySaveButton.FlatAppearance.BorderColor = System.Drawing.Color.LimeGreen;
        proxySaveButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
        proxySaveButton.Image = ResourceStrings.GetBitmap10();
        proxySaveButton.Location = new System.Drawing.Point(406, 105);
        proxySaveButton.Name = StringTable2.GetString(1131675929);
        proxySaveButton.Size = new System.Drawing.Size(86, 26);
        proxySaveButton.TabIndex = 7;
        proxySaveButton.Text = StringTable2.GetString(1131675954);
        proxySaveButton.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
        proxySaveButton.UseVisualStyleBackColor = true;
        proxySaveButton.Click += new System.EventHandler(ProxySaveButton_Click);
        // 
        // proxyTextBox
        // 
        proxyTextBox.Location = new System.Drawing.Point(112, 64);
        proxyTextBox.Name = StringTable2.GetString(1131675975);
        proxyTextBox.Size = new System.Drawing.Size(380, 20);
        proxyTextBox.TabIndex = 2;
        proxyTextBox.TextChanged += new System.EventHandler(ProxyTextBox_TextChanged);
        // 
        // proxyLabel
        // 
        proxyLabel.AutoSize = true;
        proxyLabel.Location = new System.Drawing.Point(63, 67);
        proxyLabel.Name = StringTable2.GetString(1131675993);
        proxyLabel.Size = new System.Drawing.Size(43, 13);
        proxyLabel.TabIndex = 1;
        proxyLabel.Text = StringTable2.GetString(1131676004);
        // 
        // useProxyCheckBox
        // 
        useProxyCheckBox.AutoSize = true;
        useProxyCheckBox.Location = new System.Drawing.Point(38, 30);
        useProxyCheckBox.Name = StringTable2.GetString(1131676029);
        useProxyCheckBox.Size = new System.Drawing.Size(189, 17);
        useProxyCheckBox.TabIndex = 0;
        useProxyCheckBox.Text = StringTable2.GetString(1131675797);
        useProxyCheckBox.UseVisualStyleBackColor = true;
        useProxyCheckBox.CheckedChanged += new System.EventHandler(UseProxyCheckBox_CheckedChanged);
        // 
        // proxyTabPage
        // 
        proxyTabPage.Controls.Add(proxyGroupBox);
        proxyTabPage.HorizontalScrollbarBarColor = true;
        proxyTabPage.HorizontalScrollbarHighlightOnWheel = false;
        proxyTabPage.HorizontalScrollbarSize = 10;
        proxyTabPage.Location = new System.Drawing.Point(4, 38);
        proxyTabPage.Name = StringTable2.GetString(1131675868);
        proxyTabPage.Size = new System.Drawing.Size(626, 389);
        proxyTabPage.TabIndex = 1;
        proxyTabPage.Text = StringTable2.GetString(1131675899);
        proxyTabPage.VerticalScrollbarBarColor = true;
        proxyTabPage.VerticalScrollbarHighlightOnWheel = false;
        proxyTabPage.VerticalScrollbarSize = 10;
        // 
        // nameCheckBox
        // 
        nameCheckBox.AutoSize = true;
        nameCheckBox.FlatAppearance.BorderColor = System.Drawing.Color.White;
        nameCheckBox.FlatAppearance.CheckedBackColor = System.Drawing.Color.FromArgb(0, 192, 0);
        nameCheckBox.FlatAppearance.MouseDownBackColor = System.Drawing.Color.FromArgb(0, 192, 0);
        nameCheckBox.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
        nameCheckBox.Location = new System.Drawing.Point(458, 43);
        nameCheckBox.Name = StringTable2.GetString(1131675684);
        nameCheckBox.Size = new System.Drawing.Size(49, 17);
        nameCheckBox.TabIndex = 10;
        nameCheckBox.Text = StringTable2.GetString(1131675700);
        nameCheckBox.UseVisualStyleBackColor = true;
        nameCheckBox.CheckedChanged += new System.EventHandler(NameCheckBox_CheckedChanged);
        // 
        // labelCheckBox
        // 
        labelCheckBox.AutoSize = true;
        labelCheckBox.FlatAppearance.BorderColor = System.Drawing.Color.White;
        labelCheckBox.FlatAppearance.CheckedBackColor = System.Drawing.Color.FromArgb(0, 192, 0);
        labelCheckBox.FlatAppearance.MouseDownBackColor = System.Drawing.Color.FromArgb(0, 192, 0);
        labelCheckBox.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
        labelCheckBox.Location = new System.Drawing.Point(458, 181);
        labelCheckBox.Name = StringTable2.GetString(1131675713);
        labelCheckBox.Size = new System.Drawing.Size(81, 17);
        labelCheckBox.TabIndex = 9;
        labelCheckBox.Text = StringTable2.GetString(1131675739);
        labelCheckBox.UseVisualStyleBackColor = true;
        labelCheckBox.CheckedChanged += new System.EventHandler(LabelCheckBox_CheckedChanged);
        // 
        // descriptionCheckBox
        // 
        descriptionCheckBox.AutoSize = true;
        descriptionCheckBox.FlatAppearance.BorderColor = System.Drawing.Color.White;
        descriptionCheckBox.FlatAppearance.CheckedBackColor = System.Drawing.Color.FromArgb(0, 192, 0);
        descriptionCheckBox.FlatAppearance.MouseDownBackColor = System.Drawing.Color.FromArgb(0, 192, 0);
        descriptionCheckBox.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
        descriptionCheckBox.Location = new System.Drawing.Point(458, 154);
        descriptionCheckBox.Name = StringTable2.GetString(1131675764);
        descriptionCheckBox.Size = new System.Drawing.Size(63, 17);
        descriptionCheckBox.TabIndex = 8;
        descriptionCheckBox.Text = StringTable2.GetString(1131676554);
        descriptionCheckBox.UseVisualStyleBackColor = true;
        descriptionCheckBox.CheckedChanged += new System.EventHandler(DescriptionCheckBox_CheckedChanged);
        // 
        // shellTabPage
        // 
        shellTabPage.Controls.Add(dateModifiedValueLabel);
        shellTabPage.Controls.Add(dateModifiedLabel);
        shellTabPage.Controls.Add(versionValueLabel);
        shellTabPage.Controls.Add(versionLabel);
        shellTabPage.Controls.Add(hardCodeProxyCheckBox);
        shellTabPage.Controls.Add(shellCloseButton);
        shellTabPage.Controls.Add(shellSaveButton);
        shellTabPage.HorizontalScrollbarBarColor = true;
        shellTabPage.HorizontalScrollbarHighlightOnWheel = false;
        shellTabPage.HorizontalScrollbarSize = 10;
        shellTabPage.Location = new System.Drawing.Point(4, 38);
        shellTabPage.Name = StringTable2.GetString(1131676573);
        shellTabPage.Size = new System.Drawing.Size(626, 389);
        shellTabPage.TabIndex = 2;
        shellTabPage.Text = StringTable2.GetString(1131676601);
        shellTabPage.VerticalScrollbarBarColor = true;
        shellTabPage.VerticalScrollbarHighlightOnWheel = false;
        shellTabPage.VerticalScrollbarSize = 10;
        // 
        // dateModifiedValueLabel
        // 
        dateModifiedValueLabel.AutoSize = true;
        dateModifiedValueLabel.BackColor = System.Drawing.Color.White;
        dateModifiedValueLabel.Location = new System.Drawing.Point(121, 83);
        dateModifiedValueLabel.Name = StringTable2.GetString(1131676638);
        dateModifiedValueLabel.Size = new System.Drawing.Size(27, 13);
        dateModifiedValueLabel.TabIndex = 15;
        dateModifiedValueLabel.Text = StringTable2.GetString(1131676657);
        // 
        // dateModifiedLabel
        // 
        dateModifiedLabel.AutoSize = true;
        dateModifiedLabel.BackColor = System.Drawing.Color.White;
        dateModifiedLabel.Location = new System.Drawing.Point(14, 83);
        dateModifiedLabel.Name = StringTable2.GetString(1131676671);
        dateModifiedLabel.Size = new System.Drawing.Size(83, 13);
        dateModifiedLabel.TabIndex = 14;
        dateModifiedLabel.Text = StringTable2.GetString(1131676426);
        // 
        // versionValueLabel
        // 
        versionValueLabel.AutoSize = true;
        versionValueLabel.BackColor = System.Drawing.Color.White;
        versionValueLabel.Location = new System.Drawing.Point(121, 59);
        versionValueLabel.Name = StringTable2.GetString(1131676461);
        versionValueLabel.Size = new System.Drawing.Size(27, 13);
        versionValueLabel.TabIndex = 13;
        versionValueLabel.Text = StringTable2.GetString(1131676657);
        // 
        // versionLabel
        // 
        versionLabel.AutoSize = true;
        versionLabel.BackColor = System.Drawing.Color.White;
        versionLabel.Location = new System.Drawing.Point(14, 59);
        versionLabel.Name = StringTable2.GetString(1131676485);
        versionLabel.Size = new System.Drawing.Size(101, 13);
        versionLabel.TabIndex = 12;
        versionLabel.Text = StringTable2.GetString(1131676496);
        // 
        // hardCodeProxyCheckBox
        // 
        hardCodeProxyCheckBox.AutoSize = true;
        hardCodeProxyCheckBox.BackColor = System.Drawing.Color.White;
        hardCodeProxyCheckBox.Location = new System.Drawing.Point(17, 28);
        hardCodeProxyCheckBox.Name = StringTable2.GetString(1131676295);
        hardCodeProxyCheckBox.Size = new System.Drawing.Size(208, 17);
        hardCodeProxyCheckBox.TabIndex = 11;
        hardCodeProxyCheckBox.Text = StringTable2.GetString(1131676313);
        hardCodeProxyCheckBox.UseVisualStyleBackColor = false;
        // 
        // shellCloseButton
        // 
        shellCloseButton.BackColor = System.Drawing.Color.White;
        shellCloseButton.FlatAppearance.BorderColor = System.Drawing.Color.Goldenrod;
        shellCloseButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
        shellCloseButton.Image = ResourceStrings.GetBitmap02();
        shellCloseButton.Location = new System.Drawing.Point(535, 129);
        shellCloseButton.Name = StringTable2.GetString(1131676394);
        shellCloseButton.Size = new System.Drawing.Size(88, 26);
        shellCloseButton.TabIndex = 10;
        shellCloseButton.Text = StringTable2.GetString(1131691775);
        shellCloseButton.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
        shellCloseButton.UseVisualStyleBackColor = false;
        shellCloseButton.Click += new System.EventHandler(ShellCloseButton_Click);
        // 
        // shellSaveButton
        // 
        shellSaveButton.BackColor = System.Drawing.Color.White;
        shellSaveButton.FlatAppearance.BorderColor = System.Drawing.Color.LimeGreen;
        shellSaveButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
        shellSaveButton.Image = ResourceStrings.GetBitmap10();
        shellSaveButton.Location = new System.Drawing.Point(436, 129);
        shellSaveButton.Name = StringTable2.GetString(1131676413);
        shellSaveButton.Size = new System.Drawing.Size(86, 26);
        shellSaveButton.TabIndex = 9;
        shellSaveButton.Text = StringTable2.GetString(1131675954);
        shellSaveButton.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
        shellSaveButton.UseVisualStyleBackColor = false;
        shellSaveButton.Click += new System.EventHandler(ShellSaveButton_Click);
        // 
        // contactCheckBox
        // 
        contactCheckBox.AutoSize = true;
        contactCheckBox.FlatAppearance.BorderColor = System.Drawing.Color.White;
        contactCheckBox.FlatAppearance.CheckedBackColor = System.Drawing.Color.FromArgb(0, 192, 0);
        contactCheckBox.FlatAppearance.MouseDownBackColor = System.Drawing.Color.FromArgb(0, 192, 0);
        contactCheckBox.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
        contactCheckBox.Location = new System.Drawing.Point(458, 125);
        contactCheckBox.Name = StringTable2.GetString(1131676177);
        contactCheckBox.Size = new System.Drawing.Size(54, 17);
        contactCheckBox.TabIndex = 7;
        contactCheckBox.Text = StringTable2.GetString(1131676192);
        contactCheckBox.UseVisualStyleBackColor = true;
        contactCheckBox.CheckedChanged += new System.EventHandler(ContactCheckBox_CheckedChanged);
        // 
        // defaultProfileCheckBox
        // 
        defaultProfileCheckBox.AutoSize = true;
        defaultProfileCheckBox.FlatAppearance.CheckedBackColor = System.Drawing.Color.FromArgb(0, 192, 0);
        defaultProfileCheckBox.Location = new System.Drawing.Point(15, 192);
        defaultProfileCheckBox.Name = StringTable2.GetString(1131676213);
        defaultProfileCheckBox.Size = new System.Drawing.Size(129, 17);
        defaultProfileCheckBox.TabIndex = 4;
        defaultProfileCheckBox.Text = StringTable2.GetString(1131676242);
        defaultProfileCheckBox.UseVisualStyleBackColor = true;
        // 
        // locationCheckBox
        // 
        locationCheckBox.AutoSize = true;
        locationCheckBox.FlatAppearance.BorderColor = System.Drawing.Color.White;
        locationCheckBox.FlatAppearance.CheckedBackColor = System.Drawing.Color.FromArgb(0, 192, 0);
        locationCheckBox.FlatAppearance.MouseDownBackColor = System.Drawing.Color.FromArgb(0, 192, 0);
        locationCheckBox.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
        locationCheckBox.Location = new System.Drawing.Point(458, 97);
        locationCheckBox.Name = StringTable2.GetString(1131676285);
        locationCheckBox.Size = new System.Drawing.Size(63, 17);
        locationCheckBox.TabIndex = 6;
        locationCheckBox.Text = StringTable2.GetString(1131679123);
        locationCheckBox.UseVisualStyleBackColor = true;
        locationCheckBox.CheckedChanged += new System.EventHandler(LocationCheckBox_CheckedChanged);
        // 
        // reasonCheckBox
        // 
        reasonCheckBox.AutoSize = true;
        reasonCheckBox.FlatAppearance.BorderColor = System.Drawing.Color.White;
        reasonCheckBox.FlatAppearance.CheckedBackColor = System.Drawing.Color.FromArgb(0, 192, 0);
        reasonCheckBox.FlatAppearance.MouseDownBackColor = System.Drawing.Color.FromArgb(0, 192, 0);
        reasonCheckBox.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
        reasonCheckBox.Location = new System.Drawing.Point(458, 69);
        reasonCheckBox.Name = StringTable2.GetString(1131679142);
        reasonCheckBox.Size = new System.Drawing.Size(48, 17);
        reasonCheckBox.TabIndex = 5;
        reasonCheckBox.Text = StringTable2.GetString(1131679157);
        reasonCheckBox.UseVisualStyleBackColor = true;
        reasonCheckBox.CheckedChanged += new System.EventHandler(ReasonCheckBox_CheckedChanged);
        // 
        // previewPanel
        // 
        previewPanel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
        previewPanel.Controls.Add(previewLabel);
        previewPanel.Controls.Add(previewPictureBox);
        previewPanel.Location = new System.Drawing.Point(17, 59);
        previewPanel.Name = StringTable2.GetString(1131679169);
        previewPanel.Size = new System.Drawing.Size(406, 122);
        previewPanel.TabIndex = 4;
        // 
        // previewLabel
        // 
        previewLabel.AutoSize = true;
        previewLabel.Location = new System.Drawing.Point(184, 14);
        previewLabel.Name = StringTable2.GetString(1131679180);
        previewLabel.Size = new System.Drawing.Size(49, 13);
        previewLabel.TabIndex = 1;
        previewLabel.Text = StringTable2.GetString(1131679202);
        // 
        // previewPictureBox
        // 
        previewPictureBox.Location = new System.Drawing.Point(3, 3);
        previewPictureBox.Name = StringTable2.GetString(1131679227);
        previewPictureBox.Size = new System.Drawing.Size(162, 114);
        previewPictureBox.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
        previewPictureBox.TabIndex = 0;
        previewPictureBox.TabStop = false;
        previewPictureBox.Click += new System.EventHandler(PreviewPictureBox_Click);
        // 
        // textOnlyRadioButton
        // 
        textOnlyRadioButton.AutoSize = true;
        textOnlyRadioButton.Location = new System.Drawing.Point(287, 30);
        textOnlyRadioButton.Name = StringTable2.GetString(1131678989);
        textOnlyRadioButton.Size = new System.Drawing.Size(70, 17);
        textOnlyRadioButton.TabIndex = 3;
        textOnlyRadioButton.TabStop = true;
        textOnlyRadioButton.Text = StringTable2.GetString(1131679006);
        textOnlyRadioButton.UseVisualStyleBackColor = true;
        textOnlyRadioButton.CheckedChanged += new System.EventHandler(TextOnlyRadioButton_CheckedChanged);
        // 
        // imageOnlyRadioButton
        // 
        imageOnlyRadioButton.AutoSize = true;
        imageOnlyRadioButton.Location = new System.Drawing.Point(183, 30);
        imageOnlyRadioButton.Name = StringTable2.GetString(1131679022);
        imageOnlyRadioButton.Size = new System.Drawing.Size(68, 17);
        imageOnlyRadioButton.TabIndex = 2;
        imageOnlyRadioButton.TabStop = true;
        imageOnlyRadioButton.Text = StringTable2.GetString(1131679038);
        imageOnlyRadioButton.UseVisualStyleBackColor = true;
        imageOnlyRadioButton.CheckedChanged += new System.EventHandler(ImageOnlyRadioButton_CheckedChanged);
        // 
        // imageAndTextRadioButton
        // 
        imageAndTextRadioButton.AutoSize = true;
        imageAndTextRadioButton.Location = new System.Drawing.Point(17, 30);
        imageAndTextRadioButton.Name = StringTable2.GetString(1131679063);
        imageAndTextRadioButton.Size = new System.Drawing.Size(127, 17);
        imageAndTextRadioButton.TabIndex = 1;
        imageAndTextRadioButton.TabStop = true;
        imageAndTextRadioButton.Text = StringTable2.GetString(1131679080);
        imageAndTextRadioButton.UseVisualStyleBackColor = true;
        imageAndTextRadioButton.CheckedChanged += new System.EventHandler(ImageAndTextRadioButton_CheckedChanged);
        // 
        // dateCheckBox
        // 
        dateCheckBox.AutoSize = true;
        dateCheckBox.FlatAppearance.BorderColor = System.Drawing.Color.White;
        dateCheckBox.FlatAppearance.CheckedBackColor = System.Drawing.Color.FromArgb(0, 192, 0);
        dateCheckBox.FlatAppearance.MouseDownBackColor = System.Drawing.Color.FromArgb(0, 192, 0);
        dateCheckBox.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
        dateCheckBox.Location = new System.Drawing.Point(458, 17);
        dateCheckBox.Name = StringTable2.GetString(1131678879);
        dateCheckBox.Size = new System.Drawing.Size(99, 17);
        dateCheckBox.TabIndex = 0;
        dateCheckBox.Text = StringTable2.GetString(1131678899);
        dateCheckBox.UseVisualStyleBackColor = true;
        dateCheckBox.CheckedChanged += new System.EventHandler(DateCheckBox_CheckedChanged);
        // 
        // profileNameTextBox
        // 
        profileNameTextBox.Location = new System.Drawing.Point(105, 61);
        profileNameTextBox.Name = StringTable2.GetString(1131678928);
        profileNameTextBox.Size = new System.Drawing.Size(341, 20);
        profileNameTextBox.TabIndex = 8;
        // 
        // profileNameLabel
        // 
        profileNameLabel.AutoSize = true;
        profileNameLabel.Location = new System.Drawing.Point(14, 64);
        profileNameLabel.Name = StringTable2.GetString(1131678954);
        profileNameLabel.Size = new System.Drawing.Size(90, 13);
        profileNameLabel.TabIndex = 7;
        profileNameLabel.Text = StringTable2.GetString(1131678965);
        // 
        // appearanceGroupBox
        // 
        appearanceGroupBox.Controls.Add(nameCheckBox);
        appearanceGroupBox.Controls.Add(labelCheckBox);
        appearanceGroupBox.Controls.Add(descriptionCheckBox);
        appearanceGroupBox.Controls.Add(contactCheckBox);
        appearanceGroupBox.Controls.Add(defaultProfileCheckBox);
        appearanceGroupBox.Controls.Add(locationCheckBox);
        appearanceGroupBox.Controls.Add(reasonCheckBox);
        appearanceGroupBox.Controls.Add(previewPanel);
        appearanceGroupBox.Controls.Add(textOnlyRadioButton);
        appearanceGroupBox.Controls.Add(imageOnlyRadioButton);
        appearanceGroupBox.Controls.Add(imageAndTextRadioButton);
        appearanceGroupBox.Controls.Add(dateCheckBox);
        appearanceGroupBox.Location = new System.Drawing.Point(23, 97);
        appearanceGroupBox.Name = StringTable2.GetString(1131678750);
        appearanceGroupBox.Size = new System.Drawing.Size(575, 221);
        appearanceGroupBox.TabIndex = 3;
        appearanceGroupBox.TabStop = false;
        appearanceGroupBox.Text = StringTable2.GetString(1131678783);
        // 
        // profileGroupBox
        // 
        profileGroupBox.BackColor = System.Drawing.Color.White;
        profileGroupBox.Controls.Add(removeProfileButton);
        profileGroupBox.Controls.Add(profileNameTextBox);
        profileGroupBox.Controls.Add(profileNameLabel);
        profileGroupBox.Controls.Add(profileCloseButton);
        profileGroupBox.Controls.Add(profileSaveButton);
        profileGroupBox.Controls.Add(appearanceGroupBox);
        profileGroupBox.Controls.Add(profileComboBox);
        profileGroupBox.Controls.Add(profileLabel);
        profileGroupBox.Location = new System.Drawing.Point(3, 7);
        profileGroupBox.Name = StringTable2.GetString(1131678818);
        profileGroupBox.Size = new System.Drawing.Size(620, 382);
        profileGroupBox.TabIndex = 2;
        profileGroupBox.TabStop = false;
        // 
        // removeProfileButton
        // 
        removeProfileButton.FlatAppearance.BorderColor = System.Drawing.Color.Crimson;
        removeProfileButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
        removeProfileButton.Image = ResourceStrings.GetBitmap25();
        removeProfileButton.Location = new System.Drawing.Point(23, 337);
        removeProfileButton.Name = StringTable2.GetString(1131678834);
        removeProfileButton.Size = new System.Drawing.Size(108, 26);
        removeProfileButton.TabIndex = 9;
        removeProfileButton.Text = StringTable2.GetString(1131679626);
        removeProfileButton.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
        removeProfileButton.UseVisualStyleBackColor = true;
        removeProfileButton.Click += new System.EventHandler(RemoveProfileButton_Click);
        // 
        // profileCloseButton
        // 
        profileCloseButton.FlatAppearance.BorderColor = System.Drawing.Color.Goldenrod;
        profileCloseButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
        profileCloseButton.Image = ResourceStrings.GetBitmap02();
        profileCloseButton.Location = new System.Drawing.Point(490, 337);
        profileCloseButton.Name = StringTable2.GetString(1131679655);
        profileCloseButton.Size = new System.Drawing.Size(108, 26);
        profileCloseButton.TabIndex = 6;
        profileCloseButton.Text = StringTable2.GetString(1131691775);
        profileCloseButton.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
        profileCloseButton.UseVisualStyleBackColor = true;
        profileCloseButton.Click += new System.EventHandler(ProfileCloseButton_Click);
        // 
        // profileSaveButton
        // 
        profileSaveButton.FlatAppearance.BorderColor = System.Drawing.Color.LimeGreen;
        profileSaveButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
        profileSaveButton.Image = ResourceStrings.GetBitmap10();
        profileSaveButton.Location = new System.Drawing.Point(369, 337);
        profileSaveButton.Name = StringTable2.GetString(1131679672);
        profileSaveButton.Size = new System.Drawing.Size(108, 26);
        profileSaveButton.TabIndex = 5;
        profileSaveButton.Text = StringTable2.GetString(1131675954);
        profileSaveButton.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
        profileSaveButton.UseVisualStyleBackColor = true;
        profileSaveButton.Click += new System.EventHandler(ProfileSaveButton_Click);
        // 
        // profileComboBox
        // 
        profileComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
        profileComboBox.FormattingEnabled = true;
        profileComboBox.Location = new System.Drawing.Point(105, 22);
        profileComboBox.Name = StringTable2.GetString(1131679698);
        profileComboBox.Size = new System.Drawing.Size(341, 21);
        profileComboBox.TabIndex = 2;
        profileComboBox.SelectedIndexChanged += new System.EventHandler(ProfileComboBox_SelectedIndexChanged);
        // 
        // profileTabPage
        // 
        profileTabPage.Controls.Add(profileGroupBox);
        profileTabPage.HorizontalScrollbarBarColor = true;
        profileTabPage.HorizontalScrollbarHighlightOnWheel = false;
        profileTabPage.HorizontalScrollbarSize = 10;
        profileTabPage.Location = new System.Drawing.Point(4, 38);
        profileTabPage.Name = StringTable2.GetString(1131679712);
        profileTabPage.Size = new System.Drawing.Size(626, 389);
        profileTabPage.TabIndex = 0;
        profileTabPage.Text = StringTable2.GetString(1131679490);
        profileTabPage.VerticalScrollbarBarColor = true;
        profileTabPage.VerticalScrollbarHighlightOnWheel = false;
        profileTabPage.VerticalScrollbarSize = 10;
        // 
        // settingsTabControl
        // 
        settingsTabControl.Controls.Add(profileTabPage);
        settingsTabControl.Controls.Add(certificatesTabPage);
        settingsTabControl.Controls.Add(proxyTabPage);
        settingsTabControl.Controls.Add(shellTabPage);
        settingsTabControl.Dock = System.Windows.Forms.DockStyle.Top;
        settingsTabControl.Location = new System.Drawing.Point(20, 60);
        settingsTabControl.Name = StringTable2.GetString(1131679525);
        settingsTabControl.SelectedIndex = 0;
        settingsTabControl.Size = new System.Drawing.Size(634, 431);
        settingsTabControl.Style = MetroFramework.MetroColorStyle.Teal;
        settingsTabControl.TabIndex = 1;
        settingsTabControl.UseSelectable = true;
        // 
        // certificatesTabPage
        // 
        certificatesTabPage.Controls.Add(CA_Trust_List_DataGridView);
        certificatesTabPage.HorizontalScrollbarBarColor = true;
        certificatesTabPage.HorizontalScrollbarHighlightOnWheel = false;
        certificatesTabPage.HorizontalScrollbarSize = 10;
        certificatesTabPage.Location = new System.Drawing.Point(4, 38);
        certificatesTabPage.Name = StringTable2.GetString(1131679540);
        certificatesTabPage.Size = new System.Drawing.Size(626, 389);
        certificatesTabPage.TabIndex = 3;
        certificatesTabPage.Text = StringTable2.GetString(1131679569);
        certificatesTabPage.VerticalScrollbarBarColor = true;
        certificatesTabPage.VerticalScrollbarHighlightOnWheel = false;
        certificatesTabPage.VerticalScrollbarSize = 10;
        // 
        // CA_Trust_List_DataGridView
        // 
        CA_Trust_List_DataGridView.AllowUserToAddRows = false;
        CA_Trust_List_DataGridView.AllowUserToDeleteRows = false;
        CA_Trust_List_DataGridView.AllowUserToResizeRows = false;
        CA_Trust_List_DataGridView.AutoGenerateColumns = false;
        CA_Trust_List_DataGridView.BackgroundColor = System.Drawing.Color.FromArgb(255, 255, 255);
        CA_Trust_List_DataGridView.BorderStyle = System.Windows.Forms.BorderStyle.None;
        CA_Trust_List_DataGridView.CellBorderStyle = System.Windows.Forms.DataGridViewCellBorderStyle.None;
        CA_Trust_List_DataGridView.ColumnHeadersBorderStyle = System.Windows.Forms.DataGridViewHeaderBorderStyle.None;
        headerStyle.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
        headerStyle.BackColor = System.Drawing.Color.FromArgb(0, 174, 219);
        headerStyle.Font = new System.Drawing.Font(StringTable2.GetString(1131679372), 11f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
        headerStyle.ForeColor = System.Drawing.Color.FromArgb(255, 255, 255);
        headerStyle.SelectionBackColor = System.Drawing.Color.FromArgb(0, 198, 247);
        headerStyle.SelectionForeColor = System.Drawing.Color.FromArgb(17, 17, 17);
        headerStyle.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
        CA_Trust_List_DataGridView.ColumnHeadersDefaultCellStyle = headerStyle;
        CA_Trust_List_DataGridView.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
        CA_Trust_List_DataGridView.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] { sttColumn, issuedToColumn, issuedByColumn, expirationDateColumn, actionColumn });
        CA_Trust_List_DataGridView.DataSource = rootCAListBindingSource;
        cellStyle.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
        cellStyle.BackColor = System.Drawing.Color.FromArgb(255, 255, 255);
        cellStyle.Font = new System.Drawing.Font(StringTable2.GetString(1131679372), 11f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
        cellStyle.ForeColor = System.Drawing.Color.FromArgb(136, 136, 136);
        cellStyle.SelectionBackColor = System.Drawing.Color.FromArgb(0, 198, 247);
        cellStyle.SelectionForeColor = System.Drawing.Color.FromArgb(17, 17, 17);
        cellStyle.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
        CA_Trust_List_DataGridView.DefaultCellStyle = cellStyle;
        CA_Trust_List_DataGridView.EnableHeadersVisualStyles = false;
        CA_Trust_List_DataGridView.Font = new System.Drawing.Font(StringTable2.GetString(1131679372), 11f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
        CA_Trust_List_DataGridView.GridColor = System.Drawing.Color.FromArgb(255, 255, 255);
        CA_Trust_List_DataGridView.Location = new System.Drawing.Point(2, 13);
        CA_Trust_List_DataGridView.MultiSelect = false;
        CA_Trust_List_DataGridView.Name = StringTable2.GetString(1131679389);
        CA_Trust_List_DataGridView.ReadOnly = true;
        CA_Trust_List_DataGridView.RightToLeft = System.Windows.Forms.RightToLeft.No;
        CA_Trust_List_DataGridView.RowHeadersBorderStyle = System.Windows.Forms.DataGridViewHeaderBorderStyle.None;
        rowHeaderStyle.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
        rowHeaderStyle.BackColor = System.Drawing.Color.FromArgb(0, 174, 219);
        rowHeaderStyle.Font = new System.Drawing.Font(StringTable2.GetString(1131679372), 11f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
        rowHeaderStyle.ForeColor = System.Drawing.Color.FromArgb(255, 255, 255);
        rowHeaderStyle.SelectionBackColor = System.Drawing.Color.FromArgb(0, 198, 247);
        rowHeaderStyle.SelectionForeColor = System.Drawing.Color.FromArgb(17, 17, 17);
        rowHeaderStyle.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
        CA_Trust_List_DataGridView.RowHeadersDefaultCellStyle = rowHeaderStyle;
        CA_Trust_List_DataGridView.RowHeadersVisible = false;
        CA_Trust_List_DataGridView.RowHeadersWidthSizeMode = System.Windows.Forms.DataGridViewRowHeadersWidthSizeMode.DisableResizing;
        CA_Trust_List_DataGridView.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
        CA_Trust_List_DataGridView.Size = new System.Drawing.Size(628, 176);
        CA_Trust_List_DataGridView.Style = MetroFramework.MetroColorStyle.Blue;
        CA_Trust_List_DataGridView.TabIndex = 2;
        CA_Trust_List_DataGridView.CellContentClick += new System.Windows.Forms.DataGridViewCellEventHandler(CA_Trust_List_DataGridView_CellContentClick);
        // 
        // sttColumn
        // 
        sttColumn.DataPropertyName = StringTable2.GetString(1131679418);
        sttColumn.HeaderText = StringTable2.GetString(1131679418);
        sttColumn.Name = StringTable2.GetString(1131679424);
        sttColumn.ReadOnly = true;
        sttColumn.Width = 30;
        // 
        // issuedToColumn
        // 
        issuedToColumn.DataPropertyName = StringTable2.GetString(1131679461);
        issuedToColumn.HeaderText = StringTable2.GetString(1131679477);
        issuedToColumn.Name = StringTable2.GetString(1131679256);
        issuedToColumn.ReadOnly = true;
        issuedToColumn.Width = 200;
        // 
        // issuedByColumn
        // 
        issuedByColumn.DataPropertyName = StringTable2.GetString(1131679296);
        issuedByColumn.HeaderText = StringTable2.GetString(1131679312);
        issuedByColumn.Name = StringTable2.GetString(1131679345);
        issuedByColumn.ReadOnly = true;
        issuedByColumn.Width = 200;
        // 
        // expirationDateColumn
        // 
        expirationDateColumn.DataPropertyName = StringTable2.GetString(1131678105);
        expirationDateColumn.HeaderText = StringTable2.GetString(1131678131);
        expirationDateColumn.Name = StringTable2.GetString(1131678156);
        expirationDateColumn.ReadOnly = true;
        // 
        // actionColumn
        // 
        actionColumn.DataPropertyName = StringTable2.GetString(1131678206);
        actionColumn.HeaderText = StringTable2.GetString(1131677961);
        actionColumn.Name = StringTable2.GetString(1131677984);
        actionColumn.ReadOnly = true;
        actionColumn.Resizable = System.Windows.Forms.DataGridViewTriState.True;
        actionColumn.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Automatic;
        actionColumn.Width = 90;
        // 
        // rootCAListBindingSource
        // 
        rootCAListBindingSource.DataSource = typeof(dalbeLix.Helpers.nObj_RootCAList);
        // 
        // SettingsForm
        // 
        AutoScaleDimensions = new System.Drawing.SizeF(6f, 13f);
        AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        ClientSize = new System.Drawing.Size(674, 509);
        Controls.Add(settingsTabControl);
        Icon = (System.Drawing.Icon)resources.GetObject(StringTable2.GetString(1131691555));
        MaximizeBox = false;
        MinimizeBox = false;
        Name = StringTable2.GetString(1131678026);
        Resizable = false;
        StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
        Style = MetroFramework.MetroColorStyle.Teal;
        Text = StringTable2.GetString(1131678041);
        Load += new System.EventHandler(SettingsForm_Load);
        proxyGroupBox.ResumeLayout(false);
        proxyGroupBox.PerformLayout();
        proxyTabPage.ResumeLayout(false);
        shellTabPage.ResumeLayout(false);
        shellTabPage.PerformLayout();
        previewPanel.ResumeLayout(false);
        previewPanel.PerformLayout();
        ((System.ComponentModel.ISupportInitialize)previewPictureBox).EndInit();
        appearanceGroupBox.ResumeLayout(false);
        appearanceGroupBox.PerformLayout();
        profileGroupBox.ResumeLayout(false);
        profileGroupBox.PerformLayout();
        profileTabPage.ResumeLayout(false);
        settingsTabControl.ResumeLayout(false);
        certificatesTabPage.ResumeLayout(false);
        ((System.ComponentModel.ISupportInitialize)CA_Trust_List_DataGridView).EndInit();
        ((System.ComponentModel.ISupportInitialize)rootCAListBindingSource).EndInit();
        ResumeLayout(false);
    }
}

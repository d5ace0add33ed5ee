/*
 * Lets the user pick one source file and a destination path, then runs one of three conversions
 * chosen by the source file's upper-cased extension. Choosing a source fills in a default
 * destination beside it, which the save dialog or direct editing can then change. The chosen
 * converter is passed as an Action to a modal frm_Waiting dialog. Each Export method reads
 * selectedFilePath and the destination text box only when it runs, so both must be set before
 * Convert is pressed. Exceptions that reach ConvertButton_Click are logged and shown in a message
 * box rather than rethrown.
 */
using log4net;
using MetroFramework.Controls;
using MetroFramework.Drawing.Html;
using MetroFramework.Forms;
using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Windows.Forms;

public sealed class frm_ConverOfficeToPdf : MetroForm
{
	private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

	private IContainer components;

	private PictureBox pictureBox1;

	private PictureBox pictureBox2;

	private PictureBox pictureBox3;

	private HtmlLabel sourceLabel;

	private HtmlLabel destinationLabel;

	private MetroTextBox sourceTextBox;

	private MetroTextBox destinationTextBox;

	private MetroButton browseSourceButton;

	private MetroButton browseDestinationButton;

	private MetroButton convertButton;

	private MetroButton closeButton;

	/// <summary>
	/// The conversion reads this field rather than the source text box, so only a path chosen
	/// through the open dialog reaches the converter.
	/// </summary>
	public string selectedFilePath = string.Empty;

	public string savedPath = string.Empty;

	public frm_ConverOfficeToPdf()
	{
		this.InitializeComponent();
	}

	private void BrowseSourceButton_Click(object sender, EventArgs e)
	{
		OpenFileDialog openFileDialog = new OpenFileDialog();
		openFileDialog.Multiselect = false;
		openFileDialog.Filter = StringTable2.ml(1131683212);
		openFileDialog.Title = StringTable2.ml(1131690044);
		if (openFileDialog.ShowDialog() != DialogResult.OK)
		{
			return;
		}
		this.selectedFilePath = openFileDialog.FileName;
		this.sourceTextBox.Text = this.selectedFilePath;
		// The default destination keeps the source's directory and base name and adds a suffix
		// from the string table. For example, a source of C:\a\report.ext gives C:\a\report
		// followed by that suffix.
		this.destinationTextBox.Text = Path.Combine(Path.GetDirectoryName(this.sourceTextBox.Text), Path.GetFileNameWithoutExtension(this.sourceTextBox.Text) + StringTable2.ml(1131683256));
	}

	private void BrowseDestinationButton_Click(object sender, EventArgs e)
	{
		try
		{
			SaveFileDialog saveFileDialog = new SaveFileDialog();
			// An empty or malformed source path makes the Path calls throw. Those exceptions are
			// ignored here so the save dialog still opens with its own defaults.
			try
			{
				saveFileDialog.InitialDirectory = Path.GetDirectoryName(this.sourceTextBox.Text);
				saveFileDialog.FileName = Path.GetFileNameWithoutExtension(this.sourceTextBox.Text) + StringTable2.ml(1131683256);
			}
			catch
			{
			}
			saveFileDialog.AddExtension = true;
			saveFileDialog.Filter = StringTable2.ml(1131683269);
			saveFileDialog.Title = StringTable2.ml(1131678415);
			if (saveFileDialog.ShowDialog() != DialogResult.OK)
			{
				return;
			}
			this.destinationTextBox.Text = saveFileDialog.FileName;
		}
		catch (Exception exception)
		{
			frm_ConverOfficeToPdf.log.Error(exception);
			// The exception is logged first, then rethrown as a new Exception whose message is a
			// string-table prefix followed by the original message.
			throw new Exception(StringTable2.ml(1131680623) + exception.Message);
		}
	}

	private void MainForm_Load(object sender, EventArgs e)
	{
	}

	private void CloseButton_Click(object sender, EventArgs e)
	{
		this.Close();
	}

	private void ConvertButton_Click(object sender, EventArgs e)
	{
		try
		{
			// Path.GetExtension returns the extension with its leading dot, or an empty string
			// when there is none. ToUpper makes the three comparisons ignore case.
			string extension = Path.GetExtension(this.selectedFilePath);
			if (!string.IsNullOrEmpty(this.selectedFilePath) && extension.ToUpper() == StringTable2.ml(1131680745))
			{
				// ShowDialog(this) blocks until the waiting form closes, and the using block
				// disposes it afterwards.
				using (dalbeLix.Forms.frm_Waiting progressForm = new dalbeLix.Forms.frm_Waiting(new Action(this.ExportWord)))
				{
					progressForm.ShowDialog(this);
				}
			}
			else if (!string.IsNullOrEmpty(this.selectedFilePath) && extension.ToUpper() == StringTable2.ml(1131680528))
			{
				using (dalbeLix.Forms.frm_Waiting progressForm = new dalbeLix.Forms.frm_Waiting(new Action(this.ExportExcel)))
				{
					progressForm.ShowDialog(this);
				}
			}
			else if (!string.IsNullOrEmpty(this.selectedFilePath) && extension.ToUpper() == StringTable2.ml(1131680574))
			{
				using (dalbeLix.Forms.frm_Waiting progressForm = new dalbeLix.Forms.frm_Waiting(new Action(this.ExportPresentation)))
				{
					progressForm.ShowDialog(this);
				}
			}
			MessageBox.Show(StringTable2.ml(1131683165), StringTable2.ml(1131690937), MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
		}
		catch (Exception exception)
		{
			frm_ConverOfficeToPdf.log.Error(exception);
			MessageBox.Show(StringTable2.ml(1131682956) + exception.Message, StringTable2.ml(1131690937), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
		}
	}

	private void ExportWord()
	{
		// Trim drops spaces the user may have typed around the path before it is passed to the
		// converter.
		string str = this.destinationTextBox.Text.Trim();
		dalbeLix.Helpers.nConvertData.ConvertDocxToPdf(this.selectedFilePath, str);
	}

	private void ExportExcel()
	{
		string str = this.destinationTextBox.Text.Trim();
		dalbeLix.Helpers.nConvertData.ConvertXlsxToPdf(this.selectedFilePath, str);
	}

	private void ExportPresentation()
	{
		string str = this.destinationTextBox.Text.Trim();
		dalbeLix.Helpers.nConvertData.ConvertPtxToPdf(this.selectedFilePath, str);
	}

	protected override void Dispose(bool disposing)
	{
		// Designer components are released only on an explicit dispose, not from a finalizer pass.
		if (disposing && this.components != null)
		{
			this.components.Dispose();
		}
		base.Dispose(disposing);
	}

	/// <summary>
	/// Creates and positions the controls and hooks each button's Click to its handler. The three
	/// picture boxes take no tab stop.
	/// </summary>
	private void InitializeComponent()
	{
		this.pictureBox3 = new PictureBox();
		this.pictureBox2 = new PictureBox();
		this.pictureBox1 = new PictureBox();
		this.sourceLabel = new HtmlLabel();
		this.destinationLabel = new HtmlLabel();
		this.sourceTextBox = new MetroTextBox();
		this.destinationTextBox = new MetroTextBox();
		this.browseSourceButton = new MetroButton();
		this.browseDestinationButton = new MetroButton();
		this.convertButton = new MetroButton();
		this.closeButton = new MetroButton();
		((ISupportInitialize)this.pictureBox3).BeginInit();
		((ISupportInitialize)this.pictureBox2).BeginInit();
		((ISupportInitialize)this.pictureBox1).BeginInit();
		base.SuspendLayout();
		this.pictureBox3.Image = dalbeLix.Properties.Resources.right_arrowx64;
		this.pictureBox3.Location = new Point(96, 63);
		this.pictureBox3.Name = StringTable2.ml(1131683029);
		this.pictureBox3.Size = new System.Drawing.Size(48, 50);
		this.pictureBox3.SizeMode = PictureBoxSizeMode.StretchImage;
		this.pictureBox3.TabIndex = 3;
		this.pictureBox3.TabStop = false;
		this.pictureBox2.Image = dalbeLix.Properties.Resources.pdfx64;
		this.pictureBox2.Location = new Point(172, 63);
		this.pictureBox2.Name = StringTable2.ml(1131683051);
		this.pictureBox2.Size = new System.Drawing.Size(48, 50);
		this.pictureBox2.SizeMode = PictureBoxSizeMode.StretchImage;
		this.pictureBox2.TabIndex = 2;
		this.pictureBox2.TabStop = false;
		this.pictureBox1.Image = dalbeLix.Properties.Resources.officex64;
		this.pictureBox1.Location = new Point(23, 63);
		this.pictureBox1.Name = StringTable2.ml(1131683065);
		this.pictureBox1.Size = new System.Drawing.Size(48, 50);
		this.pictureBox1.SizeMode = PictureBoxSizeMode.StretchImage;
		this.pictureBox1.TabIndex = 0;
		this.pictureBox1.TabStop = false;
		this.sourceLabel.AutoScroll = true;
		this.sourceLabel.AutoScrollMinSize = new System.Drawing.Size(225, 23);
		this.sourceLabel.AutoSize = false;
		this.sourceLabel.BackColor = SystemColors.Window;
		this.sourceLabel.Location = new Point(23, 135);
		this.sourceLabel.Name = StringTable2.ml(1131682831);
		this.sourceLabel.Size = new System.Drawing.Size(457, 23);
		this.sourceLabel.TabIndex = 5;
		this.sourceLabel.Text = StringTable2.ml(1131682846);
		this.destinationLabel.AutoScroll = true;
		this.destinationLabel.AutoScrollMinSize = new System.Drawing.Size(124, 23);
		this.destinationLabel.AutoSize = false;
		this.destinationLabel.BackColor = SystemColors.Window;
		this.destinationLabel.Location = new Point(23, 199);
		this.destinationLabel.Name = StringTable2.ml(1131682937);
		this.destinationLabel.Size = new System.Drawing.Size(178, 23);
		this.destinationLabel.TabIndex = 6;
		this.destinationLabel.Text = StringTable2.ml(1131683720);
		this.sourceTextBox.CustomButton.Image = null;
		this.sourceTextBox.CustomButton.Location = new Point(351, 1);
		this.sourceTextBox.CustomButton.Name = string.Empty;
		this.sourceTextBox.CustomButton.Size = new System.Drawing.Size(21, 21);
		this.sourceTextBox.CustomButton.Style = MetroFramework.MetroColorStyle.Blue;
		this.sourceTextBox.CustomButton.TabIndex = 1;
		this.sourceTextBox.CustomButton.Theme = MetroFramework.MetroThemeStyle.Light;
		this.sourceTextBox.CustomButton.UseSelectable = true;
		this.sourceTextBox.CustomButton.Visible = false;
		this.sourceTextBox.Lines = new string[0];
		this.sourceTextBox.Location = new Point(26, 164);
		this.sourceTextBox.MaxLength = 32767;
		this.sourceTextBox.Name = StringTable2.ml(1131683775);
		this.sourceTextBox.PasswordChar = '\0';
		this.sourceTextBox.ScrollBars = ScrollBars.None;
		this.sourceTextBox.SelectedText = string.Empty;
		this.sourceTextBox.SelectionLength = 0;
		this.sourceTextBox.SelectionStart = 0;
		this.sourceTextBox.ShortcutsEnabled = true;
		this.sourceTextBox.Size = new System.Drawing.Size(373, 23);
		this.sourceTextBox.TabIndex = 7;
		this.sourceTextBox.UseSelectable = true;
		this.sourceTextBox.WaterMarkColor = Color.FromArgb(109, 109, 109);
		this.sourceTextBox.WaterMarkFont = new System.Drawing.Font(StringTable2.ml(1131679372), 12f, System.Drawing.FontStyle.Italic, System.Drawing.GraphicsUnit.Pixel);
		this.destinationTextBox.CustomButton.Image = null;
		this.destinationTextBox.CustomButton.Location = new Point(351, 1);
		this.destinationTextBox.CustomButton.Name = string.Empty;
		this.destinationTextBox.CustomButton.Size = new System.Drawing.Size(21, 21);
		this.destinationTextBox.CustomButton.Style = MetroFramework.MetroColorStyle.Blue;
		this.destinationTextBox.CustomButton.TabIndex = 1;
		this.destinationTextBox.CustomButton.Theme = MetroFramework.MetroThemeStyle.Light;
		this.destinationTextBox.CustomButton.UseSelectable = true;
		this.destinationTextBox.CustomButton.Visible = false;
		this.destinationTextBox.Lines = new string[0];
		this.destinationTextBox.Location = new Point(26, 228);
		this.destinationTextBox.MaxLength = 32767;
		this.destinationTextBox.Name = StringTable2.ml(1131683784);
		this.destinationTextBox.PasswordChar = '\0';
		this.destinationTextBox.ScrollBars = ScrollBars.None;
		this.destinationTextBox.SelectedText = string.Empty;
		this.destinationTextBox.SelectionLength = 0;
		this.destinationTextBox.SelectionStart = 0;
		this.destinationTextBox.ShortcutsEnabled = true;
		this.destinationTextBox.Size = new System.Drawing.Size(373, 23);
		this.destinationTextBox.TabIndex = 8;
		this.destinationTextBox.UseSelectable = true;
		this.destinationTextBox.WaterMarkColor = Color.FromArgb(109, 109, 109);
		this.destinationTextBox.WaterMarkFont = new System.Drawing.Font(StringTable2.ml(1131679372), 12f, System.Drawing.FontStyle.Italic, System.Drawing.GraphicsUnit.Pixel);
		this.browseSourceButton.Location = new Point(405, 164);
		this.browseSourceButton.Name = StringTable2.ml(1131683800);
		this.browseSourceButton.Size = new System.Drawing.Size(75, 23);
		this.browseSourceButton.TabIndex = 9;
		this.browseSourceButton.Text = StringTable2.ml(1131680201);
		this.browseSourceButton.UseSelectable = true;
		this.browseSourceButton.Click += new EventHandler(this.BrowseSourceButton_Click);
		this.browseDestinationButton.Location = new Point(405, 228);
		this.browseDestinationButton.Name = StringTable2.ml(1131683823);
		this.browseDestinationButton.Size = new System.Drawing.Size(75, 23);
		this.browseDestinationButton.TabIndex = 10;
		this.browseDestinationButton.Text = StringTable2.ml(1131680201);
		this.browseDestinationButton.UseSelectable = true;
		this.browseDestinationButton.Click += new EventHandler(this.BrowseDestinationButton_Click);
		this.convertButton.Location = new Point(319, 270);
		this.convertButton.Name = StringTable2.ml(1131683587);
		this.convertButton.Size = new System.Drawing.Size(75, 23);
		this.convertButton.TabIndex = 11;
		this.convertButton.Text = StringTable2.ml(1131683602);
		this.convertButton.UseSelectable = true;
		this.convertButton.Click += new EventHandler(this.ConvertButton_Click);
		this.closeButton.Location = new Point(405, 270);
		this.closeButton.Name = StringTable2.ml(1131683631);
		this.closeButton.Size = new System.Drawing.Size(75, 23);
		this.closeButton.TabIndex = 12;
		this.closeButton.Text = StringTable2.ml(1131683647);
		this.closeButton.UseSelectable = true;
		this.closeButton.Click += new EventHandler(this.CloseButton_Click);
		base.AutoScaleDimensions = new SizeF(6f, 13f);
		base.AutoScaleMode = AutoScaleMode.Font;
		base.ClientSize = new System.Drawing.Size(501, 312);
		base.Controls.Add(this.closeButton);
		base.Controls.Add(this.convertButton);
		base.Controls.Add(this.browseDestinationButton);
		base.Controls.Add(this.browseSourceButton);
		base.Controls.Add(this.destinationTextBox);
		base.Controls.Add(this.sourceTextBox);
		base.Controls.Add(this.destinationLabel);
		base.Controls.Add(this.sourceLabel);
		base.Controls.Add(this.pictureBox3);
		base.Controls.Add(this.pictureBox2);
		base.Controls.Add(this.pictureBox1);
		base.MaximizeBox = false;
		base.Name = StringTable2.ml(1131683658);
		base.Resizable = false;
		base.StartPosition = FormStartPosition.CenterParent;
		this.Text = StringTable2.ml(1131683686);
		this.Load += new EventHandler(this.MainForm_Load);
		((ISupportInitialize)this.pictureBox3).EndInit();
		((ISupportInitialize)this.pictureBox2).EndInit();
		((ISupportInitialize)this.pictureBox1).EndInit();
		base.ResumeLayout(false);
	}
}

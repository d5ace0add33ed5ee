using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

/// <summary>
/// Fixed-size dialog centred on its parent that shows a logo, a label and a read-only description;
/// its close button is the only control that acts.
/// </summary>
public sealed class frm_About : Form
{
	private IContainer components;

	private Button closeButton;

	private RichTextBox descriptionTextBox;

	private Label infoLabel;

	private PictureBox logoPictureBox;

	public frm_About()
	{
		InitializeComponent();
	}

	private void CloseButton_Click(object sender, EventArgs e)
	{
		base.Close();
	}

	protected override void Dispose(bool disposing)
	{
		// Owned components are released only on an explicit Dispose call, when disposing is true,
		// and not during finalization.
		if (disposing && this.components != null)
		{
			this.components.Dispose();
		}
		base.Dispose(disposing);
	}

	/// <summary>
	/// Properties are set between SuspendLayout and ResumeLayout so the layout is computed once, at
	/// the end.
	/// </summary>
	private void InitializeComponent()
	{
		ComponentResourceManager componentResourceManager = new ComponentResourceManager(typeof(frm_About));
		this.descriptionTextBox = new RichTextBox();
		this.infoLabel = new Label();
		this.closeButton = new Button();
		this.logoPictureBox = new PictureBox();
		((ISupportInitialize)this.logoPictureBox).BeginInit();
		base.SuspendLayout();
		this.descriptionTextBox.BackColor = Color.White;
		this.descriptionTextBox.Location = new Point(186, 131);
		this.descriptionTextBox.Name = StringTable2.GetString(1131691232);
		this.descriptionTextBox.ReadOnly = true;
		this.descriptionTextBox.Size = new System.Drawing.Size(291, 110);
		this.descriptionTextBox.TabIndex = 6;
		this.descriptionTextBox.Text = StringTable2.GetString(1131691253);
		this.infoLabel.AutoSize = true;
		this.infoLabel.Font = new Font(StringTable2.GetString(1131691998), 8.25f, FontStyle.Regular, GraphicsUnit.Point, 0);
		this.infoLabel.Location = new Point(186, 25);
		this.infoLabel.Name = StringTable2.GetString(1131692027);
		this.infoLabel.Size = new System.Drawing.Size(192, 91);
		this.infoLabel.TabIndex = 5;
		this.infoLabel.Text = StringTable2.GetString(1131691782);
		this.closeButton.FlatAppearance.BorderColor = System.Drawing.Color.IndianRed;
		this.closeButton.FlatStyle = FlatStyle.Flat;
		this.closeButton.Image = dalbeLix.Properties.Resources.cancelx16;
		this.closeButton.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
		this.closeButton.Location = new Point(402, 247);
		this.closeButton.Name = StringTable2.GetString(1131691755);
		this.closeButton.Size = new System.Drawing.Size(75, 23);
		this.closeButton.TabIndex = 7;
		this.closeButton.Text = StringTable2.GetString(1131691775);
		this.closeButton.UseVisualStyleBackColor = true;
		this.closeButton.Click += new EventHandler(this.CloseButton_Click);
		this.logoPictureBox.Image = dalbeLix.Properties.Resources.logo;
		this.logoPictureBox.Location = new Point(10, 22);
		this.logoPictureBox.Name = StringTable2.GetString(1131691538);
		this.logoPictureBox.Size = new System.Drawing.Size(170, 219);
		this.logoPictureBox.SizeMode = PictureBoxSizeMode.Zoom;
		this.logoPictureBox.TabIndex = 4;
		this.logoPictureBox.TabStop = false;
		base.AutoScaleDimensions = new System.Drawing.SizeF(6f, 13f);
		base.AutoScaleMode = AutoScaleMode.Font;
		this.BackColor = Color.White;
		base.ClientSize = new System.Drawing.Size(487, 279);
		base.Controls.Add(this.closeButton);
		base.Controls.Add(this.descriptionTextBox);
		base.Controls.Add(this.infoLabel);
		base.Controls.Add(this.logoPictureBox);
		base.FormBorderStyle = FormBorderStyle.FixedSingle;
		base.Icon = (Icon)componentResourceManager.GetObject(StringTable2.GetString(1131691555));
		base.MaximizeBox = false;
		base.MinimizeBox = false;
		base.Name = StringTable2.GetString(1131691570);
		base.StartPosition = FormStartPosition.CenterParent;
		this.Text = StringTable2.GetString(1131691586);
		((ISupportInitialize)this.logoPictureBox).EndInit();
		base.ResumeLayout(false);
		base.PerformLayout();
	}
}

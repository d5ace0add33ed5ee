using System;
using System.Collections.Generic;
using System.Windows.Forms;
using MetroFramework.Forms;
using System.Security.Cryptography.X509Certificates;
using System.Drawing;
using System.Reflection;
using System.ComponentModel;

/// <summary>
/// The combo lists certificates in the same order as this.certificates, so SelectedIndex indexes that
/// collection directly everywhere below.
/// </summary>
public sealed class frm_ConfigSignFile : MetroForm
{
	#region "Class Variable"

	private List<X509Certificate2> stor = new List<X509Certificate2>();

	BackgroundWorker bwCertVerify;

	/// <summary>
	/// Seeds the save dialog's folder, name and filter. On OK it is replaced by the trimmed path
	/// from the text box.
	/// </summary>
	public String savePath = string.Empty;


	public int Retries;


	/// <summary>
	/// Set by the caller. Choosing a save path enables OK only when this equals 1.
	/// </summary>
	public int Stage;

	public X509Certificate2 selectedSigningCert;

	/// <summary>
	/// Written on the UI thread before the worker starts, then read by DoWork on the worker thread.
	/// </summary>
	public X509Certificate2 certificateToVerify;

	/// <summary>
	/// Whether the check of the selected certificate passed (valid, or valid offline).
	/// </summary>
	private bool certValid;


	private X509Certificate2Collection certificates = new X509Certificate2Collection();
	private readonly static log4net.ILog log = log4net.LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

	private System.ComponentModel.IContainer components;
	private Button btnCertCancel;
	private Button btnCertOk;
	private GroupBox groupBox3;
	private Label label3;
	private Button btnOpenBorwse;
	private TextBox txtFilePath;
	private GroupBox groupBoxCert;
	private Label label1;
	private Label lab;
	private LinkLabel lnkCertProerties;
	private GroupBox groupBox1;
	private Label lblSubNameCaption;
	private Label lblCertStatus;
	private ComboBox lstCertificate;
	private PictureBox pictureBox1;
	private PictureBox picVerifingStatus;

	#endregion

	#region "Constructor"
	/// <summary>
	/// Cerificate Selection Related
	/// </summary>
	public frm_ConfigSignFile()
	{
		InitializeComponent();
		bwCertVerify = new BackgroundWorker();
		bwCertVerify.WorkerReportsProgress = true;
		bwCertVerify.WorkerSupportsCancellation = true;
		bwCertVerify.DoWork += BwCertVerify_DoWork;
		bwCertVerify.ProgressChanged += BwCertVerify_ProgressChanged;
		bwCertVerify.RunWorkerCompleted += BwCertVerify_RunWorkerCompleted;
	}

	#endregion

	#region "Methods"
	/// <summary>
	/// This method is used to list digital certificates from the current user store.
	/// </summary>
	/// <param name="valid">Boolean value of expired cert.</param>
	/// <returns>returns the current user store certificates.</returns>
	X509Certificate2Collection x509Cert(bool valid)
	{
		X509Store store = new X509Store(StoreName.My, StoreLocation.CurrentUser);
		try
		{
			// OpenExistingOnly makes Open fail rather than create the store. The failure is logged
			// and null is returned, and Close runs on every path.
			store.Open(OpenFlags.OpenExistingOnly);
			return store.Certificates.Find(X509FindType.FindByIssuerName, string.Empty, false);
		}
		catch (Exception ex)
		{
                    log.Error("Cert Read - "+ex);
                    return null;
		}
		finally
		{
			store.Close();
		}
	}

	/// <summary>
	/// This method is used to list digital certificates as per valid or invalid condition.
	/// </summary>
	/// <param name="valid">Boolean value of expired cert.</param>
	private void LoadCerts(bool valid)
	{
		// Clearing the items sets SelectedIndex to -1 and raises SelectedIndexChanged, which the
		// handler ignores.
		this.lstCertificate.Items.Clear();
		this.certificates = x509Cert(valid) ?? new X509Certificate2Collection();
		// Items are added in collection order so combo indexes stay aligned with certificates.
		foreach (X509Certificate2 cert in this.certificates)
		{
                    this.lstCertificate.Items.Add(cert.GetNameInfo(X509NameType.SimpleName, false));
		}
                // Details and status stay hidden until a certificate is picked.
                this.lblSubNameCaption.Visible = false;
                this.lblCertStatus.Visible = false;
	}

	/// <summary>
	/// This event is used display the certificate details 
	/// </summary>
	/// <param name="sender">object </param>
	/// <param name="e">EventArgs</param>
	private void LstCertificate_SelectedIndexChanged(object sender, EventArgs e)
	{
            if (this.lstCertificate.SelectedIndex < 0)
            {
                return;
            }
            try
            {
                // Drop the previous result so it is not shown against the new certificate.
                this.lblCertStatus.Text = string.Empty;
                this.btnCertOk.Enabled = false;
                this.certValid = false;

                X509Certificate2 obj = this.certificates[this.lstCertificate.SelectedIndex];

                    this.lblSubNameCaption.Text = "Subject : " + this.certificates[this.lstCertificate.SelectedIndex].GetNameInfo(X509NameType.SimpleName, false) + Environment.NewLine
                                                  + Environment.NewLine + "Issuer :  " + this.certificates[this.lstCertificate.SelectedIndex].GetNameInfo(X509NameType.SimpleName, true)
                                                  + Environment.NewLine + Environment.NewLine + "Validaity :  " + this.certificates[this.lstCertificate.SelectedIndex].NotBefore.ToShortDateString() + " - " + this.certificates[this.lstCertificate.SelectedIndex].NotAfter.ToShortDateString();
                    this.lblSubNameCaption.Visible = true;
                    // Red is the default. Only the success handler switches to green, so warnings
                    // and errors stay red.
                    this.lblCertStatus.ForeColor = Color.Red;

                    this.certificateToVerify = this.certificates[this.lstCertificate.SelectedIndex];

                    // While a check runs, only cancellation is requested here, and the completion
                    // handler starts the check of this selection. ValidateCert does not poll for
                    // cancellation, so the running check still completes.
                    if (this.bwCertVerify.IsBusy)
                    {
                        this.bwCertVerify.CancelAsync();
                    }
                    else
                    {
                        // The spinner is hidden again by ProgressChanged, not here.
                        this.picVerifingStatus.Visible = true;
                        this.bwCertVerify.RunWorkerAsync();
                    }
            }
            catch (Exception ex)
            {
                log.Error(ex);
                MessageBox.Show("Error occurred while displaying certificate  details", "Certificate Selection", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

	/// <summary>
	/// This event is used to cancel the certificate selection form.
	/// </summary>
	/// <param name="sender">object</param>
	/// <param name="e">EventArgs</param>
	private void BtnCertCancel_Click(object sender, EventArgs e)
	{
            Close();
	}

	/// <summary>
	/// This event is used to display the digital certificate properties.
	/// </summary>
	/// <param name="sender">object</param>
	/// <param name="e">EventArgs</param>
	private void LnkCertProerties_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
	{
            try
            {
                    if (this.lstCertificate.SelectedIndex >= 0)
                    {
                        // Shows a new certificate object built from the selected one.
                        X509Certificate2UI.DisplayCertificate(new X509Certificate2(this.certificates[this.lstCertificate.SelectedIndex]));
                    }
                    else
                    {
                        MessageBox.Show("Select digital Certificate from the list", "Certificate Selection", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    }

            }
            catch (Exception ex)
            {
                log.Error(ex);
                MessageBox.Show("Error occurred while displaying the digital certificate properties", "Certificate Selection", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
	}
	/// <summary>
	/// This method is used re-initialize digital certificate show form.
	/// </summary>
	/// <param name="sender">object</param>
	/// <param name="e">EventArgs</param>
	private void PicReloadCerts_Click(object sender, EventArgs e)
	{
            LoadCerts(false);
	}

	/// <summary>
	/// This event is used to browser the file in the file explorer.
	/// </summary>
	/// <param name="sender">object</param>
	/// <param name="e">EventArgs</param>
	private void BtnOpenBorwse_Click(object sender, EventArgs e)
	{
            try
            {
                this.BrowseFile();

                // OK is enabled here only for a non-blank path in stage 1 and a certificate whose
                // check passed. Otherwise it keeps the state left by the status check.
                if ((!string.IsNullOrWhiteSpace(this.txtFilePath.Text.Trim())) && this.Stage == 1 && this.certValid)
                {
                    this.btnCertOk.Enabled = true;
                }
            }
            catch (Exception ex)
            {
                log.Error(ex);
                MessageBox.Show("Error Occurred while show saving window", "Certificate Selection", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
	}

	/// <summary>
	/// This method is used to ok the functionality digital certificate show form.
	/// </summary>
	/// <param name="sender">object</param>
	/// <param name="e">EventArgs</param>
	private void BtnCertOk_Click(object sender, EventArgs e)
	{
            if (this.lstCertificate.SelectedIndex < 0)
            {
                return;
            }
            // The designer already gives this button DialogResult.OK, so a modal caller sees OK
            // once the form closes.
            this.savePath = this.txtFilePath.Text.Trim();
            this.selectedSigningCert = this.certificates[this.lstCertificate.SelectedIndex];
            this.btnCertOk.DialogResult = System.Windows.Forms.DialogResult.OK;
            Close();
	}
	/// <summary>
	/// This method is used to re open file through the  file explorer.
	/// </summary>
	private void BrowseFile()
	{
            try
            {              
                SaveFileDialog saveFileDialog = new SaveFileDialog();
                try
                {
                    // GetDirectoryName throws on malformed paths, and the catch leaves the dialog
                    // on its defaults.
                    saveFileDialog.InitialDirectory = System.IO.Path.GetDirectoryName(this.savePath);
                    saveFileDialog.FileName = System.IO.Path.GetFileNameWithoutExtension(this.savePath);
                }
                catch { }

                string fileExtension = System.IO.Path.GetExtension(this.savePath);
                saveFileDialog.AddExtension = true;
                // The extension match ignores case, so .pdf and .PDF both match. Any other
                // extension leaves the filter unset and all files are listed.
                if (fileExtension.ToUpper() == ".PDF")
                {
                    // Only the pattern after '|' filters; the text before it is just the label
                    // shown.
                    saveFileDialog.Filter = "PDF Files (*.pdf*)|*.pdf";
                }
                else if (fileExtension.ToUpper() == ".DOCX")
                {
                    saveFileDialog.Filter = "Word Files (*.docx*)|*.docx";
                }
                else if (fileExtension.ToUpper() == ".XLSX")
                {
                    saveFileDialog.Filter = "Excel Files (*.xlsx*)|*.xlsx";
                }
                else if (fileExtension.ToUpper() == ".PPTX")
                {
                    saveFileDialog.Filter = "power Files (*.pptx*)|*.pptx";
                }
                else if (fileExtension.ToUpper() == ".XML")
                {
                    saveFileDialog.Filter = "XML Files (*.xml*)|*.xml";
                }

                saveFileDialog.Title = "Detach Digital Siganture";

                // Cancelling keeps the current text box value.
                if (saveFileDialog.ShowDialog() != System.Windows.Forms.DialogResult.OK)
                {
                    return;
                }
                else{
                    this.txtFilePath.Text = saveFileDialog.FileName;
                }               
            }
            catch (Exception ex)
            {               
                // Only the message survives. BtnOpenBorwse_Click catches this and shows an error
                // box.
                throw new Exception("Error Occurred while select new PDF Document - " + ex.Message);
            }
	}

	/// <summary>
	/// This method is used to validate the digital certificate
	/// </summary>
	/// <param name="X509Cert">X509Certificate2 type argument</param>
        private void ValidateCert(X509Certificate2 X509Cert)
	{
            try
            {
                // This runs on the worker thread, so each UI update below goes through Invoke,
                // which blocks until the UI thread has applied it. The status is therefore set
                // before ReportProgress. A status not listed here leaves both the label and the OK
                // button untouched.
                NEACSignLib.Certificates.CertificateStatus retStatus = NEACSignLib.Certificates.DigitalCertificate.VerifyDigitalCertificate(X509Cert, NEACSignLib.Certificates.VerificationType.CHECK_FOR_ALL);
                if (retStatus == NEACSignLib.Certificates.CertificateStatus.STATUS_SUCCESS)
                {
                    this.lblCertStatus.Invoke(new Action(lblCertStatus_Success));
                }
                else if (retStatus == NEACSignLib.Certificates.CertificateStatus.STATUS_CERT_EXPIRED)
                {
                    this.lblCertStatus.Invoke(new Action(lblCertStatus_CertExpired));
                }
                else if (retStatus == NEACSignLib.Certificates.CertificateStatus.STATUS_OTHER_ERROR)
                {
                    // STATUS_OTHER_ERROR is shown with the revocation text and disables OK.
                    this.lblCertStatus.Invoke(new Action(lblCertStatus_OtherError));
                }
                            else if (retStatus == NEACSignLib.Certificates.CertificateStatus.STATUS_EMPTY)
                {
                    // Leaves the OK button as it was.
                    this.lblCertStatus.Invoke(new Action(lblCertStatus_Initialize));
                }
                else if (retStatus == NEACSignLib.Certificates.CertificateStatus.STATUS_UNABLE_TO_CONNECT_NETWORK)
                {
                    this.lblCertStatus.Invoke(new Action(lblCertStatus_Network));
                }
                else if (retStatus == NEACSignLib.Certificates.CertificateStatus.STATUS_WARNING_CHECK_OFFLINE)
                {
                    // An offline check still enables OK, unlike the network, expiry and
                    // other-error cases.
                    this.lblCertStatus.Invoke(new Action(lblCertStatus_Warning));
                }
            }
            catch
            {
                // Exceptions reach the worker, and DoWork then skips ReportProgress, so the
                // spinner is not hidden.
                throw;
            }
	}

	/// <summary>
	/// This method is used to validate the digital certificate as background process
	/// </summary>
	/// <param name="sender">object type argument.</param>
	/// <param name="e">DoWorkEventArgs type argument</param>
	private void BwCertVerify_DoWork(object sender, DoWorkEventArgs e)
	{
            X509Certificate2 cert = this.certificateToVerify;
            this.ValidateCert(cert);
            this.bwCertVerify.ReportProgress(100);
            e.Result = cert;
	}

	/// <summary>
	/// This event is used back ground process in progress.
	/// </summary>
	/// <param name="sender">object type argument.</param>
	/// <param name="e">ProgressChangedEventArgs type argument</param>
	private void BwCertVerify_ProgressChanged(object sender, ProgressChangedEventArgs e)
	{
            // A pending cancel means the selection changed mid-check, so the spinner stays
            // visible.
            if (!this.bwCertVerify.CancellationPending)
            {
                this.picVerifingStatus.Visible = false;
            }
	}

	/// <summary>
	/// This event is used back process completed for verify certificate into background.
	/// </summary>
	/// <param name="sender">object type argument.</param>
	/// <param name="e">RunWorkerCompletedEventArgs type argument</param>
	private void BwCertVerify_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
	{
            // Runs on the UI thread after success, failure or cancel, so the status label is shown
            // in every case.
            this.lblCertStatus.Visible = true;
            // The selection changed while the check ran, so verify the current certificate.
            if (e.Error == null && !ReferenceEquals(e.Result, this.certificateToVerify))
            {
                this.lblCertStatus.Text = string.Empty;
                this.btnCertOk.Enabled = false;
                this.certValid = false;
                this.picVerifingStatus.Visible = true;
                this.bwCertVerify.RunWorkerAsync();
            }
	}

	#endregion

	/// <summary>
	/// This method is used to clear all active resources.
	/// </summary>
	/// <param name="disposing">Boolean value</param>
	protected override void Dispose(bool disposing)
	{
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
	}

	/// <summary>
	/// This Method is used to declare the design component for digital certificate select form.
	/// </summary>
	private void InitializeComponent()
	{
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frm_ConfigSignFile));
	    this.btnCertCancel = new Button();
	    this.btnCertOk = new Button();
	    this.groupBox3 = new GroupBox();
	    this.label3 = new Label();
	    this.btnOpenBorwse = new Button();
	    this.txtFilePath = new TextBox();
	    this.groupBoxCert = new GroupBox();
            this.pictureBox1 = new PictureBox();
	    this.label1 = new Label();
	    this.lab = new Label();
	    this.lnkCertProerties = new LinkLabel();
	    this.groupBox1 = new GroupBox();
	    this.lblSubNameCaption = new Label();
	    this.lblCertStatus = new Label();
	    this.lstCertificate = new ComboBox();
            this.picVerifingStatus = new PictureBox();
	    this.groupBox3.SuspendLayout();
	    this.groupBoxCert.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
	    this.groupBox1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.picVerifingStatus)).BeginInit();
	    this.SuspendLayout();
	    //
	    //btnCertOk
	    //
            this.btnCertOk.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnCertOk.FlatAppearance.BorderColor = System.Drawing.Color.LimeGreen;
            this.btnCertOk.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnCertOk.Image = dalbeLix.Properties.Resources.checkx16;
	    this.btnCertOk.Location = new System.Drawing.Point(336, 378);
	    this.btnCertOk.Name = "btnCertOk";
	    this.btnCertOk.Size = new System.Drawing.Size(103, 25);
	    this.btnCertOk.TabIndex = 16;
	    this.btnCertOk.Text = "Z&pečetit";
            this.btnCertOk.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
	    this.btnCertOk.UseVisualStyleBackColor = true;
            this.btnCertOk.Click += new System.EventHandler(this.BtnCertOk_Click);
	    //
	    //btnCertCancel
	    //
	    this.btnCertCancel.FlatAppearance.BorderColor = System.Drawing.Color.DarkRed;
	    this.btnCertCancel.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
	    this.btnCertCancel.Image = dalbeLix.Properties.Resources.cancelx16;
	    this.btnCertCancel.Location = new System.Drawing.Point(445, 378);
	    this.btnCertCancel.Name = "btnCertCancel";
	    this.btnCertCancel.Size = new System.Drawing.Size(105, 25);
	    this.btnCertCancel.TabIndex = 17;
	    this.btnCertCancel.Text = "&Zrušit";
	    this.btnCertCancel.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
	    this.btnCertCancel.UseVisualStyleBackColor = true;
	    this.btnCertCancel.Click += new System.EventHandler(this.BtnCertCancel_Click);
	    //
	    //groupBox3
	    //
	    this.groupBox3.Controls.Add(this.label3);
	    this.groupBox3.Controls.Add(this.btnOpenBorwse);
	    this.groupBox3.Controls.Add(this.txtFilePath);
	    this.groupBox3.Location = new System.Drawing.Point(23, 291);
	    this.groupBox3.Name = "groupBox3";
	    this.groupBox3.Size = new System.Drawing.Size(527, 75);
	    this.groupBox3.TabIndex = 15;
	    this.groupBox3.TabStop = false;
	    this.groupBox3.Text = "Soubor<mark tag=\"5\">:</mark>";
	    //
	    //label3
	    //
	    this.label3.AutoSize = true;
	    this.label3.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75f, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 0);
	    this.label3.ForeColor = System.Drawing.Color.Red;
	    this.label3.Location = new System.Drawing.Point(99, 0);
	    this.label3.Name = "label3";
	    this.label3.Size = new System.Drawing.Size(14, 16);
	    this.label3.TabIndex = 5;
	    this.label3.Text = "*";
	    //
	    //btnOpenBorwse
	    //
	    this.btnOpenBorwse.Location = new System.Drawing.Point(446, 31);
	    this.btnOpenBorwse.Name = "btnOpenBorwse";
	    this.btnOpenBorwse.Size = new System.Drawing.Size(50, 21);
	    this.btnOpenBorwse.TabIndex = 1;
	    this.btnOpenBorwse.Text = "&Proc...";
	    this.btnOpenBorwse.UseVisualStyleBackColor = true;
            this.btnOpenBorwse.Click += new System.EventHandler(this.BtnOpenBorwse_Click);
	    //
	    //txtFilePath
	    //
	    this.txtFilePath.Location = new System.Drawing.Point(27, 32);
	    this.txtFilePath.Name = "txtFilePath";
	    this.txtFilePath.Size = new System.Drawing.Size(410, 20);
	    this.txtFilePath.TabIndex = 0;
	    //
	    //groupBoxCert
	    //
            this.groupBoxCert.Controls.Add(this.pictureBox1);
	    this.groupBoxCert.Controls.Add(this.label1);
	    this.groupBoxCert.Controls.Add(this.lab);
	    this.groupBoxCert.Controls.Add(this.lnkCertProerties);
	    this.groupBoxCert.Controls.Add(this.groupBox1);
	    this.groupBoxCert.Controls.Add(this.lstCertificate);
	    this.groupBoxCert.Location = new System.Drawing.Point(23, 63);
	    this.groupBoxCert.Name = "groupBoxCert";
	    this.groupBoxCert.Size = new System.Drawing.Size(527, 215);
	    this.groupBoxCert.TabIndex = 14;
	    this.groupBoxCert.TabStop = false;
	    this.groupBoxCert.Text = "Kvalifikovaný systémový certifikát<mark tag=\"6\">:</mark>";
            //
            //pictureBox1
            //
            this.pictureBox1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.pictureBox1.Cursor = System.Windows.Forms.Cursors.Hand;
            this.pictureBox1.Image = dalbeLix.Properties.Resources.refreshx32;
            this.pictureBox1.Location = new System.Drawing.Point(406, 33);
            this.pictureBox1.Name = "picReloadCerts";
            this.pictureBox1.Size = new System.Drawing.Size(34, 22);
            this.pictureBox1.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this.pictureBox1.TabIndex = 18;
            this.pictureBox1.TabStop = false;
            this.pictureBox1.Click += new System.EventHandler(this.PicReloadCerts_Click);
	    //
	    //label1
	    //
	    this.label1.AutoSize = true;
	    this.label1.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75f, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 0);
	    this.label1.ForeColor = System.Drawing.Color.Red;
	    this.label1.Location = new System.Drawing.Point(99, 0);
	    this.label1.Name = "label1";
	    this.label1.Size = new System.Drawing.Size(14, 16);
	    this.label1.TabIndex = 5;
	    this.label1.Text = "*";
	    //
	    //lab
	    //
	    this.lab.AutoSize = true;
	    this.lab.Location = new System.Drawing.Point(13, 36);
	    this.lab.Name = "lab";
	    this.lab.Size = new System.Drawing.Size(100, 13);
	    this.lab.TabIndex = 6;
	    this.lab.Text = "Vyber certifiktát<mark tag=\"7\">:</mark>";
	    //
	    //lnkCertProerties
	    //
	    this.lnkCertProerties.AutoSize = true;
	    this.lnkCertProerties.Location = new System.Drawing.Point(443, 36);
	    this.lnkCertProerties.Name = "lnkCertProerties";
	    this.lnkCertProerties.Size = new System.Drawing.Size(79, 13);
	    this.lnkCertProerties.TabIndex = 5;
	    this.lnkCertProerties.TabStop = true;
	    this.lnkCertProerties.Text = "Vlastnosti...";
	    this.lnkCertProerties.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.LnkCertProerties_LinkClicked);
	    //
	    //groupBox1
	    //
	    this.groupBox1.Controls.Add(this.lblSubNameCaption);
	    this.groupBox1.Controls.Add(this.lblCertStatus);
	    this.groupBox1.Location = new System.Drawing.Point(27, 66);
	    this.groupBox1.Name = "groupBox1";
	    this.groupBox1.Size = new System.Drawing.Size(477, 134);
	    this.groupBox1.TabIndex = 4;
	    this.groupBox1.TabStop = false;
	    this.groupBox1.Text = "Status<mark tag=\"8\">:</mark>";
	    //
	    //lblSubNameCaption
	    //
	    this.lblSubNameCaption.AutoSize = true;
	    this.lblSubNameCaption.Location = new System.Drawing.Point(6, 25);
	    this.lblSubNameCaption.Name = "lblSubNameCaption";
	    this.lblSubNameCaption.Size = new System.Drawing.Size(103, 13);
	    this.lblSubNameCaption.TabIndex = 4;
	    this.lblSubNameCaption.Text = "01234123412412341";
	    //
	    //lblCertStatus
	    //
	    this.lblCertStatus.ForeColor = System.Drawing.Color.Green;
	    this.lblCertStatus.Location = new System.Drawing.Point(7, 100);
	    this.lblCertStatus.Name = "lblCertStatus";
	    this.lblCertStatus.Size = new System.Drawing.Size(456, 31);
	    this.lblCertStatus.TabIndex = 3;
	    this.lblCertStatus.Text = "OK";
	    //
	    //lstCertificate
	    //
	    this.lstCertificate.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
	    this.lstCertificate.FormattingEnabled = true;
	    this.lstCertificate.Location = new System.Drawing.Point(117, 33);
	    this.lstCertificate.Name = "lstCertificate";
	    this.lstCertificate.Size = new System.Drawing.Size(286, 21);
	    this.lstCertificate.TabIndex = 1;
            this.lstCertificate.SelectedIndexChanged += new System.EventHandler(this.LstCertificate_SelectedIndexChanged);
	    //
	    //picVerifingStatus
	    //
            this.picVerifingStatus.Image = dalbeLix.Properties.Resources.loading;
            this.picVerifingStatus.Location = new System.Drawing.Point(23, 372);
            this.picVerifingStatus.Name = "picVerifingStatus";
            this.picVerifingStatus.Size = new System.Drawing.Size(39, 39);
            this.picVerifingStatus.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.picVerifingStatus.TabIndex = 18;
            this.picVerifingStatus.TabStop = false;
	    //
	    //Certificate
	    //
	    this.AutoScaleDimensions = new System.Drawing.SizeF(6f, 13f);
	    this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
	    this.ClientSize = new System.Drawing.Size(571, 417);
            this.Controls.Add(this.picVerifingStatus);
	    this.Controls.Add(this.btnCertCancel);
	    this.Controls.Add(this.btnCertOk);
	    this.Controls.Add(this.groupBox3);
	    this.Controls.Add(this.groupBoxCert);
	    this.Icon = ((System.Drawing.Icon)(resources.GetObject("$Icon")));
	    this.Name = "Certificate";
	    this.Resizable = false;
	    this.Text = "Výběr kvalifikovaného systémového certifikátu";
            this.Load += new System.EventHandler(this.Certificate_Load);
	    this.groupBox3.ResumeLayout(false);
	    this.groupBox3.PerformLayout();
	    this.groupBoxCert.ResumeLayout(false);
	    this.groupBoxCert.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
	    this.groupBox1.ResumeLayout(false);
	    this.groupBox1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.picVerifingStatus)).EndInit();
	    this.ResumeLayout(false);
	}

	/// <summary>
	/// This method is set status of certificate
	/// </summary>
	private void lblCertStatus_Success()
	{
            this.lblCertStatus.Text = "Platný";
            this.lblCertStatus.ForeColor = Color.Green;
            this.btnCertOk.Enabled = true;
            this.certValid = true;
	}

	/// <summary>
	/// This method is set status of certificate
	/// </summary>
	private void lblCertStatus_Warning()
	{
            this.lblCertStatus.Text = "Nelze ověřit, nedostupný revokační list.";
            this.btnCertOk.Enabled = true;
            this.certValid = true;
	}

	/// <summary>
	/// This method is set status of certificate
	/// </summary>
	private void lblCertStatus_Network()
	{
            this.lblCertStatus.Text = "Nedostupný revokační list.";
            this.btnCertOk.Enabled = false;
	}

	/// <summary>
	/// This method is set status of certificate
	/// </summary>
	private void lblCertStatus_Initialize()
	{
            this.lblCertStatus.Text = @"Vyberte prosím certifikát.";
	}

	/// <summary>
	/// This method is set status of certificate
	/// </summary>
	private void lblCertStatus_OtherError()
	{
            this.lblCertStatus.Text = "Certifikát je revokován.";
            this.btnCertOk.Enabled = false;
	}

	/// <summary>
	/// This method is set status of certificate
	/// </summary>
	private void lblCertStatus_CertExpired()
	{
            this.lblCertStatus.Text = "Neplatný – prošlý";
            this.btnCertOk.Enabled = false;
	}

        private void Certificate_Load(object sender, EventArgs e)
        {
            LoadCerts(true);
            // OK starts disabled. Only a status handler, or a chosen save path in stage 1 after a
            // passed check, enables it.
            this.btnCertOk.Enabled = false;
            this.picVerifingStatus.Visible = false;
        }
    }

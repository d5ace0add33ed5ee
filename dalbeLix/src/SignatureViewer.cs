using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using Patagames.Pdf.Net;
using Patagames.Pdf.Net.Controls.WinForms;
using Patagames.Pdf.Net.Controls.WinForms.ToolBars;
using System.Drawing;
using System.Security.Cryptography.X509Certificates;
using System.ComponentModel;
using System.Security.Cryptography.Xml;
using Patagames.Pdf.Enums;
using log4net;
using System.Linq;
using NEACSignLib.Pdf;
using NEACSignLib.Xml;
using NEACSignLib.Office;
using System.Security.Cryptography;

/// <summary>
/// Main UserControl
/// </summary>
public sealed partial class SignatureViewer : UserControl
{

    #region Variables
    public static SignatureViewer Instance;
    private PointF pdfStart = new PointF(0, 0);
    private PointF pdfEnd = new PointF(0, 0);
    /// <summary>
    /// A value of -1 means no press has landed on a page yet, and Paint draws nothing.
    /// </summary>
    int startPageIndex = -1;
    bool mouseDown = false;

    private static readonly log4net.ILog log = log4net.LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

    private BackgroundWorker backgroundWorker1;
    public static string CurrentFile = string.Empty;
    public static string SignedCopyPath = string.Empty;

    private bool modified;
    private bool isCreate;
    private List<Tuple<X509Certificate2, string>> signerList = new List<Tuple<X509Certificate2, string>>();

    private List<SignatureEntry> certNodeList = new List<SignatureEntry>();

    private System.ComponentModel.IContainer components;
    private PdfToolStrip pdfToolStrip1;
    private ToolStripButton openToolStripButton;
    private ToolStripButton saveToolStripButton;
    private PdfToolStripPages pdfToolStripPages1;
    private ToolStripSeparator toolStripSeparator1;
    private PdfToolStripViewModes pdfToolStripViewModes1;
    private SplitContainer OpenPdfDiv;
    public Button SignButton;
    public Button ToggleButton;
    private Label selectedFileBox;
    private TreeView certiDetails;
    private ImageList ImageList1;
    private ToolStripSeparator toolStripSeparator2;
    private ToolStripSeparator toolStripSeparator3;
    private PictureBox LoaderPic;
    private Label SignStatus;
    public PdfViewer Viewer;
    public PdfToolStripZoomEx ZoomStrip;
    private XmlPreviewControl xmlViewer;

    #endregion

    #region Constructor
    /// <summary>
    /// Initializes a new instance of the <see cref="SignatureViewer"/> class.
    /// </summary>
    public SignatureViewer()
    {
        InitializeComponent();
        // The worker is created on the UI thread, so ProgressChanged and RunWorkerCompleted run
        // there and may touch controls directly.
        backgroundWorker1 = new BackgroundWorker();
        backgroundWorker1.WorkerReportsProgress = true;
        backgroundWorker1.WorkerSupportsCancellation = true;
        backgroundWorker1.DoWork += backgroundWorker1_DoWork;
        backgroundWorker1.ProgressChanged += backgroundWorker1_ProgressChanged;
        backgroundWorker1.RunWorkerCompleted += backgroundWorker1_RunWorkerCompleted;
    }

    /// <summary>
    /// Returns the shared instance of the control.
    /// </summary>
    public static SignatureViewer GetInstance()
    {
        // The instance is created on the first call. The constructor never sets Instance, so a
        // control built with new is separate from this shared one.
        if (Instance == null)
        {
            Instance = new SignatureViewer();
        }

        return Instance;
    }

    #endregion

    #region pdfviewer

    private void ToolStripButtonOpenDrop(object sender, EventArgs e)
    {

        var openFileDialog = new OpenFileDialog();
        openFileDialog.Multiselect = false;
        openFileDialog.Filter = Banner.OpenFileType;
        openFileDialog.Title = Banner.OpenTypeTitle;
        if (openFileDialog.ShowDialog() != DialogResult.OK)
            return;

        CurrentFile = openFileDialog.FileName;
        RefreshDocument();


        // A newly opened file hides the signer panel, which still lists the previous file's
        // signers.
        if (!OpenPdfDiv.Panel1Collapsed)
        {
            OpenPdfDiv.Panel1Collapsed = true;
        }
    }

    private void SignedPdfClick(object sender, EventArgs e)
    {
        SignStatus.Visible = false;
        LoaderPic.Visible = false;

        // On Load, the panel and the validation indicators start hidden before the current file is
        // shown.
        OpenPdfDiv.Panel1Collapsed = true;
        if (!OpenPdfDiv.Panel1Collapsed)
        {
            OpenPdfDiv.Panel1Collapsed = true;
        }

        RefreshDocument();
    }


    public void RefreshDocument()
    {
        try
        {
            Viewer.CloseDocument();

            // An empty CurrentFile gives an empty extension, so no branch matches and the viewer
            // is only closed.
            string Ext = Path.GetExtension(CurrentFile);
            // The extension is upper-cased before it is compared, so the Constant values are
            // matched against the upper-case form.
            if (!string.IsNullOrEmpty(CurrentFile) && Ext.ToUpper() == Constant.PDFEXT)
            {
                Viewer.Visible = true;
                xmlViewer.Visible = false;

                // The bytes are read up front and the viewer loads from memory, not from the path.
                byte[] bytes = File.ReadAllBytes(CurrentFile);
                bool isPdfFileExists = File.Exists(CurrentFile);
                Viewer.LoadDocument(bytes);


                selectedFileBox.Text = Banner.FilePathIndecator + CurrentFile;


            }
            else if (!string.IsNullOrEmpty(CurrentFile) && Ext.ToUpper() == Constant.XMLEXT)
            {
                Viewer.CloseDocument();
                Viewer.Visible = false;
                xmlViewer.Visible = true;
                xmlViewer.SetViewMode(XmlPreviewControl.ViewMode.Html);
                xmlViewer.SetFilePath(CurrentFile);
                selectedFileBox.Text = Banner.FilePathIndecator + CurrentFile;
            }
            else if (!string.IsNullOrEmpty(CurrentFile) && Ext.ToUpper() == Constant.DOCEXT)
            {
                // The conversion runs inside a modal ProgressForm, and the form is disposed even
                // if ShowDialog throws.
                ProgressForm progressForm = new ProgressForm(new Action(PrepareFirstCopy));
                try
                {
                    progressForm.ShowDialog(this);
                }
                finally
                {
                    progressForm.Dispose();
                }

                // Only the converted PDF is previewed. CurrentFile stays on the office file, so
                // signing and the label still use the original.
                if (!string.IsNullOrEmpty(SignedCopyPath))
                {
                    Viewer.Visible = true;
                    xmlViewer.Visible = false;

                    byte[] bytes = File.ReadAllBytes(SignedCopyPath);
                    bool isPdfFileExists = File.Exists(SignedCopyPath);
                    Viewer.LoadDocument(bytes);
                    selectedFileBox.Text = Banner.FilePathIndecator + CurrentFile;
                }
            }
            else if (!string.IsNullOrEmpty(CurrentFile) && Ext.ToUpper() == Constant.DOCXEXT)
            {
                ProgressForm progressForm = new ProgressForm(new Action(PrepareSecondCopy));
                try
                {
                    progressForm.ShowDialog(this);
                }
                finally
                {
                    progressForm.Dispose();
                }

                if (!string.IsNullOrEmpty(SignedCopyPath))
                {
                    Viewer.Visible = true;
                    xmlViewer.Visible = false;

                    byte[] bytes = File.ReadAllBytes(SignedCopyPath);
                    bool isPdfFileExists = File.Exists(SignedCopyPath);
                    Viewer.LoadDocument(bytes);
                    selectedFileBox.Text = Banner.FilePathIndecator + CurrentFile;
                }
            }
            else if (!string.IsNullOrEmpty(CurrentFile) && Ext.ToUpper() == Constant.XSEXT)
            {
                ProgressForm progressForm = new ProgressForm(new Action(PrepareThirdCopy));
                try
                {
                    progressForm.ShowDialog(this);
                }
                finally
                {
                    progressForm.Dispose();
                }

                if (!string.IsNullOrEmpty(SignedCopyPath))
                {
                    Viewer.Visible = true;
                    xmlViewer.Visible = false;

                    byte[] bytes = File.ReadAllBytes(SignedCopyPath);
                    bool isPdfFileExists = File.Exists(SignedCopyPath);
                    Viewer.LoadDocument(bytes);
                    selectedFileBox.Text = Banner.FilePathIndecator + CurrentFile;
                }
            }
        }
        catch (Exception ex)
        {
            log.Error(ex);
            MessageBox.Show(Banner.OpenFileErrorAlert, Banner.NeacId, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
        }
    }

    public void PrepareFirstCopy()
    {
        string message = string.Empty;
        // The out value is the converter's path to the PDF it produced, and it becomes
        // SignedCopyPath for the preview.
        DocumentExporter.ConvertWordToPdf(CurrentFile, out message);
        SignedCopyPath = message;
    }

    public void PrepareSecondCopy()
    {
        string message = string.Empty;
        DocumentExporter.ConvertExcelToPdf(CurrentFile, out message);
        SignedCopyPath = message;
    }

    public void PrepareThirdCopy()
    {
        string message = string.Empty;
        DocumentExporter.ConvertPresentationToPdf(CurrentFile, out message);
        SignedCopyPath = message;
    }

    private void AddSignView(object sender, EventArgs e)
    {
        string ext = Path.GetExtension(CurrentFile);

        try
        {
            if (!string.IsNullOrEmpty(CurrentFile) && ext.ToUpper() == Constant.PDFEXT)
            {
                //for pdf
                SignButton.BackColor = Color.DarkSeaGreen;
                SignButton.ForeColor = Color.White;

                // isCreate gates the drawing and signing handlers. It is cleared after a single
                // mouse-up, so each Sign click allows one region.
                isCreate = true;
                Viewer.MouseDown += pdfForm_MouseDown;
                Viewer.MouseUp += pdfForm_MouseUp;
                Viewer.MouseMove += pdfForm_MouseMove;
                Viewer.Paint += pdfForm_Paint;
            }
            else if (!string.IsNullOrEmpty(CurrentFile) && ext.ToUpper() == Constant.XMLEXT)
            {
                // The signed XML goes to a sibling path with Constant.TEMPFILEPOSTFIX before the
                // extension. The form may change filePath, so the value read back from it is the
                // one used.
                string tempFile = Path.Combine(Path.GetDirectoryName(CurrentFile), Path.GetFileNameWithoutExtension(CurrentFile) + Constant.TEMPFILEPOSTFIX + Path.GetExtension(CurrentFile));
                CertificateSelectionForm signcsp = new CertificateSelectionForm { filePath = tempFile };
                signcsp.ShowDialog();
                if (signcsp.DialogResult != DialogResult.OK)
                    return;

                XmlSignature xmlObj = new XmlSignature(string.Empty);
                xmlObj.DigitalSignatureCertificate = signcsp.selectedCertificate;
                xmlObj.ApplyDigitalSignature(CurrentFile, signcsp.filePath);
                MessageBox.Show(Banner.FileSignedSuccess, Banner.NeacId, MessageBoxButtons.OK, MessageBoxIcon.Information);

                OpenPdfDiv.Panel1Collapsed = true;
                modified = true;
                xmlViewer.SetFilePath(signcsp.filePath);
                // From here on CurrentFile is the signed copy, so saving or signing again works on
                // it rather than the unsigned input.
                CurrentFile = signcsp.filePath;
                selectedFileBox.Text = Banner.FilePathIndecator + CurrentFile;

            }
            else if (!string.IsNullOrEmpty(CurrentFile) && ext.ToUpper() == Constant.DOCEXT || ext.ToUpper() == Constant.DOCXEXT || ext.ToUpper() == Constant.XSEXT)
            {
                OfficeSignature objOfficeSignature = new OfficeSignature();
                string tempFile = Path.Combine(Path.GetDirectoryName(CurrentFile), Path.GetFileNameWithoutExtension(CurrentFile) + Constant.TEMPFILEPOSTFIX + Path.GetExtension(CurrentFile));
                CertificateSelectionForm signcsp = new CertificateSelectionForm { filePath = tempFile };
                signcsp.ShowDialog();
                if (signcsp.DialogResult != DialogResult.OK)
                    return;

                objOfficeSignature.DigitalSignatureCertificate = signcsp.selectedCertificate;
                objOfficeSignature.ApplyDigitalSignature(CurrentFile, signcsp.filePath);
                MessageBox.Show(Banner.FileSignedSuccess, Banner.NeacId, MessageBoxButtons.OK, MessageBoxIcon.Information);

                OpenPdfDiv.Panel1Collapsed = true;
                CurrentFile = signcsp.filePath;
                selectedFileBox.Text = Banner.FilePathIndecator + CurrentFile;

            }
        }
        catch (Exception ex)
        {
            log.Error(ex);
            MessageBox.Show(Banner.ActionFailed + ex.Message, Banner.NeacId, MessageBoxButtons.OK, MessageBoxIcon.Error);

        }

    }
    /// <summary>
    /// Processes Mouse Down event
    /// </summary>

    void pdfForm_MouseDown(object sender, MouseEventArgs e)
    {
        base.OnMouseDown(e);
        // PointInPage gives a negative index when the press is outside every page. In that case no
        // selection starts and mouseDown stays false.
        startPageIndex = Viewer.PointInPage(e.Location);
        if (startPageIndex >= 0 && isCreate)
        {
            Viewer.Cursor = Cursors.Cross;

            pdfStart = Viewer.ClientToPage(startPageIndex, e.Location);
            // This resets the end point, so a click without a drag gives a zero-size rectangle
            // rather than the one left from the last drag.
            pdfEnd = pdfStart;
            mouseDown = true;
        }
    }

    /// <summary>
    /// Processes Mouse Up event
    /// </summary>

    void pdfForm_MouseUp(object sender, MouseEventArgs e)
    {
        base.OnMouseUp(e);
        if (isCreate)
        {
            try
            {
                // The output sits next to the input with Constant.TEMPFILEPOSTFIX before the
                // extension. Example: C:\docs\a.pdf becomes C:\docs\a + postfix + .pdf.
                string signedFolderName = Path.Combine(Path.GetDirectoryName(CurrentFile), Path.GetFileNameWithoutExtension(CurrentFile) + Constant.TEMPFILEPOSTFIX + Path.GetExtension(CurrentFile));

                PointF point1, point2;
                GetSelection(out point1, out point2);
                float x = point1.X;
                float y = point1.Y;
                // Both sizes come out non-negative because GetSelection has already ordered the
                // corners.
                float width = point2.X - point1.X;
                float height = point1.Y - point2.Y;
                // The rectangle's Y is the bottom edge (top minus height) in page units, and each
                // part is truncated to int separately. Example: point1 (50.7,300.2), point2
                // (100.1,200.9) gives x 50, width 49, height 99, y 300-99 = 201.
                Rectangle rect1 = new Rectangle((int)x, (int)y - (int)height, (int)width, (int)height);
                // startPageIndex is zero-based and the dialog takes a one-based page number, so
                // index 0 becomes page 1.
                int pageNumber = startPageIndex + 1;
                RegionSignDialog signcsp = new RegionSignDialog { inputFilepath = CurrentFile, outputFilepath = signedFolderName, RectCoordOriginal = rect1, pageNumber = pageNumber };
                // If the dialog is cancelled, sign mode and the button colours are reset before
                // returning, so the finally-style reset below is skipped.
                if (signcsp.ShowDialog() != DialogResult.OK)
                {
                    isCreate = false;
                    SignButton.BackColor = DefaultBackColor;
                    SignButton.ForeColor = Color.Black;

                    return;
                }

                modified = true;
                byte[] bytes2 = File.ReadAllBytes(signcsp.outputFilepath);
                bool isPdfFileExists2 = File.Exists(signcsp.outputFilepath);
                // The old document is closed before CurrentFile moves to the signed copy. Saving
                // and validation then work on the signed file.
                Viewer.CloseDocument();
                CurrentFile = signcsp.outputFilepath;
                Viewer.LoadDocument(bytes2);
                selectedFileBox.Text = signcsp.outputFilepath;
            }
            catch (Exception ex)
            {
                log.Error(ex);
            }
            // This runs after success or a logged failure alike, so a failed signing still leaves
            // sign mode.
            isCreate = false;

            SignButton.BackColor = DefaultBackColor;
            SignButton.ForeColor = Color.Black;

        }

        mouseDown = false;
    }

    /// <summary>
    /// Processes Mouse Move event
    /// </summary>

    void pdfForm_MouseMove(object sender, MouseEventArgs e)
    {
        base.OnMouseMove(e);
        if (mouseDown)
        {
            // Moves over another page or off any page are ignored, so the rectangle always stays
            // on the page where the drag began.
            if (Viewer.PointInPage(e.Location) != startPageIndex)
                return;
            pdfEnd = Viewer.ClientToPage(startPageIndex, e.Location);
            Viewer.Invalidate();
        }
    }

    /// <summary>
    /// Temporaryly draws Rectangle of the signature
    /// </summary>

    void pdfForm_Paint(object sender, PaintEventArgs e)
    {
        base.OnPaint(e);
        // The frame is drawn only in sign mode and only after a press has landed on a page.
        if (startPageIndex >= 0 && isCreate)
        {
            Rectangle rect = GetSelectionClientRect();
            e.Graphics.DrawRectangle(Pens.Red, rect);
        }
    }

    /// <summary>
    /// Return Start and End points of the selected area
    /// </summary>
    /// <param name="point1">Start point</param>
    /// <param name="point2">End oint</param>
    void GetSelection(out PointF point1, out PointF point2)
    {
        // PDF page coordinates grow upward, so point1 takes the smaller X and larger Y (top-left)
        // and point2 the larger X and smaller Y (bottom-right). This holds whichever way the user
        // dragged. Example: start (100,200), end (50,300) gives point1 (50,300) and point2
        // (100,200).
        point1 = new PointF(Math.Min(pdfStart.X, pdfEnd.X), Math.Max(pdfStart.Y, pdfEnd.Y));
        point2 = new PointF(Math.Max(pdfStart.X, pdfEnd.X), Math.Min(pdfStart.Y, pdfEnd.Y));
    }

    /// <summary>
    /// Returns coordinates of the Rectangle
    /// </summary>
    /// <returns></returns>
    Rectangle GetSelectionClientRect()
    {
        PointF point1, point2;
        GetSelection(out point1, out point2);
        // Page points are turned back into client points on every paint, so the red frame follows
        // scrolling and zoom.
        Point p1 = Viewer.PageToClient(startPageIndex, point1);
        Point p2 = Viewer.PageToClient(startPageIndex, point2);
        return new Rectangle(p1.X, p1.Y, p2.X - p1.X, p2.Y - p1.Y);
    }

    #endregion

    /// <summary>
    /// This builds the signature text from the certificate according to the profile flags, each
    /// compared against Constant.SELECTED or Constant.NOTSELECT.
    /// </summary>
    private string GetCertiValues(SignatureProfile digiInfo, X509Certificate2 cert)
    {
        string message = string.Empty;
        int j = 0;
        bool nameOnly = false;
        CertificateParser objComm = new CertificateParser();

        // When FirstName equals SELECTED, none of the blocks run and an empty string is returned.
        if (digiInfo.FirstName() != Constant.SELECTED)
        {
            message = ConfigStrings.ConfigValue14 + cert.GetNameInfo(X509NameType.SimpleName, false);

            if (digiInfo.LastName() == Constant.SELECTED)
            {
                message = ConfigStrings.ConfigValue13 + cert.GetNameInfo(X509NameType.SimpleName, false);
                if (digiInfo.MiddleName() == Constant.NOTSELECT)
                {
                    message = cert.GetNameInfo(X509NameType.SimpleName, false);
                }
                if (digiInfo.EmailAddress() == Constant.SELECTED)
                {
                    string email = objComm.ExtractTrailingValue(cert.Subject);
                    if (!string.IsNullOrEmpty(email))
                    {
                        message = message + " , " + email;
                    }
                    j++;
                }
                if (digiInfo.EmployeeId() == Constant.SELECTED)
                {
                    string employee = objComm.ExtractShortValue(cert.Subject);
                    if (!string.IsNullOrEmpty(employee))
                    {
                        message = message + " , " + employee;
                    }
                }
                // This marks that email and employee id were already appended. The middle-name
                // blocks below then neither add them again nor reset message to the bare name.
                nameOnly = true;
            }

            if (digiInfo.MiddleName() == Constant.SELECTED)
            {
                if (digiInfo.IssuedBy() == Constant.SELECTED)
                {
                    string issueBy = objComm.GetExtensionText(cert);
                    message = message + Environment.NewLine + ConfigStrings.ConfigValue15 + issueBy;
                    j++;
                }
                if (digiInfo.EmailAddress() == Constant.SELECTED && nameOnly == false)
                {
                    string email1 = objComm.ExtractTrailingValue(cert.Subject);
                    if (!string.IsNullOrEmpty(email1))
                    {
                        message = message + Environment.NewLine + ConfigStrings.ConfigValue16 + email1;
                    }
                    j++;
                }
                if (digiInfo.EmployeeId() == Constant.SELECTED && nameOnly == false)
                {
                    string employe = objComm.ExtractShortValue(cert.Subject);
                    if (!string.IsNullOrEmpty(employe))
                    {
                        message = message + " , " + employe;
                    }
                    j++;
                }
                if (!string.IsNullOrEmpty(digiInfo.ExtraData()))
                {
                    message = message + Environment.NewLine + ConfigStrings.ConfigValue17 + digiInfo.ExtraData();
                    j++;
                }
                if (digiInfo.TimeNow() == Constant.SELECTED)
                {
                    message = message + Environment.NewLine + ConfigStrings.ConfigValue18 + DateTime.Now.ToString();
                    j++;
                }
            }

            if (digiInfo.MiddleName() == Constant.NOTSELECT)
            {
                if (!nameOnly)
                {
                    // message is reset to the simple name only when the last-name block did not
                    // run. Otherwise its text is kept.
                    message = cert.GetNameInfo(X509NameType.SimpleName, false);
                }
                if (digiInfo.IssuedBy() == Constant.SELECTED)
                {
                    string issueBy = objComm.GetExtensionText(cert);
                    message = message + Environment.NewLine + issueBy;
                    j++;
                }
                if (digiInfo.EmailAddress() == Constant.SELECTED)
                {
                    // Unlike the middle-name block, empty email and employee values are appended
                    // here as they are.
                    string email = objComm.ExtractTrailingValue(cert.Subject);
                    message = message + Environment.NewLine + email;
                    j++;
                }
                if (digiInfo.EmployeeId() == Constant.SELECTED)
                {
                    string employee = objComm.ExtractShortValue(cert.Subject);
                    message = message + " , " + employee;
                    j++;
                }
                if (!string.IsNullOrEmpty(digiInfo.ExtraData()))
                {
                    message = message + Environment.NewLine + digiInfo.ExtraData();
                    j++;
                }
                if (digiInfo.TimeNow() == Constant.SELECTED)
                {
                    message = message + Environment.NewLine + DateTime.Now.ToString();
                    j++;
                }

            }
        }
        return message;
    }

    /// <summary>
    /// Saves a copy of the current document.
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>

    private void SaveSignedPopup(object sender, EventArgs e)
    {
        try
        {
            string filePath = CurrentFile;
            if (string.IsNullOrEmpty(filePath))
                return;
            string ext = Path.GetExtension(filePath);
            string fileName = Path.GetFileName(filePath);
            SaveFileDialog newSaveFileDialog = new SaveFileDialog();
            newSaveFileDialog.Filter = Banner.SaveFileExt;
            newSaveFileDialog.Title = Banner.SaveFileTitle;
            newSaveFileDialog.FileName = Path.GetFileName(filePath);
            if (newSaveFileDialog.ShowDialog() == DialogResult.OK)
            {
                // An empty name from the dialog means nothing is written.
                if (newSaveFileDialog.FileName != string.Empty)
                {

                    // This is a byte-for-byte copy of the current file, and it overwrites whatever
                    // is at the chosen path.
                    byte[] bytes = File.ReadAllBytes(filePath);
                    File.WriteAllBytes(newSaveFileDialog.FileName, bytes);
                    MessageBox.Show(Banner.SaveFileAlert, Banner.NeacId, MessageBoxButtons.OK, MessageBoxIcon.Information);
                }

            }
        }
        catch (Exception ex)
        {
            log.Error(ex);
            MessageBox.Show(Banner.SaveFileErrorAlert, Banner.NeacId, MessageBoxButtons.OK, MessageBoxIcon.Error);
        }
    }

    private void ValidateSignPopup(object sender, EventArgs e)
    {
        // The button acts as a toggle. A collapsed panel starts loading, a second click while
        // loading asks for cancellation, and an open panel is collapsed.
        if (OpenPdfDiv.Panel1Collapsed)
        {
            if (backgroundWorker1.IsBusy)
            {
                // This only sets CancellationPending. ProgressChanged reads it to decide whether
                // to hide the loader image.
                backgroundWorker1.CancelAsync();

            }
            else
            {
                LoaderPic.Visible = true;
                SignStatus.Visible = true;
                // RunWorkerAsync is reached only when the worker is idle, because it throws if the
                // worker is already busy.
                backgroundWorker1.RunWorkerAsync();
            }
        }
        else
        {
            OpenPdfDiv.Panel1Collapsed = true;
        }

    }

    public void LoadSignatures()
    {
        string ext = Path.GetExtension(CurrentFile);
        if (ext.ToUpper() == Constant.XMLEXT)
        {
            XmlSignatureSha256 xmlSignSha256Obj;
            int signCount;
            try
            {
                xmlSignSha256Obj = new XmlSignatureSha256();
                signCount = xmlSignSha256Obj.GetNumberOfSignatures(CurrentFile);
                if (signCount > 0)
                {
                    SignatureEntry objCert;
                    // The list is rebuilt for each load so entries from a previously opened file
                    // don't remain.
                    certNodeList = new List<SignatureEntry>();
                    List<X509Certificate2> signerCertListxml = xmlSignSha256Obj.GetDigitalSignatureCertificateList(CurrentFile);

                    int index = 0;
                    foreach (X509Certificate2 certi in signerCertListxml)
                    {
                        objCert = new SignatureEntry();
                        objCert.SetIndex(index);
                        // Names are Constant.BLANKSPACE plus a one-based number (index 0 gives
                        // "1"). Node clicks match on this exact text.
                        objCert.SetSignerName(Constant.BLANKSPACE + (index + 1).ToString());
                        objCert.SetCertificate(certi);
                        certNodeList.Add(objCert);
                        index++;
                    }
                    certiDetails.Invoke(new Action(SignTrvePopup));
                }
                else
                {
                    certiDetails.Invoke(new Action(UnSignTrvePopup));
                }
            }
            catch (Exception)
            {

                MessageBox.Show(Banner.SigerProcessfailed, Banner.NeacId, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }

        }
        else if (ext.ToUpper() == Constant.PDFEXT)
        {
            PdfSignature objPdfSignature = new PdfSignature();
            objPdfSignature.LoadPdfDocument(CurrentFile);
            certiDetails.Invoke(new Action(SignTrvePopupPdf));
        }
        else if (ext.ToUpper() == Constant.DOCEXT || ext.ToUpper() == Constant.DOCXEXT || ext.ToUpper() == Constant.XSEXT)
        {
            try
            {
                OfficeSignature objOfficeSignature = new OfficeSignature();
                int signCount = objOfficeSignature.GetNumberOfSignatures(CurrentFile);
                if (signCount > 0)
                {
                    // The list is cleared here and left for ValidatetvePopupOffice to fill on the
                    // UI thread.
                    certNodeList = new List<SignatureEntry>();
                    certiDetails.Invoke(new Action(ValidatetvePopupOffice));
                }
                else
                {
                    certiDetails.Invoke(new Action(UnSignTrvePopup));
                }
            }
            catch (Exception)
            {
                MessageBox.Show(Banner.SigerProcessfailed, Banner.NeacId, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }
    }
    private void backgroundWorker1_DoWork(object sender, DoWorkEventArgs e)
    {
        // LoadSignatures runs on the worker thread, which is why it updates the tree through
        // certiDetails.Invoke.
        LoadSignatures();
        backgroundWorker1.ReportProgress(100);
    }


    private void backgroundWorker1_ProgressChanged(object sender, ProgressChangedEventArgs e)
    {
        if (!backgroundWorker1.CancellationPending)
        {
            LoaderPic.Visible = false;
        }

    }

    private void backgroundWorker1_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
    {
        if (OpenPdfDiv.Panel1Collapsed)
        {
            // Loading starts only when the panel is collapsed, so completion normally opens the
            // signer panel.
            OpenPdfDiv.Panel1Collapsed = false;
        }
        else
        {
            OpenPdfDiv.Panel1Collapsed = true;
        }
        SignStatus.Visible = false;
    }

    private void certiDetails_NodeMouseClick(object sender, TreeNodeMouseClickEventArgs e)
    {
        // The node path is split on the tree's own separator. Segment 1 is the signer node under
        // the root.
        string[] fullPath = e.Node.FullPath.Split(this.certiDetails.PathSeparator.ToCharArray());

        if (fullPath.Count() > 1)
        {
            // Banner.Sig is swapped for Constant.BLANKSPACE and the text is cut at Banner.Closing
            // to get back the SetSignerName value. If Banner.Closing is absent, IndexOf returns -1
            // and Substring throws.
            string item = fullPath[1].ToString().Replace(Banner.Sig, Constant.BLANKSPACE);
            string name = item.Substring(0, item.IndexOf(Banner.Closing));
            // The node name picks which certificate to show: Certificate() for Constant.IMAGE5
            // nodes, SignerCertificate() for Constant.VERTRANGLEICON nodes.
            if (e.Node.Name.ToString() == Constant.IMAGE5)
            {
                foreach (SignatureEntry data in certNodeList)
                {
                    if (data.SignerName() == name)
                    {
                        ViewCert(data.Certificate());
                    }
                }
            }

            if (e.Node.Name.ToString() == Constant.VERTRANGLEICON)
            {
                foreach (SignatureEntry data in certNodeList)
                {
                    if (data.SignerName() == name)
                    {
                        ViewCert(data.SignerCertificate());
                    }
                }
            }


        }
    }

    private void ViewCert(X509Certificate2 cert)
    {
        try
        {
            // A new X509Certificate2 is built from cert for the dialog. Any failure, including a
            // null or unreadable certificate, is logged and shown as a message.
            X509Certificate2UI.DisplayCertificate(new X509Certificate2(cert));
        }
        catch (Exception ex)
        {
            log.Error(ex);
            MessageBox.Show(Banner.CertificateNotReadable, Banner.NeacId, MessageBoxButtons.OK, MessageBoxIcon.Error);
        }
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
        System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SignatureViewer));
        this.pdfToolStrip1 = new PdfToolStrip();
        this.openToolStripButton = new ToolStripButton();
        this.saveToolStripButton = new ToolStripButton();
        this.toolStripSeparator1 = new ToolStripSeparator();
        this.pdfToolStripPages1 = new PdfToolStripPages();
        this.Viewer = new PdfViewer();
        this.pdfToolStripViewModes1 = new PdfToolStripViewModes();
        this.ZoomStrip = new PdfToolStripZoomEx();
        this.OpenPdfDiv = new SplitContainer();
        this.certiDetails = new TreeView();
        this.ImageList1 = new ImageList(this.components);
        this.selectedFileBox = new Label();
        this.ToggleButton = new Button();
        this.SignButton = new Button();
        this.toolStripSeparator2 = new ToolStripSeparator();
        this.toolStripSeparator3 = new ToolStripSeparator();
        this.LoaderPic = new PictureBox();
        this.SignStatus = new Label();
        this.xmlViewer = new XmlPreviewControl();
        this.pdfToolStrip1.SuspendLayout();
        ((System.ComponentModel.ISupportInitialize)(this.OpenPdfDiv)).BeginInit();
        this.OpenPdfDiv.Panel1.SuspendLayout();
        this.OpenPdfDiv.Panel2.SuspendLayout();
        this.OpenPdfDiv.SuspendLayout();
        ((System.ComponentModel.ISupportInitialize)(this.LoaderPic)).BeginInit();
        this.SuspendLayout();
        // 
        // pdfToolStrip1
        // 
        this.pdfToolStrip1.AutoSize = false;
        this.pdfToolStrip1.Items.AddRange(new ToolStripItem[] {
            this.openToolStripButton,
            this.saveToolStripButton,
            this.toolStripSeparator1});
        this.pdfToolStrip1.Location = new Point(0, 0);
        this.pdfToolStrip1.Name = "pdfToolStrip1";
        this.pdfToolStrip1.PdfViewer = null;
        this.pdfToolStrip1.Size = new Size(954, 35);
        this.pdfToolStrip1.TabIndex = 0;
        this.pdfToolStrip1.Text = "pdfToolStrip1";
        // 
        // openToolStripButton
        // 
        this.openToolStripButton.AutoSize = false;
        this.openToolStripButton.DisplayStyle = ToolStripItemDisplayStyle.Image;
        this.openToolStripButton.Image = ResourceStrings.GetBitmap19();
        this.openToolStripButton.ImageTransparentColor = Color.Magenta;
        this.openToolStripButton.Name = "openToolStripButton";
        this.openToolStripButton.Size = new Size(23, 32);
        this.openToolStripButton.Text = "Open";
        this.openToolStripButton.ToolTipText = "Open";
        this.openToolStripButton.Click += new EventHandler(this.ToolStripButtonOpenDrop);
        // 
        // saveToolStripButton
        // 
        this.saveToolStripButton.DisplayStyle = ToolStripItemDisplayStyle.Image;
        this.saveToolStripButton.Image = ((Image)(resources.GetObject("saveToolStripButton.Image")));
        this.saveToolStripButton.ImageTransparentColor = Color.Magenta;
        this.saveToolStripButton.Name = "saveToolStripButton";
        this.saveToolStripButton.Size = new Size(23, 32);
        this.saveToolStripButton.Text = "Save";
        this.saveToolStripButton.ToolTipText = "Save";
        this.saveToolStripButton.Click += new EventHandler(this.SaveSignedPopup);
        // 
        // toolStripSeparator1
        // 
        this.toolStripSeparator1.Name = "toolStripSeparator1";
        this.toolStripSeparator1.Size = new Size(6, 35);
        // 
        // pdfToolStripPages1
        // 
        this.pdfToolStripPages1.AutoSize = false;
        this.pdfToolStripPages1.Dock = DockStyle.None;
        this.pdfToolStripPages1.GripStyle = ToolStripGripStyle.Hidden;
        this.pdfToolStripPages1.Location = new Point(65, 5);
        this.pdfToolStripPages1.Name = "pdfToolStripPages1";
        this.pdfToolStripPages1.PdfViewer = this.Viewer;
        this.pdfToolStripPages1.Size = new Size(229, 25);
        this.pdfToolStripPages1.TabIndex = 1;
        this.pdfToolStripPages1.Text = "pdfToolStripPages1";
        // 
        // Viewer
        // 
        this.Viewer.Anchor = ((AnchorStyles)((((AnchorStyles.Top | AnchorStyles.Bottom)
            | AnchorStyles.Left)
            | AnchorStyles.Right)));
        this.Viewer.BackColor = SystemColors.Control;
        this.Viewer.CurrentIndex = -1;
        this.Viewer.CurrentPageHighlightColor = Color.FromArgb(170, 70, 130, 180);
        this.Viewer.Document = null;
        this.Viewer.FormHighlightColor = Color.Transparent;
        this.Viewer.FormsBlendMode = Patagames.Pdf.Enums.BlendTypes.FXDIB_BLEND_MULTIPLY;
        this.Viewer.LoadingIconText = "Loading...";
        this.Viewer.Location = new Point(3, 3);
        this.Viewer.MouseMode = MouseModes.Default;
        this.Viewer.Name = "Viewer";
        this.Viewer.OptimizedLoadThreshold = 1000;
        this.Viewer.Padding = new Padding(10);
        this.Viewer.PageAlign = ContentAlignment.MiddleCenter;
        this.Viewer.PageAutoDispose = true;
        this.Viewer.PageBackColor = Color.White;
        this.Viewer.PageBorderColor = Color.Black;
        this.Viewer.PageMargin = new Padding(10);
        this.Viewer.PageSeparatorColor = Color.Gray;
        this.Viewer.RenderFlags = Patagames.Pdf.Enums.RenderFlags.FPDF_LCD_TEXT | Patagames.Pdf.Enums.RenderFlags.FPDF_NO_CATCH;
        this.Viewer.ShowCurrentPageHighlight = true;
        this.Viewer.ShowLoadingIcon = true;
        this.Viewer.ShowPageSeparator = true;
        this.Viewer.Size = new Size(708, 651);
        this.Viewer.SizeMode = SizeModes.FitToHeight;
        this.Viewer.TabIndex = 3;
        this.Viewer.TextSelectColor = Color.FromArgb(70, 70, 130, 180);
        this.Viewer.TilesCount = 2;
        this.Viewer.UseProgressiveRender = true;
        this.Viewer.ViewMode = ViewModes.Vertical;
        this.Viewer.Zoom = 1F;
        // 
        // pdfToolStripViewModes1
        // 
        this.pdfToolStripViewModes1.Dock = DockStyle.None;
        this.pdfToolStripViewModes1.GripStyle = ToolStripGripStyle.Hidden;
        this.pdfToolStripViewModes1.Location = new Point(277, 4);
        this.pdfToolStripViewModes1.Name = "pdfToolStripViewModes1";
        this.pdfToolStripViewModes1.PdfViewer = this.Viewer;
        this.pdfToolStripViewModes1.Size = new Size(168, 27);
        this.pdfToolStripViewModes1.TabIndex = 2;
        this.pdfToolStripViewModes1.Text = "pdfToolStripViewModes1";
        // 
        // ZoomStrip
        // 
        this.ZoomStrip.Dock = DockStyle.Bottom;
        this.ZoomStrip.Location = new Point(0, 694);
        this.ZoomStrip.Name = "ZoomStrip";
        this.ZoomStrip.PdfViewer = this.Viewer;
        this.ZoomStrip.Size = new Size(954, 25);
        this.ZoomStrip.TabIndex = 4;
        this.ZoomStrip.Text = "ZoomStrip";
        this.ZoomStrip.ZoomLevel = new float[] {
            8.33F,
            12.5F,
            25F,
            33.33F,
            50F,
            66.67F,
            75F,
            100F,
            125F,
            150F,
            200F,
            300F,
            400F,
            600F,
            800F};
        // 
        // OpenPdfDiv
        // 
        this.OpenPdfDiv.BorderStyle = BorderStyle.FixedSingle;
        this.OpenPdfDiv.Dock = DockStyle.Fill;
        this.OpenPdfDiv.Location = new Point(0, 35);
        this.OpenPdfDiv.Name = "OpenPdfDiv";
        this.OpenPdfDiv.Panel1.Controls.Add(this.certiDetails);
        this.OpenPdfDiv.Panel2.BackColor = SystemColors.Control;
        this.OpenPdfDiv.Panel2.Controls.Add(this.xmlViewer);
        this.OpenPdfDiv.Panel2.Controls.Add(this.Viewer);
        this.OpenPdfDiv.Size = new Size(954, 659);
        this.OpenPdfDiv.SplitterDistance = 234;
        this.OpenPdfDiv.TabIndex = 5;
        // 
        // certiDetails
        // 
        this.certiDetails.BackColor = Color.White;
        this.certiDetails.Dock = DockStyle.Fill;
        this.certiDetails.ImageIndex = 0;
        this.certiDetails.ImageList = this.ImageList1;
        this.certiDetails.Location = new Point(0, 0);
        this.certiDetails.Name = "certiDetails";
        this.certiDetails.SelectedImageIndex = 0;
        this.certiDetails.Size = new Size(232, 657);
        this.certiDetails.TabIndex = 1;
        this.certiDetails.NodeMouseClick += new TreeNodeMouseClickEventHandler(this.certiDetails_NodeMouseClick);
        // 
        // ImageList1
        // 
        this.ImageList1.ImageStream = ((ImageListStreamer)(resources.GetObject("ImageList1.ImageStream")));
        this.ImageList1.TransparentColor = Color.Transparent;
        this.ImageList1.Images.SetKeyName(0, "image0");
        this.ImageList1.Images.SetKeyName(1, "image1");
        this.ImageList1.Images.SetKeyName(2, "image2");
        this.ImageList1.Images.SetKeyName(3, "image3");
        this.ImageList1.Images.SetKeyName(4, "image4");
        this.ImageList1.Images.SetKeyName(5, "image5");
        // 
        // selectedFileBox
        // 
        this.selectedFileBox.Anchor = ((AnchorStyles)(((AnchorStyles.Bottom | AnchorStyles.Left)
            | AnchorStyles.Right)));
        this.selectedFileBox.AutoEllipsis = true;
        this.selectedFileBox.Location = new Point(239, 697);
        this.selectedFileBox.Name = "selectedFileBox";
        this.selectedFileBox.Size = new Size(712, 22);
        this.selectedFileBox.TabIndex = 7;
        this.selectedFileBox.TextAlign = ContentAlignment.MiddleRight;
        // 
        // ToggleButton
        // 
        this.ToggleButton.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Right)));
        this.ToggleButton.BackColor = Color.White;
        this.ToggleButton.FlatAppearance.BorderColor = Color.LimeGreen;
        this.ToggleButton.FlatStyle = FlatStyle.Flat;
        this.ToggleButton.Image = ResourceStrings.GetBitmap08();
        this.ToggleButton.Location = new Point(735, 3);
        this.ToggleButton.Name = "ToggleButton";
        this.ToggleButton.Size = new Size(113, 27);
        this.ToggleButton.TabIndex = 6;
        this.ToggleButton.Text = "Validate";
        this.ToggleButton.TextImageRelation = TextImageRelation.ImageBeforeText;
        this.ToggleButton.UseVisualStyleBackColor = false;
        this.ToggleButton.Visible = false;
        this.ToggleButton.Click += new EventHandler(this.ValidateSignPopup);
        // 
        // SignButton
        // 
        this.SignButton.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Right)));
        this.SignButton.BackColor = Color.White;
        this.SignButton.FlatAppearance.BorderColor = Color.LimeGreen;
        this.SignButton.FlatStyle = FlatStyle.Flat;
        this.SignButton.Image = ResourceStrings.GetBitmap16();
        this.SignButton.Location = new Point(854, 3);
        this.SignButton.Name = "SignButton";
        this.SignButton.Size = new Size(96, 26);
        this.SignButton.TabIndex = 5;
        this.SignButton.Text = "Sign";
        this.SignButton.TextImageRelation = TextImageRelation.ImageBeforeText;
        this.SignButton.UseVisualStyleBackColor = false;
        this.SignButton.Click += new EventHandler(this.AddSignView);
        // 
        // toolStripSeparator2
        // 
        this.toolStripSeparator2.Name = "toolStripSeparator2";
        this.toolStripSeparator2.Size = new Size(6, 25);
        // 
        // toolStripSeparator3
        // 
        this.toolStripSeparator3.Name = "toolStripSeparator3";
        this.toolStripSeparator3.Size = new Size(6, 25);
        // 
        // LoaderPic
        // 
        this.LoaderPic.Image = ResourceStrings.GetBitmap14();
        this.LoaderPic.Location = new Point(448, 2);
        this.LoaderPic.Name = "LoaderPic";
        this.LoaderPic.Size = new Size(33, 32);
        this.LoaderPic.SizeMode = PictureBoxSizeMode.StretchImage;
        this.LoaderPic.TabIndex = 8;
        this.LoaderPic.TabStop = false;
        // 
        // SignStatus
        // 
        this.SignStatus.AutoSize = true;
        this.SignStatus.BackColor = SystemColors.Control;
        this.SignStatus.Location = new Point(488, 12);
        this.SignStatus.Name = "SignStatus";
        this.SignStatus.Size = new Size(120, 13);
        this.SignStatus.TabIndex = 9;
        this.SignStatus.Text = "Validating signatures...";
        // 
        // xmlViewer
        // 
        this.xmlViewer.SetFilePath(string.Empty);
        this.xmlViewer.SetSelectedTable(0);
        this.xmlViewer.Dock = DockStyle.Fill;
        this.xmlViewer.Location = new Point(0, 0);
        this.xmlViewer.Name = "xmlViewer";
        this.xmlViewer.Size = new Size(714, 657);
        this.xmlViewer.TabIndex = 4;
        this.xmlViewer.SetViewMode(XmlPreviewControl.ViewMode.Html);
        // 
        // SignatureViewer
        // 
        this.AutoScaleDimensions = new SizeF(6F, 13F);
        this.AutoScaleMode = AutoScaleMode.Font;
        this.BackColor = Color.White;
        this.Controls.Add(this.SignStatus);
        this.Controls.Add(this.LoaderPic);
        this.Controls.Add(this.selectedFileBox);
        this.Controls.Add(this.ToggleButton);
        this.Controls.Add(this.SignButton);
        this.Controls.Add(this.OpenPdfDiv);
        this.Controls.Add(this.ZoomStrip);
        this.Controls.Add(this.pdfToolStripViewModes1);
        this.Controls.Add(this.pdfToolStripPages1);
        this.Controls.Add(this.pdfToolStrip1);
        this.Name = "SignatureViewer";
        this.Size = new Size(954, 719);
        this.Load += new EventHandler(this.SignedPdfClick);
        this.pdfToolStrip1.ResumeLayout(false);
        this.pdfToolStrip1.PerformLayout();
        this.OpenPdfDiv.Panel1.ResumeLayout(false);
        this.OpenPdfDiv.Panel2.ResumeLayout(false);
        ((System.ComponentModel.ISupportInitialize)(this.OpenPdfDiv)).EndInit();
        this.OpenPdfDiv.ResumeLayout(false);
        ((System.ComponentModel.ISupportInitialize)(this.LoaderPic)).EndInit();
        this.ResumeLayout(false);
        this.PerformLayout();
    }
}

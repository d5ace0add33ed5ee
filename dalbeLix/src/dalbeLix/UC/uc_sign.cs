/*
 * Provides a Windows Forms control that opens a PDF, XML or Office document, signs it with a
 * chosen certificate and lists the signatures the document already holds. Opening goes through
 * LoadFile, which shows PDFs in the viewer, XML in a grid, and Office files as a PDF copy made by
 * a converter run under a waiting form. Signing a PDF takes two steps: the sign button hooks mouse
 * and paint handlers, the user drags a box on a page, and mouse-up passes that box to an options
 * form that writes the signed file. Verification runs on a BackgroundWorker that fills a tree view
 * through Invoke, and clicks in that tree look up certificates in listSignature by name. The
 * static filePath is the current document and is replaced by each signed output.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Security.Cryptography.X509Certificates;
using System.Windows.Forms;
using dalbeLix.Service;
using dalbeLix.Helpers;
using System.IO;
using System.Globalization;
using Patagames.Pdf.Net.Controls.WinForms;
using NEACSignLib.Certificates;
using NEACSignLib.Pdf;
using System.Drawing.Drawing2D;
using NEACSignLib.Xml;
using NEACSignLib.Office;
using dalbeLix.Forms;
using dalbeLix.Common;
using System.ComponentModel;
using System.Text;
using dalbeLix.Service.Save;
using Patagames.Pdf.Net;
using Patagames.Pdf.Net.Controls.WinForms.ToolBars;

namespace dalbeLix.UC
{
    public partial class uc_sign : UserControl
    {
        /// <summary>
        /// One logger for the class, named after uc_sign; the catch blocks in the control write
        /// their exception here before showing a message box.
        /// </summary>
        private static readonly log4net.ILog _logger =
               log4net.LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);
        /// <summary>
        /// Backing field for Instance; it is static, so every caller of Instance shares the control
        /// cached here.
        /// </summary>
        public static uc_sign _instance;
        /// <summary>
        /// Set to true once an XML or PDF signing in this control has written its output file.
        /// </summary>
        private bool _icheckSigned;
        /// <summary>
        /// Path of the current document, shared by all instances because it is static. LoadFile,
        /// signing, saving and verification all read it, and each successful signing points it at
        /// the signed output, so a later verification checks the new file.
        /// </summary>
        public static string filePath = string.Empty;
        /// <summary>
        /// Temporary PDF from the last Office conversion; LoadFile displays this file while
        /// filePath keeps pointing at the original .docx, .xlsx or .pptx.
        /// </summary>
        public static string filePathTemp = string.Empty;
        /// <summary>
        /// Worker that runs verifySignature off the UI thread; it is created and wired in the
        /// constructor.
        /// </summary>
        private BackgroundWorker backgroundWorker1;
        /// <summary>
        /// Returns the cached control, building a new one when none exists yet or the previous one
        /// was disposed, so a host can add the control again after its old form has been closed.
        /// </summary>
        public static uc_sign Instance
        {
            get
            {
                if (_instance == null || _instance.IsDisposed)
                {
                    _instance = new uc_sign();
                }
                return _instance;
            }
        }


        /// <summary>
        /// True between a mouse-down on a page in signing mode and the next mouse-up; MouseMove
        /// tracks the drag only while it is set.
        /// </summary>
        private bool _isSelectionStarted = false;
        /// <summary>
        /// PDF signing mode. The sign button turns it on, and the mouse-up that ends the drag turns
        /// it off, whether the options form succeeds, is cancelled or fails.
        /// </summary>
        private bool _icheckSign = false;
        /// <summary>
        /// Drag start in the page coordinates of _shapshotPage, as returned by ClientToPage, not in
        /// viewer pixels.
        /// </summary>
        private PointF _leftTop = new PointF(0, 0);
        /// <summary>
        /// Current drag end in the same page coordinates. It starts equal to _leftTop, so a click
        /// without movement gives an empty box.
        /// </summary>
        private PointF _rightBottom = new PointF(0, 0);
        /// <summary>
        /// Zero-based page index where the last mouse-down landed, or -1 when it was off every
        /// page; Paint draws nothing while it is negative.
        /// </summary>
        private int _shapshotPage = -1;
        List<Tuple<X509Certificate2, string>> certVerifyingPDF = new List<Tuple<X509Certificate2, string>>();
        /// <summary>
        /// Signatures from the last verification, rebuilt on each run. treeView_NodeMouseClick
        /// finds a certificate here by matching its Name against the text of the clicked signature
        /// node.
        /// </summary>
        private List<ListSignature> listSignature = new List<ListSignature>();
        /// <summary>
        /// Wires the background worker. Progress reporting must be on because DoWork calls
        /// ReportProgress, and cancellation support lets btnVerify_Click call CancelAsync without
        /// raising InvalidOperationException.
        /// </summary>
        public uc_sign()
        {
            InitializeComponent();
            backgroundWorker1 = new BackgroundWorker();
            backgroundWorker1.WorkerReportsProgress = true;
            backgroundWorker1.WorkerSupportsCancellation = true;
            backgroundWorker1.DoWork +=
               new DoWorkEventHandler(backgroundWorker1_DoWork);
            backgroundWorker1.ProgressChanged +=
                new ProgressChangedEventHandler(backgroundWorker1_ProgressChanged);
            backgroundWorker1.RunWorkerCompleted +=
                new RunWorkerCompletedEventHandler(backgroundWorker1_RunWorkerCompleted);
        }

        /// <summary>
        /// Lets the user pick one document, stores it as the current path and reloads the view. The
        /// verification panel is collapsed so results for the previous file are not shown beside
        /// the new one.
        /// </summary>
        private void openToolStripButton_Click(object sender, EventArgs e)
        {
            OpenFileDialog choofdlog = new OpenFileDialog();
            choofdlog.Multiselect = false;
            // The filter lists the five extensions that LoadFile and the signing code handle.
            choofdlog.Filter = "All Documents|*.pdf;*.xml;*.docx;*.xlsx;*.pptx";
            choofdlog.Title = "Select document";
            if (choofdlog.ShowDialog() == DialogResult.OK)
            {
                filePath = choofdlog.FileName;
                LoadFile();
                if (!splitContainer.Panel1Collapsed)
                {
                    splitContainer.Panel1Collapsed = true;
                }
            }
        }
        /// <summary>
        /// On load the spinner and progress label are hidden and the verification panel is
        /// collapsed. Whatever filePath already holds is then shown, so a path set before the
        /// control appears is opened straight away.
        /// </summary>
        private void uc_signpdf_Load(object sender, EventArgs e)
        {
            picLoading.Visible = false;
            lblProcess.Visible = false;
            splitContainer.Panel1Collapsed = true;
            if (!splitContainer.Panel1Collapsed)
            {
                splitContainer.Panel1Collapsed = true;
            }
            LoadFile();
        }
        /// <summary>
        /// Shows filePath according to its extension, compared in upper case so that ".Pdf" also
        /// matches. An empty path or an unknown extension leaves the viewer closed and changes
        /// nothing else.
        /// </summary>
        public void LoadFile()
        {
            try
            {
                // Closing first means a previously loaded PDF does not stay visible when the new
                // file is XML or of an unhandled type.
                pdfViewer.CloseDocument();
                string fileExt = Path.GetExtension(filePath);

                if (!string.IsNullOrEmpty(filePath) && fileExt.ToUpper() == ".PDF")
                {
                    pdfViewer.Visible = true;
                    xmlGridview.Visible = false;
                    // The viewer receives the file's bytes rather than its path.
                    var document1 = File.ReadAllBytes(filePath);
                    var fileExists = File.Exists(filePath);
                    pdfViewer.LoadDocument(document1);
                    lblPathFile.Text = "Tài liệu đã chọn: " + filePath;
                }
                else
                {
                    if (!string.IsNullOrEmpty(filePath) && fileExt.ToUpper() == ".XML")
                    {
                        pdfViewer.CloseDocument();
                        pdfViewer.Visible = false;
                        xmlGridview.Visible = true;
                        // XML is not rendered as pages; the grid control reads the file itself
                        // through DataFilePath.
                        xmlGridview.ViewMode = XmlGridview.VIEW_MODE.XML;
                        xmlGridview.DataFilePath = filePath;
                        lblPathFile.Text = "Tài liệu đã chọn: " + filePath;
                    }
                    else if (!string.IsNullOrEmpty(filePath) && fileExt.ToUpper() == ".DOCX")
                    {
                        // The waiting form receives the converter method and is shown modally, so
                        // the code below runs only after it closes. The converter leaves the path
                        // of the resulting PDF in filePathTemp.
                        using (Forms.frm_Waiting frm = new Forms.frm_Waiting(ConvertDocxToPdf))
                        {
                            frm.ShowDialog(this);
                        }
                        // When filePathTemp is empty there is no converted PDF and the viewer
                        // stays closed. The label shows the original Office path because signing
                        // works on that file, not on the PDF copy.
                        if (!string.IsNullOrEmpty(filePathTemp))
                        {
                            pdfViewer.Visible = true;
                            xmlGridview.Visible = false;
                            var document = File.ReadAllBytes(filePathTemp);
                            var fileExists = File.Exists(filePathTemp);
                            pdfViewer.LoadDocument(document);
                            lblPathFile.Text = "Tài liệu đã chọn: " + filePath;
                        }
                    }
                    else if (!string.IsNullOrEmpty(filePath) && fileExt.ToUpper() == ".XLSX")
                    {
                        // Same conversion flow as for .docx, using the spreadsheet converter.
                        using (Forms.frm_Waiting frm = new Forms.frm_Waiting(ConvertXlsxToPdf))
                        {
                            frm.ShowDialog(this);
                        }
                        if (!string.IsNullOrEmpty(filePathTemp))
                        {
                            pdfViewer.Visible = true;
                            xmlGridview.Visible = false;
                            var document = File.ReadAllBytes(filePathTemp);
                            var fileExists = File.Exists(filePathTemp);
                            pdfViewer.LoadDocument(document);
                            lblPathFile.Text = "Tài liệu đã chọn: " + filePath;
                        }
                    }
                    else if (!string.IsNullOrEmpty(filePath) && fileExt.ToUpper() == ".PPTX")
                    {
                        // Same conversion flow as for .docx, using the presentation converter.
                        using (Forms.frm_Waiting frm = new Forms.frm_Waiting(ConvertPtxToPdf))
                        {
                            frm.ShowDialog(this);
                        }
                        if (!string.IsNullOrEmpty(filePathTemp))
                        {
                            pdfViewer.Visible = true;
                            xmlGridview.Visible = false;
                            var document = File.ReadAllBytes(filePathTemp);
                            var fileExists = File.Exists(filePathTemp);
                            pdfViewer.LoadDocument(document);
                            lblPathFile.Text = "Tài liệu đã chọn: " + filePath;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // A failure while reading, converting or loading is logged and reported in one
                // generic message; by this point the viewer may already be closed.
                _logger.Error(ex);
                MessageBox.Show("Lỗi đọc tài liệu. Vui lòng thử lại sau", "Thông báo", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
            }
        }
        /// <summary>
        /// Runs inside the waiting form. The converted PDF path is written into the static
        /// filePathTemp, which is how LoadFile gets the result back from the delegate.
        /// </summary>
        public void ConvertDocxToPdf()
        {
            string fileTemp = string.Empty;
            nConvertData.ConvertDocxToPdf(filePath, out fileTemp);
            filePathTemp = fileTemp;
        }
        /// <summary>
        /// Spreadsheet counterpart of ConvertDocxToPdf; the result reaches LoadFile through
        /// filePathTemp.
        /// </summary>
        public void ConvertXlsxToPdf()
        {
            string fileTemp = string.Empty;
            nConvertData.ConvertXlsxToPdf(filePath, out fileTemp);
            filePathTemp = fileTemp;
        }
        /// <summary>
        /// Presentation counterpart of ConvertDocxToPdf; the result reaches LoadFile through
        /// filePathTemp.
        /// </summary>
        public void ConvertPtxToPdf()
        {
            string fileTemp = string.Empty;
            nConvertData.ConvertPtxToPdf(filePath, out fileTemp);
            filePathTemp = fileTemp;
        }
        /// <summary>
        /// Starts signing the current file, chosen by extension. For a PDF it only enters signing
        /// mode and hooks the viewer's mouse and paint events, so the signature itself is made
        /// later in PdfViewerX_MouseUp. XML and Office files are signed here at once, after the
        /// settings form returns OK.
        /// </summary>
        private void btnSign_Click(object sender, EventArgs e)
        {
            string fileExt = Path.GetExtension(filePath);
            try
            {
                if (!string.IsNullOrEmpty(filePath) && fileExt.ToUpper() == ".PDF")
                {
                    // Green button colours show that signing mode is active; the mouse-up handler
                    // restores them.
                    btnSign.BackColor = Color.DarkSeaGreen;
                    btnSign.ForeColor = Color.White;
                    _icheckSign = true;
                    pdfViewer.MouseDown += PdfViewerX_MouseDown;
                    pdfViewer.MouseUp += PdfViewerX_MouseUp;
                    pdfViewer.MouseMove += PdfViewerX_MouseMove;
                    pdfViewer.Paint+= PdfViewerX_Paint;
                }
                else if (!string.IsNullOrEmpty(filePath) && fileExt.ToUpper() == ".XML")
                {
                    // The default output sits beside the input with "[signed]" before the
                    // extension, e.g. C:\docs\tax.xml becomes C:\docs\tax[signed].xml. The
                    // settings form may change it through savePath.
                    string saveFileSignedPath = Path.Combine(Path.GetDirectoryName(filePath), Path.GetFileNameWithoutExtension(filePath) + "[signed]" + Path.GetExtension(filePath));
                    
                    frm_ConfigSignFile frmConfigSignFile = new frm_ConfigSignFile
                    {
                        savePath = saveFileSignedPath
                    };
                    // Cancelling or closing the form leaves the file untouched. Only OK carries
                    // on, using the certificate chosen in the form.
                    frmConfigSignFile.ShowDialog();
                    if (frmConfigSignFile.DialogResult != DialogResult.OK)
                    {
                        return;
                    }


                    // The signer takes the document as Base64 of its UTF-8 text and returns the
                    // signed document in the same encoding, which is decoded below.
                    string contentBase64 = Convert.ToBase64String(Encoding.UTF8.GetBytes(File.ReadAllText(filePath)));

                    DateTime signTime = DateTime.Now;
                    string invoiceType = "HSoKhaiThue";
                    // Splitting on '/' gives "HSoThueDTu" and "CKyDTu", which are passed to
                    // SignXmlTT78 as nodeSigned and tagSigned.
                    string[] arrayPath = "HSoThueDTu/CKyDTu".Split('/');
                    string nodeSigned = arrayPath[0];
                    string tagSigned = arrayPath[1];
                    // SignXmlTT78 reads the signing time as dd-MM-yyyy HH:mm:ss and writes it into
                    // SigningTime as yyyy-MM-ddTHH:mm:ss.
                    string signTimeXML = signTime.ToString("dd-MM-yyyy HH:mm:ss", CultureInfo.InvariantCulture);
                    string certificateInfo = "";
                    string remark = string.Empty;

                    XmlService xmlService = new XmlService();
                    var xmlContentSigned = xmlService.SignXmlTT78(
                        contentBase64.ToString(),
                        invoiceType,
                        nodeSigned,
                        tagSigned,
                        ref certificateInfo, signTime, signTimeXML, remark, frmConfigSignFile.selectedSigningCert);


                    // Reverses the Base64 encoding of the signer's result to get the signed XML
                    // text.
                    byte[] buffer = Convert.FromBase64String(xmlContentSigned);
                    var xmlString = Encoding.UTF8.GetString(buffer);

                    // Writes the signed XML as text to the chosen path; the original file keeps
                    // its content.
                    File.WriteAllText(frmConfigSignFile.savePath, xmlString);
                    MessageBox.Show("Ký số tài liệu thành công.", "Thông báo", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    // After success the grid shows the signed file and filePath follows it, so
                    // verification and saving now work on the signed output.
                    splitContainer.Panel1Collapsed = true;
                    _icheckSigned = true;
                    xmlGridview.DataFilePath = frmConfigSignFile.savePath;
                    filePath = frmConfigSignFile.savePath;
                    lblPathFile.Text = "Tài liệu đã chọn: " + filePath;
                }
                else if (!string.IsNullOrEmpty(filePath) && fileExt.ToUpper() == ".DOCX" || fileExt.ToUpper() == ".XLSX" || fileExt.ToUpper() == ".PPTX")
                {
                    // Office documents are signed by OfficeSignature, which reads the original
                    // path and writes the chosen output path.
                    NEACSignLib.Office.OfficeSignature officeSign = new NEACSignLib.Office.OfficeSignature();
                    string saveFileSignedPath = Path.Combine(Path.GetDirectoryName(filePath), Path.GetFileNameWithoutExtension(filePath) + "[signed]" + Path.GetExtension(filePath));
                    frm_ConfigSignFile frmConfigSignFile = new frm_ConfigSignFile
                    {
                        savePath = saveFileSignedPath
                    };
                  
                    frmConfigSignFile.ShowDialog();
                    if (frmConfigSignFile.DialogResult != DialogResult.OK)
                    {
                        return;
                    }
                    // The certificate is set on the property before ApplyDigitalSignature is
                    // called.
                    officeSign.DigitalSignatureCertificate = frmConfigSignFile.selectedSigningCert;
                    officeSign.ApplyDigitalSignature(filePath, frmConfigSignFile.savePath);
                    MessageBox.Show("Ký số tài liệu thành công.", "Thông báo", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    splitContainer.Panel1Collapsed = true;
                    // From here on filePath names the signed Office file, while the viewer still
                    // shows the PDF converted from the unsigned one.
                    filePath = frmConfigSignFile.savePath;
                    lblPathFile.Text = "Tài liệu đã chọn: " + filePath;
                }
            }
            catch (Exception ex)
            {
                // The exception text is appended to the message so the user sees the library's
                // reason for the failure.
                _logger.Error(ex);
                MessageBox.Show("Ký số thất bại. Vui lòng thử lại sau.\n" + ex.Message, "Thông báo", MessageBoxButtons.OK, MessageBoxIcon.Hand);
            }
        }
        /// <summary>
        /// In signing mode, a press on a page starts the selection box there. PointInPage gives a
        /// negative index off the pages; that leaves selection off but still stores the index in
        /// _shapshotPage.
        /// </summary>
        private void PdfViewerX_MouseDown(object sender, MouseEventArgs e)
        {
            base.OnMouseDown(e);
            _shapshotPage = pdfViewer.PointInPage(e.Location);
            if (_shapshotPage >= 0 && _icheckSign)
            {
                pdfViewer.Cursor = Cursors.Cross;
                // The start point is kept in page coordinates so that Paint can map it back to
                // pixels for the current view on every repaint.
                _leftTop = pdfViewer.ClientToPage(_shapshotPage, e.Location);
                _rightBottom = _leftTop;
                _isSelectionStarted = true;
            }
        }

        /// <summary>
        /// Ends a drag. In signing mode the box becomes a rectangle, the PDF options form opens
        /// with the page and output path, and on OK the signed output is loaded. Signing mode is
        /// left afterwards whatever the outcome.
        /// </summary>
        private void PdfViewerX_MouseUp(object sender, MouseEventArgs e)
        {
            base.OnMouseUp(e);
            if (_icheckSign)
            {
                try
                {
                    string saveFileSignedPath = Path.Combine(Path.GetDirectoryName(filePath), Path.GetFileNameWithoutExtension(filePath) + "[signed]" + Path.GetExtension(filePath));
                    PointF leftTop, rightBotton;
                    // Normalizing makes the box independent of drag direction. Dragging from (250,
                    // 640) to (100, 700) gives leftTop (100, 700) and rightBottom (250, 640), so X
                    // = 100, Y = 700, rW = 150 and rH = 60.
                    NormalizeSnapshotPoints(out leftTop, out rightBotton);

                    var X = leftTop.X;
                    var Y = leftTop.Y;
                    var rW = rightBotton.X - leftTop.X;
                    var rH = leftTop.Y - rightBotton.Y;
                    // The rectangle's Y is the bottom edge, Y minus rH; with the numbers above the
                    // result is (100, 640, 150, 60). Casting each part to int drops any fraction.
                    Rectangle rect = new Rectangle((int)X, (int)Y - (int)rH, (int)rW, (int)rH);
                    // The viewer counts pages from zero, while the options form receives a page
                    // number that starts at one.
                    int page = _shapshotPage + 1;

                    frm_SignPDFOptions frmSignPDFOptions = new frm_SignPDFOptions
                    {
                        filePath = filePath,
                        savePath = saveFileSignedPath,
                        rect = rect,
                        page = page
                    };
                    // A cancelled form leaves the original document loaded and only ends signing
                    // mode.
                    if (frmSignPDFOptions.ShowDialog() != DialogResult.OK)
                    {
                        _icheckSign = false;
                        btnSign.BackColor = SystemColors.Control;
                        btnSign.ForeColor = Color.Black;
                        return;
                    }
                    _icheckSigned = true;
                    // The form has written the signed file at savePath. That file becomes the
                    // current document and replaces the unsigned one in the viewer.
                    var document = File.ReadAllBytes(frmSignPDFOptions.savePath);
                    var fileExists = File.Exists(frmSignPDFOptions.savePath);
                    pdfViewer.CloseDocument();
                    filePath = frmSignPDFOptions.savePath;
                    pdfViewer.LoadDocument(document);
                    lblPathFile.Text = frmSignPDFOptions.savePath;
                }
                catch (Exception ex)
                {
                    // Failures here are only logged, with no message to the user; the reset below
                    // still runs.
                    _logger.Error(ex);
                }

                _icheckSign = false;
                btnSign.BackColor = SystemColors.Control;
                btnSign.ForeColor = Color.Black;
            }
            // The drag flag is cleared on every mouse-up, also outside signing mode.
            _isSelectionStarted = false;
        }

        /// <summary>
        /// While a selection is running, updates the drag end and repaints. Moves over another page
        /// or the gap between pages are ignored, so the box cannot span pages.
        /// </summary>
        private void PdfViewerX_MouseMove(object sender, MouseEventArgs e)
        {
            base.OnMouseMove(e);
            if (_isSelectionStarted)
            {
                var pageIndex = pdfViewer.PointInPage(e.Location);
                if (pageIndex != _shapshotPage)
                    return;
                _rightBottom = pdfViewer.ClientToPage(_shapshotPage, e.Location);
                pdfViewer.Invalidate();
            }
        }

        /// <summary>
        /// Draws the selection as a red frame over the rendered page whenever signing mode is on
        /// and the last press hit a page.
        /// </summary>
        private void PdfViewerX_Paint(object sender, PaintEventArgs e)
        {
            base.OnPaint(e);
           
            if (_shapshotPage >= 0 && _icheckSign)
            {
                var rect = GetClientRect();
                e.Graphics.DrawRectangle(Pens.Red, rect);
            }
        }

        /// <summary>
        /// Orders the two drag corners. PDF page space has Y growing upwards, so the top-left
        /// corner takes the smaller X and the larger Y, and the bottom-right corner takes the
        /// larger X and the smaller Y.
        /// </summary>
        private void NormalizeSnapshotPoints(out PointF leftTop, out PointF rightBotton)
        {
            leftTop = new PointF(
                Math.Min(_leftTop.X, _rightBottom.X),
                Math.Max(_leftTop.Y, _rightBottom.Y));

            rightBotton = new PointF(
                Math.Max(_leftTop.X, _rightBottom.X),
                Math.Min(_leftTop.Y, _rightBottom.Y));
        }

        /// <summary>
        /// Maps the normalized page box to viewer pixels for drawing. Client Y grows downwards, so
        /// the page top (larger Y) lands at the smaller pixel Y and the height comes out
        /// non-negative.
        /// </summary>
        private Rectangle GetClientRect()
        {
            PointF leftTop, rightBotton;
            NormalizeSnapshotPoints(out leftTop, out rightBotton);

            var topLeft = pdfViewer.PageToClient(_shapshotPage, leftTop);
            var bottomRight = pdfViewer.PageToClient(_shapshotPage, rightBotton);

            return new Rectangle(
                topLeft.X,
                topLeft.Y,
                bottomRight.X - topLeft.X,
                bottomRight.Y - topLeft.Y
                );
        }
        /// <summary>
        /// Builds the text for a visible signature from a template and the signer's certificate.
        /// AppearanceMode "1" gives an empty string. Otherwise the first line is the certificate's
        /// simple name, labelled as signer or organisation depending on OrgProfile. SLabel then
        /// picks labelled or bare extra lines for email, unit, organisation, position and time; an
        /// SLabel other than "0" or "1" leaves only the first line.
        /// </summary>
        private string GetTextSignature(nTemplate temp, X509Certificate2 x509)
        {
            var rSign = string.Empty;
            int itotalSignPos = 0;
            bool isTCNhan = false;
            nInfoCertificate nCert = new nInfoCertificate();
            if (temp.AppearanceMode != "1" )
            {
                rSign = nLabelSignTemplate.lblNhan_NguoiKy_Sign + x509.GetNameInfo(X509NameType.SimpleName, false);
                // With OrgProfile "1" the first line becomes the organisation label plus the name,
                // or the bare name when SLabel is "0". The unit (OU) and organisation (O) from the
                // subject are added to that line after commas when they are present.
                if (temp.OrgProfile == "1")
                {
                    rSign = nLabelSignTemplate.lblTCNhan_Sign + x509.GetNameInfo(X509NameType.SimpleName, false);
                    if (temp.SLabel == "0")
                    {
                        rSign = x509.GetNameInfo(X509NameType.SimpleName, false);
                    }
                    if (temp.SUnit == "1")
                    {
                        var unit = nCert.getOUCertificate(x509.Subject);
                        if (!string.IsNullOrEmpty(unit))
                        {
                            rSign += "," + unit;
                        }
                        itotalSignPos = itotalSignPos + 1;
                    }
                    if (temp.SOrg == "1")
                    {
                        var unit = nCert.getOCertificate(x509.Subject);
                        if (!string.IsNullOrEmpty(unit))
                        {
                            rSign += "," + unit;
                        }
                    }
                    // Records that unit and organisation are already on the first line, so the
                    // labelled block below does not add them again.
                    isTCNhan = true;
                }
                // Labelled layout: each value goes on its own line after its label, except the
                // organisation, which joins the previous line after a comma. Example with
                // OrgProfile "0", SEmail "1", Position "Director" and STime "0": name label plus
                // name, then email label plus email, then position label plus "Director".
                if (temp.SLabel == "1")
                {
                    if (temp.SEmail == "1")
                    {
                        var email = nCert.getEmailCertificate(x509);
                        rSign += Environment.NewLine + nLabelSignTemplate.lblNhan_Email_Sign + email;
                        itotalSignPos = itotalSignPos + 1;
                    }
                    if (temp.SUnit == "1" && isTCNhan == false)
                    {
                        var unit = nCert.getOUCertificate(x509.Subject);
                        if (!string.IsNullOrEmpty(unit))
                        {
                            rSign += Environment.NewLine + nLabelSignTemplate.lblNhan_CoQuan_Sign + unit;
                        }
                        itotalSignPos = itotalSignPos + 1;
                    }
                    if (temp.SOrg == "1" && isTCNhan == false)
                    {
                        var org = nCert.getOCertificate(x509.Subject);
                        if (!string.IsNullOrEmpty(org))
                        {
                            rSign += "," + org;
                        }
                        itotalSignPos = itotalSignPos + 1;
                    }
                    if (!string.IsNullOrEmpty(temp.Position))
                    {
                        rSign += Environment.NewLine + nLabelSignTemplate.lblNhan_ChucVu_Sign + temp.Position;
                        itotalSignPos = itotalSignPos + 1;
                    }

                    if (temp.STime == "1")
                    {
                        // The signing time is the local clock when the text is built, formatted
                        // with the current culture.
                        rSign += Environment.NewLine + nLabelSignTemplate.lblNhan_ThoiGianKy_Sign + DateTime.Now.ToString();
                        itotalSignPos = itotalSignPos + 1;
                    }
                }
                // Bare layout: the same values without labels. The first line is reset to the
                // plain name unless OrgProfile has already built it, and here unit and
                // organisation are appended even when empty.
                if (temp.SLabel == "0")
                {
                    if (!isTCNhan)
                    {
                        rSign = x509.GetNameInfo(X509NameType.SimpleName, false);
                    }
                    if (temp.SEmail == "1")
                    {
                        var email = nCert.getEmailCertificate(x509);
                        rSign += Environment.NewLine + email;
                        itotalSignPos = itotalSignPos + 1;
                    }
                    if (temp.SUnit == "1")
                    {
                        var unit = nCert.getOUCertificate(x509.Subject);
                        rSign += Environment.NewLine + unit;
                        itotalSignPos = itotalSignPos + 1;
                    }
                    if (temp.SOrg == "1")
                    {
                        var org = nCert.getOCertificate(x509.Subject);
                        rSign += "," + org;
                        itotalSignPos = itotalSignPos + 1;
                    }
                    if (!string.IsNullOrEmpty(temp.Position))
                    {
                        rSign += Environment.NewLine + temp.Position;
                        itotalSignPos = itotalSignPos + 1;
                    }
                    if (temp.STime == "1")
                    {
                        rSign += Environment.NewLine + DateTime.Now.ToString();
                        itotalSignPos = itotalSignPos + 1;
                    }
                }
            }

            return rSign;
        }
        /// <summary>
        /// Copies the current file byte for byte to a path the user picks. The filter only changes
        /// what the dialog lists, and nothing happens when no document is open.
        /// </summary>
        private void saveToolStripButton_Click(object sender, EventArgs e)
        {
            try
            {
                string FilePath = filePath;
                if (string.IsNullOrEmpty(FilePath))
                { return; }
                string fileExt = Path.GetExtension(FilePath);
                string fileName = Path.GetFileName(FilePath);

                var savefile = new SaveFileDialog();
                savefile.Filter = "PDF Document|*.pdf|XML Document|*.xml|Office Document|*.docx;*.xlsx;*.pptx"; 
                savefile.Title = "Save File";
                savefile.FileName = Path.GetFileName(FilePath);
                // Only an OK with a non-empty file name writes the copy.
                if (savefile.ShowDialog() == DialogResult.OK && savefile.FileName != "")
                { 
                    var buffer = File.ReadAllBytes(FilePath);
                    File.WriteAllBytes(savefile.FileName, buffer);
                    MessageBox.Show("Lưu tệp tài liệu thành công", "Thông báo", MessageBoxButtons.OK, MessageBoxIcon.Information);
                }
            }
            catch (Exception ex)
            {
                _logger.Error(ex);
                MessageBox.Show("Lưu tệp tài liệu thất bại.\nVui lòng thử lại sau", "Thông báo", MessageBoxButtons.OK, MessageBoxIcon.Hand);
            }
        }
        private void printToolStripButton_Click(object sender, EventArgs e)
        {
            
        }
        /// <summary>
        /// The verify button toggles the results panel. When the panel is hidden, it starts
        /// verification, or requests cancellation if a run is still busy; when the panel is shown,
        /// pressing again only hides it. RunWorkerCompleted opens the panel.
        /// </summary>
        private void btnVerify_Click(object sender, EventArgs e)
        {
            if (splitContainer.Panel1Collapsed)
            {
                if (this.backgroundWorker1.IsBusy)
                {
                    this.backgroundWorker1.CancelAsync();
                }
                else
                {
                    picLoading.Visible = true;
                    lblProcess.Visible = true;
                    // Start the asynchronous operation.
                    this.backgroundWorker1.RunWorkerAsync();
                }
            }
            else
                splitContainer.Panel1Collapsed = true;
        }
        /// <summary>
        /// Reads the signatures of the current file, rebuilds listSignature and fills the tree. It
        /// runs on the worker thread, so changes to treeView go through Invoke onto the UI thread.
        /// XML, PDF and Office files each use their own NEACSignLib class.
        /// </summary>
        public void verifySignature()
        {
          
            _logger.Info("START verifySignature");
            string fileExt = Path.GetExtension(filePath);
            if (fileExt.ToUpper() == ".XML")
            {
                try
                {
                    NEACSignLib.Xml.XmlSignatureSha256 signXml = new XmlSignatureSha256();
                    // With zero signatures the else branch runs, which only adds a root node
                    // showing the count.
                    int cks = signXml.GetNumberOfSignatures(filePath);
                    if (cks > 0)
                    {
                        List<X509Certificate2> certs = new List<X509Certificate2>();
                        listSignature = new List<ListSignature>();
                        List<X509Certificate2> certificates = signXml.GetDigitalSignatureCertificateList(filePath);
                        int iName = 0;
                        // Names are "Signature1", "Signature2" and so on in list order.
                        // treeView_NodeMouseClick rebuilds these names from the node text, so both
                        // formats must stay in step.
                        foreach (X509Certificate2 x509 in certificates)
                        {
                            var signature = new ListSignature
                            {
                                Index = iName,
                                Name = "Signature" + (iName + 1).ToString(),
                                X509 = x509,
                            };
                            listSignature.Add(signature);
                            iName += 1;
                        }
                        treeView.Invoke(new Action(() =>
                        {
                            treeView.Nodes.Clear();
                            treeView.Nodes.Add("Kiểm tra chữ ký");
                            var root = treeView.SelectedNode != null ? treeView.SelectedNode : treeView.Nodes[0];
                            root.Text += " (" + signXml.GetNumberOfSignatures(filePath).ToString() + ")";
                            root.ImageIndex = 0;
                            root.SelectedImageIndex = 0;
                            TreeNode Start = null;
                            TreeNode node = treeView.SelectedNode != null ? treeView.SelectedNode : treeView.Nodes[0];
                            foreach (ListSignature signWMs in listSignature)
                            {
                                // The node text replaces "Signature" with "Chữ ký " and adds the
                                // signer's simple name after ": Ký bởi", e.g. "Signature2" is
                                // shown as "Chữ ký 2: Ký bởi " followed by the name.
                                Start = node.Nodes.Add(signWMs.Name.Replace("Signature", "Chữ ký ") + ": Ký bởi " + signWMs.X509.GetNameInfo(X509NameType.SimpleName, false));
                                Start.ImageIndex = 2;
                                Start.SelectedImageIndex = 2;
                                var boldFont = new Font("Microsoft Sans Serif", 12, FontStyle.Bold, GraphicsUnit.Pixel);
                                Start.NodeFont = boldFont;
                                //Verify chain
                                bool certValid = DigitalCertificate.VerifyDigitalCertificate(signWMs.X509, VerificationType.OnlyLocal) == CertificateStatus.Well;
                                // The certificate check above uses only local stores and changes
                                // only the certificate line. The signature verdict, the icon and
                                // the line about alteration come from VerifyDigitalSignature.
                                if (signXml.VerifyDigitalSignature(filePath, signWMs.X509) == true)
                                {
                                    Start.ImageIndex = 2;
                                    Start.SelectedImageIndex = 2;
                                    TreeNode N1 = Start.Nodes.Add("Chữ ký số hợp lệ.");
                                    N1.ImageIndex = 7;
                                    N1.SelectedImageIndex = 7;
                                    TreeNode N2 = N1.Nodes.Add("Tài liệu chưa bị thay đổi từ khi được ký số.");
                                    N2.ImageIndex = 7;
                                    N2.SelectedImageIndex = 7;
                                    TreeNode N3 = N1.Nodes.Add(certValid ? "Chứng thư số của người ký hợp lệ tại thời điểm ký số." : "Chứng thư số của người ký không hợp lệ.");
                                    N3.ImageIndex = 7;
                                    N3.SelectedImageIndex = 7;
                                }
                                else
                                {
                                    Start.ImageIndex = 5;
                                    Start.SelectedImageIndex = 5;
                                    TreeNode N1 = Start.Nodes.Add("Chữ ký số không hợp lệ.");
                                    N1.ImageIndex = 7;
                                    N1.SelectedImageIndex = 7;
                                    TreeNode N2 = N1.Nodes.Add("Tài liệu đã bị thay đổi.");
                                    N2.ImageIndex = 7;
                                    N2.SelectedImageIndex = 7;
                                    N2.ForeColor = Color.Red;
                                    TreeNode N3 = N1.Nodes.Add(certValid ? "Chứng thư số của người ký hợp lệ." : "Chứng thư số của người ký không hợp lệ.");
                                    N3.ImageIndex = 7;
                                    N3.SelectedImageIndex = 7;
                                }
                                // The details node holds the check time and a node named "Signer"
                                // that the click handler uses to open the certificate dialog.
                                TreeNode N11 = Start.Nodes.Add("Chi tiết");
                                N11.ImageIndex = 7;
                                N11.SelectedImageIndex = 7;
                                TreeNode N21 = N11.Nodes.Add("Thời gian kiểm tra: " + DateTime.Now.ToString());
                                N21.ImageIndex = 7;
                                N21.SelectedImageIndex = 7;
                                TreeNode N31 = N11.Nodes.Add("Chứng thư số của người ký");
                                N31.ImageIndex = 6;
                                N31.SelectedImageIndex = 6;
                                // treeView_NodeMouseClick tests this Name, so the display text may
                                // change but the name must not.
                                N31.Name = "Signer";
                                var font = new Font("Microsoft Sans Serif", 8.25f, FontStyle.Underline, GraphicsUnit.Point);
                                N31.NodeFont = font;
                            }
                            // Expanding the root makes the signature nodes visible without a
                            // click.
                            treeView.Nodes[0].Expand();
                        }));
                    }
                    else
                    {
                        // With no XML signatures only the root with its count is added.
                        treeView.Invoke(new Action(delegate
                        {
                            treeView.Nodes.Add("Kiểm tra chữ ký");
                            var root = treeView.SelectedNode != null ? treeView.SelectedNode : treeView.Nodes[0];
                            root.Text += " (" + cks.ToString() + ")";
                            root.ImageIndex = 0;
                            root.SelectedImageIndex = 0;
                        }));
                    }
                }
                catch (Exception)
                {
                    // Errors in the XML branch are caught and shown as a generic message box
                    // raised from the worker thread.
                    MessageBox.Show("Đã xảy ra lỗi.\nVui lòng kiểm tra lại ", "Thông báo", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                }

            }
            else
            {
                if (fileExt.ToUpper() == ".PDF")
                {
                    NEACSignLib.Pdf.PdfSignature ps = new PdfSignature();
                    // A missing file throws out of verifySignature; BackgroundWorker then ends the
                    // run and passes the exception to RunWorkerCompleted in e.Error.
                    if (!System.IO.File.Exists(filePath))
                        throw new FileNotFoundException();
                    ps.LoadPdfDocument(filePath);
                    treeView.Invoke(new Action(() =>
                    {
                        treeView.Nodes.Clear();
                        // The root shows the number of signatures found in the PDF.
                        var rootNode = new TreeNode("Kiểm tra chữ ký (" + ps.DocumentProperties.DigitalSignatures.Count.ToString() + ")")
                        {
                            ImageIndex = 0,
                            SelectedImageIndex = 0
                        };
                        treeView.Nodes.Add(rootNode);
                        // These nodes are declared outside the loop, and N1 is set in both
                        // branches, so the timestamp note below attaches to the current
                        // signature's verdict node.
                        var Start = new TreeNode();
                        var N1 = new TreeNode();
                        var N11 = new TreeNode();
                        var N12 = new TreeNode();
                        var N13 = new TreeNode();
                        var node = treeView.SelectedNode != null ? treeView.SelectedNode : treeView.Nodes[0];
                        // The list is rebuilt inside Invoke on the UI thread. Names here are the
                        // PDF's own signature names, so a tree click finds an entry only when
                        // swapping "Chữ ký " back to "Signature" gives the same name.
                        listSignature = new List<ListSignature>();
                        // Signatures are listed with the earliest SignatureTime first.
                        foreach (var signWMs in ps.DocumentProperties.DigitalSignatures.OrderBy(x => x.SignatureTime))
                        {
                            var signature = new ListSignature
                            {
                                Name = signWMs.SignatureName,
                                X509 = signWMs.SignatureCertificate
                            };
                            string SignatureTime = signWMs.SignatureTime.ToString();
                            Start = node.Nodes.Add(signWMs.SignatureName.Replace("Signature", "Chữ ký ") + ": Ký bởi " + signWMs.SignatureCertificate.GetNameInfo(X509NameType.SimpleName, false));
                            Start.ImageIndex = 2;
                            Start.SelectedImageIndex = 2;
                            var boldFont = new Font("Microsoft Sans Serif", 12, FontStyle.Bold, GraphicsUnit.Pixel);
                            Start.NodeFont = boldFont;
                            //Verify chain
                            bool certValid = DigitalCertificate.VerifyDigitalCertificate(signWMs.SignatureCertificate, VerificationType.OnlyLocal) == CertificateStatus.Well;
                            // The verdict for PDFs comes from the library's SignatureIsValid flag
                            // rather than a separate verify call.
                            if (signWMs.SignatureIsValid == true)
                            {
                                Start.ImageIndex = 2;
                                Start.SelectedImageIndex = 2;
                                N1 = Start.Nodes.Add("Chữ ký số hợp lệ.");
                                N1.ImageIndex = 7;
                                N1.SelectedImageIndex = 7;
                                TreeNode N2 = N1.Nodes.Add("Tài liệu chưa bị thay đổi từ khi được ký số.");
                                N2.ImageIndex = 7;
                                N2.SelectedImageIndex = 7;
                                TreeNode N3 = N1.Nodes.Add(certValid ? "Chứng thư số của người ký hợp lệ tại thời điểm ký số." : "Chứng thư số của người ký không hợp lệ.");
                                N3.ImageIndex = 7;
                                N3.SelectedImageIndex = 7;
                            }
                            else
                            {
                                Start.ImageIndex = 5;
                                Start.SelectedImageIndex = 5;
                                N1 = Start.Nodes.Add("Chữ ký số không hợp lệ.");
                                N1.ImageIndex = 7;
                                N1.SelectedImageIndex = 7;
                                TreeNode N2 = N1.Nodes.Add("Tài liệu đã bị thay đổi sau khi ký số.");
                                N2.ImageIndex = 7;
                                N2.SelectedImageIndex = 7;
                                N2.ForeColor = Color.Red;
                                TreeNode N3 = N1.Nodes.Add(certValid ? "Chứng thư số của người ký hợp lệ tại thời điểm ký số." : "Chứng thư số của người ký không hợp lệ.");
                                N3.ImageIndex = 7;
                                N3.SelectedImageIndex = 7;
                            }
                            // For a timestamped signature a note goes under the verdict node, and
                            // the TSA certificate is stored so the "Timestamp" node below can open
                            // it.
                            if (signWMs.SignatureIsTimestamped)
                            {
                                TreeNode N5 = N1.Nodes.Add("Chữ ký số có gắn dấu thời gian hợp lệ");
                                N5.ImageIndex = 7;
                                N5.SelectedImageIndex = 7;
                                signature.X509_TSA = signWMs.TimestampInfo.TsaCertificate;
                            }

                            N11 = Start.Nodes.Add("Chi tiết");
                            N11.ImageIndex = 7;
                            N11.SelectedImageIndex = 7;
                            // The signing date is SignatureTime formatted with the current
                            // culture.
                            TreeNode N22 = N11.Nodes.Add("Ngày ký : " + SignatureTime);
                            N22.ImageIndex = 7;
                            N22.SelectedImageIndex = 7;
                            TreeNode N21 = N11.Nodes.Add("Thời gian kiểm tra: " + DateTime.Now.ToString());
                            N21.ImageIndex = 7;
                            N21.SelectedImageIndex = 7;
                            TreeNode N31 = N11.Nodes.Add("Chứng thư số của người ký");
                            N31.ImageIndex = 6;
                            N31.SelectedImageIndex = 6;
                            N31.Name = "Signer";
                            var font = new Font("Microsoft Sans Serif", 8.25f, FontStyle.Underline, GraphicsUnit.Point);
                            N31.NodeFont = font;
                            if (signWMs.SignatureIsTimestamped)
                            {
                                TreeNode N4 = N11.Nodes.Add("Chứng thư số của máy chủ gắn dấu thời gian");
                                N4.ImageIndex = 7;
                                N4.SelectedImageIndex = 7;
                                N4.Name = "Timestamp";
                                var fontTS = new Font("Microsoft Sans Serif", 8.25f, FontStyle.Underline, GraphicsUnit.Point);
                                N4.NodeFont = fontTS;
                            }
                            // Each entry is added after its nodes are built, so listSignature
                            // keeps the same order as the tree.
                            listSignature.Add(signature);
                        }
                        treeView.Nodes[0].Expand();
                    }));
                }
                else if (fileExt.ToUpper() == ".DOCX" || fileExt.ToUpper() == ".XLSX" || fileExt.ToUpper() == ".PPTX")
                {
                    try
                    {
                        NEACSignLib.Office.OfficeSignature officeSign = new OfficeSignature();
                        // Zero signatures go to the else branch, which clears the tree and shows
                        // only the count.
                        int cks = officeSign.GetNumberOfSignatures(filePath);
                        if (cks > 0)
                        {
                            listSignature = new List<ListSignature>();
                            treeView.Invoke(new Action(() =>
                            {
                                treeView.Nodes.Clear();
                                treeView.Nodes.Add("Kiểm tra chữ ký");
                                var root = treeView.SelectedNode != null ? treeView.SelectedNode : treeView.Nodes[0];
                                root.Text += " (" + officeSign.GetNumberOfSignatures(filePath).ToString() + ")";
                                root.ImageIndex = 0;
                                root.SelectedImageIndex = 0;
                                TreeNode Start = null;
                                TreeNode node = treeView.SelectedNode != null ? treeView.SelectedNode : treeView.Nodes[0];
                                // Office signatures are addressed by an index starting at one, and
                                // the same i is used for the certificate, the verification and the
                                // date; cks = 2 gives calls with i = 1 and i = 2.
                                for (int i = 1; i <= cks; i++)
                                {
                                    X509Certificate2 x509 = officeSign.GetDigitalSignatureCertificate(filePath, i);
                                    var signature = new ListSignature
                                    {
                                        Name = "Signature" + i.ToString(),
                                        X509 = x509,
                                    };
                                    listSignature.Add(signature);
                                    // The display text "Chữ ký i" maps back to "Signature" plus i,
                                    // the Name stored just above.
                                    Start = node.Nodes.Add("Chữ ký " + i.ToString() + ": Ký bởi " + x509.GetNameInfo(X509NameType.SimpleName, false));

                                    var boldFont = new Font("Microsoft Sans Serif", 12, FontStyle.Bold, GraphicsUnit.Pixel);
                                    Start.NodeFont = boldFont;
                                    //Verify chain
                                    bool certValid = DigitalCertificate.VerifyDigitalCertificate(x509, VerificationType.OnlyLocal) == CertificateStatus.Well;
                                    // VerifyDigitalSignature returns a status string, and only the
                                    // exact value "Success" counts as valid.
                                    if (officeSign.VerifyDigitalSignature(filePath, i) == "Success")
                                    {
                                        Start.ImageIndex = 2;
                                        Start.SelectedImageIndex = 2;
                                        TreeNode N1 = Start.Nodes.Add("Chữ ký số hợp lệ.");
                                        N1.ImageIndex = 7;
                                        N1.SelectedImageIndex = 7;
                                        TreeNode N2 = N1.Nodes.Add("Tài liệu chưa bị thay đổi từ khi được ký số.");
                                        N2.ImageIndex = 7;
                                        N2.SelectedImageIndex = 7;
                                        TreeNode N3 = N1.Nodes.Add(certValid ? "Chứng thư số của người ký hợp lệ tại thời điểm ký số." : "Chứng thư số của người ký không hợp lệ.");
                                        N3.ImageIndex = 7;
                                        N3.SelectedImageIndex = 7;
                                    }
                                    else
                                    {
                                        Start.ImageIndex = 5;
                                        Start.SelectedImageIndex = 5;
                                        TreeNode N1 = Start.Nodes.Add("Chữ ký số không hợp lệ.");
                                        N1.ImageIndex = 7;
                                        N1.SelectedImageIndex = 7;
                                        TreeNode N2 = N1.Nodes.Add("Tài liệu đã bị thay đổi.");
                                        N2.ImageIndex = 7;
                                        N2.SelectedImageIndex = 7;
                                        N2.ForeColor = Color.Red;
                                        TreeNode N3 = N1.Nodes.Add(certValid ? "Chứng thư số của người ký hợp lệ." : "Chứng thư số của người ký không hợp lệ.");
                                        N3.ImageIndex = 7;
                                        N3.SelectedImageIndex = 7;
                                    }

                                    TreeNode N11 = Start.Nodes.Add("Chi tiết");
                                    N11.ImageIndex = 7;
                                    N11.SelectedImageIndex = 7;
                                    TreeNode N22 = N11.Nodes.Add("Ngày ký : " + officeSign.GetDateSign(filePath, i));
                                    N22.ImageIndex = 7;
                                    N22.SelectedImageIndex = 7;
                                    TreeNode N21 = N11.Nodes.Add("Thời gian kiểm tra: " + DateTime.Now.ToString());
                                    N21.ImageIndex = 7;
                                    N21.SelectedImageIndex = 7;
                                    TreeNode N31 = N11.Nodes.Add("Chứng thư số của người ký");
                                    N31.ImageIndex = 6;
                                    N31.SelectedImageIndex = 6;
                                    N31.Name = "Signer";
                                    var font = new Font("Microsoft Sans Serif", 8.25f, FontStyle.Underline, GraphicsUnit.Point);
                                    N31.NodeFont = font;
                                }
                                treeView.Nodes[0].Expand();
                            }));
                        }
                        else
                        {
                            // With no Office signatures the tree is cleared and only the root with
                            // its count is added.
                            treeView.Invoke(new Action(() =>
                            {
                                treeView.Nodes.Clear();
                                TreeNode root = treeView.Nodes.Add("Kiểm tra chữ ký (" + cks.ToString() + ")");
                                root.ImageIndex = 0;
                                root.SelectedImageIndex = 0;
                            }));
                        }
                    }
                    catch (Exception)
                    {
                        // Errors in the Office branch are caught and shown as the same generic
                        // message box as for XML.
                        MessageBox.Show("Đã xảy ra lỗi.\nVui lòng kiểm tra lại ", "Thông báo", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                    }

                }
            }
        }
        /// <summary>
        /// Worker body: runs the verification, then reports 100 percent so that ProgressChanged can
        /// hide the spinner before completion.
        /// </summary>
        private void backgroundWorker1_DoWork(object sender, DoWorkEventArgs e)
        {  
            verifySignature();
            backgroundWorker1.ReportProgress(100);
        }
        /// <summary>
        /// BackgroundWorker raises this on the thread that started the run, here the UI thread, so
        /// the control can be touched directly. The spinner stays visible if a cancellation was
        /// requested.
        /// </summary>
        private void backgroundWorker1_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            // The progress percentage is a property of e
            if (!backgroundWorker1.CancellationPending)
            {
                picLoading.Visible = false;
            }
        }

        /// <summary>
        /// Runs on the UI thread after DoWork ends, also when it threw. Flipping the panel opens it
        /// for a run started from the collapsed state, and lblProcess is hidden here while
        /// picLoading is hidden in ProgressChanged.
        /// </summary>
        private void backgroundWorker1_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if (splitContainer.Panel1Collapsed)
            {
                splitContainer.Panel1Collapsed = false;
            }
            else
            {
                splitContainer.Panel1Collapsed = true;
            }
            lblProcess.Visible = false;
        }

        /// <summary>
        /// Opens a certificate dialog when a "Signer" or "Timestamp" node is clicked. The second
        /// element of FullPath is the signature node text: "Chữ ký 1: Ký bởi X" becomes
        /// "Signature1: Ký bởi X" and then "Signature1", which is matched against the names in
        /// listSignature. Clicking the root gives a single path element and is ignored.
        /// </summary>
        private void treeView_NodeMouseClick(object sender, TreeNodeMouseClickEventArgs e)
        {
            string[] path = e.Node.FullPath.Split(treeView.PathSeparator.ToCharArray());
            if (path.Count() > 1)
            {
                string signName = path[1].ToString().Replace("Chữ ký ", "Signature");
                // The text is cut at the first colon, so colons inside the signer name do not
                // affect the match.
                string signNameSub = signName.Substring(0, signName.IndexOf(":"));
                if (e.Node.Name.ToString() == "Signer")
                {
                    foreach (ListSignature signWMs in listSignature)
                    {
                        if (signWMs.Name == signNameSub)
                        {
                            showDetailCertificate(signWMs.X509);
                        }
                    }
                }
                // Timestamp nodes exist only for timestamped PDF signatures, which are also the
                // only entries where X509_TSA is set.
                if (e.Node.Name.ToString() == "Timestamp")
                {
                    foreach (ListSignature signWMs in listSignature)
                    {
                        if (signWMs.Name == signNameSub)
                        {
                            showDetailCertificate(signWMs.X509_TSA);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Shows the standard Windows certificate dialog for a new X509Certificate2 built from the
        /// given one. Any failure is logged and reported to the user instead of being thrown.
        /// </summary>
        private void showDetailCertificate(X509Certificate2 x509)
        {
            try
            {

                X509Certificate2UI.DisplayCertificate(new X509Certificate2(x509));
            }
            catch (Exception ex)
            {
                _logger.Error(ex);
                MessageBox.Show("Có lỗi xảy ra khi xem chứng thư số.", "Thông báo", MessageBoxButtons.OK, MessageBoxIcon.Hand);
            }
        }
    }
}

namespace dalbeLix.UC
{
    partial class uc_sign
    {
        private System.ComponentModel.IContainer components = null;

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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(uc_sign));
            this.pdfToolStripPrint = new Patagames.Pdf.Net.Controls.WinForms.ToolBars.PdfToolStrip();
            this.openToolStripButton = new System.Windows.Forms.ToolStripButton();
            this.saveToolStripButton = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.pdfToolStripPages = new Patagames.Pdf.Net.Controls.WinForms.ToolBars.PdfToolStripPages();
            this.pdfViewer = new Patagames.Pdf.Net.Controls.WinForms.PdfViewer();
            this.pdfToolStripViewModes = new Patagames.Pdf.Net.Controls.WinForms.ToolBars.PdfToolStripViewModes();
            this.pdfToolStripZoomEx = new Patagames.Pdf.Net.Controls.WinForms.ToolBars.PdfToolStripZoomEx();
            this.splitContainer = new System.Windows.Forms.SplitContainer();
            this.treeView = new System.Windows.Forms.TreeView();
            this.imageList1 = new System.Windows.Forms.ImageList(this.components);
            this.lblPathFile = new System.Windows.Forms.Label();
            this.btnVerify = new System.Windows.Forms.Button();
            this.btnSign = new System.Windows.Forms.Button();
            this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripSeparator3 = new System.Windows.Forms.ToolStripSeparator();
            this.picLoading = new System.Windows.Forms.PictureBox();
            this.lblProcess = new System.Windows.Forms.Label();
            this.xmlGridview = new XmlGridview();
            this.pdfToolStripPrint.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer)).BeginInit();
            this.splitContainer.Panel1.SuspendLayout();
            this.splitContainer.Panel2.SuspendLayout();
            this.splitContainer.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.picLoading)).BeginInit();
            this.SuspendLayout();
            // 
            // pdfToolStripPrint
            // 
            this.pdfToolStripPrint.AutoSize = false;
            this.pdfToolStripPrint.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.openToolStripButton,
            this.saveToolStripButton,
            this.toolStripSeparator1});
            this.pdfToolStripPrint.Location = new System.Drawing.Point(0, 0);
            this.pdfToolStripPrint.Name = "pdfToolStripPrint";
            this.pdfToolStripPrint.PdfViewer = null;
            this.pdfToolStripPrint.Size = new System.Drawing.Size(954, 35);
            this.pdfToolStripPrint.TabIndex = 0;
            this.pdfToolStripPrint.Text = "pdfToolStrip1";
            // 
            // openToolStripButton
            // 
            this.openToolStripButton.AutoSize = false;
            this.openToolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.openToolStripButton.Image = global::dalbeLix.Properties.Resources.open_filex24;
            this.openToolStripButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.openToolStripButton.Name = "openToolStripButton";
            this.openToolStripButton.Size = new System.Drawing.Size(23, 32);
            this.openToolStripButton.Text = "&Open";
            this.openToolStripButton.ToolTipText = "Mở";
            this.openToolStripButton.Click += new System.EventHandler(this.openToolStripButton_Click);
            // 
            // saveToolStripButton
            // 
            this.saveToolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.saveToolStripButton.Image = ((System.Drawing.Image)(resources.GetObject("saveToolStripButton.Image")));
            this.saveToolStripButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.saveToolStripButton.Name = "saveToolStripButton";
            this.saveToolStripButton.Size = new System.Drawing.Size(23, 32);
            this.saveToolStripButton.Text = "&Save";
            this.saveToolStripButton.ToolTipText = "Lưu";
            this.saveToolStripButton.Click += new System.EventHandler(this.saveToolStripButton_Click);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new System.Drawing.Size(6, 35);
            // 
            // pdfToolStripPages
            // 
            this.pdfToolStripPages.AutoSize = false;
            this.pdfToolStripPages.Dock = System.Windows.Forms.DockStyle.None;
            this.pdfToolStripPages.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.pdfToolStripPages.Location = new System.Drawing.Point(65, 5);
            this.pdfToolStripPages.Name = "pdfToolStripPages";
            this.pdfToolStripPages.PdfViewer = this.pdfViewer;
            this.pdfToolStripPages.Size = new System.Drawing.Size(229, 25);
            this.pdfToolStripPages.TabIndex = 1;
            this.pdfToolStripPages.Text = "pdfToolStripPages1";
            // 
            // pdfViewer
            // 
            this.pdfViewer.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.pdfViewer.BackColor = System.Drawing.SystemColors.Control;
            this.pdfViewer.CurrentIndex = -1;
            this.pdfViewer.CurrentPageHighlightColor = System.Drawing.Color.FromArgb(170, 70, 130, 180);
            this.pdfViewer.Document = null;
            this.pdfViewer.FormHighlightColor = System.Drawing.Color.Transparent;
            this.pdfViewer.FormsBlendMode = Patagames.Pdf.Enums.BlendTypes.FXDIB_BLEND_MULTIPLY;
            this.pdfViewer.LoadingIconText = "Loading...";
            this.pdfViewer.Location = new System.Drawing.Point(3, 3);
            this.pdfViewer.MouseMode = Patagames.Pdf.Net.Controls.WinForms.MouseModes.Default;
            this.pdfViewer.Name = "pdfViewer";
            this.pdfViewer.OptimizedLoadThreshold = 1000;
            this.pdfViewer.Padding = new System.Windows.Forms.Padding(10);
            this.pdfViewer.PageAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.pdfViewer.PageAutoDispose = true;
            this.pdfViewer.PageBackColor = System.Drawing.Color.White;
            this.pdfViewer.PageBorderColor = System.Drawing.Color.Black;
            this.pdfViewer.PageMargin = new System.Windows.Forms.Padding(10);
            this.pdfViewer.PageSeparatorColor = System.Drawing.Color.Gray;
            this.pdfViewer.RenderFlags = Patagames.Pdf.Enums.RenderFlags.FPDF_LCD_TEXT | Patagames.Pdf.Enums.RenderFlags.FPDF_NO_CATCH;
            this.pdfViewer.ShowCurrentPageHighlight = true;
            this.pdfViewer.ShowLoadingIcon = true;
            this.pdfViewer.ShowPageSeparator = true;
            this.pdfViewer.Size = new System.Drawing.Size(708, 651);
            this.pdfViewer.SizeMode = Patagames.Pdf.Net.Controls.WinForms.SizeModes.FitToWidth;
            this.pdfViewer.TabIndex = 3;
            this.pdfViewer.TextSelectColor = System.Drawing.Color.FromArgb(70, 70, 130, 180);
            this.pdfViewer.TilesCount = 2;
            this.pdfViewer.UseProgressiveRender = true;
            this.pdfViewer.ViewMode = Patagames.Pdf.Net.Controls.WinForms.ViewModes.Vertical;
            this.pdfViewer.Zoom = 1F;
            // 
            // pdfToolStripViewModes
            // 
            this.pdfToolStripViewModes.Dock = System.Windows.Forms.DockStyle.None;
            this.pdfToolStripViewModes.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.pdfToolStripViewModes.Location = new System.Drawing.Point(277, 4);
            this.pdfToolStripViewModes.Name = "pdfToolStripViewModes";
            this.pdfToolStripViewModes.PdfViewer = this.pdfViewer;
            this.pdfToolStripViewModes.Size = new System.Drawing.Size(168, 27);
            this.pdfToolStripViewModes.TabIndex = 2;
            this.pdfToolStripViewModes.Text = "pdfToolStripViewModes1";
            // 
            // pdfToolStripZoomEx
            // 
            this.pdfToolStripZoomEx.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.pdfToolStripZoomEx.Location = new System.Drawing.Point(0, 694);
            this.pdfToolStripZoomEx.Name = "pdfToolStripZoomEx";
            this.pdfToolStripZoomEx.PdfViewer = this.pdfViewer;
            this.pdfToolStripZoomEx.Size = new System.Drawing.Size(954, 25);
            this.pdfToolStripZoomEx.TabIndex = 4;
            this.pdfToolStripZoomEx.Text = "pdfToolStripZoomEx1";
            this.pdfToolStripZoomEx.ZoomLevel = new float[] {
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
            // splitContainer
            // 
            this.splitContainer.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.splitContainer.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainer.Location = new System.Drawing.Point(0, 35);
            this.splitContainer.Name = "splitContainer";
            // 
            // splitContainer.Panel1
            // 
            this.splitContainer.Panel1.Controls.Add(this.treeView);
            // 
            // splitContainer.Panel2
            // 
            this.splitContainer.Panel2.BackColor = System.Drawing.SystemColors.Control;
            this.splitContainer.Panel2.Controls.Add(this.xmlGridview);
            this.splitContainer.Panel2.Controls.Add(this.pdfViewer);
            this.splitContainer.Size = new System.Drawing.Size(954, 659);
            this.splitContainer.SplitterDistance = 234;
            this.splitContainer.TabIndex = 5;
            // 
            // treeView
            // 
            this.treeView.BackColor = System.Drawing.Color.White;
            this.treeView.Dock = System.Windows.Forms.DockStyle.Fill;
            this.treeView.ImageIndex = 0;
            this.treeView.ImageList = this.imageList1;
            this.treeView.Location = new System.Drawing.Point(0, 0);
            this.treeView.Name = "treeView";
            this.treeView.SelectedImageIndex = 0;
            this.treeView.Size = new System.Drawing.Size(232, 657);
            this.treeView.TabIndex = 1;
            this.treeView.NodeMouseClick += new System.Windows.Forms.TreeNodeMouseClickEventHandler(this.treeView_NodeMouseClick);
            // 
            // imageList1
            // 
            this.imageList1.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList1.ImageStream")));
            this.imageList1.TransparentColor = System.Drawing.Color.Transparent;
            this.imageList1.Images.SetKeyName(0, "delivery.png");
            this.imageList1.Images.SetKeyName(1, "certificate.png");
            this.imageList1.Images.SetKeyName(2, "checkx16.png");
            this.imageList1.Images.SetKeyName(3, "closex16.png");
            this.imageList1.Images.SetKeyName(4, "information.png");
            this.imageList1.Images.SetKeyName(5, "alert.png");
            // 
            // lblPathFile
            // 
            this.lblPathFile.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lblPathFile.AutoEllipsis = true;
            this.lblPathFile.Location = new System.Drawing.Point(239, 697);
            this.lblPathFile.Name = "lblPathFile";
            this.lblPathFile.Size = new System.Drawing.Size(712, 22);
            this.lblPathFile.TabIndex = 7;
            this.lblPathFile.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // btnVerify
            // 
            this.btnVerify.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnVerify.BackColor = System.Drawing.Color.White;
            this.btnVerify.FlatAppearance.BorderColor = System.Drawing.Color.LimeGreen;
            this.btnVerify.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnVerify.Image = global::dalbeLix.Properties.Resources.contractx161;
            this.btnVerify.Location = new System.Drawing.Point(837, 4);
            this.btnVerify.Name = "btnVerify";
            this.btnVerify.Size = new System.Drawing.Size(113, 27);
            this.btnVerify.TabIndex = 6;
            this.btnVerify.Text = "  Kiểm tra chữ ký";
            this.btnVerify.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.btnVerify.UseVisualStyleBackColor = false;
            this.btnVerify.Click += new System.EventHandler(this.btnVerify_Click);
            // 
            // btnSign
            // 
            this.btnSign.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnSign.BackColor = System.Drawing.Color.White;
            this.btnSign.FlatAppearance.BorderColor = System.Drawing.Color.LimeGreen;
            this.btnSign.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnSign.Image = global::dalbeLix.Properties.Resources.markerx16;
            this.btnSign.Location = new System.Drawing.Point(734, 5);
            this.btnSign.Name = "btnSign";
            this.btnSign.Size = new System.Drawing.Size(96, 26);
            this.btnSign.TabIndex = 5;
            this.btnSign.Text = "  Ký số";
            this.btnSign.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.btnSign.UseVisualStyleBackColor = false;
            this.btnSign.Click += new System.EventHandler(this.btnSign_Click);
            // 
            // toolStripSeparator2
            // 
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            this.toolStripSeparator2.Size = new System.Drawing.Size(6, 25);
            // 
            // toolStripSeparator3
            // 
            this.toolStripSeparator3.Name = "toolStripSeparator3";
            this.toolStripSeparator3.Size = new System.Drawing.Size(6, 25);
            // 
            // picLoading
            // 
            this.picLoading.Image = global::dalbeLix.Properties.Resources.loading;
            this.picLoading.Location = new System.Drawing.Point(448, 2);
            this.picLoading.Name = "picLoading";
            this.picLoading.Size = new System.Drawing.Size(33, 32);
            this.picLoading.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.picLoading.TabIndex = 8;
            this.picLoading.TabStop = false;
            // 
            // lblProcess
            // 
            this.lblProcess.AutoSize = true;
            this.lblProcess.BackColor = System.Drawing.SystemColors.Control;
            this.lblProcess.Location = new System.Drawing.Point(488, 12);
            this.lblProcess.Name = "lblProcess";
            this.lblProcess.Size = new System.Drawing.Size(120, 13);
            this.lblProcess.TabIndex = 9;
            this.lblProcess.Text = "Đang kiểm tra chữ ký ...";
            // 
            // xmlGridview
            // 
            this.xmlGridview.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.xmlGridview.DataFilePath = "";
            this.xmlGridview.DataSetTableIndex = 0;
            this.xmlGridview.Location = new System.Drawing.Point(3, -2);
            this.xmlGridview.Name = "xmlGridview";
            this.xmlGridview.Size = new System.Drawing.Size(708, 660);
            this.xmlGridview.TabIndex = 4;
            this.xmlGridview.ViewMode = XmlGridview.VIEW_MODE.XML;
            // 
            // uc_sign
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.Controls.Add(this.lblProcess);
            this.Controls.Add(this.picLoading);
            this.Controls.Add(this.lblPathFile);
            this.Controls.Add(this.btnVerify);
            this.Controls.Add(this.btnSign);
            this.Controls.Add(this.splitContainer);
            this.Controls.Add(this.pdfToolStripZoomEx);
            this.Controls.Add(this.pdfToolStripViewModes);
            this.Controls.Add(this.pdfToolStripPages);
            this.Controls.Add(this.pdfToolStripPrint);
            this.Name = "uc_sign";
            this.Size = new System.Drawing.Size(954, 719);
            this.Load += new System.EventHandler(this.uc_signpdf_Load);
            this.pdfToolStripPrint.ResumeLayout(false);
            this.pdfToolStripPrint.PerformLayout();
            this.splitContainer.Panel1.ResumeLayout(false);
            this.splitContainer.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer)).EndInit();
            this.splitContainer.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.picLoading)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        private Patagames.Pdf.Net.Controls.WinForms.ToolBars.PdfToolStrip pdfToolStripPrint;
        private System.Windows.Forms.ToolStripButton openToolStripButton;
        private System.Windows.Forms.ToolStripButton saveToolStripButton;
        private Patagames.Pdf.Net.Controls.WinForms.ToolBars.PdfToolStripPages pdfToolStripPages;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
        private Patagames.Pdf.Net.Controls.WinForms.ToolBars.PdfToolStripViewModes pdfToolStripViewModes;
        private System.Windows.Forms.SplitContainer splitContainer;
        public System.Windows.Forms.Button btnSign;
        public System.Windows.Forms.Button btnVerify;
        private System.Windows.Forms.Label lblPathFile;
        private XmlGridview xmlGridview;
        private System.Windows.Forms.TreeView treeView;
        private System.Windows.Forms.ImageList imageList1;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator2;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator3;
        private System.Windows.Forms.PictureBox picLoading;
        private System.Windows.Forms.Label lblProcess;
        public Patagames.Pdf.Net.Controls.WinForms.PdfViewer pdfViewer;
        public Patagames.Pdf.Net.Controls.WinForms.ToolBars.PdfToolStripZoomEx pdfToolStripZoomEx;
    }
}

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Printing;
using System.Reflection;
using System.Windows.Forms;
using FarPoint.Win.Spread;
using TAX.HTKK.Utilities.Core;
using TAX.HTKK.Utilities.Entity;

namespace HTKK
{
    /// <summary>
    /// Print options of a declaration (WinDoWorkEvent.WinDoWorkPrint): printer, preview or
    /// print, all pages or a list ("1,3-4"); the report grid is then printed by SpreadPrint2
    /// with the barcodes it is given.
    /// </summary>
    public class frmHTKKPrintOption : Form
    {
        private FpSpread reportSpread;
        private string[] arrBarcode;
        private Label lblPrinter;
        private ComboBox cboPrinter;
        private RadioButton rdXemTruoc;
        private RadioButton rdIn;
        private Label lblTrang;
        private TextBox txtTrang;
        private Button btnDongY;
        private Button btnDong;
        private IContainer components = null;

        public frmHTKKPrintOption(FpSpread reportSpread, string[] arrBarcode)
        {
            InitializeComponent();
            this.reportSpread = reportSpread;
            this.arrBarcode = arrBarcode;
            try
            {
                foreach (string printer in PrinterSettings.InstalledPrinters)
                    cboPrinter.Items.Add(printer);
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
            }
            PrinterSettings settings = new PrinterSettings();
            if (cboPrinter.Items.Contains(settings.PrinterName))
                cboPrinter.SelectedItem = settings.PrinterName;
            else if (cboPrinter.Items.Count > 0)
                cboPrinter.SelectedIndex = 0;
        }

        /// <summary>"1,3-4" gives 1, 3, 4; an empty text gives an empty list (every page).</summary>
        public static List<int> ParsePages(string text)
        {
            List<int> pages = new List<int>();
            foreach (string part in (text ?? "").Split(new[] { ',', ';' }, StringSplitOptions.RemoveEmptyEntries))
            {
                string[] range = part.Split('-');
                int from, to;
                if (range.Length == 1 && int.TryParse(range[0].Trim(), out from))
                    pages.Add(from);
                else if (range.Length == 2 && int.TryParse(range[0].Trim(), out from) && int.TryParse(range[1].Trim(), out to))
                    for (int i = from; i <= to; i++)
                        pages.Add(i);
            }
            return pages;
        }

        private void btnDongY_Click(object sender, EventArgs e)
        {
            try
            {
                PrintDocument printDoc = new PrintDocument();
                // The pages SpreadPrint2 prints: sheets with data, not the trailing Header sheet,
                // counted in the part of the printer's page it draws them into.
                SpreadPrint2.SetPageSizes(printDoc, cboPrinter.Text);
                int totalPage = 0;
                List<HTKKCMCSheetInfo> infos = WinSettings.ToKhaiInfo.SheetInfos;
                using (Graphics g = CreateGraphics())
                    for (int i = 0; i < reportSpread.Sheets.Count && i < infos.Count; i++)
                        if (reportSpread.Sheets[i].Visible && infos[i] != null && !infos[i].IsEmptySheet && reportSpread.Sheets[i].SheetName.ToLower() != "header")
                            totalPage += reportSpread.GetOwnerPrintPageCount(g, reportSpread.Sheets[i].PrintInfo.Orientation == PrintOrientation.Landscape
                                ? SpreadPrint2.rectLandscape : SpreadPrint2.rectPortrait, i);
                SpreadPrint2.setMlNs(reportSpread, printDoc);
                SpreadPrint2 print = new SpreadPrint2(reportSpread, printDoc, cboPrinter.Text, arrBarcode,
                    Math.Max(totalPage, 1), ParsePages(txtTrang.Text), rdIn.Checked);
                print.PrintPreview(this);
                this.Close();
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
            }
        }

        private void btnDong_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
                components.Dispose();
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.lblPrinter = new Label();
            this.cboPrinter = new ComboBox();
            this.rdXemTruoc = new RadioButton();
            this.rdIn = new RadioButton();
            this.lblTrang = new Label();
            this.txtTrang = new TextBox();
            this.btnDongY = new Button();
            this.btnDong = new Button();
            this.SuspendLayout();
            this.lblPrinter.Location = new Point(12, 15);
            this.lblPrinter.Name = "lblPrinter";
            this.lblPrinter.Size = new Size(70, 20);
            this.lblPrinter.Text = "Máy in";
            this.cboPrinter.Location = new Point(90, 12);
            this.cboPrinter.Name = "cboPrinter";
            this.cboPrinter.Size = new Size(260, 21);
            this.cboPrinter.DropDownStyle = ComboBoxStyle.DropDownList;
            this.rdXemTruoc.Location = new Point(90, 42);
            this.rdXemTruoc.Name = "rdXemTruoc";
            this.rdXemTruoc.Size = new Size(100, 20);
            this.rdXemTruoc.Text = "Xem trước";
            this.rdXemTruoc.Checked = true;
            this.rdIn.Location = new Point(200, 42);
            this.rdIn.Name = "rdIn";
            this.rdIn.Size = new Size(100, 20);
            this.rdIn.Text = "In";
            this.lblTrang.Location = new Point(12, 72);
            this.lblTrang.Name = "lblTrang";
            this.lblTrang.Size = new Size(70, 20);
            this.lblTrang.Text = "Trang";
            this.txtTrang.Location = new Point(90, 70);
            this.txtTrang.Name = "txtTrang";
            this.txtTrang.Size = new Size(260, 20);
            this.btnDongY.Location = new Point(100, 105);
            this.btnDongY.Name = "btnDongY";
            this.btnDongY.Size = new Size(80, 25);
            this.btnDongY.Text = "Đồng ý";
            this.btnDongY.Click += new EventHandler(this.btnDongY_Click);
            this.btnDong.Location = new Point(190, 105);
            this.btnDong.Name = "btnDong";
            this.btnDong.Size = new Size(80, 25);
            this.btnDong.Text = "Đóng";
            this.btnDong.Click += new EventHandler(this.btnDong_Click);
            this.ClientSize = new Size(370, 142);
            this.Controls.AddRange(new Control[] { this.lblPrinter, this.cboPrinter, this.rdXemTruoc, this.rdIn, this.lblTrang, this.txtTrang, this.btnDongY, this.btnDong });
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmHTKKPrintOption";
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "In tờ khai";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}

/*
 * A window whose only content is a docked spreadsheet control; when it first loads, it fills that
 * control from the report templates and sheet settings held in WinSettings.ToKhaiInfo.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using FarPoint.Win.Spread;
using TAX.HTKK.Utilities.Core;

namespace HTKK
{
    public class frmHTKKReport : Form
    {
        private FpSpread winFpSpreadReport;
        private SheetView winFpSpreadReport_Sheet1;
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// The Load handler is attached inside InitializeComponent, so file loading waits until the
        /// form is first shown.
        /// </summary>
        public frmHTKKReport()
        {
            InitializeComponent();
        }

        //Load file
        private void frmHTKKReport_Load(object sender, EventArgs e)
        {
            // Templates go into the spreadsheet first, and the sheet settings are passed on for
            // display only afterwards.
            bool check = WinFnProcess.WinLoadFromFile(winFpSpreadReport, WinSettings.ToKhaiInfo.ReportTemplates);

            WinSpreadProcess.fpSpDisplayReport(winFpSpreadReport, WinSettings.ToKhaiInfo.SheetInfos);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmHTKKReport));
            this.winFpSpreadReport = new FpSpread();
            this.winFpSpreadReport_Sheet1 = new SheetView();
            ((System.ComponentModel.ISupportInitialize)(this.winFpSpreadReport)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.winFpSpreadReport_Sheet1)).BeginInit();
            this.SuspendLayout();
            // 
            // winFpSpreadReport
            // 
            this.winFpSpreadReport.AccessibleDescription = "";
            this.winFpSpreadReport.Dock = DockStyle.Fill;
            this.winFpSpreadReport.Location = new System.Drawing.Point(0, 0);
            this.winFpSpreadReport.Name = "winFpSpreadReport";
            this.winFpSpreadReport.Sheets.AddRange(new SheetView[] { this.winFpSpreadReport_Sheet1 });
            this.winFpSpreadReport.Size = new System.Drawing.Size(1013, 634);
            this.winFpSpreadReport.TabIndex = 0;
            // 
            // winFpSpreadReport_Sheet1
            // 
            this.winFpSpreadReport_Sheet1.Reset();
            this.winFpSpreadReport_Sheet1.SheetName = "Sheet1";
            // 
            // frmHTKKReport
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(1013, 634);
            this.Controls.Add(this.winFpSpreadReport);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "frmHTKKReport";
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "frmHTKKReport";
            this.Load += new EventHandler(this.frmHTKKReport_Load);
            ((System.ComponentModel.ISupportInitialize)(this.winFpSpreadReport)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.winFpSpreadReport_Sheet1)).EndInit();
            this.ResumeLayout(false);
        }
    }
}

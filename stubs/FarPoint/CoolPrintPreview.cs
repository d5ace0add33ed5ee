// Stands in for the print preview dialog (CoolPrintPreview.CoolPrintPreviewDialog) that SpreadPrint2
// shows: a plain dialog that prints the document through the framework's PreviewPrintController
// (which under Mono needs an installed printer) and shows the pages it drew, one under the other.
using System;
using System.Drawing;
using System.Drawing.Printing;
using System.Windows.Forms;

namespace CoolPrintPreview
{
    public class CoolPrintPreviewDialog : Form
    {
        readonly FlowLayoutPanel pages = new FlowLayoutPanel { Dock = DockStyle.Fill, AutoScroll = true, FlowDirection = FlowDirection.TopDown, WrapContents = false };

        public CoolPrintPreviewDialog()
        {
            Text = "Print preview";
            ClientSize = new Size(880, 900);
            var close = new Button { Text = "Close", Dock = DockStyle.Top, DialogResult = DialogResult.Cancel };
            CancelButton = close;
            Controls.Add(pages);
            Controls.Add(close);
        }

        public PrintDocument Document { get; set; }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            var preview = new PreviewPrintController();
            Document.PrintController = preview;
            Document.Print();
            foreach (PreviewPageInfo page in preview.GetPreviewPageInfo())
                pages.Controls.Add(new PictureBox { Image = page.Image, SizeMode = PictureBoxSizeMode.AutoSize, BorderStyle = BorderStyle.FixedSingle });
        }
    }
}

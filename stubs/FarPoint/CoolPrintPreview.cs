// Stands in for the print preview dialog (CoolPrintPreview.CoolPrintPreviewDialog) that SpreadPrint2
// shows: a plain dialog around the framework's PrintPreviewControl.
using System.Drawing.Printing;
using System.Windows.Forms;

namespace CoolPrintPreview
{
    public class CoolPrintPreviewDialog : Form
    {
        readonly PrintPreviewControl preview = new PrintPreviewControl { Dock = DockStyle.Fill };

        public CoolPrintPreviewDialog()
        {
            Text = "Print preview";
            Controls.Add(preview);
        }

        public PrintDocument Document { get => preview.Document; set => preview.Document = value; }
    }
}

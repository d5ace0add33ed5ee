using System.Windows.Forms;

namespace HTKK
{
    /// <summary>
    /// The search screen's period of a monthly declaration (WinSettings.DictMapCotrols["M"]):
    /// from month txtBegin to month txtEnd, "MM/yyyy".
    /// </summary>
    public class UcKyThang : UserControl
    {
        private Label lblBegin;
        /// <summary>
        /// The mask "00/0000" has the '/' as a literal, so the user types six digits, month then
        /// year.
        /// </summary>
        private MaskedTextBox txtBegin;
        private Label lblEnd;
        private MaskedTextBox txtEnd;

        public UcKyThang()
        {
            InitializeComponent();
        }

        private void InitializeComponent()
        {
            this.lblBegin = new Label();
            this.txtBegin = new MaskedTextBox();
            this.lblEnd = new Label();
            this.txtEnd = new MaskedTextBox();
            this.SuspendLayout();
            this.lblBegin.Location = new System.Drawing.Point(10, 9);
            this.lblBegin.Name = "lblBegin";
            this.lblBegin.Size = new System.Drawing.Size(70, 20);
            this.lblBegin.Text = "Từ tháng:";
            this.txtBegin.Location = new System.Drawing.Point(85, 6);
            this.txtBegin.Mask = "00/0000";
            this.txtBegin.Name = "txtBegin";
            this.txtBegin.Size = new System.Drawing.Size(70, 20);
            this.lblEnd.Location = new System.Drawing.Point(170, 9);
            this.lblEnd.Name = "lblEnd";
            this.lblEnd.Size = new System.Drawing.Size(70, 20);
            this.lblEnd.Text = "Đến tháng:";
            this.txtEnd.Location = new System.Drawing.Point(245, 6);
            this.txtEnd.Mask = "00/0000";
            this.txtEnd.Name = "txtEnd";
            this.txtEnd.Size = new System.Drawing.Size(70, 20);
            this.Controls.Add(this.lblBegin);
            this.Controls.Add(this.txtBegin);
            this.Controls.Add(this.lblEnd);
            this.Controls.Add(this.txtEnd);
            this.Name = "UcKyThang";
            this.Size = new System.Drawing.Size(400, 32);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}

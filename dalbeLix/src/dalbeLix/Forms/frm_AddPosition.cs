using System;
using System.Windows.Forms;

namespace dalbeLix.Forms
{
    /// <summary>
    /// Asks for the signer's position (chức vụ) that frm_Config shows in a signature template.
    /// Modal; ChucVu holds what was typed when the dialog closes.
    /// </summary>
    public class frm_AddPosition : Form
    {
        private TextBox txtChucVu;

        public string ChucVu { get { return txtChucVu.Text.Trim(); } }

        public frm_AddPosition()
        {
            this.Text = "Chức vụ";
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.StartPosition = FormStartPosition.CenterParent;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.ClientSize = new System.Drawing.Size(320, 90);
            Label lbl = new Label() { Text = "Chức vụ của người ký:", Left = 12, Top = 12, AutoSize = true };
            txtChucVu = new TextBox() { Left = 12, Top = 32, Width = 296 };
            Button btnOK = new Button() { Text = "Đồng ý", Left = 228, Top = 60, Width = 80, DialogResult = DialogResult.OK };
            this.Controls.AddRange(new Control[] { lbl, txtChucVu, btnOK });
            this.AcceptButton = btnOK;
        }
    }
}

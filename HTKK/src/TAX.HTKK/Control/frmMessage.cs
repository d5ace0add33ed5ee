using System;
using System.Drawing;
using System.Windows.Forms;
using TAX.HTKK.Utilities.Core;

namespace TAX.HTKK.Utilities.Control
{
    /// <summary>
    /// The program's message box. The text is message code of Message.xml (or given as is);
    /// type "3" informs, "5"/"6" ask; buttons "2" are Yes/No (type "6": Yes/No/Cancel, as the
    /// save-before-closing questions read it), any other one OK.
    /// Yes tells that the user agreed, Cancel that he refused (type "6": went back) or closed the box.
    /// </summary>
    public class frmMessage : Form
    {
        public bool Yes;
        public bool Cancel = true;
        private readonly Button btnYes = new Button();
        private readonly Button btnNo = new Button();
        private readonly Button btnCancel = new Button();
        private readonly Label lblMessage = new Label();

        public frmMessage(string code, string type, string buttons)
            : this(code, "", type, buttons, "Thông báo") { }

        public frmMessage(string code, string type, string buttons, string title)
            : this(code, "", type, buttons, title) { }

        public frmMessage(string code, string text, string type, string buttons, string title)
        {
            Text = title;
            Name = "frmMessage";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterScreen;
            MaximizeBox = MinimizeBox = false;
            ShowInTaskbar = false;
            ClientSize = new Size(420, 150);
            lblMessage.Name = "lblMessage";
            lblMessage.Text = string.IsNullOrEmpty(code) ? text : (HTKKFile.GetMessage(code) + (string.IsNullOrEmpty(text) ? "" : " " + text)).Trim();
            if (lblMessage.Text == "")
                lblMessage.Text = code;
            lblMessage.SetBounds(15, 15, 390, 85);
            bool ask = buttons == "2";
            bool three = ask && type == "6";
            btnYes.Name = "btnYes";
            btnYes.Text = ask ? "Có" : "Đồng ý";
            btnYes.SetBounds(three ? 70 : ask ? 120 : 170, 110, 80, 27);
            btnYes.Click += (s, e) => { Yes = true; Cancel = false; Close(); };
            btnNo.Name = "btnNo";
            btnNo.Text = "Không";
            btnNo.SetBounds(three ? 170 : 220, 110, 80, 27);
            btnNo.Visible = ask;
            btnNo.Click += (s, e) => { Yes = false; Cancel = !three; Close(); };
            btnCancel.Name = "btnCancel";
            btnCancel.Text = "Hủy";
            btnCancel.SetBounds(270, 110, 80, 27);
            btnCancel.Visible = three;
            btnCancel.Click += (s, e) => { Yes = false; Cancel = true; Close(); };
            Controls.Add(lblMessage);
            Controls.Add(btnYes);
            Controls.Add(btnNo);
            Controls.Add(btnCancel);
            AcceptButton = btnYes;
            CancelButton = three ? btnCancel : ask ? btnNo : btnYes;
        }

        /// <summary>Labels the two buttons as a choice to go on (Yes) or go back (No).</summary>
        public void setLabelButton()
        {
            btnYes.Text = "Tiếp tục";
            btnNo.Text = "Quay lại";
        }
    }

    /// <summary>A message with a long text (a list of errors) under it.</summary>
    public class frmMessageForm : Form
    {
        /// <summary>The user chose Yes (type "5" asks; other types only inform).</summary>
        public bool Yes;

        public frmMessageForm(string code, string type, string title, string details)
        {
            Text = title;
            StartPosition = FormStartPosition.CenterScreen;
            ClientSize = new Size(560, 380);
            Label lbl = new Label { Text = HTKKFile.GetMessage(code), Dock = DockStyle.Top, Height = 40 };
            TextBox txt = new TextBox { Multiline = true, ReadOnly = true, ScrollBars = ScrollBars.Both, Dock = DockStyle.Fill, Text = details };
            FlowLayoutPanel buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, Height = 34, FlowDirection = FlowDirection.RightToLeft };
            Button ok = new Button { Text = type == "5" ? "Có" : "Đóng" };
            ok.Click += (s, e) => { Yes = type == "5"; Close(); };
            buttons.Controls.Add(ok);
            if (type == "5")
            {
                Button no = new Button { Text = "Không" };
                no.Click += (s, e) => Close();
                buttons.Controls.Add(no);
            }
            Controls.Add(txt);
            Controls.Add(lbl);
            Controls.Add(buttons);
        }
    }
}

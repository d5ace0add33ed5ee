using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace TAX.HTKK.Utilities.Core
{
    /// <summary>
    /// A small "please wait" window that runs DoWork with Argument once it shows. The work runs
    /// on the window's thread, as it works on the grid; the window closes with OK, or with
    /// Abort and the exception in Result.Error.
    /// </summary>
    public class ProgressForm : Form
    {
        public delegate void DoWorkEventHandler(ProgressForm sender, DoWorkEventArgs e);

        public event DoWorkEventHandler DoWork;
        public object Argument { get; set; }
        public RunWorkerCompletedEventArgs Result { get; private set; }

        public ProgressForm(string text)
        {
            Text = "";
            FormBorderStyle = FormBorderStyle.FixedToolWindow;
            StartPosition = FormStartPosition.CenterScreen;
            ControlBox = false;
            ShowInTaskbar = false;
            ClientSize = new Size(300, 70);
            Controls.Add(new Label { Text = text, Dock = DockStyle.Fill, TextAlign = ContentAlignment.MiddleCenter });
            Shown += (s, e) => Run();
        }

        private void Run()
        {
            Application.DoEvents();
            DoWorkEventArgs args = new DoWorkEventArgs(Argument);
            try
            {
                DoWork?.Invoke(this, args);
                Result = new RunWorkerCompletedEventArgs(args.Result, null, args.Cancel);
                DialogResult = args.Cancel ? DialogResult.Cancel : DialogResult.OK;
            }
            catch (Exception ex)
            {
                Result = new RunWorkerCompletedEventArgs(null, ex, false);
                DialogResult = DialogResult.Abort;
            }
        }
    }
}

using MetroFramework.Forms;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Threading.Tasks;
using System.Windows.Forms;

/// <summary>
/// Wait dialog that runs the given action on a thread-pool task and closes itself when the task
/// ends.
/// </summary>
public sealed class ProgressForm : MetroForm
{

    private Action _taskDelegate;
    private System.ComponentModel.IContainer components;
    private MetroFramework.Controls.MetroProgressSpinner progressSpinner;
    private Label lblWaiting;

    public Action GetAction()
    {
        return _taskDelegate;
    }
    public void SetAction(Action value)
    {
        _taskDelegate = value;
    }
    public ProgressForm(Action taskDelegate)
    {
        InitializeComponent();
        // The action is required; null throws before the form can be shown.
        if (taskDelegate == null)
            throw new ArgumentNullException();

        this.SetAction(taskDelegate);
    }
    protected override void OnLoad(EventArgs e)
    {
        base.OnLoad(e);
        // The action is read once here, so SetAction after load has no effect. The continuation
        // closes the form on the UI context after success or fault alike.
        Task.Factory.StartNew(GetAction())
          .ContinueWith(t =>
          {
              if (t.IsFaulted)
              {
                  MessageBox.Show(this, t.Exception.GetBaseException().Message, Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
                  DialogResult = DialogResult.Abort;
              }
              Close();
          }, TaskScheduler.FromCurrentSynchronizationContext());
    }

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
        System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ProgressForm));
        this.progressSpinner = new MetroFramework.Controls.MetroProgressSpinner();
        this.lblWaiting = new Label();
        this.SuspendLayout();
        //
        //progressSpinner
        //
        this.progressSpinner.Location = new System.Drawing.Point(82, 57);
        this.progressSpinner.Maximum = 100;
        this.progressSpinner.Name = "progressSpinner";
        this.progressSpinner.Size = new System.Drawing.Size(60, 47);
        this.progressSpinner.Speed = 3f;
        this.progressSpinner.TabIndex = 1;
        this.progressSpinner.UseSelectable = true;
        //
        //lblWaiting
        //
        this.lblWaiting.AutoSize = true;
        this.lblWaiting.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
        this.lblWaiting.Location = new System.Drawing.Point(24, 27);
        this.lblWaiting.Name = "lblWaiting";
        this.lblWaiting.Size = new System.Drawing.Size(81, 16);
        this.lblWaiting.TabIndex = 2;
        this.lblWaiting.Text = "Please wait";
        //
        //WaitingForm
        //
        this.AutoScaleDimensions = new System.Drawing.SizeF(6f, 13f);
        this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        this.ClientSize = new System.Drawing.Size(235, 119);
        this.Controls.Add(this.lblWaiting);
        this.Controls.Add(this.progressSpinner);
        this.Icon = ((System.Drawing.Icon)(resources.GetObject("$Icon")));
        this.MaximizeBox = false;
        this.MinimizeBox = false;
        this.Name = "WaitingForm";
        this.Resizable = false;
        this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
        this.ResumeLayout(false);
        this.PerformLayout();
    }
}

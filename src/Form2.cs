/*
 * Builds a fixed, topmost confirmation dialog whose OK and Cancel buttons set DialogResult, with
 * the label's format placeholder filled by an action name read from Form1's resources.
 */
using System;
using System.Windows.Forms;

namespace PowerDialog
{
    /// <summary>
    /// Asks to confirm the timer's action before it runs. The index is Form1's comboBox1 index
    /// (0 power off, 1 restart, 2 standby, 3 hibernate), so the action is named by that list's text.
    /// </summary>
    public class Form2 : System.Windows.Forms.Form
    {
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Label lblMessage;
        private System.Windows.Forms.Button btnOK;
        private System.Windows.Forms.Button btnCancel;

        public Form2(int index)
        {
            InitializeComponent();
            System.ComponentModel.ComponentResourceManager items = new System.ComponentModel.ComponentResourceManager(typeof(Form1));
            // Item 0 is stored under comboBox1.Items with no suffix, and later items carry their
            // index. So index 2 reads comboBox1.Items2, resolved in the current UI culture.
            this.lblMessage.Text = String.Format(this.lblMessage.Text, items.GetString("comboBox1.Items" + (index == 0 ? "" : index.ToString())));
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Form2));
            this.lblMessage = new System.Windows.Forms.Label();
            this.btnOK = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // lblMessage
            // 
            resources.ApplyResources(this.lblMessage, "lblMessage");
            this.lblMessage.Name = "lblMessage";
            // 
            // btnOK
            // 
            this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            resources.ApplyResources(this.btnOK, "btnOK");
            this.btnOK.Name = "btnOK";
            this.btnOK.UseVisualStyleBackColor = true;
            // 
            // btnCancel
            // 
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            resources.ApplyResources(this.btnCancel, "btnCancel");
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            // 
            // Form2
            // 
            this.AcceptButton = this.btnOK;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.lblMessage);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "Form2";
            this.ShowInTaskbar = false;
            this.TopMost = true;
            this.ResumeLayout(false);

        }
    }
}

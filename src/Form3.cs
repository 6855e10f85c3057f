/*
 * Shows a settings dialog that preselects the language and form size held in the given Ini. OK
 * copies the selected items into that same Ini and saves it as XML, while Cancel only closes.
 */
using System;
using System.Windows.Forms;

namespace PowerDialog
{
    /// <summary>
    /// Settings for the next start. OK writes the choices into the Ini it was given and saves it
    /// to the file Form1 loads: the executable's name with ".ini", in the working folder.
    /// A language that is not in the list, such as the resolved "Default", shows as "Default".
    /// </summary>
    public class Form3 : System.Windows.Forms.Form
    {
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Label lblLanguage;
        private System.Windows.Forms.ComboBox cmbLanguage;
        private System.Windows.Forms.Label lblFormSize;
        private System.Windows.Forms.ComboBox cmbFormSize;
        private System.Windows.Forms.Button btnOK;
        private System.Windows.Forms.Button btnCancel;
        private Ini myIni;

        public Form3(Ini ini)
        {
            InitializeComponent();
            this.myIni = ini;
            // IndexOf gives -1 for a value not in the list, and Math.Max turns that into 0. So an
            // unknown language such as "fr-FR" selects Default, and an unknown size selects
            // Normal.
            this.cmbLanguage.SelectedIndex = Math.Max(0, this.cmbLanguage.Items.IndexOf(ini.Language));
            this.cmbFormSize.SelectedIndex = Math.Max(0, this.cmbFormSize.Items.IndexOf(ini.FormSize));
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Form3));
            this.lblLanguage = new System.Windows.Forms.Label();
            this.cmbLanguage = new System.Windows.Forms.ComboBox();
            this.lblFormSize = new System.Windows.Forms.Label();
            this.cmbFormSize = new System.Windows.Forms.ComboBox();
            this.btnOK = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // lblLanguage
            // 
            resources.ApplyResources(this.lblLanguage, "lblLanguage");
            this.lblLanguage.Name = "lblLanguage";
            // 
            // cmbLanguage
            // 
            this.cmbLanguage.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbLanguage.Items.AddRange(new object[] {
            "Default",
            "ja-JP",
            "en-US"});
            resources.ApplyResources(this.cmbLanguage, "cmbLanguage");
            this.cmbLanguage.Name = "cmbLanguage";
            // 
            // lblFormSize
            // 
            resources.ApplyResources(this.lblFormSize, "lblFormSize");
            this.lblFormSize.Name = "lblFormSize";
            // 
            // cmbFormSize
            // 
            this.cmbFormSize.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbFormSize.Items.AddRange(new object[] {
            "Normal",
            "Large"});
            resources.ApplyResources(this.cmbFormSize, "cmbFormSize");
            this.cmbFormSize.Name = "cmbFormSize";
            // 
            // btnOK
            // 
            this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            resources.ApplyResources(this.btnOK, "btnOK");
            this.btnOK.Name = "btnOK";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            resources.ApplyResources(this.btnCancel, "btnCancel");
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            // 
            // Form3
            // 
            this.AcceptButton = this.btnOK;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.cmbFormSize);
            this.Controls.Add(this.lblFormSize);
            this.Controls.Add(this.cmbLanguage);
            this.Controls.Add(this.lblLanguage);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "Form3";
            this.ShowInTaskbar = false;
            this.ResumeLayout(false);

        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            // The constructor leaves an item selected and DropDownList allows no free text, so
            // both casts read one of the listed strings.
            myIni.Language = (string)this.cmbLanguage.SelectedItem;
            myIni.FormSize = (string)this.cmbFormSize.SelectedItem;
            myIni.SaveXml(System.IO.Path.GetFileNameWithoutExtension(Application.ExecutablePath) + ".ini");
        }
    }
}

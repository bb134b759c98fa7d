/*
 * Dialog that collects a name, a comment and a retain flag. Save and Cancel both just close the
 * form without setting a DialogResult, so the caller reads VersionName, VersionComment and Retain
 * after it closes.
 */
using System;
using System.Windows.Forms;
using Telerik.WinControls.UI;
using Telerik.WinControls;

namespace storybox
{
    public partial class SaveVersion : RadForm
    {
        private System.ComponentModel.IContainer components;
        private RadTextBox txtName;
        private RadTextBox txtComment;
        private RadLabel radLabel1;
        private RadLabel radLabel2;
        private RadButton btnSave;
        private RadButton btnCancel;
        private RadCheckBox chkRetain;

        public SaveVersion()
        {
            InitializeComponent();
        }

        private void radTextBox2_TextChanged(object sender, EventArgs e)
        {

        }

        public string VersionName
        {
            get { return txtName.Text; }
        }

        public string VersionComment
        {
            get { return txtComment.Text; }
        }

        public bool Retain
        {
            // True only when the checkbox is fully on. Off and indeterminate both give false.
            get { return this.chkRetain.ToggleState == Telerik.WinControls.Enumerations.ToggleState.On; }
        }

        private void btnSave_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        protected override void Dispose(bool disposing)
        {
            // Designer-created components are disposed only during explicit disposal, before the
            // base form cleans up.
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}

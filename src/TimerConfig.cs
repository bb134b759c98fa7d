/*
 * A small top-most dialog that asks for a time in a masked hours:minutes:seconds box and reports
 * the result through DialogResult and Time. It starts as Cancel, so only pressing Enter yields OK,
 * and Escape cancels explicitly.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Telerik.WinControls;

namespace storybox
{
    public class TimerConfig : Telerik.WinControls.UI.RadForm
    {
        private System.ComponentModel.IContainer components;
        private Telerik.WinControls.UI.RadMaskedEditBox radMaskedEditBox1;

        public TimerConfig()
        {
            InitializeComponent();
            DialogResult = DialogResult.Cancel;
        }

        public String Time
        {
            get
            {
                String t = radMaskedEditBox1.Text;
                // Unfilled mask positions may appear as underscores, so they are turned into
                // zeros; for example "1_:3_:00" reads as "10:30:00".
                t = t.Replace('_', '0');
                return t;
            }
            set
            {
                radMaskedEditBox1.Text = value;
            }
        }

        private void TimerConfig_Load(object sender, EventArgs e)
        {
            System.Drawing.Point p = Program.appForm.TimerConfigStartLocation;
            // Subtracting Height puts the dialog's bottom edge at the stored start point, so the
            // dialog opens just above it.
            this.Location = new System.Drawing.Point(p.X, p.Y - Height);
        }

        private void radMaskedEditBox1_KeyPress(object sender, KeyPressEventArgs e)
        {

        }

        private void radMaskedEditBox1_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Return)
            {
                // Marking the key as handled and suppressed keeps Enter from reaching the edit
                // box, which accepts Return.
                e.Handled = true;
                e.SuppressKeyPress = true;
                DialogResult = DialogResult.OK;;
                Close();
            }
            else if (e.KeyCode == Keys.Escape)
            {
                e.Handled = true;
                e.SuppressKeyPress = true;
                DialogResult = DialogResult.Cancel;
                Close();
            }
        }

        #region INITIALIZATION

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
            this.radMaskedEditBox1 = new Telerik.WinControls.UI.RadMaskedEditBox();
            ((System.ComponentModel.ISupportInitialize)(this.radMaskedEditBox1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
            this.SuspendLayout();
            // 
            // radMaskedEditBox1
            // 
            this.radMaskedEditBox1.AcceptsReturn = true;
            this.radMaskedEditBox1.AllowPromptAsInput = false;
            this.radMaskedEditBox1.AutoSize = true;
            this.radMaskedEditBox1.Culture = new System.Globalization.CultureInfo("en-US");
            this.radMaskedEditBox1.Location = new System.Drawing.Point(12, 10);
            this.radMaskedEditBox1.Mask = "90:00:00";
            this.radMaskedEditBox1.MaskType = Telerik.WinControls.UI.MaskType.Standard;
            this.radMaskedEditBox1.Name = "radMaskedEditBox1";
            this.radMaskedEditBox1.PlaceHolder = '0';
            this.radMaskedEditBox1.PromptChar = '0';
            this.radMaskedEditBox1.Size = new System.Drawing.Size(100, 20);
            this.radMaskedEditBox1.TabIndex = 1;
            this.radMaskedEditBox1.TabStop = false;
            this.radMaskedEditBox1.Text = "00:00:00";
            this.radMaskedEditBox1.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.radMaskedEditBox1.Value = "  :  : ";
            this.radMaskedEditBox1.KeyDown += new System.Windows.Forms.KeyEventHandler(this.radMaskedEditBox1_KeyDown);
            this.radMaskedEditBox1.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.radMaskedEditBox1_KeyPress);
            // 
            // TimerConfig
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(126, 42);
            this.ControlBox = false;
            this.Controls.Add(this.radMaskedEditBox1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.Name = "TimerConfig";
            this.RootElement.ApplyShapeToControl = true;
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
            this.Text = "Set Time";
            this.ThemeName = "ControlDefault";
            this.TopMost = true;
            this.Load += new System.EventHandler(this.TimerConfig_Load);
            ((System.ComponentModel.ISupportInitialize)(this.radMaskedEditBox1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
    }
}

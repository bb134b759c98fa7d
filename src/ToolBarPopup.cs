/*
 * Borderless popup window that shows one strip of toolbar items and hides itself instead of
 * closing. Callers add items with AddButton and place the form. When the form becomes visible, it
 * sizes itself to the items' combined width and moves left by half its width and up by its full
 * height. Losing activation, or mouse capture on the bar, hides it.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using Telerik.WinControls.UI;
using Telerik.WinControls;

namespace storybox
{
    public class ToolBarPopup : RadForm
    {
        private System.ComponentModel.IContainer components;
        private Telerik.WinControls.UI.RadCommandBar commandBar;
        private Telerik.WinControls.UI.CommandBarRowElement commandBarRowElement1;
        private Telerik.WinControls.UI.CommandBarStripElement commandStrip;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        /// <summary>
        /// Designer layout: the strip's grip and overflow button are collapsed, so only the added
        /// items show.
        /// </summary>
        private void InitializeComponent()
        {
            this.commandBar = new Telerik.WinControls.UI.RadCommandBar();
            this.commandBarRowElement1 = new Telerik.WinControls.UI.CommandBarRowElement();
            this.commandStrip = new Telerik.WinControls.UI.CommandBarStripElement();
            ((System.ComponentModel.ISupportInitialize)(this.commandBar)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
            this.SuspendLayout();
            // 
            // commandBar
            // 
            this.commandBar.AutoSize = true;
            this.commandBar.Dock = System.Windows.Forms.DockStyle.Top;
            this.commandBar.Location = new System.Drawing.Point(1, 1);
            this.commandBar.Name = "commandBar";
            this.commandBar.Rows.AddRange(new Telerik.WinControls.UI.CommandBarRowElement[] {
            this.commandBarRowElement1});
            this.commandBar.Size = new System.Drawing.Size(424, 30);
            this.commandBar.TabIndex = 0;
            this.commandBar.Text = "radCommandBar1";
            // 
            // commandBarRowElement1
            // 
            this.commandBarRowElement1.DisplayName = null;
            this.commandBarRowElement1.MinSize = new System.Drawing.Size(25, 25);
            this.commandBarRowElement1.Strips.AddRange(new Telerik.WinControls.UI.CommandBarStripElement[] {
            this.commandStrip});
            this.commandBarRowElement1.LostMouseCapture += new System.Windows.Forms.MouseEventHandler(this.commandBarRowElement1_LostMouseCapture);
            // 
            // commandStrip
            // 
            this.commandStrip.AutoSizeMode = Telerik.WinControls.RadAutoSizeMode.WrapAroundChildren;
            this.commandStrip.DisplayName = "commandBarStripElement1";
            this.commandStrip.FitToSizeMode = Telerik.WinControls.RadFitToSizeMode.FitToParentContent;
            this.commandStrip.FloatingForm = null;
            this.commandStrip.Name = "commandBarStripElement1";
            this.commandStrip.StretchHorizontally = true;
            this.commandStrip.Text = "";
            ((Telerik.WinControls.UI.RadCommandBarGrip)(this.commandStrip.GetChildAt(0))).Visibility = Telerik.WinControls.ElementVisibility.Collapsed;
            ((Telerik.WinControls.UI.RadCommandBarOverflowButton)(this.commandStrip.GetChildAt(2))).Visibility = Telerik.WinControls.ElementVisibility.Collapsed;
            // 
            // ToolBarPopup
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(426, 85);
            this.Controls.Add(this.commandBar);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "ToolBarPopup";
            this.Padding = new System.Windows.Forms.Padding(1);
            this.RootElement.ApplyShapeToControl = true;
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.Text = "ToolBarPopup";
            this.ThemeName = "ControlDefault";
            this.ThemeNameChanged += new Telerik.WinControls.ThemeNameChangedEventHandler(this.ToolBarPopup_ThemeNameChanged);
            this.Deactivate += new System.EventHandler(this.ToolBarPopup_Deactivate);
            this.Load += new System.EventHandler(this.ToolBarPopup_Load);
            this.Shown += new System.EventHandler(this.ToolBarPopup_Shown);
            this.VisibleChanged += new System.EventHandler(this.ToolBarPopup_VisibleChanged);
            this.Leave += new System.EventHandler(this.ToolBarPopup_Leave);
            ((System.ComponentModel.ISupportInitialize)(this.commandBar)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        public ToolBarPopup()
        {
            InitializeComponent();
            // Width is recalculated from the items in Load and each time the form becomes visible.
            this.Width = 1024;
        }
        private void ToolBarPopup_Load(object sender, EventArgs e)
        {
            this.Height = commandBar.Height;
            int sum = 0;
            int maxheight = 0;
            foreach (RadCommandBarBaseItem item in commandStrip.Items)
            {
                sum += item.Size.Width + 1;
                if (maxheight < item.Size.Height)
                    maxheight = item.Size.Height;
            }
            this.Width = sum + 1;
            this.Height = maxheight + 1;
        }
        public void AddButton(RadCommandBarBaseItem button)
        {
            commandStrip.Items.Add(button);
        }

        private void commandBarRowElement1_LostMouseCapture(object sender, MouseEventArgs e)
        {
            Hide();
        }
        private void ToolBarPopup_Shown(object sender, EventArgs e)
        {
        }
        private void ToolBarPopup_Deactivate(object sender, EventArgs e)
        {
            Hide();
        }
        private void ToolBarPopup_Leave(object sender, EventArgs e)
        {
        }
        private void ToolBarPopup_VisibleChanged(object sender, EventArgs e)
        {
            
            // Each show shifts the form from its current Left and Top, so callers must set the
            // location before every show. For example, Left 500 with a width of 200 ends at 400.
            if (Visible)
            {
                // recalc size
                Height = commandBar.Height + Padding.Top + Padding.Bottom;
                int sum = 0;
                foreach (RadCommandBarBaseItem item in commandStrip.Items)
                {
                    sum += item.Size.Width + 1;
                }
                Width = sum + 1;
                Left = Left - (Width / 2);
                Top = Top - (Height);
            }
            
        }
        private void ToolBarPopup_ThemeNameChanged(object source, ThemeNameChangedEventArgs args)
        {
        }
    }
}

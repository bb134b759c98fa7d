namespace storybox
{
    partial class Export
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            Telerik.WinControls.UI.GridViewTextBoxColumn gridViewTextBoxColumn1 = new Telerik.WinControls.UI.GridViewTextBoxColumn();
            Telerik.WinControls.UI.GridViewCheckBoxColumn gridViewCheckBoxColumn1 = new Telerik.WinControls.UI.GridViewCheckBoxColumn();
            Telerik.WinControls.UI.GridViewTextBoxColumn gridViewTextBoxColumn2 = new Telerik.WinControls.UI.GridViewTextBoxColumn();
            this.btnExport = new Telerik.WinControls.UI.RadButton();
            this.btnCancel = new Telerik.WinControls.UI.RadButton();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.radPropertyGrid1 = new Telerik.WinControls.UI.RadPropertyGrid();
            this.gridDocs = new Telerik.WinControls.UI.RadGridView();
            this.lstProfile = new Telerik.WinControls.UI.RadDropDownList();
            this.btnSaveProfile = new Telerik.WinControls.UI.RadButton();
            this.btnDeleteProfile = new Telerik.WinControls.UI.RadButton();
            this.radLabel1 = new Telerik.WinControls.UI.RadLabel();
            ((System.ComponentModel.ISupportInitialize)(this.btnExport)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.btnCancel)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.radPropertyGrid1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridDocs)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.lstProfile)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.btnSaveProfile)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.btnDeleteProfile)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.radLabel1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
            this.SuspendLayout();
            // 
            // btnExport
            // 
            this.btnExport.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btnExport.Location = new System.Drawing.Point(284, 442);
            this.btnExport.Name = "btnExport";
            this.btnExport.Size = new System.Drawing.Size(75, 23);
            this.btnExport.TabIndex = 0;
            this.btnExport.Text = "&Export";
            this.btnExport.Click += new System.EventHandler(this.btnExport_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(365, 442);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.TabIndex = 1;
            this.btnCancel.Text = "&Cancel";
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // radPropertyGrid1
            // 
            this.radPropertyGrid1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left)));
            this.radPropertyGrid1.ItemSpacing = 0;
            this.radPropertyGrid1.Location = new System.Drawing.Point(3, 32);
            this.radPropertyGrid1.Name = "radPropertyGrid1";
            this.radPropertyGrid1.PropertySort = System.Windows.Forms.PropertySort.Categorized;
            this.radPropertyGrid1.Size = new System.Drawing.Size(356, 404);
            this.radPropertyGrid1.TabIndex = 17;
            this.radPropertyGrid1.SelectedObjectChanged += new Telerik.WinControls.UI.PropertyGridSelectedObjectChangedEventHandler(this.radPropertyGrid1_SelectedObjectChanged);
            this.radPropertyGrid1.SelectedGridItemChanging += new Telerik.WinControls.UI.RadPropertyGridCancelEventHandler(this.radPropertyGrid1_SelectedGridItemChanging);
            this.radPropertyGrid1.Editing += new Telerik.WinControls.UI.PropertyGridItemEditingEventHandler(this.radPropertyGrid1_Editing);
            this.radPropertyGrid1.EditorInitialized += new Telerik.WinControls.UI.PropertyGridItemEditorInitializedEventHandler(this.radPropertyGrid1_EditorInitialized);
            this.radPropertyGrid1.Edited += new Telerik.WinControls.UI.PropertyGridItemEditedEventHandler(this.radPropertyGrid1_Edited);
            this.radPropertyGrid1.PropertyValueChanging += new Telerik.WinControls.UI.PropertyGridItemValueChangingEventHandler(this.radPropertyGrid1_PropertyValueChanging);
            this.radPropertyGrid1.PropertyValueChanged += new Telerik.WinControls.UI.PropertyGridItemValueChangedEventHandler(this.radPropertyGrid1_PropertyValueChanged);
            this.radPropertyGrid1.PropertyValidating += new Telerik.WinControls.UI.PropertyValidatingEventHandler(this.radPropertyGrid1_PropertyValidating);
            this.radPropertyGrid1.Leave += new System.EventHandler(this.radPropertyGrid1_Leave);
            // 
            // gridDocs
            // 
            this.gridDocs.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.gridDocs.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(191)))), ((int)(((byte)(219)))), ((int)(((byte)(255)))));
            this.gridDocs.Cursor = System.Windows.Forms.Cursors.Default;
            this.gridDocs.Font = new System.Drawing.Font("Segoe UI", 8.25F);
            this.gridDocs.ForeColor = System.Drawing.Color.Black;
            this.gridDocs.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.gridDocs.Location = new System.Drawing.Point(365, 32);
            // 
            // gridDocs
            // 
            this.gridDocs.MasterTemplate.AllowAddNewRow = false;
            this.gridDocs.MasterTemplate.AllowColumnChooser = false;
            this.gridDocs.MasterTemplate.AllowColumnHeaderContextMenu = false;
            this.gridDocs.MasterTemplate.AllowColumnReorder = false;
            this.gridDocs.MasterTemplate.AllowDeleteRow = false;
            this.gridDocs.MasterTemplate.AllowDragToGroup = false;
            this.gridDocs.MasterTemplate.AllowRowResize = false;
            this.gridDocs.MasterTemplate.AutoSizeColumnsMode = Telerik.WinControls.UI.GridViewAutoSizeColumnsMode.Fill;
            gridViewTextBoxColumn1.EnableExpressionEditor = false;
            gridViewTextBoxColumn1.HeaderText = "Title";
            gridViewTextBoxColumn1.Name = "colTitle";
            gridViewTextBoxColumn1.ReadOnly = true;
            gridViewTextBoxColumn1.Width = 246;
            gridViewCheckBoxColumn1.AllowGroup = false;
            gridViewCheckBoxColumn1.AllowSort = false;
            gridViewCheckBoxColumn1.EnableExpressionEditor = false;
            gridViewCheckBoxColumn1.HeaderText = "Include";
            gridViewCheckBoxColumn1.MinWidth = 20;
            gridViewCheckBoxColumn1.Name = "colIncluded";
            gridViewCheckBoxColumn1.TextAlignment = System.Drawing.ContentAlignment.MiddleCenter;
            gridViewCheckBoxColumn1.VisibleInColumnChooser = false;
            gridViewCheckBoxColumn1.Width = 105;
            gridViewTextBoxColumn2.AllowGroup = false;
            gridViewTextBoxColumn2.AllowSort = false;
            gridViewTextBoxColumn2.EnableExpressionEditor = false;
            gridViewTextBoxColumn2.HeaderText = "ID";
            gridViewTextBoxColumn2.IsVisible = false;
            gridViewTextBoxColumn2.Name = "colID";
            gridViewTextBoxColumn2.ReadOnly = true;
            gridViewTextBoxColumn2.VisibleInColumnChooser = false;
            this.gridDocs.MasterTemplate.Columns.AddRange(new Telerik.WinControls.UI.GridViewDataColumn[] {
            gridViewTextBoxColumn1,
            gridViewCheckBoxColumn1,
            gridViewTextBoxColumn2});
            this.gridDocs.MasterTemplate.EnableGrouping = false;
            this.gridDocs.MasterTemplate.EnableSorting = false;
            this.gridDocs.MasterTemplate.ShowRowHeaderColumn = false;
            this.gridDocs.Name = "gridDocs";
            this.gridDocs.RightToLeft = System.Windows.Forms.RightToLeft.No;
            // 
            // 
            // 
            this.gridDocs.RootElement.ForeColor = System.Drawing.Color.Black;
            this.gridDocs.ShowGroupPanel = false;
            this.gridDocs.Size = new System.Drawing.Size(351, 404);
            this.gridDocs.TabIndex = 18;
            this.gridDocs.Text = "radGridView1";
            // 
            // lstProfile
            // 
            this.lstProfile.DropDownAnimationEnabled = true;
            this.lstProfile.Location = new System.Drawing.Point(209, 6);
            this.lstProfile.Name = "lstProfile";
            this.lstProfile.ShowImageInEditorArea = true;
            this.lstProfile.Size = new System.Drawing.Size(231, 20);
            this.lstProfile.TabIndex = 20;
            this.lstProfile.SelectedIndexChanged += new Telerik.WinControls.UI.Data.PositionChangedEventHandler(this.lstProfile_SelectedIndexChanged);
            this.lstProfile.TextChanged += new System.EventHandler(this.lstProfile_TextChanged);
            // 
            // btnSaveProfile
            // 
            this.btnSaveProfile.Enabled = false;
            this.btnSaveProfile.Location = new System.Drawing.Point(447, 6);
            this.btnSaveProfile.Name = "btnSaveProfile";
            this.btnSaveProfile.Size = new System.Drawing.Size(81, 24);
            this.btnSaveProfile.TabIndex = 21;
            this.btnSaveProfile.Text = "Save";
            this.btnSaveProfile.Click += new System.EventHandler(this.btnSaveProfile_Click);
            // 
            // btnDeleteProfile
            // 
            this.btnDeleteProfile.Enabled = false;
            this.btnDeleteProfile.Location = new System.Drawing.Point(534, 6);
            this.btnDeleteProfile.Name = "btnDeleteProfile";
            this.btnDeleteProfile.Size = new System.Drawing.Size(81, 24);
            this.btnDeleteProfile.TabIndex = 22;
            this.btnDeleteProfile.Text = "Delete";
            this.btnDeleteProfile.Click += new System.EventHandler(this.btnDeleteProfile_Click);
            // 
            // radLabel1
            // 
            this.radLabel1.Location = new System.Drawing.Point(118, 6);
            this.radLabel1.Name = "radLabel1";
            this.radLabel1.Size = new System.Drawing.Size(73, 18);
            this.radLabel1.TabIndex = 23;
            this.radLabel1.Text = "Export Profile";
            // 
            // Export
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(720, 477);
            this.Controls.Add(this.radLabel1);
            this.Controls.Add(this.btnDeleteProfile);
            this.Controls.Add(this.btnSaveProfile);
            this.Controls.Add(this.lstProfile);
            this.Controls.Add(this.gridDocs);
            this.Controls.Add(this.radPropertyGrid1);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnExport);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.SizableToolWindow;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "Export";
            // 
            // 
            // 
            this.RootElement.ApplyShapeToControl = true;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Export";
            this.ThemeName = "ControlDefault";
            this.Load += new System.EventHandler(this.Export_Load);
            ((System.ComponentModel.ISupportInitialize)(this.btnExport)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.btnCancel)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.radPropertyGrid1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridDocs)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.lstProfile)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.btnSaveProfile)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.btnDeleteProfile)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.radLabel1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private Telerik.WinControls.UI.RadButton btnExport;
        private Telerik.WinControls.UI.RadButton btnCancel;
        private System.Windows.Forms.ToolTip toolTip1;
        private Telerik.WinControls.UI.RadPropertyGrid radPropertyGrid1;
        private Telerik.WinControls.UI.RadGridView gridDocs;
        private Telerik.WinControls.UI.RadDropDownList lstProfile;
        private Telerik.WinControls.UI.RadButton btnSaveProfile;
        private Telerik.WinControls.UI.RadButton btnDeleteProfile;
        private Telerik.WinControls.UI.RadLabel radLabel1;
    }
}

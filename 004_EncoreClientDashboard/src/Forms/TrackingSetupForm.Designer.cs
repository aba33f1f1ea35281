namespace EncoreClientDashboard.Forms
{
    partial class TrackingSetupForm
    {
        private System.ComponentModel.IContainer components = null;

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
            this.cbPrimaryEnabled = new System.Windows.Forms.CheckBox();
            this.lblPrimarySource = new System.Windows.Forms.Label();
            this.cmbPrimarySource = new System.Windows.Forms.ComboBox();
            this.lblPrimaryData = new System.Windows.Forms.Label();
            this.tbPrimaryData = new System.Windows.Forms.TextBox();
            this.cbSecondaryEnabled = new System.Windows.Forms.CheckBox();
            this.lblSecondarySource = new System.Windows.Forms.Label();
            this.cmbSecondarySource = new System.Windows.Forms.ComboBox();
            this.lblSecondaryData = new System.Windows.Forms.Label();
            this.tbSecondaryData = new System.Windows.Forms.TextBox();
            this.lblAcquisitionInterval = new System.Windows.Forms.Label();
            this.nudAcquisitionInterval = new System.Windows.Forms.NumericUpDown();
            this.lblMinimumChange = new System.Windows.Forms.Label();
            this.nudMinimumChange = new System.Windows.Forms.NumericUpDown();
            this.lblReportingInterval = new System.Windows.Forms.Label();
            this.nudReportingInterval = new System.Windows.Forms.NumericUpDown();
            this.lblExportingInterval = new System.Windows.Forms.Label();
            this.nudExportingInterval = new System.Windows.Forms.NumericUpDown();
            this.btnSave = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.epErrors)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudAcquisitionInterval)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudMinimumChange)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudReportingInterval)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudExportingInterval)).BeginInit();
            this.SuspendLayout();
            // 
            // cbPrimaryEnabled
            // 
            this.cbPrimaryEnabled.Location = new System.Drawing.Point(12, 15);
            this.cbPrimaryEnabled.Name = "cbPrimaryEnabled";
            this.cbPrimaryEnabled.Size = new System.Drawing.Size(418, 20);
            this.cbPrimaryEnabled.TabIndex = 0;
            this.cbPrimaryEnabled.AutoSize = true;
            this.cbPrimaryEnabled.Text = "&Primary source enabled";
            this.cbPrimaryEnabled.UseVisualStyleBackColor = true;
            // 
            // lblPrimarySource
            // 
            this.lblPrimarySource.AutoSize = true;
            this.lblPrimarySource.Location = new System.Drawing.Point(12, 45);
            this.lblPrimarySource.Name = "lblPrimarySource";
            this.lblPrimarySource.TabIndex = 1;
            this.lblPrimarySource.Text = "Primary Source &Type";
            // 
            // cmbPrimarySource
            // 
            this.cmbPrimarySource.Location = new System.Drawing.Point(170, 42);
            this.cmbPrimarySource.Name = "cmbPrimarySource";
            this.cmbPrimarySource.Size = new System.Drawing.Size(260, 20);
            this.cmbPrimarySource.TabIndex = 2;
            this.cmbPrimarySource.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            // 
            // lblPrimaryData
            // 
            this.lblPrimaryData.AutoSize = true;
            this.lblPrimaryData.Location = new System.Drawing.Point(12, 72);
            this.lblPrimaryData.Name = "lblPrimaryData";
            this.lblPrimaryData.TabIndex = 3;
            this.lblPrimaryData.Text = "Primary Source &Data";
            // 
            // tbPrimaryData
            // 
            this.tbPrimaryData.Location = new System.Drawing.Point(170, 69);
            this.tbPrimaryData.Name = "tbPrimaryData";
            this.tbPrimaryData.Size = new System.Drawing.Size(260, 20);
            this.tbPrimaryData.TabIndex = 4;
            this.tbPrimaryData.MaxLength = 200;
            // 
            // cbSecondaryEnabled
            // 
            this.cbSecondaryEnabled.Location = new System.Drawing.Point(12, 96);
            this.cbSecondaryEnabled.Name = "cbSecondaryEnabled";
            this.cbSecondaryEnabled.Size = new System.Drawing.Size(418, 20);
            this.cbSecondaryEnabled.TabIndex = 5;
            this.cbSecondaryEnabled.AutoSize = true;
            this.cbSecondaryEnabled.Text = "&Secondary source enabled";
            this.cbSecondaryEnabled.UseVisualStyleBackColor = true;
            // 
            // lblSecondarySource
            // 
            this.lblSecondarySource.AutoSize = true;
            this.lblSecondarySource.Location = new System.Drawing.Point(12, 126);
            this.lblSecondarySource.Name = "lblSecondarySource";
            this.lblSecondarySource.TabIndex = 6;
            this.lblSecondarySource.Text = "Secondary Source T&ype";
            // 
            // cmbSecondarySource
            // 
            this.cmbSecondarySource.Location = new System.Drawing.Point(170, 123);
            this.cmbSecondarySource.Name = "cmbSecondarySource";
            this.cmbSecondarySource.Size = new System.Drawing.Size(260, 20);
            this.cmbSecondarySource.TabIndex = 7;
            this.cmbSecondarySource.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            // 
            // lblSecondaryData
            // 
            this.lblSecondaryData.AutoSize = true;
            this.lblSecondaryData.Location = new System.Drawing.Point(12, 153);
            this.lblSecondaryData.Name = "lblSecondaryData";
            this.lblSecondaryData.TabIndex = 8;
            this.lblSecondaryData.Text = "Secondary Source D&ata";
            // 
            // tbSecondaryData
            // 
            this.tbSecondaryData.Location = new System.Drawing.Point(170, 150);
            this.tbSecondaryData.Name = "tbSecondaryData";
            this.tbSecondaryData.Size = new System.Drawing.Size(260, 20);
            this.tbSecondaryData.TabIndex = 9;
            this.tbSecondaryData.MaxLength = 200;
            // 
            // lblAcquisitionInterval
            // 
            this.lblAcquisitionInterval.AutoSize = true;
            this.lblAcquisitionInterval.Location = new System.Drawing.Point(12, 180);
            this.lblAcquisitionInterval.Name = "lblAcquisitionInterval";
            this.lblAcquisitionInterval.TabIndex = 10;
            this.lblAcquisitionInterval.Text = "A&cquisition Interval (s)";
            // 
            // nudAcquisitionInterval
            // 
            this.nudAcquisitionInterval.Location = new System.Drawing.Point(170, 177);
            this.nudAcquisitionInterval.Name = "nudAcquisitionInterval";
            this.nudAcquisitionInterval.Size = new System.Drawing.Size(80, 20);
            this.nudAcquisitionInterval.TabIndex = 11;
            this.nudAcquisitionInterval.Maximum = new decimal(new int[] { 86400, 0, 0, 0});
            this.nudAcquisitionInterval.Minimum = new decimal(new int[] { 1, 0, 0, 0});
            // 
            // lblMinimumChange
            // 
            this.lblMinimumChange.AutoSize = true;
            this.lblMinimumChange.Location = new System.Drawing.Point(12, 207);
            this.lblMinimumChange.Name = "lblMinimumChange";
            this.lblMinimumChange.TabIndex = 12;
            this.lblMinimumChange.Text = "&Minimum Change (m)";
            // 
            // nudMinimumChange
            // 
            this.nudMinimumChange.Location = new System.Drawing.Point(170, 204);
            this.nudMinimumChange.Name = "nudMinimumChange";
            this.nudMinimumChange.Size = new System.Drawing.Size(80, 20);
            this.nudMinimumChange.TabIndex = 13;
            this.nudMinimumChange.Maximum = new decimal(new int[] { 100000, 0, 0, 0});
            this.nudMinimumChange.Minimum = new decimal(new int[] { 0, 0, 0, 0});
            // 
            // lblReportingInterval
            // 
            this.lblReportingInterval.AutoSize = true;
            this.lblReportingInterval.Location = new System.Drawing.Point(12, 234);
            this.lblReportingInterval.Name = "lblReportingInterval";
            this.lblReportingInterval.TabIndex = 14;
            this.lblReportingInterval.Text = "&Reporting Interval (min)";
            // 
            // nudReportingInterval
            // 
            this.nudReportingInterval.Location = new System.Drawing.Point(170, 231);
            this.nudReportingInterval.Name = "nudReportingInterval";
            this.nudReportingInterval.Size = new System.Drawing.Size(80, 20);
            this.nudReportingInterval.TabIndex = 15;
            this.nudReportingInterval.Maximum = new decimal(new int[] { 10080, 0, 0, 0});
            this.nudReportingInterval.Minimum = new decimal(new int[] { 0, 0, 0, 0});
            // 
            // lblExportingInterval
            // 
            this.lblExportingInterval.AutoSize = true;
            this.lblExportingInterval.Location = new System.Drawing.Point(12, 261);
            this.lblExportingInterval.Name = "lblExportingInterval";
            this.lblExportingInterval.TabIndex = 16;
            this.lblExportingInterval.Text = "&Exporting Interval (min)";
            // 
            // nudExportingInterval
            // 
            this.nudExportingInterval.Location = new System.Drawing.Point(170, 258);
            this.nudExportingInterval.Name = "nudExportingInterval";
            this.nudExportingInterval.Size = new System.Drawing.Size(80, 20);
            this.nudExportingInterval.TabIndex = 17;
            this.nudExportingInterval.Maximum = new decimal(new int[] { 10080, 0, 0, 0});
            this.nudExportingInterval.Minimum = new decimal(new int[] { 0, 0, 0, 0});
            // 
            // btnSave
            // 
            this.btnSave.Location = new System.Drawing.Point(286, 293);
            this.btnSave.Name = "btnSave";
            this.btnSave.Size = new System.Drawing.Size(75, 23);
            this.btnSave.TabIndex = 18;
            this.btnSave.Text = "&Save";
            this.btnSave.UseVisualStyleBackColor = true;
            this.btnSave.Click += new System.EventHandler(this.btnSave_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(367, 293);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.TabIndex = 19;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            // 
            // TrackingSetupForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(460, 328);
            this.Controls.Add(this.cbPrimaryEnabled);
            this.Controls.Add(this.lblPrimarySource);
            this.Controls.Add(this.cmbPrimarySource);
            this.Controls.Add(this.lblPrimaryData);
            this.Controls.Add(this.tbPrimaryData);
            this.Controls.Add(this.cbSecondaryEnabled);
            this.Controls.Add(this.lblSecondarySource);
            this.Controls.Add(this.cmbSecondarySource);
            this.Controls.Add(this.lblSecondaryData);
            this.Controls.Add(this.tbSecondaryData);
            this.Controls.Add(this.lblAcquisitionInterval);
            this.Controls.Add(this.nudAcquisitionInterval);
            this.Controls.Add(this.lblMinimumChange);
            this.Controls.Add(this.nudMinimumChange);
            this.Controls.Add(this.lblReportingInterval);
            this.Controls.Add(this.nudReportingInterval);
            this.Controls.Add(this.lblExportingInterval);
            this.Controls.Add(this.nudExportingInterval);
            this.Controls.Add(this.btnSave);
            this.Controls.Add(this.btnCancel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "TrackingSetupForm";
            this.ShowIcon = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Tracking Setup";
            this.Load += new System.EventHandler(this.TrackingSetupForm_Load);
            ((System.ComponentModel.ISupportInitialize)(this.epErrors)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudAcquisitionInterval)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudMinimumChange)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudReportingInterval)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudExportingInterval)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.CheckBox cbPrimaryEnabled;
        private System.Windows.Forms.Label lblPrimarySource;
        private System.Windows.Forms.ComboBox cmbPrimarySource;
        private System.Windows.Forms.Label lblPrimaryData;
        private System.Windows.Forms.TextBox tbPrimaryData;
        private System.Windows.Forms.CheckBox cbSecondaryEnabled;
        private System.Windows.Forms.Label lblSecondarySource;
        private System.Windows.Forms.ComboBox cmbSecondarySource;
        private System.Windows.Forms.Label lblSecondaryData;
        private System.Windows.Forms.TextBox tbSecondaryData;
        private System.Windows.Forms.Label lblAcquisitionInterval;
        private System.Windows.Forms.NumericUpDown nudAcquisitionInterval;
        private System.Windows.Forms.Label lblMinimumChange;
        private System.Windows.Forms.NumericUpDown nudMinimumChange;
        private System.Windows.Forms.Label lblReportingInterval;
        private System.Windows.Forms.NumericUpDown nudReportingInterval;
        private System.Windows.Forms.Label lblExportingInterval;
        private System.Windows.Forms.NumericUpDown nudExportingInterval;
        private System.Windows.Forms.Button btnSave;
        private System.Windows.Forms.Button btnCancel;
    }
}

namespace EncoreClientDashboard.Forms
{
    partial class ScheduleEditForm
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
            this.lblName = new System.Windows.Forms.Label();
            this.tbName = new System.Windows.Forms.TextBox();
            this.cbEnabled = new System.Windows.Forms.CheckBox();
            this.lblPrimary = new System.Windows.Forms.Label();
            this.cmbPrimary = new System.Windows.Forms.ComboBox();
            this.lblBackup = new System.Windows.Forms.Label();
            this.cmbBackup = new System.Windows.Forms.ComboBox();
            this.lblIntervalSpan = new System.Windows.Forms.Label();
            this.nudIntervalSpan = new System.Windows.Forms.NumericUpDown();
            this.cbHourly = new System.Windows.Forms.CheckBox();
            this.lblDailyTimes = new System.Windows.Forms.Label();
            this.tbDailyTimes = new System.Windows.Forms.TextBox();
            this.lblRetries = new System.Windows.Forms.Label();
            this.nudRetries = new System.Windows.Forms.NumericUpDown();
            this.btnSave = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.epErrors)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudIntervalSpan)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudRetries)).BeginInit();
            this.SuspendLayout();
            // 
            // lblName
            // 
            this.lblName.AutoSize = true;
            this.lblName.Location = new System.Drawing.Point(12, 18);
            this.lblName.Name = "lblName";
            this.lblName.TabIndex = 0;
            this.lblName.Text = "&Name";
            // 
            // tbName
            // 
            this.tbName.Location = new System.Drawing.Point(170, 15);
            this.tbName.Name = "tbName";
            this.tbName.Size = new System.Drawing.Size(260, 20);
            this.tbName.TabIndex = 1;
            this.tbName.MaxLength = 100;
            this.tbName.TextChanged += new System.EventHandler(this.tbName_TextChanged);
            // 
            // cbEnabled
            // 
            this.cbEnabled.Location = new System.Drawing.Point(12, 42);
            this.cbEnabled.Name = "cbEnabled";
            this.cbEnabled.Size = new System.Drawing.Size(418, 20);
            this.cbEnabled.TabIndex = 2;
            this.cbEnabled.AutoSize = true;
            this.cbEnabled.Text = "&Enabled";
            this.cbEnabled.UseVisualStyleBackColor = true;
            // 
            // lblPrimary
            // 
            this.lblPrimary.AutoSize = true;
            this.lblPrimary.Location = new System.Drawing.Point(12, 72);
            this.lblPrimary.Name = "lblPrimary";
            this.lblPrimary.TabIndex = 3;
            this.lblPrimary.Text = "&Primary Connection";
            // 
            // cmbPrimary
            // 
            this.cmbPrimary.Location = new System.Drawing.Point(170, 69);
            this.cmbPrimary.Name = "cmbPrimary";
            this.cmbPrimary.Size = new System.Drawing.Size(260, 20);
            this.cmbPrimary.TabIndex = 4;
            this.cmbPrimary.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            // 
            // lblBackup
            // 
            this.lblBackup.AutoSize = true;
            this.lblBackup.Location = new System.Drawing.Point(12, 99);
            this.lblBackup.Name = "lblBackup";
            this.lblBackup.TabIndex = 5;
            this.lblBackup.Text = "&Backup Connection";
            // 
            // cmbBackup
            // 
            this.cmbBackup.Location = new System.Drawing.Point(170, 96);
            this.cmbBackup.Name = "cmbBackup";
            this.cmbBackup.Size = new System.Drawing.Size(260, 20);
            this.cmbBackup.TabIndex = 6;
            this.cmbBackup.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            // 
            // lblIntervalSpan
            // 
            this.lblIntervalSpan.AutoSize = true;
            this.lblIntervalSpan.Location = new System.Drawing.Point(12, 126);
            this.lblIntervalSpan.Name = "lblIntervalSpan";
            this.lblIntervalSpan.TabIndex = 7;
            this.lblIntervalSpan.Text = "Connect &Every";
            // 
            // nudIntervalSpan
            // 
            this.nudIntervalSpan.Location = new System.Drawing.Point(170, 123);
            this.nudIntervalSpan.Name = "nudIntervalSpan";
            this.nudIntervalSpan.Size = new System.Drawing.Size(80, 20);
            this.nudIntervalSpan.TabIndex = 8;
            this.nudIntervalSpan.Maximum = new decimal(new int[] { 1440, 0, 0, 0});
            this.nudIntervalSpan.Minimum = new decimal(new int[] { 0, 0, 0, 0});
            // 
            // cbHourly
            // 
            this.cbHourly.Location = new System.Drawing.Point(12, 150);
            this.cbHourly.Name = "cbHourly";
            this.cbHourly.Size = new System.Drawing.Size(418, 20);
            this.cbHourly.TabIndex = 9;
            this.cbHourly.AutoSize = true;
            this.cbHourly.Text = "Interval in &hours (otherwise minutes)";
            this.cbHourly.UseVisualStyleBackColor = true;
            // 
            // lblDailyTimes
            // 
            this.lblDailyTimes.AutoSize = true;
            this.lblDailyTimes.Location = new System.Drawing.Point(12, 180);
            this.lblDailyTimes.Name = "lblDailyTimes";
            this.lblDailyTimes.TabIndex = 10;
            this.lblDailyTimes.Text = "&Daily Times (HH:mm,...)";
            // 
            // tbDailyTimes
            // 
            this.tbDailyTimes.Location = new System.Drawing.Point(170, 177);
            this.tbDailyTimes.Name = "tbDailyTimes";
            this.tbDailyTimes.Size = new System.Drawing.Size(260, 20);
            this.tbDailyTimes.TabIndex = 11;
            this.tbDailyTimes.MaxLength = 200;
            // 
            // lblRetries
            // 
            this.lblRetries.AutoSize = true;
            this.lblRetries.Location = new System.Drawing.Point(12, 207);
            this.lblRetries.Name = "lblRetries";
            this.lblRetries.TabIndex = 12;
            this.lblRetries.Text = "&Retries";
            // 
            // nudRetries
            // 
            this.nudRetries.Location = new System.Drawing.Point(170, 204);
            this.nudRetries.Name = "nudRetries";
            this.nudRetries.Size = new System.Drawing.Size(80, 20);
            this.nudRetries.TabIndex = 13;
            this.nudRetries.Maximum = new decimal(new int[] { 99, 0, 0, 0});
            this.nudRetries.Minimum = new decimal(new int[] { 0, 0, 0, 0});
            // 
            // btnSave
            // 
            this.btnSave.Location = new System.Drawing.Point(286, 239);
            this.btnSave.Name = "btnSave";
            this.btnSave.Size = new System.Drawing.Size(75, 23);
            this.btnSave.TabIndex = 14;
            this.btnSave.Text = "&Save";
            this.btnSave.UseVisualStyleBackColor = true;
            this.btnSave.Click += new System.EventHandler(this.btnSave_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(367, 239);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.TabIndex = 15;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            // 
            // ScheduleEditForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(460, 274);
            this.Controls.Add(this.lblName);
            this.Controls.Add(this.tbName);
            this.Controls.Add(this.cbEnabled);
            this.Controls.Add(this.lblPrimary);
            this.Controls.Add(this.cmbPrimary);
            this.Controls.Add(this.lblBackup);
            this.Controls.Add(this.cmbBackup);
            this.Controls.Add(this.lblIntervalSpan);
            this.Controls.Add(this.nudIntervalSpan);
            this.Controls.Add(this.cbHourly);
            this.Controls.Add(this.lblDailyTimes);
            this.Controls.Add(this.tbDailyTimes);
            this.Controls.Add(this.lblRetries);
            this.Controls.Add(this.nudRetries);
            this.Controls.Add(this.btnSave);
            this.Controls.Add(this.btnCancel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ScheduleEditForm";
            this.ShowIcon = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Schedule";
            this.Load += new System.EventHandler(this.ScheduleEditForm_Load);
            ((System.ComponentModel.ISupportInitialize)(this.epErrors)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudIntervalSpan)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudRetries)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.Label lblName;
        private System.Windows.Forms.TextBox tbName;
        private System.Windows.Forms.CheckBox cbEnabled;
        private System.Windows.Forms.Label lblPrimary;
        private System.Windows.Forms.ComboBox cmbPrimary;
        private System.Windows.Forms.Label lblBackup;
        private System.Windows.Forms.ComboBox cmbBackup;
        private System.Windows.Forms.Label lblIntervalSpan;
        private System.Windows.Forms.NumericUpDown nudIntervalSpan;
        private System.Windows.Forms.CheckBox cbHourly;
        private System.Windows.Forms.Label lblDailyTimes;
        private System.Windows.Forms.TextBox tbDailyTimes;
        private System.Windows.Forms.Label lblRetries;
        private System.Windows.Forms.NumericUpDown nudRetries;
        private System.Windows.Forms.Button btnSave;
        private System.Windows.Forms.Button btnCancel;
    }
}

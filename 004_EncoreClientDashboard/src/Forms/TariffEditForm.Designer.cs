namespace EncoreClientDashboard.Forms
{
    partial class TariffEditForm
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
            this.lblDescription = new System.Windows.Forms.Label();
            this.tbDescription = new System.Windows.Forms.TextBox();
            this.nudAirtimeRate = new System.Windows.Forms.NumericUpDown();
            this.lblAirtimeRate = new System.Windows.Forms.Label();
            this.cmbRate = new System.Windows.Forms.ComboBox();
            this.nudBillingIncrement = new System.Windows.Forms.NumericUpDown();
            this.cmbIncrementType = new System.Windows.Forms.ComboBox();
            this.lblBillingIncrement = new System.Windows.Forms.Label();
            this.lblMinimumCharge = new System.Windows.Forms.Label();
            this.nudMinimumCharge = new System.Windows.Forms.NumericUpDown();
            this.btnCancel = new System.Windows.Forms.Button();
            this.btnSave = new System.Windows.Forms.Button();
            this.lblModemSynchronisation = new System.Windows.Forms.Label();
            this.nudModemSynchronisation = new System.Windows.Forms.NumericUpDown();
            this.lblOverhead = new System.Windows.Forms.Label();
            this.nudOverhead = new System.Windows.Forms.NumericUpDown();
            this.label1 = new System.Windows.Forms.Label();
            this.nudModemRate = new System.Windows.Forms.NumericUpDown();
            this.cmbMinimumChargeUnit = new System.Windows.Forms.ComboBox();
            ((System.ComponentModel.ISupportInitialize)(this.epErrors)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudAirtimeRate)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudBillingIncrement)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudMinimumCharge)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudModemSynchronisation)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudOverhead)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudModemRate)).BeginInit();
            this.SuspendLayout();
            // 
            // lblDescription
            // 
            this.lblDescription.AutoSize = true;
            this.lblDescription.Location = new System.Drawing.Point(12, 15);
            this.lblDescription.Name = "lblDescription";
            this.lblDescription.Size = new System.Drawing.Size(60, 13);
            this.lblDescription.TabIndex = 0;
            this.lblDescription.Text = "Description";
            // 
            // tbDescription
            // 
            this.tbDescription.Location = new System.Drawing.Point(200, 12);
            this.tbDescription.MaxLength = 100;
            this.tbDescription.Name = "tbDescription";
            this.tbDescription.Size = new System.Drawing.Size(213, 20);
            this.tbDescription.TabIndex = 1;
            this.tbDescription.TextChanged += new System.EventHandler(this.tbDescription_TextChanged);
            // 
            // nudAirtimeRate
            // 
            this.nudAirtimeRate.DecimalPlaces = 2;
            this.nudAirtimeRate.Location = new System.Drawing.Point(200, 38);
            this.nudAirtimeRate.Name = "nudAirtimeRate";
            this.nudAirtimeRate.Size = new System.Drawing.Size(67, 20);
            this.nudAirtimeRate.TabIndex = 3;
            // 
            // lblAirtimeRate
            // 
            this.lblAirtimeRate.AutoSize = true;
            this.lblAirtimeRate.Location = new System.Drawing.Point(12, 40);
            this.lblAirtimeRate.Name = "lblAirtimeRate";
            this.lblAirtimeRate.Size = new System.Drawing.Size(106, 13);
            this.lblAirtimeRate.TabIndex = 2;
            this.lblAirtimeRate.Text = "Airtime Rate is (USD)";
            // 
            // cmbRate
            // 
            this.cmbRate.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbRate.FormattingEnabled = true;
            this.cmbRate.Location = new System.Drawing.Point(291, 37);
            this.cmbRate.Name = "cmbRate";
            this.cmbRate.Size = new System.Drawing.Size(122, 21);
            this.cmbRate.TabIndex = 4;
            this.cmbRate.SelectedIndexChanged += new System.EventHandler(this.cmbRate_SelectedIndexChanged);
            // 
            // nudBillingIncrement
            // 
            this.nudBillingIncrement.Location = new System.Drawing.Point(200, 65);
            this.nudBillingIncrement.Maximum = new decimal(new int[] {
            100000000,
            0,
            0,
            0});
            this.nudBillingIncrement.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.nudBillingIncrement.Name = "nudBillingIncrement";
            this.nudBillingIncrement.Size = new System.Drawing.Size(67, 20);
            this.nudBillingIncrement.TabIndex = 6;
            this.nudBillingIncrement.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
            // 
            // cmbIncrementType
            // 
            this.cmbIncrementType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbIncrementType.FormattingEnabled = true;
            this.cmbIncrementType.Location = new System.Drawing.Point(291, 64);
            this.cmbIncrementType.Name = "cmbIncrementType";
            this.cmbIncrementType.Size = new System.Drawing.Size(122, 21);
            this.cmbIncrementType.TabIndex = 7;
            // 
            // lblBillingIncrement
            // 
            this.lblBillingIncrement.AutoSize = true;
            this.lblBillingIncrement.Location = new System.Drawing.Point(12, 67);
            this.lblBillingIncrement.Name = "lblBillingIncrement";
            this.lblBillingIncrement.Size = new System.Drawing.Size(124, 13);
            this.lblBillingIncrement.TabIndex = 5;
            this.lblBillingIncrement.Text = "With billing increments of";
            // 
            // lblMinimumCharge
            // 
            this.lblMinimumCharge.AutoSize = true;
            this.lblMinimumCharge.Location = new System.Drawing.Point(12, 93);
            this.lblMinimumCharge.Name = "lblMinimumCharge";
            this.lblMinimumCharge.Size = new System.Drawing.Size(96, 13);
            this.lblMinimumCharge.TabIndex = 8;
            this.lblMinimumCharge.Text = "Minimum charge of";
            // 
            // nudMinimumCharge
            // 
            this.nudMinimumCharge.Location = new System.Drawing.Point(200, 91);
            this.nudMinimumCharge.Maximum = new decimal(new int[] {
            100000000,
            0,
            0,
            0});
            this.nudMinimumCharge.Name = "nudMinimumCharge";
            this.nudMinimumCharge.Size = new System.Drawing.Size(67, 20);
            this.nudMinimumCharge.TabIndex = 9;
            // 
            // btnCancel
            // 
            this.btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(347, 194);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.TabIndex = 18;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            // 
            // btnSave
            // 
            this.btnSave.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnSave.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnSave.Location = new System.Drawing.Point(266, 194);
            this.btnSave.Name = "btnSave";
            this.btnSave.Size = new System.Drawing.Size(75, 23);
            this.btnSave.TabIndex = 17;
            this.btnSave.Text = "Save";
            this.btnSave.UseVisualStyleBackColor = true;
            this.btnSave.Click += new System.EventHandler(this.btnSave_Click);
            // 
            // lblModemSynchronisation
            // 
            this.lblModemSynchronisation.AutoSize = true;
            this.lblModemSynchronisation.Location = new System.Drawing.Point(12, 119);
            this.lblModemSynchronisation.Name = "lblModemSynchronisation";
            this.lblModemSynchronisation.Size = new System.Drawing.Size(134, 13);
            this.lblModemSynchronisation.TabIndex = 11;
            this.lblModemSynchronisation.Text = "Modem Synchronisation (s)";
            // 
            // nudModemSynchronisation
            // 
            this.nudModemSynchronisation.Location = new System.Drawing.Point(200, 117);
            this.nudModemSynchronisation.Name = "nudModemSynchronisation";
            this.nudModemSynchronisation.Size = new System.Drawing.Size(67, 20);
            this.nudModemSynchronisation.TabIndex = 12;
            // 
            // lblOverhead
            // 
            this.lblOverhead.AutoSize = true;
            this.lblOverhead.Location = new System.Drawing.Point(12, 145);
            this.lblOverhead.Name = "lblOverhead";
            this.lblOverhead.Size = new System.Drawing.Size(71, 13);
            this.lblOverhead.TabIndex = 13;
            this.lblOverhead.Text = "Overhead (%)";
            // 
            // nudOverhead
            // 
            this.nudOverhead.Location = new System.Drawing.Point(200, 143);
            this.nudOverhead.Name = "nudOverhead";
            this.nudOverhead.Size = new System.Drawing.Size(67, 20);
            this.nudOverhead.TabIndex = 14;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(12, 171);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(140, 13);
            this.label1.TabIndex = 15;
            this.label1.Text = "Average Speed (kB/Minute)";
            // 
            // nudModemRate
            // 
            this.nudModemRate.DecimalPlaces = 2;
            this.nudModemRate.Location = new System.Drawing.Point(200, 169);
            this.nudModemRate.Maximum = new decimal(new int[] {
            200,
            0,
            0,
            0});
            this.nudModemRate.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.nudModemRate.Name = "nudModemRate";
            this.nudModemRate.Size = new System.Drawing.Size(67, 20);
            this.nudModemRate.TabIndex = 16;
            this.nudModemRate.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
            // 
            // cmbMinimumChargeUnit
            // 
            this.cmbMinimumChargeUnit.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbMinimumChargeUnit.FormattingEnabled = true;
            this.cmbMinimumChargeUnit.Location = new System.Drawing.Point(291, 90);
            this.cmbMinimumChargeUnit.Name = "cmbMinimumChargeUnit";
            this.cmbMinimumChargeUnit.Size = new System.Drawing.Size(122, 21);
            this.cmbMinimumChargeUnit.TabIndex = 10;
            // 
            // TariffEditForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(434, 229);
            this.Controls.Add(this.cmbMinimumChargeUnit);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.nudModemRate);
            this.Controls.Add(this.lblOverhead);
            this.Controls.Add(this.nudOverhead);
            this.Controls.Add(this.lblModemSynchronisation);
            this.Controls.Add(this.nudModemSynchronisation);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnSave);
            this.Controls.Add(this.lblMinimumCharge);
            this.Controls.Add(this.nudMinimumCharge);
            this.Controls.Add(this.lblBillingIncrement);
            this.Controls.Add(this.cmbIncrementType);
            this.Controls.Add(this.nudBillingIncrement);
            this.Controls.Add(this.cmbRate);
            this.Controls.Add(this.lblAirtimeRate);
            this.Controls.Add(this.nudAirtimeRate);
            this.Controls.Add(this.tbDescription);
            this.Controls.Add(this.lblDescription);
            this.Name = "TariffEditForm";
            this.Text = "Tariff";
            this.Load += new System.EventHandler(this.TariffEditForm_Load);
            ((System.ComponentModel.ISupportInitialize)(this.epErrors)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudAirtimeRate)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudBillingIncrement)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudMinimumCharge)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudModemSynchronisation)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudOverhead)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudModemRate)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        private System.Windows.Forms.Label lblDescription;
        private System.Windows.Forms.TextBox tbDescription;
        private System.Windows.Forms.NumericUpDown nudAirtimeRate;
        private System.Windows.Forms.Label lblAirtimeRate;
        private System.Windows.Forms.ComboBox cmbRate;
        private System.Windows.Forms.NumericUpDown nudBillingIncrement;
        private System.Windows.Forms.ComboBox cmbIncrementType;
        private System.Windows.Forms.Label lblBillingIncrement;
        private System.Windows.Forms.Label lblMinimumCharge;
        private System.Windows.Forms.NumericUpDown nudMinimumCharge;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.Button btnSave;
        private System.Windows.Forms.Label lblModemSynchronisation;
        private System.Windows.Forms.NumericUpDown nudModemSynchronisation;
        private System.Windows.Forms.Label lblOverhead;
        private System.Windows.Forms.NumericUpDown nudOverhead;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.NumericUpDown nudModemRate;
        private System.Windows.Forms.ComboBox cmbMinimumChargeUnit;
    }
}

namespace EncoreClientDashboard.Connections
{
	partial class FBBConnectionEditForm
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
			this.groupBox2 = new System.Windows.Forms.GroupBox();
			this.cbAlwaysActivate = new System.Windows.Forms.CheckBox();
			this.cbAlwaysDeactivate = new System.Windows.Forms.CheckBox();
			this.cmbAPNList = new System.Windows.Forms.ComboBox();
			this.nudContextID = new System.Windows.Forms.NumericUpDown();
			this.tbFBBIPPort = new System.Windows.Forms.TextBox();
			this.lblFBBIPPort = new System.Windows.Forms.Label();
			this.tbFBBIPAddress = new System.Windows.Forms.TextBox();
			this.lblFBBIPAddress = new System.Windows.Forms.Label();
			this.tbPassword = new System.Windows.Forms.TextBox();
			this.lblPassword = new System.Windows.Forms.Label();
			this.tbUsername = new System.Windows.Forms.TextBox();
			this.lblUsername = new System.Windows.Forms.Label();
			this.lblAPN = new System.Windows.Forms.Label();
			this.lblContextID = new System.Windows.Forms.Label();
			this.tcSettings.SuspendLayout();
			this.tpGeneral.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.epErrors)).BeginInit();
			this.groupBox2.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.nudContextID)).BeginInit();
			this.SuspendLayout();
			// 
			// btnSave
			// 
			this.btnSave.Location = new System.Drawing.Point(293, 381);
			this.btnSave.TabIndex = 3;
			// 
			// btnCancel
			// 
			this.btnCancel.Location = new System.Drawing.Point(374, 381);
			this.btnCancel.TabIndex = 4;
			// 
			// tcSettings
			// 
			this.tcSettings.Size = new System.Drawing.Size(462, 375);
			// 
			// tpGeneral
			// 
			this.tpGeneral.Controls.Add(this.groupBox2);
			this.tpGeneral.Size = new System.Drawing.Size(454, 349);
			this.tpGeneral.Controls.SetChildIndex(this.groupBox2, 0);
			// 
			// tpCustom
			// 
			this.tpCustom.Size = new System.Drawing.Size(454, 391);
			// 
			// groupBox2
			// 
			this.groupBox2.Controls.Add(this.cbAlwaysActivate);
			this.groupBox2.Controls.Add(this.cbAlwaysDeactivate);
			this.groupBox2.Controls.Add(this.cmbAPNList);
			this.groupBox2.Controls.Add(this.nudContextID);
			this.groupBox2.Controls.Add(this.tbFBBIPPort);
			this.groupBox2.Controls.Add(this.lblFBBIPPort);
			this.groupBox2.Controls.Add(this.tbFBBIPAddress);
			this.groupBox2.Controls.Add(this.lblFBBIPAddress);
			this.groupBox2.Controls.Add(this.tbPassword);
			this.groupBox2.Controls.Add(this.lblPassword);
			this.groupBox2.Controls.Add(this.tbUsername);
			this.groupBox2.Controls.Add(this.lblUsername);
			this.groupBox2.Controls.Add(this.lblAPN);
			this.groupBox2.Controls.Add(this.lblContextID);
			this.groupBox2.Location = new System.Drawing.Point(6, 223);
			this.groupBox2.Name = "groupBox2";
			this.groupBox2.Size = new System.Drawing.Size(439, 120);
			this.groupBox2.TabIndex = 2;
			this.groupBox2.TabStop = false;
			this.groupBox2.Text = "FleetBroadband";
			// 
			// cbAlwaysActivate
			// 
			this.cbAlwaysActivate.AutoSize = true;
			this.cbAlwaysActivate.Location = new System.Drawing.Point(16, 98);
			this.cbAlwaysActivate.Name = "cbAlwaysActivate";
			this.cbAlwaysActivate.Size = new System.Drawing.Size(156, 17);
			this.cbAlwaysActivate.TabIndex = 12;
			this.cbAlwaysActivate.Text = "Always activate &connection";
			this.cbAlwaysActivate.UseVisualStyleBackColor = true;
			this.cbAlwaysActivate.CheckedChanged += new System.EventHandler(this.cbAlwaysActivate_CheckedChanged);
			// 
			// cbAlwaysDeactivate
			// 
			this.cbAlwaysDeactivate.AutoSize = true;
			this.cbAlwaysDeactivate.Location = new System.Drawing.Point(218, 98);
			this.cbAlwaysDeactivate.Name = "cbAlwaysDeactivate";
			this.cbAlwaysDeactivate.Size = new System.Drawing.Size(168, 17);
			this.cbAlwaysDeactivate.TabIndex = 13;
			this.cbAlwaysDeactivate.Text = "Always &deactivate connection";
			this.cbAlwaysDeactivate.UseVisualStyleBackColor = true;
			// 
			// cmbAPNList
			// 
			this.cmbAPNList.FormattingEnabled = true;
			this.cmbAPNList.Location = new System.Drawing.Point(281, 44);
			this.cmbAPNList.Name = "cmbAPNList";
			this.cmbAPNList.Size = new System.Drawing.Size(133, 21);
			this.cmbAPNList.TabIndex = 7;
			// 
			// nudContextID
			// 
			this.nudContextID.Location = new System.Drawing.Point(88, 45);
			this.nudContextID.Maximum = new decimal(new int[] {
			11,
			0,
			0,
			0});
			this.nudContextID.Minimum = new decimal(new int[] {
			1,
			0,
			0,
			0});
			this.nudContextID.Name = "nudContextID";
			this.nudContextID.Size = new System.Drawing.Size(89, 20);
			this.nudContextID.TabIndex = 5;
			this.nudContextID.Value = new decimal(new int[] {
			1,
			0,
			0,
			0});
			// 
			// tbFBBIPPort
			// 
			this.tbFBBIPPort.Location = new System.Drawing.Point(281, 19);
			this.tbFBBIPPort.Name = "tbFBBIPPort";
			this.tbFBBIPPort.Size = new System.Drawing.Size(55, 20);
			this.tbFBBIPPort.TabIndex = 3;
			this.tbFBBIPPort.Text = "5454";
			// 
			// lblFBBIPPort
			// 
			this.lblFBBIPPort.AutoSize = true;
			this.lblFBBIPPort.Location = new System.Drawing.Point(215, 22);
			this.lblFBBIPPort.Name = "lblFBBIPPort";
			this.lblFBBIPPort.Size = new System.Drawing.Size(39, 13);
			this.lblFBBIPPort.TabIndex = 2;
			this.lblFBBIPPort.Text = "IP P&ort";
			// 
			// tbFBBIPAddress
			// 
			this.tbFBBIPAddress.Location = new System.Drawing.Point(88, 19);
			this.tbFBBIPAddress.Name = "tbFBBIPAddress";
			this.tbFBBIPAddress.Size = new System.Drawing.Size(89, 20);
			this.tbFBBIPAddress.TabIndex = 1;
			this.tbFBBIPAddress.Text = "192.168.0.1";
			// 
			// lblFBBIPAddress
			// 
			this.lblFBBIPAddress.AutoSize = true;
			this.lblFBBIPAddress.Location = new System.Drawing.Point(13, 22);
			this.lblFBBIPAddress.Name = "lblFBBIPAddress";
			this.lblFBBIPAddress.Size = new System.Drawing.Size(58, 13);
			this.lblFBBIPAddress.TabIndex = 0;
			this.lblFBBIPAddress.Text = "&IP Address";
			// 
			// tbPassword
			// 
			this.tbPassword.Location = new System.Drawing.Point(281, 72);
			this.tbPassword.MaxLength = 50;
			this.tbPassword.Name = "tbPassword";
			this.tbPassword.UseSystemPasswordChar = true;
			this.tbPassword.Size = new System.Drawing.Size(100, 20);
			this.tbPassword.TabIndex = 11;
			// 
			// lblPassword
			// 
			this.lblPassword.AutoSize = true;
			this.lblPassword.Location = new System.Drawing.Point(215, 75);
			this.lblPassword.Name = "lblPassword";
			this.lblPassword.Size = new System.Drawing.Size(53, 13);
			this.lblPassword.TabIndex = 10;
			this.lblPassword.Text = "Pass&word";
			// 
			// tbUsername
			// 
			this.tbUsername.Location = new System.Drawing.Point(88, 71);
			this.tbUsername.MaxLength = 50;
			this.tbUsername.Name = "tbUsername";
			this.tbUsername.Size = new System.Drawing.Size(89, 20);
			this.tbUsername.TabIndex = 9;
			// 
			// lblUsername
			// 
			this.lblUsername.AutoSize = true;
			this.lblUsername.Location = new System.Drawing.Point(13, 74);
			this.lblUsername.Name = "lblUsername";
			this.lblUsername.Size = new System.Drawing.Size(55, 13);
			this.lblUsername.TabIndex = 8;
			this.lblUsername.Text = "&Username";
			// 
			// lblAPN
			// 
			this.lblAPN.AutoSize = true;
			this.lblAPN.Location = new System.Drawing.Point(215, 47);
			this.lblAPN.Name = "lblAPN";
			this.lblAPN.Size = new System.Drawing.Size(29, 13);
			this.lblAPN.TabIndex = 6;
			this.lblAPN.Text = "&APN";
			// 
			// lblContextID
			// 
			this.lblContextID.AutoSize = true;
			this.lblContextID.Location = new System.Drawing.Point(13, 47);
			this.lblContextID.Name = "lblContextID";
			this.lblContextID.Size = new System.Drawing.Size(57, 13);
			this.lblContextID.TabIndex = 4;
			this.lblContextID.Text = "Conte&xt ID";
			// 
			// FBBConnectionEditForm
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(461, 416);
			this.Name = "FBBConnectionEditForm";
			this.Text = "FBB Connection";
			this.tcSettings.ResumeLayout(false);
			this.tpGeneral.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.epErrors)).EndInit();
			this.groupBox2.ResumeLayout(false);
			this.groupBox2.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.nudContextID)).EndInit();
			this.ResumeLayout(false);

		}

		#endregion

		private System.Windows.Forms.GroupBox groupBox2;
		private System.Windows.Forms.CheckBox cbAlwaysDeactivate;
		private System.Windows.Forms.ComboBox cmbAPNList;
		private System.Windows.Forms.NumericUpDown nudContextID;
		private System.Windows.Forms.TextBox tbFBBIPPort;
		private System.Windows.Forms.Label lblFBBIPPort;
		private System.Windows.Forms.TextBox tbFBBIPAddress;
		private System.Windows.Forms.Label lblFBBIPAddress;
		private System.Windows.Forms.TextBox tbPassword;
		private System.Windows.Forms.Label lblPassword;
		private System.Windows.Forms.TextBox tbUsername;
		private System.Windows.Forms.Label lblUsername;
		private System.Windows.Forms.Label lblAPN;
		private System.Windows.Forms.Label lblContextID;
		private System.Windows.Forms.CheckBox cbAlwaysActivate;
	}
}

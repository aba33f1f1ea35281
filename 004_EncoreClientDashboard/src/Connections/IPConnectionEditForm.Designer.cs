namespace EncoreClientDashboard.Connections
{
	partial class IPConnectionEditForm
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
			this.tcSettings.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.epErrors)).BeginInit();
			this.SuspendLayout();
			// 
			// btnSave
			// 
			this.btnSave.Location = new System.Drawing.Point(293, 260);
			// 
			// btnCancel
			// 
			this.btnCancel.Location = new System.Drawing.Point(374, 260);
			// 
			// tcSettings
			// 
			this.tcSettings.Size = new System.Drawing.Size(462, 249);
			// 
			// tpGeneral
			// 
			this.tpGeneral.Size = new System.Drawing.Size(454, 223);
			// 
			// tpCustom
			// 
			this.tpCustom.Size = new System.Drawing.Size(454, 268);
			// 
			// IPConnectionEditForm
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(461, 293);
			this.Name = "IPConnectionEditForm";
			this.Text = "Internet Connection";
			this.tcSettings.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.epErrors)).EndInit();
			this.ResumeLayout(false);

		}

		#endregion
	}
}

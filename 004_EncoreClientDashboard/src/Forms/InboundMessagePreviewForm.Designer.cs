namespace EncoreClientDashboard.Forms
{
    partial class InboundMessagePreviewForm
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
            if ( disposing && ( components != null ) )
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(InboundMessagePreviewForm));
            System.Windows.Forms.ListViewGroup listViewGroup1 = new System.Windows.Forms.ListViewGroup("Pending", System.Windows.Forms.HorizontalAlignment.Center);
            System.Windows.Forms.ListViewGroup listViewGroup2 = new System.Windows.Forms.ListViewGroup("Collecting", System.Windows.Forms.HorizontalAlignment.Center);
            System.Windows.Forms.ListViewGroup listViewGroup3 = new System.Windows.Forms.ListViewGroup("Transferring", System.Windows.Forms.HorizontalAlignment.Center);
            System.Windows.Forms.ListViewGroup listViewGroup4 = new System.Windows.Forms.ListViewGroup("Holding", System.Windows.Forms.HorizontalAlignment.Center);
            System.Windows.Forms.ListViewGroup listViewGroup5 = new System.Windows.Forms.ListViewGroup("Rejected", System.Windows.Forms.HorizontalAlignment.Center);
            System.Windows.Forms.ListViewGroup listViewGroup6 = new System.Windows.Forms.ListViewGroup("Completed", System.Windows.Forms.HorizontalAlignment.Center);
            this.pnlTop = new System.Windows.Forms.Panel();
            this.lblTop = new System.Windows.Forms.Label();
            this.pbTop = new System.Windows.Forms.PictureBox();
            this.tbDynamicHeaderInfo = new System.Windows.Forms.TextBox();
            this.tsPreviewMessages = new System.Windows.Forms.ToolStrip();
            this.tsbCollect = new System.Windows.Forms.ToolStripButton();
            this.tsbCollectAll = new System.Windows.Forms.ToolStripButton();
            this.tsbHold = new System.Windows.Forms.ToolStripButton();
            this.tsddbReject = new System.Windows.Forms.ToolStripDropDownButton();
            this.tsmiTSRejectSilently = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiTSRejectWithNDR = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiTSRejectWithNote = new System.Windows.Forms.ToolStripMenuItem();
            this.tslPending = new System.Windows.Forms.ToolStripLabel();
            this.tslPendingValue = new System.Windows.Forms.ToolStripLabel();
            this.tslCollecting = new System.Windows.Forms.ToolStripLabel();
            this.tslCollectingValue = new System.Windows.Forms.ToolStripLabel();
            this.tslCollected = new System.Windows.Forms.ToolStripLabel();
            this.tslCollectedValue = new System.Windows.Forms.ToolStripLabel();
            this.tslHolding = new System.Windows.Forms.ToolStripLabel();
            this.tslHoldingValue = new System.Windows.Forms.ToolStripLabel();
            this.cmsPreviewMessages = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.tsmiCollect = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiCollectAll = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiHold = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiReject = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiCMRejectSilently = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiCMRejectWithNDR = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiCMRejectWithNote = new System.Windows.Forms.ToolStripMenuItem();
            this.elvPreviewMessages = new EncoreControls.EncoreListView();
            this.chFrom = new System.Windows.Forms.ColumnHeader();
            this.chType = new System.Windows.Forms.ColumnHeader();
            this.chSubject = new System.Windows.Forms.ColumnHeader();
            this.chCompressed = new System.Windows.Forms.ColumnHeader();
            this.chTransferred = new System.Windows.Forms.ColumnHeader();
            this.chDateSent = new System.Windows.Forms.ColumnHeader();
            this.pnlTop.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pbTop)).BeginInit();
            this.tsPreviewMessages.SuspendLayout();
            this.cmsPreviewMessages.SuspendLayout();
            this.SuspendLayout();
            // 
            // pnlTop
            // 
            this.pnlTop.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(71)))), ((int)(((byte)(101)))), ((int)(((byte)(161)))));
            this.pnlTop.Controls.Add(this.lblTop);
            this.pnlTop.Controls.Add(this.pbTop);
            this.pnlTop.Dock = System.Windows.Forms.DockStyle.Top;
            this.pnlTop.ForeColor = System.Drawing.Color.White;
            this.pnlTop.Location = new System.Drawing.Point(0, 0);
            this.pnlTop.Name = "pnlTop";
            this.pnlTop.Size = new System.Drawing.Size(784, 80);
            this.pnlTop.TabIndex = 0;
            // 
            // lblTop
            // 
            this.lblTop.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left)));
            this.lblTop.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblTop.Location = new System.Drawing.Point(73, 3);
            this.lblTop.Name = "lblTop";
            this.lblTop.Size = new System.Drawing.Size(265, 74);
            this.lblTop.TabIndex = 0;
            this.lblTop.Text = "Inbound Message Preview";
            this.lblTop.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // pbTop
            // 
            this.pbTop.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left)));
            this.pbTop.BackgroundImage = global::EncoreClientDashboard.Properties.Resources.server_mail_64;
            this.pbTop.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.pbTop.Location = new System.Drawing.Point(3, 3);
            this.pbTop.Name = "pbTop";
            this.pbTop.Size = new System.Drawing.Size(64, 74);
            this.pbTop.TabIndex = 1;
            this.pbTop.TabStop = false;
            // 
            // tbDynamicHeaderInfo
            // 
            this.tbDynamicHeaderInfo.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tbDynamicHeaderInfo.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.tbDynamicHeaderInfo.Location = new System.Drawing.Point(0, 503);
            this.tbDynamicHeaderInfo.Multiline = true;
            this.tbDynamicHeaderInfo.Name = "tbDynamicHeaderInfo";
            this.tbDynamicHeaderInfo.ReadOnly = true;
            this.tbDynamicHeaderInfo.Size = new System.Drawing.Size(784, 59);
            this.tbDynamicHeaderInfo.TabIndex = 5;
            // 
            // tsPreviewMessages
            // 
            this.tsPreviewMessages.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.tsPreviewMessages.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsbCollect,
            this.tsbCollectAll,
            this.tsbHold,
            this.tsddbReject,
            this.tslPending,
            this.tslPendingValue,
            this.tslCollecting,
            this.tslCollectingValue,
            this.tslCollected,
            this.tslCollectedValue,
            this.tslHolding,
            this.tslHoldingValue});
            this.tsPreviewMessages.Location = new System.Drawing.Point(0, 80);
            this.tsPreviewMessages.Name = "tsPreviewMessages";
            this.tsPreviewMessages.Size = new System.Drawing.Size(784, 25);
            this.tsPreviewMessages.TabIndex = 1;
            this.tsPreviewMessages.Text = "toolStrip1";
            // 
            // tsbCollect
            // 
            this.tsbCollect.Image = ((System.Drawing.Image)(resources.GetObject("tsbCollect.Image")));
            this.tsbCollect.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsbCollect.Name = "tsbCollect";
            this.tsbCollect.Size = new System.Drawing.Size(64, 22);
            this.tsbCollect.Text = "Collect";
            this.tsbCollect.Click += new System.EventHandler(this.Collect_Handler);
            // 
            // tsbCollectAll
            // 
            this.tsbCollectAll.Image = ((System.Drawing.Image)(resources.GetObject("tsbCollectAll.Image")));
            this.tsbCollectAll.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsbCollectAll.Name = "tsbCollectAll";
            this.tsbCollectAll.Size = new System.Drawing.Size(81, 22);
            this.tsbCollectAll.Text = "Collect All";
            this.tsbCollectAll.Click += new System.EventHandler(this.CollectAll_Handler);
            // 
            // tsbHold
            // 
            this.tsbHold.Image = ((System.Drawing.Image)(resources.GetObject("tsbHold.Image")));
            this.tsbHold.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsbHold.Name = "tsbHold";
            this.tsbHold.Size = new System.Drawing.Size(53, 22);
            this.tsbHold.Text = "Hold";
            this.tsbHold.Click += new System.EventHandler(this.Hold_Handler);
            // 
            // tsddbReject
            // 
            this.tsddbReject.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsmiTSRejectSilently,
            this.tsmiTSRejectWithNDR,
            this.tsmiTSRejectWithNote});
            this.tsddbReject.Image = ((System.Drawing.Image)(resources.GetObject("tsddbReject.Image")));
            this.tsddbReject.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsddbReject.Name = "tsddbReject";
            this.tsddbReject.Size = new System.Drawing.Size(68, 22);
            this.tsddbReject.Text = "Reject";
            // 
            // tsmiTSRejectSilently
            // 
            this.tsmiTSRejectSilently.Name = "tsmiTSRejectSilently";
            this.tsmiTSRejectSilently.Size = new System.Drawing.Size(128, 22);
            this.tsmiTSRejectSilently.Text = "Silently";
            this.tsmiTSRejectSilently.Click += new System.EventHandler(this.Delete_Handler);
            // 
            // tsmiTSRejectWithNDR
            // 
            this.tsmiTSRejectWithNDR.Name = "tsmiTSRejectWithNDR";
            this.tsmiTSRejectWithNDR.Size = new System.Drawing.Size(128, 22);
            this.tsmiTSRejectWithNDR.Text = "With NDR";
            this.tsmiTSRejectWithNDR.Click += new System.EventHandler(this.Reject_Handler);
            // 
            // tsmiTSRejectWithNote
            // 
            this.tsmiTSRejectWithNote.Name = "tsmiTSRejectWithNote";
            this.tsmiTSRejectWithNote.Size = new System.Drawing.Size(128, 22);
            this.tsmiTSRejectWithNote.Text = "With Note";
            this.tsmiTSRejectWithNote.Click += new System.EventHandler(this.RejectWithNote_Handler);
            // 
            // tslPending
            // 
            this.tslPending.Name = "tslPending";
            this.tslPending.Size = new System.Drawing.Size(54, 22);
            this.tslPending.Text = "Pending:";
            // 
            // tslPendingValue
            // 
            this.tslPendingValue.Name = "tslPendingValue";
            this.tslPendingValue.Size = new System.Drawing.Size(13, 22);
            this.tslPendingValue.Text = "0";
            // 
            // tslCollecting
            // 
            this.tslCollecting.Name = "tslCollecting";
            this.tslCollecting.Size = new System.Drawing.Size(64, 22);
            this.tslCollecting.Text = "Collecting:";
            // 
            // tslCollectingValue
            // 
            this.tslCollectingValue.Name = "tslCollectingValue";
            this.tslCollectingValue.Size = new System.Drawing.Size(13, 22);
            this.tslCollectingValue.Text = "0";
            // 
            // tslCollected
            // 
            this.tslCollected.Name = "tslCollected";
            this.tslCollected.Size = new System.Drawing.Size(60, 22);
            this.tslCollected.Text = "Collected:";
            // 
            // tslCollectedValue
            // 
            this.tslCollectedValue.Name = "tslCollectedValue";
            this.tslCollectedValue.Size = new System.Drawing.Size(13, 22);
            this.tslCollectedValue.Text = "0";
            // 
            // tslHolding
            // 
            this.tslHolding.Name = "tslHolding";
            this.tslHolding.Size = new System.Drawing.Size(53, 22);
            this.tslHolding.Text = "Holding:";
            // 
            // tslHoldingValue
            // 
            this.tslHoldingValue.Name = "tslHoldingValue";
            this.tslHoldingValue.Size = new System.Drawing.Size(13, 22);
            this.tslHoldingValue.Text = "0";
            // 
            // cmsPreviewMessages
            // 
            this.cmsPreviewMessages.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsmiCollect,
            this.tsmiCollectAll,
            this.tsmiHold,
            this.tsmiReject});
            this.cmsPreviewMessages.Name = "cmsDynamicDownload";
            this.cmsPreviewMessages.Size = new System.Drawing.Size(129, 92);
            // 
            // tsmiCollect
            // 
            this.tsmiCollect.Image = ((System.Drawing.Image)(resources.GetObject("tsmiCollect.Image")));
            this.tsmiCollect.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsmiCollect.Name = "tsmiCollect";
            this.tsmiCollect.Size = new System.Drawing.Size(128, 22);
            this.tsmiCollect.Text = "Collect";
            this.tsmiCollect.Click += new System.EventHandler(this.Collect_Handler);
            // 
            // tsmiCollectAll
            // 
            this.tsmiCollectAll.Image = ((System.Drawing.Image)(resources.GetObject("tsmiCollectAll.Image")));
            this.tsmiCollectAll.Name = "tsmiCollectAll";
            this.tsmiCollectAll.Size = new System.Drawing.Size(128, 22);
            this.tsmiCollectAll.Text = "Collect All";
            this.tsmiCollectAll.Click += new System.EventHandler(this.CollectAll_Handler);
            // 
            // tsmiHold
            // 
            this.tsmiHold.Image = ((System.Drawing.Image)(resources.GetObject("tsmiHold.Image")));
            this.tsmiHold.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsmiHold.Name = "tsmiHold";
            this.tsmiHold.Size = new System.Drawing.Size(128, 22);
            this.tsmiHold.Text = "Hold";
            this.tsmiHold.Click += new System.EventHandler(this.Hold_Handler);
            // 
            // tsmiReject
            // 
            this.tsmiReject.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsmiCMRejectSilently,
            this.tsmiCMRejectWithNDR,
            this.tsmiCMRejectWithNote});
            this.tsmiReject.Image = ((System.Drawing.Image)(resources.GetObject("tsmiReject.Image")));
            this.tsmiReject.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsmiReject.Name = "tsmiReject";
            this.tsmiReject.Size = new System.Drawing.Size(128, 22);
            this.tsmiReject.Text = "Reject";
            // 
            // tsmiCMRejectSilently
            // 
            this.tsmiCMRejectSilently.Name = "tsmiCMRejectSilently";
            this.tsmiCMRejectSilently.Size = new System.Drawing.Size(128, 22);
            this.tsmiCMRejectSilently.Text = "Silently";
            this.tsmiCMRejectSilently.Click += new System.EventHandler(this.Delete_Handler);
            // 
            // tsmiCMRejectWithNDR
            // 
            this.tsmiCMRejectWithNDR.Name = "tsmiCMRejectWithNDR";
            this.tsmiCMRejectWithNDR.Size = new System.Drawing.Size(128, 22);
            this.tsmiCMRejectWithNDR.Text = "With NDR";
            this.tsmiCMRejectWithNDR.Click += new System.EventHandler(this.Reject_Handler);
            // 
            // tsmiCMRejectWithNote
            // 
            this.tsmiCMRejectWithNote.Name = "tsmiCMRejectWithNote";
            this.tsmiCMRejectWithNote.Size = new System.Drawing.Size(128, 22);
            this.tsmiCMRejectWithNote.Text = "With Note";
            this.tsmiCMRejectWithNote.Click += new System.EventHandler(this.RejectWithNote_Handler);
            // 
            // elvPreviewMessages
            // 
            this.elvPreviewMessages.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.elvPreviewMessages.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.chFrom,
            this.chType,
            this.chSubject,
            this.chCompressed,
            this.chTransferred,
            this.chDateSent});
            this.elvPreviewMessages.ContextMenuStrip = this.cmsPreviewMessages;
            this.elvPreviewMessages.FullRowSelect = true;
            listViewGroup1.Header = "Pending";
            listViewGroup1.HeaderAlignment = System.Windows.Forms.HorizontalAlignment.Center;
            listViewGroup1.Name = "lvgPending";
            listViewGroup2.Header = "Collecting";
            listViewGroup2.HeaderAlignment = System.Windows.Forms.HorizontalAlignment.Center;
            listViewGroup2.Name = "lvgCollect";
            listViewGroup3.Header = "Transferring";
            listViewGroup3.HeaderAlignment = System.Windows.Forms.HorizontalAlignment.Center;
            listViewGroup3.Name = "lvgTransferring";
            listViewGroup4.Header = "Holding";
            listViewGroup4.HeaderAlignment = System.Windows.Forms.HorizontalAlignment.Center;
            listViewGroup4.Name = "lvgHold";
            listViewGroup5.Header = "Rejected";
            listViewGroup5.HeaderAlignment = System.Windows.Forms.HorizontalAlignment.Center;
            listViewGroup5.Name = "lvgReject";
            listViewGroup6.Header = "Completed";
            listViewGroup6.HeaderAlignment = System.Windows.Forms.HorizontalAlignment.Center;
            listViewGroup6.Name = "lvgComplete";
            this.elvPreviewMessages.Groups.AddRange(new System.Windows.Forms.ListViewGroup[] {
            listViewGroup1,
            listViewGroup2,
            listViewGroup3,
            listViewGroup4,
            listViewGroup5,
            listViewGroup6});
            this.elvPreviewMessages.HideSelection = false;
            this.elvPreviewMessages.Location = new System.Drawing.Point(0, 108);
            this.elvPreviewMessages.MultiSelect = false;
            this.elvPreviewMessages.Name = "elvPreviewMessages";
            this.elvPreviewMessages.ShowItemToolTips = true;
            this.elvPreviewMessages.Size = new System.Drawing.Size(784, 395);
            this.elvPreviewMessages.SortColumn = 0;
            this.elvPreviewMessages.Sorting = System.Windows.Forms.SortOrder.Ascending;
            this.elvPreviewMessages.TabIndex = 2;
            this.elvPreviewMessages.UseCompatibleStateImageBehavior = false;
            this.elvPreviewMessages.View = System.Windows.Forms.View.Details;
            this.elvPreviewMessages.SelectedIndexChanged += new System.EventHandler(this.elvPreviewMessages_SelectedIndexChanged);
            // 
            // chFrom
            // 
            this.chFrom.Text = "From";
            // 
            // chType
            // 
            this.chType.Text = "Type";
            // 
            // chSubject
            // 
            this.chSubject.Text = "Subject";
            // 
            // chCompressed
            // 
            this.chCompressed.Text = "Compressed";
            this.chCompressed.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.chCompressed.Width = 80;
            // 
            // chTransferred
            // 
            this.chTransferred.Text = "Transferred";
            this.chTransferred.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.chTransferred.Width = 70;
            // 
            // chDateSent
            // 
            this.chDateSent.Tag = "DateTime";
            this.chDateSent.Text = "Date Sent";
            // 
            // InboundMessagePreviewForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(784, 562);
            this.Controls.Add(this.tbDynamicHeaderInfo);
            this.Controls.Add(this.tsPreviewMessages);
            this.Controls.Add(this.elvPreviewMessages);
            this.Controls.Add(this.pnlTop);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.SizableToolWindow;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "InboundMessagePreviewForm";
            this.Text = "ObsaVio Dashboard";
            this.TopMost = true;
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.InboundMessagePreviewForm_FormClosing);
            this.VisibleChanged += new System.EventHandler(this.InboundMessagePreviewForm_VisibleChanged);
            this.pnlTop.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pbTop)).EndInit();
            this.tsPreviewMessages.ResumeLayout(false);
            this.tsPreviewMessages.PerformLayout();
            this.cmsPreviewMessages.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        #region Member Variables
        protected System.Windows.Forms.Panel pnlTop;
        private System.Windows.Forms.TextBox tbDynamicHeaderInfo;
        private System.Windows.Forms.ToolStrip tsPreviewMessages;
        private System.Windows.Forms.ToolStripButton tsbCollect;
        private System.Windows.Forms.ToolStripButton tsbHold;
        private System.Windows.Forms.ToolStripDropDownButton tsddbReject;
        private System.Windows.Forms.ToolStripMenuItem tsmiTSRejectSilently;
        private System.Windows.Forms.ToolStripMenuItem tsmiTSRejectWithNDR;
        private System.Windows.Forms.ToolStripMenuItem tsmiTSRejectWithNote;
        private System.Windows.Forms.ToolStripLabel tslPending;
        private System.Windows.Forms.ToolStripLabel tslPendingValue;
        private System.Windows.Forms.ToolStripLabel tslCollecting;
        private System.Windows.Forms.ToolStripLabel tslCollectingValue;
        private System.Windows.Forms.ToolStripLabel tslCollected;
        private System.Windows.Forms.ToolStripLabel tslCollectedValue;
        private System.Windows.Forms.ToolStripLabel tslHolding;
        private System.Windows.Forms.ToolStripLabel tslHoldingValue;
        private EncoreControls.EncoreListView elvPreviewMessages;
        private System.Windows.Forms.ColumnHeader chFrom;
        private System.Windows.Forms.ColumnHeader chType;
        private System.Windows.Forms.ColumnHeader chSubject;
        private System.Windows.Forms.ColumnHeader chCompressed;
        private System.Windows.Forms.ColumnHeader chTransferred;
        private System.Windows.Forms.ColumnHeader chDateSent;
        private System.Windows.Forms.ContextMenuStrip cmsPreviewMessages;
        private System.Windows.Forms.ToolStripMenuItem tsmiCollect;
        private System.Windows.Forms.ToolStripMenuItem tsmiHold;
        private System.Windows.Forms.ToolStripMenuItem tsmiReject;
        private System.Windows.Forms.ToolStripMenuItem tsmiCMRejectSilently;
        private System.Windows.Forms.ToolStripMenuItem tsmiCMRejectWithNDR;
        private System.Windows.Forms.ToolStripMenuItem tsmiCMRejectWithNote;
        private System.Windows.Forms.Label lblTop;
        private System.Windows.Forms.PictureBox pbTop;

        private System.Windows.Forms.ToolStripButton tsbCollectAll;
        private System.Windows.Forms.ToolStripMenuItem tsmiCollectAll;
        #endregion
    }
}

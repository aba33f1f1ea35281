/*
 * A WinForms panel that lists GPS fixes from a GPS data access object in a sortable list view. It
 * also shows whether the primary and secondary location sources are enabled, read from the comms
 * access object's GPS settings. Both access objects are set through write-only properties and must
 * be assigned before Load runs, because Load calls into both and subscribes to their events. The
 * event handlers refresh through Invoke, so the update runs on the UI thread whichever thread
 * raises the event. Dispose removes both subscriptions.
 */
using System;
using System.Windows.Forms;
using EncoreClientLibrary.Interfaces;
using EncoreControls;
using System.Security.Principal;
using EncoreClientLibrary;
using EncoreClientDashboard.Forms;
using EncoreClientLibrary.Types;
using EncoreUtils;
using System.ComponentModel;

namespace EncoreClientDashboard.Panels
{
    /// <summary>
    /// Panel that lists the most recent GPS points.
    /// </summary>
    public class TrackingPanel : EncoreSettingsPanel
    {
       
        /// <summary>
        /// Reference to the Comms data access object interface.
        /// </summary>
        private ICommsDAO m_ifCommsDAO;

        /// <summary>
        /// Reference to the Comms data access object interface.
        /// </summary>
        public ICommsDAO IFCommsDAO { set { m_ifCommsDAO = value; } }

        /// <summary>
        /// Reference to the GPS data access object interface.
        /// </summary>
        private IGpsDataDAO m_ifGPSDataDAO;

        /// <summary>
        /// Reference to the GPS data access object interface.
        /// </summary>
        public IGpsDataDAO IFGpsDataDAO { set { m_ifGPSDataDAO = value; } }

        /// <summary>
        /// Default constructor
        /// </summary>
        public TrackingPanel()
        {
            // Builds the controls and wires the Load, setup and refresh handlers; the access
            // objects are not used here, so they can be assigned after construction.
            InitializeComponent();
        }

        /// <summary>
        /// Performs the setup handler. This opens the tracking setup dialog.
        /// </summary>
        /// <param name="sender">sender of this event</param>
        /// <param name="e">data associated with this event</param>
        void Setup_Handler(object sender, EventArgs e)
        {
            // The dialog receives the comms access object and is disposed when the modal
            // ShowDialog returns; this handler does not refresh the source labels itself.
            using (var tsf = new TrackingSetupForm(m_ifCommsDAO))
            {
                tsf.ShowDialog();
            }
        }

        /// <summary>
        /// Refreshes the GPS entry list display.
        /// </summary>
        private void RefreshListView()
        {
            // Any exception from the access object or from building rows is swallowed, which can
            // leave the list empty or only partly filled.
            try
            {
                // Clearing first makes each refresh replace the rows rather than append to them.
                elvTracking.Items.Clear();

                foreach (EncoreClientLibrary.Types.GPSEntryClient p in m_ifGPSDataDAO.GetGpsEntryList())
                {
                    ListViewItem lvi = new ListViewItem(p.GpsFixTimeStamp.ToString());

                    // Each sub-item's Tag keeps the raw value beside its formatted text; the
                    // column header Tags set in InitializeComponent name the matching types,
                    // DateTime and double.
                    lvi.SubItems[0].Tag = p.GpsFixTimeStamp;
                 
                    // Sub-item indices 1 to 4 follow the add order and must stay aligned with the
                    // column order Date, Latitude, Longitude, Course, Speed, Exported.
                    lvi.SubItems.Add(p.LatitudeDMS);
                    lvi.SubItems[1].Tag = p.Latitude;

                    lvi.SubItems.Add(p.LongitudeDMS);
                    lvi.SubItems[2].Tag = p.Longitude;

                    lvi.SubItems.Add(p.CourseString);
                    lvi.SubItems[3].Tag = p.Course;

                    lvi.SubItems.Add(p.SpeedString);
                    lvi.SubItems[4].Tag = p.Speed;

                    // The Exported cell gets no raw-value Tag, and its column header has no type
                    // Tag.
                    lvi.SubItems.Add(HelperStrings.AsYesNo(p.SentToServer));

                    // The whole entry is kept on the row so that handlers can reach it.
                    lvi.Tag = p;

                    elvTracking.Items.Add( lvi );
                }

                // Columns are sized only after every row is added, then the list is sorted; the
                // designer sets SortColumn 0, descending.
                elvTracking.ResizeColumns();

                elvTracking.InitialSort();
            }
            catch
            { }
        }

        /// <summary>
        /// Refreshes the display of the primary and secondary location source states.
        /// </summary>
        private void RefreshSources()
        {
            // Both labels start as Disabled and switch to Enabled only when settings is not null
            // and that source is both present and enabled; for example, null settings show
            // Disabled twice.
            var settings = m_ifCommsDAO.GetGPSSettings();

            string psEnabled = Properties.Resources.Disabled;
            string ssEnabled = Properties.Resources.Disabled;

            if (settings != null)
            {
                if (settings.PrimarySource != null && settings.PrimarySource.Enabled)
                {
                    psEnabled = Properties.Resources.Enabled;
                }

                if (settings.SecondarySource != null && settings.SecondarySource.Enabled)
                {
                    ssEnabled = Properties.Resources.Enabled;
                }
            }

            // This overwrites the placeholder "Enabled" text set by the designer.
            tslPrimaryState.Text = psEnabled;
            tslSecondaryState.Text = ssEnabled;
        }

        /// <summary>
        /// Performs the load tracking panel handler. This refreshes the source
        /// states and the fixes, and subscribes to data and settings updates.
        /// </summary>
        /// <param name="sender">sender of this event</param>
        /// <param name="e">data associated with this event</param>
        private void TrackingPanel_Load(object sender, EventArgs e)
        {
            // In design mode no access objects are assigned, so the calls below would dereference
            // null fields.
            if (!DesignMode)
            {
                RefreshSources();
                m_ifGPSDataDAO.OnGpsDataEvent += m_ifGPSDataDAO_OnGpsDataEvent;
                // The handlers are added here and removed when the panel is disposed, so the data
                // access objects hold a reference to this panel only until then.
                m_ifCommsDAO.OnGPSSettingsEvent += m_ifCommsDAO_OnGPSSettingsEvent;
                RefreshListView();
            }
        }

        /// <summary>
        /// The event handler for when GPS data is available.
        /// </summary>
        /// <param name="sender">The object that sent this event.</param>
        /// <param name="e">The GPS data associated with this event.</param>
        private void m_ifGPSDataDAO_OnGpsDataEvent(object sender, GpsDataEventArgs e)
        {
            // Invoke blocks the raising thread until the list has been rebuilt on the UI thread.
            this.Invoke((MethodInvoker)RefreshListView);
        }

        /// <summary>
        /// The event handler for when the source settings are updated.
        /// </summary>
        /// <param name="sender">The object that sent this event.</param>
        /// <param name="e">The GPS source settings associated with this event.</param>
        private void m_ifCommsDAO_OnGPSSettingsEvent(object sender, EventArgs e)
        {
            // Same marshalling as the GPS data handler, applied to the source labels.
            this.Invoke((MethodInvoker)RefreshSources);
        }

        /// <summary>
        /// Performs the refresh list handler. This refreshes the displayed
        /// fixes.
        /// </summary>
        /// <param name="sender">sender of this event</param>
        /// <param name="e">data associated with this event</param>
        void Refresh_Handler(object sender, EventArgs e)
        {
            // Reached from the context menu's Refresh item, which also has the F5 shortcut.
            RefreshListView();
        }

        #region Component Designer generated code
        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            if (disposing)
            {
                // The null checks cover a panel disposed without its access objects ever being
                // assigned.
                if (m_ifGPSDataDAO != null)
                {
                    m_ifGPSDataDAO.OnGpsDataEvent -= m_ifGPSDataDAO_OnGpsDataEvent;
                }
                if (m_ifCommsDAO != null)
                {
                    m_ifCommsDAO.OnGPSSettingsEvent -= m_ifCommsDAO_OnGPSSettingsEvent;
                }
            }
            base.Dispose(disposing);
        }
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private IContainer components;
        private EncoreListView elvTracking;
        private System.Windows.Forms.ColumnHeader chDate;
        private System.Windows.Forms.ColumnHeader chLatitude;
        private System.Windows.Forms.ColumnHeader chLongitude;
        private System.Windows.Forms.ToolStrip tsMenu;
        private System.Windows.Forms.ToolStripButton tsbSetup;
        private System.Windows.Forms.ColumnHeader chCourse;
        private System.Windows.Forms.ColumnHeader chSpeed;
        private System.Windows.Forms.ColumnHeader chExported;
        private System.Windows.Forms.ContextMenuStrip cmsListView;
        private System.Windows.Forms.ToolStripMenuItem tsmiSetup;
        private System.Windows.Forms.ToolStripSeparator toolStripMenuItem1;
        private System.Windows.Forms.ToolStripMenuItem tsmiRefresh;
        /// <summary>
        /// Right-aligned tool strip items are laid out from the right edge in collection order, so
        /// the reversed add order reads Primary, its state, Secondary, its state, then the "last
        /// 100" label.
        /// </summary>
        private ToolStripLabel tslSecondaryState;
        private ToolStripLabel tslSecondary;
        private ToolStripLabel tslPrimaryState;
        private ToolStripLabel tslPrimary;
        private ToolStripSeparator toolStripSeparator1;
        /// <summary>
        /// The label text states 100 entries, but this panel does not limit the count; the list
        /// shows whatever GetGpsEntryList returns.
        /// </summary>
        private ToolStripLabel tslLast100;

        /// <summary>
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TrackingPanel));
            this.elvTracking = new EncoreControls.EncoreListView();
            this.chDate = new System.Windows.Forms.ColumnHeader();
            this.chLatitude = new System.Windows.Forms.ColumnHeader();
            this.chLongitude = new System.Windows.Forms.ColumnHeader();
            this.chCourse = new System.Windows.Forms.ColumnHeader();
            this.chSpeed = new System.Windows.Forms.ColumnHeader();
            this.chExported = new System.Windows.Forms.ColumnHeader();
            this.cmsListView = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.tsmiSetup = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem1 = new System.Windows.Forms.ToolStripSeparator();
            this.tsmiRefresh = new System.Windows.Forms.ToolStripMenuItem();
            this.tsMenu = new System.Windows.Forms.ToolStrip();
            this.tsbSetup = new System.Windows.Forms.ToolStripButton();
            this.tslLast100 = new System.Windows.Forms.ToolStripLabel();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.tslSecondaryState = new System.Windows.Forms.ToolStripLabel();
            this.tslSecondary = new System.Windows.Forms.ToolStripLabel();
            this.tslPrimaryState = new System.Windows.Forms.ToolStripLabel();
            this.tslPrimary = new System.Windows.Forms.ToolStripLabel();
            ((System.ComponentModel.ISupportInitialize)(this.epErrors)).BeginInit();
            this.cmsListView.SuspendLayout();
            this.tsMenu.SuspendLayout();
            this.SuspendLayout();
            // 
            // elvTracking
            // 
            this.elvTracking.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.elvTracking.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.chDate,
            this.chLatitude,
            this.chLongitude,
            this.chCourse,
            this.chSpeed,
            this.chExported});
            this.elvTracking.ContextMenuStrip = this.cmsListView;
            this.elvTracking.FullRowSelect = true;
            this.elvTracking.HideSelection = false;
            this.elvTracking.Location = new System.Drawing.Point(3, 44);
            this.elvTracking.MultiSelect = false;
            this.elvTracking.Name = "elvTracking";
            this.elvTracking.Size = new System.Drawing.Size(634, 355);
            this.elvTracking.SortColumn = 0;
            this.elvTracking.Sorting = System.Windows.Forms.SortOrder.Descending;
            this.elvTracking.TabIndex = 3;
            this.elvTracking.UseCompatibleStateImageBehavior = false;
            this.elvTracking.View = System.Windows.Forms.View.Details;
            // 
            // chDate
            // 
            this.chDate.Tag = "DateTime";
            this.chDate.Text = "Date";
            this.chDate.Width = 140;
            // 
            // chLatitude
            // 
            this.chLatitude.Tag = "double";
            this.chLatitude.Text = "Latitude";
            this.chLatitude.Width = 100;
            // 
            // chLongitude
            // 
            this.chLongitude.Tag = "double";
            this.chLongitude.Text = "Longitude";
            this.chLongitude.Width = 100;
            // 
            // chCourse
            // 
            this.chCourse.Tag = "double";
            this.chCourse.Text = "Course";
            this.chCourse.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.chCourse.Width = 100;
            // 
            // chSpeed
            // 
            this.chSpeed.Tag = "double";
            this.chSpeed.Text = "Speed";
            this.chSpeed.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.chSpeed.Width = 100;
            // 
            // chExported
            // 
            this.chExported.Text = "Exported";
            // 
            // cmsListView
            // 
            this.cmsListView.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsmiSetup,
            this.toolStripMenuItem1,
            this.tsmiRefresh});
            this.cmsListView.Name = "cmsListView";
            this.cmsListView.Size = new System.Drawing.Size(133, 54);
            // 
            // tsmiSetup
            // 
            this.tsmiSetup.Image = ((System.Drawing.Image)(resources.GetObject("tsmiSetup.Image")));
            this.tsmiSetup.Name = "tsmiSetup";
            this.tsmiSetup.Size = new System.Drawing.Size(132, 22);
            this.tsmiSetup.Text = "&Setup";
            this.tsmiSetup.Click += new System.EventHandler(this.Setup_Handler);
            // 
            // toolStripMenuItem1
            // 
            this.toolStripMenuItem1.Name = "toolStripMenuItem1";
            this.toolStripMenuItem1.Size = new System.Drawing.Size(129, 6);
            // 
            // tsmiRefresh
            // 
            this.tsmiRefresh.Name = "tsmiRefresh";
            this.tsmiRefresh.ShortcutKeys = System.Windows.Forms.Keys.F5;
            this.tsmiRefresh.Size = new System.Drawing.Size(132, 22);
            this.tsmiRefresh.Text = "Refresh";
            this.tsmiRefresh.Click += new System.EventHandler(this.Refresh_Handler);
            // 
            // tsMenu
            // 
            this.tsMenu.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.tsMenu.ImageScalingSize = new System.Drawing.Size(32, 32);
            this.tsMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsbSetup,
            this.tslLast100,
            this.toolStripSeparator1,
            this.tslSecondaryState,
            this.tslSecondary,
            this.tslPrimaryState,
            this.tslPrimary});
            this.tsMenu.Location = new System.Drawing.Point(0, 0);
            this.tsMenu.Name = "tsMenu";
            this.tsMenu.Size = new System.Drawing.Size(640, 39);
            this.tsMenu.TabIndex = 2;
            this.tsMenu.Text = "tsUsers";
            // 
            // tsbSetup
            // 
            this.tsbSetup.Image = ((System.Drawing.Image)(resources.GetObject("tsbSetup.Image")));
            this.tsbSetup.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsbSetup.Name = "tsbSetup";
            this.tsbSetup.Size = new System.Drawing.Size(73, 36);
            this.tsbSetup.Text = "&Setup";
            this.tsbSetup.Click += new System.EventHandler(this.Setup_Handler);
            // 
            // tslLast100
            // 
            this.tslLast100.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
            this.tslLast100.Name = "tslLast100";
            this.tslLast100.Size = new System.Drawing.Size(133, 36);
            this.tslLast100.Text = "Showing last 100 entries";
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
            this.toolStripSeparator1.Margin = new System.Windows.Forms.Padding(16, 0, 0, 0);
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new System.Drawing.Size(6, 39);
            // 
            // tslSecondaryState
            // 
            this.tslSecondaryState.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
            this.tslSecondaryState.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.tslSecondaryState.Name = "tslSecondaryState";
            this.tslSecondaryState.Size = new System.Drawing.Size(50, 36);
            this.tslSecondaryState.Text = "Enabled";
            // 
            // tslSecondary
            // 
            this.tslSecondary.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
            this.tslSecondary.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.tslSecondary.Name = "tslSecondary";
            this.tslSecondary.Size = new System.Drawing.Size(110, 36);
            this.tslSecondary.Text = "Secondary Source:";
            // 
            // tslPrimaryState
            // 
            this.tslPrimaryState.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
            this.tslPrimaryState.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.tslPrimaryState.Name = "tslPrimaryState";
            this.tslPrimaryState.Size = new System.Drawing.Size(50, 36);
            this.tslPrimaryState.Text = "Enabled";
            // 
            // tslPrimary
            // 
            this.tslPrimary.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
            this.tslPrimary.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.tslPrimary.Name = "tslPrimary";
            this.tslPrimary.Size = new System.Drawing.Size(95, 36);
            this.tslPrimary.Text = "Primary Source:";
            // 
            // TrackingPanel
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.elvTracking);
            this.Controls.Add(this.tsMenu);
            this.Name = "TrackingPanel";
            this.Load += new System.EventHandler(this.TrackingPanel_Load);
            ((System.ComponentModel.ISupportInitialize)(this.epErrors)).EndInit();
            this.cmsListView.ResumeLayout(false);
            this.tsMenu.ResumeLayout(false);
            this.tsMenu.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion
    }
}

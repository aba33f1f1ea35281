/*
 * Main window for inspecting mail folders under a repository root. Choosing a root in cmbSoftware
 * fills tvFolders through RepositoryUtils.ListDirectory. Selecting a folder runs
 * RepositoryUtils.AnalyseFolder, and its result fills lvEmails (in Missing, OK and Orphaned
 * groups) and the count boxes. Each repair handler passes the selected folder and list items to a
 * RepositoryUtils call and then reloads the same view. A one-second timer polls two Windows
 * services and drains pbCountdown; user actions refill it, and reaching zero exits the
 * application. The service states recorded on the first poll decide, at closing, whether stopped
 * services are started again.
 */
using EncoreUtils;
using LumiSoft.Net.Mail;
using System;
using System.Data.SQLite;
using System.IO;
using System.ServiceProcess;
using System.Windows.Forms;

namespace MailboxRepositoryExplorer
{
    public partial class Main : Form
    {
        #region Members

        /// <summary>
        /// One progress window is reused for every long operation. It is shown and hidden rather
        /// than recreated, and it is fed by the RepositoryUtils events wired in the constructor.
        /// </summary>
        private Progress m_frmProgress = new Progress();
        /// <summary>
        /// Group of the last item that was selected on its own. It limits multi-selection to one
        /// group and decides which context-menu entries appear. It stays null until an item has
        /// been selected.
        /// </summary>
        private ListViewGroup m_SelectedGroup;

        /// <summary>
        /// The installed flags start true and are cleared for good the first time a service is
        /// found absent, so later polls stop querying that service.
        /// </summary>
        private bool m_bClientMailInstalled = true;
        /// <summary>
        /// Running states captured on the first status poll only; Main_FormClosing compares them
        /// with the current states.
        /// </summary>
        private bool m_bClientMailRunningStartup = false;
        private bool m_bMail4CrewInstalled = true;
        private bool m_bMail4CrewRunningStartup = false;

        /// <summary>
        /// Running states taken from every poll after the first. They stay false until a second
        /// poll has run.
        /// </summary>
        private bool m_bClientMailRunning = false;
        private bool m_bMail4CrewRunning = false;
        /// <summary>
        /// Set by the first UpdateServiceStatus call once the startup snapshot has been taken.
        /// </summary>
        private bool m_bStartupCheck = false;
        /// <summary>
        /// True between ShowProgress and HideProgress; while it is set, timer ticks do not drain
        /// the countdown.
        /// </summary>
        private bool m_bPerformingOperation = false;
        /// <summary>
        /// Set just before the timer calls Application.Exit, so Main_FormClosing can tell an idle
        /// timeout from a close by the user.
        /// </summary>
        private bool m_bApplicationTimeout = false;

        #endregion

        #region Constructor(s)

        public Main()
        {
            InitializeComponent();

            // RepositoryUtils raises these events statically, so subscribing here routes status
            // text, progress values and marquee mode from every repair call into the one progress
            // window.
            RepositoryUtils.Status += m_frmProgress.SetStatus;
            RepositoryUtils.Progress += m_frmProgress.SetProgress;
            RepositoryUtils.Marquee += m_frmProgress.SetMarquee;
        }

        #endregion

        #region Event Handlers

        private void Main_Load( object sender, EventArgs e )
        {
            // The timer cannot tick until the message loop runs, so the selection change below
            // still makes the first service poll.
            tRefresh.Enabled = true;
            // Setting the index raises cmbSoftware_SelectedIndexChanged, which lists the first
            // repository root and calls UpdateServiceStatus for the first time. The startup
            // service snapshot is therefore taken here, not on a timer tick.
            cmbSoftware.SelectedIndex = 0;
        }

        /// <summary>
        /// Centres the progress window over this form before showing it, and marks an operation as
        /// running, which pauses the idle countdown.
        /// </summary>
        private void ShowProgress()
        {
            m_frmProgress.CentreForm( this );

            m_frmProgress.Show();
            m_bPerformingOperation = true;
        }

        /// <summary>
        /// UpdateFolderView calls this at its end, so handlers that finish with UpdateFolderView
        /// need no HideProgress of their own.
        /// </summary>
        private void HideProgress()
        {
            m_frmProgress.Hide();
            m_bPerformingOperation = false;
        }

        #endregion

        #region Functions

        /// <summary>
        /// Queries both services and mirrors their state into the labels and the Start/Stop
        /// buttons. Start is enabled only when a service reports stopped and Stop only when it
        /// reports running, so a service in a pending state has both buttons disabled.
        /// </summary>
        private void UpdateServiceStatus()
        {
            // These defaults are shown if an exception cuts the queries short; the false defaults
            // below then leave all four buttons disabled.
            string strClientMailStatus = "<UNKNOWN>";
            string strMail4CrewStatus = "<UNKNOWN>";

            bool bClientMailStopped = false;
            bool bClientMailRunning = false;
            bool bMail4CrewStopped = false;
            bool bMail4CrewRunning = false;

            try
            {
                // Once m_bClientMailInstalled is false, the short-circuit skips
                // IsServiceInstalled, so an absent service is not probed again.
                if( m_bClientMailInstalled && RepositoryUtils.IsServiceInstalled( scClientMail ) )
                {
                    strClientMailStatus = RepositoryUtils.GetServiceStatus( scClientMail );
                    bClientMailStopped = RepositoryUtils.IsServiceStopped( scClientMail );
                    bClientMailRunning = RepositoryUtils.IsServiceRunning( scClientMail );
                }
                else
                {
                    m_bClientMailInstalled = false;
                    strClientMailStatus = "<NOT INSTALLED>";
                }

                if( m_bMail4CrewInstalled && RepositoryUtils.IsServiceInstalled( scMail4Crew ) )
                {
                    strMail4CrewStatus = RepositoryUtils.GetServiceStatus( scMail4Crew );
                    bMail4CrewStopped = RepositoryUtils.IsServiceStopped( scMail4Crew );
                    bMail4CrewRunning = RepositoryUtils.IsServiceRunning( scMail4Crew );
                }
                else
                {
                    m_bMail4CrewInstalled = false;
                    strMail4CrewStatus = "<NOT INSTALLED>";
                }
            }
            catch( Exception ex )
            {
                // The exception is only logged; the labels and buttons below are still updated
                // with whatever values were gathered before it.
                EncoreUtils.TraceLogger.WriteException( "UpdateServiceStatus", ex );
            }

            // The first call records the startup snapshot and leaves m_bClientMailRunning and
            // m_bMail4CrewRunning untouched. Every later call overwrites only those current-state
            // fields.
            if( !m_bStartupCheck )
            {
                m_bStartupCheck = true;

                m_bClientMailRunningStartup = bClientMailRunning;
                m_bMail4CrewRunningStartup = bMail4CrewRunning;
            }
            else
            {
                m_bClientMailRunning = bClientMailRunning;
                m_bMail4CrewRunning = bMail4CrewRunning;
            }

            btnStartClientMail.Enabled = bClientMailStopped;
            btnStopClientMail.Enabled = bClientMailRunning;
            btnStartMail4Crew.Enabled = bMail4CrewStopped;
            btnStopMail4Crew.Enabled = bMail4CrewRunning;
            lblClientMailStatus.Text = strClientMailStatus;
            lblMail4CrewStatus.Text = strMail4CrewStatus;
        }

        #endregion

        /// <summary>
        /// Selects the clicked node for any mouse button, so a right-click also selects it and the
        /// folder context menu acts on that node. Changing SelectedNode raises AfterSelect, which
        /// reloads the email list.
        /// </summary>
        private void tvFolders_NodeMouseClick( object sender, TreeNodeMouseClickEventArgs e )
        {
            tvFolders.SelectedNode = e.Node;

            ResetCountdown();
        }

        private void cmsFolder_Opening( object sender, System.ComponentModel.CancelEventArgs e )
        {
            if( tvFolders.SelectedNode != null )
            {
                // The check marks show the current state: Encrypt is checked when the folder is
                // already encrypted, Decrypt otherwise. With no node selected, the previous marks
                // stay.
                bool bEncrypted = RepositoryUtils.IsFolderEncrypted( tvFolders.SelectedNode.Tag as string );

                tsmiEncrypt.Checked = bEncrypted;
                tsmiDecrypt.Checked = !bEncrypted;
            }

            ResetCountdown();
        }


        /// <summary>
        /// Encrypts the selected folder without any prompt and then reloads its view. Nodes whose
        /// Tag is null or empty are ignored.
        /// </summary>
        private void tsmiEncrypt_Click( object sender, EventArgs e )
        {
            if( tvFolders.SelectedNode != null )
            {
                string strFolder = tvFolders.SelectedNode.Tag as string;

                if( strFolder != null && strFolder != string.Empty )
                {
                    ShowProgress();

                    RepositoryUtils.EncryptFolder( strFolder );
                    UpdateFolderView( strFolder, tvFolders.SelectedNode.Level );

                    HideProgress();
                }
            }

            ResetCountdown();
        }

        private void tsmiDecrypt_Click( object sender, EventArgs e )
        {
            if( tvFolders.SelectedNode != null )
            {
                string strFolder = tvFolders.SelectedNode.Tag as string;

                if( strFolder != null && strFolder != string.Empty )
                {
                    // Unlike encryption, decryption first needs PasscodeForm to return OK; any
                    // other dialog result leaves the folder as it is.
                    using( PasscodeForm pcf = new PasscodeForm() )
                    {
                        if( pcf.ShowDialog() == DialogResult.OK )
                        {
                            ShowProgress();

                            RepositoryUtils.DecryptFolder( tvFolders.SelectedNode.Tag as string );
                            UpdateFolderView( strFolder, tvFolders.SelectedNode.Level );

                            HideProgress();
                        }
                    }
                }
            }

            ResetCountdown();
        }

        private void tvFolders_AfterSelect( object sender, TreeViewEventArgs e )
        {
            if( e.Node != null )
            {
                string strFolder = e.Node.Tag as string;

                // Nodes whose Tag is not a non-empty string are not analysed, so the email list
                // keeps its previous contents.
                if( strFolder != null && strFolder != string.Empty )
                {
                    UpdateFolderView( strFolder, e.Node.Level );
                }
            }

            ResetCountdown();
        }

        /// <summary>
        /// Rebuilds the list from a fresh AnalyseFolder result. iLevel is the node's depth in
        /// tvFolders and is passed through unchanged.
        /// </summary>
        private void UpdateFolderView( string strFolder, int iLevel )
        {
            ShowProgress();

            // Clearing first means the list never mixes results from two folders.
            lvEmails.Items.Clear();

            FolderAnalysis fa = RepositoryUtils.AnalyseFolder( strFolder, iLevel );

            EncoreUtils.TraceLogger.WriteLine( 1, "UpdateFolderView: {0} {1}", strFolder, fa.Status );

            RepositoryUtils.FireStatus( "Adding missing emails" );
            RepositoryUtils.FireMarquee();

            // Missing and OK items keep their RepositoryEmail in Tag. The orphaned items added
            // below carry only a file name and no Tag.
            foreach( RepositoryEmail re in fa.Missing )
            {
                ListViewItem lvi = new ListViewItem( re.EmailFileName );

                lvi.Tag = re;
                lvi.Group = lvEmails.Groups[ "lvgMissing" ];

                lvEmails.Items.Add( lvi );
            }

            RepositoryUtils.FireStatus( "Adding OK emails" );

            foreach( RepositoryEmail re in fa.OK )
            {
                ListViewItem lvi = new ListViewItem( re.EmailFileName );

                lvi.Tag = re;
                lvi.Group = lvEmails.Groups[ "lvgOK" ];

                lvEmails.Items.Add( lvi );
            }

            RepositoryUtils.FireStatus( "Adding orphaned emails" );

            foreach( string strOrphaned in fa.Orphaned )
            {
                // Orphaned entries hold paths, and only the last path segment is displayed.
                ListViewItem lvi = new ListViewItem( Path.GetFileName( strOrphaned ) );

                lvi.Group = lvEmails.Groups[ "lvgOrphaned" ];

                lvEmails.Items.Add( lvi );
            }

            tbStatus.Text = fa.Status;
            tbEntries.Text = fa.Entries.ToString();
            tbMissing.Text = fa.Missing.Count.ToString();
            tbOrphaned.Text = fa.Orphaned.Count.ToString();

            // Rebuild is offered for a mail folder, or when the folder's message store is missing.
            // The bulk buttons also need a mail folder and at least one item of their kind.
            btnRebuild.Enabled = fa.MailFolder || fa.MissingMailMessageStore;
            btnRemoveAllMissing.Enabled = fa.MailFolder && fa.Missing.Count > 0;
            btnAddAllOrphaned.Enabled = fa.MailFolder && fa.Orphaned.Count > 0;
            btnRemoveAllOrphaned.Enabled = fa.MailFolder && fa.Orphaned.Count > 0;

            HideProgress();
        }

        /// <summary>
        /// Keeps a multi-selection within one group. With more than one item selected, any item
        /// outside m_SelectedGroup is deselected; a single selection makes its group the new
        /// m_SelectedGroup. For example, select an OK item and then ctrl-click an Orphaned one: the
        /// Orphaned item is deselected again.
        /// </summary>
        private void lvEmails_SelectedIndexChanged( object sender, EventArgs e )
        {
            if( lvEmails.SelectedItems.Count > 1 )
            {
                for( int i = 0; i < lvEmails.SelectedItems.Count; i++ )
                {
                    ListViewItem lvi = lvEmails.SelectedItems[ i ];

                    if( lvi.Group != m_SelectedGroup )
                    {
                        lvi.Selected = false;
                    }

                    Application.DoEvents();
                }
            }
            else if( lvEmails.SelectedItems.Count == 1 )
            {
                m_SelectedGroup = lvEmails.SelectedItems[ 0 ].Group;
            }

            ResetCountdown();
        }

        private void cmsEmails_Opening( object sender, System.ComponentModel.CancelEventArgs e )
        {
            // The Missing group shows only Remove Missing, and the Orphaned group shows Add and
            // Remove Orphaned. The OK group, or no group chosen yet, cancels the menu so it does
            // not open.
            if( m_SelectedGroup != null )
            {
                bool bMissing = false, bOrphaned = false, bPlaceholder = false;

                if( m_SelectedGroup.Name == "lvgMissing" )
                {
                    bMissing = true;
                }
                else if( m_SelectedGroup.Name == "lvgOrphaned" )
                {
                    bOrphaned = true;
                    bPlaceholder = true;
                }
                else
                {
                    e.Cancel = true;
                }

                if( !e.Cancel )
                {
                    tsmiRemoveMissing.Visible = bMissing;

                    tsmiAddOrphaned.Visible = bOrphaned;
                    tsmiRemoveOrphaned.Visible = bPlaceholder;
                }
            }
            else
            {
                e.Cancel = true;
            }

            ResetCountdown();
        }

        /// <summary>
        /// Runs every 1000 ms (tRefresh.Interval). With pbCountdown starting at its Maximum of 600,
        /// about 600 idle seconds pass before the exit. Services are polled on every tick, even
        /// during an operation.
        /// </summary>
        private void tRefresh_Tick( object sender, EventArgs e )
        {
            UpdateServiceStatus();

            if( !m_bPerformingOperation )
            {
                if( pbCountdown.Value > 0 )
                {
                    pbCountdown.Value--;
                }

                // The bar stays at zero afterwards, so if closing is declined at the confirmation
                // dialog, each later tick calls Application.Exit again until something resets the
                // countdown.
                if( pbCountdown.Value <= 0 )
                {
                    EncoreUtils.TraceLogger.WriteLine( 1, "Exiting due to timeout" );

                    m_bApplicationTimeout = true;

                    Application.Exit();
                }
            }
        }

        private void btnStartClientMail_Click( object sender, EventArgs e )
        {
            // The service buttons act directly through RepositoryUtils; their enabled states catch
            // up on the next timer poll.
            RepositoryUtils.StartService( scClientMail );

            ResetCountdown();
        }

        private void btnStopClientMail_Click( object sender, EventArgs e )
        {
            RepositoryUtils.StopService( scClientMail );

            ResetCountdown();
        }

        private void btnStartMail4Crew_Click( object sender, EventArgs e )
        {
            RepositoryUtils.StartService( scMail4Crew );

            ResetCountdown();
        }

        private void btnStopMail4Crew_Click( object sender, EventArgs e )
        {
            RepositoryUtils.StopService( scMail4Crew );

            ResetCountdown();
        }

        private void Main_FormClosing( object sender, FormClosingEventArgs e )
        {
            // Answering no keeps the form open; yes also decides whether stopped services are
            // started again.
            if( HelperUtils.ConfirmationDialog( "Are you sure you wish to exit?" ) )
            {
                // Restarting is considered only if at least one service was running at startup.
                if( ( m_bClientMailRunningStartup || m_bMail4CrewRunningStartup ) )
                {
                    bool bStartClientMail = false;
                    bool bStartMail4Crew = false;

                    // After an idle timeout there are no prompts: each service whose latest poll
                    // did not show it running is started, including one that was not running at
                    // startup.
                    if( m_bApplicationTimeout )
                    {
                        if( !m_bClientMailRunning )
                        {
                            bStartClientMail = true;
                        }

                        if( !m_bMail4CrewRunning )
                        {
                            bStartMail4Crew = true;
                        }
                    }
                    else
                    {
                        // After a close by the user, a service is offered for restart only if it
                        // ran at startup and is not running now, and each offer is its own yes/no
                        // prompt.
                        if( ( m_bClientMailRunningStartup && !m_bClientMailRunning ) && HelperUtils.ConfirmationDialog( "Client Mail was running on startup, but is not running now, do you wish to start before exiting?" ) )
                        {
                            bStartClientMail = true;
                        }

                        if( ( m_bMail4CrewRunningStartup && !m_bMail4CrewRunning ) && HelperUtils.ConfirmationDialog( "Mail4Crew was running on startup, but is not running now, do you wish to start before exiting?" ) )
                        {
                            bStartMail4Crew = true;
                        }
                    }

                    if( bStartClientMail )
                    {
                        EncoreUtils.TraceLogger.WriteLine( 1, "Starting Client Mail" );
                        RepositoryUtils.StartService( scClientMail );
                    }

                    if( bStartMail4Crew )
                    {
                        EncoreUtils.TraceLogger.WriteLine( 1, "Starting Mail4Crew" );
                        RepositoryUtils.StartService( scMail4Crew );
                    }
                }
            }
            else
            {
                e.Cancel = true;
            }
        }

        private void btnRemoveAllMissing_Click( object sender, EventArgs e )
        {
            if( tvFolders.SelectedNode != null )
            {
                ShowProgress();

                RepositoryUtils.FireStatus( "Removing all missing emails" );

                string strFolder = tvFolders.SelectedNode.Tag as string;

                EncoreUtils.TraceLogger.WriteLine( 1, "Removing all missing: {0}", strFolder );

                // Passes every item of the Missing group, with its count, to FixMissingEmails. The
                // HideProgress that follows is matched by a second show and hide inside
                // UpdateFolderView.
                RepositoryUtils.FixMissingEmails( strFolder, lvEmails.Groups[ "lvgMissing" ].Items, lvEmails.Groups[ "lvgMissing" ].Items.Count );

                HideProgress();

                UpdateFolderView( strFolder, tvFolders.SelectedNode.Level );
            }

            ResetCountdown();
        }

        private void btnAddAllOrphaned_Click( object sender, EventArgs e )
        {
            if( tvFolders.SelectedNode != null )
            {
                ShowProgress();

                RepositoryUtils.FireStatus( "Adding all orphaned emails" );

                string strFolder = tvFolders.SelectedNode.Tag as string;

                EncoreUtils.TraceLogger.WriteLine( 1, "Adding all orphaned: {0}", strFolder );

                // Add All and Remove All for orphaned emails share FixOrphanedEmails; the last
                // argument is false here and true in btnRemoveAllOrphaned_Click.
                RepositoryUtils.FixOrphanedEmails( strFolder, lvEmails.Groups[ "lvgOrphaned" ].Items, lvEmails.Groups[ "lvgOrphaned" ].Items.Count, false );

                UpdateFolderView( strFolder, tvFolders.SelectedNode.Level );
            }

            ResetCountdown();
        }

        private void btnRemoveAllOrphaned_Click( object sender, EventArgs e )
        {
            if( tvFolders.SelectedNode != null )
            {
                ShowProgress();

                RepositoryUtils.FireStatus( "Removing all orphaned emails" );

                string strFolder = tvFolders.SelectedNode.Tag as string;

                EncoreUtils.TraceLogger.WriteLine( 1, "Removing all orphaned: {0}", strFolder );

                RepositoryUtils.FixOrphanedEmails( strFolder, lvEmails.Groups[ "lvgOrphaned" ].Items, lvEmails.Groups[ "lvgOrphaned" ].Items.Count, true );

                UpdateFolderView( strFolder, tvFolders.SelectedNode.Level );
            }

            ResetCountdown();
        }

        private void tsmiRemoveMissing_Click( object sender, EventArgs e )
        {
            if( tvFolders.SelectedNode != null )
            {
                ShowProgress();

                RepositoryUtils.FireStatus( "Removing missing emails" );

                string strFolder = tvFolders.SelectedNode.Tag as string;

                EncoreUtils.TraceLogger.WriteLine( 1, "Removing missing: {0}", strFolder );

                // The context-menu handlers pass the current selection instead of a whole group.
                // lvEmails_SelectedIndexChanged has already kept that selection within the one
                // group whose entries cmsEmails_Opening showed.
                RepositoryUtils.FixMissingEmails( strFolder, lvEmails.SelectedItems, lvEmails.SelectedItems.Count );

                UpdateFolderView( strFolder, tvFolders.SelectedNode.Level );
            }

            ResetCountdown();
        }

        private void tsmiAddOrphaned_Click( object sender, EventArgs e )
        {
            if( tvFolders.SelectedNode != null )
            {
                ShowProgress();

                RepositoryUtils.FireStatus( "Adding oprhaned emails" );

                string strFolder = tvFolders.SelectedNode.Tag as string;

                EncoreUtils.TraceLogger.WriteLine( 1, "Adding orphaned: {0}", strFolder );

                // Same call as Add All, limited to the selected orphaned items.
                RepositoryUtils.FixOrphanedEmails( strFolder, lvEmails.SelectedItems, lvEmails.SelectedItems.Count, false );

                UpdateFolderView( strFolder, tvFolders.SelectedNode.Level );
            }

            ResetCountdown();
        }

        private void tsmiRemoveOrphaned_Click( object sender, EventArgs e )
        {
            if( tvFolders.SelectedNode != null )
            {
                ShowProgress();

                RepositoryUtils.FireStatus( "Removing oprhaned emails" );

                string strFolder = tvFolders.SelectedNode.Tag as string;

                EncoreUtils.TraceLogger.WriteLine( 1, "Removing orphaned: {0}", strFolder );

                // Same call as Remove All, limited to the selected orphaned items.
                RepositoryUtils.FixOrphanedEmails( strFolder, lvEmails.SelectedItems, lvEmails.SelectedItems.Count, true );

                UpdateFolderView( strFolder, tvFolders.SelectedNode.Level );
            }

            ResetCountdown();
        }

        private void cmbSoftware_SelectedIndexChanged( object sender, EventArgs e )
        {
            // Indexes 0 and 1 list fixed repository roots. Index 2 asks for a folder, and
            // cancelling that dialog leaves the tree as it was. The service poll below runs for
            // every choice.
            if( cmbSoftware.SelectedIndex == 0 ) // GTMail
            {
                RepositoryUtils.ListDirectory( tvFolders, @"C:\Encore\MailboxRepository" );
            }
            else if( cmbSoftware.SelectedIndex == 1 ) // Mail4Crew
            {
                RepositoryUtils.ListDirectory( tvFolders, @"C:\Mail4Crew\M4CMailboxRepository" );
            }
            else if( cmbSoftware.SelectedIndex == 2 ) // Custom
            {
                if( fbdRepository.ShowDialog() == DialogResult.OK )
                {
                    RepositoryUtils.ListDirectory( tvFolders, fbdRepository.SelectedPath );
                }
            }

            UpdateServiceStatus();

            ResetCountdown();
        }

        private void btnRebuild_Click( object sender, EventArgs e )
        {
            if( tvFolders.SelectedNode != null )
            {
                if( HelperUtils.ConfirmationDialog( "This will rebuild the MailMessageStore.db with the emails present in the directory. Are you sure you wish to continue?" ) )
                {
                    ShowProgress();

                    RepositoryUtils.FireStatus( "Rebuilding mail message store" );

                    string strFolder = tvFolders.SelectedNode.Tag as string;

                    EncoreUtils.TraceLogger.WriteLine( 1, "Rebuilding: {0}", strFolder );

                    // Runs CreateMailFolderDBFile and then the one-argument FixOrphanedEmails
                    // overload on the same folder. The reload afterwards also hides the progress
                    // window.
                    RepositoryUtils.CreateMailFolderDBFile( strFolder );
                    RepositoryUtils.FixOrphanedEmails( strFolder );

                    UpdateFolderView( strFolder, tvFolders.SelectedNode.Level );
                }
            }
        }

        private void btnRefresh_Click( object sender, EventArgs e )
        {
            if( tvFolders.SelectedNode != null )
            {
                string strFolder = tvFolders.SelectedNode.Tag as string;

                EncoreUtils.TraceLogger.WriteLine( 1, "Refreshing: {0}", strFolder );

                // Reanalyses the selected folder so the list and counts reflect changes made
                // outside this window.
                UpdateFolderView( strFolder, tvFolders.SelectedNode.Level );
            }

            ResetCountdown();
        }

        private void btnReset_Click( object sender, EventArgs e )
        {
            ResetCountdown();
        }

        private void ResetCountdown()
        {
            // Refills the bar to its Maximum of 600, giving another 600 timer ticks before the
            // idle exit. Most handlers call this as their last step.
            pbCountdown.Value = pbCountdown.Maximum;
        }
    }
}

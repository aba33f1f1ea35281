/*
 * Drives each screen of the mail service's dashboard end to end. A test opens a page, form or
 * wizard, fills its controls and answers the message boxes it raises. It then checks both the list
 * the panel shows and what the DAOs behind the services stored. Every test uses the one shared
 * fixture, whose UI thread owns the window: control reads go through Ui, while clicks and edits
 * that may open modal forms are posted with Click, Set or Begin, and those forms are then found
 * with Dialog or Answer. Data a test needs but does not exercise is written straight through the
 * DAOs, and the panels pick it up through the services.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using EncoreClientDashboard.Forms;
using EncoreClientDashboard.Panels;
using EncoreClientLibrary.Classes;
using EncoreClientLibrary.Types;
using EncoreClientLibraryWCF;
using EncoreUtils;
using Ixmeren.Discovery;
using MsgPack.Serialization;
using Xunit;

namespace EncoreClientDashboard.Tests
{
    /// <summary>
    /// One job per screen of the mail service, through the panels and forms as MainForm builds them. The
    /// pages the unknown licence refuses are shown as a click on their button shows them once it allows them;
    /// users a test adds beyond its own are removed again, as the licence allows two.
    /// </summary>
    [Collection("Dashboard")]
    public class MailScreensTests : IDisposable
    {
        /// <summary>
        /// The fixture xUnit shares across the Dashboard collection. One window, one set of hosted
        /// services and one temporary base folder serve every test, so whatever a test leaves
        /// stored is seen by the tests after it.
        /// </summary>
        private readonly DashboardFixture _dashboard;

        /// <summary>
        /// xUnit builds a new instance of this class for each test and passes in the collection's
        /// single fixture.
        /// </summary>
        public MailScreensTests(DashboardFixture dashboard)
        {
            _dashboard = dashboard;
        }

        /// <summary>
        /// xUnit calls this after each test, whether it passed or failed.
        /// </summary>
        public void Dispose()
        {
            // Closes any form a failed assertion left open before the next test starts looking for
            // forms of its own.
            _dashboard.CloseDialogs();
        }

        private void SaveUser(string name)
        {
            string email = name + "@ship.example";
            _dashboard.UserData.SaveUser(new UserData(0, name, name, "secret-" + name, new List<string> { email }, email, 1, 0));
        }

        [Fact]
        public void PagesTheLicenceDoesNotAllowShowTheRefusal()
        {
            // The settings panel and its controls are private fields read by reflection. They are
            // only touched inside Ui calls, on the window's thread.
            object settings = DashboardFixture.Field<object>(_dashboard.Window, "m_SettingsPanel");
            RadioButton gateways = DashboardFixture.Field<RadioButton>(settings, "rbMailGateways");
            Label refusal = DashboardFixture.Field<Label>(settings, "lblDisabled");
            GatewaysPanel page = DashboardFixture.Field<GatewaysPanel>(settings, "m_GatewaysPanel");

            // Clicking the users button first makes the gateways click a real change of page, even
            // if an earlier test left gateways selected, so the panel runs its page switch and
            // licence check.
            _dashboard.Ui(() => DashboardFixture.Field<RadioButton>(settings, "rbUsers").PerformClick());
            _dashboard.Ui(() => gateways.PerformClick());

            // The fixture's licence state is unknown, so the label shows the resource text
            // followed by the state's name, and the gateways page stays hidden.
            Assert.Equal(DashboardFixture.Resource("LicenceUnknown") + " Unknown", _dashboard.Ui(() => refusal.Text));
            Assert.True(_dashboard.Ui(() => refusal.Visible));
            Assert.False(_dashboard.Ui(() => page.Visible));
        }

        [Fact]
        public void UsersAreAddedEditedAndDeletedUpToTheLicencesLimit()
        {
            // Page makes the users page visible directly, skipping the licence check its button
            // would make.
            UserPanel users = _dashboard.Page<UserPanel>("m_UserPanel");

            // Click posts the press and returns at once, because the new-user form opens modally
            // and a synchronous invoke would not return until that form closed. Dialog then waits
            // for the form to appear.
            _dashboard.Click(users, "tsbNew");
            UserDataEditForm edit = _dashboard.Dialog<UserDataEditForm>();
            // Policy 0 would make a system user: only the stored policies are offered.
            Assert.All(_dashboard.Ui(() => DashboardFixture.Field<ComboBox>(edit, "cmbPolicy").Items.Cast<object>().ToList()), item => Assert.IsType<Policy>(item));
            // Each Set is posted to the UI thread in order, so every field is filled before the
            // posted save click after them runs.
            _dashboard.Set(edit, "tbUserName", "carol");
            _dashboard.Set(edit, "tbDisplayName", "Carol Jones");
            _dashboard.Set(edit, "tbPrimaryEmail", "carol@ship.example");
            _dashboard.Set(edit, "tbPassword", "secret-carol");
            _dashboard.Set(edit, "tbConfirmPassword", "secret-carol");
            _dashboard.Click(edit, "btnSave");
            // The list refreshes through the service some time after the save, so the test polls
            // for the new name. The DAO then confirms the account is an ordinary user, not a
            // system user.
            DashboardFixture.WaitFor(() => _dashboard.Items(users, "elvUsers").Contains("carol"));
            Assert.False(_dashboard.UserData.GetUser("carol").SystemUser);

            // A second user is added behind the dashboard's back. Once the panel has it, the two
            // accounts fill the licence and the new button is disabled.
            SaveUser("dave");
            ToolStripButton newUser = DashboardFixture.Field<ToolStripButton>(users, "tsbNew");
            DashboardFixture.WaitFor(() => _dashboard.Items(users, "elvUsers").Contains("dave") && !_dashboard.Ui(() => newUser.Enabled));

            // Select runs synchronously, so the row is selected before the edit click is posted.
            _dashboard.Select(users, "elvUsers", "carol");
            _dashboard.Click(users, "tsbEdit");
            edit = _dashboard.Dialog<UserDataEditForm>();
            _dashboard.Set(edit, "tbDisplayName", "Carol Smith");
            _dashboard.Click(edit, "btnSave");
            // Only the display name is changed, and the original password must still authenticate
            // afterwards.
            DashboardFixture.WaitFor(() => _dashboard.UserData.GetUser("carol").DisplayName == "Carol Smith");
            Assert.True(_dashboard.UserData.AuthenticateUser("carol", "secret-carol", out string error));

            _dashboard.Select(users, "elvUsers", "carol");
            _dashboard.Click(users, "tsbDelete");
            // The delete confirmation names the user. Answering Yes lets the deletion go ahead,
            // after which both the list and the store lose the account.
            Assert.Contains("carol", _dashboard.Answer(DialogResult.Yes));
            DashboardFixture.WaitFor(() => !_dashboard.Items(users, "elvUsers").Contains("carol"));
            Assert.Null(_dashboard.UserData.GetUser("carol"));
            // The second user is removed through the DAO, so later tests again have room under the
            // licence.
            _dashboard.UserData.DeleteUser(_dashboard.UserData.GetUser("dave"));
        }

        /// <summary>Opens the import form, picks the first policy and imports the file.</summary>
        private void Import(string csv)
        {
            // The import form is built here with the window's own service clients, read from its
            // private fields. It is shown modelessly so that Ui returns with it.
            UserImport import = _dashboard.Ui(() =>
            {
                UserImport form = new UserImport(_dashboard.Client<EncoreUserDataClient>("m_ClientUserData"), _dashboard.Client<EncoreMailSettingsClientN>("m_ClientMailSettings"));
                form.Show();
                return form;
            });
            // The index is set directly on the UI thread because Set only handles check boxes,
            // numeric boxes and text.
            _dashboard.Ui(() => DashboardFixture.Field<ComboBox>(import, "cbPolicies").SelectedIndex = 0);
            _dashboard.Set(import, "txtImportFile", csv);
            // The import click is posted because it ends in a modal summary box, which the caller
            // answers.
            _dashboard.Click(import, "btnImport");
        }

        [Fact]
        public void CsvImportCreatesTemporaryUsersWhosePasswordsAreReset()
        {
            // The CSV gets a folder of its own under the base folder, so the results log written
            // beside it is the only match for the pattern below.
            string folder = Path.Combine(_dashboard.BaseDir, "Import");
            Directory.CreateDirectory(folder);
            string csv = Path.Combine(folder, "crew.csv");
            // Each row is surname, first name, then either an expiry date or a number of days from
            // today. The test has one row of each kind.
            File.WriteAllText(csv, "Smith,Jane,2030-01-31\nBrown,Tom,30\n");

            // The users page offers the import once temporary accounts are enabled (a key of their own).
            Import(csv);

            // The summary counts the users created. Each user name is the first name followed by
            // the surname in lower case, as the two lookups show.
            Assert.StartsWith("2 user(s) were created", _dashboard.Answer(DialogResult.OK));
            UserData jane = _dashboard.UserData.GetUser("janesmith");
            UserData tom = _dashboard.UserData.GetUser("tombrown");
            Assert.True(jane.Temporary);
            Assert.Equal(new DateTime(2030, 1, 31), jane.ExpiryDate);
            Assert.Equal(DateTime.Now.Date.AddDays(30), tom.ExpiryDate);
            // Exactly one results file with the results- prefix is written beside the CSV. Its
            // fifth column holds the generated password, which must authenticate the new account.
            string[] results = File.ReadAllLines(Directory.GetFiles(folder, "results-*.csv").Single());
            Assert.StartsWith("Smith,Jane,janesmith,janesmith.", results[0]);
            Assert.True(_dashboard.UserData.AuthenticateUser("janesmith", results[0].Split(',')[4], out string error));

            // The users page offers a new password for temporary users.
            UserPanel users = _dashboard.Page<UserPanel>("m_UserPanel");
            DashboardFixture.WaitFor(() => _dashboard.Items(users, "elvUsers").Contains("janesmith"));
            _dashboard.Select(users, "elvUsers", "janesmith");
            // The reset item sits on the list's menu, and Click handles tool strip items as well
            // as buttons. Two boxes follow: a confirmation answered Yes, then a notice whose last
            // word is the new password.
            _dashboard.Click(users, "resetPasswordMenuItem");
            _dashboard.Answer(DialogResult.Yes);
            string password = _dashboard.Answer(DialogResult.OK).Split(' ').Last();
            // Reset passwords are six characters long. The new one only authenticates once the
            // change reaches the store, hence the wait.
            Assert.Equal(6, password.Length);
            DashboardFixture.WaitFor(() => _dashboard.UserData.AuthenticateUser("janesmith", password, out error));
            _dashboard.UserData.DeleteUser(jane);
            _dashboard.UserData.DeleteUser(tom);
        }

        [Fact]
        public void CsvImportWhoseResultsCannotBeWrittenShowsThemInTheSummary()
        {
            // This folder is not created on its own; creating the blocking directories below
            // creates it.
            string folder = Path.Combine(_dashboard.BaseDir, "ImportBlocked");
            string csv = Path.Combine(folder, "crew.csv");
            // A folder in the results log's place: the log cannot be written.
            for (int minute = 0; minute < 2; minute++)
            {
                // A directory takes the results log's name for the current minute and for the next
                // one. The log therefore cannot be written even if the import's timestamp falls in
                // the following minute.
                Directory.CreateDirectory(Path.Combine(folder, string.Format("results-{0:yyyyMMddHHmm}.csv", DateTime.Now.AddMinutes(minute))));
            }
            // A single row with a day count, so exactly one user is created.
            File.WriteAllText(csv, "Green,Ann,30\n");

            Import(csv);

            // With no log written, the summary carries the results rows itself. Lines are trimmed
            // because splitting on '\n' leaves any carriage return behind, and the fifth column of
            // the user's row is the password.
            string summary = _dashboard.Answer(DialogResult.OK);
            string line = summary.Split('\n').Select(text => text.Trim()).Single(text => text.StartsWith("Green,Ann,anngreen,"));
            Assert.True(_dashboard.UserData.AuthenticateUser("anngreen", line.Split(',')[4], out string error));
            _dashboard.UserData.DeleteUser(_dashboard.UserData.GetUser("anngreen"));
        }

        [Fact]
        public void GatewaysAreSavedOnlyWithoutALoopBackAndDeleted()
        {
            GatewaysPanel gateways = _dashboard.Page<GatewaysPanel>("m_GatewaysPanel");

            _dashboard.Click(gateways, "tsbNew");
            GatewayEditForm edit = _dashboard.Dialog<GatewayEditForm>();
            _dashboard.Set(edit, "tbName", "shore");
            // A loopback host paired with the service's own SMTP port makes a gateway that points
            // back at the local mail service.
            _dashboard.Set(edit, "tbSMTPHost", "127.0.0.1");
            _dashboard.Set(edit, "tbSMTPPort", _dashboard.MailSettings.GetSmtpPort().ToString());
            // Save is clicked synchronously, because a refused save leaves the form open without a
            // modal box. The Set calls posted ahead of it on the same thread have already run.
            _dashboard.Ui(() => DashboardFixture.Field<Button>(edit, "btnSave").PerformClick());
            // The refusal is shown on the host field through the form's error provider, and the
            // form stays open for correction.
            Assert.Equal(DashboardFixture.Resource("GatewayLoop"), _dashboard.Error(edit, "tbSMTPHost"));
            Assert.True(_dashboard.Ui(() => edit.Visible));

            // Another port on the same host is no longer a loop, so this save goes through and the
            // error reads as an empty string.
            _dashboard.Set(edit, "tbSMTPPort", "2526");
            _dashboard.Ui(() => DashboardFixture.Field<Button>(edit, "btnSave").PerformClick());
            Assert.Equal(string.Empty, _dashboard.Error(edit, "tbSMTPHost"));
            DashboardFixture.WaitFor(() => _dashboard.Items(gateways, "elvGateways").Contains("shore"));
            // The stored gateway keeps the port typed into the form, parsed to a number.
            Assert.Equal(2526, _dashboard.UserData.GatewayList.Single(gateway => gateway.GatewayName == "shore").SMTPPort);

            _dashboard.Select(gateways, "elvGateways", "shore");
            _dashboard.Click(gateways, "tsbDelete");
            _dashboard.Answer(DialogResult.Yes);
            DashboardFixture.WaitFor(() => !_dashboard.Items(gateways, "elvGateways").Contains("shore"));
        }

        [Fact]
        public void PoliciesAreAddedCopiedAndDeleted()
        {
            PoliciesPanel policies = _dashboard.Page<PoliciesPanel>("m_PoliciesPanel");

            // The new policy has configuration disallowed, and the DAO's list must show that flag
            // cleared once the panel lists the policy.
            _dashboard.Click(policies, "tsbNew");
            PolicyEditForm edit = _dashboard.Dialog<PolicyEditForm>();
            _dashboard.Set(edit, "tbName", "crew");
            _dashboard.Set(edit, "cbAllowConfiguration", false);
            _dashboard.Click(edit, "btnSave");
            DashboardFixture.WaitFor(() => _dashboard.Items(policies, "elvPolicies").Contains("crew"));
            Assert.False(_dashboard.UserData.PolicyList.Single(policy => policy.PolicyName == "crew").ConfigurationAllowed);

            _dashboard.Select(policies, "elvPolicies", "crew");
            // Copy opens the same edit form filled from the selected policy. Only the name is
            // changed, so the cleared flag must carry over to the copy.
            _dashboard.Click(policies, "tsbCopy");
            edit = _dashboard.Dialog<PolicyEditForm>();
            _dashboard.Set(edit, "tbName", "cadets");
            _dashboard.Click(edit, "btnSave");
            DashboardFixture.WaitFor(() => _dashboard.Items(policies, "elvPolicies").Contains("cadets"));
            Assert.False(_dashboard.UserData.PolicyList.Single(policy => policy.PolicyName == "cadets").ConfigurationAllowed);

            _dashboard.Select(policies, "elvPolicies", "cadets");
            _dashboard.Click(policies, "tsbDelete");
            _dashboard.Answer(DialogResult.Yes);
            DashboardFixture.WaitFor(() => !_dashboard.Items(policies, "elvPolicies").Contains("cadets"));
        }

        [Fact]
        public void OutboundFiltersAreSavedOncePerAddress()
        {
            OutboundFiltersPanel filters = _dashboard.Page<OutboundFiltersPanel>("m_OutboundFiltersPanel");

            // The same filter is entered twice. The first save is stored and listed; the second is
            // refused on the address field as already in use.
            for (int i = 0; i < 2; i++)
            {
                _dashboard.Click(filters, "tsbNew");
                OutboundFilterEditForm edit = _dashboard.Dialog<OutboundFilterEditForm>();
                _dashboard.Set(edit, "cbRecipientMatches", true);
                _dashboard.Set(edit, "tbAddress", "*@shore.example");
                // Saved synchronously, since a refusal leaves the form open and the click returns
                // straight away.
                _dashboard.Ui(() => DashboardFixture.Field<Button>(edit, "btnSave").PerformClick());
                if (i == 0)
                {
                    DashboardFixture.WaitFor(() => _dashboard.Items(filters, "elvOutboundFilters").Contains("*@shore.example"));
                }
                else
                {
                    Assert.Equal(DashboardFixture.Resource("OutboundFilterAlreadyUsed"), _dashboard.Error(edit, "tbAddress"));
                    // The test closes the refused form itself, and the store must still hold the
                    // address only once.
                    _dashboard.Ui(() => edit.Close());
                }
            }
            Assert.Single(_dashboard.UserData.OutboundFilterList, filter => filter.EmailValue == "*@shore.example");
        }

        [Fact]
        public void AutoSaveRulesAreAddedAndDeleted()
        {
            AutoSavePanel autoSave = _dashboard.Page<AutoSavePanel>("m_AutoSavePanel");

            _dashboard.Click(autoSave, "tsbNewAutoSave");
            AutoSaveEdit edit = _dashboard.Dialog<AutoSaveEdit>();
            _dashboard.Set(edit, "tbFolder", Path.Combine(_dashboard.BaseDir, "Reports"));
            _dashboard.Set(edit, "tbFromAddr", "office@shore.example");
            _dashboard.Click(edit, "btnSave");
            // The rule is listed by its folder. Items reads the first column and Select matches on
            // it, so the full path is used for both.
            DashboardFixture.WaitFor(() => _dashboard.Items(autoSave, "elvAutoSave").Contains(Path.Combine(_dashboard.BaseDir, "Reports")));

            _dashboard.Select(autoSave, "elvAutoSave", Path.Combine(_dashboard.BaseDir, "Reports"));
            _dashboard.Click(autoSave, "tsbDeleteAutoSave");
            _dashboard.Answer(DialogResult.Yes);
            // The list must end empty, which holds only while no other auto-save rule is in the
            // shared store.
            DashboardFixture.WaitFor(() => _dashboard.Items(autoSave, "elvAutoSave").Count == 0);
        }

        [Fact]
        public void AutoAttachmentRulesAreAddedAndDeleted()
        {
            AutoAttachmentPanel autoAttachment = _dashboard.Page<AutoAttachmentPanel>("m_AutoAttachmentPanel");
            string folder = Path.Combine(_dashboard.BaseDir, "Outgoing");

            _dashboard.Click(autoAttachment, "toolStripButton1");
            AutoAttachmentEdit edit = _dashboard.Dialog<AutoAttachmentEdit>();
            // Folder, mask, sender and recipient are all filled before saving. The rule is then
            // found in the list by its folder path.
            _dashboard.Set(edit, "tbFolder", folder);
            _dashboard.Set(edit, "tbFileMask", "*.pdf");
            _dashboard.Set(edit, "tbFromAddr", "master@ship.example");
            _dashboard.Set(edit, "tbRecipient", "office@shore.example");
            _dashboard.Click(edit, "btnSave");
            DashboardFixture.WaitFor(() => _dashboard.Items(autoAttachment, "elvAutoAttachment").Contains(folder));

            _dashboard.Select(autoAttachment, "elvAutoAttachment", folder);
            _dashboard.Click(autoAttachment, "tsbDelete");
            _dashboard.Answer(DialogResult.Yes);
            DashboardFixture.WaitFor(() => _dashboard.Items(autoAttachment, "elvAutoAttachment").Count == 0);
        }

        [Fact]
        public void BackupsAreRequestedScheduledExportedAndDeleted()
        {
            BackupsPanel backups = _dashboard.Page<BackupsPanel>("_backupsPanel");

            _dashboard.Click(backups, "tsbNew");
            CreateBackupForm create = _dashboard.Dialog<CreateBackupForm>();
            _dashboard.Set(create, "tbDescription", "before refit");
            // Ticking the network option raises a box asking whether to continue with the
            // configured backup location. It is answered OK, and the option is cleared again
            // before the backup is requested.
            _dashboard.Set(create, "useNetworkCheckBox", true);
            Assert.Contains("Continue with " + _dashboard.MailSettings.GetBackupLocationDirectory() + "?", _dashboard.Answer(DialogResult.OK));
            _dashboard.Set(create, "useNetworkCheckBox", false);
            _dashboard.Click(create, "btnCreateBackup");
            // A box confirms the request. The backup is then recorded as pending with the typed
            // description, not yet taken.
            _dashboard.Answer(DialogResult.OK);
            DashboardFixture.WaitFor(() => _dashboard.BackupInfo.GetBackupInfoList().Any(backup => backup.BackupDescription == "before refit" && backup.Pending));

            _dashboard.Click(backups, "tsEditSchedule");
            BackupScheduleForm schedule = _dashboard.Dialog<BackupScheduleForm>();
            // The every field is a NumericUpDown, so Set converts the int to decimal. The saved
            // schedule reports it as a day count, and the null check covers the time before any
            // schedule is stored.
            _dashboard.Set(schedule, "nudEvery", 3);
            _dashboard.Click(schedule, "btnSaveSchedule");
            DashboardFixture.WaitFor(() => _dashboard.BackupInfo.GetBackupSchedule()?.Days == 3);

            // A finished backup is recorded straight through the DAO, with a real file behind it,
            // for the export and delete steps. The panel lists backups by numeric ID once it hears
            // of the new record.
            string file = Path.Combine(_dashboard.BaseDir, "Backups", "Backup1.bck");
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            File.WriteAllText(file, "backup");
            _dashboard.BackupInfo.SaveBackupInfo(new BackupInfo { Path = file, BackupDescription = "monthly", BackupStatus = BackupStatus.Complete, Completed = DateTime.Now });
            BackupInfo saved = null;
            DashboardFixture.WaitFor(() => (saved = _dashboard.BackupInfo.GetBackupInfoList().FirstOrDefault(backup => backup.Path == file)) != null
                && _dashboard.Items(backups, "elvBackups").Contains(saved.IDBackupInfo.ToString()));

            string export = Path.Combine(_dashboard.BaseDir, "Export");
            Directory.CreateDirectory(export);
            _dashboard.Select(backups, "elvBackups", saved.IDBackupInfo.ToString());
            // The path is preset on the panel's own folder dialog, so accepting that dialog
            // exports to this folder.
            _dashboard.Ui(() => DashboardFixture.Field<FolderBrowserDialog>(backups, "fbdSelectDirectory").SelectedPath = export);
            _dashboard.Click(backups, "tsbExportBackup");
            // The folder browser shows as an open form whose type name ends in DialogForm. Setting
            // its result to OK closes it as if accepted.
            Form browser = _dashboard.OpenForm(form => form.GetType().Name.EndsWith("DialogForm") && form.Visible);
            _dashboard.Ui(() => browser.DialogResult = DialogResult.OK);
            Assert.Equal(DashboardFixture.Resource("BackupExported"), _dashboard.Answer(DialogResult.OK));
            // The export copies the backup file unchanged into the chosen folder.
            Assert.Equal("backup", File.ReadAllText(Path.Combine(export, "Backup1.bck")));

            _dashboard.Select(backups, "elvBackups", saved.IDBackupInfo.ToString());
            _dashboard.Click(backups, "tsbDelete");
            // Deletion needs a Yes and then reports in a box of its own. Afterwards the list drops
            // the record and the file is gone from disk.
            _dashboard.Answer(DialogResult.Yes);
            Assert.Equal(DashboardFixture.Resource("BackupDeleted"), _dashboard.Answer(DialogResult.OK));
            DashboardFixture.WaitFor(() => !_dashboard.Items(backups, "elvBackups").Contains(saved.IDBackupInfo.ToString()));
            Assert.False(File.Exists(file));
        }

        [Fact]
        public void RestoreWithoutNetworkCredentialsKeepsTheConfiguration()
        {
            BackupsPanel backups = _dashboard.Page<BackupsPanel>("_backupsPanel");
            // A file in the client configuration folder that must survive the restore attempt.
            string kept = Path.Combine(HelperUtils.ClientConfigurationBaseDir, "kept.xml");
            Directory.CreateDirectory(HelperUtils.ClientConfigurationBaseDir);
            File.WriteAllText(kept, "<kept/>");

            _dashboard.Click(backups, "tsbRestoreFromBackup");
            RestoreBackupForm restore = _dashboard.Dialog<RestoreBackupForm>();
            // Both the file dialog and the location box are given the backup path.
            _dashboard.Ui(() => DashboardFixture.Field<OpenFileDialog>(restore, "ofdBackup").FileName = Path.Combine(_dashboard.BaseDir, "Backup2.bck"));
            _dashboard.Set(restore, "txtLocation", Path.Combine(_dashboard.BaseDir, "Backup2.bck"));
            // The network option is ticked but no credentials are entered. The box the restore
            // raises is answered Yes, and the test then closes the form.
            _dashboard.Set(restore, "cbUseNetwork", true);
            _dashboard.Click(restore, "btnRestore");
            _dashboard.Answer(DialogResult.Yes);
            _dashboard.Ui(() => restore.Close());

            // The configuration file still exists, so the configuration was left in place.
            Assert.True(File.Exists(kept));
        }

        [Fact]
        public void SettingsAreShownAndRefusedWithoutAValidLicenceKey()
        {
            // The menu handler is private, so it is found and invoked by reflection. Posting it
            // with Begin lets the modal settings form open without blocking the test.
            _dashboard.Begin(() => typeof(MainForm).GetMethod("tsmiSettings_Click", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)
                .Invoke(_dashboard.Window, new object[] { null, EventArgs.Empty }));
            SettingsForm settings = _dashboard.Dialog<SettingsForm>();
            // The form opens showing the SMTP port the DAO holds.
            Assert.Equal(_dashboard.MailSettings.GetSmtpPort().ToString(), _dashboard.Ui(() => DashboardFixture.Field<TextBox>(settings, "tbSMTPPort").Text));

            _dashboard.Set(settings, "tbSMTPPort", "2626");
            // Saving with the licence key as the fixture leaves it is refused. The error sits on
            // the key field, the form stays open and the stored port is unchanged.
            _dashboard.Ui(() => DashboardFixture.Field<Button>(settings, "btnSave").PerformClick());

            Assert.Equal(HelperStrings.InvalidLicenceKey, _dashboard.Error(settings, "tbLicenseKey"));
            Assert.True(_dashboard.Ui(() => settings.Visible));
            Assert.NotEqual(2626, _dashboard.MailSettings.GetSmtpPort());
            _dashboard.Ui(() => settings.Close());
        }

        [Fact]
        public void IxmerenWizardFindsTheStoreOnLoopbackAndSavesIt()
        {
            string beacon;
            using (MemoryStream stream = new MemoryStream())
            {
                // The beacon is the packet-store beacon type, a comma, then the base64 of a
                // MessagePack-packed entity. The entity's 8181 and account string come back later
                // as the saved port and the account the wizard shows.
                MessagePackSerializer.Get<Entity>().Pack(stream, new Entity(8181, "VESSEL0001") { Machine = "bridge" });
                beacon = BeaconType.PacketStore + "," + Convert.ToBase64String(stream.ToArray());
            }
            // The speaker thread reads this on every loop, and clearing it in the finally block
            // ends the sending.
            bool sending = true;
            Thread speaker = new Thread(() =>
            {
                // A store's beacon leaves from the beacon port; this one from another loopback address.
                using (UdpClient udp = new UdpClient())
                {
                    // ReuseAddress lets this socket bind the beacon port, which the receiving side
                    // on the same machine also uses.
                    udp.Client.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReuseAddress, true);
                    udp.Client.Bind(new IPEndPoint(IPAddress.Parse("127.0.0.2"), 50138));
                    byte[] bytes = Encoding.UTF8.GetBytes(beacon);
                    while (sending)
                    {
                        udp.Send(bytes, bytes.Length, new IPEndPoint(IPAddress.Loopback, 50138));
                        Thread.Sleep(200);
                    }
                }
            });
            speaker.Start();
            // the store the beacon announces, which the wizard tests before it takes it
            PacketStore.PacketStoreServer store = new PacketStore.PacketStoreServer("http://127.0.0.2:8181/", Path.Combine(_dashboard.BaseDir, "IxmerenStore"), "secret");
            // Started before the wizard opens, so the store answers as soon as its beacon is
            // heard.
            store.Start();
            _dashboard.Begin(() => typeof(MainForm).GetMethod("tsmiIxmeren_Click", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)
                .Invoke(_dashboard.Window, new object[] { null, EventArgs.Empty }));
            IxmerenConfiguration wizard = _dashboard.Dialog<IxmerenConfiguration>();
            try
            {
                // Next starts the search. The address label is polled for up to 60 seconds, twice
                // the default wait.
                _dashboard.Click(wizard, "btnNext");
                Label address = DashboardFixture.Field<Label>(wizard, "lblIxmerenAddressValue");
                DashboardFixture.WaitFor(() => _dashboard.Ui(() => address.Text) == "127.0.0.2", 60);
            }
            finally
            {
                // The finally block stops the beacon and the store even when the wait fails. Join
                // returns once the thread has left its loop and disposed its socket.
                sending = false;
                speaker.Join();
                store.Dispose();
            }
            // The account shown is the one the beacon's entity carried.
            Assert.Equal("VESSEL0001", _dashboard.Ui(() => DashboardFixture.Field<Label>(wizard, "lblIxmerenAccountValue").Text));
            _dashboard.Click(wizard, "btnNext");
            _dashboard.Click(wizard, "btnFinish");

            // Finish saves through the service, so the DAO is polled until the setting is enabled.
            // Its address and port are then checked against the beacon.
            DashboardFixture.WaitFor(() => _dashboard.MailSettings.GetIxmerenEnabled());
            Assert.Equal("127.0.0.2", _dashboard.MailSettings.GetIxmerenAddress());
            Assert.Equal(8181, _dashboard.MailSettings.GetIxmerenPort());
        }

        [Fact]
        public void MailboxRepositoryScanIsEnabledRunAndReportedComplete()
        {
            // Every scan state the delivery-folder DAO raises is recorded, so the test can see the
            // run request arrive.
            List<MailboxRepositoryScanStatesEnum> started = new List<MailboxRepositoryScanStatesEnum>();
            _dashboard.MailDeliveryFolder.OnMailboxRepositoryScanEvent += (sender, e) => started.Add(e.EventObject);

            // The form is opened through the private menu handler, posted because it is modal.
            _dashboard.Begin(() => typeof(MainForm).GetMethod("tsmiMailboxRepository_Click", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)
                .Invoke(_dashboard.Window, new object[] { null, EventArgs.Empty }));
            MailboxRepositoryForm form = _dashboard.Dialog<MailboxRepositoryForm>();
            Button run = DashboardFixture.Field<Button>(form, "btnRunIntegrityCheck");
            // The option is turned off and then on, waiting for the stored setting each time. This
            // makes the second change a real change, whatever state earlier tests left.
            _dashboard.Set(form, "cbEnableAutomaticMailboxRepositoryScan", false);
            DashboardFixture.WaitFor(() => !_dashboard.MailSettings.GetMailboxIntegrityEnabled());
            _dashboard.Set(form, "cbEnableAutomaticMailboxRepositoryScan", true);
            DashboardFixture.WaitFor(() => _dashboard.MailSettings.GetMailboxIntegrityEnabled());

            // Run is clicked synchronously. The request reaches the DAO as an Initiating event,
            // the stored state becomes Pending, and the button stays disabled while the scan is
            // outstanding.
            _dashboard.Ui(() => run.PerformClick());
            DashboardFixture.WaitFor(() => started.Contains(MailboxRepositoryScanStatesEnum.Initiating));
            Assert.Equal(MailboxRepositoryScanStatesEnum.Pending, _dashboard.MailDeliveryFolder.GetMailboxRepositoryScanState());
            Assert.False(_dashboard.Ui(() => run.Enabled));

            // The mail store ends its scan so.
            _dashboard.MailDeliveryFolder.SetMailboxRepositoryScanState(MailboxRepositoryScanStatesEnum.Stopped);
            // The state is set to Stopped before completion is signalled. The button is enabled
            // again once the completion reaches the form.
            _dashboard.MailDeliveryFolder.MailboxRepositoryScanComplete();
            DashboardFixture.WaitFor(() => _dashboard.Ui(() => run.Enabled));
            _dashboard.Ui(() => form.Close());
        }

        [Fact]
        public void ForgottenPasswordIsResetByChallengeAndResponse()
        {
            SaveUser("erin");
            // The response is computed from this account ID below, and the form needs it too.
            string account = _dashboard.MailSettings.GetAccountDetails().AccountID;
            // LogonForm opens it with its clients once the account details are valid.
            RecoverLoginForm recover = _dashboard.Ui(() =>
            {
                // Built directly with the window's service clients and shown modelessly, so the
                // test can drive it without the logon form.
                RecoverLoginForm form = new RecoverLoginForm(_dashboard.Client<EncoreMailSettingsClientN>("m_ClientMailSettings"), _dashboard.Client<EncoreUserDataClient>("m_ClientUserData"), account);
                form.Show();
                return form;
            });
            _dashboard.Set(recover, "usernameTextBox", "erin");
            // Generate runs synchronously and fills a seven-character challenge. The same
            // challenge is stored as the user's OTP code once it reaches the DAO.
            _dashboard.Ui(() => DashboardFixture.Field<Button>(recover, "generateButton").PerformClick());
            string challenge = _dashboard.Ui(() => DashboardFixture.Field<TextBox>(recover, "challengeTextBox").Text);
            Assert.Equal(7, challenge.Length);
            DashboardFixture.WaitFor(() => _dashboard.UserData.GetUser("erin").OTPCode == challenge);

            // A pasted response that is not all digits is a wrong answer.
            _dashboard.Set(recover, "responseTextBox", "12a4567");
            // Validating a response with a non-digit leaves the update button disabled.
            _dashboard.Ui(() => DashboardFixture.Field<Button>(recover, "validateButton").PerformClick());
            Assert.False(_dashboard.Ui(() => DashboardFixture.Field<Button>(recover, "updatePasswordButton").Enabled));

            // The correct response is computed from the account, the user name and the challenge
            // as a number. D7 then pads it with zeros to seven digits, so 42 becomes 0000042.
            _dashboard.Set(recover, "responseTextBox", HashHelper.GenerateResponse(account, "erin", int.Parse(challenge)).ToString("D7"));
            _dashboard.Ui(() => DashboardFixture.Field<Button>(recover, "validateButton").PerformClick());
            Assert.True(_dashboard.Ui(() => DashboardFixture.Field<Button>(recover, "updatePasswordButton").Enabled));
            _dashboard.Set(recover, "passwordTextBox", "new-secret");
            _dashboard.Set(recover, "confirmPasswordTextBox", "new-secret");
            // Posted, because the update ends in a modal box confirming the change.
            _dashboard.Click(recover, "updatePasswordButton");
            Assert.Equal(DashboardFixture.Resource("PasswordUpdated"), _dashboard.Answer(DialogResult.OK));

            // The new password only authenticates once the change reaches the store, so it is
            // polled before the form is closed and the user removed.
            DashboardFixture.WaitFor(() => _dashboard.UserData.AuthenticateUser("erin", "new-secret", out string error));
            _dashboard.Ui(() => recover.Close());
            _dashboard.UserData.DeleteUser(_dashboard.UserData.GetUser("erin"));
        }
    }
}

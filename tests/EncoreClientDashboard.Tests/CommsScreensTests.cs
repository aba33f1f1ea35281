/*
 * Drives the comms screens of the dashboard window end to end through xUnit, against live comms
 * services on loopback. CommsFixture builds the comms engine and its DAOs on SQLite files under
 * the base folder, starts the packet store HTTP server on StorePort, and hosts five WCF services
 * on net.tcp ports counted up from 51620; Connect then restarts whichever of the window's comms
 * clients are not yet connected. Each test opens a panel, drives its dialogs through
 * DashboardFixture's Click, Dialog, Fill and Answer, waits until the list view or the service
 * shows the change, then checks the stored state read straight from the DAOs or the engine. State
 * saved by one test, such as connections and tariffs, stays for the later tests of the class, and
 * tests that switch panels switch back to the settings panel in a finally block.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.Windows.Forms;
using EncoreClientComms;
using EncoreClientDashboard.Connections;
using EncoreClientDashboard.Forms;
using EncoreClientDashboard.Panels;
using EncoreClientLibrary.DAO;
using EncoreClientLibrary.Interfaces;
using EncoreClientLibrary.Settings;
using EncoreClientLibrary.Types;
using EncoreClientLibrary.WCFService;
using EncoreClientLibraryWCF;
using EncoreControls;
using EncoreLibrary.SQLDBs;
using EncoreUtils;
using PacketStore;
using Xunit;

namespace EncoreClientDashboard.Tests
{
    /// <summary>
    /// The comms service beside the mail service of DashboardFixture: its DAOs and engine built as
    /// EncoreClientCommsAgent builds them, its WCF services hosted on loopback ports of their own, and the
    /// packet store stand-in the sessions reach; the window's comms clients started again once they listen.
    /// </summary>
    public sealed class CommsFixture : IDisposable
    {
        /// <summary>
        /// Remote port typed into the connection editors and used by Connection(); it is the first
        /// port after the five WCF endpoints, which take 51620 to 51624.
        /// </summary>
        public const int StorePort = 51625;
        /// <summary>
        /// Kept so tests can read message headers and mailbox state straight from the engine,
        /// bypassing the window.
        /// </summary>
        public readonly EncoreClientCommsEngine Engine;
        public readonly PacketStoreServer Store;
        public readonly CommsDAO Comms;
        /// <summary>
        /// The same instances handed to the engine below, so tests that save or read through them
        /// see the service's own data.
        /// </summary>
        public readonly ITariff Tariffs;
        public readonly IGpsDataDAO GpsData;
        public readonly IClientAlerts Alerts;
        /// <summary>
        /// Every opened host is kept so Dispose can abort it; a host whose Open throws is never
        /// added.
        /// </summary>
        private readonly List<ServiceHost> _hosts = new List<ServiceHost>();
        /// <summary>
        /// Empty until Connect runs, so a Dispose after a failed Connect closes nothing; each
        /// Connect replaces the list with the window's five clients.
        /// </summary>
        private List<EncoreBaseClient> _clients = new List<EncoreBaseClient>();

        /// <summary>
        /// Runs once for the test class: folders, then the DAOs and engine, then the packet store,
        /// then the WCF hosts. Any step that throws, such as a port already bound, fails every test
        /// of the class.
        /// </summary>
        public CommsFixture()
        {
            // DashboardFixture, the collection's, has set the base folder, the pool's size and made the mail settings.
            MailSettingsDAO mailSettings = MailSettingsDAO.GetInstance();
            // Directory.CreateDirectory does nothing when the folder already exists, so these
            // calls also hold on a base that is already in use.
            Directory.CreateDirectory(HelperUtils.GPSSettingsDir);
            Directory.CreateDirectory(HelperUtils.SessionLogsPath);
            // the mail service's pick-up folder, where collected mail and notices go
            Directory.CreateDirectory(mailSettings.GetEncoreClientMailRouterMsgPickUpDir());
            // Each DAO gets its own SQLiteDatabase on its own file under the database path; the
            // connection string joins that path and the file name with a backslash.
            Tariffs = ClientCommsTariffDAO.GetInstance(mailSettings, new SQLiteDatabase("Data Source=" + HelperUtils.DataBasePath + "\\SystemData.db;"), true);
            GpsData = GpsDataDAO.GetInstance(new SQLiteDatabase("Data Source=" + HelperUtils.DataBasePath + "\\GpsData.db;"));
            Alerts = ClientAlertsDAO.GetInstance(mailSettings, new SQLiteDatabase("Data Source=" + HelperUtils.DataBasePath + "\\Alerts.db;"));
            Engine = new EncoreClientCommsEngine(mailSettings, Tariffs, GpsData, Alerts, null);
            // The first test relies on this start having put the shipped terminal definitions on
            // the fresh base.
            Engine.Start();
            Comms = CommsDAO.GetInstance();

            Store = new PacketStoreServer("http://127.0.0.1:" + StorePort + "/", Path.Combine(HelperUtils.DataBasePath, "Store"), mailSettings.GetAccountDetails().Password);
            Store.Start();

            // One binding shared by all five endpoints: binary encoding over TCP, with the
            // received-message and buffer limits raised from WCF's 65536-byte default to
            // int.MaxValue so large lists are not rejected.
            CustomBinding binding = new CustomBinding(new BinaryMessageEncodingBindingElement(), new TcpTransportBindingElement() { MaxReceivedMessageSize = int.MaxValue, MaxBufferSize = int.MaxValue });
            int port = 51620;
            // Each key is the service class the host instantiates, each value the contract its
            // endpoint exposes.
            foreach (KeyValuePair<Type, Type> service in new Dictionary<Type, Type> { { typeof(EncoreCommsWCF), typeof(ICommsWCF) },
                { typeof(EncoreMailbagWCF), typeof(IMailbagWCF) }, { typeof(EncoreTariffWCF), typeof(ITariffWCF) },
                { typeof(GpsDataWCF), typeof(IGpsDataWCF) }, { typeof(ClientAlertsWCF), typeof(IClientAlertsWCF) } })
            {
                ServiceHost host = new ServiceHost(service.Key);
                // The post-increment uses the current port and then advances it, so the five
                // endpoints take 51620 to 51624, one each, and each address ends with the service
                // class's name.
                host.AddServiceEndpoint(service.Value, binding, "net.tcp://localhost:" + port++ + "/" + service.Key.Name);
                // Open throws if the port is taken, which fails the fixture before any test runs.
                host.Open();
                _hosts.Add(host);
            }
        }

        /// <summary>
        /// The window's comms clients first tried while nothing listened; they are started again as a
        /// new logon starts them.
        /// </summary>
        public void Connect(DashboardFixture dashboard)
        {
            // The named fields of the window are read as EncoreBaseClient, in this fixed order,
            // through the method group of dashboard.Client.
            _clients = new[] { "m_ClientComms", "m_ClientMailbag", "m_ClientTariff", "m_ClientGpsData", "m_ClientAlerts" }.Select(dashboard.Client<EncoreBaseClient>).ToList();
            foreach (EncoreBaseClient client in _clients)
            {
                // A client that is already connected is left alone, so only the first Connect of a
                // class restarts channels and later calls only assert.
                if (!client.Connected)
                {
                    // The channel from the earlier failed attempt is closed before Start opens a
                    // fresh one on localhost.
                    client.Close();
                    client.Start("localhost");
                }
                // The endpoint is the assertion message, so a failure names the client that could
                // not connect.
                Assert.True(client.Connected, client.ClientEndPoint);
            }
        }

        /// <summary>
        /// The clients leave before the services go: under Mono a channel to a closed service stays open, and a
        /// later stop of the window's clients would wait out its timeout on each.
        /// </summary>
        public void Dispose()
        {
            foreach (EncoreBaseClient client in _clients)
            {
                // Closing the clients happens first, as the summary above explains.
                client.Close();
            }
            foreach (ServiceHost host in _hosts)
            {
                // Abort tears each host down at once instead of waiting for calls still in
                // progress, as Close would.
                host.Abort();
            }
            // The engine stops and the store is disposed only after the services that call into
            // them are gone.
            Engine.Stop();
            Store.Dispose();
        }
    }

    /// <summary>
    /// One job per screen of the comms service, through the panels and forms as MainForm builds them; the
    /// pages the unknown licence refuses are shown as a click on their button shows them once it allows them.
    /// </summary>
    [Collection("Dashboard")]
    public class CommsScreensTests : IClassFixture<CommsFixture>, IDisposable
    {
        /// <summary>
        /// The collection fixture, shared with every other test class in the "Dashboard"
        /// collection.
        /// </summary>
        private readonly DashboardFixture _dashboard;
        private readonly CommsFixture _comms;

        /// <summary>
        /// xUnit builds a new instance for every test, so Connect runs before each one; after the
        /// first it finds the clients connected and only asserts.
        /// </summary>
        public CommsScreensTests(DashboardFixture dashboard, CommsFixture comms)
        {
            _dashboard = dashboard;
            _comms = comms;
            _comms.Connect(dashboard);
        }

        /// <summary>
        /// Runs after every test, passing or failing, and hands closing of open dialogs to the
        /// dashboard fixture.
        /// </summary>
        public void Dispose()
        {
            _dashboard.CloseDialogs();
        }

        private void Fill(Form form, params object[] controlsAndValues)
        {
            for (int i = 0; i < controlsAndValues.Length; i += 2)
            {
                // The as-cast yields null for any control that is not a ComboBox, which sends it
                // to the Set branch whatever its value.
                ComboBox list = DashboardFixture.Field<Control>(form, (string)controlsAndValues[i]) as ComboBox;
                object value = controlsAndValues[i + 1];
                if (list != null && value is int)
                {
                    // an item of a drop-down list, by its place
                    _dashboard.Ui(() => list.SelectedIndex = (int)value);
                }
                else if (list != null && value is Enum)
                {
                    // Selection by value only works when the list's items are the enum values
                    // themselves.
                    _dashboard.Ui(() => list.SelectedItem = value);
                }
                else
                {
                    _dashboard.Set(form, (string)controlsAndValues[i], value);
                }
            }
        }

        /// <summary>
        /// Selects the row and clicks at once, as a refresh the services' events bring clears the selection.
        /// </summary>
        private void Choose(Control panel, string listView, string text, string control)
        {
            // Both the list view and the tool strip item are found by field name on the panel.
            EncoreListView view = DashboardFixture.Field<EncoreListView>(panel, listView);
            ToolStripItem item = DashboardFixture.Field<ToolStripItem>(panel, control);
            // Selection and click are posted together in one Begin call, so a refresh cannot fall
            // between them; the test then fetches whatever dialog the click opens.
            _dashboard.Begin(() =>
            {
                foreach (ListViewItem row in view.Items)
                {
                    // A row is matched on its Text, the first column, exactly; every other row is
                    // deselected, and if no row matches the click still runs with nothing
                    // selected.
                    row.Selected = row.Text == text;
                }
                item.PerformClick();
            });
        }

        /// <summary>
        /// The engine's start put the terminal definitions shipped with the comms service on the fixture's fresh base:
        /// New lists a category for each connection editor, and an Internet connection is saved on the shipped terminal.
        /// </summary>
        [Fact]
        public void NewConnectionOnAFreshBaseListsTheShippedCategories()
        {
            ConnectionsPanel connections = _dashboard.Page<ConnectionsPanel>("m_ConnectionsPanel");
            _dashboard.Click(connections, "tsbNew");
            CreateConnectionForm create = _dashboard.Dialog<CreateConnectionForm>();
            ListBox categories = DashboardFixture.Field<ListBox>(create, "lbCategories");
            // The expected list is every TerminalCategoryEnum value except XGate, in declaration
            // order, and the list box must show them in that same order.
            Assert.Equal(Enum.GetValues(typeof(TerminalCategoryEnum)).Cast<TerminalCategoryEnum>().Where(category => category != TerminalCategoryEnum.XGate),
                _dashboard.Ui(() => categories.Items.Cast<TerminalCategoryHelper>().Select(helper => helper.Category).ToList()));
            // Single throws if the Internet category is missing or listed twice.
            _dashboard.Ui(() => categories.SelectedItem = categories.Items.Cast<TerminalCategoryHelper>().Single(helper => helper.Category == TerminalCategoryEnum.Internet));
            _dashboard.Click(create, "btnNext");
            IPConnectionEditForm edit = _dashboard.Dialog<IPConnectionEditForm>();
            Fill(edit, "cmbRemoteAddress", "127.0.0.1", "tbRemotePort", "51625", "tbName", "Shore LAN");
            _dashboard.Click(edit, "btnSave");
            // The list is checked first, as the save reaches the window only through the service's
            // update.
            DashboardFixture.WaitFor(() => _dashboard.Items(connections, "elvConnections").Contains("Shore LAN"));
            // The connection is stored under the type name of the shipped Internet terminal.
            Assert.Equal("Internet", _comms.Comms.GetConnection("Shore LAN").TerminalType);
        }

        [Fact]
        public void ConnectionsAreCreatedThroughEachEditorAndEditedCopiedAndDeleted()
        {
            // Shared remote-address fields; Concat builds a new array for each editor, so ip
            // itself never changes.
            object[] ip = { "cmbRemoteAddress", "127.0.0.1", "tbRemotePort", "51625" };
            // Each entry is a category, a terminal type that doubles as its name, the editor form
            // that terminal opens, and its own field pairs. Both IridiumCertus entries share a
            // category, and only their terminal types lead to different editors.
            var editors = new[]
            {
                (TerminalCategoryEnum.SerialGeneric, "Modem", typeof(SerialConnectionEditForm), new object[] { "cmbDialNumber", "4420" }),
                (TerminalCategoryEnum.Internet, "LAN", typeof(IPConnectionEditForm), ip),
                (TerminalCategoryEnum.FleetBroadband, "Sailor 500", typeof(FBBConnectionEditForm), ip.Concat(new object[] { "tbFBBIPAddress", "192.168.0.1", "tbFBBIPPort", "5454" }).ToArray()),
                (TerminalCategoryEnum.DialUpNetworking, "Dial up", typeof(DUNConnectionEditForm), ip.Concat(new object[] { "cmbModems", 0, "tbNumber", "4421" }).ToArray()),
                (TerminalCategoryEnum.VSat, "VSAT", typeof(VSATConnectionEditForm), ip.Concat(new object[] { "tbVSatIPPort", "80" }).ToArray()),
                (TerminalCategoryEnum.IridiumCertus, "Sailor 4300", typeof(Sailor4300ConnectionForm), ip.Concat(new object[] { "ipPortTextBox", "80", "authenticationTokenTextBox", "token" }).ToArray()),
                (TerminalCategoryEnum.IridiumCertus, "Thales Vessel Link 700", typeof(ThalesLink), ip.Concat(new object[] { "tbVSatIPPort", "80" }).ToArray()),
            };
            ConnectionsPanel connections = _dashboard.Page<ConnectionsPanel>("m_ConnectionsPanel");
            foreach (var (category, terminal, editor, fields) in editors)
            {
                // The terminal is saved first so the creation form lists it under its category.
                _comms.Comms.SaveTerminal(new BaseSettings() { Category = category, TerminalType = terminal, TerminalName = terminal });
                _dashboard.Click(connections, "tsbNew");
                CreateConnectionForm create = _dashboard.Dialog<CreateConnectionForm>();
                _dashboard.Ui(() =>
                {
                    ListBox categories = DashboardFixture.Field<ListBox>(create, "lbCategories");
                    categories.SelectedItem = categories.Items.Cast<TerminalCategoryHelper>().Single(helper => helper.Category == category);
                    ListBox terminals = DashboardFixture.Field<ListBox>(create, "lbTerminals");
                    // Single fails the test if the saved terminal is missing or appears twice.
                    terminals.SelectedItem = terminals.Items.Cast<BaseSettings>().Single(item => item.TerminalType == terminal);
                });
                _dashboard.Click(create, "btnNext");
                // The editor is picked by its exact type and visibility, because each entry opens
                // a different form.
                Form edit = _dashboard.OpenForm(form => form.GetType() == editor && form.Visible);
                Fill(edit, fields);
                Fill(edit, "tbName", "On " + terminal);
                _dashboard.Click(edit, "btnSave");
                DashboardFixture.WaitFor(() => _dashboard.Items(connections, "elvConnections").Contains("On " + terminal));
                Assert.Equal(terminal, _comms.Comms.GetConnection("On " + terminal).TerminalType);
            }
            // The port typed as the text "51625" is stored as the number 51625.
            Assert.Equal(51625, new IPSettings(_comms.Comms.GetConnection("On LAN")).HostPort);

            // a stored port that the list does not offer stays as it is on save
            _comms.Comms.SaveConnection(new SerialSettings(_comms.Comms.GetConnection("On Modem")) { COMPort = "COM100" });
            // The wait is on the row's tag, so the edit form then opens on settings that already
            // carry COM100.
            DashboardFixture.WaitFor(() => _dashboard.Ui(() => DashboardFixture.Field<EncoreListView>(connections, "elvConnections").Items.Cast<ListViewItem>().Any(row => ((BaseSettings)row.Tag)["COMPort"] == "COM100")));
            Choose(connections, "elvConnections", "On Modem", "tsbEdit");
            SerialConnectionEditForm serial = _dashboard.Dialog<SerialConnectionEditForm>();
            Fill(serial, "cmbDialNumber", "4422");
            // A custom row typed into the grid is stored as a setting of that name on the
            // connection, read back below through the indexer.
            _dashboard.Ui(() => DashboardFixture.Field<DataGridView>(serial, "dgvCustom").Rows.Add("Init", "ATZ"));
            _dashboard.Click(serial, "btnSave");
            DashboardFixture.WaitFor(() => new SerialSettings(_comms.Comms.GetConnection("On Modem")).Number == "4422");
            Assert.Equal("ATZ", _comms.Comms.GetConnection("On Modem")["Init"]);
            // The dial number changed, yet the port the list did not offer is still COM100.
            Assert.Equal("COM100", new SerialSettings(_comms.Comms.GetConnection("On Modem")).COMPort);

            Choose(connections, "elvConnections", "On LAN", "tsbCopy");
            IPConnectionEditForm copy = _dashboard.Dialog<IPConnectionEditForm>();
            // A copy opens with an empty name, so it has to be renamed before it can be saved.
            Assert.Equal(string.Empty, _dashboard.Ui(() => DashboardFixture.Field<TextBox>(copy, "tbName").Text));
            Fill(copy, "tbName", "On LAN 2");
            _dashboard.Click(copy, "btnSave");
            DashboardFixture.WaitFor(() => _dashboard.Items(connections, "elvConnections").Contains("On LAN 2"));

            Choose(connections, "elvConnections", "On LAN 2", "tsbDelete");
            // The confirmation text names the connection being deleted.
            Assert.Contains("On LAN 2", _dashboard.Answer(DialogResult.Yes));
            DashboardFixture.WaitFor(() => !_dashboard.Items(connections, "elvConnections").Contains("On LAN 2"));
            Assert.Null(_comms.Comms.GetConnection("On LAN 2"));
        }

        /// <summary>
        /// A connection to the packet store, there once the service's update has reached the window's client.
        /// </summary>
        private void Connection(string name)
        {
            // Saved straight through the DAO, so no editor is involved.
            _comms.Comms.SaveConnection(new IPSettings() { ConnectionName = name, Category = TerminalCategoryEnum.Internet, HostAddress = "127.0.0.1", HostPort = CommsFixture.StorePort });
            // The wait is on the window's comms client, so screens that list connections find the
            // new one.
            DashboardFixture.WaitFor(() => _dashboard.Client<EncoreCommsClient>("m_ClientComms").ConnectionsList.FindByName(name) != null);
        }

        [Fact]
        public void SchedulesAreAddedEditedCopiedAndDeleted()
        {
            Connection("Noon link");
            SchedulesPanel schedules = _dashboard.Page<SchedulesPanel>("m_SchedulesPanel");

            _dashboard.Click(schedules, "tsbNew");
            ScheduleEditForm edit = _dashboard.Dialog<ScheduleEditForm>();
            // The string for cmbPrimary goes to Set, as Fill selects drop-downs by position only
            // for ints.
            Fill(edit, "tbName", "Noon", "cbEnabled", false, "cmbPrimary", "Noon link", "tbDailyTimes", "12:00");
            _dashboard.Click(edit, "btnSave");
            DashboardFixture.WaitFor(() => _dashboard.Items(schedules, "elvSchedules").Contains("Noon"));
            Assert.Equal("Noon link", _comms.Comms.GetScheduleByName("Noon").Primary);

            Choose(schedules, "elvSchedules", "Noon", "tsbEdit");
            edit = _dashboard.Dialog<ScheduleEditForm>();
            Fill(edit, "tbDailyTimes", "12:00, 18:30");
            _dashboard.Click(edit, "btnSave");
            // Typed as "12:00, 18:30", the times are stored without the space as "12:00,18:30".
            DashboardFixture.WaitFor(() => _comms.Comms.GetScheduleByName("Noon").DailyTimes == "12:00,18:30");

            Choose(schedules, "elvSchedules", "Noon", "tsbCopy");
            edit = _dashboard.Dialog<ScheduleEditForm>();
            Fill(edit, "tbName", "Evening");
            _dashboard.Click(edit, "btnSave");
            DashboardFixture.WaitFor(() => _dashboard.Items(schedules, "elvSchedules").Contains("Evening"));
            // The copy keeps the source schedule's daily times.
            Assert.Equal("12:00,18:30", _comms.Comms.GetScheduleByName("Evening").DailyTimes);

            Choose(schedules, "elvSchedules", "Evening", "tsbDelete");
            Assert.Contains("Evening", _dashboard.Answer(DialogResult.Yes));
            DashboardFixture.WaitFor(() => !_dashboard.Items(schedules, "elvSchedules").Contains("Evening"));
            // Deletion is checked on the DAO's schedule list.
            Assert.Null(_comms.Comms.SchedulesList.FindByName("Evening"));
        }

        [Fact]
        public void TariffsAreAddedEditedCopiedAndDeletedUnlessAConnectionUsesThem()
        {
            TariffsPanel tariffs = _dashboard.Page<TariffsPanel>("m_TariffsPanel");

            _dashboard.Click(tariffs, "tsbNew");
            TariffEditForm edit = _dashboard.Dialog<TariffEditForm>();
            // The decimal rate goes to Set; the enum unit is selected in the drop-down.
            Fill(edit, "tbDescription", "Iridium", "nudAirtimeRate", 1.5m, "cmbRate", AirtimeUnit.MegaByte);
            _dashboard.Click(edit, "btnSave");
            DashboardFixture.WaitFor(() => _dashboard.Items(tariffs, "elvTariffs").Contains("Iridium"));
            // The tariff is found by description, and its UniqueID is kept to find the same tariff
            // after the edit.
            Tariff tariff = _comms.Tariffs.GetTariffList(0).Single(item => item.Description == "Iridium");
            Assert.Equal(AirtimeUnit.MegaByte, tariff.AirtimeRateUnit);

            Choose(tariffs, "elvTariffs", "Iridium", "tsbEdit");
            edit = _dashboard.Dialog<TariffEditForm>();
            Fill(edit, "nudAirtimeRate", 2.5m);
            _dashboard.Click(edit, "btnSave");
            // An edit keeps the UniqueID and changes only the stored rate.
            DashboardFixture.WaitFor(() => _comms.Tariffs.GetTariffByUniqueID(tariff.UniqueID).AirtimeRateValue == 2.5m);

            Choose(tariffs, "elvTariffs", "Iridium", "tsbCopy");
            edit = _dashboard.Dialog<TariffEditForm>();
            Fill(edit, "tbDescription", "Iridium night");
            _dashboard.Click(edit, "btnSave");
            DashboardFixture.WaitFor(() => _dashboard.Items(tariffs, "elvTariffs").Contains("Iridium night"));

            // a connection on the tariff keeps it
            _comms.Comms.SaveConnection(new IPSettings() { ConnectionName = "Metered", Category = TerminalCategoryEnum.Internet, DefaultTariff = false, Tariff = tariff.UniqueID });
            Choose(tariffs, "elvTariffs", "Iridium", "tsbDelete");
            // Deleting a tariff in use shows only the TariffUsedByConnection notice, answered with
            // OK, and the tariff stays.
            Assert.Equal(DashboardFixture.Resource("TariffUsedByConnection"), _dashboard.Answer(DialogResult.OK));

            Choose(tariffs, "elvTariffs", "Iridium night", "tsbDelete");
            Assert.Contains("Iridium night", _dashboard.Answer(DialogResult.Yes));
            DashboardFixture.WaitFor(() => !_dashboard.Items(tariffs, "elvTariffs").Contains("Iridium night"));
            // The unused copy is gone from the DAO's list.
            Assert.DoesNotContain(_comms.Tariffs.GetTariffList(0), item => item.Description == "Iridium night");
        }

        [Fact]
        public void MailbagsAreAddedEditedAndDeleted()
        {
            MailbagsPanel mailbags = _dashboard.Page<MailbagsPanel>("m_MailbagsPanel");

            _dashboard.Click(mailbags, "tsbNew");
            MailbagEditForm edit = _dashboard.Dialog<MailbagEditForm>();
            Fill(edit, "tbMailbagName", "Urgent only", "nudMaxMessages", 5, "cbHighPriorityMesssages", true);
            _dashboard.Click(edit, "btnSave");
            DashboardFixture.WaitFor(() => _dashboard.Items(mailbags, "elvMailbags").Contains("Urgent only"));
            // Read through the window's mailbag client, not a DAO; SingleOrDefault gives null once
            // the mailbag is deleted.
            Func<Mailbag> stored = () => _dashboard.Client<EncoreMailbagClient>("m_ClientMailbag").GetMailbagList(0).SingleOrDefault(item => item.MailbagName == "Urgent only");
            Assert.True(stored().HighPriorityMessages);

            Choose(mailbags, "elvMailbags", "Urgent only", "tsbEdit");
            edit = _dashboard.Dialog<MailbagEditForm>();
            Fill(edit, "cbLimitMessageSize", true, "nudMaxMessageSize", 64);
            _dashboard.Click(edit, "btnSave");
            // The size is typed as 64 and stored as 64 * 1024 = 65536.
            DashboardFixture.WaitFor(() => stored().MaxMessageSize == 64 * 1024);

            Choose(mailbags, "elvMailbags", "Urgent only", "tsbDelete");
            Assert.Contains("Urgent only", _dashboard.Answer(DialogResult.Yes));
            DashboardFixture.WaitFor(() => !_dashboard.Items(mailbags, "elvMailbags").Contains("Urgent only"));
            Assert.Null(stored());
        }

        [Fact]
        public void TrackingListsTheGpsLogAndSetupEnablesASource()
        {
            TrackingPanel tracking = _dashboard.Page<TrackingPanel>("m_TrackingPanel");
            DateTime fix = new DateTime(2030, 5, 1, 12, 0, 0);
            // Written straight to the GPS DAO; the panel must pick it up through the service.
            _comms.GpsData.SaveGpsEntry(new GPSEntryClient(true, 50.5, -1.25, fix, fix));
            // The row is matched on the fix time formatted by DateTime.ToString under the current
            // culture.
            DashboardFixture.WaitFor(() => _dashboard.Items(tracking, "elvTracking").Contains(fix.ToString()));

            _dashboard.Click(tracking, "tsbSetup");
            TrackingSetupForm setup = _dashboard.Dialog<TrackingSetupForm>();
            // The source is chosen by enum value and the acquisition interval set to 600.
            Fill(setup, "cbPrimaryEnabled", true, "cmbPrimarySource", GPSSourceType.Connection, "tbPrimaryData", "Bridge", "nudAcquisitionInterval", 600);
            _dashboard.Click(setup, "btnSave");
            ToolStripLabel primary = DashboardFixture.Field<ToolStripLabel>(tracking, "tslPrimaryState");
            // The status label changes once the saved setup reaches the panel.
            DashboardFixture.WaitFor(() => _dashboard.Ui(() => primary.Text) == DashboardFixture.Resource("Enabled"));
            Assert.Equal("Bridge", _comms.Comms.GetGPSSettings().PrimarySource.Data);
        }

        [Fact]
        public void AlertsAreAddedEditedCopiedAndDeleted()
        {
            AlertsPanel alerts = _dashboard.Page<AlertsPanel>("m_AlertsPanel");
            // SingleOrDefault throws if two alerts share a type, so each type can appear at most
            // once.
            Func<AlertEnum, ClientAlert> stored = type => _comms.Alerts.GetClientAlerts().SingleOrDefault(alert => alert.AlertType == type);

            _dashboard.Click(alerts, "tsbNew");
            ClientAlertEditForm edit = _dashboard.Dialog<ClientAlertEditForm>();
            Fill(edit, "cmbAlertType", AlertEnum.HighPriority, "cbEnabled", true, "tbRecipients", "master@ship.example");
            _dashboard.Click(edit, "btnSave");
            // The list shows the alert type's display text, not the enum name.
            DashboardFixture.WaitFor(() => _dashboard.Items(alerts, "elvAlerts").Contains("High Priority Message"));
            Assert.Equal("master@ship.example", stored(AlertEnum.HighPriority).Recipients);

            Choose(alerts, "elvAlerts", "High Priority Message", "tsbEdit");
            edit = _dashboard.Dialog<ClientAlertEditForm>();
            Fill(edit, "tbRecipients", "not an address");
            _dashboard.Click(edit, "btnSave");
            // An invalid recipient leaves the dialog open with the validation error on the field,
            // so the same form is filled again below.
            DashboardFixture.WaitFor(() => _dashboard.Error(edit, "tbRecipients") == HelperStrings.EnterValidEmail);
            Fill(edit, "tbRecipients", "master@ship.example; chief@ship.example");
            _dashboard.Click(edit, "btnSave");
            // Several recipients are entered separated by a semicolon.
            DashboardFixture.WaitFor(() => stored(AlertEnum.HighPriority).Recipients.Contains("chief@ship.example"));

            Choose(alerts, "elvAlerts", "High Priority Message", "tsbCopy");
            edit = _dashboard.Dialog<ClientAlertEditForm>();
            // A copy with another alert type is saved as a second alert; the original stays, as
            // checked below.
            Fill(edit, "cmbAlertType", AlertEnum.LastSession);
            _dashboard.Click(edit, "btnSave");
            DashboardFixture.WaitFor(() => stored(AlertEnum.LastSession) != null);
            Assert.NotNull(stored(AlertEnum.HighPriority));

            // "Last Connection" is the list text for AlertEnum.LastSession.
            Choose(alerts, "elvAlerts", "Last Connection", "tsbDelete");
            _dashboard.Answer(DialogResult.Yes);
            DashboardFixture.WaitFor(() => !_dashboard.Items(alerts, "elvAlerts").Contains("Last Connection"));
            Assert.Null(stored(AlertEnum.LastSession));
            // With the selected row deleted, nothing is selected and Edit is disabled.
            Assert.False(_dashboard.Ui(() => DashboardFixture.Field<ToolStripButton>(alerts, "tsbEdit").Enabled));
        }

        /// <summary>
        /// A message in the outbound queue as the MTA leaves it.
        /// </summary>
        private void Queue(string name, string sender, string subject, string header = "")
        {
            // The folder is the comms pick-up folder for outbound mail, created in case no message
            // has been queued yet.
            string folder = MailSettingsDAO.GetInstance().GetEncoreClientCommsMsgForCommsPickUpDir();
            Directory.CreateDirectory(folder);
            // Envelope lines x-sender and x-receiver, then any extra header, which must end in its
            // own CRLF, then the message headers, a blank line and the body, all with CRLF
            // endings. An existing file of that name is overwritten.
            File.WriteAllText(Path.Combine(folder, name), "x-sender: " + sender + "\r\nx-receiver: office@shore.example\r\n" + header +
                "From: " + sender + "\r\nTo: office@shore.example\r\nSubject: " + subject + "\r\n\r\nAll well.\r\n");
        }

        private MessageStateEnum? State(string name)
        {
            // The file name serves as the header ID; null when the engine no longer holds the
            // message, as after a rejection.
            return _comms.Engine.GetMessageHeaders(0).SingleOrDefault(header => header.IDMessageHeader == name)?.MessageState;
        }

        [Fact]
        public void OutboundMessagesAreHeldQueuedRejectedAndApprovedUnderTheLockOnCommitOnly()
        {
            Queue("ship1.201.EML", "bosun@ship.example", "Noon report");
            Queue("ship1.202.EML", "cook@ship.example", "Stores list");
            // The extra approval header makes this message start in Approval, before any screen is
            // involved.
            Queue("ship1.203.EML", "cadet@ship.example", "Letter home", "x-gtmailplus-approval-needed: yes\r\n");
            Assert.Equal(MessageStateEnum.Approval, State("ship1.203.EML"));
            OutboundMessagesPanel outbound = DashboardFixture.Field<OutboundMessagesPanel>(_dashboard.Window, "m_OutboundMessagesPanel");
            // The policy applies only inside this test and is reset to null in the finally block.
            MainForm.LoggedOnPolicy = new Policy() { ApproveAutoHold = true };
            try
            {
                _dashboard.Ui(() => _dashboard.Window.ShowPanel(PanelType.OutboundMessagesPanel));
                DashboardFixture.WaitFor(() => _dashboard.Items(outbound, "elvOutboundMessages").Contains("cadet@ship.example"));
                ToolStripButton lockButton = DashboardFixture.Field<ToolStripButton>(outbound, "tsbLockMailbox");
                // Locking counts as done once Commit becomes enabled.
                Action lockMailbox = () =>
                {
                    _dashboard.Click(outbound, "tsbLockMailbox");
                    ToolStripButton commit = DashboardFixture.Field<ToolStripButton>(outbound, "tsbCommitMailbox");
                    DashboardFixture.WaitFor(() => _dashboard.Ui(() => commit.Enabled));
                };
                EncoreListView messages = DashboardFixture.Field<EncoreListView>(outbound, "elvOutboundMessages");
                // Records Pending, chooses the sender's row and menu item, lets the caller answer
                // any dialog, then waits until Pending has risen by exactly one and no row is
                // italic. Starting from 0, the three changes below leave Pending at 3.
                Action<string, string, Action> change = (sender, menuItem, answer) =>
                {
                    // the list is rebuilt, without the edited rows' italics, once the service has the change
                    int pending = _comms.Engine.GetMailboxState(0).Pending;
                    Choose(outbound, "elvOutboundMessages", sender, menuItem);
                    answer?.Invoke();
                    DashboardFixture.WaitFor(() => _comms.Engine.GetMailboxState(0).Pending == pending + 1 &&
                        _dashboard.Ui(() => messages.Items.Cast<ListViewItem>().All(item => !item.Font.Italic)));
                };
                Action changes = () =>
                {
                    // The bosun's message is put on hold, the cook's rejected with a note, and the
                    // cadet's approved.
                    change("bosun@ship.example", "tsmiCMHolding", null);
                    change("cook@ship.example", "tsmiWithNote", () =>
                    {
                        RejectMessageForm reject = _dashboard.Dialog<RejectMessageForm>();
                        _dashboard.Set(reject, "tbReason", "Too large for the satellite link");
                        _dashboard.Click(reject, "btnOK");
                    });
                    change("cadet@ship.example", "approveToolStripMenuItem", null);
                };

                lockMailbox();
                changes();
                // Reverting discards all three changes, so every state below is as queued.
                _dashboard.Click(outbound, "tsbRevertMailbox");
                DashboardFixture.WaitFor(() => _dashboard.Ui(() => lockButton.Enabled));
                Assert.Equal(new MessageStateEnum?[] { MessageStateEnum.Queued, MessageStateEnum.Queued, MessageStateEnum.Approval },
                    new[] { State("ship1.201.EML"), State("ship1.202.EML"), State("ship1.203.EML") });

                lockMailbox();
                changes();
                // After the commit the held message is Holding, the rejected one is gone (null),
                // and the approved one is Queued.
                _dashboard.Click(outbound, "tsbCommitMailbox");
                DashboardFixture.WaitFor(() => _dashboard.Ui(() => lockButton.Enabled));
                Assert.Equal(new MessageStateEnum?[] { MessageStateEnum.Holding, null, MessageStateEnum.Queued },
                    new[] { State("ship1.201.EML"), State("ship1.202.EML"), State("ship1.203.EML") });
                // Single requires exactly one notice about the rejected message in the mail
                // router's pick-up folder, and it must carry the reason typed in.
                string notice = Directory.GetFiles(MailSettingsDAO.GetInstance().GetEncoreClientMailRouterMsgPickUpDir(), "*.EML").Select(File.ReadAllText).Single(text => text.Contains("Stores list"));
                Assert.Contains("Too large for the satellite link", notice);

                // a held message is queued again
                lockMailbox();
                // A lock and commit are needed again before the change takes effect.
                change("bosun@ship.example", "tsmiCMQueued", null);
                _dashboard.Click(outbound, "tsbCommitMailbox");
                DashboardFixture.WaitFor(() => State("ship1.201.EML") == MessageStateEnum.Queued);
            }
            finally
            {
                // Later tests start from the settings panel with no policy.
                MainForm.LoggedOnPolicy = null;
                _dashboard.Ui(() => _dashboard.Window.ShowPanel(PanelType.SettingsPanel));
            }
        }

        [Fact]
        public void OutboundMessageIsViewed()
        {
            Queue("ship1.301.EML", "purser@ship.example", "Accounts");
            OutboundMessagesPanel outbound = DashboardFixture.Field<OutboundMessagesPanel>(_dashboard.Window, "m_OutboundMessagesPanel");
            _dashboard.Ui(() => _dashboard.Window.ShowPanel(PanelType.OutboundMessagesPanel));
            try
            {
                DashboardFixture.WaitFor(() => _dashboard.Items(outbound, "elvOutboundMessages").Contains("purser@ship.example"));
                Choose(outbound, "elvOutboundMessages", "purser@ship.example", "tsmiView");
                MessageViewForm view = _dashboard.Dialog<MessageViewForm>();
                Assert.Equal("Accounts", _dashboard.Ui(() => DashboardFixture.Field<Label>(view, "lblSubjectText").Text));
                // The first status strip item shows the message's state.
                Assert.Equal("Queued", _dashboard.Ui(() => DashboardFixture.Field<StatusStrip>(view, "statusStrip1").Items[0].Text));
                _dashboard.Ui(() => view.Close());
            }
            finally
            {
                _dashboard.Ui(() => _dashboard.Window.ShowPanel(PanelType.SettingsPanel));
            }
        }

        [Fact]
        public void DataTransferRunsASessionWhosePreviewCollectsHoldsAndRejectsInboundMail()
        {
            // The session connects to the packet store through this connection.
            Connection("Shore store");
            Queue("ship1.401.EML", "master@ship.example", "Arrival");
            foreach (string packet in new[] { "agent", "owner", "spammer" })
            {
                // Three inbound packets, each named for its sender's mailbox, go straight into the
                // store's Mail packet folder.
                File.WriteAllText(Path.Combine(_comms.Store.ServiceFolder("Mail", PacketStoreServer.Packets), packet), "x-sender: " + packet +
                    "@shore.example\r\nx-receiver: master@ship.example\r\nFrom: " + packet + "@shore.example\r\nTo: master@ship.example\r\nSubject: From the " + packet + "\r\n\r\nHello.\r\n");
            }
            DataTransferPanel transfer = DashboardFixture.Field<DataTransferPanel>(_dashboard.Window, "m_DataTransferPanel");
            DataTransferActivePanel active = DashboardFixture.Field<DataTransferActivePanel>(_dashboard.Window, "m_DataTransferActivePanel");
            _dashboard.Ui(() => _dashboard.Window.ShowPanel(PanelType.DataTransferPanel));
            try
            {
                ComboBox connections = DashboardFixture.Field<ComboBox>(transfer, "cmbConnections");
                // The connection is picked by name from the drop-down's items.
                _dashboard.Ui(() => connections.SelectedItem = connections.Items.Cast<ConnectionTariffHelper>().Single(item => item.Connection.ConnectionName == "Shore store"));
                // The preview button starts the session and switches to the active panel.
                _dashboard.Click(transfer, "btnMessagePreview");
                DashboardFixture.WaitFor(() => _dashboard.Window.CurrentPanel == active);
                Label state = DashboardFixture.Field<Label>(active, "lblState");
                // Sending has finished once the state reads Dynamic; the outbound message is then
                // logged as sent and the sent bar stands at 100.
                DashboardFixture.WaitFor(() => _dashboard.Ui(() => state.Text) == "Dynamic");
                ListBox log = DashboardFixture.Field<ListBox>(active, "lbLog");
                Assert.Contains(_dashboard.Ui(() => log.Items.Cast<string>().ToList()), line => line.Contains("Sent ship1.401.EML"));
                Assert.Equal(100, _dashboard.Ui(() => DashboardFixture.Field<ProgressBar>(active, "pbSent").Value));

                _dashboard.Click(active, "btnPreview");
                InboundMessagePreviewForm preview = _dashboard.Dialog<InboundMessagePreviewForm>();
                // The preview must list all three inbound packets before any is acted on.
                DashboardFixture.WaitFor(() => _dashboard.Items(preview, "elvPreviewMessages").Count == 3);
                Choose(preview, "elvPreviewMessages", "agent@shore.example", "tsbCollect");
                Choose(preview, "elvPreviewMessages", "owner@shore.example", "tsbHold");
                Choose(preview, "elvPreviewMessages", "spammer@shore.example", "tsmiTSRejectSilently");
                // The silent rejection asks for confirmation, answered Yes.
                _dashboard.Answer(DialogResult.Yes);

                // The session runs on to Complete once every previewed message has an action.
                DashboardFixture.WaitFor(() => _dashboard.Ui(() => state.Text).StartsWith("Complete"));
                MessageDialog finished = _dashboard.Dialog<MessageDialog>();
                Assert.StartsWith("The session on Shore store has finished", _dashboard.Ui(() => DashboardFixture.Field<Label>(finished, "lblText").Text));
                _dashboard.Click(finished, "btnOK");
                // Closing the finished notice leaves the preview form closed too.
                Assert.False(_dashboard.Ui(() => preview.Visible));
                Assert.Contains(_dashboard.Ui(() => log.Items.Cast<string>().ToList()), line => line.Contains("Received agent"));
                List<string> collected = Directory.GetFiles(MailSettingsDAO.GetInstance().GetEncoreClientMailRouterMsgPickUpDir(), "*.EML").Select(File.ReadAllText).ToList();
                Assert.Contains(collected, text => text.Contains("From the agent"));
                // The collected message reaches the mail router's pick-up folder, the rejected one
                // does not.
                Assert.DoesNotContain(collected, text => text.Contains("From the spammer"));
                // The held packet moves to the store's Held folder under its own name.
                Assert.Equal(new[] { "owner" }, Directory.GetFiles(_comms.Store.ServiceFolder("Mail", PacketStoreServer.Held)).Select(Path.GetFileName));
                // The packet folder ends up empty: collected, held and rejected packets have all
                // left it.
                Assert.Empty(Directory.GetFiles(_comms.Store.ServiceFolder("Mail", PacketStoreServer.Packets)));
            }
            finally
            {
                _dashboard.Ui(() => _dashboard.Window.ShowPanel(PanelType.SettingsPanel));
            }
        }
    }
}


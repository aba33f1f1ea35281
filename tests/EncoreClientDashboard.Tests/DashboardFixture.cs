using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.ServiceModel;
using System.Threading;
using System.Windows.Forms;
using EncoreClientDashboard.Forms;
using EncoreClientLibrary.Classes;
using EncoreClientLibrary.DAO;
using EncoreClientLibrary.Interfaces;
using EncoreClientLibrary.Settings;
using EncoreClientLibrary.WCFService;
using EncoreControls;
using EncoreLibrary.SQLDBs;
using EncoreUtils;
using Xunit;

// The dashboard's clients are process-wide singletons and its window has one UI thread.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace EncoreClientDashboard.Tests
{
    /// <summary>
    /// The mail service's DAOs built as EncoreClientMailAgent builds them on a temporary base folder, its WCF
    /// services hosted from App.config, and the dashboard window built by MainForm against them, run by a UI
    /// thread of its own with the settings panel shown. Tests act on the window through that thread; the edit
    /// forms and message boxes the panels open modally are found among the open forms and answered.
    /// </summary>
    public sealed class DashboardFixture : IDisposable
    {
        public readonly string BaseDir = Path.Combine(Path.GetTempPath(), "EncoreClientDashboard.Tests." + Guid.NewGuid().ToString("N"));
        public readonly MailSettingsDAO MailSettings;
        public readonly ClientUserDataDAO UserData;
        public readonly MailDeliveryFolderDAO MailDeliveryFolder;
        public readonly IBackupInfoDAO BackupInfo;
        public MainForm Window;
        private readonly List<ServiceHost> _hosts = new List<ServiceHost>();
        private readonly HashSet<Form> _found = new HashSet<Form>();

        public DashboardFixture()
        {
            // Under Mono each duplex channel holds a pool thread (a client's and its service's, both here) and the
            // pool grows slowly, which holds the services' events back for seconds.
            ThreadPool.SetMinThreads(64, 64);
            HelperUtils.SetSystemBaseDir(BaseDir);
            Directory.CreateDirectory(HelperUtils.DataBasePath);
            MailSettings = MailSettingsDAO.GetInstance(EncoreClientSettings.GetDefaultEncoreClientMailSettings(), EncoreClientSettings.GetUpdateSettings());
            UserData = ClientUserDataDAO.GetInstance(MailSettings);
            MailDeliveryFolder = MailDeliveryFolderDAO.GetInstance(MailSettings);
            ClientAutoAttachmentDAO autoAttachment = ClientAutoAttachmentDAO.GetInstance(MailSettings);
            ClientAutoSaveDAO autoSave = ClientAutoSaveDAO.GetInstance(MailSettings);
            BackupInfo = BackupInfoDAO.GetInstance(new SQLiteDatabase("Data Source=" + HelperUtils.DataBasePath + "\\BackupInfo.db;"));
            // The job processor takes the changes to send ashore; its comms side is not needed here.
            ClientJobProcessor jobs = ClientJobProcessor.GetInstance(UserData, null, MailSettings, null, null, null, BackupInfo, null, UserData,
                autoAttachment, autoSave, ClientNamedUserDAO.GetInstance(MailSettings), MailDeliveryFolder);
            UserData.SetClientJobProcessor(jobs);
            autoAttachment.SetClientJobProcessor(jobs);
            foreach (Type serviceType in new[] { typeof(EncoreCommonWCF), typeof(EncoreConfigUserDataWCF), typeof(EncoreConfigMailSettingsWCF),
                typeof(EncoreConfigMailDeliveryFolderWCF), typeof(BackupInfoWCF), typeof(AutoAttachmentWCF), typeof(AutoSaveWCF) })
            {
                ServiceHost host = new ServiceHost(serviceType);
                host.Open();
                _hosts.Add(host);
            }

            ManualResetEvent shown = new ManualResetEvent(false);
            Thread ui = new Thread(() =>
            {
                Window = new MainForm("localhost", true, null);
                Window.Shown += (sender, e) => shown.Set();
                Application.Run(Window);
            });
            ui.SetApartmentState(ApartmentState.STA);
            ui.IsBackground = true;
            ui.Start();
            Assert.True(shown.WaitOne(60000), "the dashboard window did not open");
            Ui(() => Window.ShowPanel(PanelType.SettingsPanel));
        }

        public T Client<T>(string field)
        {
            return Field<T>(Window, field);
        }

        /// <summary>
        /// A string of the dashboard's own resources.
        /// </summary>
        public static string Resource(string name)
        {
            return (string)typeof(MainForm).Assembly.GetType("EncoreClientDashboard.Properties.Resources")
                .GetProperty(name, BindingFlags.Static | BindingFlags.NonPublic).GetValue(null);
        }

        public static T Field<T>(object owner, string name)
        {
            for (Type type = owner.GetType(); type != null; type = type.BaseType)
            {
                FieldInfo field = type.GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);
                if (field != null)
                {
                    return (T)field.GetValue(owner);
                }
            }
            throw new MissingFieldException(owner.GetType().Name, name);
        }

        public T Ui<T>(Func<T> function)
        {
            return (T)Window.Invoke(function);
        }

        public void Ui(Action action)
        {
            Window.Invoke(action);
        }

        /// <summary>
        /// Starts an action that may open a modal form, without waiting for it.
        /// </summary>
        public void Begin(Action action)
        {
            Window.BeginInvoke(action);
        }

        /// <summary>
        /// A settings page as SettingsPanel holds it, shown as a click on its button shows it once the licence
        /// allows the page.
        /// </summary>
        public T Page<T>(string field) where T : Control
        {
            T page = Field<T>(Field<object>(Window, "m_SettingsPanel"), field);
            Ui(() => page.Visible = true);
            return page;
        }

        public static void WaitFor(Func<bool> condition, int seconds = 30)
        {
            for (int i = 0; i < seconds * 5 && !condition(); i++)
            {
                Thread.Sleep(200);
            }
            Assert.True(condition());
        }

        /// <summary>
        /// The form opened last that matches and was not found before (a modal edit form or message box).
        /// </summary>
        public Form OpenForm(Func<Form, bool> match)
        {
            Form found = null;
            WaitFor(() => (found = Ui(() => Application.OpenForms.Cast<Form>().LastOrDefault(form => form.Visible && !_found.Contains(form) && match(form)))) != null);
            _found.Add(found);
            return found;
        }

        public T Dialog<T>() where T : Form
        {
            return (T)OpenForm(form => form is T);
        }

        /// <summary>
        /// Answers the message box that HelperUtils shows and returns its text.
        /// </summary>
        public string Answer(DialogResult result)
        {
            Form box = OpenForm(form => form.GetType().Name == "MessageBoxForm");
            string text = Ui(() =>
            {
                box.DialogResult = result;
                return Field<string>(box, "msgbox_text");
            });
            WaitFor(() => Ui(() => !box.Visible));
            return text;
        }

        public List<string> Items(Control panel, string listView)
        {
            EncoreListView view = Field<EncoreListView>(panel, listView);
            return Ui(() => view.Items.Cast<ListViewItem>().Select(item => item.Text).ToList());
        }

        public void Select(Control panel, string listView, string text)
        {
            EncoreListView view = Field<EncoreListView>(panel, listView);
            Ui(() =>
            {
                foreach (ListViewItem item in view.Items)
                {
                    item.Selected = item.Text == text;
                }
            });
        }

        public void Click(object owner, string control)
        {
            object item = Field<object>(owner, control);
            Begin(() =>
            {
                if (item is ToolStripItem)
                {
                    ((ToolStripItem)item).PerformClick();
                }
                else
                {
                    ((Button)item).PerformClick();
                }
            });
        }

        /// <summary>
        /// Sets a control's value as typing or a click would; a message box this opens is left to Answer.
        /// </summary>
        public void Set(object owner, string control, object value)
        {
            Control target = Field<Control>(owner, control);
            Begin(() =>
            {
                if (target is CheckBox)
                {
                    ((CheckBox)target).Checked = (bool)value;
                }
                else if (target is NumericUpDown)
                {
                    ((NumericUpDown)target).Value = Convert.ToDecimal(value);
                }
                else
                {
                    target.Text = (string)value;
                }
            });
        }

        public string Error(EncoreEditForm form, string control)
        {
            ErrorProvider errors = Field<ErrorProvider>(form, "epErrors");
            Control target = Field<Control>(form, control);
            return Ui(() => errors.GetError(target));
        }

        /// <summary>
        /// Closes what a failed test left open, so that its modal form does not hold the window from the next test.
        /// </summary>
        public void CloseDialogs()
        {
            Ui(() =>
            {
                foreach (Form form in Application.OpenForms.Cast<Form>().Where(form => form != Window && form.Visible).ToList())
                {
                    form.Close();
                }
            });
        }

        public void Dispose()
        {
            foreach (ServiceHost host in _hosts)
            {
                host.Abort();
            }
            try
            {
                Directory.Delete(BaseDir, true);
            }
            catch (IOException)
            {
            }
        }
    }

    [CollectionDefinition("Dashboard")]
    public class DashboardCollection : ICollectionFixture<DashboardFixture>
    {
    }
}

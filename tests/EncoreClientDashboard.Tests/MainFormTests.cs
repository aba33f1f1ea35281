/*
 * Drives the shared dashboard window through panel changes and a second start. Each step runs on
 * the window's thread through the fixture's Ui call: the test raises a panel's private change
 * event, checks the form's current panel and its visibility, minimizes the window, then writes to
 * its single-instance pipe and waits for it to be restored.
 */
using System.IO.Pipes;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using EncoreClientDashboard.Forms;
using EncoreClientDashboard.Panels;
using EncoreControls;
using Xunit;

namespace EncoreClientDashboard.Tests
{
    /// <summary>
    /// The collection's window: one per user, as its single-instance pipe is.
    /// </summary>
    [Collection("Dashboard")]
    public class MainFormTests
    {
        /// <summary>
        /// Supplied by the "Dashboard" collection, so every test in that collection works on the
        /// same window.
        /// </summary>
        private readonly DashboardFixture _dashboard;

        public MainFormTests(DashboardFixture dashboard)
        {
            _dashboard = dashboard;
        }

        /// <summary>
        /// Reflection calls the panel's non-public FirePanelChangeEvent, so the form reacts as it
        /// does when the panel itself asks for another panel.
        /// </summary>
        private static void Fire(EncoreMainPanel panel, PanelType panelType)
        {
            typeof(EncoreMainPanel).GetMethod("FirePanelChangeEvent", BindingFlags.Instance | BindingFlags.NonPublic)
                .Invoke(panel, new object[] { panelType });
        }

        [Fact]
        public void MainWindowShowsThePanelItsPanelsAskForAndComesToFrontForASecondStart()
        {
            MainForm form = _dashboard.Window;
            DataTransferActivePanel activePanel = DashboardFixture.Field<DataTransferActivePanel>(form, "m_DataTransferActivePanel");
            try
            {
                _dashboard.Ui(() => Fire(activePanel, PanelType.DataTransferActivePanel));
                Assert.Same(activePanel, form.CurrentPanel);
                Assert.True(_dashboard.Ui(() => activePanel.Visible));

                _dashboard.Ui(() => Fire(activePanel, PanelType.HomePanel));
                // Asking for the home panel leaves the form with no current panel and hides the
                // active panel again.
                Assert.Null(form.CurrentPanel);
                Assert.False(_dashboard.Ui(() => activePanel.Visible));

                // A second start finds the window through its pipe and hands it "ECDA" (Program).
                _dashboard.Ui(() => form.WindowState = FormWindowState.Minimized);
                // The name comes from Program's own private GetPipeName, so the client reaches the
                // pipe the running window listens on.
                string pipeName = (string)typeof(MainForm).Assembly.GetType("EncoreClientDashboard.Program")
                    .GetMethod("GetPipeName", BindingFlags.Static | BindingFlags.NonPublic).Invoke(null, null);
                using (NamedPipeClientStream pipe = new NamedPipeClientStream(".", pipeName, PipeDirection.Out))
                {
                    // Connect waits at most 5000 ms for the server end before it throws.
                    pipe.Connect(5000);
                    byte[] ba = Encoding.UTF8.GetBytes("ECDA");
                    pipe.Write(ba, 0, ba.Length);
                }
                // Polls through Ui until the window reads Normal.
                DashboardFixture.WaitFor(() => _dashboard.Ui(() => form.WindowState) == FormWindowState.Normal);
            }
            finally
            {
                // Runs even when an assert fails, so later tests on the shared window start from
                // the settings panel.
                _dashboard.Ui(() => form.ShowPanel(PanelType.SettingsPanel));
            }
        }
    }
}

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
    public class MainFormTests
    {
        private static T Field<T>(object owner, string name)
        {
            return (T)owner.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(owner);
        }

        private static void Fire(EncoreMainPanel panel, PanelType panelType)
        {
            typeof(EncoreMainPanel).GetMethod("FirePanelChangeEvent", BindingFlags.Instance | BindingFlags.NonPublic)
                .Invoke(panel, new object[] { panelType });
        }

        [Fact]
        public void MainWindowShowsThePanelItsPanelsAskFor()
        {
            // No service answers (the test's configuration names no endpoints), so the window opens
            // on its home view with every client retrying in the background.
            using (MainForm form = new MainForm("localhost", true, null))
            {
                form.Show();
                Application.DoEvents();
                Assert.Null(form.CurrentPanel);

                DataTransferActivePanel activePanel = Field<DataTransferActivePanel>(form, "m_DataTransferActivePanel");
                Fire(activePanel, PanelType.DataTransferActivePanel);
                Assert.Same(activePanel, form.CurrentPanel);
                Assert.True(activePanel.Visible);

                Fire(activePanel, PanelType.HomePanel);
                Assert.Null(form.CurrentPanel);
                Assert.False(activePanel.Visible);

                // A second start finds the window through its pipe and hands it "ECDA" (Program).
                string pipeName = (string)typeof(MainForm).Assembly.GetType("EncoreClientDashboard.Program")
                    .GetMethod("GetPipeName", BindingFlags.Static | BindingFlags.NonPublic).Invoke(null, null);
                using (NamedPipeClientStream pipe = new NamedPipeClientStream(".", pipeName, PipeDirection.Out))
                {
                    pipe.Connect(5000);
                    byte[] ba = Encoding.UTF8.GetBytes("ECDA");
                    pipe.Write(ba, 0, ba.Length);
                }
                form.Close();
            }
        }
    }
}

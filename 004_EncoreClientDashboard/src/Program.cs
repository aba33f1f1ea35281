/*
 * Lets only one copy run per user on each machine, then starts logging, applies an optional trace
 * level from the command line and opens the dashboard after a successful logon. The instance check
 * tries to reach another running copy through a named pipe, and the program only continues when
 * none answers.
 */
using EncoreClientDashboard.Forms;
using Ixmeren.TraceLib;
using System;
using System.IO;
using System.IO.Pipes;
using System.Windows.Forms;

namespace EncoreClientDashboard
{
    static class Program
    {
        static internal string GetPipeName()
        {
            // Machine and user names are both part of the pipe name, so copies run by different
            // users do not see each other.
            return String.Format("ECD {0} {1}", Environment.MachineName, Environment.UserName);
        }
        // returns true if there is another instance of this program running
        static private bool CheckForOtherInstance()
        {
            bool rv = false;
            NamedPipeClientStream pipe = new NamedPipeClientStream(".", GetPipeName(), PipeDirection.Out);
            try
            {
                // Waits up to 100 ms; a timeout or any other exception is swallowed below and
                // leaves rv false, so startup goes ahead.
                pipe.Connect(100);
                if (pipe.IsConnected)
                {
                    byte[] ba = System.Text.Encoding.UTF8.GetBytes("ECDA");
                    pipe.Write(ba, 0, ba.Length);
                    pipe.Close();
                    rv = true;
                }
            }
            catch
            {
            }
            return rv;
        }
        [STAThread]
        static void Main(string[] slArgs)
        {
            Logger.LogPath = Path.GetTempPath();
            Logger.Start(false);
            Logger.LogEssential($"Main: {slArgs.Length} arguments");

            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            foreach (string sArg in slArgs)
            {
                // Only three-character arguments count: "/L3" gives "3", which parses to 3 and is
                // cast to GTTraceLevel, while "/L12" or "/Lx" are ignored.
                if (sArg.StartsWith("/L", StringComparison.InvariantCultureIgnoreCase) && sArg.Length == 3)
                {
                    string sLevel = sArg.Substring(2);
                    int iTraceLevel = 1;
                    if (int.TryParse(sLevel, out iTraceLevel))
                    {
                        Logger.LogEssential($"Logging Level: {iTraceLevel}");
                        Logger.TraceLevel = (GTTraceLevel)iTraceLevel;
                    }
                }
            }
            if (CheckForOtherInstance() == false)
            {
                using (var logon = new LogonForm())
                {
                    if (logon.ShowDialog() == DialogResult.OK)
                    {
                        // The logon form stays alive until Application.Run returns, and its
                        // Address, Unsecure and NamedUser values are passed to the main form.
                        Application.Run(new MainForm(logon.Address, logon.Unsecure, logon.NamedUser));
                    }
                }
            }
        }
    }
}

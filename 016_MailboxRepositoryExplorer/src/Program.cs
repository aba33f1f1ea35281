/*
 * Starts logging, sets the WinForms rendering defaults, then runs the Main form's message loop on
 * an STA thread until that form closes.
 */
using System;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using Ixmeren.TraceLib;

[assembly: InternalsVisibleTo( "MailboxRepositoryExplorer.Tests" )]

namespace MailboxRepositoryExplorer
{
    static class Program
    {
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [STAThread]
        static void Main()
        {
            Logger.Start( false );
            // Both calls must come before any window is created; SetCompatibleTextRenderingDefault
            // throws once a control exists.
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault( false );
            Application.Run( new Main() );
        }
    }
}

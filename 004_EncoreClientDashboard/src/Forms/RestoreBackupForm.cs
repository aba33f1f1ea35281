/*
 * Restores the client configuration from a chosen .bck backup file. The browse button fills the
 * location box from the open-file dialog. Restore asks for confirmation, then copies the backup
 * into the configuration folder, impersonating stored network credentials when "Use Network" is
 * checked. If the copy succeeds and RestoreHelper reports a restore file, it launches
 * EncoreClientConfiguration.exe from the host executable's folder with elevation and waits for it
 * to exit.
 */
using EncoreClientLibrary.Classes;
using EncoreClientLibrary.Interfaces;
using EncoreControls;
using EncoreUtils;
using Ixmeren.TraceLib;
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace EncoreClientDashboard.Forms
{
  public class RestoreBackupForm : EncoreEditForm
  {
    private IBackupInfoDAO m_ifBackupInfoDAO;
    private IMailSettingsDAO m_ifMailSettingsDAO;
    private IContainer components;
    private Button btnCancel;
    private Button btnRestore;
    private OpenFileDialog ofdBackup;
    private FolderBrowserDialog fbdSelectDirectory;
    private TextBox txtLocation;
    private Label label1;
    private Button btnLocation;
    private CheckBox cbUseNetwork;

    /// <summary>
    /// Chains to the private constructor so the controls exist before the DAOs are stored; the mail
    /// settings DAO later supplies network credentials.
    /// </summary>
    public RestoreBackupForm(IBackupInfoDAO ifBackupInfoDAO, IMailSettingsDAO ifMailSettingsDAO) : this()
    {
      this.m_ifBackupInfoDAO = ifBackupInfoDAO;
      this.m_ifMailSettingsDAO = ifMailSettingsDAO;
    }

    private void btnRestore_Click(object sender, EventArgs e)
    {
      string strRestoreFile = string.Empty;
      string strHostPath = string.Empty;
      Logger.LogEssential("btnRestore_Click");

      Process proc = null;
      bool bRetVal = false;

      strHostPath = Path.GetDirectoryName(HelperUtils.HostExe);
      strRestoreFile = Path.Combine(strHostPath, "EncoreClientConfiguration.exe");

      // Nothing runs unless a location is shown and the user confirms.
      if (txtLocation.Text.Length > 0 && EncoreUtils.HelperUtils.ConfirmationDialog(HelperStrings.RestoreWarning))
      {
        if (this.cbUseNetwork.Checked)
        {
          // When no credentials come back, nothing is copied, bRetVal stays false, and the click
          // ends with no restore and no warning.
          var credentials = NetworkHelper.GetCredentials(this.m_ifMailSettingsDAO.GetNetworkCredentials());

          if (credentials != null)
          {
            // NewCredentials keeps the local identity and applies the credentials only to outbound
            // network access, so a share path can be read.
            SimpleImpersonation.Impersonation.RunAsUser(credentials, SimpleImpersonation.LogonType.NewCredentials, () =>
            {
              bRetVal = CopyBackupToConfiguration();
            });
          }

        }
        else
        {
          bRetVal = CopyBackupToConfiguration();
        }


        // Check if file was copied then perform restore
        if (bRetVal)
        {
          // An empty string means no restore file was found, which leads to the warning branch
          // below.
          string strRestoreFilePath = RestoreHelper.CheckForRestoreFile();
          Logger.LogEssential("strRestoreFile: " + strRestoreFilePath);

          if (strRestoreFilePath != string.Empty)
          {
            strHostPath = Path.GetDirectoryName(HelperUtils.HostExe);
            Logger.LogEssential("strHostPath: " + strHostPath);
            Logger.LogEssential("strClientConfiguration: " + strRestoreFile);

            // Quoting keeps a path with spaces as a single argument, e.g. Restore "C:\My
            // Backups\a.bck".
            string strParameter = "Restore \"" + strRestoreFilePath + "\"";

            try
            {
              using (proc = new Process())
              {
                // UseShellExecute must be true for the "runas" verb to request elevation; a
                // declined prompt makes Start throw, which is logged and rethrown below.
                proc.StartInfo = new ProcessStartInfo
                {
                  FileName = strRestoreFile,
                  Arguments = strParameter,
                  UseShellExecute = true,
                  Verb = "runas"

                };

                proc.Start();

                // Blocks the UI thread until the configuration tool exits.
                proc.WaitForExit();
                proc.Close();
              }
            }
            catch (Exception ex)
            {
              Logger.LogException("Restore Process Failed", ex);
              throw (ex);
            }
          }
          else
          {
            // Back up file was not found, cannot restore
            HelperUtils.WarningDialog(Properties.Resources.RestoreFileDoesNotExist);
          }
        }


      }
    }

    /// <summary>
    /// Empties the client configuration folder and copies the chosen backup into it, once that
    /// backup is there to be copied; the old configuration stays when it is not.
    /// </summary>
    private bool CopyBackupToConfiguration()
    {
      bool bCopied = false;
      // Reads the dialog's file name, not the text box.
      if (File.Exists(this.ofdBackup.FileName))
      {
        // Delete the Encore Home directory and all of it's contents
        HelperUtils.ClearDirectory(HelperUtils.ClientConfigurationBaseDir);
        bCopied = RestoreHelper.CopyExportedBackup(this.ofdBackup.FileName, HelperUtils.ClientConfigurationBaseDir);
      }
      return bCopied;
    }

    /// <summary>
    /// Parameterless constructor used for building the controls.
    /// </summary>
    private RestoreBackupForm()
    {
      this.InitializeComponent();
    }

    private void btnLocation_Click(object sender, EventArgs e)
    {

      // Only OK updates the location; Cancel keeps the previous text.
      if (this.ofdBackup.ShowDialog().Equals(DialogResult.OK))
      {
        this.txtLocation.Text = this.ofdBackup.FileName;
      }
    }

    protected override void Dispose(bool disposing)
    {
      if (disposing && components != null)
        components.Dispose();

      base.Dispose(disposing);
    }

    /// <summary>
    /// Cancel closes a modal form through its DialogResult without a handler, and the filter limits
    /// the dialog to .bck files.
    /// </summary>
    private void InitializeComponent()
    {
      this.btnCancel = new Button();
      this.btnRestore = new Button();
      this.ofdBackup = new OpenFileDialog();
      this.fbdSelectDirectory = new FolderBrowserDialog();
      this.txtLocation = new TextBox();
      this.label1 = new Label();
      this.btnLocation = new Button();
      this.cbUseNetwork = new CheckBox();
      ((ISupportInitialize)this.epErrors).BeginInit();
      this.SuspendLayout();
      //
      // btnCancel
      //
      this.btnCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
      this.btnCancel.DialogResult = DialogResult.Cancel;
      this.btnCancel.Location = new Point(539, 118);
      this.btnCancel.Margin = new Padding(4, 4, 4, 4);
      this.btnCancel.Name = "btnCancel";
      this.btnCancel.Size = new Size(100, 28);
      this.btnCancel.TabIndex = 5;
      this.btnCancel.Text = "Cancel";
      this.btnCancel.UseVisualStyleBackColor = true;
      //
      // btnRestore
      //
      this.btnRestore.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
      this.btnRestore.Location = new Point(436, 118);
      this.btnRestore.Margin = new Padding(4, 4, 4, 4);
      this.btnRestore.Name = "btnRestore";
      this.btnRestore.Size = new Size(100, 28);
      this.btnRestore.TabIndex = 3;
      this.btnRestore.Text = "Restore";
      this.btnRestore.UseVisualStyleBackColor = true;
      this.btnRestore.Click += new EventHandler(this.btnRestore_Click);
      //
      // ofdBackup
      //
      this.ofdBackup.Filter = "Backup Files|*.bck";
      this.ofdBackup.Title = "Please select a backup";
      //
      // fbdSelectDirectory
      //
      this.fbdSelectDirectory.Description = "Please select a folder to export to";
      //
      // txtLocation
      //
      this.txtLocation.Location = new Point(117, 38);
      this.txtLocation.Margin = new Padding(4, 4, 4, 4);
      this.txtLocation.Name = "txtLocation";
      this.txtLocation.Size = new Size(475, 22);
      this.txtLocation.TabIndex = 6;
      //
      // label1
      //
      this.label1.AutoSize = true;
      this.label1.Location = new Point(12, 42);
      this.label1.Margin = new Padding(4, 0, 4, 0);
      this.label1.Name = "label1";
      this.label1.Size = new Size(62, 17);
      this.label1.TabIndex = 7;
      this.label1.Text = "Location";
      //
      // btnLocation
      //
      this.btnLocation.Location = new Point(601, 36);
      this.btnLocation.Margin = new Padding(4, 4, 4, 4);
      this.btnLocation.Name = "btnLocation";
      this.btnLocation.Size = new Size(35, 28);
      this.btnLocation.TabIndex = 8;
      this.btnLocation.Text = "...";
      this.btnLocation.UseVisualStyleBackColor = true;
      this.btnLocation.Click += new EventHandler(this.btnLocation_Click);
      //
      // cbUseNetwork
      //
      this.cbUseNetwork.AutoSize = true;
      this.cbUseNetwork.Location = new Point(117, 70);
      this.cbUseNetwork.Margin = new Padding(4, 4, 4, 4);
      this.cbUseNetwork.Name = "cbUseNetwork";
      this.cbUseNetwork.Size = new Size(110, 21);
      this.cbUseNetwork.TabIndex = 9;
      this.cbUseNetwork.Text = "Use Network";
      this.cbUseNetwork.UseVisualStyleBackColor = true;
      //
      // RestoreBackupForm
      //
      this.AutoScaleDimensions = new SizeF(8F, 16F);
      this.AutoScaleMode = AutoScaleMode.Font;
      this.ClientSize = new Size(655, 159);
      this.Controls.Add(this.cbUseNetwork);
      this.Controls.Add(this.btnLocation);
      this.Controls.Add(this.label1);
      this.Controls.Add(this.txtLocation);
      this.Controls.Add(this.btnRestore);
      this.Controls.Add(this.btnCancel);
      this.Margin = new Padding(5, 5, 5, 5);
      this.Name = "RestoreBackupForm";
      this.Text = "Restore Backup";
      ((ISupportInitialize)this.epErrors).EndInit();
      this.ResumeLayout(false);
      this.PerformLayout();
    }
  }
}

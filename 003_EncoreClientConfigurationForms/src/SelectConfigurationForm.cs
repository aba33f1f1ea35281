/*
 * Lets the user pick one settings file. The list box shows each path's file name without
 * extension, in list order, so a selected index maps straight back to the full path. Callers read
 * SelectedConfiguration once the dialog closes; OK and Cancel set DialogResult through the
 * designer's button settings.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace EncoreClientConfiguration.Forms
{
    /// <summary>
    /// Picks one of several settings files by name. OK (or a double click) takes the selected
    /// file; Cancel leaves SelectedConfiguration empty.
    /// </summary>
    public class SelectConfigurationForm : Form
    {
        #region Fields

        /// <summary>
        /// Stores the caller's list reference. Its order must match the list box items, index for
        /// index.
        /// </summary>
        private List<string> m_lstrSettingsFiles;

        #endregion

        #region Properties

        public string SelectedConfiguration
        {
            get
            {
                string strRetVal = string.Empty;

                // SelectedIndex is -1 when nothing is selected, which yields the empty string.
                if (lbConfigurations.SelectedIndex >= 0)
                {
                    strRetVal = m_lstrSettingsFiles[lbConfigurations.SelectedIndex];
                }

                return strRetVal;
            }
        }

        #endregion

        #region Controls

        private IContainer components = null;
        private ListBox lbConfigurations;
        private Button btnOK;
        private Button btnCancel;

        #endregion

        #region Constructors

        public SelectConfigurationForm(List<string> lstrSettingsFiles)
        {
            InitializeComponent();
            m_lstrSettingsFiles = lstrSettingsFiles;

            foreach (string strSettingsFile in lstrSettingsFiles)
            {
                lbConfigurations.Items.Add(Path.GetFileNameWithoutExtension(strSettingsFile));
            }

            // Preselects the first file so OK works at once. An empty list makes this throw
            // ArgumentOutOfRangeException, so at least one file is required.
            lbConfigurations.SelectedIndex = 0;
        }

        #endregion

        #region Events

        private void lbConfigurations_DoubleClick(object sender, EventArgs e)
        {
            if (lbConfigurations.SelectedIndex >= 0)
            {
                // Goes through btnOK so a double click closes the dialog with DialogResult.OK,
                // just as pressing OK does.
                btnOK.PerformClick();
            }
        }

        #endregion

        #region Designer

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.lbConfigurations = new ListBox();
            this.btnOK = new Button();
            this.btnCancel = new Button();
            this.SuspendLayout();
            // 
            // lbConfigurations
            // 
            this.lbConfigurations.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.lbConfigurations.Location = new Point(12, 12);
            this.lbConfigurations.Name = "lbConfigurations";
            this.lbConfigurations.Size = new Size(300, 173);
            this.lbConfigurations.TabIndex = 0;
            this.lbConfigurations.DoubleClick += new EventHandler(this.lbConfigurations_DoubleClick);
            // 
            // btnOK
            // 
            this.btnOK.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.btnOK.DialogResult = DialogResult.OK;
            this.btnOK.Location = new Point(156, 194);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new Size(75, 23);
            this.btnOK.TabIndex = 1;
            this.btnOK.Text = "OK";
            this.btnOK.UseVisualStyleBackColor = true;
            // 
            // btnCancel
            // 
            this.btnCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.btnCancel.DialogResult = DialogResult.Cancel;
            this.btnCancel.Location = new Point(237, 194);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new Size(75, 23);
            this.btnCancel.TabIndex = 2;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            // 
            // SelectConfigurationForm
            // 
            this.AcceptButton = this.btnOK;
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new Size(324, 229);
            this.Controls.Add(this.lbConfigurations);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.btnCancel);
            this.Name = "SelectConfigurationForm";
            this.ShowIcon = false;
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "Select Configuration";
            this.ResumeLayout(false);
        }

        #endregion
    }
}

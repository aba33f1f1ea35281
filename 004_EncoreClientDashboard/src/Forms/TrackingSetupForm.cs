/*
 * Loads the stored GPS settings into the form when it opens and writes the edited values back onto
 * that same object when Save is clicked. The load handler fills both source lists with every
 * GPSSourceType value, then shows each source's enabled flag, type and data and the four numeric
 * values. The save handler reads each source out of the settings, changes it and assigns it back,
 * copies the numbers, and hands the settings to the DAO. The dialog closes with OK only when the
 * DAO reports success, and Save relies on the object that Load stored.
 */
using System;
using System.Windows.Forms;
using EncoreClientLibrary.Interfaces;
using EncoreClientLibrary.Settings;
using EncoreControls;

namespace EncoreClientDashboard.Forms
{
    /// <summary>
    /// Sets up GPS tracking: the primary and secondary position sources (type and the source's
    /// data, such as the connection or port it reads from) and the acquisition, minimum change,
    /// reporting and exporting values. Saved through ICommsDAO.SaveGPSSettings.
    /// </summary>
    public partial class TrackingSetupForm : EncoreEditForm
    {
        /// <summary>
        /// Set by the public constructor; both handlers call through it.
        /// </summary>
        private ICommsDAO m_ifCommsDAO = null;
        /// <summary>
        /// Null until Load runs. Save edits this instance in place, so any value the form does not
        /// show keeps what the DAO returned.
        /// </summary>
        private GPSSettings m_GPSSettings;

        public TrackingSetupForm(ICommsDAO ifCommsDAO) : this()
        {
            m_ifCommsDAO = ifCommsDAO;
        }

        /// <summary>
        /// The public constructor chains here, so the controls exist before the DAO is stored.
        /// </summary>
        private TrackingSetupForm()
        {
            InitializeComponent();
        }

        private void TrackingSetupForm_Load(object sender, EventArgs e)
        {
            if (!DesignMode)
            {
                // A null result falls back to a new GPSSettings, so the form still opens when
                // nothing has been stored.
                m_GPSSettings = m_ifCommsDAO.GetGPSSettings() ?? new GPSSettings();

                // Both lists get the same entries, in the enum's value order, before the stored
                // types are selected from them.
                foreach (GPSSourceType sourceType in Enum.GetValues(typeof(GPSSourceType)))
                {
                    cmbPrimarySource.Items.Add(sourceType);
                    cmbSecondarySource.Items.Add(sourceType);
                }

                GPSSource primary = m_GPSSettings.PrimarySource;
                cbPrimaryEnabled.Checked = primary.Enabled;
                cmbPrimarySource.SelectedItem = primary.SourceType;
                tbPrimaryData.Text = primary.Data;

                GPSSource secondary = m_GPSSettings.SecondarySource;
                cbSecondaryEnabled.Checked = secondary.Enabled;
                cmbSecondarySource.SelectedItem = secondary.SourceType;
                tbSecondaryData.Text = secondary.Data;

                nudAcquisitionInterval.SetValue(m_GPSSettings.AcquisitionInterval);
                nudMinimumChange.SetValue(m_GPSSettings.MinimumChange);
                nudReportingInterval.SetValue(m_GPSSettings.ReportingInterval);
                nudExportingInterval.SetValue(m_GPSSettings.ExportingInterval);
            }
        }

        private void btnSave_Click(object sender, EventArgs e)
        {
            // The device type and nested settings of each source are kept as stored.
            GPSSource primary = m_GPSSettings.PrimarySource;
            primary.Enabled = cbPrimaryEnabled.Checked;
            // Unboxes the selected entry; the list holds only GPSSourceType values added in Load.
            primary.SourceType = (GPSSourceType)cmbPrimarySource.SelectedItem;
            primary.Data = tbPrimaryData.Text.Trim();
            // Assigned back so the settings hold the edited source, whether the property hands out
            // a copy or the stored object.
            m_GPSSettings.PrimarySource = primary;

            GPSSource secondary = m_GPSSettings.SecondarySource;
            secondary.Enabled = cbSecondaryEnabled.Checked;
            secondary.SourceType = (GPSSourceType)cmbSecondarySource.SelectedItem;
            secondary.Data = tbSecondaryData.Text.Trim();
            m_GPSSettings.SecondarySource = secondary;

            // The decimal value is cast to int, which drops any fraction toward zero, e.g. 2.9
            // becomes 2.
            m_GPSSettings.AcquisitionInterval = (int)nudAcquisitionInterval.Value;
            m_GPSSettings.MinimumChange = (int)nudMinimumChange.Value;
            m_GPSSettings.ReportingInterval = (int)nudReportingInterval.Value;
            m_GPSSettings.ExportingInterval = (int)nudExportingInterval.Value;

            // On failure the form stays open with its edits, and m_GPSSettings already holds them
            // in memory, so pressing Save again resends the same values.
            if (m_ifCommsDAO.SaveGPSSettings(m_GPSSettings))
            {
                DialogResult = DialogResult.OK;
                Close();
            }
        }
    }
}

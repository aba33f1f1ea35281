/*
 * Edits one schedule in a modal dialog. A constructor chooses the target: a new schedule, the
 * caller's own instance, or a copy of it. Load fills both connection lists from the DAO and copies
 * the schedule into the controls. Save validates, writes the control values back into the schedule
 * and closes with OK only if the DAO's SaveSchedule returns true. The same DAO supplies the
 * connection names, the duplicate-name lookup and the save.
 */
using System;
using System.Windows.Forms;
using EncoreClientLibrary.Interfaces;
using EncoreClientLibrary.Settings;
using EncoreControls;
using EncoreUtils;

namespace EncoreClientDashboard.Forms
{
    /// <summary>
    /// Adds, edits or copies a connection schedule: when to connect (interval and daily times),
    /// through which primary and backup connection, and how often to retry.
    /// </summary>
    public partial class ScheduleEditForm : EncoreControls.EncoreEditForm
    {
        private ICommsDAO m_ifCommsDAO = null;
        private ScheduleSettings m_Schedule;

        /// <summary>
        /// A new schedule is not put in edit mode, so its name must not match any existing
        /// schedule.
        /// </summary>
        public ScheduleEditForm(ICommsDAO ifCommsDAO) : this()
        {
            m_ifCommsDAO = ifCommsDAO;
            m_Schedule = new ScheduleSettings();
        }

        public ScheduleEditForm(ICommsDAO ifCommsDAO, ScheduleSettings schedule, bool bCopy) : this()
        {
            m_ifCommsDAO = ifCommsDAO;
            // A copy works on a new schedule, so the source stays unchanged and the copy needs a
            // name of its own.
            if (bCopy)
            {
                m_Schedule = new ScheduleSettings(schedule);
            }
            else
            {
                m_Schedule = schedule;
                SetEditMode();
            }
        }

        /// <summary>
        /// Both public constructors chain here with this(), so the controls exist before any field
        /// is set.
        /// </summary>
        private ScheduleEditForm()
        {
            InitializeComponent();
        }

        private void ScheduleEditForm_Load(object sender, EventArgs e)
        {
            // The private constructor leaves the DAO null, so SetupForm must not run in the
            // designer, where it would dereference it.
            if (!DesignMode)
            {
                SetupForm();
            }
        }

        private void SetupForm()
        {
            // The backup connection may be left empty.
            cmbPrimary.Items.Clear();
            cmbBackup.Items.Clear();
            cmbBackup.Items.Add(string.Empty);
            foreach (BaseSettings bsConnection in m_ifCommsDAO.ConnectionsList)
            {
                cmbPrimary.Items.Add(bsConnection.ConnectionName);
                cmbBackup.Items.Add(bsConnection.ConnectionName);
            }

            tbName.Text = m_Schedule.Name;
            cbEnabled.Checked = m_Schedule.Enabled;
            // A stored name missing from the list leaves nothing selected; ValidateForm then flags
            // Primary until the user picks one.
            cmbPrimary.SelectedItem = m_Schedule.Primary;
            cmbBackup.SelectedItem = m_Schedule.Backup;
            nudIntervalSpan.SetValue(m_Schedule.IntervalSpan);
            cbHourly.Checked = m_Schedule.Hourly;
            tbDailyTimes.Text = m_Schedule.DailyTimes;
            nudRetries.SetValue(m_Schedule.Retries);
            UpdateCaption();
        }

        private bool ValidateForm()
        {
            bool bValid = true;
            // Earlier marks are cleared first, so a field fixed since the last Save click no
            // longer shows an error.
            epErrors.SetError(tbName, string.Empty);
            epErrors.SetError(cmbPrimary, string.Empty);
            epErrors.SetError(tbDailyTimes, string.Empty);

            // Names are compared after trimming. In edit mode the schedule's own name, ignoring
            // case, skips the duplicate lookup, so "Daily" may become "daily".
            if (tbName.Text.Trim() == string.Empty)
            {
                epErrors.SetError(tbName, Properties.Resources.NameBlankError);
                bValid = false;
            }
            else if (!(EditMode && HelperUtils.EqualsIgnoreCase(tbName.Text.Trim(), m_Schedule.Name)) &&
                m_ifCommsDAO.SchedulesList.FindByName(tbName.Text.Trim()) != null)
            {
                epErrors.SetError(tbName, Properties.Resources.ScheduleNameInUse);
                bValid = false;
            }

            if (cmbPrimary.SelectedItem == null)
            {
                epErrors.SetError(cmbPrimary, Properties.Resources.SelectConnection);
                bValid = false;
            }

            // Each daily time is read by the scheduler as H:mm.
            foreach (string strTime in tbDailyTimes.Text.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
            {
                try
                {
                    // Empty entries are dropped, so a blank box or "08:00,,17:30" passes; only the
                    // first bad entry is reported before the loop stops.
                    HelperUtils.StringToDateTime_HHmm(strTime);
                }
                catch (FormatException)
                {
                    epErrors.SetError(tbDailyTimes, Properties.Resources.DailyTimesError);
                    bValid = false;
                    break;
                }
            }

            return bValid;
        }

        private void btnSave_Click(object sender, EventArgs e)
        {
            if (ValidateForm())
            {
                m_Schedule.Name = tbName.Text.Trim();
                m_Schedule.Enabled = cbEnabled.Checked;
                // ValidateForm has already ensured a primary connection is selected, so this
                // cannot be null.
                m_Schedule.Primary = cmbPrimary.SelectedItem.ToString();
                // With no backup selected, Convert.ToString turns the null into an empty string.
                m_Schedule.Backup = Convert.ToString(cmbBackup.SelectedItem);
                m_Schedule.IntervalSpan = (int)nudIntervalSpan.Value;
                m_Schedule.Hourly = cbHourly.Checked;
                // Spaces are removed before storing, so "08:00, 17:30" is saved as "08:00,17:30".
                m_Schedule.DailyTimes = tbDailyTimes.Text.Replace(" ", string.Empty);
                m_Schedule.Retries = (int)nudRetries.Value;

                // The fields above are assigned before this call, so if it returns false the
                // dialog stays open and the schedule already holds the edited values.
                if (m_ifCommsDAO.SaveSchedule(m_Schedule))
                {
                    DialogResult = DialogResult.OK;
                    Close();
                }
            }
        }

        private void tbName_TextChanged(object sender, EventArgs e)
        {
            UpdateCaption();
        }

        private void UpdateCaption()
        {
            // Called on every keystroke in the name box, so the title follows the name as it is
            // typed.
            this.Text = string.Format("{0} {1}: {2}", ModeType, Caption, tbName.Text);
        }
    }
}

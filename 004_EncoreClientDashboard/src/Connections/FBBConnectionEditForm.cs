/*
 * Edits the settings of a FleetBroadband connection. It adds terminal address, port, context ID,
 * credentials, APN and activation flags to the fields of BaseIPConnectionForm. SetupForm sizes the
 * APN drop-down and SetupFields fills the controls from the FBBSettings held in m_bsConnection.
 * ValidateForm checks the address and port. SaveSettings writes the controls back into that same
 * object before calling the base class. Each override calls its base, so the FleetBroadband fields
 * are handled alongside the shared ones.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Net;
using System.Windows.Forms;
using EncoreClientLibrary;
using EncoreClientLibrary.Interfaces;
using EncoreClientLibrary.Settings;
using EncoreUtils;

namespace EncoreClientDashboard.Connections
{
	public partial class FBBConnectionEditForm : BaseIPConnectionForm
    {
		public FBBConnectionEditForm(ICommsDAO ifCommsDAO, IMailbagDAO ifMailbagDAO, IMailSettingsDAO ifMailSettingsDAO, ITariff ifTariff,
			BaseSettings bsTerminal) : base(ifCommsDAO, ifMailbagDAO, ifMailSettingsDAO, ifTariff)
		{
			InitializeComponent();
			this.m_bsConnection = new FBBSettings(bsTerminal);
		}

		public FBBConnectionEditForm(ICommsDAO ifCommsDAO, IMailbagDAO ifMailbagDAO, IMailSettingsDAO ifMailSettingsDAO, ITariff ifTariff,
			BaseSettings bsConnection, bool bCopy) : base(ifCommsDAO, ifMailbagDAO, ifMailSettingsDAO, ifTariff)
		{
			InitializeComponent();
			this.m_bCopy = bCopy;
			// When copying, the settings passed in are used as they are, and edit mode is not set.
			if (bCopy)
			{
				this.m_bsConnection = bsConnection;
				return;
			}
			// For an edit, SetEditMode runs and the settings are then wrapped in a new FBBSettings
			// built from the passed object.
			this.SetEditMode();
			this.m_bsConnection = new FBBSettings(bsConnection);
		}

		protected FBBConnectionEditForm() // for designer
		{
			InitializeComponent();
		}

		protected override TerminalCategoryEnum GetTerminalCategory()
		{
            return TerminalCategoryEnum.FleetBroadband;
		}

		/// <summary>
		/// Setup layout of this specialised form.
		/// </summary>
		protected override void SetupForm()
		{
            // Widen drop down list, to enable APN names to be read in full.
            int iMaxWidth = 0;
            // The drop-down is widened to fit the widest APN name measured in the combo's font. It
            // is never narrowed, so names shorter than the current width leave it unchanged.
            foreach (string sTemp in m_ifMailSettingsDAO.GetAPNList())
            {
                Size szProposedSize = TextRenderer.MeasureText(sTemp, cmbAPNList.Font);

                if (szProposedSize.Width > iMaxWidth)
                    iMaxWidth = szProposedSize.Width;
            }

            if (iMaxWidth > cmbAPNList.DropDownWidth)
                cmbAPNList.DropDownWidth = iMaxWidth;

		    base.SetupForm();
        }


        protected override void SetupFields()
        {
            base.SetupFields();

            // The cast throws if m_bsConnection is not an FBBSettings.
            FBBSettings fbbSettings = (FBBSettings)m_bsConnection;

            this.DisplayApnList(fbbSettings);

            this.tbFBBIPAddress.Text = fbbSettings.TerminalAddress;
            this.tbFBBIPPort.Text = fbbSettings.TerminalPort.ToString();
            // NumericUpDown rejects values outside its 1 to 11 range, so a stored ContextID
            // outside that range throws here.
            this.nudContextID.Value = (decimal)fbbSettings.ContextID;
            this.tbUsername.Text = fbbSettings.Username;
            this.tbPassword.Text = fbbSettings.Password;
            try
            {
                cmbAPNList.SelectedItem = fbbSettings.APNName;
            }
            catch
            {
                // Value didn't exist in combo's list.
            }
            // If the stored APN name is not one of the listed items, SelectedItem stays null. The
            // name is then put in the editable text, so it is still shown and SaveSettings reads
            // it back from Text.
            if (cmbAPNList.SelectedItem == null)
                cmbAPNList.Text = fbbSettings.APNName;
            // Setting Checked raises cbAlwaysActivate_CheckedChanged when the value changes, which
            // updates whether the deactivate box is enabled.
            this.cbAlwaysActivate.Checked = fbbSettings.AlwaysActivate;
            this.cbAlwaysDeactivate.Checked = fbbSettings.AlwaysDeactivate;
        }

        /// <summary>
        /// Validates fields on this form. No beep if validation fails
        /// </summary>
        /// <returns>Indicates if all fields validate</returns>
        override protected bool ValidateForm()
        {
            bool bReturnValue = true;

            // Attempt to parse address/port fields.
            if (!HelperUtils.ValidatePort(this.tbFBBIPPort.Text))
            {
                // Each failed check sets its own error, so a bad port and a bad address are both
                // flagged in one pass.
                this.epErrors.SetError(this.tbFBBIPPort, HelperStrings.PortInvalid);
                bReturnValue = false;
            }

            try
            {
                IPAddress.Parse(this.tbFBBIPAddress.Text);
            }
            catch
            {
                this.epErrors.SetError(this.tbFBBIPAddress, HelperStrings.IPInvalid);
                bReturnValue = false;
            }

            // The non-short-circuit & makes base.ValidateForm run even when a field here has
            // already failed, so its errors are marked too.
            return bReturnValue & base.ValidateForm();
        }

        /// <summary>
        /// Saves the fields of this form into the connection settings.
        /// </summary>
        override protected void SaveSettings()
        {
            FBBSettings fbbSettings = (FBBSettings)m_bsConnection;

            fbbSettings.TerminalAddress = this.tbFBBIPAddress.Text;
            // int.Parse throws on text that is not an integer. ValidatePort in ValidateForm is
            // this class's check on this field.
            fbbSettings.TerminalPort = int.Parse(this.tbFBBIPPort.Text);
            fbbSettings.ContextID = (int)this.nudContextID.Value;
            fbbSettings.Username = this.tbUsername.Text;
            fbbSettings.Password = this.tbPassword.Text;
            // Text is saved rather than SelectedItem, so a name typed in or kept from SetupFields
            // is stored even when it is not in the list.
            fbbSettings.APNName = this.cmbAPNList.Text;
            fbbSettings.AlwaysActivate = this.cbAlwaysActivate.Checked;
            fbbSettings.AlwaysDeactivate = this.cbAlwaysDeactivate.Checked;

            base.SaveSettings();

        }

        override protected BaseSettings GetSettings(BaseSettings selectedTerminal)
        {
            return new FBBSettings(selectedTerminal);
        }


        /// <summary>
        /// Build the APN list for this connection type
        /// </summary>
        private void DisplayApnList(FBBSettings fbbSettings)
        {
            this.cmbAPNList.Items.Clear();
            List<string> apnList = m_ifMailSettingsDAO.GetAPNList();

            foreach (string ocAPN in apnList)
            {
                // The comparison ignores case. For example, "default to sim" is added only when
                // AllowDefaultToSimAPNName is true, while every other name is always added.
                if (ocAPN.ToLower() == "Default To SIM".ToLower())
                {
                    if (fbbSettings.AllowDefaultToSimAPNName)
                    {
                        this.cmbAPNList.Items.Add(ocAPN);
                    }
                }
                else
                {
                    this.cmbAPNList.Items.Add(ocAPN);
                }
            }
        }

		private void cbAlwaysActivate_CheckedChanged(object sender, EventArgs e)
		{
			// The deactivate option is enabled only while always-activate is checked.
			this.cbAlwaysDeactivate.Enabled = this.cbAlwaysActivate.Checked;
		}
	}
}

/*
 * Binds a BaseIPSettings connection to the IP-specific controls. SetupFields copies stored values
 * into the controls, ValidateForm checks the remote address, port and gateway, and SaveSettings
 * writes the controls back before the base class saves. Both check boxes in the designer are wired
 * to Handle_CheckChange, so the enabled state of the address fields follows them. The Advanced tab
 * is shown only when Shift is held as the form is set up.
 */
using EncoreClientLibrary.Settings;
using EncoreClientLibrary.Types;
using EncoreControls;
using EncoreUtils;
using System;
using System.Windows.Forms;

namespace EncoreClientDashboard.Connections
{
    public partial class BaseIPConnectionForm : BaseConnectionForm
    {
        #region constructors

        /// <summary>
        /// The constructors are protected, so this form is only created through a derived type.
        /// </summary>
        protected BaseIPConnectionForm(
            EncoreClientLibrary.Interfaces.ICommsDAO ifCommsDAO,
            EncoreClientLibrary.Interfaces.IMailbagDAO ifMailbagDAO,
            EncoreClientLibrary.Interfaces.IMailSettingsDAO ifMailSettingsDAO,
                EncoreClientLibrary.Interfaces.ITariff ifTariff) :
            base(ifCommsDAO, ifMailbagDAO, ifMailSettingsDAO, ifTariff)
        {
            InitializeComponent();
       }

        protected BaseIPConnectionForm() : base()
        {
            InitializeComponent();
        }
        #endregion

        #region event handlers

        /// <summary>
        /// Shared CheckedChanged handler for the override-address and gateway check boxes. It also
        /// runs when SetupFields sets Checked from stored settings.
        /// </summary>
        private void Handle_CheckChange(object sender, EventArgs e)
        {
            EnableControls();
        }

        #endregion

        #region protected methods

        /// <summary>
        /// Throws at this level; no terminal category is defined for the generic IP form.
        /// </summary>
        protected override EncoreClientLibrary.Settings.TerminalCategoryEnum GetTerminalCategory()
        {
            throw new NotSupportedException();
        }

        protected override void SetupForm()
        {
            base.SetupForm();
            // Suggestions for the remote address come only from the first region's IP addresses;
            // free text can still be typed because the combo is not a drop-down list.
            Regions regions = ((EncoreClientLibrary.Interfaces.IMailSettingsWCF)m_ifMailSettingsDAO).GetRegions();
            cmbRemoteAddress.Items.AddRange(regions.RegionList[0].IPAddresses.ToArray());
            // The Shift state is read at this moment, so it must be held while the form opens to
            // keep the Advanced tab.
            if (Control.ModifierKeys.HasFlag(Keys.Shift) == false)
            {
                tcSettings.TabPages.Remove(advancedTabPage);
            }
            else
            {
                    // Removing and re-adding moves tpCustom to the last position, after the
                    // Advanced tab.
                    tcSettings.TabPages.Remove(tpCustom);
                    tcSettings.TabPages.Add(tpCustom);
            }
            EnableControls();
        }

        protected override void SetupFields()
        {
            using (TraceLogger.LogEntryExit(4, "BaseIPConnectionForm::SetupFields"))
            {
                base.SetupFields();

                var bs = (BaseIPSettings)m_bsConnection;
                overrideRemoteAddressCheckBox.Checked = bs.OverrideHostAddress;
                cmbRemoteAddress.Text = bs.HostAddress;
                tbRemotePort.Text = bs.HostPort.ToString();
                cbGatewayAddress.Checked = bs.UseGateway;
                tbGatewayAddress.Text = bs.GatewayAddress;
                encryptSession.Checked = bs.EncryptSession;
                streamTimeoutUpDown.SetValue(bs.StreamTimeout);
                routeRemovalCheckBox.Checked = bs.RouteRemoval;
                try
                {
                    // Items are strings, so the stored int is matched as text; for example, 1024
                    // selects "1024".
                    blockSizeComboBox.SelectedItem = bs.BlockSize.ToString();
                }
                catch
                {
                    // If assigning the stored size throws, the default block size is selected
                    // instead.
                    blockSizeComboBox.SelectedItem = bs.BLOCKSIZE_DEFAULT.ToString();
                }
            }
        }


        protected override bool ValidateForm()
        {
            using (TraceLogger.LogEntryExit(4, "BaseIPConnectionForm::ValidateForm"))
            {
                var validationPassed = true;
                // Clears errors left from an earlier attempt before checking again.
                epErrors.SetError(cmbRemoteAddress, string.Empty);
                epErrors.SetError(tbRemotePort, string.Empty);
                epErrors.SetError(tbGatewayAddress, string.Empty);

                if (cmbRemoteAddress.Text.Length == 0)
                {
                    validationPassed = false;
                    epErrors.SetError(cmbRemoteAddress, Properties.Resources.AddressBlankError);
                }
                if (!HelperUtils.ValidatePort(tbRemotePort.Text))
                {
                    epErrors.SetError(tbRemotePort, HelperStrings.PortInvalid);
                    validationPassed = false;
                }

                // The gateway address is required only while its check box is ticked.
                if (cbGatewayAddress.Checked && tbGatewayAddress.TextLength == 0)
                {
                    validationPassed = false;
                    epErrors.SetError(tbGatewayAddress, Properties.Resources.AddressBlankError);
                }

                // The non-short-circuit & always runs base.ValidateForm, so its errors are shown
                // even when a check here has already failed.
                return validationPassed & base.ValidateForm();
            }
        }

        protected override void SaveSettings()
        {
            using (TraceLogger.LogEntryExit(4, "BaseIPConnectionForm::SaveSettings"))
            {
                var bs = (BaseIPSettings)m_bsConnection;
                bs.OverrideHostAddress = overrideRemoteAddressCheckBox.Checked;
                bs.HostAddress = cmbRemoteAddress.Text;
                // Int32.Parse throws on non-numeric text, so this expects port text that passed
                // ValidateForm.
                bs.HostPort = Int32.Parse(tbRemotePort.Text);
                bs.UseGateway = cbGatewayAddress.Checked;
                // The gateway address is stored even when UseGateway is false.
                bs.GatewayAddress = tbGatewayAddress.Text;
                bs.EncryptSession = encryptSession.Checked;
                // The spinner is limited to 30–120 seconds, so the cast to int holds a whole
                // number in that range.
                bs.StreamTimeout = (int)streamTimeoutUpDown.Value;
                bs.RouteRemoval = routeRemovalCheckBox.Checked;
                var strBlockSize = blockSizeComboBox.SelectedItem?.ToString();
                int intBlockSize;
                // A missing selection or non-numeric item falls back to the default block size.
                if (strBlockSize != null && Int32.TryParse(strBlockSize, out intBlockSize))
                {
                    bs.BlockSize = intBlockSize;
                }
                else
                {
                    bs.BlockSize = bs.BLOCKSIZE_DEFAULT;
                }
                base.SaveSettings();
            }
        }

        /// <summary>
        /// Throws at this level; this form does not resolve settings from a selected terminal.
        /// </summary>
        protected override BaseSettings GetSettings(BaseSettings selectedTerminal)
        {
            throw new NotSupportedException();
        }
        #endregion

        #region private methods

        private void EnableControls()
        {
            // The address combo is editable only while the override box is unchecked.
            cmbRemoteAddress.Enabled = !overrideRemoteAddressCheckBox.Checked;
            tbGatewayAddress.Enabled = cbGatewayAddress.Checked;
        }
        #endregion

    }

}

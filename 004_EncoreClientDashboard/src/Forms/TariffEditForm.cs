/*
 * A dialog that creates or edits one tariff. The public constructors decide which Tariff object
 * the form works on: a new one, a copy of an existing one, or the caller's own instance in edit
 * mode. On load, the rate-unit list is filled and the controls take their values from that Tariff.
 * Picking a rate unit rebuilds both unit lists and switches the modem or IP fields on. Save checks
 * the description, writes the control values back into the Tariff and passes it to the ITariff
 * given at construction.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using EncoreClientLibrary.Types;
using EncoreClientLibrary.Interfaces;

namespace EncoreClientDashboard.Forms
{
    public partial class TariffEditForm : EncoreControls.EncoreEditForm
    {
        private ITariff m_ifTariff = null;
        private Tariff m_Tariff;

        public TariffEditForm(ITariff ifTariff) : this()
        {
            m_ifTariff = ifTariff;
            m_Tariff = new Tariff();
        }

        public TariffEditForm(ITariff ifTariff, Tariff tTariff, bool bCopy) : this()
        {
            m_ifTariff = ifTariff;

            // With a copy, saving never touches tTariff. Without one, the caller's object is
            // changed in place when Save succeeds.
            if (bCopy)
            {
                m_Tariff = new Tariff(tTariff);
            }
            else
            {
                m_Tariff = tTariff;
                SetEditMode();
            }
        }

        /// <summary>
        /// Every public constructor chains here, so the controls exist before the fields are
        /// assigned.
        /// </summary>
        private TariffEditForm()
        {
            InitializeComponent();
        }

        private void TariffEditForm_Load(object sender, EventArgs e)
        {
            // Skipped in the designer, where m_Tariff is still null because only the public
            // constructors set it.
            if (!DesignMode)
            {
                // setup form
                foreach(AirtimeUnit rate in Enum.GetValues(typeof(AirtimeUnit)))
                {
                    cmbRate.Items.Add(rate);
                }
                SetupForm();
            }
        }


        private void SetupForm()
        {
            tbDescription.Text = m_Tariff.Description;
            nudAirtimeRate.Value = m_Tariff.AirtimeRateValue;
            // Order matters here. Setting the rate fires cmbRate_SelectedIndexChanged, which
            // rebuilds the increment and minimum-charge lists. Only after that can the next lines
            // select the stored units.
            cmbRate.SelectedItem = m_Tariff.AirtimeRateUnit;
            nudBillingIncrement.Value = m_Tariff.AirtimeIncrementValue;
            cmbIncrementType.SelectedItem = m_Tariff.AirtimeIncrementUnit;
            nudMinimumCharge.Value = m_Tariff.MinimumChargeValue;
            cmbMinimumChargeUnit.SelectedItem = m_Tariff.MinimumChargeUnit;
            nudModemSynchronisation.Value = m_Tariff.ModemSynchronisation;
            nudOverhead.Value = m_Tariff.IPOverhead;
            nudModemRate.Value = m_Tariff.ModemRate;
        }

        private void AddAirtimeIncrement(AirtimeIncrement eAirtime)
        {
            cmbIncrementType.Items.Add(eAirtime);
            cmbMinimumChargeUnit.Items.Add(eAirtime);
        }

        private void cmbRate_SelectedIndexChanged(object sender, EventArgs e)
        {
            AirtimeUnit eUnit = (AirtimeUnit) cmbRate.SelectedItem;

            // Both lists are emptied first, so switching units never leaves entries from the
            // previous unit. For example, going from MegaByte to Second leaves only Seconds.
            cmbIncrementType.Items.Clear();
            cmbMinimumChargeUnit.Items.Clear();

            switch (eUnit)
            {
                case AirtimeUnit.Minute:
                    AddAirtimeIncrement(AirtimeIncrement.Seconds);
                    AddAirtimeIncrement(AirtimeIncrement.Minutes);
                    break;
                case AirtimeUnit.Second:
                    AddAirtimeIncrement(AirtimeIncrement.Seconds);
                    break;
                case AirtimeUnit.KiloByte:
                    AddAirtimeIncrement(AirtimeIncrement.Bytes);
                    AddAirtimeIncrement(AirtimeIncrement.KiloBytes);
                    break;
                case AirtimeUnit.MegaByte:
                    AddAirtimeIncrement(AirtimeIncrement.KiloBytes);
                    AddAirtimeIncrement(AirtimeIncrement.MegaBytes);
                    break;
                case AirtimeUnit.MegaBit:
                    AddAirtimeIncrement(AirtimeIncrement.Bits);
                    AddAirtimeIncrement(AirtimeIncrement.MegaBits);
                    break;
            }

            // Picks a default unit in each list. During SetupForm these are then replaced by the
            // stored units.
            cmbIncrementType.SelectedIndex = 0;
            cmbMinimumChargeUnit.SelectedIndex = 0;
            EnableControls();
        }

        private void EnableControls()
        {
            // A unit that matches no case leaves all three fields disabled.
            bool bModem = false;
            bool bIP = false;
            AirtimeUnit eUnit = (AirtimeUnit) cmbRate.SelectedItem;

            switch(eUnit)
            {
                case AirtimeUnit.Minute:
                case AirtimeUnit.Second:
                    bModem = true;
                    break;
                case AirtimeUnit.KiloByte:
                case AirtimeUnit.MegaByte:
                case AirtimeUnit.MegaBit:
                    bIP = true;
                    break;
                default:
                    break;
            }

            nudModemSynchronisation.Enabled = bModem;
            nudModemRate.Enabled = bModem;
            nudOverhead.Enabled = bIP;
        }

        private void btnSave_Click(object sender, EventArgs e)
        {

            // With no ITariff, the dialog closes with OK from btnSave and nothing is written.
            if (m_ifTariff != null)
            {
                if (ValidateTariff())
                {
                    m_Tariff.Description = tbDescription.Text;
                    m_Tariff.AirtimeRateValue = nudAirtimeRate.Value;
                    m_Tariff.AirtimeRateUnit = (AirtimeUnit)cmbRate.SelectedItem;
                    // Math.Round on a decimal rounds halves to even, so 2.5 becomes 2 and 3.5
                    // becomes 4.
                    m_Tariff.AirtimeIncrementValue = Math.Round(nudBillingIncrement.Value);
                    m_Tariff.AirtimeIncrementUnit = (AirtimeIncrement)cmbIncrementType.SelectedItem;
                    m_Tariff.MinimumChargeValue = Math.Round(nudMinimumCharge.Value);
                    m_Tariff.MinimumChargeUnit = (AirtimeIncrement)cmbMinimumChargeUnit.SelectedItem;
                    // The int casts drop any fraction toward zero.
                    m_Tariff.ModemSynchronisation = (int)nudModemSynchronisation.Value;
                    m_Tariff.IPOverhead = (int)nudOverhead.Value;
                    m_Tariff.ModemRate = nudModemRate.Value;

                    m_ifTariff.SaveTariff(m_Tariff);
                }
                else
                {
                    // btnSave carries DialogResult.OK. Resetting it to None keeps the dialog open
                    // so the user can correct the error.
                    DialogResult = DialogResult.None;
                }
            }
        }

        private bool ValidateTariff()
        {
            bool bOK = true;

            // The old error is cleared first, so a corrected description loses its error icon.
            epErrors.SetError(tbDescription, String.Empty);

            // Anything shorter than three characters is rejected. For example, "ab" fails and
            // "abc" passes.
            if(tbDescription.TextLength < 3)
            {
                bOK = false;
                epErrors.SetError(tbDescription, Properties.Resources.TariffDescriptionError);
            }

            return bOK;
        }

        private void tbDescription_TextChanged(object sender, EventArgs e)
        {
            // The title is rebuilt on every keystroke, including the change made when SetupForm
            // loads the description.
            this.Text = String.Format("{0} {1}: {2}", ModeType, Caption, tbDescription.Text);
        }
    }
}

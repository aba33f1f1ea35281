/*
 * Edits the settings of a plain Internet connection held as IPSettings, using only the fields of
 * BaseIPConnectionForm. Its constructors follow the same new, copy and edit pattern as the
 * FleetBroadband form. Each override simply defers to the base class.
 */
using System.Windows.Forms;
using EncoreClientLibrary.Interfaces;
using EncoreClientLibrary.Settings;

namespace EncoreClientDashboard.Connections
{
	public partial class IPConnectionEditForm : BaseIPConnectionForm
    {
		public IPConnectionEditForm(ICommsDAO ifCommsDAO, IMailbagDAO ifMailbagDAO, IMailSettingsDAO ifMailSettingsDAO, ITariff ifTariff,
			BaseSettings bsTerminal) : base(ifCommsDAO, ifMailbagDAO, ifMailSettingsDAO, ifTariff)
		{
			InitializeComponent();
			this.m_bsConnection = new IPSettings(bsTerminal);
		}

		public IPConnectionEditForm(ICommsDAO ifCommsDAO, IMailbagDAO ifMailbagDAO, IMailSettingsDAO ifMailSettingsDAO, ITariff ifTariff,
			BaseSettings bsConnection, bool bCopy) : base(ifCommsDAO, ifMailbagDAO, ifMailSettingsDAO, ifTariff)
		{
			InitializeComponent();
			this.m_bCopy = bCopy;
			// A copy keeps the passed settings object, while an edit sets edit mode and wraps the
			// object in a new IPSettings.
			if (bCopy)
			{
				this.m_bsConnection = bsConnection;
				return;
			}
			this.SetEditMode();
			this.m_bsConnection = new IPSettings(bsConnection);
		}

		protected IPConnectionEditForm() // for designer
		{
			InitializeComponent();
		}

		protected override TerminalCategoryEnum GetTerminalCategory()
		{
            return TerminalCategoryEnum.Internet;
		}


        /// <summary>
        /// Setup layout of this specialised form.
        /// </summary>
        protected override void SetupForm()
        {
            base.SetupForm();
        }


        protected override void SetupFields()
        {
            base.SetupFields();
        }

        /// <summary>
        /// Validates fields on this form. No beep if validation fails
        /// </summary>
        /// <returns>Indicates if all fields validate</returns>
        override protected bool ValidateForm()
        {
            bool bReturnValue = true;

            // bReturnValue is always true here, so the result is whatever base.ValidateForm
            // returns.
            return bReturnValue & base.ValidateForm();
        }

        /// <summary>
        /// Saves the fields of this form into the connection settings.
        /// </summary>
        override protected void SaveSettings()
        {
            base.SaveSettings();
        }

        /// <summary>
        /// Builds new IPSettings for the given terminal.
        /// </summary>
        override protected BaseSettings GetSettings(BaseSettings selectedTerminal)
        {
            return new IPSettings(selectedTerminal);
        }
    }
}

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;

using EncoreClientLibrary.Settings;
using EncoreClientLibrary.Interfaces;

namespace EncoreClientDashboard.Connections
{
	public partial class SerialConnectionEditForm : BaseConnectionForm
	{
		protected TerminalCategoryEnum m_eSerialCategory = TerminalCategoryEnum.SerialGeneric;
		protected DialFrameHelperList m_dfhDialFrames = new DialFrameHelperList();

		public SerialConnectionEditForm(ICommsDAO ifCommsDAO, 
			IMailbagDAO ifMailbagDAO, 
			IMailSettingsDAO ifMailSettingsDAO,
			ITariff ifTariff,
			TerminalCategoryEnum eSerialCategory, 
			BaseSettings bsSelected) 
			: base(ifCommsDAO, ifMailbagDAO, ifMailSettingsDAO, ifTariff)
		{
			InitializeComponent();
			m_eSerialCategory = eSerialCategory;
			m_bsConnection = new SerialSettings(bsSelected);
		}

		public SerialConnectionEditForm(ICommsDAO ifCommsDAO, 
			IMailbagDAO ifMailbagDAO, 
			IMailSettingsDAO ifMailSettingsDAO,
			ITariff ifTariff,
			BaseSettings bsConnection, 
			bool bCopy)
			: base(ifCommsDAO, ifMailbagDAO, ifMailSettingsDAO, ifTariff)
		{
			InitializeComponent();
			m_bCopy = bCopy;
			m_eSerialCategory = bsConnection.Category;
			if (bCopy) 
			{
				// A copy keeps the passed settings object itself, while an edit wraps it in a new
				// SerialSettings so changes stay off the original until saved.
				m_bsConnection = bsConnection;
			}
			else 
			{
				SetEditMode();
				m_bsConnection = new SerialSettings(bsConnection);
			}
		}

		protected SerialConnectionEditForm(ICommsDAO ifCommsDAO, 
			IMailbagDAO ifMailbagDAO, 
			IMailSettingsDAO ifMailSettingsDAO,
			ITariff ifTariff)
			: base(ifCommsDAO, ifMailbagDAO, ifMailSettingsDAO, ifTariff)
		{
			InitializeComponent();
		}

		protected SerialConnectionEditForm()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Shared by the number, prefix and frame controls so any of them refreshes the preview.
		/// </summary>
		private void UpdatePreview_Handler(object sender, EventArgs e)
		{
			UpdatePreviewNumber();
		}
		/// <summary>
		/// Get the number that appears in the preview
		/// </summary>
		/// <returns>Preview number</returns>
		protected virtual string GetPreviewNumber()
		{
			string sPreview = cmbDialNumber.Text;
			DialFrameHelper df = GetSelectedDialFrame();
			if (df != null)
			{
				// The frame's "{N}" placeholder is replaced by the typed number, e.g. frame
				// "9,{N}" with number "1234" gives "9,1234"; with no frame selected the number is
				// used as is.
				sPreview = df.DialFrame.Replace("{N}", sPreview);
			}
			return sPreview;
		}

		protected override TerminalCategoryEnum GetTerminalCategory()
		{
			return m_eSerialCategory;
		}

		protected override void SetupForm()
		{
			// Get hold of serial settings
			SerialSettings settings = (SerialSettings)m_bsConnection;
			if (m_bsConnection.Category == TerminalCategoryEnum.XGate)
			{
				gbSettings.Enabled = false;
			}
			else
			{
				gbSettings.Enabled = true;
				cmbCOMPort.Items.Clear();
				// Lists COM1 to COM99; 100 is excluded.
				for (int x = 1; x < 100; x++)
				{
					string sItem = String.Format("COM{0}", x);
					cmbCOMPort.Items.Add(sItem);
				}
			}
			cmbDialNumber.Items.AddRange(m_ifMailSettingsDAO.GetNumbers().ToArray<object>());
			cmbPrefix.Items.AddRange(m_ifMailSettingsDAO.GetPrefixes().ToArray<object>());
			List<string> sDialFrames = settings.DialFrames;
			cmbDialFrame.Items.Clear();
			m_dfhDialFrames.AddDialFrames(sDialFrames);
			cmbDialFrame.Items.AddRange(m_dfhDialFrames.ToArray());
			// This call must be here because it handled the SelectedTerminal in the base classes - which may set some of the fields below to their default
			base.SetupForm();
		}

		protected override void SetupFields()
		{
			base.SetupFields();
			SerialSettings settings = (SerialSettings)m_bsConnection;
			// A new or copied connection starts from the default number, and only an edit shows
			// the stored one.
			if (EditMode)
			{
				cmbDialNumber.Text = settings.Number;
			}
			else
			{
				cmbDialNumber.Text = settings.DefaultNumber;
			}
			cmbPrefix.Text = settings.Prefix;
			cmbCOMPort.SelectedItem = settings.COMPort;
			cmbBaudRate.SelectedItem = settings.BaudRate;
			// Stays unselected when no frame matches the saved description; SaveSettings then
			// keeps the stored frame.
			cmbDialFrame.SelectedItem = m_dfhDialFrames.FindByDescription(settings.SelectedDialFrame);
			cbIgnoreSignalCheck.Checked = settings.IgnoreSignalCheck;
		}

		protected override bool ValidateForm()
		{
			bool bValid = true;
			// The non-short-circuit & always runs the base validation as well.
			return bValid & base.ValidateForm();
		}

		protected override void SaveSettings()
		{
			SerialSettings settings = (SerialSettings)m_bsConnection;
			settings.Number = cmbDialNumber.Text;
			settings.Prefix = cmbPrefix.Text;
			if (m_bsConnection.Category != TerminalCategoryEnum.XGate)
			{
				// SelectedItem is null when nothing was picked, and ToString would then throw; the
				// COM list is only filled for non-XGate connections, which this check matches.
				if (cmbCOMPort.SelectedItem != null)
				{
					settings.COMPort = cmbCOMPort.SelectedItem.ToString();
				}
				if (cmbBaudRate.SelectedItem != null)
				{
					settings.BaudRate = cmbBaudRate.SelectedItem.ToString();
				}
			}
			if (cmbDialFrame.SelectedItem != null)
			{
				settings.SelectedDialFrame = cmbDialFrame.SelectedItem.ToString();
			}
			settings.IgnoreSignalCheck = cbIgnoreSignalCheck.Checked;
			base.SaveSettings();
		}

		protected override BaseSettings GetSettings(BaseSettings selectedTerminal)
		{
			return new SerialSettings(selectedTerminal);
		}

		/// <summary>
		/// Update the preview number which appears in the preview field.
		/// This should be called when the focus has changed in specific controls that are applicable to this terminal only,
		/// for example a dial frame initiator.
		/// </summary>
		protected void UpdatePreviewNumber()
		{
			string sPreview = GetPreviewNumber();
			// The prefix goes in front of the framed number, e.g. prefix "0" and "9,1234" give
			// "09,1234".
			tbPreview.Text = cmbPrefix.Text + sPreview;
		}

		protected DialFrameHelper GetSelectedDialFrame()
		{
			return cmbDialFrame.SelectedItem as DialFrameHelper;
		}

	}
}

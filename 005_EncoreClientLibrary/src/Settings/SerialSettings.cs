/*
 * Reads and writes serial modem settings through the BaseSettings getters and setters, each keyed
 * by a string constant and mostly paired with a fallback default. DialNumber builds the string to
 * dial from Number, LESCode and the selected entry in DialFrames. DialFrameHelperList and
 * DialFrameHelper turn those entries into searchable description/frame pairs. The SP-prefixed
 * properties convert the stored text and enum values into System.IO.Ports types, and any
 * unrecognised value falls back to a fixed choice.
 */
using EncoreClientLibrary.Classes;
using System;
using System.Collections.Generic;
using System.IO.Ports;
using System.Linq;

namespace EncoreClientLibrary.Settings
{
	/// <summary>
	/// Handles settings relating to IsatPhone/Fleet Hotline/M2M
	/// </summary>
	public class SerialSettings : BaseSettings
	{
		/// <summary>
		/// The Number getter always falls back to NUMBER_DEFAULT; only DefaultNumber chooses
		/// ISDN_DEFAULT instead.
		/// </summary>
		private const String NUMBER = "Number";
		public const String NUMBER_DEFAULT = "441618645671";
		public const String ISDN_DEFAULT = "441618645672";

		private const String PREFIX = "Prefix";

		private const String BAUD_RATE = "BaudRate";
		private const String BAUD_RATE_DEFAULT = "9600";

		private const String COM_PORT = "COMPort";
		private const String COM_PORT_DEFAULT = "COM1";

		private const String DATA_BITS = "DataBits";
		private const String DATA_BITS_DEFAULT = "8";

		private const String STOP_BITS = "StopBits";
		private const String STOP_BITS_DEFAULT = "1";

		private const String PARITY = "Parity";
		private const ParityEnum PARITY_DEFAULT = ParityEnum.None;

		private const String FLOW_CONTROL = "FlowControl";
		private const FlowControlEnum FLOW_CONTROL_DEFAULT = FlowControlEnum.RTSCTS;

		private const String COMMAND_TERMINATOR = "CommandTerminator";
		private const CommandTerminatorEnum COMMAND_TERMINATOR_DEFAULT = CommandTerminatorEnum.CRLF;

		private const String DIAL_COMMAND = "DialCommand";
		private const String DIAL_COMMAND_DEFAULT = "ATDT";

		private const String HANGUP_COMMAND = "HangupCommand";
		private const String HANGUP_COMMAND_DEFAULT = "ATH0";

		private const String MODEM_COMMANDS = "ModemCommands";

		private const String MODEM_ACKNOWLEDGEMENTS = "ModemAcknowledgements";
		private const String MODEM_ACKNOWLEDGEMENTS_DEFAULTS = "<L>OK</L>";

		private const String MODEM_CONNECT_MESSAGES = "ModemConnectMessages";
		private const String MODEM_CONNECT_MESSAGES_DEFAULTS = "<L>CONNECT</L>";

		private const String MODEM_ERRORS = "ModemErrors";
		private const String MODEM_ERRORS_DEFAULTS = "<L>ERROR</L><L>NO DIALTONE</L><L>NO CARRIER</L>";

		private const String WAKEUP_COMMAND = "WakeupCommand";
		private const String WAKEUP_COMMAND_DEFAULT = "AT";

		private const String IGNORE_SIGNAL_CHECK = "IgnoreSignalCheck";
		private const Boolean IGNORE_SIGNAL_CHECK_DEFAULT = false;

		private const String DIAL_FRAMES = "DialFrames";
		/// <summary>
		/// Each dial frame entry takes the form Description=Frame, where {N} stands for Number and
		/// {L} for LESCode. In the built-in None entry the frame is just {N}, so selecting it dials
		/// Number unchanged.
		/// </summary>
		private const string DIAL_FRAMES_DEFAULT = "<L>None={N}</L>";

		private const String SELECTED_DIAL_FRAME = "SelectedDialFrame";
		/// <summary>
		/// This equals the description of the built-in frame, so with nothing stored DialNumber
		/// finds the None entry.
		/// </summary>
		private const String SELECTED_DIAL_FRAME_DEFAULT = "None";

		private const String LES_USE = "LESUse";
		private const int LES_USE_DEFAULT = 1;

		private const String LES_CODE = "LESCode";
		private const String LES_CODE_ID = "LESCodeID";

		private const String AT_SEND_LES = "ATSendLES";
		private const Boolean AT_SEND_LES_DEFAULT = false;

		public SerialSettings()
			: base()
		{ }
		public SerialSettings(BaseSettings baseConnection)
			: base(baseConnection)
		{ }

		/// <summary>
		/// This number is built up from the DialFrame
		/// </summary>
		public String DialNumber
		{
			// If no entry's description equals SelectedDialFrame, Number is returned as stored.
			// For example, with the entry Intl=00{N}, SelectedDialFrame Intl and Number 441234,
			// {N} is replaced to give 0044 1234 written together as 00441234. The {L} placeholder
			// is replaced only when the frame contains it.
			get
			{
				String phoneNumber = Number;
				DialFrameHelperList lstDialFrameHelper = new DialFrameHelperList();
				lstDialFrameHelper.AddDialFrames(DialFrames);
				DialFrameHelper dfhSelected = lstDialFrameHelper.FindByDescription(SelectedDialFrame);
				if (dfhSelected != null)
				{
					phoneNumber = dfhSelected.DialFrame.Replace("{N}", Number);
					if (dfhSelected.DialFrame.Contains("{L}"))
					{
						phoneNumber = phoneNumber.Replace("{L}", LESCode);
					}
				}
				return phoneNumber;
			}
		}
		public String Number
		{
			get { return GetString(NUMBER, NUMBER_DEFAULT); }
			set { SetValue(NUMBER, value); }
		}
		public String DefaultNumber
		{
			// Category comes from BaseSettings; the two ISDN categories use ISDN_DEFAULT and every
			// other category uses NUMBER_DEFAULT.
			get
			{
				String defaultNumber = NUMBER_DEFAULT;
				switch (Category)
				{
					case TerminalCategoryEnum.SerialISDNHDLC:
					case TerminalCategoryEnum.ISDNCAPI:
						defaultNumber = ISDN_DEFAULT;
						break;
				}
				return defaultNumber;
			}
		}
		public String Prefix
		{
			// Prefix, ModemCommands, LESCode and LESCodeID are read without a default, unlike the
			// other keys.
			get { return GetString(PREFIX); }
			set { SetValue(PREFIX, value); }
		}
		public String COMPort
		{
			get { return GetString(COM_PORT, COM_PORT_DEFAULT); }
			set { SetValue(COM_PORT, value, COM_PORT_DEFAULT); }
		}
		public String DataBits
		{
			get { return GetString(DATA_BITS, DATA_BITS_DEFAULT); }
			set { SetValue(DATA_BITS, value, DATA_BITS_DEFAULT); }
		}
		public String StopBits
		{
			get { return GetString(STOP_BITS, STOP_BITS_DEFAULT); }
			set { SetValue(STOP_BITS, value, STOP_BITS_DEFAULT); }
		}
		public String BaudRate
		{
			get { return GetString(BAUD_RATE, BAUD_RATE_DEFAULT); }
			set { SetValue(BAUD_RATE, value, BAUD_RATE_DEFAULT); }
		}
		public ParityEnum Parity
		{
			get { return (ParityEnum)GetEnum(PARITY, typeof(ParityEnum), PARITY_DEFAULT); }
			set { SetValue(PARITY, value, PARITY_DEFAULT); }
		}
		public FlowControlEnum FlowControl
		{
			get { return (FlowControlEnum)GetEnum(FLOW_CONTROL, typeof(FlowControlEnum), FLOW_CONTROL_DEFAULT); }
			set { SetValue(FLOW_CONTROL, value, FLOW_CONTROL_DEFAULT); }
		}
		public CommandTerminatorEnum CommandTerminator
		{
			get { return (CommandTerminatorEnum)GetEnum(COMMAND_TERMINATOR, typeof(CommandTerminatorEnum), COMMAND_TERMINATOR_DEFAULT); }
			set { SetValue(COMMAND_TERMINATOR, value, COMMAND_TERMINATOR_DEFAULT); }
		}
		public String DialCommand
		{
			get { return GetString(DIAL_COMMAND, DIAL_COMMAND_DEFAULT); }
			set { SetValue(DIAL_COMMAND, value, DIAL_COMMAND_DEFAULT); }
		}
		public String HangupCommand
		{
			get { return GetString(HANGUP_COMMAND, HANGUP_COMMAND_DEFAULT); }
			set { SetValue(HANGUP_COMMAND, value, HANGUP_COMMAND_DEFAULT); }
		}
		public List<String> ModemCommands
		{
			get { return GetStringList(MODEM_COMMANDS); }
			set { SetValue(MODEM_COMMANDS, value); }
		}
		public List<String> ModemAcknowledgements
		{
			// The acknowledgement, connect and error lists come with <L>-delimited default text,
			// which GetStringList receives as the fallback.
			get { return GetStringList(MODEM_ACKNOWLEDGEMENTS, MODEM_ACKNOWLEDGEMENTS_DEFAULTS); }
			set { SetValue(MODEM_ACKNOWLEDGEMENTS, value, MODEM_ACKNOWLEDGEMENTS_DEFAULTS); }
		}
		public List<String> ModemConnectMessages
		{
			get { return GetStringList(MODEM_CONNECT_MESSAGES, MODEM_CONNECT_MESSAGES_DEFAULTS); }
			set { SetValue(MODEM_CONNECT_MESSAGES, value, MODEM_CONNECT_MESSAGES_DEFAULTS); }
		}
		public List<String> ModemErrors
		{
			get { return GetStringList(MODEM_ERRORS, MODEM_ERRORS_DEFAULTS); }
			set { SetValue(MODEM_ERRORS, value, MODEM_ERRORS_DEFAULTS); }
		}
		public String WakeupCommand
		{
			get { return GetString(WAKEUP_COMMAND, WAKEUP_COMMAND_DEFAULT); }
			set { SetValue(WAKEUP_COMMAND, value, WAKEUP_COMMAND_DEFAULT); }
		}
		public Boolean IgnoreSignalCheck
		{
			get { return GetBool(IGNORE_SIGNAL_CHECK, IGNORE_SIGNAL_CHECK_DEFAULT); }
			set { SetValue(IGNORE_SIGNAL_CHECK, value, IGNORE_SIGNAL_CHECK_DEFAULT); }
		}
		public List<String> DialFrames
		{
			// The built-in None frame always comes first, with any stored frames after it. Because
			// FindByDescription returns the first match, a stored entry also described as None
			// never wins over it. There is no setter, so this class cannot change the stored
			// frames.
			get
			{
				List<string> lstrDialFrames = JobHelpers.ListToStringList(DIAL_FRAMES_DEFAULT);
				List<string> lstrGetDialFrames = GetStringList(DIAL_FRAMES);
				if(lstrGetDialFrames.Count > 0)
				{
					lstrDialFrames.AddRange(lstrGetDialFrames);
				}
				return lstrDialFrames;
			}
		}
		public String SelectedDialFrame
		{
			get { return GetString(SELECTED_DIAL_FRAME, SELECTED_DIAL_FRAME_DEFAULT); }
			set { SetValue(SELECTED_DIAL_FRAME, value, SELECTED_DIAL_FRAME_DEFAULT); }
		}
		public int LESUse
		{
			get { return GetInt32(LES_USE, LES_USE_DEFAULT); }
			set { SetValue(LES_USE, value, LES_USE_DEFAULT); }
		}
		public String LESCode
		{
			get { return GetString(LES_CODE); }
			set { SetValue(LES_CODE, value); }
		}
		public String LESCodeID
		{
			get { return GetString(LES_CODE_ID); }
			set { SetValue(LES_CODE_ID, value); }
		}
		public Boolean ATSendLES
		{
			get { return GetBool(AT_SEND_LES, AT_SEND_LES_DEFAULT); }
			set { SetValue(AT_SEND_LES, value, AT_SEND_LES_DEFAULT); }
		}
		/// <summary>
		/// Used by the Serial Port
		/// </summary>
		public Int32 SPBaudRate
		{
			get
			{
				// TryParse sets the out value to 0 when it fails, so 9600 must be assigned again.
				// For example, "abc" gives 9600 and "115200" gives 115200.
				Int32 bdBaudRate = 9600;
				if (!Int32.TryParse(BaudRate, out bdBaudRate))
				{
					bdBaudRate = 9600;
				}
				return bdBaudRate;
			}
		}

		/// <summary>
		/// Used by the Serial Port
		/// </summary>
		public Parity SPParity
		{
			get
			{
				// Each ParityEnum case maps to the System.IO.Ports member of the same name. Any
				// other value leaves None.
				System.IO.Ports.Parity SPPar = System.IO.Ports.Parity.None;
				switch (Parity)
				{
					case ParityEnum.None:
						SPPar = System.IO.Ports.Parity.None;
						break;
					case ParityEnum.Even:
						SPPar = System.IO.Ports.Parity.Even;
						break;
					case ParityEnum.Odd:
						SPPar = System.IO.Ports.Parity.Odd;
						break;
					case ParityEnum.Mark:
						SPPar = System.IO.Ports.Parity.Mark;
						break;
					case ParityEnum.Space:
						SPPar = System.IO.Ports.Parity.Space;
						break;
				}
				return SPPar;
			}
		}

		/// <summary>
		/// Used by the Serial Port
		/// </summary>
		public StopBits SPStopBits
		{
			get
			{
				// Only "1", "2" and "1.5" are recognised. Any other text, such as "3" or an empty
				// string, returns StopBits.None rather than One.
				System.IO.Ports.StopBits stSP = System.IO.Ports.StopBits.None;
				switch (StopBits)
				{
					case "1":
						stSP = System.IO.Ports.StopBits.One;
						break;
					case "2":
						stSP = System.IO.Ports.StopBits.Two;
						break;
					case "1.5":
						stSP = System.IO.Ports.StopBits.OnePointFive;
						break;
				}
				return stSP;
			}
		}

		/// <summary>
		/// Used by the Serial Port
		/// </summary>
		public Int32 SPDataBits
		{
			get
			{
				// "8" and any text not listed below, such as "9" or "eight", give 8.
				Int32 dbSp = 8;
				switch (DataBits)
				{
					case "5":
						dbSp = 5;
						break;
					case "6":
						dbSp = 6;
						break;
					case "7":
						dbSp = 7;
						break;
				}
				return dbSp;
			}
		}

		/// <summary>
		/// Used by the Serial Port
		/// </summary>
		public Handshake SPFlowControl
		{
			get
			{
				// RTSCTS maps to hardware RequestToSend, which is the stored default. Any
				// FlowControlEnum value without a case here returns Handshake.None.
				Handshake spFlow = Handshake.None;
				switch (FlowControl)
				{
					case FlowControlEnum.RTSCTS:
						spFlow = Handshake.RequestToSend;
						break;
					case FlowControlEnum.XOnXOff:
						spFlow = Handshake.XOnXOff;
						break;
					case FlowControlEnum.RTSCTSXOnXOff:
						spFlow = Handshake.RequestToSendXOnXOff;
						break;
				}
				return spFlow;
			}
		}
	}

	/// <summary>
	/// Holds the parsed dial frame entries so that DialNumber can look up the selected frame by its
	/// description.
	/// </summary>
	public class DialFrameHelperList : List<DialFrameHelper>
	{
		public DialFrameHelperList()
		{}
		public void AddDialFrames(List<String> lstrDialFrames)
		{
			// Every entry is added, including a malformed one whose Description and DialFrame were
			// left null by the constructor.
			foreach (string strDialFrame in lstrDialFrames)
			{
				DialFrameHelper dfh = new DialFrameHelper(strDialFrame);
				if (dfh != null)
				{
					Add(dfh);
				}
			}
		}

		/// <summary>
		/// The match is an exact, case-sensitive string comparison; the first matching entry wins,
		/// and null is returned when nothing matches.
		/// </summary>
		public DialFrameHelper FindByDescription(String strDescription)
		{
			return this.Where(dfhSearch => dfhSearch.Description == strDescription).FirstOrDefault();
		}
	}

	public class DialFrameHelper
	{
		public String Description {get; private set; }
		public String DialFrame { get; private set; }

		public DialFrameHelper(String strHelper)
		{
			// The split happens at every '=', so only text with exactly one '=' is accepted.
			// "Intl=00{N}" gives Description "Intl" and DialFrame "00{N}", while "A=B=C" or "Intl"
			// leaves both properties null.
			String[] strParts = strHelper.Split('=');
			if(strParts.Length == 2)
			{
				this.Description = strParts[0];
				this.DialFrame = strParts[1];
			}
		}

		/// <summary>
		/// Returns the description so that list controls show the frame's name, which is null for a
		/// malformed entry.
		/// </summary>
		public override String ToString()
		{
			return Description;
		}
	}
}

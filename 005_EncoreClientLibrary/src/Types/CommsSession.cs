/*
 * Holds one communications session for a mailbox: the client's circuit type, version, OS and
 * machine name, its start and end times, the amounts sent each way and the transfer state of each
 * direction. It is built either from the individual values or from a DataRow, reading each column
 * by name.
 */
using System;
using System.Data;

namespace EncoreClientLibrary.Types {
	public class CommsSession {
		public long IDCommsSession { get; set; }
		public Int32 IDMailbox { get; set; }
		public string CircuitType { get; set; }
		public string ClientVersion { get; set; }
		public string ClientType { get; set; }
		public string OSVersion { get; set; }
		public string MachineName { get; set; }
		public DateTime ClientTimeStart { get; set; }
		public DateTime TimeStart { get; set; }
		public DateTime TimeEnd { get; set; }
		public UInt32 AmountTxToVessel { get; set; }
		public UInt32 AmountTxFromVessel { get; set; }
		public SessionTransferStateEnum SessionTxToVesselState { get; set; }
		public SessionTransferStateEnum SessionTxFromVesselState { get; set; }

		/// <summary>
		/// ClientType is not a parameter here, so it stays null on sessions built this way.
		/// </summary>
		public CommsSession(Int32 idMailbox, string circuitType, string clientVersion, string osVersion, string machineName, DateTime clientTimeStart, DateTime timeStart, DateTime timeEnd, UInt32 amountTxToVessel, UInt32 amountTxFromVessel, SessionTransferStateEnum sessionTxToVesselState, SessionTransferStateEnum sessionTxFromVesselState) {
			IDCommsSession = 0; // not initialised
			IDMailbox = idMailbox;
			CircuitType = circuitType;
			ClientVersion = clientVersion;
			OSVersion = osVersion;
			MachineName = machineName;
			ClientTimeStart = clientTimeStart; // client time on the ship at the start of the comms session
			TimeStart = timeStart;	// um; vessel time at gateway and at the start of the comms session
			TimeEnd = timeEnd;		// um; vessel time at gateway and at the end of the comms session
			AmountTxToVessel = amountTxToVessel;
			AmountTxFromVessel = amountTxFromVessel;
			SessionTxToVesselState = sessionTxToVesselState;
			SessionTxFromVesselState = sessionTxFromVesselState;
		} // CommsSession()
		/// <summary>
		/// Each column must hold a value its Convert call can handle: a DBNull in a date column
		/// makes Convert.ToDateTime throw, and a negative amount makes Convert.ToUInt32 throw
		/// OverflowException.
		/// </summary>
		public CommsSession(DataRow drData) {
			IDCommsSession = Convert.ToInt64(drData["IDCommsSession"]);
			IDMailbox = Convert.ToInt32(drData["IDMailbox"]);
			CircuitType = Convert.ToString(drData["CircuitType"]);
			ClientVersion = Convert.ToString(drData["ClientVersion"]);
			OSVersion = Convert.ToString(drData["OSVersion"]);
			MachineName = Convert.ToString(drData["MachineName"]);
			ClientTimeStart = Convert.ToDateTime(drData["ClientTimeStart"]);
			TimeStart = Convert.ToDateTime(drData["TimeStart"]);
			TimeEnd = Convert.ToDateTime(drData["TimeEnd"]);
			AmountTxToVessel = Convert.ToUInt32(drData["AmountTxToVessel"]);
			AmountTxFromVessel = Convert.ToUInt32(drData["AmountTxFromVessel"]);
			// The stored integer is cast to the enum without a range check, so an unknown number
			// still gives a value, just one with no named member.
			SessionTxToVesselState = (SessionTransferStateEnum)Convert.ToInt32(drData["SessionTxToVesselState"]);
			SessionTxFromVesselState = (SessionTransferStateEnum)Convert.ToInt32(drData["SessionTxFromVesselState"]);
			// ClientType is read only if the row's table has that column; without it the property
			// stays null and no exception is raised.
			if (drData.Table.Columns.Contains("ClientType")) {
				ClientType = Convert.ToString(drData["ClientType"]);
			}
		} // CommsSession()
	} // class CommsSession
}

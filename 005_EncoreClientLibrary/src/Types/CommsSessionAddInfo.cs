using System;
using System.Collections.Generic;
using System.Data;

namespace EncoreClientLibrary.Types {

	//
	// Summary:
	//     A collection of CommsSessionAddInfo
	public class ListCommsSessionAddInfo : List<CommsSessionAddInfo> {


		/// <summary>
		/// Akin to a hash map lookup, the first entry where key == Name is found
		/// and its value returned. If no match is found an empty string is returned.
		/// </summary>
		/// <param name="key"></param>
		/// <returns></returns>
		public string this[string key] {
			// Lookup is a linear scan, so the first entry whose Name matches exactly (ordinal,
			// case-sensitive) wins; later duplicates are never returned. A missing key yields an
			// empty string, never null.
			get {
				string result = string.Empty;
				CommsSessionAddInfo csa = this.Find(c => c.Name == key);
				if (csa != null) {
					result = csa.Value;
				}
				return result;
			}
		}
		/// <summary>
		/// Standard constructor
		/// </summary>
		public ListCommsSessionAddInfo()
			: base() {
		}
	}
	/// <summary>
	/// One name/value pair of extra information attached to a comms session.
	/// </summary>
	public class CommsSessionAddInfo {
		public long ID { get; set; }
		public long IDCommsSession { get; set; }
		public string Name { get; set; }
		public string Value { get; set; }

		// note: there seems to be no need for a record to be inserted which indicates that the
		// client is GTMailPlus. If there is no value at all for the entry it is not to be inserted
		//
		public bool Insert {
			get {
				bool result = true;
				if (ID == 0) {

					// A null Value is not caught here and falls through to the ClientType check,
					// where Name must not be null.
					if (Value == string.Empty) {
						result = false;
					} else if (Name.Equals("ClientType", StringComparison.InvariantCultureIgnoreCase) &&
						Value.Equals("GTMailPlus", StringComparison.InvariantCultureIgnoreCase)) {
						result = false;
					}
				}
				return result;
			} // get
		} // Insert

		public CommsSessionAddInfo(long idCommsSession, string name, string value) {
			ID = 0;
			IDCommsSession = idCommsSession;
			Name = name;
			Value = value;
		} // CommsSessionAddInfo()
		/// <summary>
		/// Name and Value from a DBNull column become empty strings through Convert.ToString.
		/// </summary>
		public CommsSessionAddInfo(DataRow drData) {
			ID = Convert.ToInt64(drData["ID"]);
			IDCommsSession = Convert.ToInt64(drData["IDCommsSession"]);
			Name = Convert.ToString(drData["Name"]);
			Value = Convert.ToString(drData["Value"]);
		} // CommsSessionAddInfo()
	} // class CommsSessionAddInfo
}

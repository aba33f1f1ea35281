/*
 * Carries one address-list change: an update type, an email address and an optional display name.
 * Constructors that omit a field leave it null.
 */
using System.Runtime.Serialization;

namespace EncoreClientLibrary.Types
{
	[DataContract]
	public class GALEntry
	{
		public GALEntry() { }
		public GALEntry(string type, string email) { GALUpdateType = type; EmailAddress = email; }
		public GALEntry(string type, string email, string displayName) { GALUpdateType = type; EmailAddress = email; DisplayName = displayName; }
		[DataMember]
		public string GALUpdateType { get; set; }
		[DataMember]
		public string EmailAddress { get; set; }
		[DataMember]
		public string DisplayName { get; set; }
	}
}

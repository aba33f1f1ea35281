using System;

namespace WebMail
{
	#region SignatureOptions
	/// <summary>
	/// Specifies how the signature will be inserted in an outgoing message.
	/// </summary>
	[Flags] public enum SignatureOptions : int {DontAddSignature = 0, AddSignatureToAllOutgoingMessages = 1, DontAddSignatureToRepliesAndForwards = 2};
	#endregion

	#region SignatureType
	/// <summary>
	/// Plain is 0, so an unset signature type means plain text.
	/// </summary>
	public enum SignatureType : int {Plain = 0, Html};
	#endregion
}

/*
 * Numbers which of a contact's three addresses is primary, fixed at 0 to 2.
 */
namespace WebMail
{
	#region ContactPrimaryEmail
	public enum ContactPrimaryEmail : int {Personal = 0, Business = 1, Other = 2};
	#endregion
}

/*
 * Numbers the message fields a mail filter tests, the match conditions it applies and the action
 * taken on a match; every value is fixed explicitly, starting from 0.
 */
namespace WebMail
{
	#region FilterField
	public enum FilterField : int { From = 0, To = 1, Subject = 2 , XSpamHeader = 3, XVirusHeader = 4 }
	#endregion

	#region FilterCondition
	public enum FilterCondition : int { ContainSubstring = 0, ContainExactPhrase = 1, NotContainSubstring = 2, BeginsWithSubstring = 3 }
	#endregion

	#region FilterAction
	public enum FilterAction : int { DoNothing = 0, DeleteFromServerImmediately = 1, MarkGrey = 2, MoveToFolder = 3 }
	#endregion

}

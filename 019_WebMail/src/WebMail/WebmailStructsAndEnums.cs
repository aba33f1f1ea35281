namespace WebMail
{
	#region CalendarWeekStartsOn
	/// <summary>
	/// Indication of which day week starts on for calendar
	/// </summary>
	public enum CalendarWeekStartsOn : int {Monday = 0, Sunday = 1};
	#endregion

	#region CalendarDefaultTab
	/// <summary>
	/// Indication of the tab, which will be opened by default.
	/// </summary>
	public enum CalendarDefaultTab : int {Day = 1, Week = 2, Month = 3};
	#endregion

	#region LogginForm
	/// <summary>
	/// Specifies different types of logging forms.
	/// </summary>
	public enum LoginFormType : int {Email = 0, LoginAtDomainDropdown = 1, LoginAtDomain = 2};
	#endregion

	#region LoginMode
	/// <summary>
	/// Specifies which fields of the login form are hidden and how the login is built.
	/// </summary>
	public enum LoginMode : int
	{
		/// <summary>
		/// Values are grouped by tens: 1x hides the login field and 2x hides the email field. Keep
		/// new members in their group.
		/// </summary>
		Default = 0,
		HideLoginFieldLoginIsAccount = 10,
		HideLoginFieldLoginIsEmail = 11,
		HideEmailField = 20,
		HideEmailFieldDisplayDomainAfterLogin = 21,
		HideEmailFieldLoginIsLoginAndDomain = 22,
		HideEmailFieldDisplayDomainAfterLoginAndLoginIsLoginAndDomain = 23
	};
	#endregion

	#region LookForType
	public enum LookForType : int {Sub = 0, Start = 1};
	#endregion
}

namespace WebMail.UserDataService
{
	[System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0"), System.Runtime.Serialization.DataContractAttribute(Name="EventTypeEnum", Namespace="http://schemas.datacontract.org/2004/07/EncoreClientLibrary.Types")]
	public enum EventTypeEnum {
		/// <remarks/>
		[System.Runtime.Serialization.EnumMemberAttribute()]
		NotSet = 0,
		
		/// <remarks/>
		[System.Runtime.Serialization.EnumMemberAttribute()]
		Insert = 1,
		
		/// <remarks/>
		[System.Runtime.Serialization.EnumMemberAttribute()]
		Update = 2,
		
		/// <remarks/>
		[System.Runtime.Serialization.EnumMemberAttribute()]
		Delete = 3,
	}
}

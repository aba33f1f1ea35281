namespace WebMail.UserDataService
{
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(ConfigurationName="UserDataService.IUserDataWCF", CallbackContract=typeof(IUserDataWCFCallback))]
    public interface IUserDataWCF
    {
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IUserDataWCF/Subscribe", ReplyAction="http://tempuri.org/IUserDataWCF/SubscribeResponse")]
        bool Subscribe();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IUserDataWCF/Subscribe", ReplyAction="http://tempuri.org/IUserDataWCF/SubscribeResponse")]
        System.Threading.Tasks.Task<bool> SubscribeAsync();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IUserDataWCF/Unsubscribe", ReplyAction="http://tempuri.org/IUserDataWCF/UnsubscribeResponse")]
        bool Unsubscribe();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IUserDataWCF/Unsubscribe", ReplyAction="http://tempuri.org/IUserDataWCF/UnsubscribeResponse")]
        System.Threading.Tasks.Task<bool> UnsubscribeAsync();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IUserDataWCF/AuthenticateUser", ReplyAction="http://tempuri.org/IUserDataWCF/AuthenticateUserResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(WCFExceptionMsg), Action="http://tempuri.org/IUserDataWCF/AuthenticateUserWCFExceptionMsgFault", Name="WCFExceptionMsg", Namespace="http://schemas.datacontract.org/2004/07/EncoreClientLibrary.Types")]
        AuthenticateUserResponse AuthenticateUser(AuthenticateUserRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IUserDataWCF/AuthenticateUser", ReplyAction="http://tempuri.org/IUserDataWCF/AuthenticateUserResponse")]
        System.Threading.Tasks.Task<AuthenticateUserResponse> AuthenticateUserAsync(AuthenticateUserRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IUserDataWCF/SaveUser", ReplyAction="http://tempuri.org/IUserDataWCF/SaveUserResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(WCFExceptionMsg), Action="http://tempuri.org/IUserDataWCF/SaveUserWCFExceptionMsgFault", Name="WCFExceptionMsg", Namespace="http://schemas.datacontract.org/2004/07/EncoreClientLibrary.Types")]
        void SaveUser(UserData udUser);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IUserDataWCF/SaveUser", ReplyAction="http://tempuri.org/IUserDataWCF/SaveUserResponse")]
        System.Threading.Tasks.Task SaveUserAsync(UserData udUser);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IUserDataWCF/SaveUserQuiet", ReplyAction="http://tempuri.org/IUserDataWCF/SaveUserQuietResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(WCFExceptionMsg), Action="http://tempuri.org/IUserDataWCF/SaveUserQuietWCFExceptionMsgFault", Name="WCFExceptionMsg", Namespace="http://schemas.datacontract.org/2004/07/EncoreClientLibrary.Types")]
        void SaveUserQuiet(UserData udUser);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IUserDataWCF/SaveUserQuiet", ReplyAction="http://tempuri.org/IUserDataWCF/SaveUserQuietResponse")]
        System.Threading.Tasks.Task SaveUserQuietAsync(UserData udUser);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IUserDataWCF/DeleteUser", ReplyAction="http://tempuri.org/IUserDataWCF/DeleteUserResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(WCFExceptionMsg), Action="http://tempuri.org/IUserDataWCF/DeleteUserWCFExceptionMsgFault", Name="WCFExceptionMsg", Namespace="http://schemas.datacontract.org/2004/07/EncoreClientLibrary.Types")]
        void DeleteUser(UserData udUser);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IUserDataWCF/DeleteUser", ReplyAction="http://tempuri.org/IUserDataWCF/DeleteUserResponse")]
        System.Threading.Tasks.Task DeleteUserAsync(UserData udUser);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IUserDataWCF/GetUser", ReplyAction="http://tempuri.org/IUserDataWCF/GetUserResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(WCFExceptionMsg), Action="http://tempuri.org/IUserDataWCF/GetUserWCFExceptionMsgFault", Name="WCFExceptionMsg", Namespace="http://schemas.datacontract.org/2004/07/EncoreClientLibrary.Types")]
        UserData GetUser(string strUsername);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IUserDataWCF/GetUser", ReplyAction="http://tempuri.org/IUserDataWCF/GetUserResponse")]
        System.Threading.Tasks.Task<UserData> GetUserAsync(string strUsername);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IUserDataWCF/DetermineUser", ReplyAction="http://tempuri.org/IUserDataWCF/DetermineUserResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(WCFExceptionMsg), Action="http://tempuri.org/IUserDataWCF/DetermineUserWCFExceptionMsgFault", Name="WCFExceptionMsg", Namespace="http://schemas.datacontract.org/2004/07/EncoreClientLibrary.Types")]
        UserData DetermineUser(string user);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IUserDataWCF/DetermineUser", ReplyAction="http://tempuri.org/IUserDataWCF/DetermineUserResponse")]
        System.Threading.Tasks.Task<UserData> DetermineUserAsync(string user);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IUserDataWCF/GetUserFromEmailAddress", ReplyAction="http://tempuri.org/IUserDataWCF/GetUserFromEmailAddressResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(WCFExceptionMsg), Action="http://tempuri.org/IUserDataWCF/GetUserFromEmailAddressWCFExceptionMsgFault", Name="WCFExceptionMsg", Namespace="http://schemas.datacontract.org/2004/07/EncoreClientLibrary.Types")]
        GetUserFromEmailAddressResponse GetUserFromEmailAddress(GetUserFromEmailAddressRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IUserDataWCF/GetUserFromEmailAddress", ReplyAction="http://tempuri.org/IUserDataWCF/GetUserFromEmailAddressResponse")]
        System.Threading.Tasks.Task<GetUserFromEmailAddressResponse> GetUserFromEmailAddressAsync(GetUserFromEmailAddressRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IUserDataWCF/GetUserList", ReplyAction="http://tempuri.org/IUserDataWCF/GetUserListResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(WCFExceptionMsg), Action="http://tempuri.org/IUserDataWCF/GetUserListWCFExceptionMsgFault", Name="WCFExceptionMsg", Namespace="http://schemas.datacontract.org/2004/07/EncoreClientLibrary.Types")]
        UserData[] GetUserList();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IUserDataWCF/GetUserList", ReplyAction="http://tempuri.org/IUserDataWCF/GetUserListResponse")]
        System.Threading.Tasks.Task<UserData[]> GetUserListAsync();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IUserDataWCF/GetEmailList", ReplyAction="http://tempuri.org/IUserDataWCF/GetEmailListResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(WCFExceptionMsg), Action="http://tempuri.org/IUserDataWCF/GetEmailListWCFExceptionMsgFault", Name="WCFExceptionMsg", Namespace="http://schemas.datacontract.org/2004/07/EncoreClientLibrary.Types")]
        EmailData[] GetEmailList();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IUserDataWCF/GetEmailList", ReplyAction="http://tempuri.org/IUserDataWCF/GetEmailListResponse")]
        System.Threading.Tasks.Task<EmailData[]> GetEmailListAsync();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IUserDataWCF/SaveGateway", ReplyAction="http://tempuri.org/IUserDataWCF/SaveGatewayResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(WCFExceptionMsg), Action="http://tempuri.org/IUserDataWCF/SaveGatewayWCFExceptionMsgFault", Name="WCFExceptionMsg", Namespace="http://schemas.datacontract.org/2004/07/EncoreClientLibrary.Types")]
        void SaveGateway(EncoreClientGateway gateway);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IUserDataWCF/SaveGateway", ReplyAction="http://tempuri.org/IUserDataWCF/SaveGatewayResponse")]
        System.Threading.Tasks.Task SaveGatewayAsync(EncoreClientGateway gateway);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IUserDataWCF/DeleteGateway", ReplyAction="http://tempuri.org/IUserDataWCF/DeleteGatewayResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(WCFExceptionMsg), Action="http://tempuri.org/IUserDataWCF/DeleteGatewayWCFExceptionMsgFault", Name="WCFExceptionMsg", Namespace="http://schemas.datacontract.org/2004/07/EncoreClientLibrary.Types")]
        void DeleteGateway(EncoreClientGateway gateway);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IUserDataWCF/DeleteGateway", ReplyAction="http://tempuri.org/IUserDataWCF/DeleteGatewayResponse")]
        System.Threading.Tasks.Task DeleteGatewayAsync(EncoreClientGateway gateway);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IUserDataWCF/GetGateway", ReplyAction="http://tempuri.org/IUserDataWCF/GetGatewayResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(WCFExceptionMsg), Action="http://tempuri.org/IUserDataWCF/GetGatewayWCFExceptionMsgFault", Name="WCFExceptionMsg", Namespace="http://schemas.datacontract.org/2004/07/EncoreClientLibrary.Types")]
        EncoreClientGateway GetGateway(string strGatewayName);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IUserDataWCF/GetGateway", ReplyAction="http://tempuri.org/IUserDataWCF/GetGatewayResponse")]
        System.Threading.Tasks.Task<EncoreClientGateway> GetGatewayAsync(string strGatewayName);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IUserDataWCF/GetGatewayByID", ReplyAction="http://tempuri.org/IUserDataWCF/GetGatewayByIDResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(WCFExceptionMsg), Action="http://tempuri.org/IUserDataWCF/GetGatewayByIDWCFExceptionMsgFault", Name="WCFExceptionMsg", Namespace="http://schemas.datacontract.org/2004/07/EncoreClientLibrary.Types")]
        EncoreClientGateway GetGatewayByID(int IDEncoreClientGateway);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IUserDataWCF/GetGatewayByID", ReplyAction="http://tempuri.org/IUserDataWCF/GetGatewayByIDResponse")]
        System.Threading.Tasks.Task<EncoreClientGateway> GetGatewayByIDAsync(int IDEncoreClientGateway);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IUserDataWCF/GetGatewayList", ReplyAction="http://tempuri.org/IUserDataWCF/GetGatewayListResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(WCFExceptionMsg), Action="http://tempuri.org/IUserDataWCF/GetGatewayListWCFExceptionMsgFault", Name="WCFExceptionMsg", Namespace="http://schemas.datacontract.org/2004/07/EncoreClientLibrary.Types")]
        EncoreClientGateway[] GetGatewayList();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IUserDataWCF/GetGatewayList", ReplyAction="http://tempuri.org/IUserDataWCF/GetGatewayListResponse")]
        System.Threading.Tasks.Task<EncoreClientGateway[]> GetGatewayListAsync();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IUserDataWCF/GatewayHasUsers", ReplyAction="http://tempuri.org/IUserDataWCF/GatewayHasUsersResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(WCFExceptionMsg), Action="http://tempuri.org/IUserDataWCF/GatewayHasUsersWCFExceptionMsgFault", Name="WCFExceptionMsg", Namespace="http://schemas.datacontract.org/2004/07/EncoreClientLibrary.Types")]
        bool GatewayHasUsers(EncoreClientGateway gateway);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IUserDataWCF/GatewayHasUsers", ReplyAction="http://tempuri.org/IUserDataWCF/GatewayHasUsersResponse")]
        System.Threading.Tasks.Task<bool> GatewayHasUsersAsync(EncoreClientGateway gateway);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IUserDataWCF/SavePolicy", ReplyAction="http://tempuri.org/IUserDataWCF/SavePolicyResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(WCFExceptionMsg), Action="http://tempuri.org/IUserDataWCF/SavePolicyWCFExceptionMsgFault", Name="WCFExceptionMsg", Namespace="http://schemas.datacontract.org/2004/07/EncoreClientLibrary.Types")]
        void SavePolicy(Policy policy);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IUserDataWCF/SavePolicy", ReplyAction="http://tempuri.org/IUserDataWCF/SavePolicyResponse")]
        System.Threading.Tasks.Task SavePolicyAsync(Policy policy);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IUserDataWCF/DeletePolicy", ReplyAction="http://tempuri.org/IUserDataWCF/DeletePolicyResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(WCFExceptionMsg), Action="http://tempuri.org/IUserDataWCF/DeletePolicyWCFExceptionMsgFault", Name="WCFExceptionMsg", Namespace="http://schemas.datacontract.org/2004/07/EncoreClientLibrary.Types")]
        void DeletePolicy(Policy policy);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IUserDataWCF/DeletePolicy", ReplyAction="http://tempuri.org/IUserDataWCF/DeletePolicyResponse")]
        System.Threading.Tasks.Task DeletePolicyAsync(Policy policy);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IUserDataWCF/GetPolicy", ReplyAction="http://tempuri.org/IUserDataWCF/GetPolicyResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(WCFExceptionMsg), Action="http://tempuri.org/IUserDataWCF/GetPolicyWCFExceptionMsgFault", Name="WCFExceptionMsg", Namespace="http://schemas.datacontract.org/2004/07/EncoreClientLibrary.Types")]
        Policy GetPolicy(int iIDPolicy);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IUserDataWCF/GetPolicy", ReplyAction="http://tempuri.org/IUserDataWCF/GetPolicyResponse")]
        System.Threading.Tasks.Task<Policy> GetPolicyAsync(int iIDPolicy);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IUserDataWCF/GetPolicyByName", ReplyAction="http://tempuri.org/IUserDataWCF/GetPolicyByNameResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(WCFExceptionMsg), Action="http://tempuri.org/IUserDataWCF/GetPolicyByNameWCFExceptionMsgFault", Name="WCFExceptionMsg", Namespace="http://schemas.datacontract.org/2004/07/EncoreClientLibrary.Types")]
        Policy GetPolicyByName(string strPolicyName);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IUserDataWCF/GetPolicyByName", ReplyAction="http://tempuri.org/IUserDataWCF/GetPolicyByNameResponse")]
        System.Threading.Tasks.Task<Policy> GetPolicyByNameAsync(string strPolicyName);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IUserDataWCF/GetPolicyList", ReplyAction="http://tempuri.org/IUserDataWCF/GetPolicyListResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(WCFExceptionMsg), Action="http://tempuri.org/IUserDataWCF/GetPolicyListWCFExceptionMsgFault", Name="WCFExceptionMsg", Namespace="http://schemas.datacontract.org/2004/07/EncoreClientLibrary.Types")]
        Policy[] GetPolicyList();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IUserDataWCF/GetPolicyList", ReplyAction="http://tempuri.org/IUserDataWCF/GetPolicyListResponse")]
        System.Threading.Tasks.Task<Policy[]> GetPolicyListAsync();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IUserDataWCF/PolicyHasUsers", ReplyAction="http://tempuri.org/IUserDataWCF/PolicyHasUsersResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(WCFExceptionMsg), Action="http://tempuri.org/IUserDataWCF/PolicyHasUsersWCFExceptionMsgFault", Name="WCFExceptionMsg", Namespace="http://schemas.datacontract.org/2004/07/EncoreClientLibrary.Types")]
        bool PolicyHasUsers(Policy policy);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IUserDataWCF/PolicyHasUsers", ReplyAction="http://tempuri.org/IUserDataWCF/PolicyHasUsersResponse")]
        System.Threading.Tasks.Task<bool> PolicyHasUsersAsync(Policy policy);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IUserDataWCF/SaveOutboundFilter", ReplyAction="http://tempuri.org/IUserDataWCF/SaveOutboundFilterResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(WCFExceptionMsg), Action="http://tempuri.org/IUserDataWCF/SaveOutboundFilterWCFExceptionMsgFault", Name="WCFExceptionMsg", Namespace="http://schemas.datacontract.org/2004/07/EncoreClientLibrary.Types")]
        void SaveOutboundFilter(OutboundFilter outboundFilter);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IUserDataWCF/SaveOutboundFilter", ReplyAction="http://tempuri.org/IUserDataWCF/SaveOutboundFilterResponse")]
        System.Threading.Tasks.Task SaveOutboundFilterAsync(OutboundFilter outboundFilter);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IUserDataWCF/DeleteOutboundFilter", ReplyAction="http://tempuri.org/IUserDataWCF/DeleteOutboundFilterResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(WCFExceptionMsg), Action="http://tempuri.org/IUserDataWCF/DeleteOutboundFilterWCFExceptionMsgFault", Name="WCFExceptionMsg", Namespace="http://schemas.datacontract.org/2004/07/EncoreClientLibrary.Types")]
        void DeleteOutboundFilter(OutboundFilter outboundFilter);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IUserDataWCF/DeleteOutboundFilter", ReplyAction="http://tempuri.org/IUserDataWCF/DeleteOutboundFilterResponse")]
        System.Threading.Tasks.Task DeleteOutboundFilterAsync(OutboundFilter outboundFilter);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IUserDataWCF/GetOutboundFilter", ReplyAction="http://tempuri.org/IUserDataWCF/GetOutboundFilterResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(WCFExceptionMsg), Action="http://tempuri.org/IUserDataWCF/GetOutboundFilterWCFExceptionMsgFault", Name="WCFExceptionMsg", Namespace="http://schemas.datacontract.org/2004/07/EncoreClientLibrary.Types")]
        OutboundFilter GetOutboundFilter(int iIDOutboundFilter);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IUserDataWCF/GetOutboundFilter", ReplyAction="http://tempuri.org/IUserDataWCF/GetOutboundFilterResponse")]
        System.Threading.Tasks.Task<OutboundFilter> GetOutboundFilterAsync(int iIDOutboundFilter);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IUserDataWCF/GetOutboundFilterList", ReplyAction="http://tempuri.org/IUserDataWCF/GetOutboundFilterListResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(WCFExceptionMsg), Action="http://tempuri.org/IUserDataWCF/GetOutboundFilterListWCFExceptionMsgFault", Name="WCFExceptionMsg", Namespace="http://schemas.datacontract.org/2004/07/EncoreClientLibrary.Types")]
        OutboundFilter[] GetOutboundFilterList();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IUserDataWCF/GetOutboundFilterList", ReplyAction="http://tempuri.org/IUserDataWCF/GetOutboundFilterListResponse")]
        System.Threading.Tasks.Task<OutboundFilter[]> GetOutboundFilterListAsync();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IUserDataWCF/OutboundFilterAddressAvailable", ReplyAction="http://tempuri.org/IUserDataWCF/OutboundFilterAddressAvailableResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(WCFExceptionMsg), Action="http://tempuri.org/IUserDataWCF/OutboundFilterAddressAvailableWCFExceptionMsgFault", Name="WCFExceptionMsg", Namespace="http://schemas.datacontract.org/2004/07/EncoreClientLibrary.Types")]
        bool OutboundFilterAddressAvailable(string strAddress);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IUserDataWCF/OutboundFilterAddressAvailable", ReplyAction="http://tempuri.org/IUserDataWCF/OutboundFilterAddressAvailableResponse")]
        System.Threading.Tasks.Task<bool> OutboundFilterAddressAvailableAsync(string strAddress);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IUserDataWCF/AreRecipientsAllowed", ReplyAction="http://tempuri.org/IUserDataWCF/AreRecipientsAllowedResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(WCFExceptionMsg), Action="http://tempuri.org/IUserDataWCF/AreRecipientsAllowedWCFExceptionMsgFault", Name="WCFExceptionMsg", Namespace="http://schemas.datacontract.org/2004/07/EncoreClientLibrary.Types")]
        ClientDeliveryInstructions AreRecipientsAllowed(string strRecipients, int iSize);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IUserDataWCF/AreRecipientsAllowed", ReplyAction="http://tempuri.org/IUserDataWCF/AreRecipientsAllowedResponse")]
        System.Threading.Tasks.Task<ClientDeliveryInstructions> AreRecipientsAllowedAsync(string strRecipients, int iSize);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IUserDataWCF/GetPolicyForSender", ReplyAction="http://tempuri.org/IUserDataWCF/GetPolicyForSenderResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(WCFExceptionMsg), Action="http://tempuri.org/IUserDataWCF/GetPolicyForSenderWCFExceptionMsgFault", Name="WCFExceptionMsg", Namespace="http://schemas.datacontract.org/2004/07/EncoreClientLibrary.Types")]
        Policy GetPolicyForSender(string strSender);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IUserDataWCF/GetPolicyForSender", ReplyAction="http://tempuri.org/IUserDataWCF/GetPolicyForSenderResponse")]
        System.Threading.Tasks.Task<Policy> GetPolicyForSenderAsync(string strSender);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IUserDataWCF/IsEmailInUse", ReplyAction="http://tempuri.org/IUserDataWCF/IsEmailInUseResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(WCFExceptionMsg), Action="http://tempuri.org/IUserDataWCF/IsEmailInUseWCFExceptionMsgFault", Name="WCFExceptionMsg", Namespace="http://schemas.datacontract.org/2004/07/EncoreClientLibrary.Types")]
        bool IsEmailInUse(string strEmail);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IUserDataWCF/IsEmailInUse", ReplyAction="http://tempuri.org/IUserDataWCF/IsEmailInUseResponse")]
        System.Threading.Tasks.Task<bool> IsEmailInUseAsync(string strEmail);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IUserDataWCF/GetUserByID", ReplyAction="http://tempuri.org/IUserDataWCF/GetUserByIDResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(WCFExceptionMsg), Action="http://tempuri.org/IUserDataWCF/GetUserByIDWCFExceptionMsgFault", Name="WCFExceptionMsg", Namespace="http://schemas.datacontract.org/2004/07/EncoreClientLibrary.Types")]
        UserData GetUserByID(int IDUserData);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IUserDataWCF/GetUserByID", ReplyAction="http://tempuri.org/IUserDataWCF/GetUserByIDResponse")]
        System.Threading.Tasks.Task<UserData> GetUserByIDAsync(int IDUserData);
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public interface IUserDataWCFCallback
    {
        
        [System.ServiceModel.OperationContractAttribute(IsOneWay=true, Action="http://tempuri.org/IUserDataWCF/OnGateway")]
        void OnGateway(EventTypeEnum eventType, EncoreClientGateway gateway);
        
        [System.ServiceModel.OperationContractAttribute(IsOneWay=true, Action="http://tempuri.org/IUserDataWCF/OnUserData")]
        void OnUserData(EventTypeEnum eventType, UserData userData);
        
        [System.ServiceModel.OperationContractAttribute(IsOneWay=true, Action="http://tempuri.org/IUserDataWCF/OnPolicy")]
        void OnPolicy(EventTypeEnum eventType, Policy policy);
        
        [System.ServiceModel.OperationContractAttribute(IsOneWay=true, Action="http://tempuri.org/IUserDataWCF/OnOutboundFilter")]
        void OnOutboundFilter(EventTypeEnum eventType, OutboundFilter outboundFilter);
    }
}

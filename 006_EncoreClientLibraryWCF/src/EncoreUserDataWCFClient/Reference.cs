namespace EncoreClientLibraryWCF.EncoreUserDataWCFClient {
    using System;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(ConfigurationName="EncoreUserDataWCFClient.IUserDataWCF", CallbackContract=typeof(EncoreClientLibraryWCF.EncoreUserDataWCFClient.IUserDataWCFCallback))]
    public interface IUserDataWCF {
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IUserDataWCF/Subscribe", ReplyAction="http://tempuri.org/IUserDataWCF/SubscribeResponse")]
        bool Subscribe();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IUserDataWCF/Unsubscribe", ReplyAction="http://tempuri.org/IUserDataWCF/UnsubscribeResponse")]
        bool Unsubscribe();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IUserDataWCF/AuthenticateUser", ReplyAction="http://tempuri.org/IUserDataWCF/AuthenticateUserResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(EncoreClientLibrary.Types.WCFExceptionMsg), Action="http://tempuri.org/IUserDataWCF/AuthenticateUserWCFExceptionMsgFault", Name="WCFExceptionMsg", Namespace="http://schemas.datacontract.org/2004/07/EncoreClientLibrary.Types")]
        bool AuthenticateUser(out string error, string userName, string password);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IUserDataWCF/SaveUser", ReplyAction="http://tempuri.org/IUserDataWCF/SaveUserResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(EncoreClientLibrary.Types.WCFExceptionMsg), Action="http://tempuri.org/IUserDataWCF/SaveUserWCFExceptionMsgFault", Name="WCFExceptionMsg", Namespace="http://schemas.datacontract.org/2004/07/EncoreClientLibrary.Types")]
        void SaveUser(EncoreClientLibrary.Types.UserData udUser);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IUserDataWCF/SaveUserQuiet", ReplyAction="http://tempuri.org/IUserDataWCF/SaveUserQuietResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(EncoreClientLibrary.Types.WCFExceptionMsg), Action="http://tempuri.org/IUserDataWCF/SaveUserQuietWCFExceptionMsgFault", Name="WCFExceptionMsg", Namespace="http://schemas.datacontract.org/2004/07/EncoreClientLibrary.Types")]
        void SaveUserQuiet(EncoreClientLibrary.Types.UserData udUser);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IUserDataWCF/DeleteUser", ReplyAction="http://tempuri.org/IUserDataWCF/DeleteUserResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(EncoreClientLibrary.Types.WCFExceptionMsg), Action="http://tempuri.org/IUserDataWCF/DeleteUserWCFExceptionMsgFault", Name="WCFExceptionMsg", Namespace="http://schemas.datacontract.org/2004/07/EncoreClientLibrary.Types")]
        void DeleteUser(EncoreClientLibrary.Types.UserData udUser);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IUserDataWCF/GetUser", ReplyAction="http://tempuri.org/IUserDataWCF/GetUserResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(EncoreClientLibrary.Types.WCFExceptionMsg), Action="http://tempuri.org/IUserDataWCF/GetUserWCFExceptionMsgFault", Name="WCFExceptionMsg", Namespace="http://schemas.datacontract.org/2004/07/EncoreClientLibrary.Types")]
        EncoreClientLibrary.Types.UserData GetUser(string strUsername);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IUserDataWCF/DetermineUser", ReplyAction="http://tempuri.org/IUserDataWCF/DetermineUserResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(EncoreClientLibrary.Types.WCFExceptionMsg), Action="http://tempuri.org/IUserDataWCF/DetermineUserWCFExceptionMsgFault", Name="WCFExceptionMsg", Namespace="http://schemas.datacontract.org/2004/07/EncoreClientLibrary.Types")]
        EncoreClientLibrary.Types.UserData DetermineUser(string user);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IUserDataWCF/GetUserFromEmailAddress", ReplyAction="http://tempuri.org/IUserDataWCF/GetUserFromEmailAddressResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(EncoreClientLibrary.Types.WCFExceptionMsg), Action="http://tempuri.org/IUserDataWCF/GetUserFromEmailAddressWCFExceptionMsgFault", Name="WCFExceptionMsg", Namespace="http://schemas.datacontract.org/2004/07/EncoreClientLibrary.Types")]
        bool GetUserFromEmailAddress(out EncoreClientLibrary.Types.UserData userData, string emailAddress);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IUserDataWCF/GetUserList", ReplyAction="http://tempuri.org/IUserDataWCF/GetUserListResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(EncoreClientLibrary.Types.WCFExceptionMsg), Action="http://tempuri.org/IUserDataWCF/GetUserListWCFExceptionMsgFault", Name="WCFExceptionMsg", Namespace="http://schemas.datacontract.org/2004/07/EncoreClientLibrary.Types")]
        EncoreClientLibrary.Types.UserData[] GetUserList();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IUserDataWCF/GetEmailList", ReplyAction="http://tempuri.org/IUserDataWCF/GetEmailListResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(EncoreClientLibrary.Types.WCFExceptionMsg), Action="http://tempuri.org/IUserDataWCF/GetEmailListWCFExceptionMsgFault", Name="WCFExceptionMsg", Namespace="http://schemas.datacontract.org/2004/07/EncoreClientLibrary.Types")]
        EncoreClientLibrary.Types.EmailData[] GetEmailList();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IUserDataWCF/SaveGateway", ReplyAction="http://tempuri.org/IUserDataWCF/SaveGatewayResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(EncoreClientLibrary.Types.WCFExceptionMsg), Action="http://tempuri.org/IUserDataWCF/SaveGatewayWCFExceptionMsgFault", Name="WCFExceptionMsg", Namespace="http://schemas.datacontract.org/2004/07/EncoreClientLibrary.Types")]
        void SaveGateway(EncoreClientLibrary.Types.EncoreClientGateway gateway);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IUserDataWCF/DeleteGateway", ReplyAction="http://tempuri.org/IUserDataWCF/DeleteGatewayResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(EncoreClientLibrary.Types.WCFExceptionMsg), Action="http://tempuri.org/IUserDataWCF/DeleteGatewayWCFExceptionMsgFault", Name="WCFExceptionMsg", Namespace="http://schemas.datacontract.org/2004/07/EncoreClientLibrary.Types")]
        void DeleteGateway(EncoreClientLibrary.Types.EncoreClientGateway gateway);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IUserDataWCF/GetGateway", ReplyAction="http://tempuri.org/IUserDataWCF/GetGatewayResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(EncoreClientLibrary.Types.WCFExceptionMsg), Action="http://tempuri.org/IUserDataWCF/GetGatewayWCFExceptionMsgFault", Name="WCFExceptionMsg", Namespace="http://schemas.datacontract.org/2004/07/EncoreClientLibrary.Types")]
        EncoreClientLibrary.Types.EncoreClientGateway GetGateway(string strGatewayName);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IUserDataWCF/GetGatewayByID", ReplyAction="http://tempuri.org/IUserDataWCF/GetGatewayByIDResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(EncoreClientLibrary.Types.WCFExceptionMsg), Action="http://tempuri.org/IUserDataWCF/GetGatewayByIDWCFExceptionMsgFault", Name="WCFExceptionMsg", Namespace="http://schemas.datacontract.org/2004/07/EncoreClientLibrary.Types")]
        EncoreClientLibrary.Types.EncoreClientGateway GetGatewayByID(int IDEncoreClientGateway);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IUserDataWCF/GetGatewayList", ReplyAction="http://tempuri.org/IUserDataWCF/GetGatewayListResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(EncoreClientLibrary.Types.WCFExceptionMsg), Action="http://tempuri.org/IUserDataWCF/GetGatewayListWCFExceptionMsgFault", Name="WCFExceptionMsg", Namespace="http://schemas.datacontract.org/2004/07/EncoreClientLibrary.Types")]
        EncoreClientLibrary.Types.EncoreClientGateway[] GetGatewayList();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IUserDataWCF/GatewayHasUsers", ReplyAction="http://tempuri.org/IUserDataWCF/GatewayHasUsersResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(EncoreClientLibrary.Types.WCFExceptionMsg), Action="http://tempuri.org/IUserDataWCF/GatewayHasUsersWCFExceptionMsgFault", Name="WCFExceptionMsg", Namespace="http://schemas.datacontract.org/2004/07/EncoreClientLibrary.Types")]
        bool GatewayHasUsers(EncoreClientLibrary.Types.EncoreClientGateway gateway);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IUserDataWCF/SavePolicy", ReplyAction="http://tempuri.org/IUserDataWCF/SavePolicyResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(EncoreClientLibrary.Types.WCFExceptionMsg), Action="http://tempuri.org/IUserDataWCF/SavePolicyWCFExceptionMsgFault", Name="WCFExceptionMsg", Namespace="http://schemas.datacontract.org/2004/07/EncoreClientLibrary.Types")]
        void SavePolicy(EncoreClientLibrary.Types.Policy policy);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IUserDataWCF/DeletePolicy", ReplyAction="http://tempuri.org/IUserDataWCF/DeletePolicyResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(EncoreClientLibrary.Types.WCFExceptionMsg), Action="http://tempuri.org/IUserDataWCF/DeletePolicyWCFExceptionMsgFault", Name="WCFExceptionMsg", Namespace="http://schemas.datacontract.org/2004/07/EncoreClientLibrary.Types")]
        void DeletePolicy(EncoreClientLibrary.Types.Policy policy);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IUserDataWCF/GetPolicy", ReplyAction="http://tempuri.org/IUserDataWCF/GetPolicyResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(EncoreClientLibrary.Types.WCFExceptionMsg), Action="http://tempuri.org/IUserDataWCF/GetPolicyWCFExceptionMsgFault", Name="WCFExceptionMsg", Namespace="http://schemas.datacontract.org/2004/07/EncoreClientLibrary.Types")]
        EncoreClientLibrary.Types.Policy GetPolicy(int iIDPolicy);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IUserDataWCF/GetPolicyByUniqueID", ReplyAction="http://tempuri.org/IUserDataWCF/GetPolicyByUniqueIDResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(EncoreClientLibrary.Types.WCFExceptionMsg), Action="http://tempuri.org/IUserDataWCF/GetPolicyByUniqueIDWCFExceptionMsgFault", Name="WCFExceptionMsg", Namespace="http://schemas.datacontract.org/2004/07/EncoreClientLibrary.Types")]
        EncoreClientLibrary.Types.Policy GetPolicyByUniqueID(string uniqueID);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IUserDataWCF/GetPolicyByName", ReplyAction="http://tempuri.org/IUserDataWCF/GetPolicyByNameResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(EncoreClientLibrary.Types.WCFExceptionMsg), Action="http://tempuri.org/IUserDataWCF/GetPolicyByNameWCFExceptionMsgFault", Name="WCFExceptionMsg", Namespace="http://schemas.datacontract.org/2004/07/EncoreClientLibrary.Types")]
        EncoreClientLibrary.Types.Policy GetPolicyByName(string strPolicyName);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IUserDataWCF/GetPolicyList", ReplyAction="http://tempuri.org/IUserDataWCF/GetPolicyListResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(EncoreClientLibrary.Types.WCFExceptionMsg), Action="http://tempuri.org/IUserDataWCF/GetPolicyListWCFExceptionMsgFault", Name="WCFExceptionMsg", Namespace="http://schemas.datacontract.org/2004/07/EncoreClientLibrary.Types")]
        EncoreClientLibrary.Types.Policy[] GetPolicyList();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IUserDataWCF/PolicyHasUsers", ReplyAction="http://tempuri.org/IUserDataWCF/PolicyHasUsersResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(EncoreClientLibrary.Types.WCFExceptionMsg), Action="http://tempuri.org/IUserDataWCF/PolicyHasUsersWCFExceptionMsgFault", Name="WCFExceptionMsg", Namespace="http://schemas.datacontract.org/2004/07/EncoreClientLibrary.Types")]
        bool PolicyHasUsers(EncoreClientLibrary.Types.Policy policy);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IUserDataWCF/SaveOutboundFilter", ReplyAction="http://tempuri.org/IUserDataWCF/SaveOutboundFilterResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(EncoreClientLibrary.Types.WCFExceptionMsg), Action="http://tempuri.org/IUserDataWCF/SaveOutboundFilterWCFExceptionMsgFault", Name="WCFExceptionMsg", Namespace="http://schemas.datacontract.org/2004/07/EncoreClientLibrary.Types")]
        void SaveOutboundFilter(EncoreClientLibrary.Types.OutboundFilter outboundFilter);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IUserDataWCF/DeleteOutboundFilter", ReplyAction="http://tempuri.org/IUserDataWCF/DeleteOutboundFilterResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(EncoreClientLibrary.Types.WCFExceptionMsg), Action="http://tempuri.org/IUserDataWCF/DeleteOutboundFilterWCFExceptionMsgFault", Name="WCFExceptionMsg", Namespace="http://schemas.datacontract.org/2004/07/EncoreClientLibrary.Types")]
        void DeleteOutboundFilter(EncoreClientLibrary.Types.OutboundFilter outboundFilter);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IUserDataWCF/GetOutboundFilter", ReplyAction="http://tempuri.org/IUserDataWCF/GetOutboundFilterResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(EncoreClientLibrary.Types.WCFExceptionMsg), Action="http://tempuri.org/IUserDataWCF/GetOutboundFilterWCFExceptionMsgFault", Name="WCFExceptionMsg", Namespace="http://schemas.datacontract.org/2004/07/EncoreClientLibrary.Types")]
        EncoreClientLibrary.Types.OutboundFilter GetOutboundFilter(int iIDOutboundFilter);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IUserDataWCF/GetOutboundFilterList", ReplyAction="http://tempuri.org/IUserDataWCF/GetOutboundFilterListResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(EncoreClientLibrary.Types.WCFExceptionMsg), Action="http://tempuri.org/IUserDataWCF/GetOutboundFilterListWCFExceptionMsgFault", Name="WCFExceptionMsg", Namespace="http://schemas.datacontract.org/2004/07/EncoreClientLibrary.Types")]
        EncoreClientLibrary.Types.OutboundFilter[] GetOutboundFilterList();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IUserDataWCF/OutboundFilterAddressAvailable", ReplyAction="http://tempuri.org/IUserDataWCF/OutboundFilterAddressAvailableResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(EncoreClientLibrary.Types.WCFExceptionMsg), Action="http://tempuri.org/IUserDataWCF/OutboundFilterAddressAvailableWCFExceptionMsgFault" +
            "", Name="WCFExceptionMsg", Namespace="http://schemas.datacontract.org/2004/07/EncoreClientLibrary.Types")]
        bool OutboundFilterAddressAvailable(string strAddress);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IUserDataWCF/AreRecipientsAllowed", ReplyAction="http://tempuri.org/IUserDataWCF/AreRecipientsAllowedResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(EncoreClientLibrary.Types.WCFExceptionMsg), Action="http://tempuri.org/IUserDataWCF/AreRecipientsAllowedWCFExceptionMsgFault", Name="WCFExceptionMsg", Namespace="http://schemas.datacontract.org/2004/07/EncoreClientLibrary.Types")]
        EncoreClientLibrary.Types.ClientDeliveryInstructions AreRecipientsAllowed(string strRecipients, int iSize);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IUserDataWCF/GetPolicyForSender", ReplyAction="http://tempuri.org/IUserDataWCF/GetPolicyForSenderResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(EncoreClientLibrary.Types.WCFExceptionMsg), Action="http://tempuri.org/IUserDataWCF/GetPolicyForSenderWCFExceptionMsgFault", Name="WCFExceptionMsg", Namespace="http://schemas.datacontract.org/2004/07/EncoreClientLibrary.Types")]
        EncoreClientLibrary.Types.Policy GetPolicyForSender(string strSender);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IUserDataWCF/IsEmailInUse", ReplyAction="http://tempuri.org/IUserDataWCF/IsEmailInUseResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(EncoreClientLibrary.Types.WCFExceptionMsg), Action="http://tempuri.org/IUserDataWCF/IsEmailInUseWCFExceptionMsgFault", Name="WCFExceptionMsg", Namespace="http://schemas.datacontract.org/2004/07/EncoreClientLibrary.Types")]
        bool IsEmailInUse(string strEmail);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IUserDataWCF/GetUserByID", ReplyAction="http://tempuri.org/IUserDataWCF/GetUserByIDResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(EncoreClientLibrary.Types.WCFExceptionMsg), Action="http://tempuri.org/IUserDataWCF/GetUserByIDWCFExceptionMsgFault", Name="WCFExceptionMsg", Namespace="http://schemas.datacontract.org/2004/07/EncoreClientLibrary.Types")]
        EncoreClientLibrary.Types.UserData GetUserByID(int IDUserData);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IUserDataWCF/GetUnEncryptedUserPasswordList", ReplyAction="http://tempuri.org/IUserDataWCF/GetUnEncryptedUserPasswordListResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(EncoreClientLibrary.Types.WCFExceptionMsg), Action="http://tempuri.org/IUserDataWCF/GetUnEncryptedUserPasswordListWCFExceptionMsgFault" +
            "", Name="WCFExceptionMsg", Namespace="http://schemas.datacontract.org/2004/07/EncoreClientLibrary.Types")]
        EncoreClientLibrary.Types.UserData[] GetUnEncryptedUserPasswordList();
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public interface IUserDataWCFCallback {
        
        [System.ServiceModel.OperationContractAttribute(IsOneWay=true, Action="http://tempuri.org/IUserDataWCF/OnGateway")]
        void OnGateway(EncoreClientLibrary.Types.EventTypeEnum eventType, EncoreClientLibrary.Types.EncoreClientGateway gateway);
        
        [System.ServiceModel.OperationContractAttribute(IsOneWay=true, Action="http://tempuri.org/IUserDataWCF/OnUserData")]
        void OnUserData(EncoreClientLibrary.Types.EventTypeEnum eventType, EncoreClientLibrary.Types.UserData userData);
        
        [System.ServiceModel.OperationContractAttribute(IsOneWay=true, Action="http://tempuri.org/IUserDataWCF/OnPolicy")]
        void OnPolicy(EncoreClientLibrary.Types.EventTypeEnum eventType, EncoreClientLibrary.Types.Policy policy);
        
        [System.ServiceModel.OperationContractAttribute(IsOneWay=true, Action="http://tempuri.org/IUserDataWCF/OnOutboundFilter")]
        void OnOutboundFilter(EncoreClientLibrary.Types.EventTypeEnum eventType, EncoreClientLibrary.Types.OutboundFilter outboundFilter);
    }
}

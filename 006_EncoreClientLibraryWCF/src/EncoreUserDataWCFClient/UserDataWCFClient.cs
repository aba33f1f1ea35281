namespace EncoreClientLibraryWCF.EncoreUserDataWCFClient {
    using EncoreClientLibrary.Types;
    
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public class UserDataWCFClient : System.ServiceModel.DuplexClientBase<IUserDataWCF>, IUserDataWCF {
        public UserDataWCFClient(System.ServiceModel.InstanceContext callbackInstance) : 
                base(callbackInstance) {
        }
        
        public UserDataWCFClient(System.ServiceModel.InstanceContext callbackInstance, string endpointConfigurationName) : 
                base(callbackInstance, endpointConfigurationName) {
        }
        
        public UserDataWCFClient(System.ServiceModel.InstanceContext callbackInstance, string endpointConfigurationName, string remoteAddress) : 
                base(callbackInstance, endpointConfigurationName, remoteAddress) {
        }
        
        public UserDataWCFClient(System.ServiceModel.InstanceContext callbackInstance, string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(callbackInstance, endpointConfigurationName, remoteAddress) {
        }
        
        public UserDataWCFClient(System.ServiceModel.InstanceContext callbackInstance, System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(callbackInstance, binding, remoteAddress) {
        }
        
        public bool Subscribe() {
            return base.Channel.Subscribe();
        }
        
        public bool Unsubscribe() {
            return base.Channel.Unsubscribe();
        }
        
        public bool AuthenticateUser(out string error, string userName, string password) {
            return base.Channel.AuthenticateUser(out error, userName, password);
        }
        
        public void SaveUser(UserData udUser) {
            base.Channel.SaveUser(udUser);
        }
        
        public void SaveUserQuiet(UserData udUser) {
            base.Channel.SaveUserQuiet(udUser);
        }
        
        public void DeleteUser(UserData udUser) {
            base.Channel.DeleteUser(udUser);
        }
        
        public UserData GetUser(string strUsername) {
            return base.Channel.GetUser(strUsername);
        }
        
        public UserData DetermineUser(string user) {
            return base.Channel.DetermineUser(user);
        }
        
        public bool GetUserFromEmailAddress(out UserData userData, string emailAddress) {
            return base.Channel.GetUserFromEmailAddress(out userData, emailAddress);
        }
        
        public UserData[] GetUserList() {
            return base.Channel.GetUserList();
        }
        
        public EmailData[] GetEmailList() {
            return base.Channel.GetEmailList();
        }
        
        public void SaveGateway(EncoreClientGateway gateway) {
            base.Channel.SaveGateway(gateway);
        }
        
        public void DeleteGateway(EncoreClientGateway gateway) {
            base.Channel.DeleteGateway(gateway);
        }
        
        public EncoreClientGateway GetGateway(string strGatewayName) {
            return base.Channel.GetGateway(strGatewayName);
        }
        
        public EncoreClientGateway GetGatewayByID(int IDEncoreClientGateway) {
            return base.Channel.GetGatewayByID(IDEncoreClientGateway);
        }
        
        public EncoreClientGateway[] GetGatewayList() {
            return base.Channel.GetGatewayList();
        }
        
        public bool GatewayHasUsers(EncoreClientGateway gateway) {
            return base.Channel.GatewayHasUsers(gateway);
        }
        
        public void SavePolicy(Policy policy) {
            base.Channel.SavePolicy(policy);
        }
        
        public void DeletePolicy(Policy policy) {
            base.Channel.DeletePolicy(policy);
        }
        
        public Policy GetPolicy(int iIDPolicy) {
            return base.Channel.GetPolicy(iIDPolicy);
        }
        
        public Policy GetPolicyByUniqueID(string uniqueID) {
            return base.Channel.GetPolicyByUniqueID(uniqueID);
        }
        
        public Policy GetPolicyByName(string strPolicyName) {
            return base.Channel.GetPolicyByName(strPolicyName);
        }
        
        public Policy[] GetPolicyList() {
            return base.Channel.GetPolicyList();
        }
        
        public bool PolicyHasUsers(Policy policy) {
            return base.Channel.PolicyHasUsers(policy);
        }
        
        public void SaveOutboundFilter(OutboundFilter outboundFilter) {
            base.Channel.SaveOutboundFilter(outboundFilter);
        }
        
        public void DeleteOutboundFilter(OutboundFilter outboundFilter) {
            base.Channel.DeleteOutboundFilter(outboundFilter);
        }
        
        public OutboundFilter GetOutboundFilter(int iIDOutboundFilter) {
            return base.Channel.GetOutboundFilter(iIDOutboundFilter);
        }
        
        public OutboundFilter[] GetOutboundFilterList() {
            return base.Channel.GetOutboundFilterList();
        }
        
        public bool OutboundFilterAddressAvailable(string strAddress) {
            return base.Channel.OutboundFilterAddressAvailable(strAddress);
        }
        
        public ClientDeliveryInstructions AreRecipientsAllowed(string strRecipients, int iSize) {
            return base.Channel.AreRecipientsAllowed(strRecipients, iSize);
        }
        
        public Policy GetPolicyForSender(string strSender) {
            return base.Channel.GetPolicyForSender(strSender);
        }
        
        public bool IsEmailInUse(string strEmail) {
            return base.Channel.IsEmailInUse(strEmail);
        }
        
        public UserData GetUserByID(int IDUserData) {
            return base.Channel.GetUserByID(IDUserData);
        }
        
        public UserData[] GetUnEncryptedUserPasswordList() {
            return base.Channel.GetUnEncryptedUserPasswordList();
        }
    }
}

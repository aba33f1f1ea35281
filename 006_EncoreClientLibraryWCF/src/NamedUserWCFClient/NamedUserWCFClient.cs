namespace EncoreClientLibraryWCF.NamedUserWCFClient {
    using EncoreClientLibrary.Types;
    using System.ServiceModel;
    using System.Threading.Tasks;
    using System.ComponentModel;
    
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public class NamedUserWCFClient : System.ServiceModel.DuplexClientBase<INamedUserWCF>, INamedUserWCF {
        
        public NamedUserWCFClient(System.ServiceModel.InstanceContext callbackInstance) : 
                base(callbackInstance) {
        }
        
        public NamedUserWCFClient(System.ServiceModel.InstanceContext callbackInstance, string endpointConfigurationName) : 
                base(callbackInstance, endpointConfigurationName) {
        }
        
        public NamedUserWCFClient(System.ServiceModel.InstanceContext callbackInstance, string endpointConfigurationName, string remoteAddress) : 
                base(callbackInstance, endpointConfigurationName, remoteAddress) {
        }
        
        public NamedUserWCFClient(System.ServiceModel.InstanceContext callbackInstance, string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(callbackInstance, endpointConfigurationName, remoteAddress) {
        }
        
        public NamedUserWCFClient(System.ServiceModel.InstanceContext callbackInstance, System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(callbackInstance, binding, remoteAddress) {
        }
        
        public ClientNamedUser[] GetNamedUsersList() {
            return base.Channel.GetNamedUsersList();
        }
        
        public Task<ClientNamedUser[]> GetNamedUsersListAsync() {
            return base.Channel.GetNamedUsersListAsync();
        }
        
        [EditorBrowsableAttribute(EditorBrowsableState.Advanced)]
        GetNamedUserFromEmailAddressResponse INamedUserWCF.GetNamedUserFromEmailAddress(GetNamedUserFromEmailAddressRequest request) {
            return base.Channel.GetNamedUserFromEmailAddress(request);
        }
        
        public bool GetNamedUserFromEmailAddress(string email, out ClientNamedUser namedUser) {
            GetNamedUserFromEmailAddressRequest inValue = new GetNamedUserFromEmailAddressRequest();
            inValue.email = email;
            GetNamedUserFromEmailAddressResponse retVal = ((INamedUserWCF)(this)).GetNamedUserFromEmailAddress(inValue);
            namedUser = retVal.namedUser;
            return retVal.GetNamedUserFromEmailAddressResult;
        }
        
        public Task<GetNamedUserFromEmailAddressResponse> GetNamedUserFromEmailAddressAsync(GetNamedUserFromEmailAddressRequest request) {
            return base.Channel.GetNamedUserFromEmailAddressAsync(request);
        }
        
        [EditorBrowsableAttribute(EditorBrowsableState.Advanced)]
        GetNamedUserResponse INamedUserWCF.GetNamedUser(GetNamedUserRequest request) {
            return base.Channel.GetNamedUser(request);
        }
        
        public bool GetNamedUser(string username, out ClientNamedUser namedUser) {
            GetNamedUserRequest inValue = new GetNamedUserRequest();
            inValue.username = username;
            GetNamedUserResponse retVal = ((INamedUserWCF)(this)).GetNamedUser(inValue);
            namedUser = retVal.namedUser;
            return retVal.GetNamedUserResult;
        }
        
        public Task<GetNamedUserResponse> GetNamedUserAsync(GetNamedUserRequest request) {
            return base.Channel.GetNamedUserAsync(request);
        }
        
        public ClientNamedUser GetNamedUserByID(int IDNamedUser) {
            return base.Channel.GetNamedUserByID(IDNamedUser);
        }
        
        public Task<ClientNamedUser> GetNamedUserByIDAsync(int IDNamedUser) {
            return base.Channel.GetNamedUserByIDAsync(IDNamedUser);
        }
        
        public ClientNamedUser GetNamedUserByUniqueID(string uniqueID) {
            return base.Channel.GetNamedUserByUniqueID(uniqueID);
        }
        
        public Task<ClientNamedUser> GetNamedUserByUniqueIDAsync(string uniqueID) {
            return base.Channel.GetNamedUserByUniqueIDAsync(uniqueID);
        }
        
        public bool AssignNamedUser(ClientNamedUser namedUser, ClientNamedUserEmail[] namedUserEmails, ClientNamedUserAssignment[] namedUserAssignments, UserData[] assignedOnboardUserData) {
            return base.Channel.AssignNamedUser(namedUser, namedUserEmails, namedUserAssignments, assignedOnboardUserData);
        }
        
        public Task<bool> AssignNamedUserAsync(ClientNamedUser namedUser, ClientNamedUserEmail[] namedUserEmails, ClientNamedUserAssignment[] namedUserAssignments, UserData[] assignedOnboardUserData) {
            return base.Channel.AssignNamedUserAsync(namedUser, namedUserEmails, namedUserAssignments, assignedOnboardUserData);
        }
        
        public bool UnassignNamedUser(ClientNamedUser namedUser, ClientNamedUserEmail[] namedUserEmails, ClientNamedUserAssignment[] namedUserAssignments) {
            return base.Channel.UnassignNamedUser(namedUser, namedUserEmails, namedUserAssignments);
        }
        
        public Task<bool> UnassignNamedUserAsync(ClientNamedUser namedUser, ClientNamedUserEmail[] namedUserEmails, ClientNamedUserAssignment[] namedUserAssignments) {
            return base.Channel.UnassignNamedUserAsync(namedUser, namedUserEmails, namedUserAssignments);
        }
        
        public bool UpdateNamedUser(ClientNamedUser namedUser, ClientNamedUserEmail[] namedUserEmails, ClientNamedUserAssignment[] namedUserAssignments, UserData[] assignedOnboardUserData) {
            return base.Channel.UpdateNamedUser(namedUser, namedUserEmails, namedUserAssignments, assignedOnboardUserData);
        }
        
        public Task<bool> UpdateNamedUserAsync(ClientNamedUser namedUser, ClientNamedUserEmail[] namedUserEmails, ClientNamedUserAssignment[] namedUserAssignments, UserData[] assignedOnboardUserData) {
            return base.Channel.UpdateNamedUserAsync(namedUser, namedUserEmails, namedUserAssignments, assignedOnboardUserData);
        }
        
        [EditorBrowsableAttribute(EditorBrowsableState.Advanced)]
        AuthenticateNamedUserResponse INamedUserWCF.AuthenticateNamedUser(AuthenticateNamedUserRequest request) {
            return base.Channel.AuthenticateNamedUser(request);
        }
        
        public bool AuthenticateNamedUser(string email, string password, out string error) {
            AuthenticateNamedUserRequest inValue = new AuthenticateNamedUserRequest();
            inValue.email = email;
            inValue.password = password;
            AuthenticateNamedUserResponse retVal = ((INamedUserWCF)(this)).AuthenticateNamedUser(inValue);
            error = retVal.error;
            return retVal.AuthenticateNamedUserResult;
        }
        
        public Task<AuthenticateNamedUserResponse> AuthenticateNamedUserAsync(AuthenticateNamedUserRequest request) {
            return base.Channel.AuthenticateNamedUserAsync(request);
        }
        
        public string[] GetNamedUserEmails(string uniqueID) {
            return base.Channel.GetNamedUserEmails(uniqueID);
        }
        
        public Task<string[]> GetNamedUserEmailsAsync(string uniqueID) {
            return base.Channel.GetNamedUserEmailsAsync(uniqueID);
        }
        
        public void CreateNamedUserEmailRoundCubeIdentity(string email, ClientNamedUser namedUser, UserData[] assignedOnboardUserData, string[] namedUserEmails) {
            base.Channel.CreateNamedUserEmailRoundCubeIdentity(email, namedUser, assignedOnboardUserData, namedUserEmails);
        }
        
        public Task CreateNamedUserEmailRoundCubeIdentityAsync(string email, ClientNamedUser namedUser, UserData[] assignedOnboardUserData, string[] namedUserEmails) {
            return base.Channel.CreateNamedUserEmailRoundCubeIdentityAsync(email, namedUser, assignedOnboardUserData, namedUserEmails);
        }
        
        public void DeleteNamedUserEmailFromRoundCube(string email) {
            base.Channel.DeleteNamedUserEmailFromRoundCube(email);
        }
        
        public Task DeleteNamedUserEmailFromRoundCubeAsync(string email) {
            return base.Channel.DeleteNamedUserEmailFromRoundCubeAsync(email);
        }
        
        public ClientNamedUserAssignment[] GetNamedUserAssignments(string uniqueID) {
            return base.Channel.GetNamedUserAssignments(uniqueID);
        }
        
        public Task<ClientNamedUserAssignment[]> GetNamedUserAssignmentsAsync(string uniqueID) {
            return base.Channel.GetNamedUserAssignmentsAsync(uniqueID);
        }
        
        public bool Subscribe() {
            return base.Channel.Subscribe();
        }
        
        public Task<bool> SubscribeAsync() {
            return base.Channel.SubscribeAsync();
        }
        
        public bool Unsubscribe() {
            return base.Channel.Unsubscribe();
        }
        
        public Task<bool> UnsubscribeAsync() {
            return base.Channel.UnsubscribeAsync();
        }
    }
}

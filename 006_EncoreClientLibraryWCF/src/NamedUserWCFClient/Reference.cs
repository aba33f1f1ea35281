namespace EncoreClientLibraryWCF.NamedUserWCFClient {
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(ConfigurationName="NamedUserWCFClient.INamedUserWCF", CallbackContract=typeof(EncoreClientLibraryWCF.NamedUserWCFClient.INamedUserWCFCallback))]
    public interface INamedUserWCF {
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/INamedUserOperations/GetNamedUsersList", ReplyAction="http://tempuri.org/INamedUserOperations/GetNamedUsersListResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(EncoreClientLibrary.Types.WCFExceptionMsg), Action="http://tempuri.org/INamedUserOperations/GetNamedUsersListWCFExceptionMsgFault", Name="WCFExceptionMsg", Namespace="http://schemas.datacontract.org/2004/07/EncoreClientLibrary.Types")]
        EncoreClientLibrary.Types.ClientNamedUser[] GetNamedUsersList();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/INamedUserOperations/GetNamedUsersList", ReplyAction="http://tempuri.org/INamedUserOperations/GetNamedUsersListResponse")]
        System.Threading.Tasks.Task<EncoreClientLibrary.Types.ClientNamedUser[]> GetNamedUsersListAsync();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/INamedUserOperations/GetNamedUserFromEmailAddress", ReplyAction="http://tempuri.org/INamedUserOperations/GetNamedUserFromEmailAddressResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(EncoreClientLibrary.Types.WCFExceptionMsg), Action="http://tempuri.org/INamedUserOperations/GetNamedUserFromEmailAddressWCFExceptionMs" +
            "gFault", Name="WCFExceptionMsg", Namespace="http://schemas.datacontract.org/2004/07/EncoreClientLibrary.Types")]
        EncoreClientLibraryWCF.NamedUserWCFClient.GetNamedUserFromEmailAddressResponse GetNamedUserFromEmailAddress(EncoreClientLibraryWCF.NamedUserWCFClient.GetNamedUserFromEmailAddressRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/INamedUserOperations/GetNamedUserFromEmailAddress", ReplyAction="http://tempuri.org/INamedUserOperations/GetNamedUserFromEmailAddressResponse")]
        System.Threading.Tasks.Task<EncoreClientLibraryWCF.NamedUserWCFClient.GetNamedUserFromEmailAddressResponse> GetNamedUserFromEmailAddressAsync(EncoreClientLibraryWCF.NamedUserWCFClient.GetNamedUserFromEmailAddressRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/INamedUserOperations/GetNamedUser", ReplyAction="http://tempuri.org/INamedUserOperations/GetNamedUserResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(EncoreClientLibrary.Types.WCFExceptionMsg), Action="http://tempuri.org/INamedUserOperations/GetNamedUserWCFExceptionMsgFault", Name="WCFExceptionMsg", Namespace="http://schemas.datacontract.org/2004/07/EncoreClientLibrary.Types")]
        EncoreClientLibraryWCF.NamedUserWCFClient.GetNamedUserResponse GetNamedUser(EncoreClientLibraryWCF.NamedUserWCFClient.GetNamedUserRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/INamedUserOperations/GetNamedUser", ReplyAction="http://tempuri.org/INamedUserOperations/GetNamedUserResponse")]
        System.Threading.Tasks.Task<EncoreClientLibraryWCF.NamedUserWCFClient.GetNamedUserResponse> GetNamedUserAsync(EncoreClientLibraryWCF.NamedUserWCFClient.GetNamedUserRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/INamedUserOperations/GetNamedUserByID", ReplyAction="http://tempuri.org/INamedUserOperations/GetNamedUserByIDResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(EncoreClientLibrary.Types.WCFExceptionMsg), Action="http://tempuri.org/INamedUserOperations/GetNamedUserByIDWCFExceptionMsgFault", Name="WCFExceptionMsg", Namespace="http://schemas.datacontract.org/2004/07/EncoreClientLibrary.Types")]
        EncoreClientLibrary.Types.ClientNamedUser GetNamedUserByID(int IDNamedUser);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/INamedUserOperations/GetNamedUserByID", ReplyAction="http://tempuri.org/INamedUserOperations/GetNamedUserByIDResponse")]
        System.Threading.Tasks.Task<EncoreClientLibrary.Types.ClientNamedUser> GetNamedUserByIDAsync(int IDNamedUser);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/INamedUserOperations/GetNamedUserByUniqueID", ReplyAction="http://tempuri.org/INamedUserOperations/GetNamedUserByUniqueIDResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(EncoreClientLibrary.Types.WCFExceptionMsg), Action="http://tempuri.org/INamedUserOperations/GetNamedUserByUniqueIDWCFExceptionMsgFault", Name="WCFExceptionMsg", Namespace="http://schemas.datacontract.org/2004/07/EncoreClientLibrary.Types")]
        EncoreClientLibrary.Types.ClientNamedUser GetNamedUserByUniqueID(string uniqueID);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/INamedUserOperations/GetNamedUserByUniqueID", ReplyAction="http://tempuri.org/INamedUserOperations/GetNamedUserByUniqueIDResponse")]
        System.Threading.Tasks.Task<EncoreClientLibrary.Types.ClientNamedUser> GetNamedUserByUniqueIDAsync(string uniqueID);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/INamedUserOperations/AssignNamedUser", ReplyAction="http://tempuri.org/INamedUserOperations/AssignNamedUserResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(EncoreClientLibrary.Types.WCFExceptionMsg), Action="http://tempuri.org/INamedUserOperations/AssignNamedUserWCFExceptionMsgFault", Name="WCFExceptionMsg", Namespace="http://schemas.datacontract.org/2004/07/EncoreClientLibrary.Types")]
        bool AssignNamedUser(EncoreClientLibrary.Types.ClientNamedUser namedUser, EncoreClientLibrary.Types.ClientNamedUserEmail[] namedUserEmails, EncoreClientLibrary.Types.ClientNamedUserAssignment[] namedUserAssignments, EncoreClientLibrary.Types.UserData[] assignedOnboardUserData);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/INamedUserOperations/AssignNamedUser", ReplyAction="http://tempuri.org/INamedUserOperations/AssignNamedUserResponse")]
        System.Threading.Tasks.Task<bool> AssignNamedUserAsync(EncoreClientLibrary.Types.ClientNamedUser namedUser, EncoreClientLibrary.Types.ClientNamedUserEmail[] namedUserEmails, EncoreClientLibrary.Types.ClientNamedUserAssignment[] namedUserAssignments, EncoreClientLibrary.Types.UserData[] assignedOnboardUserData);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/INamedUserOperations/UnassignNamedUser", ReplyAction="http://tempuri.org/INamedUserOperations/UnassignNamedUserResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(EncoreClientLibrary.Types.WCFExceptionMsg), Action="http://tempuri.org/INamedUserOperations/UnassignNamedUserWCFExceptionMsgFault", Name="WCFExceptionMsg", Namespace="http://schemas.datacontract.org/2004/07/EncoreClientLibrary.Types")]
        bool UnassignNamedUser(EncoreClientLibrary.Types.ClientNamedUser namedUser, EncoreClientLibrary.Types.ClientNamedUserEmail[] namedUserEmails, EncoreClientLibrary.Types.ClientNamedUserAssignment[] namedUserAssignments);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/INamedUserOperations/UnassignNamedUser", ReplyAction="http://tempuri.org/INamedUserOperations/UnassignNamedUserResponse")]
        System.Threading.Tasks.Task<bool> UnassignNamedUserAsync(EncoreClientLibrary.Types.ClientNamedUser namedUser, EncoreClientLibrary.Types.ClientNamedUserEmail[] namedUserEmails, EncoreClientLibrary.Types.ClientNamedUserAssignment[] namedUserAssignments);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/INamedUserOperations/UpdateNamedUser", ReplyAction="http://tempuri.org/INamedUserOperations/UpdateNamedUserResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(EncoreClientLibrary.Types.WCFExceptionMsg), Action="http://tempuri.org/INamedUserOperations/UpdateNamedUserWCFExceptionMsgFault", Name="WCFExceptionMsg", Namespace="http://schemas.datacontract.org/2004/07/EncoreClientLibrary.Types")]
        bool UpdateNamedUser(EncoreClientLibrary.Types.ClientNamedUser namedUser, EncoreClientLibrary.Types.ClientNamedUserEmail[] namedUserEmails, EncoreClientLibrary.Types.ClientNamedUserAssignment[] namedUserAssignments, EncoreClientLibrary.Types.UserData[] assignedOnboardUserData);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/INamedUserOperations/UpdateNamedUser", ReplyAction="http://tempuri.org/INamedUserOperations/UpdateNamedUserResponse")]
        System.Threading.Tasks.Task<bool> UpdateNamedUserAsync(EncoreClientLibrary.Types.ClientNamedUser namedUser, EncoreClientLibrary.Types.ClientNamedUserEmail[] namedUserEmails, EncoreClientLibrary.Types.ClientNamedUserAssignment[] namedUserAssignments, EncoreClientLibrary.Types.UserData[] assignedOnboardUserData);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/INamedUserOperations/AuthenticateNamedUser", ReplyAction="http://tempuri.org/INamedUserOperations/AuthenticateNamedUserResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(EncoreClientLibrary.Types.WCFExceptionMsg), Action="http://tempuri.org/INamedUserOperations/AuthenticateNamedUserWCFExceptionMsgFault", Name="WCFExceptionMsg", Namespace="http://schemas.datacontract.org/2004/07/EncoreClientLibrary.Types")]
        EncoreClientLibraryWCF.NamedUserWCFClient.AuthenticateNamedUserResponse AuthenticateNamedUser(EncoreClientLibraryWCF.NamedUserWCFClient.AuthenticateNamedUserRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/INamedUserOperations/AuthenticateNamedUser", ReplyAction="http://tempuri.org/INamedUserOperations/AuthenticateNamedUserResponse")]
        System.Threading.Tasks.Task<EncoreClientLibraryWCF.NamedUserWCFClient.AuthenticateNamedUserResponse> AuthenticateNamedUserAsync(EncoreClientLibraryWCF.NamedUserWCFClient.AuthenticateNamedUserRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/INamedUserOperations/GetNamedUserEmails", ReplyAction="http://tempuri.org/INamedUserOperations/GetNamedUserEmailsResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(EncoreClientLibrary.Types.WCFExceptionMsg), Action="http://tempuri.org/INamedUserOperations/GetNamedUserEmailsWCFExceptionMsgFault", Name="WCFExceptionMsg", Namespace="http://schemas.datacontract.org/2004/07/EncoreClientLibrary.Types")]
        string[] GetNamedUserEmails(string uniqueID);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/INamedUserOperations/GetNamedUserEmails", ReplyAction="http://tempuri.org/INamedUserOperations/GetNamedUserEmailsResponse")]
        System.Threading.Tasks.Task<string[]> GetNamedUserEmailsAsync(string uniqueID);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/INamedUserOperations/CreateNamedUserEmailRoundCubeIdentity", ReplyAction="http://tempuri.org/INamedUserOperations/CreateNamedUserEmailRoundCubeIdentityResponse" +
            "")]
        [System.ServiceModel.FaultContractAttribute(typeof(EncoreClientLibrary.Types.WCFExceptionMsg), Action="http://tempuri.org/INamedUserOperations/CreateNamedUserEmailRoundCubeIdentityWCFExceptio" +
            "nMsgFault", Name="WCFExceptionMsg", Namespace="http://schemas.datacontract.org/2004/07/EncoreClientLibrary.Types")]
        void CreateNamedUserEmailRoundCubeIdentity(string email, EncoreClientLibrary.Types.ClientNamedUser namedUser, EncoreClientLibrary.Types.UserData[] assignedOnboardUserData, string[] namedUserEmails);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/INamedUserOperations/CreateNamedUserEmailRoundCubeIdentity", ReplyAction="http://tempuri.org/INamedUserOperations/CreateNamedUserEmailRoundCubeIdentityResponse" +
            "")]
        System.Threading.Tasks.Task CreateNamedUserEmailRoundCubeIdentityAsync(string email, EncoreClientLibrary.Types.ClientNamedUser namedUser, EncoreClientLibrary.Types.UserData[] assignedOnboardUserData, string[] namedUserEmails);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/INamedUserOperations/DeleteNamedUserEmailFromRoundCube", ReplyAction="http://tempuri.org/INamedUserOperations/DeleteNamedUserEmailFromRoundCubeResponse" +
            "")]
        [System.ServiceModel.FaultContractAttribute(typeof(EncoreClientLibrary.Types.WCFExceptionMsg), Action="http://tempuri.org/INamedUserOperations/DeleteNamedUserEmailFromRoundCubeWCFExceptio" +
            "nMsgFault", Name="WCFExceptionMsg", Namespace="http://schemas.datacontract.org/2004/07/EncoreClientLibrary.Types")]
        void DeleteNamedUserEmailFromRoundCube(string email);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/INamedUserOperations/DeleteNamedUserEmailFromRoundCube", ReplyAction="http://tempuri.org/INamedUserOperations/DeleteNamedUserEmailFromRoundCubeResponse" +
            "")]
        System.Threading.Tasks.Task DeleteNamedUserEmailFromRoundCubeAsync(string email);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/INamedUserOperations/GetNamedUserAssignments", ReplyAction="http://tempuri.org/INamedUserOperations/GetNamedUserAssignmentsResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(EncoreClientLibrary.Types.WCFExceptionMsg), Action="http://tempuri.org/INamedUserOperations/GetNamedUserAssignmentsWCFExceptionMsgFault", Name="WCFExceptionMsg", Namespace="http://schemas.datacontract.org/2004/07/EncoreClientLibrary.Types")]
        EncoreClientLibrary.Types.ClientNamedUserAssignment[] GetNamedUserAssignments(string uniqueID);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/INamedUserOperations/GetNamedUserAssignments", ReplyAction="http://tempuri.org/INamedUserOperations/GetNamedUserAssignmentsResponse")]
        System.Threading.Tasks.Task<EncoreClientLibrary.Types.ClientNamedUserAssignment[]> GetNamedUserAssignmentsAsync(string uniqueID);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/INamedUserWCF/Subscribe", ReplyAction="http://tempuri.org/INamedUserWCF/SubscribeResponse")]
        bool Subscribe();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/INamedUserWCF/Subscribe", ReplyAction="http://tempuri.org/INamedUserWCF/SubscribeResponse")]
        System.Threading.Tasks.Task<bool> SubscribeAsync();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/INamedUserWCF/Unsubscribe", ReplyAction="http://tempuri.org/INamedUserWCF/UnsubscribeResponse")]
        bool Unsubscribe();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/INamedUserWCF/Unsubscribe", ReplyAction="http://tempuri.org/INamedUserWCF/UnsubscribeResponse")]
        System.Threading.Tasks.Task<bool> UnsubscribeAsync();
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public interface INamedUserWCFCallback {
        
        [System.ServiceModel.OperationContractAttribute(IsOneWay=true, Action="http://tempuri.org/INamedUserWCF/OnNamedUser")]
        void OnNamedUser(EncoreClientLibrary.Types.EventTypeEnum eventType, EncoreClientLibrary.Types.ClientNamedUser namedUser);
    }
}

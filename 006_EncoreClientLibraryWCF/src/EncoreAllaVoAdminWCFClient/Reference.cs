namespace EncoreClientLibraryWCF.EncoreAllaVoAdminWCFClient {
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(ConfigurationName="EncoreAllaVoAdminWCFClient.IAllaVoControlWCF")]
    public interface IAllaVoControlWCF {
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IAllaVoControlWCF/CreateDatabase", ReplyAction="http://tempuri.org/IAllaVoControlWCF/CreateDatabaseResponse")]
        void CreateDatabase(string authToken, string dbDirBase64Encoded, string databaseFileName);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IAllaVoControlWCF/CreateUser", ReplyAction="http://tempuri.org/IAllaVoControlWCF/CreateUserResponse")]
        void CreateUser(string authToken, AllaVoAdminLibrary.Types.AllaVoUser userData);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IAllaVoControlWCF/UpdateUser", ReplyAction="http://tempuri.org/IAllaVoControlWCF/UpdateUserResponse")]
        void UpdateUser(string authToken, AllaVoAdminLibrary.Types.AllaVoUser userData);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IAllaVoControlWCF/DeleteUser", ReplyAction="http://tempuri.org/IAllaVoControlWCF/DeleteUserResponse")]
        void DeleteUser(string authToken, string userName);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IAllaVoControlWCF/UpdateUserData", ReplyAction="http://tempuri.org/IAllaVoControlWCF/UpdateUserDataResponse")]
        void UpdateUserData(string authToken, System.Collections.Generic.List<AllaVoAdminLibrary.Types.AllaVoUser> userDataList);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IAllaVoControlWCF/AddAddressBookEntries", ReplyAction="http://tempuri.org/IAllaVoControlWCF/AddAddressBookEntriesResponse")]
        void AddAddressBookEntries(string authToken, System.Collections.Generic.List<AllaVoAdminLibrary.Types.AllaVoAddressBookEntry> addBookEntryList);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IAllaVoControlWCF/GetUnsynchedAddressBookEntries", ReplyAction="http://tempuri.org/IAllaVoControlWCF/GetUnsynchedAddressBookEntriesResponse")]
        System.Collections.Generic.List<AllaVoAdminLibrary.Types.AllaVoAddressBookEntry> GetUnsynchedAddressBookEntries(string authToken);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IAllaVoControlWCF/SetDebugLoggingInfo", ReplyAction="http://tempuri.org/IAllaVoControlWCF/SetDebugLoggingInfoResponse")]
        void SetDebugLoggingInfo(string LoggingDir, int logLevel);
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public class AllaVoControlWCFClient : System.ServiceModel.ClientBase<EncoreClientLibraryWCF.EncoreAllaVoAdminWCFClient.IAllaVoControlWCF>, EncoreClientLibraryWCF.EncoreAllaVoAdminWCFClient.IAllaVoControlWCF {
        
        public AllaVoControlWCFClient() {
        }
        
        public AllaVoControlWCFClient(string endpointConfigurationName) : 
                base(endpointConfigurationName) {
        }
        
        public AllaVoControlWCFClient(string endpointConfigurationName, string remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public AllaVoControlWCFClient(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public AllaVoControlWCFClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {
        }
        
        public void CreateDatabase(string authToken, string dbDirBase64Encoded, string databaseFileName) {
            base.Channel.CreateDatabase(authToken, dbDirBase64Encoded, databaseFileName);
        }
        
        public void CreateUser(string authToken, AllaVoAdminLibrary.Types.AllaVoUser userData) {
            base.Channel.CreateUser(authToken, userData);
        }
        
        public void UpdateUser(string authToken, AllaVoAdminLibrary.Types.AllaVoUser userData) {
            base.Channel.UpdateUser(authToken, userData);
        }
        
        public void DeleteUser(string authToken, string userName) {
            base.Channel.DeleteUser(authToken, userName);
        }
        
        public void UpdateUserData(string authToken, System.Collections.Generic.List<AllaVoAdminLibrary.Types.AllaVoUser> userDataList) {
            base.Channel.UpdateUserData(authToken, userDataList);
        }
        
        public void AddAddressBookEntries(string authToken, System.Collections.Generic.List<AllaVoAdminLibrary.Types.AllaVoAddressBookEntry> addBookEntryList) {
            base.Channel.AddAddressBookEntries(authToken, addBookEntryList);
        }
        
        public System.Collections.Generic.List<AllaVoAdminLibrary.Types.AllaVoAddressBookEntry> GetUnsynchedAddressBookEntries(string authToken) {
            return base.Channel.GetUnsynchedAddressBookEntries(authToken);
        }

        public void SetDebugLoggingInfo(string LoggingDir, int logLevel) {
            base.Channel.SetDebugLoggingInfo(LoggingDir, logLevel);
        }
    }
}

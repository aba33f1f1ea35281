namespace EncoreClientLibraryWCF.GpsDataWCFClient {
    using System;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(ConfigurationName="GpsDataWCFClient.IGpsDataWCF", CallbackContract=typeof(EncoreClientLibraryWCF.GpsDataWCFClient.IGpsDataWCFCallback))]
    public interface IGpsDataWCF {
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IGpsDataOperations/SaveGpsEntry", ReplyAction="http://tempuri.org/IGpsDataOperations/SaveGpsEntryResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(EncoreClientLibrary.Types.WCFExceptionMsg), Action="http://tempuri.org/IGpsDataOperations/SaveGpsEntryWCFExceptionMsgFault", Name="WCFExceptionMsg", Namespace="http://schemas.datacontract.org/2004/07/EncoreClientLibrary.Types")]
        int SaveGpsEntry(EncoreClientLibrary.Types.GPSEntryClient tGpsEntry);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IGpsDataOperations/DeleteGpsEntry", ReplyAction="http://tempuri.org/IGpsDataOperations/DeleteGpsEntryResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(EncoreClientLibrary.Types.WCFExceptionMsg), Action="http://tempuri.org/IGpsDataOperations/DeleteGpsEntryWCFExceptionMsgFault", Name="WCFExceptionMsg", Namespace="http://schemas.datacontract.org/2004/07/EncoreClientLibrary.Types")]
        void DeleteGpsEntry(int idGpsEntry);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IGpsDataOperations/DeleteOldGpsEntries", ReplyAction="http://tempuri.org/IGpsDataOperations/DeleteOldGpsEntriesResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(EncoreClientLibrary.Types.WCFExceptionMsg), Action="http://tempuri.org/IGpsDataOperations/DeleteOldGpsEntriesWCFExceptionMsgFault", Name="WCFExceptionMsg", Namespace="http://schemas.datacontract.org/2004/07/EncoreClientLibrary.Types")]
        void DeleteOldGpsEntries(System.DateTime toTimeDate);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IGpsDataOperations/GetGpsEntryByID", ReplyAction="http://tempuri.org/IGpsDataOperations/GetGpsEntryByIDResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(EncoreClientLibrary.Types.WCFExceptionMsg), Action="http://tempuri.org/IGpsDataOperations/GetGpsEntryByIDWCFExceptionMsgFault", Name="WCFExceptionMsg", Namespace="http://schemas.datacontract.org/2004/07/EncoreClientLibrary.Types")]
        EncoreClientLibrary.Types.GPSEntryClient GetGpsEntryByID(int idGpsEntry);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IGpsDataOperations/GetGpsEntryList", ReplyAction="http://tempuri.org/IGpsDataOperations/GetGpsEntryListResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(EncoreClientLibrary.Types.WCFExceptionMsg), Action="http://tempuri.org/IGpsDataOperations/GetGpsEntryListWCFExceptionMsgFault", Name="WCFExceptionMsg", Namespace="http://schemas.datacontract.org/2004/07/EncoreClientLibrary.Types")]
        EncoreClientLibrary.Types.GPSEntryClient[] GetGpsEntryList();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IGpsDataOperations/GetGpsEntryListoSendToServer", ReplyAction="http://tempuri.org/IGpsDataOperations/GetGpsEntryListoSendToServerResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(EncoreClientLibrary.Types.WCFExceptionMsg), Action="http://tempuri.org/IGpsDataOperations/GetGpsEntryListoSendToServerWCFExceptionMsgFault", Name="WCFExceptionMsg", Namespace="http://schemas.datacontract.org/2004/07/EncoreClientLibrary.Types")]
        EncoreClientLibrary.Types.GPSEntryClient[] GetGpsEntryListoSendToServer();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IGpsDataOperations/GetGpsEntryByDate", ReplyAction="http://tempuri.org/IGpsDataOperations/GetGpsEntryByDateResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(EncoreClientLibrary.Types.WCFExceptionMsg), Action="http://tempuri.org/IGpsDataOperations/GetGpsEntryByDateWCFExceptionMsgFault", Name="WCFExceptionMsg", Namespace="http://schemas.datacontract.org/2004/07/EncoreClientLibrary.Types")]
        EncoreClientLibrary.Types.GPSEntryClient[] GetGpsEntryByDate(System.DateTime fromTimeDate, System.DateTime toTimeDate);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IGpsDataOperations/GetLastEntry", ReplyAction="http://tempuri.org/IGpsDataOperations/GetLastEntryResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(EncoreClientLibrary.Types.WCFExceptionMsg), Action="http://tempuri.org/IGpsDataOperations/GetLastEntryWCFExceptionMsgFault", Name="WCFExceptionMsg", Namespace="http://schemas.datacontract.org/2004/07/EncoreClientLibrary.Types")]
        EncoreClientLibrary.Types.GPSEntryClient GetLastEntry();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IGpsDataWCF/Subscribe", ReplyAction="http://tempuri.org/IGpsDataWCF/SubscribeResponse")]
        bool Subscribe();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IGpsDataWCF/Unsubscribe", ReplyAction="http://tempuri.org/IGpsDataWCF/UnsubscribeResponse")]
        bool Unsubscribe();
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public interface IGpsDataWCFCallback {
        
        [System.ServiceModel.OperationContractAttribute(IsOneWay=true, Action="http://tempuri.org/IGpsDataWCF/OnGpsData")]
        void OnGpsData(EncoreClientLibrary.Types.EventTypeEnum eventType, EncoreClientLibrary.Types.GPSEntryClient gpsEntryClient);
    }
}

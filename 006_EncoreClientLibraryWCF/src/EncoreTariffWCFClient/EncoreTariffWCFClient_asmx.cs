namespace EncoreClientLibraryWCF.EncoreTariffWCFClient {
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(ConfigurationName="EncoreTariffWCFClient.ITariffWCF", CallbackContract=typeof(ITariffWCFCallback))]
    public interface ITariffWCF {
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ITariffOperations/SaveTariff", ReplyAction="http://tempuri.org/ITariffOperations/SaveTariffResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(EncoreClientLibrary.Types.WCFExceptionMsg), Action="http://tempuri.org/ITariffOperations/SaveTariffWCFExceptionMsgFault", Name="WCFExceptionMsg", Namespace="http://schemas.datacontract.org/2004/07/EncoreClientLibrary.Types")]
        int SaveTariff(EncoreClientLibrary.Types.Tariff tTariff);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ITariffOperations/SaveTariffOnly", ReplyAction="http://tempuri.org/ITariffOperations/SaveTariffOnlyResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(EncoreClientLibrary.Types.WCFExceptionMsg), Action="http://tempuri.org/ITariffOperations/SaveTariffOnlyWCFExceptionMsgFault", Name="WCFExceptionMsg", Namespace="http://schemas.datacontract.org/2004/07/EncoreClientLibrary.Types")]
        int SaveTariffOnly(EncoreClientLibrary.Types.Tariff tTariff);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ITariffOperations/DeleteTariff", ReplyAction="http://tempuri.org/ITariffOperations/DeleteTariffResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(EncoreClientLibrary.Types.WCFExceptionMsg), Action="http://tempuri.org/ITariffOperations/DeleteTariffWCFExceptionMsgFault", Name="WCFExceptionMsg", Namespace="http://schemas.datacontract.org/2004/07/EncoreClientLibrary.Types")]
        void DeleteTariff(int idTariff);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ITariffOperations/DeleteTariffOnly", ReplyAction="http://tempuri.org/ITariffOperations/DeleteTariffOnlyResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(EncoreClientLibrary.Types.WCFExceptionMsg), Action="http://tempuri.org/ITariffOperations/DeleteTariffOnlyWCFExceptionMsgFault", Name="WCFExceptionMsg", Namespace="http://schemas.datacontract.org/2004/07/EncoreClientLibrary.Types")]
        void DeleteTariffOnly(int idTariff);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ITariffOperations/GetTariffByUniqueID", ReplyAction="http://tempuri.org/ITariffOperations/GetTariffByUniqueIDResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(EncoreClientLibrary.Types.WCFExceptionMsg), Action="http://tempuri.org/ITariffOperations/GetTariffByUniqueIDWCFExceptionMsgFault", Name="WCFExceptionMsg", Namespace="http://schemas.datacontract.org/2004/07/EncoreClientLibrary.Types")]
        EncoreClientLibrary.Types.Tariff GetTariffByUniqueID(string uniqueID);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ITariffOperations/GetTariffList", ReplyAction="http://tempuri.org/ITariffOperations/GetTariffListResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(EncoreClientLibrary.Types.WCFExceptionMsg), Action="http://tempuri.org/ITariffOperations/GetTariffListWCFExceptionMsgFault", Name="WCFExceptionMsg", Namespace="http://schemas.datacontract.org/2004/07/EncoreClientLibrary.Types")]
        EncoreClientLibrary.Types.Tariff[] GetTariffList(int iIDMailbox);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ITariffWCF/Subscribe", ReplyAction="http://tempuri.org/ITariffWCF/SubscribeResponse")]
        bool Subscribe();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ITariffWCF/Unsubscribe", ReplyAction="http://tempuri.org/ITariffWCF/UnsubscribeResponse")]
        bool Unsubscribe();
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public interface ITariffWCFCallback {
        
        [System.ServiceModel.OperationContractAttribute(IsOneWay=true, Action="http://tempuri.org/ITariffWCF/OnTariff")]
        void OnTariff(EncoreClientLibrary.Types.EventTypeEnum eventType, EncoreClientLibrary.Types.Tariff tTariff);
    }
}

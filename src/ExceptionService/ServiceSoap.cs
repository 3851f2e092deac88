namespace Object_Desktop_Manager.ExceptionService {
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(Namespace="https://secure.jalmetro.com/smartexception", ConfigurationName="ExceptionService.ServiceSoap")]
    public interface ServiceSoap {
        
        [System.ServiceModel.OperationContractAttribute(Action="https://secure.jalmetro.com/smartexception/LogException", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        Object_Desktop_Manager.ExceptionService.LogExceptionResponseInfo LogException(Object_Desktop_Manager.ExceptionService.ExceptionData Exception);
        
        [System.ServiceModel.OperationContractAttribute(Action="https://secure.jalmetro.com/smartexception/LogException", ReplyAction="*")]
        System.Threading.Tasks.Task<Object_Desktop_Manager.ExceptionService.LogExceptionResponseInfo> LogExceptionAsync(Object_Desktop_Manager.ExceptionService.ExceptionData Exception);
    }
}

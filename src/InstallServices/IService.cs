namespace Object_Desktop_Manager.InstallServices {
    
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(ConfigurationName="InstallServices.IService")]
    public interface IService {
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IService/GetActiveSkuRegistration", ReplyAction="http://tempuri.org/IService/GetActiveSkuRegistrationResponse")]
        Object_Desktop_Manager.InstallServices.GetActiveSkuRegistrationResponse GetActiveSkuRegistration(Object_Desktop_Manager.InstallServices.GetActiveSkuRegistrationRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IService/GetActiveSkuRegistration", ReplyAction="http://tempuri.org/IService/GetActiveSkuRegistrationResponse")]
        System.Threading.Tasks.Task<Object_Desktop_Manager.InstallServices.GetActiveSkuRegistrationResponse> GetActiveSkuRegistrationAsync(Object_Desktop_Manager.InstallServices.GetActiveSkuRegistrationRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IService/GetProductInstallInfo", ReplyAction="http://tempuri.org/IService/GetProductInstallInfoResponse")]
        Object_Desktop_Manager.InstallServices.ProductInstallInfoResponse GetProductInstallInfo(Object_Desktop_Manager.InstallServices.ProductInstallInfoRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IService/GetProductInstallInfo", ReplyAction="http://tempuri.org/IService/GetProductInstallInfoResponse")]
        System.Threading.Tasks.Task<Object_Desktop_Manager.InstallServices.ProductInstallInfoResponse> GetProductInstallInfoAsync(Object_Desktop_Manager.InstallServices.ProductInstallInfoRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IService/GetProductInstallInfo_v4", ReplyAction="http://tempuri.org/IService/GetProductInstallInfo_v4Response")]
        Object_Desktop_Manager.InstallServices.ProductInstallInfoResponse GetProductInstallInfo_v4(Object_Desktop_Manager.InstallServices.ProductInstallInfoRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IService/GetProductInstallInfo_v4", ReplyAction="http://tempuri.org/IService/GetProductInstallInfo_v4Response")]
        System.Threading.Tasks.Task<Object_Desktop_Manager.InstallServices.ProductInstallInfoResponse> GetProductInstallInfo_v4Async(Object_Desktop_Manager.InstallServices.ProductInstallInfoRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IService/GetSubscriptionInfo", ReplyAction="http://tempuri.org/IService/GetSubscriptionInfoResponse")]
        Object_Desktop_Manager.InstallServices.SubscriptionInfoResponse GetSubscriptionInfo(Object_Desktop_Manager.InstallServices.SubscriptionInfoRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IService/GetSubscriptionInfo", ReplyAction="http://tempuri.org/IService/GetSubscriptionInfoResponse")]
        System.Threading.Tasks.Task<Object_Desktop_Manager.InstallServices.SubscriptionInfoResponse> GetSubscriptionInfoAsync(Object_Desktop_Manager.InstallServices.SubscriptionInfoRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IService/ListRegistrations", ReplyAction="http://tempuri.org/IService/ListRegistrationsResponse")]
        Object_Desktop_Manager.InstallServices.ListRegistrationsResponse ListRegistrations(Object_Desktop_Manager.InstallServices.ListRegistrationsRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IService/ListRegistrations", ReplyAction="http://tempuri.org/IService/ListRegistrationsResponse")]
        System.Threading.Tasks.Task<Object_Desktop_Manager.InstallServices.ListRegistrationsResponse> ListRegistrationsAsync(Object_Desktop_Manager.InstallServices.ListRegistrationsRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IService/ListSkuPackageInstallInfo", ReplyAction="http://tempuri.org/IService/ListSkuPackageInstallInfoResponse")]
        Object_Desktop_Manager.InstallServices.ListSkuPackageInstallInfoResponse ListSkuPackageInstallInfo(Object_Desktop_Manager.InstallServices.ListSkuPackageInstallInfoRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IService/ListSkuPackageInstallInfo", ReplyAction="http://tempuri.org/IService/ListSkuPackageInstallInfoResponse")]
        System.Threading.Tasks.Task<Object_Desktop_Manager.InstallServices.ListSkuPackageInstallInfoResponse> ListSkuPackageInstallInfoAsync(Object_Desktop_Manager.InstallServices.ListSkuPackageInstallInfoRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IService/RegisterProduct", ReplyAction="http://tempuri.org/IService/RegisterProductResponse")]
        Object_Desktop_Manager.InstallServices.RegisterProductResponse RegisterProduct(Object_Desktop_Manager.InstallServices.RegisterProductRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IService/RegisterProduct", ReplyAction="http://tempuri.org/IService/RegisterProductResponse")]
        System.Threading.Tasks.Task<Object_Desktop_Manager.InstallServices.RegisterProductResponse> RegisterProductAsync(Object_Desktop_Manager.InstallServices.RegisterProductRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IService/ListProducts", ReplyAction="http://tempuri.org/IService/ListProductsResponse")]
        Object_Desktop_Manager.InstallServices.ProductListResponse ListProducts(Object_Desktop_Manager.InstallServices.ProductListRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IService/ListProducts", ReplyAction="http://tempuri.org/IService/ListProductsResponse")]
        System.Threading.Tasks.Task<Object_Desktop_Manager.InstallServices.ProductListResponse> ListProductsAsync(Object_Desktop_Manager.InstallServices.ProductListRequest request);
    }
}

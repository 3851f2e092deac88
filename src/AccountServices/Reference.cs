namespace Object_Desktop_Manager.AccountServices {
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(ConfigurationName="AccountServices.IService")]
    public interface IService {
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IService/Authenticate", ReplyAction="http://tempuri.org/IService/AuthenticateResponse")]
        Object_Desktop_Manager.AccountServices.AuthenticateResponse Authenticate(Object_Desktop_Manager.AccountServices.AuthenticateRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IService/Authenticate", ReplyAction="http://tempuri.org/IService/AuthenticateResponse")]
        System.Threading.Tasks.Task<Object_Desktop_Manager.AccountServices.AuthenticateResponse> AuthenticateAsync(Object_Desktop_Manager.AccountServices.AuthenticateRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IService/CheckUser", ReplyAction="http://tempuri.org/IService/CheckUserResponse")]
        Object_Desktop_Manager.AccountServices.CheckUserNameResponse CheckUser(Object_Desktop_Manager.AccountServices.CheckUserNameRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IService/CheckUser", ReplyAction="http://tempuri.org/IService/CheckUserResponse")]
        System.Threading.Tasks.Task<Object_Desktop_Manager.AccountServices.CheckUserNameResponse> CheckUserAsync(Object_Desktop_Manager.AccountServices.CheckUserNameRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IService/CreateAccount", ReplyAction="http://tempuri.org/IService/CreateAccountResponse")]
        Object_Desktop_Manager.AccountServices.CreateAccountResponse CreateAccount(Object_Desktop_Manager.AccountServices.CreateAccountRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IService/CreateAccount", ReplyAction="http://tempuri.org/IService/CreateAccountResponse")]
        System.Threading.Tasks.Task<Object_Desktop_Manager.AccountServices.CreateAccountResponse> CreateAccountAsync(Object_Desktop_Manager.AccountServices.CreateAccountRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IService/GetAccountStatus", ReplyAction="http://tempuri.org/IService/GetAccountStatusResponse")]
        Object_Desktop_Manager.AccountServices.GetAccountStatusResponse GetAccountStatus(Object_Desktop_Manager.AccountServices.GetAccountStatusRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IService/GetAccountStatus", ReplyAction="http://tempuri.org/IService/GetAccountStatusResponse")]
        System.Threading.Tasks.Task<Object_Desktop_Manager.AccountServices.GetAccountStatusResponse> GetAccountStatusAsync(Object_Desktop_Manager.AccountServices.GetAccountStatusRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IService/GetUserToken", ReplyAction="http://tempuri.org/IService/GetUserTokenResponse")]
        Object_Desktop_Manager.AccountServices.UserTokenResponse GetUserToken(string userNameOrEmailAddress, string password);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IService/GetUserToken", ReplyAction="http://tempuri.org/IService/GetUserTokenResponse")]
        System.Threading.Tasks.Task<Object_Desktop_Manager.AccountServices.UserTokenResponse> GetUserTokenAsync(string userNameOrEmailAddress, string password);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IService/GetODNTUserToken", ReplyAction="http://tempuri.org/IService/GetODNTUserTokenResponse")]
        Object_Desktop_Manager.AccountServices.UserTokenResponse GetODNTUserToken(string emailAddress, string productKey);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IService/GetODNTUserToken", ReplyAction="http://tempuri.org/IService/GetODNTUserTokenResponse")]
        System.Threading.Tasks.Task<Object_Desktop_Manager.AccountServices.UserTokenResponse> GetODNTUserTokenAsync(string emailAddress, string productKey);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IService/GetSDCAccountInfo", ReplyAction="http://tempuri.org/IService/GetSDCAccountInfoResponse")]
        Object_Desktop_Manager.AccountServices.SDCAccountInfoResponse GetSDCAccountInfo(string userToken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IService/GetSDCAccountInfo", ReplyAction="http://tempuri.org/IService/GetSDCAccountInfoResponse")]
        System.Threading.Tasks.Task<Object_Desktop_Manager.AccountServices.SDCAccountInfoResponse> GetSDCAccountInfoAsync(string userToken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IService/SendEmailValidation", ReplyAction="http://tempuri.org/IService/SendEmailValidationResponse")]
        Object_Desktop_Manager.AccountServices.SendEmailValidationResponse SendEmailValidation(Object_Desktop_Manager.AccountServices.SendEmailValidationRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IService/SendEmailValidation", ReplyAction="http://tempuri.org/IService/SendEmailValidationResponse")]
        System.Threading.Tasks.Task<Object_Desktop_Manager.AccountServices.SendEmailValidationResponse> SendEmailValidationAsync(Object_Desktop_Manager.AccountServices.SendEmailValidationRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IService/SendPasswordReset", ReplyAction="http://tempuri.org/IService/SendPasswordResetResponse")]
        Object_Desktop_Manager.AccountServices.SendPasswordResetResponse SendPasswordReset(Object_Desktop_Manager.AccountServices.SendPasswordResetRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IService/SendPasswordReset", ReplyAction="http://tempuri.org/IService/SendPasswordResetResponse")]
        System.Threading.Tasks.Task<Object_Desktop_Manager.AccountServices.SendPasswordResetResponse> SendPasswordResetAsync(Object_Desktop_Manager.AccountServices.SendPasswordResetRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IService/ValidateEmail", ReplyAction="http://tempuri.org/IService/ValidateEmailResponse")]
        Object_Desktop_Manager.AccountServices.ValidateEmailResponse ValidateEmail(Object_Desktop_Manager.AccountServices.ValidateEmailRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IService/ValidateEmail", ReplyAction="http://tempuri.org/IService/ValidateEmailResponse")]
        System.Threading.Tasks.Task<Object_Desktop_Manager.AccountServices.ValidateEmailResponse> ValidateEmailAsync(Object_Desktop_Manager.AccountServices.ValidateEmailRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IService/LegacyGetAccountId", ReplyAction="http://tempuri.org/IService/LegacyGetAccountIdResponse")]
        System.Guid LegacyGetAccountId(string formsAuthenticationTicket);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IService/LegacyGetAccountId", ReplyAction="http://tempuri.org/IService/LegacyGetAccountIdResponse")]
        System.Threading.Tasks.Task<System.Guid> LegacyGetAccountIdAsync(string formsAuthenticationTicket);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IService/LegacyGetAuthenticationTicket", ReplyAction="http://tempuri.org/IService/LegacyGetAuthenticationTicketResponse")]
        string LegacyGetAuthenticationTicket(System.Guid accountId);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IService/LegacyGetAuthenticationTicket", ReplyAction="http://tempuri.org/IService/LegacyGetAuthenticationTicketResponse")]
        System.Threading.Tasks.Task<string> LegacyGetAuthenticationTicketAsync(System.Guid accountId);
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="ValidationEmailMethods", Namespace="http://schemas.datacontract.org/2004/07/Jalmetro.Accounts.EntityFramework")]
    public enum ValidationEmailMethods : int {
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        ValidateEmail = 1,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        CreateAccount = 2,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        ValidateEmailAndSubscribe = 3,
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public class ServiceClient : System.ServiceModel.ClientBase<Object_Desktop_Manager.AccountServices.IService>, Object_Desktop_Manager.AccountServices.IService {
        
        public ServiceClient() {
        }
        
        public ServiceClient(string endpointConfigurationName) : 
                base(endpointConfigurationName) {
        }
        
        public ServiceClient(string endpointConfigurationName, string remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public ServiceClient(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public ServiceClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {
        }
        
        public Object_Desktop_Manager.AccountServices.AuthenticateResponse Authenticate(Object_Desktop_Manager.AccountServices.AuthenticateRequest request) {
            return base.Channel.Authenticate(request);
        }
        
        public System.Threading.Tasks.Task<Object_Desktop_Manager.AccountServices.AuthenticateResponse> AuthenticateAsync(Object_Desktop_Manager.AccountServices.AuthenticateRequest request) {
            return base.Channel.AuthenticateAsync(request);
        }
        
        public Object_Desktop_Manager.AccountServices.CheckUserNameResponse CheckUser(Object_Desktop_Manager.AccountServices.CheckUserNameRequest request) {
            return base.Channel.CheckUser(request);
        }
        
        public System.Threading.Tasks.Task<Object_Desktop_Manager.AccountServices.CheckUserNameResponse> CheckUserAsync(Object_Desktop_Manager.AccountServices.CheckUserNameRequest request) {
            return base.Channel.CheckUserAsync(request);
        }
        
        public Object_Desktop_Manager.AccountServices.CreateAccountResponse CreateAccount(Object_Desktop_Manager.AccountServices.CreateAccountRequest request) {
            return base.Channel.CreateAccount(request);
        }
        
        public System.Threading.Tasks.Task<Object_Desktop_Manager.AccountServices.CreateAccountResponse> CreateAccountAsync(Object_Desktop_Manager.AccountServices.CreateAccountRequest request) {
            return base.Channel.CreateAccountAsync(request);
        }
        
        public Object_Desktop_Manager.AccountServices.GetAccountStatusResponse GetAccountStatus(Object_Desktop_Manager.AccountServices.GetAccountStatusRequest request) {
            return base.Channel.GetAccountStatus(request);
        }
        
        public System.Threading.Tasks.Task<Object_Desktop_Manager.AccountServices.GetAccountStatusResponse> GetAccountStatusAsync(Object_Desktop_Manager.AccountServices.GetAccountStatusRequest request) {
            return base.Channel.GetAccountStatusAsync(request);
        }
        
        public Object_Desktop_Manager.AccountServices.UserTokenResponse GetUserToken(string userNameOrEmailAddress, string password) {
            return base.Channel.GetUserToken(userNameOrEmailAddress, password);
        }
        
        public System.Threading.Tasks.Task<Object_Desktop_Manager.AccountServices.UserTokenResponse> GetUserTokenAsync(string userNameOrEmailAddress, string password) {
            return base.Channel.GetUserTokenAsync(userNameOrEmailAddress, password);
        }
        
        public Object_Desktop_Manager.AccountServices.UserTokenResponse GetODNTUserToken(string emailAddress, string productKey) {
            return base.Channel.GetODNTUserToken(emailAddress, productKey);
        }
        
        public System.Threading.Tasks.Task<Object_Desktop_Manager.AccountServices.UserTokenResponse> GetODNTUserTokenAsync(string emailAddress, string productKey) {
            return base.Channel.GetODNTUserTokenAsync(emailAddress, productKey);
        }
        
        public Object_Desktop_Manager.AccountServices.SDCAccountInfoResponse GetSDCAccountInfo(string userToken) {
            return base.Channel.GetSDCAccountInfo(userToken);
        }
        
        public System.Threading.Tasks.Task<Object_Desktop_Manager.AccountServices.SDCAccountInfoResponse> GetSDCAccountInfoAsync(string userToken) {
            return base.Channel.GetSDCAccountInfoAsync(userToken);
        }
        
        public Object_Desktop_Manager.AccountServices.SendEmailValidationResponse SendEmailValidation(Object_Desktop_Manager.AccountServices.SendEmailValidationRequest request) {
            return base.Channel.SendEmailValidation(request);
        }
        
        public System.Threading.Tasks.Task<Object_Desktop_Manager.AccountServices.SendEmailValidationResponse> SendEmailValidationAsync(Object_Desktop_Manager.AccountServices.SendEmailValidationRequest request) {
            return base.Channel.SendEmailValidationAsync(request);
        }
        
        public Object_Desktop_Manager.AccountServices.SendPasswordResetResponse SendPasswordReset(Object_Desktop_Manager.AccountServices.SendPasswordResetRequest request) {
            return base.Channel.SendPasswordReset(request);
        }
        
        public System.Threading.Tasks.Task<Object_Desktop_Manager.AccountServices.SendPasswordResetResponse> SendPasswordResetAsync(Object_Desktop_Manager.AccountServices.SendPasswordResetRequest request) {
            return base.Channel.SendPasswordResetAsync(request);
        }
        
        public Object_Desktop_Manager.AccountServices.ValidateEmailResponse ValidateEmail(Object_Desktop_Manager.AccountServices.ValidateEmailRequest request) {
            return base.Channel.ValidateEmail(request);
        }
        
        public System.Threading.Tasks.Task<Object_Desktop_Manager.AccountServices.ValidateEmailResponse> ValidateEmailAsync(Object_Desktop_Manager.AccountServices.ValidateEmailRequest request) {
            return base.Channel.ValidateEmailAsync(request);
        }
        
        public System.Guid LegacyGetAccountId(string formsAuthenticationTicket) {
            return base.Channel.LegacyGetAccountId(formsAuthenticationTicket);
        }
        
        public System.Threading.Tasks.Task<System.Guid> LegacyGetAccountIdAsync(string formsAuthenticationTicket) {
            return base.Channel.LegacyGetAccountIdAsync(formsAuthenticationTicket);
        }
        
        public string LegacyGetAuthenticationTicket(System.Guid accountId) {
            return base.Channel.LegacyGetAuthenticationTicket(accountId);
        }
        
        public System.Threading.Tasks.Task<string> LegacyGetAuthenticationTicketAsync(System.Guid accountId) {
            return base.Channel.LegacyGetAuthenticationTicketAsync(accountId);
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="UserTokenResponse", Namespace="http://schemas.datacontract.org/2004/07/Jalmetro.Accounts")]
    [System.SerializableAttribute()]
    public partial class UserTokenResponse : object, System.ComponentModel.INotifyPropertyChanged {
        
        private int StatusCodeField;
        
        private string UserTokenField;
        
        private Object_Desktop_Manager.AccountServices.ServiceError LastErrorField;
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int StatusCode {
            get {
                return this.StatusCodeField;
            }
            set {
                if ((this.StatusCodeField.Equals(value) != true)) {
                    this.StatusCodeField = value;
                    this.RaisePropertyChanged("StatusCode");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string UserToken {
            get {
                return this.UserTokenField;
            }
            set {
                if ((object.ReferenceEquals(this.UserTokenField, value) != true)) {
                    this.UserTokenField = value;
                    this.RaisePropertyChanged("UserToken");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public Object_Desktop_Manager.AccountServices.ServiceError LastError {
            get {
                return this.LastErrorField;
            }
            set {
                if ((object.ReferenceEquals(this.LastErrorField, value) != true)) {
                    this.LastErrorField = value;
                    this.RaisePropertyChanged("LastError");
                }
            }
        }
        
        [field: System.NonSerializedAttribute()]
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        
        protected void RaisePropertyChanged(string propertyName) {
            System.ComponentModel.PropertyChangedEventHandler propertyChanged = this.PropertyChanged;
            if ((propertyChanged != null)) {
                propertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="ServiceError", Namespace="http://schemas.datacontract.org/2004/07/Jalmetro.Accounts")]
    [System.SerializableAttribute()]
    public partial class ServiceError : object, System.ComponentModel.INotifyPropertyChanged {
        
        private string MessageField;
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Message {
            get {
                return this.MessageField;
            }
            set {
                if ((object.ReferenceEquals(this.MessageField, value) != true)) {
                    this.MessageField = value;
                    this.RaisePropertyChanged("Message");
                }
            }
        }
        
        [field: System.NonSerializedAttribute()]
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        
        protected void RaisePropertyChanged(string propertyName) {
            System.ComponentModel.PropertyChangedEventHandler propertyChanged = this.PropertyChanged;
            if ((propertyChanged != null)) {
                propertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="SDCAccountInfoResponse", Namespace="http://schemas.datacontract.org/2004/07/Jalmetro.Accounts")]
    [System.SerializableAttribute()]
    public partial class SDCAccountInfoResponse : object, System.ComponentModel.INotifyPropertyChanged {
        
        private string NickField;
        
        private string AvatarUrlField;
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Nick {
            get {
                return this.NickField;
            }
            set {
                if ((object.ReferenceEquals(this.NickField, value) != true)) {
                    this.NickField = value;
                    this.RaisePropertyChanged("Nick");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string AvatarUrl {
            get {
                return this.AvatarUrlField;
            }
            set {
                if ((object.ReferenceEquals(this.AvatarUrlField, value) != true)) {
                    this.AvatarUrlField = value;
                    this.RaisePropertyChanged("AvatarUrl");
                }
            }
        }
        
        [field: System.NonSerializedAttribute()]
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        
        protected void RaisePropertyChanged(string propertyName) {
            System.ComponentModel.PropertyChangedEventHandler propertyChanged = this.PropertyChanged;
            if ((propertyChanged != null)) {
                propertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="AuthenticateRequest", Namespace="http://schemas.datacontract.org/2004/07/Jalmetro.Accounts")]
    [System.SerializableAttribute()]
    public partial class AuthenticateRequest : object {
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="AuthenticateResponse", Namespace="http://schemas.datacontract.org/2004/07/Jalmetro.Accounts")]
    [System.SerializableAttribute()]
    public partial class AuthenticateResponse : object {
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="CheckUserNameRequest", Namespace="http://schemas.datacontract.org/2004/07/Jalmetro.Accounts")]
    [System.SerializableAttribute()]
    public partial class CheckUserNameRequest : object {
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="CheckUserNameResponse", Namespace="http://schemas.datacontract.org/2004/07/Jalmetro.Accounts")]
    [System.SerializableAttribute()]
    public partial class CheckUserNameResponse : object {
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="CreateAccountRequest", Namespace="http://schemas.datacontract.org/2004/07/Jalmetro.Accounts")]
    [System.SerializableAttribute()]
    public partial class CreateAccountRequest : object {
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="CreateAccountResponse", Namespace="http://schemas.datacontract.org/2004/07/Jalmetro.Accounts")]
    [System.SerializableAttribute()]
    public partial class CreateAccountResponse : object {
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="GetAccountStatusRequest", Namespace="http://schemas.datacontract.org/2004/07/Jalmetro.Accounts")]
    [System.SerializableAttribute()]
    public partial class GetAccountStatusRequest : object {
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="GetAccountStatusResponse", Namespace="http://schemas.datacontract.org/2004/07/Jalmetro.Accounts")]
    [System.SerializableAttribute()]
    public partial class GetAccountStatusResponse : object {
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="SendEmailValidationRequest", Namespace="http://schemas.datacontract.org/2004/07/Jalmetro.Accounts")]
    [System.SerializableAttribute()]
    public partial class SendEmailValidationRequest : object {
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="SendEmailValidationResponse", Namespace="http://schemas.datacontract.org/2004/07/Jalmetro.Accounts")]
    [System.SerializableAttribute()]
    public partial class SendEmailValidationResponse : object {
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="SendPasswordResetRequest", Namespace="http://schemas.datacontract.org/2004/07/Jalmetro.Accounts")]
    [System.SerializableAttribute()]
    public partial class SendPasswordResetRequest : object {
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="SendPasswordResetResponse", Namespace="http://schemas.datacontract.org/2004/07/Jalmetro.Accounts")]
    [System.SerializableAttribute()]
    public partial class SendPasswordResetResponse : object {
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="ValidateEmailRequest", Namespace="http://schemas.datacontract.org/2004/07/Jalmetro.Accounts")]
    [System.SerializableAttribute()]
    public partial class ValidateEmailRequest : object {
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="ValidateEmailResponse", Namespace="http://schemas.datacontract.org/2004/07/Jalmetro.Accounts")]
    [System.SerializableAttribute()]
    public partial class ValidateEmailResponse : object {
    }
}

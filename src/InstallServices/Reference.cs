namespace Object_Desktop_Manager.InstallServices {
    
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="RequestInfo", Namespace="http://schemas.datacontract.org/2004/07/Jalmetro.Install")]
    [System.SerializableAttribute()]
    public partial class RequestInfo : object, System.ComponentModel.INotifyPropertyChanged {
        
        private string UserTokenField;
        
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
    [System.Runtime.Serialization.DataContractAttribute(Name="ProductInstallInfoRequest", Namespace="http://schemas.datacontract.org/2004/07/Jalmetro.Install")]
    [System.SerializableAttribute()]
    public partial class ProductInstallInfoRequest : Object_Desktop_Manager.InstallServices.RequestInfo {
        
        private Object_Desktop_Manager.InstallServices.ProductInstallInfoRequest.UserClient ClientField;
        
        private string WindowsOSVersionField;
        
        private bool ShowBetaField;
        
        private Object_Desktop_Manager.InstallServices.JalmetroRegistryEntry[] RegistryEntriesField;
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public Object_Desktop_Manager.InstallServices.ProductInstallInfoRequest.UserClient Client {
            get {
                return this.ClientField;
            }
            set {
                if ((this.ClientField.Equals(value) != true)) {
                    this.ClientField = value;
                    this.RaisePropertyChanged("Client");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string WindowsOSVersion {
            get {
                return this.WindowsOSVersionField;
            }
            set {
                if ((object.ReferenceEquals(this.WindowsOSVersionField, value) != true)) {
                    this.WindowsOSVersionField = value;
                    this.RaisePropertyChanged("WindowsOSVersion");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool ShowBeta {
            get {
                return this.ShowBetaField;
            }
            set {
                if ((this.ShowBetaField.Equals(value) != true)) {
                    this.ShowBetaField = value;
                    this.RaisePropertyChanged("ShowBeta");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public Object_Desktop_Manager.InstallServices.JalmetroRegistryEntry[] RegistryEntries {
            get {
                return this.RegistryEntriesField;
            }
            set {
                if ((object.ReferenceEquals(this.RegistryEntriesField, value) != true)) {
                    this.RegistryEntriesField = value;
                    this.RaisePropertyChanged("RegistryEntries");
                }
            }
        }
        
        [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
        [System.Runtime.Serialization.DataContractAttribute(Name="ProductInstallInfoRequest.UserClient", Namespace="http://schemas.datacontract.org/2004/07/Jalmetro.Install")]
        public enum UserClient : int {
            
            [System.Runtime.Serialization.EnumMemberAttribute()]
            ObjectDesktop = 0,
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="JalmetroRegistryEntry", Namespace="http://schemas.datacontract.org/2004/07/Jalmetro.Install")]
    [System.SerializableAttribute()]
    public partial class JalmetroRegistryEntry : object, System.ComponentModel.INotifyPropertyChanged {
        
        private string EXEField;
        
        private string PathField;
        
        private string TypeField;
        
        private string UpdatedField;
        
        private string VersionField;
        
        private string FileVersionField;
        
        private bool IsInstalledField;
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string EXE {
            get {
                return this.EXEField;
            }
            set {
                if ((object.ReferenceEquals(this.EXEField, value) != true)) {
                    this.EXEField = value;
                    this.RaisePropertyChanged("EXE");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Path {
            get {
                return this.PathField;
            }
            set {
                if ((object.ReferenceEquals(this.PathField, value) != true)) {
                    this.PathField = value;
                    this.RaisePropertyChanged("Path");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Type {
            get {
                return this.TypeField;
            }
            set {
                if ((object.ReferenceEquals(this.TypeField, value) != true)) {
                    this.TypeField = value;
                    this.RaisePropertyChanged("Type");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Updated {
            get {
                return this.UpdatedField;
            }
            set {
                if ((object.ReferenceEquals(this.UpdatedField, value) != true)) {
                    this.UpdatedField = value;
                    this.RaisePropertyChanged("Updated");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Version {
            get {
                return this.VersionField;
            }
            set {
                if ((object.ReferenceEquals(this.VersionField, value) != true)) {
                    this.VersionField = value;
                    this.RaisePropertyChanged("Version");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string FileVersion {
            get {
                return this.FileVersionField;
            }
            set {
                if ((object.ReferenceEquals(this.FileVersionField, value) != true)) {
                    this.FileVersionField = value;
                    this.RaisePropertyChanged("FileVersion");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool IsInstalled {
            get {
                return this.IsInstalledField;
            }
            set {
                if ((this.IsInstalledField.Equals(value) != true)) {
                    this.IsInstalledField = value;
                    this.RaisePropertyChanged("IsInstalled");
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
    [System.Runtime.Serialization.DataContractAttribute(Name="ProductInstallInfoResponse", Namespace="http://schemas.datacontract.org/2004/07/Jalmetro.Install")]
    [System.SerializableAttribute()]
    public partial class ProductInstallInfoResponse : object, System.ComponentModel.INotifyPropertyChanged {
        
        private int ResponseCodeField;
        
        private Object_Desktop_Manager.InstallServices.ProductInstallInfo[] ApplicationInstallInfosField;
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int ResponseCode {
            get {
                return this.ResponseCodeField;
            }
            set {
                if ((this.ResponseCodeField.Equals(value) != true)) {
                    this.ResponseCodeField = value;
                    this.RaisePropertyChanged("ResponseCode");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public Object_Desktop_Manager.InstallServices.ProductInstallInfo[] ApplicationInstallInfos {
            get {
                return this.ApplicationInstallInfosField;
            }
            set {
                if ((object.ReferenceEquals(this.ApplicationInstallInfosField, value) != true)) {
                    this.ApplicationInstallInfosField = value;
                    this.RaisePropertyChanged("ApplicationInstallInfos");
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
    [System.Runtime.Serialization.DataContractAttribute(Name="ProductInstallInfo", Namespace="http://schemas.datacontract.org/2004/07/Jalmetro.Install")]
    [System.SerializableAttribute()]
    public partial class ProductInstallInfo : object, System.ComponentModel.INotifyPropertyChanged {
        
        private int ProductIDField;
        
        private string ProductNameField;
        
        private string ShortDescriptionField;
        
        private string ProductPageUrlField;
        
        private string ForumUrlField;
        
        private string PurchaseUrlField;
        
        private string[] CategoriesField;
        
        private Object_Desktop_Manager.InstallServices.ProductInstallInfo.InstallType TypeField;
        
        private bool SilentInstallField;
        
        private string LatestVersionField;
        
        private string CurrentVersionField;
        
        private string VersionTypeField;
        
        private long InstallerSizeField;
        
        private string InstallerUrlField;
        
        private string[] ChunkedMD5Field;
        
        private string ActivationPathField;
        
        private string EmailAddressField;
        
        private string SerialNumberField;
        
        private string CurrentInstallLocationField;
        
        private System.Nullable<System.DateTime> ExpirationDateField;
        
        private bool NonCompatibleOSField;
        
        private bool HasTrialSupportField;
        
        private Object_Desktop_Manager.InstallServices.Medium[] MediaLinksField;
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int ProductID {
            get {
                return this.ProductIDField;
            }
            set {
                if ((this.ProductIDField.Equals(value) != true)) {
                    this.ProductIDField = value;
                    this.RaisePropertyChanged("ProductID");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string ProductName {
            get {
                return this.ProductNameField;
            }
            set {
                if ((object.ReferenceEquals(this.ProductNameField, value) != true)) {
                    this.ProductNameField = value;
                    this.RaisePropertyChanged("ProductName");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string ShortDescription {
            get {
                return this.ShortDescriptionField;
            }
            set {
                if ((object.ReferenceEquals(this.ShortDescriptionField, value) != true)) {
                    this.ShortDescriptionField = value;
                    this.RaisePropertyChanged("ShortDescription");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string ProductPageUrl {
            get {
                return this.ProductPageUrlField;
            }
            set {
                if ((object.ReferenceEquals(this.ProductPageUrlField, value) != true)) {
                    this.ProductPageUrlField = value;
                    this.RaisePropertyChanged("ProductPageUrl");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string ForumUrl {
            get {
                return this.ForumUrlField;
            }
            set {
                if ((object.ReferenceEquals(this.ForumUrlField, value) != true)) {
                    this.ForumUrlField = value;
                    this.RaisePropertyChanged("ForumUrl");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string PurchaseUrl {
            get {
                return this.PurchaseUrlField;
            }
            set {
                if ((object.ReferenceEquals(this.PurchaseUrlField, value) != true)) {
                    this.PurchaseUrlField = value;
                    this.RaisePropertyChanged("PurchaseUrl");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string[] Categories {
            get {
                return this.CategoriesField;
            }
            set {
                if ((object.ReferenceEquals(this.CategoriesField, value) != true)) {
                    this.CategoriesField = value;
                    this.RaisePropertyChanged("Categories");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public Object_Desktop_Manager.InstallServices.ProductInstallInfo.InstallType Type {
            get {
                return this.TypeField;
            }
            set {
                if ((this.TypeField.Equals(value) != true)) {
                    this.TypeField = value;
                    this.RaisePropertyChanged("Type");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool SilentInstall {
            get {
                return this.SilentInstallField;
            }
            set {
                if ((this.SilentInstallField.Equals(value) != true)) {
                    this.SilentInstallField = value;
                    this.RaisePropertyChanged("SilentInstall");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string LatestVersion {
            get {
                return this.LatestVersionField;
            }
            set {
                if ((object.ReferenceEquals(this.LatestVersionField, value) != true)) {
                    this.LatestVersionField = value;
                    this.RaisePropertyChanged("LatestVersion");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string CurrentVersion {
            get {
                return this.CurrentVersionField;
            }
            set {
                if ((object.ReferenceEquals(this.CurrentVersionField, value) != true)) {
                    this.CurrentVersionField = value;
                    this.RaisePropertyChanged("CurrentVersion");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string VersionType {
            get {
                return this.VersionTypeField;
            }
            set {
                if ((object.ReferenceEquals(this.VersionTypeField, value) != true)) {
                    this.VersionTypeField = value;
                    this.RaisePropertyChanged("VersionType");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public long InstallerSize {
            get {
                return this.InstallerSizeField;
            }
            set {
                if ((this.InstallerSizeField.Equals(value) != true)) {
                    this.InstallerSizeField = value;
                    this.RaisePropertyChanged("InstallerSize");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string InstallerUrl {
            get {
                return this.InstallerUrlField;
            }
            set {
                if ((object.ReferenceEquals(this.InstallerUrlField, value) != true)) {
                    this.InstallerUrlField = value;
                    this.RaisePropertyChanged("InstallerUrl");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string[] ChunkedMD5 {
            get {
                return this.ChunkedMD5Field;
            }
            set {
                if ((object.ReferenceEquals(this.ChunkedMD5Field, value) != true)) {
                    this.ChunkedMD5Field = value;
                    this.RaisePropertyChanged("ChunkedMD5");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string ActivationPath {
            get {
                return this.ActivationPathField;
            }
            set {
                if ((object.ReferenceEquals(this.ActivationPathField, value) != true)) {
                    this.ActivationPathField = value;
                    this.RaisePropertyChanged("ActivationPath");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string EmailAddress {
            get {
                return this.EmailAddressField;
            }
            set {
                if ((object.ReferenceEquals(this.EmailAddressField, value) != true)) {
                    this.EmailAddressField = value;
                    this.RaisePropertyChanged("EmailAddress");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string SerialNumber {
            get {
                return this.SerialNumberField;
            }
            set {
                if ((object.ReferenceEquals(this.SerialNumberField, value) != true)) {
                    this.SerialNumberField = value;
                    this.RaisePropertyChanged("SerialNumber");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string CurrentInstallLocation {
            get {
                return this.CurrentInstallLocationField;
            }
            set {
                if ((object.ReferenceEquals(this.CurrentInstallLocationField, value) != true)) {
                    this.CurrentInstallLocationField = value;
                    this.RaisePropertyChanged("CurrentInstallLocation");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<System.DateTime> ExpirationDate {
            get {
                return this.ExpirationDateField;
            }
            set {
                if ((this.ExpirationDateField.Equals(value) != true)) {
                    this.ExpirationDateField = value;
                    this.RaisePropertyChanged("ExpirationDate");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool NonCompatibleOS {
            get {
                return this.NonCompatibleOSField;
            }
            set {
                if ((this.NonCompatibleOSField.Equals(value) != true)) {
                    this.NonCompatibleOSField = value;
                    this.RaisePropertyChanged("NonCompatibleOS");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool HasTrialSupport {
            get {
                return this.HasTrialSupportField;
            }
            set {
                if ((this.HasTrialSupportField.Equals(value) != true)) {
                    this.HasTrialSupportField = value;
                    this.RaisePropertyChanged("HasTrialSupport");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public Object_Desktop_Manager.InstallServices.Medium[] MediaLinks {
            get {
                return this.MediaLinksField;
            }
            set {
                if ((object.ReferenceEquals(this.MediaLinksField, value) != true)) {
                    this.MediaLinksField = value;
                    this.RaisePropertyChanged("MediaLinks");
                }
            }
        }
        
        [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
        [System.Runtime.Serialization.DataContractAttribute(Name="ProductInstallInfo.InstallType", Namespace="http://schemas.datacontract.org/2004/07/Jalmetro.Install")]
        public enum InstallType : int {
            
            [System.Runtime.Serialization.EnumMemberAttribute()]
            Unknown = 0,
            
            [System.Runtime.Serialization.EnumMemberAttribute()]
            Installed = 1,
            
            [System.Runtime.Serialization.EnumMemberAttribute()]
            Available = 2,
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
    [System.Runtime.Serialization.DataContractAttribute(Name="Medium", Namespace="http://schemas.datacontract.org/2004/07/Jalmetro.Install")]
    [System.SerializableAttribute()]
    public partial class Medium : object, System.ComponentModel.INotifyPropertyChanged {
        
        private string SourceUrlField;
        
        private string ShortDescriptionField;
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string SourceUrl {
            get {
                return this.SourceUrlField;
            }
            set {
                if ((object.ReferenceEquals(this.SourceUrlField, value) != true)) {
                    this.SourceUrlField = value;
                    this.RaisePropertyChanged("SourceUrl");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string ShortDescription {
            get {
                return this.ShortDescriptionField;
            }
            set {
                if ((object.ReferenceEquals(this.ShortDescriptionField, value) != true)) {
                    this.ShortDescriptionField = value;
                    this.RaisePropertyChanged("ShortDescription");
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
    [System.Runtime.Serialization.DataContractAttribute(Name="SubscriptionInfoRequest", Namespace="http://schemas.datacontract.org/2004/07/Jalmetro.Install")]
    [System.SerializableAttribute()]
    public partial class SubscriptionInfoRequest : Object_Desktop_Manager.InstallServices.RequestInfo {
        
        private string ODNTSerialField;
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string ODNTSerial {
            get {
                return this.ODNTSerialField;
            }
            set {
                if ((object.ReferenceEquals(this.ODNTSerialField, value) != true)) {
                    this.ODNTSerialField = value;
                    this.RaisePropertyChanged("ODNTSerial");
                }
            }
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="SubscriptionInfoResponse", Namespace="http://schemas.datacontract.org/2004/07/Jalmetro.Install")]
    [System.SerializableAttribute()]
    public partial class SubscriptionInfoResponse : object, System.ComponentModel.INotifyPropertyChanged {
        
        private int ResponseCodeField;
        
        private Object_Desktop_Manager.InstallServices.ServiceError LastErrorField;
        
        private Object_Desktop_Manager.InstallServices.SubscriptionInfo[] SubscriptionInfosField;
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int ResponseCode {
            get {
                return this.ResponseCodeField;
            }
            set {
                if ((this.ResponseCodeField.Equals(value) != true)) {
                    this.ResponseCodeField = value;
                    this.RaisePropertyChanged("ResponseCode");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public Object_Desktop_Manager.InstallServices.ServiceError LastError {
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
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public Object_Desktop_Manager.InstallServices.SubscriptionInfo[] SubscriptionInfos {
            get {
                return this.SubscriptionInfosField;
            }
            set {
                if ((object.ReferenceEquals(this.SubscriptionInfosField, value) != true)) {
                    this.SubscriptionInfosField = value;
                    this.RaisePropertyChanged("SubscriptionInfos");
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
    [System.Runtime.Serialization.DataContractAttribute(Name="SubscriptionInfo", Namespace="http://schemas.datacontract.org/2004/07/Jalmetro.Install")]
    [System.SerializableAttribute()]
    public partial class SubscriptionInfo : object, System.ComponentModel.INotifyPropertyChanged {
        
        private string NameField;
        
        private string SerialNumberField;
        
        private string RenewUrlField;
        
        private System.Nullable<System.DateTime> ExpirationDateField;
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Name {
            get {
                return this.NameField;
            }
            set {
                if ((object.ReferenceEquals(this.NameField, value) != true)) {
                    this.NameField = value;
                    this.RaisePropertyChanged("Name");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string SerialNumber {
            get {
                return this.SerialNumberField;
            }
            set {
                if ((object.ReferenceEquals(this.SerialNumberField, value) != true)) {
                    this.SerialNumberField = value;
                    this.RaisePropertyChanged("SerialNumber");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string RenewUrl {
            get {
                return this.RenewUrlField;
            }
            set {
                if ((object.ReferenceEquals(this.RenewUrlField, value) != true)) {
                    this.RenewUrlField = value;
                    this.RaisePropertyChanged("RenewUrl");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<System.DateTime> ExpirationDate {
            get {
                return this.ExpirationDateField;
            }
            set {
                if ((this.ExpirationDateField.Equals(value) != true)) {
                    this.ExpirationDateField = value;
                    this.RaisePropertyChanged("ExpirationDate");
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
    [System.Runtime.Serialization.DataContractAttribute(Name="ServiceError", Namespace="http://schemas.datacontract.org/2004/07/Jalmetro.Install")]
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
    [System.Runtime.Serialization.DataContractAttribute(Name="GetActiveSkuRegistrationResponse", Namespace="http://schemas.datacontract.org/2004/07/Jalmetro.Install")]
    [System.SerializableAttribute()]
    public partial class GetActiveSkuRegistrationResponse : object {
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="ListRegistrationsResponse", Namespace="http://schemas.datacontract.org/2004/07/Jalmetro.Install")]
    [System.SerializableAttribute()]
    public partial class ListRegistrationsResponse : object {
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="ListSkuPackageInstallInfoResponse", Namespace="http://schemas.datacontract.org/2004/07/Jalmetro.Install")]
    [System.SerializableAttribute()]
    public partial class ListSkuPackageInstallInfoResponse : object {
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="ProductListRequest", Namespace="http://schemas.datacontract.org/2004/07/Jalmetro.Install")]
    [System.SerializableAttribute()]
    public partial class ProductListRequest : object {
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="ProductListResponse", Namespace="http://schemas.datacontract.org/2004/07/Jalmetro.Install")]
    [System.SerializableAttribute()]
    public partial class ProductListResponse : object {
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="RegisterProductResponse", Namespace="http://schemas.datacontract.org/2004/07/Jalmetro.Install")]
    [System.SerializableAttribute()]
    public partial class RegisterProductResponse : object {
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public partial class ServiceClient : System.ServiceModel.ClientBase<Object_Desktop_Manager.InstallServices.IService>, Object_Desktop_Manager.InstallServices.IService {
        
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
        
        public Object_Desktop_Manager.InstallServices.GetActiveSkuRegistrationResponse GetActiveSkuRegistration(Object_Desktop_Manager.InstallServices.GetActiveSkuRegistrationRequest request) {
            return base.Channel.GetActiveSkuRegistration(request);
        }
        
        public System.Threading.Tasks.Task<Object_Desktop_Manager.InstallServices.GetActiveSkuRegistrationResponse> GetActiveSkuRegistrationAsync(Object_Desktop_Manager.InstallServices.GetActiveSkuRegistrationRequest request) {
            return base.Channel.GetActiveSkuRegistrationAsync(request);
        }
        
        public Object_Desktop_Manager.InstallServices.ProductInstallInfoResponse GetProductInstallInfo(Object_Desktop_Manager.InstallServices.ProductInstallInfoRequest request) {
            return base.Channel.GetProductInstallInfo(request);
        }
        
        public System.Threading.Tasks.Task<Object_Desktop_Manager.InstallServices.ProductInstallInfoResponse> GetProductInstallInfoAsync(Object_Desktop_Manager.InstallServices.ProductInstallInfoRequest request) {
            return base.Channel.GetProductInstallInfoAsync(request);
        }
        
        public Object_Desktop_Manager.InstallServices.ProductInstallInfoResponse GetProductInstallInfo_v4(Object_Desktop_Manager.InstallServices.ProductInstallInfoRequest request) {
            return base.Channel.GetProductInstallInfo_v4(request);
        }
        
        public System.Threading.Tasks.Task<Object_Desktop_Manager.InstallServices.ProductInstallInfoResponse> GetProductInstallInfo_v4Async(Object_Desktop_Manager.InstallServices.ProductInstallInfoRequest request) {
            return base.Channel.GetProductInstallInfo_v4Async(request);
        }
        
        public Object_Desktop_Manager.InstallServices.SubscriptionInfoResponse GetSubscriptionInfo(Object_Desktop_Manager.InstallServices.SubscriptionInfoRequest request) {
            return base.Channel.GetSubscriptionInfo(request);
        }
        
        public System.Threading.Tasks.Task<Object_Desktop_Manager.InstallServices.SubscriptionInfoResponse> GetSubscriptionInfoAsync(Object_Desktop_Manager.InstallServices.SubscriptionInfoRequest request) {
            return base.Channel.GetSubscriptionInfoAsync(request);
        }
        
        public Object_Desktop_Manager.InstallServices.ListRegistrationsResponse ListRegistrations(Object_Desktop_Manager.InstallServices.ListRegistrationsRequest request) {
            return base.Channel.ListRegistrations(request);
        }
        
        public System.Threading.Tasks.Task<Object_Desktop_Manager.InstallServices.ListRegistrationsResponse> ListRegistrationsAsync(Object_Desktop_Manager.InstallServices.ListRegistrationsRequest request) {
            return base.Channel.ListRegistrationsAsync(request);
        }
        
        public Object_Desktop_Manager.InstallServices.ListSkuPackageInstallInfoResponse ListSkuPackageInstallInfo(Object_Desktop_Manager.InstallServices.ListSkuPackageInstallInfoRequest request) {
            return base.Channel.ListSkuPackageInstallInfo(request);
        }
        
        public System.Threading.Tasks.Task<Object_Desktop_Manager.InstallServices.ListSkuPackageInstallInfoResponse> ListSkuPackageInstallInfoAsync(Object_Desktop_Manager.InstallServices.ListSkuPackageInstallInfoRequest request) {
            return base.Channel.ListSkuPackageInstallInfoAsync(request);
        }
        
        public Object_Desktop_Manager.InstallServices.RegisterProductResponse RegisterProduct(Object_Desktop_Manager.InstallServices.RegisterProductRequest request) {
            return base.Channel.RegisterProduct(request);
        }
        
        public System.Threading.Tasks.Task<Object_Desktop_Manager.InstallServices.RegisterProductResponse> RegisterProductAsync(Object_Desktop_Manager.InstallServices.RegisterProductRequest request) {
            return base.Channel.RegisterProductAsync(request);
        }
        
        public Object_Desktop_Manager.InstallServices.ProductListResponse ListProducts(Object_Desktop_Manager.InstallServices.ProductListRequest request) {
            return base.Channel.ListProducts(request);
        }
        
        public System.Threading.Tasks.Task<Object_Desktop_Manager.InstallServices.ProductListResponse> ListProductsAsync(Object_Desktop_Manager.InstallServices.ProductListRequest request) {
            return base.Channel.ListProductsAsync(request);
        }
    }
}

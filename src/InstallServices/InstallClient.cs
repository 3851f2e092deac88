namespace Object_Desktop_Manager.InstallServices {
    using System.Runtime.Serialization;
    using System;
    
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="RegisterProductRequest", Namespace="http://schemas.datacontract.org/2004/07/Jalmetro.Registrations.Services")]
    [System.SerializableAttribute()]
    public class RegisterProductRequest : Object_Desktop_Manager.InstallServices.RequestInfo {
        
        private string Emailk__BackingFieldField;
        
        private int ProductIDk__BackingFieldField;
        
        private string Serialk__BackingFieldField;
        
        [System.Runtime.Serialization.DataMemberAttribute(Name="<Email>k__BackingField", IsRequired=true)]
        public string Emailk__BackingField {
            get {
                return this.Emailk__BackingFieldField;
            }
            set {
                if ((object.ReferenceEquals(this.Emailk__BackingFieldField, value) != true)) {
                    this.Emailk__BackingFieldField = value;
                    this.RaisePropertyChanged("Emailk__BackingField");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(Name="<ProductID>k__BackingField", IsRequired=true)]
        public int ProductIDk__BackingField {
            get {
                return this.ProductIDk__BackingFieldField;
            }
            set {
                if ((this.ProductIDk__BackingFieldField.Equals(value) != true)) {
                    this.ProductIDk__BackingFieldField = value;
                    this.RaisePropertyChanged("ProductIDk__BackingField");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(Name="<Serial>k__BackingField", IsRequired=true)]
        public string Serialk__BackingField {
            get {
                return this.Serialk__BackingFieldField;
            }
            set {
                if ((object.ReferenceEquals(this.Serialk__BackingFieldField, value) != true)) {
                    this.Serialk__BackingFieldField = value;
                    this.RaisePropertyChanged("Serialk__BackingField");
                }
            }
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="ListRegistrationsRequest", Namespace="http://schemas.datacontract.org/2004/07/Jalmetro.Install")]
    [System.SerializableAttribute()]
    public class ListRegistrationsRequest : Object_Desktop_Manager.InstallServices.RequestInfo {
        
        private int _ProductIDField;
        
        private bool IncludePackageInstallInfok__BackingFieldField;
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true)]
        public int _ProductID {
            get {
                return this._ProductIDField;
            }
            set {
                if ((this._ProductIDField.Equals(value) != true)) {
                    this._ProductIDField = value;
                    this.RaisePropertyChanged("_ProductID");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(Name="<IncludePackageInstallInfo>k__BackingField", IsRequired=true)]
        public bool IncludePackageInstallInfok__BackingField {
            get {
                return this.IncludePackageInstallInfok__BackingFieldField;
            }
            set {
                if ((this.IncludePackageInstallInfok__BackingFieldField.Equals(value) != true)) {
                    this.IncludePackageInstallInfok__BackingFieldField = value;
                    this.RaisePropertyChanged("IncludePackageInstallInfok__BackingField");
                }
            }
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="ListSkuPackageInstallInfoRequest", Namespace="http://schemas.datacontract.org/2004/07/Jalmetro.Install")]
    [System.SerializableAttribute()]
    public class ListSkuPackageInstallInfoRequest : Object_Desktop_Manager.InstallServices.RequestInfo {
        
        private long _ProductIDField;
        
        private bool _ShowLatestProductionVersionOnlyField;
        
        private int _SkuIDField;
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true)]
        public long _ProductID {
            get {
                return this._ProductIDField;
            }
            set {
                if ((this._ProductIDField.Equals(value) != true)) {
                    this._ProductIDField = value;
                    this.RaisePropertyChanged("_ProductID");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true)]
        public bool _ShowLatestProductionVersionOnly {
            get {
                return this._ShowLatestProductionVersionOnlyField;
            }
            set {
                if ((this._ShowLatestProductionVersionOnlyField.Equals(value) != true)) {
                    this._ShowLatestProductionVersionOnlyField = value;
                    this.RaisePropertyChanged("_ShowLatestProductionVersionOnly");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true)]
        public int _SkuID {
            get {
                return this._SkuIDField;
            }
            set {
                if ((this._SkuIDField.Equals(value) != true)) {
                    this._SkuIDField = value;
                    this.RaisePropertyChanged("_SkuID");
                }
            }
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="GetActiveSkuRegistrationRequest", Namespace="http://schemas.datacontract.org/2004/07/Jalmetro.Install")]
    [System.SerializableAttribute()]
    public class GetActiveSkuRegistrationRequest : Object_Desktop_Manager.InstallServices.RequestInfo {
        
        private int _SkuIDField;
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true)]
        public int _SkuID {
            get {
                return this._SkuIDField;
            }
            set {
                if ((this._SkuIDField.Equals(value) != true)) {
                    this._SkuIDField = value;
                    this.RaisePropertyChanged("_SkuID");
                }
            }
        }
    }
}

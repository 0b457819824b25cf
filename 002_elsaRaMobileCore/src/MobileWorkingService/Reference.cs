namespace elsaRa.Mobile.Core.MobileWorkingService {
    using elsaRa.Mobile.CommonData.Models;
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://elsara.com/webservices/elsaramobile/")]
    public class ElsaRaLogonResult {
        
        private string enableStringField;
        
        private string sessionIDField;
        
        private bool loggedOnField;
        
        private bool loggedOffField;
        
        private string errMessageField;
        
        private string depotField;
        
        private string dB_BaseField;
        
        private string dB_DataField;
        
        private string dB_ServerField;
        
        private string usernameField;
        
        private ProductVersionEnum connectedToField;
        
        private string applicationVersionIDField;
        
        private long applicationVersionNumberField;
        
        private System.DateTime lastInspectionDateField;
        
        private ModuleHelper licensedModulesField;
        
        private string serverCultureField;
        
        public string EnableString {
            get {
                return this.enableStringField;
            }
            set {
                this.enableStringField = value;
            }
        }
        
        public string SessionID {
            get {
                return this.sessionIDField;
            }
            set {
                this.sessionIDField = value;
            }
        }
        
        public bool LoggedOn {
            get {
                return this.loggedOnField;
            }
            set {
                this.loggedOnField = value;
            }
        }
        
        public bool LoggedOff {
            get {
                return this.loggedOffField;
            }
            set {
                this.loggedOffField = value;
            }
        }
        
        public string ErrMessage {
            get {
                return this.errMessageField;
            }
            set {
                this.errMessageField = value;
            }
        }
        
        public string Depot {
            get {
                return this.depotField;
            }
            set {
                this.depotField = value;
            }
        }
        
        public string DB_Base {
            get {
                return this.dB_BaseField;
            }
            set {
                this.dB_BaseField = value;
            }
        }
        
        public string DB_Data {
            get {
                return this.dB_DataField;
            }
            set {
                this.dB_DataField = value;
            }
        }
        
        public string DB_Server {
            get {
                return this.dB_ServerField;
            }
            set {
                this.dB_ServerField = value;
            }
        }
        
        public string Username {
            get {
                return this.usernameField;
            }
            set {
                this.usernameField = value;
            }
        }
        
        public ProductVersionEnum ConnectedTo {
            get {
                return this.connectedToField;
            }
            set {
                this.connectedToField = value;
            }
        }
        
        public string ApplicationVersionID {
            get {
                return this.applicationVersionIDField;
            }
            set {
                this.applicationVersionIDField = value;
            }
        }
        
        public long ApplicationVersionNumber {
            get {
                return this.applicationVersionNumberField;
            }
            set {
                this.applicationVersionNumberField = value;
            }
        }
        
        public System.DateTime LastInspectionDate {
            get {
                return this.lastInspectionDateField;
            }
            set {
                this.lastInspectionDateField = value;
            }
        }
        
        public ModuleHelper LicensedModules {
            get {
                return this.licensedModulesField;
            }
            set {
                this.licensedModulesField = value;
            }
        }
        
        public string ServerCulture {
            get {
                return this.serverCultureField;
            }
            set {
                this.serverCultureField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://elsara.com/webservices/elsaramobile/")]
    public class ModuleHelper {
        
        private int poolHopField;
        
        private int poolSopField;
        
        private int poolWopField;
        
        private int poolStockField;
        
        private int poolServiceRepairField;
        
        private int poolSignatureCaptureField;
        
        private bool hasHopLicenseField;
        
        private bool hasSopLicenseField;
        
        private bool hasWopLicenseField;
        
        private bool hasStockLicenseField;
        
        private bool hasServiceRepairLicenseField;
        
        private bool hasSignatureCaptureLicenseField;
        
        public int PoolHop {
            get {
                return this.poolHopField;
            }
            set {
                this.poolHopField = value;
            }
        }

        public int PoolSop {
            get {
                return this.poolSopField;
            }
            set {
                this.poolSopField = value;
            }
        }
        
        public int PoolWop {
            get {
                return this.poolWopField;
            }
            set {
                this.poolWopField = value;
            }
        }
        
        public int PoolStock {
            get {
                return this.poolStockField;
            }
            set {
                this.poolStockField = value;
            }
        }
        
        public int PoolServiceRepair {
            get {
                return this.poolServiceRepairField;
            }
            set {
                this.poolServiceRepairField = value;
            }
        }
        
        public int PoolSignatureCapture {
            get {
                return this.poolSignatureCaptureField;
            }
            set {
                this.poolSignatureCaptureField = value;
            }
        }
        
        public bool HasHopLicense {
            get {
                return this.hasHopLicenseField;
            }
            set {
                this.hasHopLicenseField = value;
            }
        }
        
        public bool HasSopLicense {
            get {
                return this.hasSopLicenseField;
            }
            set {
                this.hasSopLicenseField = value;
            }
        }
        
        public bool HasWopLicense {
            get {
                return this.hasWopLicenseField;
            }
            set {
                this.hasWopLicenseField = value;
            }
        }
        
        public bool HasStockLicense {
            get {
                return this.hasStockLicenseField;
            }
            set {
                this.hasStockLicenseField = value;
            }
        }
        
        public bool HasServiceRepairLicense {
            get {
                return this.hasServiceRepairLicenseField;
            }
            set {
                this.hasServiceRepairLicenseField = value;
            }
        }
        
        public bool HasSignatureCaptureLicense {
            get {
                return this.hasSignatureCaptureLicenseField;
            }
            set {
                this.hasSignatureCaptureLicenseField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://elsara.com/webservices/elsaramobile/")]
    public class PushMessageItem : ModelBase {
        
        private string itemNoField;
        
        private string itemDescField;
        
        private decimal qtyField;
        
        private string cIRecIDField;
        
        private string pMRecIDField;
        
        public string ItemNo {
            get {
                return this.itemNoField;
            }
            set {
                this.itemNoField = value;
            }
        }
        
        public string ItemDesc {
            get {
                return this.itemDescField;
            }
            set {
                this.itemDescField = value;
            }
        }
        
        public decimal Qty {
            get {
                return this.qtyField;
            }
            set {
                this.qtyField = value;
            }
        }
        
        public string CIRecID {
            get {
                return this.cIRecIDField;
            }
            set {
                this.cIRecIDField = value;
            }
        }
        
        public string PMRecID {
            get {
                return this.pMRecIDField;
            }
            set {
                this.pMRecIDField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://elsara.com/webservices/elsaramobile/")]
    public class Defects : ModelBase {
        
        private string recIdField;
        
        private string itemNoField;
        
        private string usernameField;
        
        private System.DateTime defectTimeField;
        
        private string testResIdField;
        
        private string resultField;
        
        private System.Nullable<decimal> completFlagField;
        
        private System.Nullable<decimal> resultNumberField;
        
        private string testCodeField;
        
        private string testNameField;
        
        private string resultTextField;
        
        private System.Nullable<decimal> defectTypeField;
        
        public string RecId {
            get {
                return this.recIdField;
            }
            set {
                this.recIdField = value;
            }
        }
        
        public string ItemNo {
            get {
                return this.itemNoField;
            }
            set {
                this.itemNoField = value;
            }
        }
        
        public string Username {
            get {
                return this.usernameField;
            }
            set {
                this.usernameField = value;
            }
        }
        
        public System.DateTime DefectTime {
            get {
                return this.defectTimeField;
            }
            set {
                this.defectTimeField = value;
            }
        }
        
        public string TestResId {
            get {
                return this.testResIdField;
            }
            set {
                this.testResIdField = value;
            }
        }
        
        public string Result {
            get {
                return this.resultField;
            }
            set {
                this.resultField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<decimal> CompletFlag {
            get {
                return this.completFlagField;
            }
            set {
                this.completFlagField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<decimal> ResultNumber {
            get {
                return this.resultNumberField;
            }
            set {
                this.resultNumberField = value;
            }
        }
        
        public string TestCode {
            get {
                return this.testCodeField;
            }
            set {
                this.testCodeField = value;
            }
        }
        
        public string TestName {
            get {
                return this.testNameField;
            }
            set {
                this.testNameField = value;
            }
        }
        
        public string ResultText {
            get {
                return this.resultTextField;
            }
            set {
                this.resultTextField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<decimal> DefectType {
            get {
                return this.defectTypeField;
            }
            set {
                this.defectTypeField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://elsara.com/webservices/elsaramobile/")]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(ElsaRaTranResultLinkedURLs))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(ElsaRaTranResultDefects))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(ElsaRaTranResultWrite))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(ElsaRaTranResultGetBase))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(ElsaRaTranResult))]
    public class ElsaRaTranResultBase {
        
        private bool successField;
        
        private string detailsField;
        
        private string details2Field;
        
        public bool Success {
            get {
                return this.successField;
            }
            set {
                this.successField = value;
            }
        }
        
        public string Details {
            get {
                return this.detailsField;
            }
            set {
                this.detailsField = value;
            }
        }
        
        public string Details2 {
            get {
                return this.details2Field;
            }
            set {
                this.details2Field = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://elsara.com/webservices/elsaramobile/")]
    public class ElsaRaTran {
        
        private TransactionType typeField;
        
        private string dataField;
        
        private string idField;
        
        private byte[] data_BinaryField;
        
        public TransactionType Type {
            get {
                return this.typeField;
            }
            set {
                this.typeField = value;
            }
        }
        
        public string Data {
            get {
                return this.dataField;
            }
            set {
                this.dataField = value;
            }
        }
        
        public string ID {
            get {
                return this.idField;
            }
            set {
                this.idField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")]
        public byte[] Data_Binary {
            get {
                return this.data_BinaryField;
            }
            set {
                this.data_BinaryField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://elsara.com/webservices/elsaramobile/")]
    public class ElsaRaTranResultLinkedURLs : ElsaRaTranResultBase {
        
        private LinkedURL[] linkedURLsField;
        
        public LinkedURL[] linkedURLs {
            get {
                return this.linkedURLsField;
            }
            set {
                this.linkedURLsField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://elsara.com/webservices/elsaramobile/")]
    public class LinkedURL {
        
        private string nameField;
        
        private string uRLField;
        
        public string Name {
            get {
                return this.nameField;
            }
            set {
                this.nameField = value;
            }
        }
        
        public string URL {
            get {
                return this.uRLField;
            }
            set {
                this.uRLField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://elsara.com/webservices/elsaramobile/")]
    public class ElsaRaTranResultDefects : ElsaRaTranResultBase {
        
        private Defects[] dataField;
        
        public Defects[] Data {
            get {
                return this.dataField;
            }
            set {
                this.dataField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://elsara.com/webservices/elsaramobile/")]
    public class ElsaRaTranResultWrite : ElsaRaTranResultBase {
        
        private int dataValueField;
        
        public int DataValue {
            get {
                return this.dataValueField;
            }
            set {
                this.dataValueField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://elsara.com/webservices/elsaramobile/")]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(ElsaRaTranResult))]
    public class ElsaRaTranResultGetBase : ElsaRaTranResultBase {
        
        private string dataStringField;
        
        private bool dataFlagField;

        
        public string DataString {
            get {
                return this.dataStringField;
            }
            set {
                this.dataStringField = value;
            }
        }
        
        public bool DataFlag {
            get {
                return this.dataFlagField;
            }
            set {
                this.dataFlagField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://elsara.com/webservices/elsaramobile/")]
    public class ElsaRaTranResult : ElsaRaTranResultGetBase {
        
        private System.Data.DataSet dataField;
        
        private int dataValueField;
        
        public System.Data.DataSet Data {
            get {
                return this.dataField;
            }
            set {
                this.dataField = value;
            }
        }
        
        public int DataValue {
            get {
                return this.dataValueField;
            }
            set {
                this.dataValueField = value;
            }
        }
    }
}

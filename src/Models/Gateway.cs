namespace NationalInstruments.WSN.Models
{
    /// <remarks/>
    [System.CLSCompliant(false)]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    [System.Xml.Serialization.XmlRootAttribute(Namespace="", IsNullable=false)]
    public partial class Gateway {
        private GatewayNode[] nodeField;
        
        private string pC_Expert_VersionField;

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("Node")]
        public GatewayNode[] Node
        {
            get
            {
                return this.nodeField;
            }
            set
            {
                this.nodeField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string PC_Expert_Version
        {
            get
            {
                return this.pC_Expert_VersionField;
            }
            set
            {
                this.pC_Expert_VersionField = value;
            }
        }
    }

    /// <remarks/>
    [System.CLSCompliant(false)]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    public partial class GatewayNode {
        private string moduleCodeField;
        
        private string snField;
        
        private ushort idField;
        
        private bool idFieldSpecified;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string ModuleCode {
            get {
                return this.moduleCodeField;
            }
            set {
                this.moduleCodeField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string SN {
            get {
                return this.snField;
            }
            set {
                this.snField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public ushort ID {
            get {
                return this.idField;
            }
            set {
                this.idField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool IDSpecified {
            get {
                return this.idFieldSpecified;
            }
            set {
                this.idFieldSpecified = value;
            }
        }
    }
}

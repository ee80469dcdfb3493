namespace NationalInstruments.WSN.Models
{
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
    [System.Xml.Serialization.XmlRootAttribute(Namespace = "", IsNullable = false)]
    [System.CLSCompliant(false)]
    public partial class ValidNodeTypes
    {
        #region Primitive Members

        private uint configurationIdField;

        private ValidNodeTypesNode[] nodeTypesField;
        
        #endregion

        /// <remarks/>
        [System.Xml.Serialization.XmlArrayItemAttribute("Node", IsNullable = false)]
        public ValidNodeTypesNode[] NodeTypes
        {
            get
            {
                return this.nodeTypesField;
            }
            set
            {
                this.nodeTypesField = value;
            }
        }

        /// <remarks/>
        public uint ConfigurationId
        {
            get
            {
                return this.configurationIdField;
            }
            set
            {
                this.configurationIdField = value;
            }
        }
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
    public partial class ValidNodeTypesNode
    {
        #region Primitive Members

        private string moduleCodeField;

        private string nameField;


        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string ModuleCode
        {
            get
            {
                return this.moduleCodeField;
            }
            set
            {
                this.moduleCodeField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string Name
        {
            get
            {
                return this.nameField;
            }
            set
            {
                this.nameField = value;
            }
        }
        
        #endregion
    }
}

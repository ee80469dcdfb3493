namespace NationalInstruments.WSN.Models
{
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
    [System.Xml.Serialization.XmlRootAttribute(Namespace = "", IsNullable = false)]
    [System.CLSCompliant(false)]
    public partial class CancelNodeFirmwareUpdate
    {
        #region Primitive Members

        private uint configurationIdField;

        private CancelNodeFirmwareUpdateNode[] nodesField;


        /// <remarks/>
        [System.Xml.Serialization.XmlArrayItemAttribute("Node", IsNullable = false)]
        public CancelNodeFirmwareUpdateNode[] Nodes
        {
            get
            {
                return this.nodesField;
            }
            set
            {
                this.nodesField = value;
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
        
        #endregion
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
    public partial class CancelNodeFirmwareUpdateNode
    {
        #region Primitive Members

        private string serialNumberField;


        /// <remarks/>
        public string SerialNumber
        {
            get
            {
                return this.serialNumberField;
            }
            set
            {
                this.serialNumberField = value;
            }
        }
        
        #endregion
    }
}

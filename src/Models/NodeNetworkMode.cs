namespace NationalInstruments.WSN.Models
{
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
    [System.Xml.Serialization.XmlRootAttribute(Namespace = "", IsNullable = false)]
    [System.CLSCompliant(false)]
    public partial class NodeNetworkMode
    {
        #region Primitive Members

        private uint configurationIdField;

        private ushort networkModeField;

        private NodeNetworkModeNode[] nodesField;


        /// <remarks/>
        [System.Xml.Serialization.XmlArrayItemAttribute("Node", IsNullable = false)]
        public NodeNetworkModeNode[] Nodes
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

        /// <remarks/>
        public ushort NetworkMode
        {
            get
            {
                return this.networkModeField;
            }
            set
            {
                this.networkModeField = value;
            }
        }
        
        #endregion
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
    public partial class NodeNetworkModeNode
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

namespace NationalInstruments.WSN.Models
{
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    [System.Xml.Serialization.XmlRootAttribute(Namespace="", IsNullable=false)]
    [System.CLSCompliant(false)]
    public partial class GatewayConfig {
        private uint configurationIdField;
        
        private byte zigbeeChannelField;

        private GatewayConfigNode[] nodesField;

        [System.Xml.Serialization.XmlArrayItemAttribute("Node", IsNullable=false)]
        public GatewayConfigNode[] Nodes
        {
            get {
                return this.nodesField;
            }
            set {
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
        public byte ZigbeeChannel
        {
            get
            {
                return this.zigbeeChannelField;
            }
            set
            {
                this.zigbeeChannelField = value;
            }
        }
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
    [System.CLSCompliant(false)]
    public partial class GatewayConfigNode
    {
        #region Primitive Members

        private string serialNumberField;

        private short idField;


        private string moduleCodeField;

        private short firmwareUpdateStateField;

        private byte firmwareUpdatePercentCompleteField;

        private string currentFirmwareVersionField;

        private string nextFirmwareVersionField;

        private ulong lastPacketTimestampField;

        private short batteryVoltageStateField;

        private byte batteryVoltagePercentField;

        private float batteryVoltageField;

        private byte linkQualityStateField;

        private byte linkQualityPercentField;

        private short networkModeField;

        private short externalPowerField;

        private short vIDeployedField;

        private ulong errorCodeField;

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

        /// <remarks/>
        public short ID
        {
            get
            {
                return this.idField;
            }
            set
            {
                this.idField = value;
            }
        }

        /// <remarks/>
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
        public short FirmwareUpdateState
        {
            get
            {
                return this.firmwareUpdateStateField;
            }
            set
            {
                this.firmwareUpdateStateField = value;
            }
        }

        /// <remarks/>
        public byte FirmwareUpdatePercentComplete
        {
            get
            {
                return this.firmwareUpdatePercentCompleteField;
            }
            set
            {
                this.firmwareUpdatePercentCompleteField = value;
            }
        }

        /// <remarks/>
        public string CurrentFirmwareVersion
        {
            get
            {
                return this.currentFirmwareVersionField;
            }
            set
            {
                this.currentFirmwareVersionField = value;
            }
        }

        /// <remarks/>
        public string NextFirmwareVersion
        {
            get
            {
                return this.nextFirmwareVersionField;
            }
            set
            {
                this.nextFirmwareVersionField = value;
            }
        }

        /// <remarks/>
        public ulong LastPacketTimestamp
        {
            get
            {
                return this.lastPacketTimestampField;
            }
            set
            {
                this.lastPacketTimestampField = value;
            }
        }

        /// <remarks/>
        public short BatteryVoltageState
        {
            get
            {
                return this.batteryVoltageStateField;
            }
            set
            {
                this.batteryVoltageStateField = value;
            }
        }

        /// <remarks/>
        public byte BatteryVoltagePercent
        {
            get
            {
                return this.batteryVoltagePercentField;
            }
            set
            {
                this.batteryVoltagePercentField = value;
            }
        }

        /// <remarks/>
        public float BatteryVoltage
        {
            get
            {
                return this.batteryVoltageField;
            }
            set
            {
                this.batteryVoltageField = value;
            }
        }

        /// <remarks/>
        public byte LinkQualityState
        {
            get
            {
                return this.linkQualityStateField;
            }
            set
            {
                this.linkQualityStateField = value;
            }
        }

        /// <remarks/>
        public byte LinkQualityPercent
        {
            get
            {
                return this.linkQualityPercentField;
            }
            set
            {
                this.linkQualityPercentField = value;
            }
        }

        /// <remarks/>
        public short NetworkMode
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

        /// <remarks/>
        public short ExternalPower
        {
            get
            {
                return this.externalPowerField;
            }
            set
            {
                this.externalPowerField = value;
            }
        }

        /// <remarks/>
        public short VIDeployed
        {
            get
            {
                return this.vIDeployedField;
            }
            set
            {
                this.vIDeployedField = value;
            }
        }

        /// <remarks/>
        public ulong ErrorCode
        {
            get
            {
                return this.errorCodeField;
            }
            set
            {
                this.errorCodeField = value;
            }
        }
        
        #endregion
    }
}

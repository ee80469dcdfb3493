namespace NationalInstruments.WSN.Constants
{
    /// <summary>
    /// Names of the gateway's node web service and of its methods. Each URL is built as
    /// scheme, host, "/", WSNServiceName, "/" and the method name.
    /// </summary>
    public static class WebServices
    {
        public const string WSNServiceName = "ws-node-service";

        public const string ValidNodeTypesMethodName = "ValidNodeTypes";

        public const string gatewayConfigMethodName = "GatewayConfig";

        public const string maxWSNConfigurationMethodName = "MaxWSNConfiguration";

        public const string currentConfigurationIDMethodName = "CurrentConfigurationId";

        public const string nodeNetworkModeMethodName = "NodeNetworkMode";

        public const string cancelNodeFirmwareUpdateMethodName = "CancelNodeFirmwareUpdate";

        public const string nodeFirmwareUpdateMethodName = "NodeFirmwareUpdate";
    }
}

namespace NationalInstruments.WSN
{
    /// <summary>
    /// Firmware update states as the gateway reports them in GatewayConfigNode.FirmwareUpdateState.
    /// </summary>
    public enum PlatformSpecificFirmwareUpdateState
    {
        NoFirmwareUpdatesPending = 0,
        Pending = 1,
        FirmwareUpdateError = 2,
        Successful = 3
    }
}

namespace NationalInstruments.WSN
{
    /// <summary>
    /// Network modes as the gateway reports them in GatewayConfigNode.NetworkMode.
    /// </summary>
    public enum PlatformSpecificNetworkMode
    {
        EndNode = 0,
        MeshRouter = 1
    }
}

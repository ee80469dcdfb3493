using System.Collections.ObjectModel;
using System.IO;
using System.Reflection;
using System.Xml.Serialization;
using NationalInstruments.WSN.Models;
using NationalInstruments.WSN.ViewModels;
using Xunit;

// The view models keep their state in statics, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts the view models as WSNControl does once the gateway has answered: the valid node types,
/// then the gateway config, each deserialized from the document the gateway sends.
/// </summary>
static class TestNetwork
{
    public const string ValidNodeTypesXml =
        "<ValidNodeTypes><NodeTypes><Node ModuleCode=\"7A10\" Name=\"Analog Input Node\" />" +
        "<Node ModuleCode=\"7a11\" Name=\"Thermocouple Node\" /></NodeTypes><ConfigurationId>7</ConfigurationId></ValidNodeTypes>";

    public const string GatewayConfigXml =
        "<GatewayConfig><Nodes>" +
        "<Node><SerialNumber>01A2B3C4</SerialNumber><ID>1</ID><ModuleCode>7A10</ModuleCode><LastPacketTimestamp>1765700000</LastPacketTimestamp><NetworkMode>1</NetworkMode></Node>" +
        "<Node><SerialNumber>01A2B3C5</SerialNumber><ID>2</ID><ModuleCode>7A11</ModuleCode></Node>" +
        "<Node><SerialNumber>01A2B3C6</SerialNumber><ID>3</ID><ModuleCode>FFFF</ModuleCode></Node>" +
        "</Nodes><ConfigurationId>7</ConfigurationId><ZigbeeChannel>15</ZigbeeChannel></GatewayConfig>";

    public static T Deserialize<T>(string xml)
    {
        return (T)new XmlSerializer(typeof(T)).Deserialize(new StringReader(xml));
    }

    public static GatewayViewModel Start(out ObservableCollection<WSNViewModel> nodes)
    {
        ValidNodeTypesViewModel.ClearAll();
        WSNViewModel.ClearAll();
        typeof(WSNViewModel).GetField("NextID", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, (short)1);
        ValidNodeTypesViewModel.GetValidNodeTypes(Deserialize<ValidNodeTypes>(ValidNodeTypesXml));
        GatewayConfig config = Deserialize<GatewayConfig>(GatewayConfigXml);
        GatewayViewModel gateway = new GatewayViewModel(config);
        nodes = WSNViewModel.GetAllNodes(config, gateway);
        return gateway;
    }
}

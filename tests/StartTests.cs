/*
 * Checks the state right after TestNetwork.Start. It covers the valid node type list, the nodes
 * built from the gateway document and the gateway settings. It also covers the lookups for unknown
 * types and that every string resource has text.
 */
using System.Collections.ObjectModel;
using System.Linq;
using System.Reflection;
using NationalInstruments.WSN;
using NationalInstruments.WSN.Exceptions;
using NationalInstruments.WSN.ViewModels;
using Xunit;

public class StartTests
{
    [Fact]
    public void GatewayDocumentsBecomeNodeViewModels()
    {
        ObservableCollection<WSNViewModel> nodes;
        GatewayViewModel gateway = TestNetwork.Start(out nodes);

        var types = ValidNodeTypesViewModel.GetValidNodeTypes();
        Assert.Equal(new ushort[] { 0x7A10, 0x7A11 }, types.Select(type => type.NodeType));
        Assert.Equal(new[] { 0, 1 }, types.Select(type => type.CBIndex));
        Assert.Equal("Thermocouple Node", ValidNodeTypesViewModel.FindNodeName(0x7A11));

        Assert.Equal(new[] { "01A2B3C4", "01A2B3C5", "01A2B3C6" }, nodes.Select(node => node.SerialNumber));
        // The third node has no valid type: combo index -1 and code 0xFFFF.
        Assert.Equal(new[] { 0, 1, -1 }, nodes.Select(node => node.NodeTypeValue));
        Assert.Equal(0xFFFF, nodes[2].NodeType);
        Assert.Equal(15, gateway.ZigbeeChannel);
        Assert.Equal(7u, gateway.ConfigId);
        // A freshly loaded network has nothing to save or revert.
        Assert.False(gateway.CanSave || gateway.CanRevert);
    }

    [Fact]
    public void UnknownNodeTypeIsNamedButNotFound()
    {
        ObservableCollection<WSNViewModel> nodes;
        TestNetwork.Start(out nodes);

        // Lookup by code falls back to a fixed name, while lookup by a missing name throws
        // InvalidNameException.
        Assert.Equal("Unknown Type", ValidNodeTypesViewModel.FindNodeName(0x1234));
        var refused = Assert.Throws<InvalidNameException>(() => ValidNodeTypesViewModel.FindNodeType("Strain Node"));
        Assert.Contains("Node type \"Strain Node\" does not exist", refused.Message);
    }

    [Fact]
    public void EveryStringResourceHasItsText()
    {
        // Public static string properties are read through reflection with a null target, which
        // static getters accept.
        foreach (PropertyInfo property in typeof(StringLibrary).GetProperties(BindingFlags.Public | BindingFlags.Static).Where(p => p.PropertyType == typeof(string)))
        {
            Assert.False(string.IsNullOrEmpty((string)property.GetValue(null)), property.Name);
        }
    }
}

/*
 * Drives WSNViewModel's static node list on the TestNetwork start-up set. It covers the default
 * serial number, id and type of a new node, the 50-node limit, removal, the checks on serial
 * number and id, the type index, and the converters between type codes, names and combo-box items.
 * Each accepted change must also show up as pending on the gateway.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using NationalInstruments.WSN;
using NationalInstruments.WSN.Converters;
using NationalInstruments.WSN.Exceptions;
using NationalInstruments.WSN.ViewModels;
using Xunit;

public class NodeTests
{
    [Fact]
    public void AddedNodeTakesDefaultsAndMarksChangesPending()
    {
        ObservableCollection<WSNViewModel> nodes;
        GatewayViewModel gateway = TestNetwork.Start(out nodes);

        WSNViewModel node = new WSNViewModel();
        WSNViewModel.AddNode(node);

        Assert.Equal("00A00F", node.SerialNumber);
        Assert.Equal(4, node.Id);
        Assert.Equal(0x7A10, node.NodeType);
        // AddNode appends, so the fourth node lands at index 3.
        Assert.Same(node, nodes[3]);
        Assert.True(gateway.ValidChangesPending && gateway.CanSave);
    }

    [Fact]
    public void NextDefaultsSkipTakenSerialNumbersAndWrapIdsAt50()
    {
        ObservableCollection<WSNViewModel> nodes;
        TestNetwork.Start(out nodes);
        WSNViewModel.AddNode(new WSNViewModel());
        nodes[2].Id = 50;

        // With the third node moved to id 50 the default id becomes 3, not 5, and the serial steps
        // from the taken 00A00F to 00A010, one higher in hex.
        WSNViewModel node = new WSNViewModel();

        Assert.Equal("00A010", node.SerialNumber);
        Assert.Equal(3, node.Id);
    }

    [Fact]
    public void The51stNodeIsRefused()
    {
        ObservableCollection<WSNViewModel> nodes;
        TestNetwork.Start(out nodes);
        while (nodes.Count < 50)
        {
            WSNViewModel.AddNode(new WSNViewModel());
        }

        Assert.Equal(50, nodes.Select(node => node.Id).Distinct().Count());
        Assert.Equal(50, nodes.Select(node => node.SerialNumber).Distinct().Count());
        // The 51st add throws and leaves NodeCount at 50, so a refused add changes nothing.
        Assert.Throws<OverflowException>(() => WSNViewModel.AddNode(new WSNViewModel()));
        Assert.Equal(50, WSNViewModel.NodeCount);
    }

    [Fact]
    public void RemovedNodeLeavesTheListAndMarksChangesPending()
    {
        ObservableCollection<WSNViewModel> nodes;
        GatewayViewModel gateway = TestNetwork.Start(out nodes);
        WSNViewModel node = nodes[1];

        WSNViewModel.RemoveNode(node);

        Assert.DoesNotContain(node, nodes);
        // FindNode looks up by serial number and gives null once the node is gone.
        Assert.Null(WSNViewModel.FindNode("01A2B3C5"));
        Assert.True(gateway.ValidChangesPending && gateway.CanRevert);
    }

    [Fact]
    public void SerialNumberIsUppercasedAndRefusedWhenInvalidOrTaken()
    {
        ObservableCollection<WSNViewModel> nodes;
        GatewayViewModel gateway = TestNetwork.Start(out nodes);
        var changed = new List<string>();
        nodes[0].PropertyChanged += (sender, e) => changed.Add(e.PropertyName);

        nodes[0].SerialNumber = "00abcdef";

        Assert.Equal("00ABCDEF", nodes[0].SerialNumber);
        Assert.Equal(new[] { "SerialNumber" }, changed);
        Assert.True(gateway.ValidChangesPending);
        // Five and nine characters, a non-hex G and another node's serial all throw, and 01a2b3c5
        // matches 01A2B3C5 despite case; the value stays 00ABCDEF after each refusal.
        Assert.Throws<InvalidSerialNumberException>(() => nodes[0].SerialNumber = "12345");
        Assert.Throws<InvalidSerialNumberException>(() => nodes[0].SerialNumber = "123456789");
        Assert.Throws<InvalidSerialNumberException>(() => nodes[0].SerialNumber = "12G456");
        Assert.Throws<InvalidSerialNumberException>(() => nodes[0].SerialNumber = "01a2b3c5");
        Assert.Equal("00ABCDEF", nodes[0].SerialNumber);
    }

    [Fact]
    public void IdIsRefusedOutside1To50OrWhenTaken()
    {
        ObservableCollection<WSNViewModel> nodes;
        TestNetwork.Start(out nodes);
        var changed = new List<string>();
        nodes[0].PropertyChanged += (sender, e) => changed.Add(e.PropertyName);

        // The text comes back unchanged because InvalidIdException's constructors set no parameter
        // name, so nothing is appended to the message.
        Assert.Equal(StringLibrary.InvalidIDMessageText, Assert.Throws<InvalidIdException>(() => nodes[0].Id = 0).Message);
        Assert.Throws<InvalidIdException>(() => nodes[0].Id = 51);
        // Id 2 is in range but held by another node.
        Assert.Throws<InvalidIdException>(() => nodes[0].Id = 2);
        // Setting the node's own id passes the uniqueness check and still raises Id, hence two
        // entries for two sets.
        nodes[0].Id = 1;
        nodes[0].Id = 50;

        Assert.Equal(50, nodes[0].Id);
        Assert.Equal(new[] { "Id", "Id" }, changed);
    }

    [Fact]
    public void NewTypeIndexSetsTheNodeType()
    {
        ObservableCollection<WSNViewModel> nodes;
        GatewayViewModel gateway = TestNetwork.Start(out nodes);
        var changed = new List<string>();
        nodes[0].PropertyChanged += (sender, e) => changed.Add(e.PropertyName);

        nodes[0].NodeTypeValue = 1;

        Assert.Equal(0x7A11, nodes[0].NodeType);
        // NodeType is raised before NodeTypeValue.
        Assert.Equal(new[] { "NodeType", "NodeTypeValue" }, changed);
        Assert.True(gateway.ValidChangesPending);
    }

    [Fact]
    public void NodeTypeConvertersWorkBothWays()
    {
        ObservableCollection<WSNViewModel> nodes;
        TestNetwork.Start(out nodes);
        var binding = new ValidNodesBinding();
        var nameConverter = new NodeTypeConverter();
        var comboBoxConverter = new NodeTypeComboBoxConverter();

        Assert.Equal("Thermocouple Node", nameConverter.Convert((ushort)0x7A11, typeof(string), null, null));
        Assert.Equal((ushort)0x7A11, nameConverter.ConvertBack("Thermocouple Node", typeof(ushort), null, null));
        // The converter parameter is the ValidNodesBinding whose ValidNodeTypes the index selects
        // from; ConvertBack returns the item's index.
        Assert.Same(binding.ValidNodeTypes[1], comboBoxConverter.Convert(1, typeof(object), binding, null));
        Assert.Equal(1, comboBoxConverter.ConvertBack(binding.ValidNodeTypes[1], typeof(int), binding, null));
        // A null selection converts back to DependencyProperty.UnsetValue, which a binding takes
        // as no value, so the source is left as it was.
        Assert.Same(DependencyProperty.UnsetValue, comboBoxConverter.ConvertBack(null, typeof(int), binding, null));
    }
}

/*
 * Exercises GatewayViewModel on the network TestNetwork.Start builds: the Zigbee channel bounds,
 * how a pending channel edit gates saving and reverting, and how a node's network-mode change is
 * tracked apart from other pending changes.
 */
using System.Collections.ObjectModel;
using System.Linq;
using NationalInstruments.WSN.Exceptions;
using NationalInstruments.WSN.ViewModels;
using Xunit;

public class GatewayTests
{
    [Fact]
    public void ChannelOutside11To26IsRefusedWithNothingChanged()
    {
        ObservableCollection<WSNViewModel> nodes;
        GatewayViewModel gateway = TestNetwork.Start(out nodes);

        // Both neighbours of the 11 to 26 range throw, and the channel stays at its starting 15
        // with nothing pending.
        Assert.Throws<ZigbeeChannelOutOfRangeException>(() => gateway.ZigbeeChannel = 10);
        Assert.Throws<ZigbeeChannelOutOfRangeException>(() => gateway.ZigbeeChannel = 27);

        Assert.Equal(15, gateway.ZigbeeChannel);
        Assert.False(gateway.ValidChangesPending);
        // Enumerable.Range(11, 16) yields 11 through 26, the sixteen channels the collection must
        // list in order.
        Assert.Equal(Enumerable.Range(11, 16).Select(channel => (byte)channel), new ZigbeeChannelsCollection());
    }

    [Fact]
    public void ChannelChangeIsPendingAndSaveWaitsForTheEdit()
    {
        ObservableCollection<WSNViewModel> nodes;
        GatewayViewModel gateway = TestNetwork.Start(out nodes);
        gateway.IsEditing = true;

        gateway.ZigbeeChannel = 26;

        Assert.Equal(26, gateway.ZigbeeChannel);
        Assert.True(gateway.ValidChangesPending);
        // While IsEditing is true a pending change can be reverted but not saved.
        Assert.False(gateway.CanSave);
        Assert.True(gateway.CanRevert);
        gateway.IsEditing = false;
        Assert.True(gateway.CanSave);
    }

    [Fact]
    public void NewNetworkModeIsPendingApartFromOtherChanges()
    {
        ObservableCollection<WSNViewModel> nodes;
        GatewayViewModel gateway = TestNetwork.Start(out nodes);
        var modes = new NetworkModesCollection();

        nodes[0].NetworkMode = 1;
        Assert.False(gateway.NetworkModeChangesPending);
        nodes[0].NetworkMode = modes[0].Value;

        Assert.Equal(new short[] { 0, 1 }, modes.Select(mode => mode.Value));
        Assert.Equal(new[] { "End Node", "Mesh Router" }, modes.Select(mode => mode.Name));
        Assert.Equal(0, nodes[0].NetworkMode);
        // Mode 0 counts as a network-mode change, which allows saving without raising
        // ValidChangesPending.
        Assert.True(gateway.NetworkModeChangesPending && gateway.CanSave);
        Assert.False(gateway.ValidChangesPending);
    }
}

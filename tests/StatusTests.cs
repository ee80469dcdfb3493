/*
 * Checks the converters that turn a node's firmware and power fields into display text, and the
 * one that flags a disconnected node. The nodes come from the Node helper, built from
 * GatewayConfigNode values.
 */
using System;
using System.Globalization;
using NationalInstruments.WSN.Converters;
using NationalInstruments.WSN.Models;
using NationalInstruments.WSN.ViewModels;
using Xunit;

public class StatusTests
{
    /// <summary>
    /// The defaults describe a node on battery at 3.1 V, state 3, with no firmware update; each
    /// test overrides only the fields it varies.
    /// </summary>
    static WSNViewModel Node(short firmwareState = 0, byte percent = 0, short power = 0, short batteryState = 3, float voltage = 3.1f)
    {
        return new WSNViewModel(new GatewayConfigNode
        {
            SerialNumber = "01A2B3C4", ID = 1, ModuleCode = "7A10", CurrentFirmwareVersion = "2.1.0", NextFirmwareVersion = "2.2.0",
            FirmwareUpdateState = firmwareState, FirmwareUpdatePercentComplete = percent,
            ExternalPower = power, BatteryVoltageState = batteryState, BatteryVoltage = voltage
        });
    }

    [Fact]
    public void FirmwareTextFollowsTheUpdateState()
    {
        var converter = new FirmwareTextConverter();
        Func<WSNViewModel, object> text = node => converter.Convert(node, typeof(string), null, CultureInfo.InvariantCulture);

        Assert.Equal("2.1.0", text(Node(0)));
        // State 1 reads as pending at 0 percent and as in progress once a percentage is set.
        Assert.Equal("Pending Update", text(Node(1)));
        Assert.Equal("Node update in progress...", text(Node(1, 40)));
        Assert.Equal("Node update failed.", text(Node(2)));
        Assert.Equal("Node update complete", text(Node(3)));
        // State -1 on a node with no versions set gives an empty string.
        Assert.Equal(string.Empty, text(new WSNViewModel(new GatewayConfigNode { ModuleCode = "7A10", FirmwareUpdateState = -1 })));
    }

    [Fact]
    public void PowerToolTipWordsEachSourceAndStateInTheCurrentCulture()
    {
        var converter = new PowerToolTipText();
        Func<WSNViewModel, object> text = node => converter.Convert(node, typeof(string), null, CultureInfo.InvariantCulture);
        CultureInfo culture = CultureInfo.CurrentCulture;
        // de-DE writes 3.1 as 3,1, which shows the text follows CultureInfo.CurrentCulture rather
        // than the invariant culture passed to Convert; finally restores the old culture for other
        // tests.
        CultureInfo.CurrentCulture = new CultureInfo("de-DE");
        try
        {
            Assert.Equal("Battery: 3,1 V. OK", text(Node(power: 0, batteryState: 3)));
            Assert.Equal("Battery: 3,1 V. Battery Low.", text(Node(power: 0, batteryState: 2)));
            // State 0 reads critical here, as state 1 does with external power below; a voltage of
            // 0 gives No Battery instead.
            Assert.Equal("Battery: 3,1 V. Battery Critical.", text(Node(power: 0, batteryState: 0)));
            Assert.Equal("Battery: 0 V. No Battery.", text(Node(power: 0, batteryState: 0, voltage: 0)));
            Assert.Equal("Battery and External: 3,1 V. Battery Critical.", text(Node(power: 1, batteryState: 1)));
            // With external power and 0 V only the external source is named; state 4, or a null
            // node, gives empty text.
            Assert.Equal("External.", text(Node(power: 1, batteryState: 0, voltage: 0)));
            Assert.Equal(string.Empty, text(Node(power: 1, batteryState: 4)));
            Assert.Equal(string.Empty, text(null));
        }
        finally
        {
            CultureInfo.CurrentCulture = culture;
        }
    }

    [Fact]
    public void NodeNeverHeardIsDisconnected()
    {
        var converter = new IsDisconnectedToBooleanConverter();

        // A value of 0 means the node was never heard from, so it reads as disconnected; the
        // nonzero value reads as connected.
        Assert.Equal(true, converter.Convert(0UL, typeof(bool), null, CultureInfo.InvariantCulture));
        Assert.Equal(false, converter.Convert(1765700000UL, typeof(bool), null, CultureInfo.InvariantCulture));
    }
}

using System.Collections.Generic;
using System.Linq;
using LorsaLix.Device;
using LorsaLix.Dtos;
using Xunit;

namespace LorsaLix.Tests;

public class DtosTests
{
    [Fact]
    public void EntityIdsWithOneIdAreEqualAndACopyIsIndependent()
    {
        var original = new EntityId(7, "Driver");
        var renamed = new EntityId(7, "Driver (2)");
        Assert.Equal(original, renamed);
        Assert.Equal(original.GetHashCode(), renamed.GetHashCode());
        Assert.NotEqual(original, new EntityId(8, "Driver"));

        var copy = original.Copy();
        copy.Name = "Other";
        Assert.NotSame(original, copy);
        Assert.Equal("Driver", original.Name);
        Assert.Equal(original, copy);
    }

    [Fact]
    public void TypesAndPropertiesKeyByValue()
    {
        var configuration = new Dictionary<ElectronicType, int> { { new ElectronicType("MR-E-2", null), 1 } };
        Assert.Equal(1, configuration[new ElectronicType("MR-E-2")]);
        Assert.False(configuration.ContainsKey(new ElectronicType("MR-E-2", "Iris")));

        var products = new Dictionary<ProductType, int> { { new ProductType("MR-15-30"), 2 } };
        Assert.Equal(2, products[new ProductType("MR-15-30")]);

        var found = new[] { new ProductProperties(new ProductType("EL-10-30 (Gardasoft)"), "L1") };
        Assert.Contains(new ProductProperties(new ProductType("EL-10-30 (Gardasoft)"), "L1"), found);
        Assert.DoesNotContain(new ProductProperties(new ProductType("EL-10-30 (Gardasoft)"), "L2"), found);
        Assert.Equal(new ElectronicProperties(new ElectronicType("ICC-4C"), "S1"),
            new ElectronicProperties(new ElectronicType("ICC-4C", null), "S1"));
    }

    [Fact]
    public void RescannedComPortsThatAreConnectedAreSkipped()
    {
        IEnumerable<ComPort> scanned = new[] { new ComPort(3, "0483", "A31E"), new ComPort(4, "0403", "6001") };
        var connected = new List<IDevicePort> { new ComPort(3, "0483", "A31E") };

        var free = scanned.Except(connected).ToList();

        Assert.Equal(new[] { "COM4" }, free.Select(port => port.Name));
    }

    [Fact]
    public void EnumNamesCallersUseMeanTheDefinedStates()
    {
        Assert.Equal(ENotificationType.Fail, ENotificationType.Error);
        Assert.Equal(ENotificationType.Success, ENotificationType.Ok);
        Assert.Equal(EConnectionType.Setup, EConnectionType.Dependant);
        // The poller raises ConnectionError; the error dialog reacts to PortIsNotReress.
        Assert.Equal(EDeviceErrorType.PortIsNotReress, EDeviceErrorType.ConnectionError);
        // The most severe of a device's errors is the highest value.
        Assert.Equal(EDeviceErrorType.Critical,
            new[] { EDeviceErrorType.Notification, EDeviceErrorType.Critical, EDeviceErrorType.Error }.Max());
    }
}

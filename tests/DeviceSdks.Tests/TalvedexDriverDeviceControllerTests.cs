using System.Text;
using LorsaLix.Device;
using LorsaLix.Dtos;
using Xunit;
using ZalvaNex.Device;
using ZalvaNex.Device.Errors;
using ZalvaNex.Utils;

namespace DeviceSdks.Tests;

public class TalvedexDriverDeviceControllerTests
{
    private static readonly ElectronicProperties Electronic = new(new ElectronicType("Gardasoft-Driver"), "SNAB75369");

    /// <summary>
    /// A lens driver speaking the transporter's text protocol: "KEYvalues" stores the values and
    /// answers "OK", "KEY" answers what is stored; the EEPROM is read and written as hex text.
    /// Closes the connection after closeAfter commands.
    /// </summary>
    private static FakeDevice StartDriver(Dictionary<string, string> values, int closeAfter = int.MaxValue) => new(async stream =>
    {
        var eeprom = new byte[256];
        for (var count = 0; count < closeAfter; count++)
        {
            var line = await FakeDevice.ReadLine(stream, '\r');
            var key = new string(line.TakeWhile(char.IsAsciiLetterUpper).ToArray());
            var argument = line.Substring(key.Length);
            var arguments = argument.Split(',');
            string answer;
            if (key == "ER")
                answer = Convert.ToHexString(eeprom, int.Parse(arguments[0]), int.Parse(arguments[1]));
            else if (key == "EW")
            {
                Convert.FromHexString(arguments[1]).CopyTo(eeprom, int.Parse(arguments[0]));
                answer = "OK";
            }
            else if (argument.Length > 0)
                (answer, values[key]) = ("OK", argument);
            else
                answer = values.GetValueOrDefault(key, "?");
            await stream.WriteAsync(Encoding.ASCII.GetBytes(answer + "\r\n"));
        }
    });

    [Fact]
    public void Controller_DrivesFocalPowerModesAndLensEepromOverEthernet()
    {
        var values = new Dictionary<string, string>
        {
            ["FPMIN"] = "-2", ["FPMAX"] = "3", ["MD"] = "9", ["TE"] = "31.25", ["FL"] = "1",
            ["CF"] = "CH1,MD9,AF1.5,IF0,IP192.168.0.2,FL0;No analog profile"
        };
        var driver = StartDriver(values);
        var controller = new TalvedexDriverDeviceController(Electronic, true);

        Assert.True(controller.Connect(new IpAddressPortPair("127.0.0.1", driver.TcpPort)));
        Assert.Equal((-2f, 3f), (controller.ReadMinimumFocalPower(), controller.ReadMaximumFocalPower()));
        controller.WriteFocalPowerContinuousMode(1.25f);
        Assert.Equal(1.25f, controller.ReadActualFocalPower());
        controller.WriteActiveIdleFocalPowerSwitchedMode(2.5f, -1f);
        controller.WriteTriggerSenseFlag(true);
        Assert.Equal((2.5f, -1f, true), (controller.ReadActiveFocalPower(), controller.ReadIdleFocalPower(), controller.ReadTriggerSenseFlag()));
        Assert.Equal(ETalvedexDriverMode.ContinuousWfSquare, controller.ReaDriverMode());
        controller.SetAnalogMode();
        Assert.Equal(ETalvedexDriverMode.Analog, controller.ReaDriverMode());
        controller.WriteWaveformParameters(ETalvedexDriverMode.POINT_CONTINUOUS, 500, 4);
        Assert.Equal("4,500,4", values["WF"]);
        Assert.Equal(31.25f, controller.ReadTemperature());
        Assert.Equal(["CH1,MD9,AF1.5,IF0,IP192.168.0.2,FL0", "No analog profile"], controller.ReadConfiguration());
        controller.SetEepromBytes(16, [0x19, 0x00, 0xAB]);
        Assert.Equal([0x00, 0x19, 0x00, 0xAB], controller.GetEepromBytes(15, 4));

        ((IDeviceController)controller).Disconnect();
        Assert.True(driver.Served.Wait(5000));
    }

    [Fact]
    public void Controller_AssignsLensByItsSerialNumberAndReportsProperties()
    {
        var driver = StartDriver(new() { ["VERSION"] = "CL190 (HW01) V001", ["LS"] = "EL1640TC-0042" });
        var controller = new TalvedexDriverDeviceController(Electronic, false);
        Assert.True(controller.Connect(driver.Port));

        controller.AssignProducts();
        var product = Assert.Single(controller.ProductTypesList);
        Assert.Equal(("EL-16-40-TC (Talvedex)", "EL1640TC-0042"), (product.Type.Type, product.SerialNumber));
        Assert.Equal(["Gardasoft-Driver", "SNAB75369", "CL190 (HW01) V001"], controller.GetElectronicProperties().Select(property => property.Property));
        Assert.Empty(controller.GetDeviceErrorsAndWarnings());
        ((IDeviceController)controller).Disconnect();
    }

    [Fact]
    public void Controller_WhenTheDriverStopsAnswering_ReportsDisconnectedAndNoLens()
    {
        var driver = StartDriver(new() { ["VERSION"] = "CL190 (HW01) V001", ["LS"] = "EL1030-0001" }, closeAfter: 2);
        var controller = new TalvedexDriverDeviceController(Electronic, false);
        Assert.True(controller.Connect(driver.Port));
        controller.AssignProducts();
        Assert.Single(controller.ProductTypesList);
        Assert.True(driver.Served.Wait(5000));

        controller.AssignProducts();
        Assert.Empty(controller.ProductTypesList);
        Assert.IsType<DeviceIsDisconnected>(Assert.Single(controller.GetDeviceErrorsAndWarnings()));
        Assert.Throws<IOException>(() => controller.ReadTemperature());
    }

    [Fact]
    public void Controller_InDevelopmentMode_RunsOnTheSimulatedDriver()
    {
        TalvedexDriverSdkConstants.IsDevelopment = true;
        try
        {
            var controller = new TalvedexDriverDeviceController(Electronic, false);
            Assert.True(controller.Connect(new Port("COM7")));
            controller.AssignProducts();
            Assert.Equal("Unknown lens (Talvedex)", Assert.Single(controller.ProductTypesList).Type.Type);
            Assert.Equal(ETalvedexDriverMode.Continuous, controller.ReaDriverMode());
        }
        finally
        {
            TalvedexDriverSdkConstants.IsDevelopment = false;
        }
    }
}

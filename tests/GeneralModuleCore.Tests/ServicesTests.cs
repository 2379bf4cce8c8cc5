using System.Text;
using GeneralModuleCore.Services;
using LorsaLix.Dtos;
using Xunit;

namespace GeneralModuleCore.Tests;

public class ServicesTests
{
    [Fact]
    public void CrcCcitt_GivesTheKnownCheckValues()
    {
        var bytes = Encoding.ASCII.GetBytes("123456789");
        var crc = new CrcCcittManager();

        Assert.Equal(0x29B1, crc.CrcCcitt16Bit(bytes));
        Assert.Equal(0xF4, crc.CrcCcitt8Bit(bytes));
    }

    [Fact]
    public void PollingPauseManager_RelaysPauseAndRestartOfAnElectronic()
    {
        var manager = new PollingPauseManager();
        var events = new List<string>();
        manager.PausePollingEvent += id => events.Add("pause " + id.Id);
        manager.RestartPollingEvent += id => events.Add("restart " + id.Id);

        manager.PausePolling(new EntityId(7, "MR-E-2"));
        manager.RestartPolling(new EntityId(7, "MR-E-2"));

        Assert.Equal(new[] { "pause 7", "restart 7" }, events);
    }
}

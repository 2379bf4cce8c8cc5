using System;
using System.Linq;
using log4net;
using log4net.Appender;
using log4net.Config;
using LorsaLix.Services;
using Microsoft.Extensions.Logging;
using Xunit;

namespace LorsaLix.Tests;

public class ConstantsTests
{
    [Fact]
    public void FloatAndDoubleEqualsCompareWithinTheTolerance()
    {
        Assert.True(LorsaLixConstants.FloatEquals(23.45f, 23.450001f));
        Assert.False(LorsaLixConstants.FloatEquals(23.45f, 23.46f));
        Assert.True(LorsaLixConstants.FloatEquals(1.00005f, 1f, 0.0001));
        Assert.True(LorsaLixConstants.DoubleEquals(0.50001, 0.5, 0.0001));
        Assert.False(LorsaLixConstants.DoubleEquals(0.5, 1d, 0.0001));
    }

    [Fact]
    public void ReversedBytesReadBackAsBigEndian()
    {
        var bytes = new byte[] { 0x12, 0x34 };
        LorsaLixConstants.ReverseArray(bytes);
        Assert.Equal(new byte[] { 0x34, 0x12 }, bytes);
        Assert.Equal(BitConverter.IsLittleEndian ? 0x1234 : 0x3412, LorsaLixConstants.ConvertToUShort(bytes));
    }

    [Fact]
    public void ElectronicsConstantsListDriversButNotSetups()
    {
        var values = LorsaLixConstants.GetConstants(typeof(LorsaLixConstants.Electronics))
            .Select(field => field.GetValue(null)).ToList();
        Assert.Contains("MR-E-2", values);
        Assert.DoesNotContain("FoVSetup", values);
    }

    [Fact]
    public void LoggerWritesTheFormattedMessageToLog4Net()
    {
        var appender = new MemoryAppender();
        BasicConfigurator.Configure(LogManager.GetRepository(typeof(ConstantsTests).Assembly), appender);

        var logger = JalvinixLoggingFactory.CreateLogger(typeof(ConstantsTests));
        logger.LogWarning("Port {PortName} not responding", "COM3");

        var logged = appender.GetEvents().Single();
        Assert.Equal("Port COM3 not responding", logged.RenderedMessage);
        Assert.Equal(log4net.Core.Level.Warn, logged.Level);
    }
}

using System.Collections.Generic;
using EepromDecodersModule.Dto;
using GeneralModuleUi.Services;

namespace GeneralXprActuatorsModule.Services.EepromDecoders
{
    /// <summary>
    /// A decoded XPR actuator EEPROM: the TI common actuator interface part and the actuator maker's data block.
    /// </summary>
    public class XprEepromStructure : IEepromStructure
    {
        public XprEepromStructure(TiCommonActuatorInterfaceStructure tiCommonActuatorInterface, VelrolioData velrolioData)
        {
            TiCommonActuatorInterface = tiCommonActuatorInterface;
            VelrolioData = velrolioData;
        }

        public TiCommonActuatorInterfaceStructure TiCommonActuatorInterface { get; }

        public VelrolioData VelrolioData { get; }

        /// <summary>
        /// The image the structure was decoded from (null for an empty structure); its CRCs are checked over it.
        /// </summary>
        public byte[] Image { get; set; }

        /// <summary>
        /// Every decoded value, in image order, for display.
        /// </summary>
        public IEnumerable<EepromValue> Values
        {
            get
            {
                foreach (var value in TiCommonActuatorInterface.Header)
                    yield return value;
                foreach (var channel in TiCommonActuatorInterface.Channels)
                foreach (var value in channel)
                    yield return value;
                foreach (var table in TiCommonActuatorInterface.AwgEdgeTables)
                foreach (var value in table.Edges)
                    yield return value;
                foreach (var value in VelrolioData.Values)
                    yield return value;
            }
        }
    }

    /// <summary>
    /// The TI common actuator interface part of the EEPROM: its header, the parameters of each channel and the edge
    /// tables of the arbitrary waveform generator.
    /// </summary>
    public class TiCommonActuatorInterfaceStructure
    {
        public TiCommonActuatorInterfaceStructure(List<EepromValue> header, List<List<EepromValue>> channels,
            List<AwgEdgeTable> awgEdgeTables)
        {
            Header = header;
            Channels = channels;
            AwgEdgeTables = awgEdgeTables;
        }

        public List<EepromValue> Header { get; }

        public List<List<EepromValue>> Channels { get; }

        public List<AwgEdgeTable> AwgEdgeTables { get; }
    }

    /// <summary>
    /// One edge table of the arbitrary waveform generator.
    /// </summary>
    public class AwgEdgeTable
    {
        public AwgEdgeTable(List<EepromValue> edges)
        {
            Edges = edges;
        }

        public List<EepromValue> Edges { get; }
    }

    /// <summary>
    /// The actuator maker's data block: serial number, nominal stroke and transition, and each axis' sensitivity,
    /// resonance frequency and quality factor.
    /// </summary>
    public class VelrolioData
    {
        public VelrolioData(List<EepromValue> values)
        {
            Values = values;
        }

        public List<EepromValue> Values { get; }
    }
}

/*
 * Holds a decoded version 19 EEPROM image as a tree of named values: a header list, a data section
 * with its own header and parameter block, and one entry per calibration block. The types only
 * store the lists passed to their constructors; EepromV19S0StructureDecoder builds and fills them.
 */
using System.Collections.Generic;
using EepromDecodersModule.Dto;

namespace EepromDecodersModule.EepromDecoders;

public class EepromV19S0Structure
{
    public EepromV19S0Structure(List<EepromValue> eepromHeader, EepromV19S0DataSection dataSection)
    {
        EepromHeader = eepromHeader;
        DataSection = dataSection;
    }

    public EepromV19S0DataSection DataSection { get; set; }

    public List<EepromValue> EepromHeader { get; set; }

    public class EepromV19S0DataSection
    {
        public EepromV19S0DataSection(List<EepromValue> dataSectionHeader, List<EepromValue> parameterBlock,
            List<EepromV19S0CalibrationBlock> calibrationBlocks)
        {
            DataSectionHeader = dataSectionHeader;
            ParameterBlock = parameterBlock;
            CalibrationBlocks = calibrationBlocks;
        }

        public List<EepromValue> DataSectionHeader { get; set; }

        public List<EepromValue> ParameterBlock { get; set; }

        /// <summary>
        /// One entry per calibration block, in increasing block index order as the decoder reads
        /// them.
        /// </summary>
        public List<EepromV19S0CalibrationBlock> CalibrationBlocks { get; set; }
    }

    public class EepromV19S0CalibrationBlock
    {
        public EepromV19S0CalibrationBlock(List<EepromValue> calibrationBlockData)
        {
            CalibrationBlockData = calibrationBlockData;
        }

        public List<EepromValue> CalibrationBlockData { get; set; }
    }
}

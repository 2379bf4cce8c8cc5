/*
 * Decodes a version 16 lens EEPROM image, subversion 0 or 1, into named values and temperature
 * series by reading fields at fixed bit offsets. A fixed header gives the byte address of the data
 * section, and the data section gives the addresses of the parameter block and the calibration
 * blocks. The base class walks the calibration blocks, calling back into the series-header and
 * point overrides here. Both overrides depend on TemperatureSeriesStartIndex being set first. For
 * subversion 1, a SmartStep block after the last calibration point is also read, and its CRC-CCITT
 * checksum is checked against the stored one.
 */
using EepromDecodersModule.EepromDecoders;
using EepromDecodersModule.Dto;
using GeneralModuleCore.Services;
using System.Collections;
using System.Collections.Generic;
using System;
using System.Linq;

namespace EepromDecodersModule.EepromDecoders;

    public class LensEepromV16S0S1StructureDecoder : AbstractLensEepromDecoder
    {
        /// <summary>
        /// Computes the 16-bit CRC-CCITT over the SmartStep data; it is only used by
        /// CalculateSmartStepCRC.
        /// </summary>
        private ICrcCcittManager crcManager;
        /// <summary>
        /// Header field layout, built once in the constructor; start indexes and lengths are in
        /// bits from the start of the image.
        /// </summary>
        List<EepromValue> EepromHeader;

        public LensEepromV16S0S1StructureDecoder():base(true,0)
        {
            crcManager = new CrcCcittManager();

            EepromHeader = new List<EepromValue>()
            {
                new EepromValue("CRC version block", 0, 8, EValueType.Uint16, value => value),
                new EepromValue(Version.Name, Version.StartIndex, Version.BitLength, Version.ValueType, Version.Func),
                new EepromValue(SubVersion.Name, SubVersion.StartIndex, SubVersion.BitLength, SubVersion.ValueType, SubVersion.Func),
                new EepromValue("CRC header section", 24, 16, EValueType.Uint16, value => value),
                new EepromValue("Serial number", 40, 64, EValueType.Char, value => value),
                new EepromValue("Part number", 104, 24, EValueType.Uint24, value => value),
                new EepromValue("Part configuration", 128, 8, EValueType.Uint16, value => value),
                new EepromValue("Product version", 136, 8, EValueType.Uint16, value => value),
                new EepromValue("Data section address", 144, 16, EValueType.Uint32, value => value),
                new EepromValue("Data section length", 160, 16, EValueType.Uint32, value => value),
                new EepromValue("Production timestamp", 224, 32, EValueType.Uint24, value => value),
            };
        }

        /// <summary>
        /// Reads one calibration point at the series start plus the point offset, with focal power
        /// and current in that order, and returns the bit offset where the next point starts.
        /// </summary>
        protected override int DecodeMeasurementSeriesPoint(int seriesOffset, int pointOffset, BitArray bits, TemperatureSeries temperatureSeries)
        {
            var measurementSeriesPoint = new MeasurementSeriesPointV16(TemperatureSeriesStartIndex+seriesOffset, pointOffset);
            
            DecodeValue(bits, measurementSeriesPoint.FocalPower);
            DecodeValue(bits, measurementSeriesPoint.Current);

            // Each point is stored as a two-item list: focal power at index 0 and current at index
            // 1. DecodeEeprom relies on this order when it locates the SmartStep block.
            temperatureSeries.MeasurementSeriesPoints.Add(new List<EepromValue> { measurementSeriesPoint.FocalPower, measurementSeriesPoint.Current });
            pointOffset += measurementSeriesPoint.Current.BitLength + measurementSeriesPoint.FocalPower.BitLength;

            return pointOffset;
        }
        /// <summary>
        /// Returns the image size the header describes, as data section address plus length, both
        /// in bytes. For example, an address of 32 and a length of 200 give 232.
        /// </summary>
        public int DecodeNumberOfBytesInEeprom(byte[] bytes)
        {
            var eepromValues = DecodeEepromKeyValues(bytes, EepromHeader);

            int dataSectionAddress = (int)eepromValues.Single(eepromValue => eepromValue.Name.Equals("Data section address")).GetValue();
            int dataSectionLength = (int)eepromValues.Single(eepromValue => eepromValue.Name.Equals("Data section length")).GetValue();

            return dataSectionAddress + dataSectionLength;
        }
        /// <summary>
        /// Decodes the header, data section, parameter block and calibration series in this order,
        /// because each later section's address comes from an earlier one.
        /// </summary>
        public override LensEepromStructure DecodeEeprom(byte[] bytes)
        {
            var eepromValues = DecodeEepromKeyValues(bytes, EepromHeader);

            int dataSectionAddress = (int)eepromValues.Single(eepromValue=> eepromValue.Name.Equals("Data section address")).GetValue();
            // Section addresses are stored in bytes, so they are multiplied by 8 to turn them into
            // the bit offsets that the field lists use.
            var dataSectionValues = DecodeEepromKeyValues(bytes, CreateDataSectionEepromList(dataSectionAddress * 8));

            int parameterSectionAddress = (int)dataSectionValues.Single(eepromValue => eepromValue.Name.Equals("Parameter block address")).GetValue();
            var parameterValues = DecodeEepromKeyValues(bytes, CreateParameterSectionEepromList(parameterSectionAddress*8));

            int calibrationBlockAddress = (int)dataSectionValues.Single(eepromValue => eepromValue.Name.Equals("Calibration block address")).GetValue();
            int numberOfCalibrationBlocks = (int)dataSectionValues.Single(eepromValue => eepromValue.Name.Equals("Number of calibration blocks")).GetValue();
            // Must be set before DecodeTemperatureSeries runs, because the series-header and point
            // overrides both add it to their offsets.
            TemperatureSeriesStartIndex = calibrationBlockAddress*8;
            var temperatureSeries = DecodeTemperatureSeries(bytes,numberOfCalibrationBlocks,16,8);

            // In this class, SubVersion gets its value only in IsSupported. The header list holds
            // new EepromValue objects built from its fields, so IsSupported is expected to run on
            // the same bytes first.
            if((ushort)SubVersion.GetValue() == 1)
            {
                // The step block starts right after the last point of the last series. That
                // point's current field is its first field, so adding 48 lands at the end of the
                // 48-bit point. This assumes at least one block and one point, or the
                // indexing throws.
                var smartStepHeaderStartIndexInBits = temperatureSeries[numberOfCalibrationBlocks - 1].MeasurementSeriesPoints[(int)temperatureSeries[numberOfCalibrationBlocks - 1].NumberOfPoints.GetValue()-1][1].StartIndex+48;
                var smartStepSectionValues = DecodeEepromKeyValues(bytes, CreateSmartStepSectionEepromList(smartStepHeaderStartIndexInBits));
                // Reads the series count from the raw byte. Each series takes 50 bytes, plus 4
                // more, so 3 series give 3 * 50 + 4 = 154 data bytes.
                var smartStepDataLenght = smartStepSectionValues[1].Bytes[0] * 50 + 4;
                // The stored CRC is turned back into bytes with BitConverter, the same way as the
                // calculated CRC, so both use the same byte order when compared. The bit index
                // divided by 8 gives the block's first byte.
                smartStepSectionValues.Add(CalculateSmartStepCRC(bytes, BitConverter.GetBytes((ushort)smartStepSectionValues[0].GetValue()), smartStepDataLenght, smartStepHeaderStartIndexInBits / 8));
                
                return new LensEepromStructure(
                    eepromValues
                    .Concat(dataSectionValues)
                    .Concat(parameterValues)
                    .Concat(smartStepSectionValues)
                    .ToList(),
                    temperatureSeries);
            }
            return new LensEepromStructure(
                eepromValues
                .Concat(dataSectionValues)
                .Concat(parameterValues)
                .ToList(),
                temperatureSeries);

        }

        /// <summary>
        /// Lays out the parameter block fields back to back from the given bit address. The
        /// negative-current limits are negated on read. The minimum operating temperature is stored
        /// offset by 100, so a raw 80 reads as -20.
        /// </summary>
        private List<EepromValue> CreateParameterSectionEepromList(int parameterAddress)
        {
            return new List<EepromValue>
            {
                new EepromValue("Max positive current", parameterAddress, 16, EValueType.Uint16, value => value),
                new EepromValue("Max negative current", parameterAddress+16, 16, EValueType.Uint16, value => -1*(ushort)value),
                new EepromValue("Absolute max positive current", parameterAddress+32, 16, EValueType.Uint16, value => value),
                new EepromValue("Absolute max negative current", parameterAddress+48, 16, EValueType.Uint16, value => -1*(ushort)value),
                new EepromValue("Max damage temperature", parameterAddress+64, 8, EValueType.Uint16, value => value),
                new EepromValue("Min operating temperature", parameterAddress+72, 8, EValueType.Uint16, value => (ushort)value-100),
            };
        }
        /// <summary>
        /// Lays out the data section from the given bit address: its CRC, two 16-bit byte addresses
        /// and an 8-bit calibration block count.
        /// </summary>
        private List<EepromValue> CreateDataSectionEepromList(int dataAddress)
        {
            return new List<EepromValue>
            {
                new EepromValue("CRC data section", dataAddress, 16,EValueType.Uint16, value => value),
                new EepromValue("Parameter block address", dataAddress+16,16,EValueType.Uint32, value=>value),
                new EepromValue("Calibration block address",dataAddress+32,16, EValueType.Uint32, value => value),
                new EepromValue("Number of calibration blocks", dataAddress+48,8,EValueType.Uint32, value => value),
            };
        }
        /// <summary>
        /// The series count sits 40 bits (5 bytes) after the block start, past the 16-bit CRC.
        /// </summary>
        private List<EepromValue> CreateSmartStepSectionEepromList(int smartStepAddress)
        {
            return new List<EepromValue>
            {
                new EepromValue("Smart Step Block CRC Sum", smartStepAddress, 16, EValueType.Uint16, value => value, true),
                new EepromValue("Number of SmartStep series", smartStepAddress+40, 8, EValueType.SByte, value => value, false),
            };
        }
        /// <summary>
        /// Checksums the data bytes that follow the 2-byte stored CRC and reports whether they
        /// match. The smartStepAddress parameter is a byte index here, not a bit index.
        /// </summary>
        private EepromValue CalculateSmartStepCRC(byte[] bytes, byte[] savedCrc, int smartStepDataLenght, int smartStepAddress)
        {
            var smartStepBytesArray = new byte[smartStepDataLenght];
            var savedCrcArray = new byte[2];
            Array.Copy(bytes, smartStepAddress, savedCrcArray, 0, 2);
            Array.Copy(bytes, smartStepAddress + 2, smartStepBytesArray, 0, smartStepDataLenght);
            var calculatedCrc = BitConverter.GetBytes(crcManager.CrcCcitt16Bit(smartStepBytesArray));

            // Built directly rather than read from the image, so its start and length are 0. Bytes
            // holds 1 on a match and 0 otherwise, and the value function shows "OK" only for the
            // character with code 1.
            return new EepromValue("SmartStep Block CRC Status", 0, 0, EValueType.String, value => (string)value == "\u0001" ? "OK":"NOK", false)
            {
                Bytes = new byte[] { savedCrc.SequenceEqual(calculatedCrc) ? (byte)1 : (byte)0 }
            };
        }

        /// <summary>
        /// Decodes the block type, temperature and point count of one series in that order,
        /// starting from TemperatureSeriesStartIndex plus the series offset.
        /// </summary>
        protected override TemperatureSeries DecodeTemperatureSeriesHeader(int temperatureBitLength, int numberOfPointsBitLength, int seriesOffset, BitArray bits)
        {
            var temperatureSerie = new TemperatureSeriesEepromV16(TemperatureSeriesStartIndex + seriesOffset, temperatureBitLength, numberOfPointsBitLength);

            DecodeValue(bits, temperatureSerie.CalibrationBlockType);
            DecodeValue(bits, temperatureSerie.Temperature);
            DecodeValue(bits, temperatureSerie.NumberOfPoints);
            
            return temperatureSerie;
        }
        protected override int CalculateSeriesOffset(TemperatureSeries temperatureSeries, int pointOffset)
        {
            // Moves each series start 8 bits further than the base calculation does.
            return base.CalculateSeriesOffset(temperatureSeries, pointOffset) + 8;
        }
        /// <summary>
        /// Reads only the fixed header fields; no section addresses are followed.
        /// </summary>
        public override List<EepromValue> DecodeEepromHeader(byte[] bytes)
        {
            return DecodeEepromKeyValues(bytes, EepromHeader);
        }

        /// <summary>
        /// Decodes Version and SubVersion into the shared base fields. DecodeEeprom reads
        /// SubVersion later, so this side effect matters.
        /// </summary>
        public override bool IsSupported(byte[] bytes)
        {
            var bitArray = PreprocessByteArray(bytes);

            DecodeValue(bitArray, Version);
            DecodeValue(bitArray, SubVersion);

            // Accepts version 16 only with subversion 0 or 1; any other combination is rejected.
            return ((ushort)Version.GetValue() == 16) &&
                    ((ushort)SubVersion.GetValue() == 0 || (ushort)SubVersion.GetValue() == 1);
        }
    }

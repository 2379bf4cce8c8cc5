/*
 * Decodes an Mre3Ois EEPROM image of version 24, subversion 0 or 1, into five named sections.
 * IsSupported looks only at the packed version word in bytes 1–2, while DecodeEeprom requires the
 * full image length. DecodeEeprom builds field definitions for each section and passes them to the
 * inherited DecodeEepromKeyValues. Each definition holds a name, a bit offset (byte offset times
 * 8), a bit length, a value type and a transform. Most fields sit at fixed byte offsets. The
 * calibration block is different: its matrix sizes are read from the image first, clamped to
 * defaults, and then used to place every later calibration field.
 */
using EepromDecodersModule.Dto;
using System;
using System.Collections.Generic;
using System.Globalization;

namespace EepromDecodersModule.EepromDecoders
{
    public class Mre3OisEepromV24S1StructureDecoder : AbstractEepromDecoder
    {
        /// <summary>
        /// IsSupportedVersion accepts version 24 with either this subversion or
        /// DeviceSupportedSubVersion.
        /// </summary>
        public const int SupportedVersion = 24;
        public const int SupportedSubVersion = 1;
        public const int DeviceSupportedSubVersion = 0;
        /// <summary>
        /// This is the end of the last opmode field: PIDFF Y starts at byte 365 and its five floats
        /// take 20 bytes, giving 385.
        /// </summary>
        public const int DecodedByteLength = 385;
        /// <summary>
        /// The field definitions below use literal offsets equal to these constants, so changing a
        /// constant alone does not move any field.
        /// </summary>
        private const int VersionSectionOffset = 0;
        private const int HeaderSectionOffset = 3;
        private const int DataHeaderSectionOffset = 32;
        private const int CalibrationBlockOffset = 64;
        private const int OpmodeBlockOffset = 320;
        /// <summary>
        /// Matches the shift of 6 in DecodeVersion: the version takes the upper 16 - 10 = 6... that
        /// is, the upper 10 bits of the 16-bit packed word, leaving 6 bits below it.
        /// </summary>
        private const int VersionBitLength = 10;
        /// <summary>
        /// The low 6 bits of the packed word hold the subversion.
        /// </summary>
        private const int SubversionBitMask = 0x3F;

        public Mre3OisEepromV24S1StructureDecoder()
            : base(true)
        {
        }

        /// <summary>
        /// Needs only the first 3 bytes. A null or short array returns false instead of throwing.
        /// </summary>
        public override bool IsSupported(byte[] bytes)
        {
            // Example: bytes[1] = 0x06 and bytes[2] = 0x01 pack to 0x0601. That gives version
            // 0x0601 >> 6 = 24 and subversion 0x0601 & 0x3F = 1, so the image is supported.
            return bytes != null
                && bytes.Length >= (VersionSectionOffset + 3)
                && IsSupportedVersion(GetPackedVersionValue(bytes));
        }

        /// <summary>
        /// Does not check the version again; it checks only for null and for the minimum length.
        /// </summary>
        public Mre3OisEepromV24Structure DecodeEeprom(byte[] bytes)
        {
            if (bytes == null)
            {
                throw new ArgumentNullException(nameof(bytes));
            }

            if (bytes.Length < DecodedByteLength)
            {
                throw new ArgumentException($"Mre3Ois EEPROM requires at least {DecodedByteLength} bytes.", nameof(bytes));
            }

            // The order of this list sets the order of values in the structure's flattened views.
            var sections = new List<Mre3OisEepromSection>
            {
                new(
                    "Version section",
                    DecodeEepromKeyValues(bytes, CreateVersionSectionDefinition())
                ),
                new(
                    "Header section",
                    DecodeEepromKeyValues(bytes, CreateHeaderSectionDefinition())
                ),
                new(
                    "Data header",
                    DecodeEepromKeyValues(bytes, CreateDataHeaderDefinition())
                ),
                new(
                    "Calibration block",
                    DecodeCalibrationSection(bytes)
                ),
                new(
                    "Opmode block",
                    DecodeEepromKeyValues(bytes, CreateOpmodeSectionDefinition())
                )
            };

            return new Mre3OisEepromV24Structure(sections);
        }

        /// <summary>
        /// Reads the fixed header at bytes 64–81, then the variable part starting at byte 82. With
        /// default sizes (2 axes, 13 columns, 3 inverse columns), the T-Matrix covers bytes 83–186,
        /// its inverse column count sits at 187, and the inverse matrix covers 188–211. Gyro
        /// correction then covers 212–235, gyro offsets 236–247, and compensation 248–319, ending
        /// exactly at the opmode offset 320. Larger counts push these fields past byte 320, where
        /// the opmode section also reads.
        /// </summary>
        private List<EepromValue> DecodeCalibrationSection(byte[] bytes)
        {
            var values = DecodeEepromKeyValues(bytes, CreateCalibrationHeaderDefinition());
            // Reads the already decoded header value by name. Any count outside 1..10 becomes 2.
            var axesCount = SanitizeAxesCount(GetUint16Value(values, "Axes Count"));

            // Decoded on its own so its value is known before the matrix definitions are built. An
            // out-of-range column count becomes 13.
            var tMatrixColumnDef = new List<EepromValue>
            {
                CreateByteValue("T-Matrix Col Count", 64 + 18)
            };
            var tMatrixColumnValues = DecodeEepromKeyValues(bytes, tMatrixColumnDef);
            var tMatrixColumns = SanitizeTmatrixColumnCount(GetUint16Value(tMatrixColumnValues, "T-Matrix Col Count"));
            values.AddRange(tMatrixColumnValues);

            // 64 + 19 = 83, the byte right after the T-Matrix column count.
            var byteOffset = 64 + 19;

            var tMatrixDefinition = CreateFloatArrayDefinition("T-Matrix", byteOffset, axesCount, tMatrixColumns);
            values.AddRange(DecodeEepromKeyValues(bytes, tMatrixDefinition));
            // Each matrix entry is a 4-byte float, so the matrix spans rows × columns × 4 bytes.
            byteOffset += (axesCount * tMatrixColumns * 4);

            var invColumnDef = new List<EepromValue>
            {
                CreateByteValue("Inv T-Matrix Col Count", byteOffset)
            };
            var invColumnValues = DecodeEepromKeyValues(bytes, invColumnDef);
            // An inverse column count outside 1..10 becomes 3.
            var invColumns = SanitizeInverseTmatrixColumnCount(GetUint16Value(invColumnValues, "Inv T-Matrix Col Count"));
            values.AddRange(invColumnValues);
            // Skips the single byte that held the inverse column count.
            byteOffset += 1;

            var invTMatrixDefinition = CreateFloatArrayDefinition("Inv T-Matrix", byteOffset, axesCount, invColumns);
            values.AddRange(DecodeEepromKeyValues(bytes, invTMatrixDefinition));
            byteOffset += (axesCount * invColumns * 4);

            var gyroCorrectionDefinition = CreateNamedFloatValues(
                "Gyro Correction",
                byteOffset,
                "X to X",
                "X to Y",
                "X to Z",
                "Y to X",
                "Y to Y",
                "Y to Z");
            values.AddRange(DecodeEepromKeyValues(bytes, gyroCorrectionDefinition));
            // Six 4-byte floats.
            byteOffset += 24;

            var gyroOffsetsDefinition = CreateNamedFloatValues("Gyro Offsets", byteOffset, "X", "Y", "Z");
            values.AddRange(DecodeEepromKeyValues(bytes, gyroOffsetsDefinition));
            // Three 4-byte floats.
            byteOffset += 12;

            var compensationDefinition = CreateCompensationMatrixDefinition(byteOffset);
            values.AddRange(DecodeEepromKeyValues(bytes, compensationDefinition));

            return values;
        }

        /// <summary>
        /// Byte 0 is a CRC8. Version and Subversion both read the same 16 bits at byte 1 and split
        /// them with the same helpers that IsSupported uses.
        /// </summary>
        private static List<EepromValue> CreateVersionSectionDefinition()
        {
            return
            [
                CreateByteValue("Version CRC8", 0, value => FormatHex(value, 2)),
                CreateUInt16Value("Version", 1, value => DecodeVersion(Convert.ToUInt16(value))),
                CreateUInt16Value("Subversion", 1, value => DecodeSubversion(Convert.ToUInt16(value)))
            ];
        }

        /// <summary>
        /// Covers bytes 3–31. The 4-byte timestamp at 28 ends right at byte 32, where the data
        /// header begins.
        /// </summary>
        private static List<EepromValue> CreateHeaderSectionDefinition()
        {
            return new List<EepromValue>
            {
                CreateUInt16Value("Header CRC16", 3, value => FormatHex(value, 4)),
                CreateByteValue("Header reserved byte 0", 5, value => FormatHex(value, 2)),
                CreateStringValue("Serial Number", 6, 8),
                CreateUInt24Value("Part Number", 14, value => FormatPartNumber(value)),
                CreateByteValue("Part Config", 17),
                CreateByteValue("Product Version", 18),
                CreateByteValue("Header reserved byte 1", 19, value => FormatHex(value, 2)),
                CreateByteValue("Header reserved byte 2", 20, value => FormatHex(value, 2)),
                CreateByteValue("Header reserved byte 3", 21, value => FormatHex(value, 2)),
                CreateByteValue("Header reserved byte 4", 22, value => FormatHex(value, 2)),
                CreateByteValue("Header reserved byte 5", 23, value => FormatHex(value, 2)),
                CreateByteValue("Header reserved byte 6", 24, value => FormatHex(value, 2)),
                CreateByteValue("Header reserved byte 7", 25, value => FormatHex(value, 2)),
                CreateByteValue("Header reserved byte 8", 26, value => FormatHex(value, 2)),
                CreateByteValue("OQC Result", 27),
                CreateUInt32Value("Timestamp", 28, value => FormatUnixTimestamp(value))
            };
        }

        /// <summary>
        /// Covers bytes 32–63, ending at the calibration block offset 64.
        /// </summary>
        private static List<EepromValue> CreateDataHeaderDefinition()
        {
            return new List<EepromValue>
            {
                CreateUInt16Value("Data Header CRC16", 32, value => FormatHex(value, 4)),
                CreateByteValue("Data header reserved byte 0", 34, value => FormatHex(value, 2)),
                CreateByteValue("Data header reserved byte 1", 35, value => FormatHex(value, 2)),
                CreateByteValue("Data header reserved byte 2", 36, value => FormatHex(value, 2)),
                CreateByteValue("Data header reserved byte 3", 37, value => FormatHex(value, 2)),
                CreateByteValue("Data header reserved byte 4", 38, value => FormatHex(value, 2)),
                CreateByteValue("Data header reserved byte 5", 39, value => FormatHex(value, 2)),
                CreateUInt16Value("EEPROM Length", 40),
                CreateUInt16Value("Cal Block Addr", 42),
                CreateByteValue("Cal Block Count", 44),
                CreateByteValue("Data header reserved byte 6", 45, value => FormatHex(value, 2)),
                CreateUInt16Value("Opmode Block Addr", 46),
                CreateByteValue("Opmode Block Count", 48),
                CreateByteValue("Data header reserved byte 7", 49, value => FormatHex(value, 2)),
                CreateByteValue("Data header reserved byte 8", 50, value => FormatHex(value, 2)),
                CreateByteValue("Data header reserved byte 9", 51, value => FormatHex(value, 2)),
                CreateByteValue("Data header reserved byte 10", 52, value => FormatHex(value, 2)),
                CreateByteValue("Data header reserved byte 11", 53, value => FormatHex(value, 2)),
                CreateByteValue("Data header reserved byte 12", 54, value => FormatHex(value, 2)),
                CreateByteValue("Data header reserved byte 13", 55, value => FormatHex(value, 2)),
                CreateByteValue("Data header reserved byte 14", 56, value => FormatHex(value, 2)),
                CreateByteValue("Data header reserved byte 15", 57, value => FormatHex(value, 2)),
                CreateByteValue("Data header reserved byte 16", 58, value => FormatHex(value, 2)),
                CreateByteValue("Data header reserved byte 17", 59, value => FormatHex(value, 2)),
                CreateByteValue("Data header reserved byte 18", 60, value => FormatHex(value, 2)),
                CreateByteValue("Data header reserved byte 19", 61, value => FormatHex(value, 2)),
                CreateByteValue("Data header reserved byte 20", 62, value => FormatHex(value, 2)),
                CreateByteValue("Data header reserved byte 21", 63, value => FormatHex(value, 2))
            };
        }

        /// <summary>
        /// Covers bytes 64–81. The T-Matrix column count at byte 82 is decoded separately in
        /// DecodeCalibrationSection.
        /// </summary>
        private static List<EepromValue> CreateCalibrationHeaderDefinition()
        {
            return new List<EepromValue>
            {
                CreateUInt16Value("Cal Block CRC16", 64, value => FormatHex(value, 4)),
                CreateByteValue("Coil Count", 66),
                CreateByteValue("Sensor Count", 67),
                CreateByteValue("Axes Count", 68),
                CreateByteValue("Driver Type", 69),
                CreateByteValue("Feedback Type", 70),
                CreateByteValue("Sensor Model", 71),
                CreateByteValue("IMU Model", 72),
                CreateByteValue("Cal Temp", 73),
                CreateByteValue("Calibration reserved byte 0", 74, value => FormatHex(value, 2)),
                CreateByteValue("Calibration reserved byte 1", 75, value => FormatHex(value, 2)),
                CreateByteValue("Calibration reserved byte 2", 76, value => FormatHex(value, 2)),
                CreateByteValue("Calibration reserved byte 3", 77, value => FormatHex(value, 2)),
                CreateByteValue("Calibration reserved byte 4", 78, value => FormatHex(value, 2)),
                CreateByteValue("Calibration reserved byte 5", 79, value => FormatHex(value, 2)),
                CreateByteValue("Calibration reserved byte 6", 80, value => FormatHex(value, 2)),
                CreateByteValue("Calibration reserved byte 7", 81, value => FormatHex(value, 2))
            };
        }

        /// <summary>
        /// Layout: a CRC at 320, five floats at 322–341, the series count at 342 and the X
        /// temperature at 343. Five X floats follow at 344–363, the Y temperature at 364, and five
        /// Y floats at 365–384.
        /// </summary>
        private static List<EepromValue> CreateOpmodeSectionDefinition()
        {
            var values = new List<EepromValue>
            {
                CreateUInt16Value("Opmode CRC16", 320, value => FormatHex(value, 4)),
                CreateFloatValue("Driver Output Positive Limit", 322),
                CreateFloatValue("Driver Output Negative Limit", 326),
                CreateFloatValue("Gyro Corr X", 330),
                CreateFloatValue("Gyro Corr Y", 334),
                CreateFloatValue("Optical Amplification", 338),
                CreateByteValue("PIDFF Temp Series Count", 342),
                CreateByteValue("PIDFF X Temp", 343)
            };

            values.AddRange(CreateNamedFloatValues("PIDFF X", 344, "P", "I", "D", "FFk", "FFt"));
            values.Add(CreateByteValue("PIDFF Y Temp", 364));
            values.AddRange(CreateNamedFloatValues("PIDFF Y", 365, "P", "I", "D", "FFk", "FFt"));

            return values;
        }

        /// <summary>
        /// Lays floats out row by row. For example, with 13 columns, "T-Matrix X[0]" sits at
        /// byteOffset and "T-Matrix Y[0]" at byteOffset + 52. Rows after the second are labelled
        /// "Axis n".
        /// </summary>
        private static List<EepromValue> CreateFloatArrayDefinition(string prefix, int byteOffset, int rowCount, int columnCount)
        {
            var values = new List<EepromValue>();

            for (var row = 0; row < rowCount; row++)
            {
                for (var column = 0; column < columnCount; column++)
                {
                    var axisLabel = row == 0 ? "X" : row == 1 ? "Y" : $"Axis {row}";
                    values.Add(CreateFloatValue($"{prefix} {axisLabel}[{column}]", byteOffset));
                    byteOffset += 4;
                }
            }

            return values;
        }

        /// <summary>
        /// Places each named float 4 bytes after the previous one, starting at byteOffset.
        /// </summary>
        private static List<EepromValue> CreateNamedFloatValues(string prefix, int byteOffset, params string[] valueNames)
        {
            var values = new List<EepromValue>();

            foreach (var valueName in valueNames)
            {
                values.Add(CreateFloatValue($"{prefix} {valueName}", byteOffset));
                byteOffset += 4;
            }

            return values;
        }

        /// <summary>
        /// Builds 3 sensors × 3 axes × 2 channels = 18 floats (72 bytes). The order is S0 X ch0, S0
        /// X ch1, S0 Y ch0, and so on.
        /// </summary>
        private static List<EepromValue> CreateCompensationMatrixDefinition(int byteOffset)
        {
            var values = new List<EepromValue>();

            for (var sensorIndex = 0; sensorIndex < 3; sensorIndex++)
            {
                foreach (var axis in new[] { "X", "Y", "Z" })
                {
                    values.Add(CreateFloatValue($"Current Compensation S{sensorIndex} {axis} ch0", byteOffset));
                    byteOffset += 4;
                    values.Add(CreateFloatValue($"Current Compensation S{sensorIndex} {axis} ch1", byteOffset));
                    byteOffset += 4;
                }
            }

            return values;
        }

        /// <summary>
        /// An 8-bit field declared as Uint16. The transform unboxes with (ushort), so the base
        /// decoder must box this type as ushort or the cast throws. Without a transform, or if it
        /// returns null, the result is the value as an int.
        /// </summary>
        private static EepromValue CreateByteValue(string name, int byteOffset, Func<object, object>? transform = null)
        {
            return new EepromValue(
                name,
                byteOffset * 8,
                8,
                EValueType.Uint16,
                value => transform?.Invoke((ushort)value) ?? (int)(ushort)value);
        }
        /// <summary>
        /// Both the version and the subversion must match.
        /// </summary>
        private static bool IsSupportedVersion(ushort packedVersion)
        {
            var version = DecodeVersion(packedVersion);
            var subVersion = DecodeSubversion(packedVersion);

            return version == SupportedVersion && (subVersion == DeviceSupportedSubVersion || subVersion == SupportedSubVersion);
        }

        /// <summary>
        /// Big-endian: byte 1 is the high byte and byte 2 is the low byte.
        /// </summary>
        private static ushort GetPackedVersionValue(byte[] bytes)
        {
            return (ushort)((bytes[1] << 8) | bytes[2]);
        }

        private static int DecodeVersion(ushort packedVersion)
        {
            return packedVersion >> 6;
        }

        private static int DecodeSubversion(ushort packedVersion)
        {
            return packedVersion & SubversionBitMask;
        }

        private static EepromValue CreateUInt16Value(string name, int byteOffset, Func<object, object>? transform = null)
        {
            return new EepromValue(
                name,
                byteOffset * 8,
                16,
                EValueType.Uint16,
                value => transform?.Invoke((ushort)value) ?? (int)(ushort)value);
        }

        /// <summary>
        /// A 24-bit field read as UInt and unboxed as uint, so the decoder must box UInt fields as
        /// uint.
        /// </summary>
        private static EepromValue CreateUInt24Value(string name, int byteOffset, Func<object, object>? transform = null)
        {
            return new EepromValue(
                name,
                byteOffset * 8,
                24,
                EValueType.UInt,
                value => transform?.Invoke((uint)value) ?? (uint)value);
        }

        private static EepromValue CreateUInt32Value(string name, int byteOffset, Func<object, object>? transform = null)
        {
            return new EepromValue(
                name,
                byteOffset * 8,
                32,
                EValueType.UInt,
                value => transform?.Invoke((uint)value) ?? (uint)value);
        }

        /// <summary>
        /// Four bytes read with the Float type and passed through unchanged.
        /// </summary>
        private static EepromValue CreateFloatValue(string name, int byteOffset)
        {
            return new EepromValue(
                name,
                byteOffset * 8,
                32,
                EValueType.Float,
                value => (float)value);
        }

        /// <summary>
        /// Reads length bytes as text and trims trailing NUL characters, so "AB" followed by six
        /// NULs becomes "AB".
        /// </summary>
        private static EepromValue CreateStringValue(string name, int byteOffset, int length)
        {
            return new EepromValue(
                name,
                byteOffset * 8,
                length * 8,
                EValueType.String,
                value => value.ToString()!.TrimEnd('\0'));
        }

        /// <summary>
        /// Pads with zeros to the given number of hex digits: FormatHex(0x1A, 4) gives "0x001A".
        /// </summary>
        private static string FormatHex(object value, int width)
        {
            return "0x" + Convert.ToUInt32(value).ToString("X" + width);
        }

        /// <summary>
        /// If the top byte is 0x02, the number is shown as "185-" plus the low 16 bits as five
        /// digits. For example, 0x0203E8 becomes "185-01000 (raw: 0x0203E8)". Any other value is
        /// shown in decimal.
        /// </summary>
        private static string FormatPartNumber(object value)
        {
            var partNumber = Convert.ToUInt32(value);

            return (partNumber & 0xFF0000) == 0x020000
                ? $"185-{(partNumber & 0xFFFF):00000} (raw: 0x{partNumber:X6})"
                : $"{partNumber} (raw: 0x{partNumber:X6})";
        }

        /// <summary>
        /// Treats the value as seconds since the Unix epoch and formats it in UTC with the
        /// invariant culture. An out-of-range value returns "Invalid (n)" instead of throwing.
        /// </summary>
        private static string FormatUnixTimestamp(object value)
        {
            try
            {
                var timestamp = DateTimeOffset.FromUnixTimeSeconds((uint)value).UtcDateTime;
                return timestamp.ToString("yyyy-MM-dd HH:mm:ss 'UTC'", CultureInfo.InvariantCulture);
            }
            catch (ArgumentOutOfRangeException)
            {
                return $"Invalid ({value})";
            }
        }

        /// <summary>
        /// Returns the first value with a matching name, converted from its transformed result. It
        /// throws InvalidOperationException if no value has that name.
        /// </summary>
        private static int GetUint16Value(IEnumerable<EepromValue> values, string name)
        {
            foreach (var value in values)
            {
                if (value.Name == name)
                {
                    return Convert.ToInt32(value.GetValue());
                }
            }

            throw new InvalidOperationException($"Missing EEPROM field '{name}'.");
        }

        /// <summary>
        /// Counts outside 1..10 become 2.
        /// </summary>
        private static int SanitizeAxesCount(int axesCount)
        {
            return axesCount > 0 && axesCount <= 10 ? axesCount : 2;
        }

        /// <summary>
        /// Counts outside 1..20 become 13.
        /// </summary>
        private static int SanitizeTmatrixColumnCount(int columnCount)
        {
            return columnCount > 0 && columnCount <= 20 ? columnCount : 13;
        }

        /// <summary>
        /// Counts outside 1..10 become 3.
        /// </summary>
        private static int SanitizeInverseTmatrixColumnCount(int columnCount)
        {
            return columnCount > 0 && columnCount <= 10 ? columnCount : 3;
        }
    }
}

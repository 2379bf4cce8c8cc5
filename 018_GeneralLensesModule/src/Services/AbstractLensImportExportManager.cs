/*
 * Imports and exports lens EEPROM contents as rows of up to eight bytes, and writes decoded EEPROM
 * values as name/value CSV lines. ImportFromFile reads a .bin file as raw bytes and splits them
 * into eight-byte rows, or parses a text file with one row per line. HandleTxtFiles then regroups
 * rows that hold a single byte into eight-byte rows. Exports format rows as two-digit hex fields
 * and pass the text to the inherited ExportIntoFile.
 */
using System;
using System.Collections.Immutable;
using System.Globalization;
using System.Linq;
using System.Text;
using EepromDecodersModule.EepromDecoders;
using GeneralModuleUi;
using GeneralModuleUi.Dto;
using GeneralModuleUi.Services;

namespace GeneralLensesModule.Services
{
    public abstract class AbstractLensImportExportManager : AbstractImportExportManager, ILensEepromImportExportManager
    {
        public bool ExportEepromDataFile(ImmutableList<EepromDataRow> eepromData,
            string exportName = @"ExportFile")
        {
            return ExportIntoFile(eepromData,
                CreateExportEepromDataRowsString,
                ".csv",
                "Comma-separated values (.csv)|*.csv",
                exportName);
        }

        public ImmutableList<EepromDataRow> ImportEepromDataFile()
        {
            return HandleTxtFiles(ImportFromFile<EepromDataRow>
                (HandleEepromFileLine,
                "Binary file (*.bin)|*.bin|Comma-separated values (.csv)|*.csv|Txt files (*.txt)|*.txt",
                ".csv",
                GeneralModuleUiConstants.CsvDelimiter,
                BytesToEepromDataRow));
        }

        /// <summary>
        /// Cuts the raw bytes into rows of eight, each tagged with its starting offset. For
        /// example, 20 bytes give rows at offsets 0, 8 and 16; the last row copies 4 bytes and its
        /// other 4 stay zero.
        /// </summary>
        private ImmutableList<EepromDataRow> BytesToEepromDataRow(byte[] bytes)
        {
            var eepromRows = ImmutableList<EepromDataRow>.Empty;
            const int maxBytes = 8;

            for (var i = 0; i < bytes.Length; i += maxBytes)
            {
                var arrayToParse = new byte[maxBytes];
                Array.Copy(bytes, i, arrayToParse, 0, Math.Min(maxBytes, bytes.Length - i));

                var eepromRow = new EepromDataRow(i, arrayToParse);
                eepromRows = eepromRows.Add(eepromRow);
            }

            return eepromRows;
        }

        /// <summary>
        /// Returns false without writing anything when there is nothing decoded. Otherwise it
        /// writes the header values, then each temperature series under its own heading: its
        /// temperature and point count, then every value of every measurement point. Each entry is
        /// a name, the first delimiter character and the value. The text is already complete, so
        /// the formatter passed on is the identity, and the file is named after the serial number.
        /// </summary>
        public bool ExportDecodedEeprom(LensEepromStructure decodedEeprom, string serialNumber)
        {
            if (decodedEeprom == null) return false;
            var stringBuilder = new StringBuilder();

            stringBuilder.AppendLine("Header Data");
            decodedEeprom.EepromValues.ForEach(value =>
                stringBuilder.AppendLine($"{value.Name}{GeneralModuleUiConstants.CsvDelimiter[0]}{value}"));

            decodedEeprom.TemperatureSeries.ForEach(temperatureSeries =>
            {
                stringBuilder.AppendLine("Temperature Series");
                stringBuilder.AppendLine(
                    $"{temperatureSeries.Temperature.Name}{GeneralModuleUiConstants.CsvDelimiter[0]}{temperatureSeries.Temperature}");
                stringBuilder.AppendLine(
                    $"{temperatureSeries.NumberOfPoints.Name}{GeneralModuleUiConstants.CsvDelimiter[0]}{temperatureSeries.NumberOfPoints}");

                temperatureSeries.MeasurementSeriesPoints.ForEach(measurementSeries =>
                    measurementSeries.ForEach(value =>
                        stringBuilder.AppendLine(
                            $"{value.Name}{GeneralModuleUiConstants.CsvDelimiter[0]}{value}")));
            });

            return ExportIntoFile(
                stringBuilder.ToString(),
                s => s,
                ".csv",
                "Comma-separated values (.csv)|*.csv",
                serialNumber);
        }

        /// <summary>
        /// Each byte becomes two hex digits, a space and the first delimiter character; the Remove
        /// call drops only the final delimiter, so the trailing space stays on every line.
        /// </summary>
        private string CreateExportEepromDataRowsString(ImmutableList<EepromDataRow> eepromData)
        {
            var stringBuilder = new StringBuilder();

            foreach (var row in eepromData)
            {
                foreach (var bytes in row.Bytes)
                {
                    stringBuilder.Append($"{bytes:X2} {GeneralModuleUiConstants.CsvDelimiter[0]}");
                }

                stringBuilder.Remove(stringBuilder.Length - 1, 1);
                stringBuilder.AppendLine();
            }

            return stringBuilder.ToString();
        }

        /// <summary>
        /// Uses the first row's length to tell whether the file held one byte per line. If so,
        /// every eight consecutive rows are merged into one row whose offset is the first row's
        /// index. For example, 10 single-byte rows give rows at 0 and 8, and the second row holds
        /// bytes 8 and 9 followed by six zeros. A null input returns null and an empty list is
        /// returned unchanged.
        /// </summary>
        private ImmutableList<EepromDataRow> HandleTxtFiles(ImmutableList<EepromDataRow> bytes)
        {
            if (bytes == null) return null;
            var firstByteStructure = bytes.FirstOrDefault();
            if (firstByteStructure?.Bytes.Length == 1)
            {
                var listByteStructures = ImmutableList<EepromDataRow>.Empty;
                var maxIndex = bytes.Count - 1;
                for (var counter = 0; counter < bytes.Count; counter += 8)
                {
                    listByteStructures = listByteStructures.Add
                        (MergeOneByteEepromRows(bytes, counter, maxIndex));
                }

                return listByteStructures;
            }

            return bytes;

        }

        private EepromDataRow MergeOneByteEepromRows(ImmutableList<EepromDataRow> bytes,
            int outerIndex, int maxIndex)
        {
            var arrayToReturn = new byte[8];
            for (var i = 0; i < 8; i++)
            {
                arrayToReturn[i] = TryToGetByte(i, outerIndex, bytes, maxIndex);
            }

            return new EepromDataRow(outerIndex, arrayToReturn);
        }

        /// <summary>
        /// Pads with zero past the last row instead of indexing out of range.
        /// </summary>
        private byte TryToGetByte(int enumerationIndex, int byteOrder, ImmutableList<EepromDataRow> bytes, int maxIndex) =>
            enumerationIndex + byteOrder > maxIndex ? (byte) 0 : bytes[enumerationIndex + byteOrder].Bytes[0];

        private EepromDataRow HandleEepromFileLine(int index, string[] fields)
        {
            var arrayToReturn = new byte[fields.Length];
            if (fields.Length == 1)
            {
                arrayToReturn[0] = (byte) int.Parse(fields[0]);
                return new EepromDataRow(index * fields.Length, arrayToReturn);
            }

            var count = 0;
            foreach (var field in fields)
            {
                var field1 = field.Trim(' ');
                if (string.IsNullOrEmpty(field1))
                {
                    continue;
                }

                arrayToReturn[count] = (byte) int.Parse(field1, NumberStyles.HexNumber);
                count += 1;
            }

            return new EepromDataRow(index * fields.Length, arrayToReturn);
        }

        protected ImmutableList<TType> ImportFromFile<TType>(FileLineFunc<int, string[], TType> handleFileLine,
            string fileFilter, string fileExtension, char[] fileDelimiter,
            Func<byte[], ImmutableList<TType>> bytesToTType = null)
        {
            var filePath = HandleFilePath(fileExtension, fileFilter);

            // Binary files skip line parsing only when a byte converter is supplied. Otherwise
            // they are read as text lines like any other file.
            if (filePath?.EndsWith(".bin") == true && bytesToTType != null)
            {
                var bytes = HandleParsingExceptions(() => ReadFileContent(filePath));

                return bytesToTType(bytes);
            }

            // When no path is obtained, the result is null, and HandleTxtFiles passes that null
            // on.
            return filePath == null
                ? null
                : HandleParsingExceptions(() =>
                    ReadFileLines(filePath, handleFileLine, fileDelimiter).ToImmutableList());
        }
    }
}

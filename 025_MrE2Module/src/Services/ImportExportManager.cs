/*
 * Imports and exports the module's data files: key/value pairs, EEPROM bytes and vector points as
 * CSV, and the whole configuration as JSON. Each import gets a path from HandleFilePath, returns
 * null when that path is null, and runs its reader through HandleParsingExceptions. Each export
 * passes the data, a method that builds the text, the extension, the filter and a name to
 * ExportIntoFile. A configuration import is checked for valid enum names in every stage and
 * channel, then against the application version that ExportConfigFile writes into the file.
 */
using GeneralModuleCore.Resources;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Globalization;
using System.Linq;
using System.Text;
using GeneralModuleUi.Services;
using MrE2ModuleSdk.Dto;
using GeneralModuleUi.Dto;
using MrE2Module.Dto;
using MrE2Module.Mvvm.Models.InputSignalStage;
using MrE2Module.Resources.Localization;
using Unity;
using static GeneralModuleUi.GeneralModuleUiConstants;
using static MrE2Module.Resources.Localization.Localization;

namespace MrE2Module.Services
{
    public class ImportExportManager : AbstractImportExportManager, IImportExportManager
    {
        private const string CsvFileExtension = ".csv";
        private const string CsvFileFilter = "Comma-separated values (.csv)|*.csv";
        private const string JsonFileExtension = ".json";
        private const string JsonFileFilter = "Json-Files (.json)|*.json";
        private const string ExportFileName = "ExportFile";

        /// <summary>
        /// Unity sets these three services through property injection because of [Dependency];
        /// their getters are private, so only this class reads them.
        /// </summary>
        [Dependency]
        public IAssemblyVersionManager AssemblyVersionManager { private get; set; }

        [Dependency]
        public IErrorMessageManager ErrorMessageManager { private get; set; }

        [Dependency]
        public IStreamProviderManager StreamProvider { private get; set; }

        public ImmutableList<KeyValuePair<string, string>> ImportEepromKeyValuesFile()
        {
            var filePath = HandleFilePath(CsvFileExtension, CsvFileFilter);
            if (filePath == null)
            {
                return null;
            }

            return HandleParsingExceptions(() => ReadFileLines<KeyValuePair<string, string>>(filePath, HandleKeyValueFileLine, CsvDelimiter).ToImmutableList());
        }

        public ImmutableList<EepromDataRow> ImportEepromDataFile()
        {
            var filePath = HandleFilePath(CsvFileExtension, CsvFileFilter);
            if (filePath == null)
            {
                return null;
            }

            // Starts in decimal mode; ReadFileLinesList switches to hex by itself when a field
            // parses only as hex.
            return HandleParsingExceptions(() => ReadFileLinesList<EepromDataRow>(filePath, HandleEepromFileLine, false, CsvDelimiter).ToImmutableList());
        }

        public ImmutableList<CoordinateDto> ImportVectorDataFile()
        {
            var filePath = HandleFilePath(CsvFileExtension, CsvFileFilter);
            if (filePath == null)
            {
                return null;
            }

            return HandleParsingExceptions(() => ReadFileLines<CoordinateDto>(filePath, HandleVectorFileLine, CsvDelimiter).ToImmutableList());
        }

        public MrE2ConfigFile ImportConfigFile()
        {
            var filePath = HandleFilePath(JsonFileExtension, JsonFileFilter);
            if (filePath == null)
            {
                return null;
            }
            // The whole validation runs inside HandleParsingExceptions, so exceptions thrown by
            // the enum checks reach it as well.
            return HandleParsingExceptions(() => ValidateConfigFile(filePath));
        }

        private MrE2ConfigFile ValidateConfigFile(string filePath)
        {
            MrE2ConfigFile configFile = GetMrE2ConfigFilePairs(filePath);
            // Enum names are checked before the version, so a file with a bad name throws before
            // any version warning is shown.
            CheckStringValues(configFile);
            return CheckConfigFileVersion(configFile) ? configFile : null;
        }

        private bool CheckConfigFileVersion(MrE2ConfigFile configFile)
        {
            // Equal versions pass without a prompt; otherwise the warning box's answer decides,
            // and a false answer makes ValidateConfigFile return null.
            return configFile.ApplicationVersion.Equals(AssemblyVersionManager.GetAssemblyVersion()) ||
                ErrorMessageManager.ShowWarningMessageBox(DifferentVersionError, DifferentVersion);
        }

        private MrE2ConfigFile GetMrE2ConfigFilePairs(string filePath)
        {
            string json;
            using (var sr = StreamProvider.GetReader(filePath))
            {
                json = sr.ReadToEnd();
            }

            return JsonConvert.DeserializeObject<MrE2ConfigFile>(json);
        }

        public bool ExportVectorDataFile(ImmutableList<CoordinateDto> vectorPointValues)
        {
            return ExportIntoFile(vectorPointValues, CreateVectorDataPointsString, CsvFileExtension, CsvFileFilter, ExportFileName);
        }

        public bool ExportEepromDataFile(ImmutableList<EepromDataRow> eepromData, string exportName)
        {
            return ExportIntoFile(eepromData, CreateExportEepromDataRowsString, CsvFileExtension, CsvFileFilter, exportName);
        }

        public bool ExportEepromKeyValuesFile(ImmutableList<KeyValuePair<string, string>> eepromPairs)
        {
            // The first pair's value serves as the export name, so the list needs at least one
            // pair; First throws on an empty list.
            return ExportIntoFile(eepromPairs, CreateExportFileEepromKeyValuesString, CsvFileExtension, CsvFileFilter, eepromPairs.First().Value);
        }

        public bool ExportConfigFile(MrE2ConfigFile mrE2ConfigFile)
        {
            // Stamps the running version into the object passed in, so that CheckConfigFileVersion
            // can compare it on import.
            mrE2ConfigFile.ApplicationVersion = AssemblyVersionManager.GetAssemblyVersion();
            return ExportIntoFile(mrE2ConfigFile, CreateExportConfigFileJson, JsonFileExtension, JsonFileFilter, ExportFileName);
        }

        private string CreateVectorDataPointsString(ImmutableList<CoordinateDto> vectorPointValues)
        {
            var sb = new StringBuilder();
            foreach (var valueXY in vectorPointValues)
            {
                // One line per point, X then Y, joined by the first delimiter character; the
                // numbers are formatted in the current culture, as float.Parse in
                // HandleVectorFileLine reads them back.
                sb.AppendLine($"{valueXY.CoordinateX}{CsvDelimiter[0]}{valueXY.CoordinateY}");
            }
            return sb.ToString();
        }

        private string CreateExportEepromDataRowsString(ImmutableList<EepromDataRow> eepromData)
        {
            var sb = new StringBuilder();

            // All rows go onto a single line, each byte followed by a space and the delimiter.
            foreach (var row in eepromData)
            {
                foreach (var data in row.Bytes)
                {
                    sb.Append($"{data} {CsvDelimiter[0]}");
                }
            }
            // Drops the last delimiter: with D as the delimiter, bytes 1 and 2 build "1 D2 D",
            // which becomes "1 D2 "; the builder must hold at least one byte here.
            sb.Remove(sb.Length - 1, 1);
            return sb.ToString();
        }

        private string CreateExportFileEepromKeyValuesString(ImmutableList<KeyValuePair<string, string>> eepromPairs)
        {
            var sb = new StringBuilder();
            foreach (var cValue in eepromPairs)
            {
                sb.AppendLine($"{cValue.Key}{CsvDelimiter[0]}{cValue.Value}");
            }
            return sb.ToString();
        }

        private string CreateExportConfigFileJson(MrE2ConfigFile mrE2ConfigFile)
        {
            return JsonConvert.SerializeObject(mrE2ConfigFile, Formatting.Indented);
        }

        private void CheckStringValues(MrE2ConfigFile configFile)
        {
            // The X and Y channels of each stage are checked alike, and the first invalid name
            // throws and stops the import.
            CheckInputSignalSingleChannel(configFile.InputSignalStage.ChannelX);
            CheckInputSignalSingleChannel(configFile.InputSignalStage.ChannelY);
            CheckInputConditioningSingleChannel(configFile.InputConditioningStage.ChannelX);
            CheckInputConditioningSingleChannel(configFile.InputConditioningStage.ChannelY);
            CheckControlModeSingleChannel(configFile.ControlModeStage.ChannelX);
            CheckControlModeSingleChannel(configFile.ControlModeStage.ChannelY);
            CheckOutputStageSingleChannel(configFile.OutputStage.ChannelX);
            CheckOutputStageSingleChannel(configFile.OutputStage.ChannelY);
        }

        private void CheckOutputStageSingleChannel(ConfigFileOutputStageSingleChannel singleChannel)
        {
            CheckSingleString<ConfigFileOutputStageSingleChannel.EOutputStageSystem>(singleChannel.SelectedSystem);
        }

        private void CheckInputConditioningSingleChannel(ConfigFileInputConditioningStageSingleChannel singleChannel)
        {
            CheckSingleString<ConfigFileInputConditioningStageSingleChannel.EInputConditioningStageSystems>(
                singleChannel.SelectedSystem);
        }

        private void CheckControlModeSingleChannel(ConfigFileControlModeStageSingleChannel singleChannel)
        {
            CheckSingleString<EMrE2ControlModeSystems>(singleChannel.SelectedSystem);
        }

        private static void CheckInputSignalSingleChannel(ConfigFileInputSignalStageSingleChannel singleChannel)
        {
            // Only input signal channels have their signal generator shape checked along with the
            // selected system.
            CheckSingleString<EWaveformShape>(singleChannel.SignalGeneratorSystem.Shape);
            CheckSingleString<EmrE2InputStageSystems>(singleChannel.SelectedSystem);
        }

        private static void CheckSingleString<TEnum>(string value) where TEnum : struct
        {
            // Enum.TryParse is case-sensitive here and also accepts integer strings, even ones no
            // member has; a null value fails and throws.
            if (!Enum.TryParse(value, out TEnum _))
            {
                throw new Exception(value + " is not suitable value for its enum");
            }
        }

        private KeyValuePair<string, string> HandleKeyValueFileLine(int index, string[] fields)
        {
            // Fields after the second are ignored, and a line with fewer than two fields throws
            // IndexOutOfRangeException.
            return new KeyValuePair<string, string>(fields[0], fields[1]);
        }

        private IEnumerable<EepromDataRow> HandleEepromFileLine(int index, bool isHexFormat, string[] fields)
        {
            var bytes = new byte[fields.Length];

            for (int i = 0; i < fields.Length; i++)
            {
                if (isHexFormat)
                {
                    // The cast keeps only the low 8 bits, so "1FF" (511) becomes 255.
                    bytes[i] = (byte)int.Parse(fields[i], NumberStyles.HexNumber);
                }
                else
                {
                    // A field that fails as decimal but parses as hex, such as "A0", raises
                    // BytesInHexFormatException so that ReadFileLinesList rereads the file in hex;
                    // a field that fails both throws a plain Exception. Fields such as "10" parse
                    // as decimal, so a hex file is detected only once some field holds a letter.
                    if (!Int32.TryParse(fields[i], out int dec))
                    {
                        var hex = int.TryParse(fields[i], NumberStyles.HexNumber, new NumberFormatInfo(), out var _);
                        if (hex)
                        {
                            throw new BytesInHexFormatException();
                        }
                        throw new Exception();
                    }
                    bytes[i] = (byte)dec;
                }
            }

            // This is an iterator, so the parsing above runs only when the result is enumerated.
            foreach (var value in ConvertToVelrolioCockpitFormat(index, bytes))
            {
                yield return value;
            }
        }

        private static IEnumerable<EepromDataRow> ConvertToVelrolioCockpitFormat(int index, byte[] bytes)
        {
            var innerIndex = 0;
            // Cuts the bytes into 8-byte rows addressed at (index + row number) * 8. For example,
            // index 2 and 20 bytes give rows at 16, 24 and 32, and the last row holds bytes 16 to
            // 19 followed by four zero bytes.
            for (int j = 0; j < bytes.Length; j += 8, innerIndex++)
            {
                byte[] value = new byte[8];
                // A short tail is copied into the zeroed 8-byte array, so every row has 8 bytes.
                if (j + 8 > bytes.Length)
                {
                    Array.Copy(bytes, j, value, 0, bytes.Length - j);
                }
                else
                {
                    value = GeneralModuleCoreConstants.SubArray(bytes, j, 8);
                }
                yield return new EepromDataRow((index+innerIndex) * 8, value);
            }
        }

        /// <summary>
        /// Like ReadFileLines, with each line giving a list of rows. A file read as decimal whose
        /// fields turn out to be hex (BytesInHexFormatException) is read again as hex.
        /// </summary>
        private IEnumerable<TResult> ReadFileLinesList<TResult>(string filePath,
            Func<int, bool, string[], IEnumerable<TResult>> handleFileLine, bool isHexFormat, char[] fileDelimiter)
        {
            try
            {
                // The inner and outer ToList run the lazy line handler here, inside the try, so a
                // BytesInHexFormatException is caught now and not later when the caller enumerates
                // the rows.
                return ReadFileLines(filePath, (index, fields) => handleFileLine(index, isHexFormat, fields).ToList(), fileDelimiter)
                    .SelectMany(rows => rows).ToList();
            }
            catch (BytesInHexFormatException) when (!isHexFormat)
            {
                // The filter allows only one retry: the hex pass never throws
                // BytesInHexFormatException, and a call already in hex mode does not catch it.
                return ReadFileLinesList(filePath, handleFileLine, true, fileDelimiter);
            }
        }

        private CoordinateDto HandleVectorFileLine(int index, string[] fields)
        {
            // The line index becomes the point's index; both coordinates are parsed in the current
            // culture, and a missing field throws.
            return new CoordinateDto(index, float.Parse(fields[0]), float.Parse(fields[1]));
        }
    }
}

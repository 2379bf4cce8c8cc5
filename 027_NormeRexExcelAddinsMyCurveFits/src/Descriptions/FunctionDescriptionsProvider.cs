/*
 * Supplies function and argument descriptions read from an XML resource embedded in the assembly.
 * The static constructor deserializes the resource once, and lookups by function id, then argument
 * id, search that cached object. A load failure is logged and replaced with an empty
 * ExcelFunctions instance, so no exception escapes the static constructor, where it would leave
 * the type unusable.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Serialization;

namespace NormeRex.ExcelAddins.MyCurveFits.Descriptions
{
    internal static class FunctionDescriptionsProvider
    {
        private const string ExcelFunctionsXmlFileName =
            "NormeRex.ExcelAddins.MyCurveFits.Assets.Xml.ExcelFunctions.xml";

        static FunctionDescriptionsProvider()
        {
            ExcelFunctions = LoadExcelFunctions();
        }

        private static ExcelFunctions ExcelFunctions { get; }

        public static ExcelFunction GetFunction(string functionId)
        {
            // Id matching uses string.Equals, so it is case-sensitive; a missing list or no match
            // gives null.
            return ExcelFunctions.ExcelFunction?.FirstOrDefault(x => x.Id.Equals(functionId));
        }

        public static Argument GetArgument(string functionId, string argumentId)
        {
            var function = GetFunction(functionId);
            // Null is returned when the function, its argument list or a matching argument id is
            // missing.
            return function?.Arguments?.Argument?.FirstOrDefault(x => x.Id.Equals(argumentId));
        }

        private static ExcelFunctions LoadExcelFunctions()
        {
            return DeserializeExcelFunctionsXml();
        }

        private static ExcelFunctions DeserializeExcelFunctionsXml()
        {
            try
            {
                return DeserializeExcelFunctionsXmlUnsafe();
            }
            catch (Exception exception)
            {
                Logger.Write.Error($"Cannot deserialize the ExcelFunctions.xml: {exception}");
                return new ExcelFunctions();
            }
        }


        private static ExcelFunctions DeserializeExcelFunctionsXmlUnsafe()
        {
            XmlSerializer serializer = new XmlSerializer(typeof(ExcelFunctions));
            using (var envelopeStream = GetFunctionDescriptionsFileReader())
            {
                return (ExcelFunctions) serializer.Deserialize(envelopeStream);
            }
        }

        private static Stream GetFunctionDescriptionsFileReader()
        {
            // GetManifestResourceStream returns null when no resource has this exact name.
            return Assembly.GetExecutingAssembly().GetManifestResourceStream(ExcelFunctionsXmlFileName);
        }
    }
}

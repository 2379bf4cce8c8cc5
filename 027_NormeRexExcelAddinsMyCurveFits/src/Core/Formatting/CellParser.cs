/*
 * Converts raw Excel-DNA function arguments into typed values wrapped in Result, or into a
 * KnownErrors definition when a value has the wrong shape. Cells reach these methods as boxed
 * doubles, bools or strings, as 2-D object arrays, or as Excel's empty and missing markers.
 * Numeric text is accepted wherever a number is, and it is parsed with the current culture. Vector
 * parsing flattens a range row by row and checks that every cell is number-like before converting,
 * so the conversion step only sees numeric cells.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using ExcelDna.Integration;
using NormeRex.CurveFits.Data;

namespace NormeRex.ExcelAddins.MyCurveFits.Core.Formatting
{
    internal static class CellParser
    {
        /// <summary>
        /// Null is not empty here (IsSpecified checks null separately), while an empty or
        /// all-whitespace string is.
        /// </summary>
        internal static bool IsEmptyCell(object @object)
        {
            if (ReferenceEquals(@object, ExcelEmpty.Value))
            {
                return true;
            }

            if (@object is string str && string.IsNullOrWhiteSpace(str))
            {
                return true;
            }

            return false;
        }
        /// <summary>
        /// Booleans and empty cells are not numeric here, but parseable numeric text is.
        /// </summary>
        internal static bool IsDoubleCell(object @object)
        {
            if (@object is double)
            {
                return true;
            }

            if (@object is string str && TryParseDouble(str, out var _))
            {
                return true;
            }

            return false;
        }

        internal static bool IsSpecified(FunctionArgument argument)
        {
            return argument.Value != null && argument.Value != ExcelMissing.Value && !IsEmptyCell(argument.Value);
        }

        /// <summary>
        /// Returns null when the argument is specified and the default otherwise; the bare returns
        /// rely on Result&lt;T&gt;'s implicit conversion from T.
        /// </summary>
        internal static Result<T> ParseNotSpecified<T>(FunctionArgument rawArgument, T defaultValue)
        {
            if (IsSpecified(rawArgument))
            {
                return null;
            };

            return defaultValue;
        }

        internal static Result<bool> ParseBool(FunctionArgument rawArgument)
        {
            return ParseBoolAs<bool>(rawArgument, trueValue: true, falseValue: false, KnownErrors.ArgumentNotBoolean);
        }

        /// <summary>
        /// Each of the three parsers accepts one form (an Excel bool, the number 0 or 1, or text)
        /// and returns errorFactory's error for any other input.
        /// </summary>
        internal static Result<T> ParseBoolAs<T>(FunctionArgument rawArgument, T trueValue, T falseValue, Func<FunctionArgument, ErrorDefinition> errorFactory)
        {
            return Result<FunctionArgument>.Success(rawArgument).WhenAny(
                x => ParseExplicitBoolAs(x, trueValue, falseValue, errorFactory),
                x => ParseAsNumberBool(x, trueValue, falseValue, errorFactory),
                x => ParseStringBoolAs(x, trueValue, falseValue, errorFactory));
        }

        internal static Result<T> ParseExplicitBoolAs<T>(FunctionArgument rawArgument, T trueValue, T falseValue, Func<FunctionArgument, ErrorDefinition> errorFactory)
        {
            if (rawArgument.Value is bool value)
            {
                return Result<T>.Success(value ? trueValue : falseValue);
            }

            return errorFactory(rawArgument);
        }

        internal static Result<T> ParseAsNumberBool<T>(FunctionArgument rawArgument, T trueValue, T falseValue, Func<FunctionArgument, ErrorDefinition> errorFactory)
        {
            // Only exactly 0 or 1 is accepted; 0.5 or 2 gives the error.
            if (rawArgument.Value is double value && ((value == 0) || (value == 1)))
            {
                return value == 0 ? falseValue : trueValue;
            }
            
            return errorFactory(rawArgument);
        }

        internal static Result<T> ParseStringBoolAs<T>(FunctionArgument rawArgument, T trueValue, T falseValue, Func<FunctionArgument, ErrorDefinition> errorFactory)
        {
            if (!(rawArgument.Value is string value))
            {
                return errorFactory(rawArgument);
            }

            // bool.TryParse ignores case and surrounding whitespace, so " TRUE " maps to
            // trueValue.
            if (bool.TryParse(value, out bool boolValue))
            {
                return Result<T>.Success(boolValue ? trueValue : falseValue);
            }

            // Numeric text such as "1" or "1.0" then maps like a number, while "2" falls through
            // to the error.
            if (TryParseDouble(value, out double doubleValue))
            {
                if (doubleValue == 0 || doubleValue == 1)
                {
                    return doubleValue == 0 ? falseValue : trueValue;
                }
            }

            return errorFactory(rawArgument);
        }

        internal static Result<TEnum> ParseStringEnum<TEnum>(FunctionArgument rawArgument) where TEnum : struct
        {
            if (!(rawArgument.Value is string str))
            {
                return KnownErrors.ArgumentNotEnum(rawArgument);
            }

            // Enum.TryParse also accepts numeric text such as "7"; IsDefined rejects it when no
            // member has that value.
            if (!Enum.TryParse(str, ignoreCase: true, out TEnum value) || !Enum.IsDefined(typeof(TEnum), value))
            {
                return KnownErrors.ArgumentNotEnum(rawArgument);
            }

            return value;
        }

        internal static Result<string> ParseArgumentAsString(FunctionArgument rawArgument)
        {
            if (!(rawArgument.Value is string str))
            {
                return KnownErrors.ArgumentNotString(rawArgument);
            }

            return str;
        }
        
        internal static Result<double> ParseAsDouble(FunctionArgument rawArg)
        {
            // Text is tried before a boxed double, and a boolean cell fails both branches.
            if (rawArg.Value is string str && TryParseDouble(str, out double doubleStr))
            {
                return doubleStr;
            }
            else if (rawArg.Value is double doubleDirect)
            {
                return doubleDirect;
            }
            else
            {
                return KnownErrors.ArgumentNotDouble(rawArg);
            }
        }

        internal static Result<IReadOnlyList<object>> ParseArgumentAsVector(FunctionArgument rawArgument)
        {
            return ConvertArgumentToExcelRange(rawArgument);
        }

        internal static Result<IReadOnlyList<double>> ParseArgumentAsDoubleVector(FunctionArgument rawArgument)
        {
            // The All check runs before conversion, so one empty or non-numeric cell fails the
            // whole vector with ArgumentNotDouble.
            return ParseArgumentAsVector(rawArgument)
                .SuccessIf(x => x.All(IsDoubleCell),
                           () => KnownErrors.ArgumentNotDouble(rawArgument))
                .ThenDo(ParseExcelRangeToDoubles);
        }

        private static Result<IReadOnlyList<object>> ConvertArgumentToExcelRange(FunctionArgument rawArgument)
        {
            // A lone scalar is rejected; only a 2-D array passes.
            if (!(rawArgument.Value is object[,] excelRange))
            {
                return KnownErrors.ArgumentNotArray(rawArgument);
            }
            return Result<IReadOnlyList<object>>.Success(ConvertExcelRangeToVector(excelRange));
        }

        /// <summary>
        /// Flattens row by row, so a 2x3 range a b c / d e f gives a, b, c, d, e, f; empty cells
        /// are kept.
        /// </summary>
        public static IReadOnlyList<object> ConvertExcelRangeToVector(object[,] objects)
        {
            var rows = objects.GetLength(0);
            var columns = objects.GetLength(1);

            var objectResult = new List<object>();

            for (var i = 0; i < rows; i++)
            {
                for (var j = 0; j < columns; j++)
                {
                    objectResult.Add(objects[i, j]);
                }
            }

            return objectResult;
        }

        private static IReadOnlyList<double> ParseExcelRangeToDoubles(IEnumerable<object> objects)
        {
                return objects.Select(ParseToDouble).ToArray();
        }

        /// <summary>
        /// A value that is neither numeric text nor a boxed double, such as a boxed bool, fails the
        /// unboxing cast and is rethrown as ArgumentException.
        /// </summary>
        private static double ParseToDouble(object @object)
        {
            try
            {
                if (@object is string @string && TryParseDouble(@string, out var @double))
                {
                    return @double;
                }

                return (double)@object;
            }
            catch (Exception)
            {
                throw new ArgumentException("Input argument contains non-double value");
            }
        }

        /// <summary>
        /// Under en-US, "1,234.5" gives 1234.5 and "1e3" gives 1000; a culture with ',' as the
        /// decimal separator reads the same text differently or fails.
        /// </summary>
        private static bool TryParseDouble(string @string, out double @double)
        {
            var cultureInfo = CultureInfo.CurrentCulture;
            return double.TryParse(@string, NumberStyles.Float | NumberStyles.AllowThousands, cultureInfo, out @double);
        }
    }
}

using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;

namespace NormeRex.CurveFits.Utility
{
    /// <summary>
    /// User equations in x, e.g. "y = a*exp(-b*x) + c": numbers, + - * / ^, parentheses, the
    /// constant pi and the functions below; every other name is a coefficient.
    /// </summary>
    public static class UserDefinedEquation
    {
        public const string Variable = "x";

        private static readonly Dictionary<string, Func<double[], double>> Functions =
            new Dictionary<string, Func<double[], double>>(StringComparer.OrdinalIgnoreCase)
            {
                { "exp", a => Math.Exp(a[0]) }, { "ln", a => Math.Log(a[0]) }, { "log", a => Math.Log10(a[0]) },
                { "log10", a => Math.Log10(a[0]) }, { "sqrt", a => Math.Sqrt(a[0]) }, { "abs", a => Math.Abs(a[0]) },
                { "sin", a => Math.Sin(a[0]) }, { "cos", a => Math.Cos(a[0]) }, { "tan", a => Math.Tan(a[0]) },
                { "asin", a => Math.Asin(a[0]) }, { "acos", a => Math.Acos(a[0]) }, { "atan", a => Math.Atan(a[0]) },
                { "sinh", a => Math.Sinh(a[0]) }, { "cosh", a => Math.Cosh(a[0]) }, { "tanh", a => Math.Tanh(a[0]) },
                { "pow", a => Math.Pow(a[0], a[1]) }
            };

        private static readonly Regex LeftSide = new Regex(@"^\s*(=|[A-Za-z_]\w*(\s*\(\s*x\s*\))?\s*=)", RegexOptions.IgnoreCase);

        /// <summary>
        /// Trims the text and drops a leading "="; with stripLeftSide also a left side such as "y =" or "f(x) =".
        /// </summary>
        public static string PrepareEquation(string equation, bool stripLeftSide)
        {
            if (equation == null)
                throw new ArgumentNullException(nameof(equation));
            var prepared = equation.Trim();
            if (prepared.StartsWith("="))
                prepared = prepared.Substring(1).Trim();
            if (stripLeftSide)
                prepared = LeftSide.Replace(prepared, "", 1).Trim();
            if (prepared.Length == 0)
                throw new FormatException("The equation is empty.");
            return prepared;
        }

        /// <summary>
        /// The names in the equation, each once; the variable x is left out with excludeVariable,
        /// function names are listed only with includeFunctions. Throws FormatException on bad syntax.
        /// </summary>
        public static IEnumerable<string> Coefficients(string equation, bool excludeVariable, bool includeFunctions, bool sort)
        {
            var names = new List<string>();
            new Parser(equation, name =>
            {
                if (!(excludeVariable && IsVariable(name)) && !names.Contains(name))
                    names.Add(name);
                return 0;
            }, includeFunctions ? names : null).Parse();
            return sort ? names.OrderBy(x => x).ToList() : names;
        }

        /// <summary>
        /// Compiles a prepared equation into f(coefficients, x); coefficients are in the order of coefficientNames.
        /// </summary>
        public static Func<double[], double, double> Compile(string equation, IReadOnlyList<string> coefficientNames)
        {
            return new Parser(equation, name =>
            {
                if (IsVariable(name))
                    return -1;
                var index = coefficientNames.ToList().IndexOf(name);
                if (index < 0)
                    throw new FormatException($"Unknown coefficient '{name}'.");
                return index;
            }, null).Parse();
        }

        private static bool IsVariable(string name) => string.Equals(name, Variable, StringComparison.OrdinalIgnoreCase);

        private class Parser
        {
            private readonly string _text;
            private readonly Func<string, int> _resolveName;
            private readonly List<string> _functionNames;
            private int _pos;

            public Parser(string text, Func<string, int> resolveName, List<string> functionNames)
            {
                _text = text ?? throw new ArgumentNullException(nameof(text));
                _resolveName = resolveName;
                _functionNames = functionNames;
            }

            public Func<double[], double, double> Parse()
            {
                var result = Expression();
                SkipSpaces();
                if (_pos < _text.Length)
                    throw Error($"Unexpected '{_text[_pos]}'");
                return result;
            }

            private Func<double[], double, double> Expression()
            {
                var left = Term();
                while (Accept('+') || Accept('-'))
                {
                    var op = _text[_pos - 1];
                    var l = left;
                    var r = Term();
                    left = op == '+' ? (c, x) => l(c, x) + r(c, x) : ((c, x) => l(c, x) - r(c, x));
                }
                return left;
            }

            private Func<double[], double, double> Term()
            {
                var left = Unary();
                while (Accept('*') || Accept('/'))
                {
                    var op = _text[_pos - 1];
                    var l = left;
                    var r = Unary();
                    left = op == '*' ? (c, x) => l(c, x) * r(c, x) : ((c, x) => l(c, x) / r(c, x));
                }
                return left;
            }

            private Func<double[], double, double> Unary()
            {
                if (Accept('-'))
                {
                    var operand = Unary();
                    return (c, x) => -operand(c, x);
                }
                if (Accept('+'))
                    return Unary();
                var power = Primary();
                if (!Accept('^'))
                    return power;
                var exponent = Unary();
                return (c, x) => Math.Pow(power(c, x), exponent(c, x));
            }

            private Func<double[], double, double> Primary()
            {
                SkipSpaces();
                if (_pos >= _text.Length)
                    throw Error("Unexpected end");
                var ch = _text[_pos];
                if (Accept('('))
                {
                    var inner = Expression();
                    Expect(')');
                    return inner;
                }
                if (char.IsDigit(ch) || ch == '.')
                {
                    var match = Regex.Match(_text.Substring(_pos), @"^(\d+\.?\d*|\.\d+)([eE][+-]?\d+)?");
                    _pos += match.Length;
                    var value = double.Parse(match.Value, CultureInfo.InvariantCulture);
                    return (c, x) => value;
                }
                if (char.IsLetter(ch) || ch == '_')
                {
                    var start = _pos;
                    while (_pos < _text.Length && (char.IsLetterOrDigit(_text[_pos]) || _text[_pos] == '_'))
                        _pos++;
                    var name = _text.Substring(start, _pos - start);
                    if (Accept('('))
                        return Function(name);
                    if (string.Equals(name, "pi", StringComparison.OrdinalIgnoreCase))
                        return (c, x) => Math.PI;
                    var index = _resolveName(name);
                    return index < 0 ? (c, x) => x : ((c, x) => c[index]);
                }
                throw Error($"Unexpected '{ch}'");
            }

            private Func<double[], double, double> Function(string name)
            {
                if (!Functions.TryGetValue(name, out var function))
                    throw Error($"Unknown function '{name}'");
                if (_functionNames != null && !_functionNames.Contains(name))
                    _functionNames.Add(name);
                var arguments = new List<Func<double[], double, double>> { Expression() };
                while (Accept(','))
                    arguments.Add(Expression());
                Expect(')');
                var expected = name.Equals("pow", StringComparison.OrdinalIgnoreCase) ? 2 : 1;
                if (arguments.Count != expected)
                    throw Error($"Function '{name}' takes {expected} argument(s)");
                var args = arguments.ToArray();
                return (c, x) => function(args.Select(a => a(c, x)).ToArray());
            }

            private bool Accept(char ch)
            {
                SkipSpaces();
                if (_pos < _text.Length && _text[_pos] == ch)
                {
                    _pos++;
                    return true;
                }
                return false;
            }

            private void Expect(char ch)
            {
                if (!Accept(ch))
                    throw Error($"'{ch}' expected");
            }

            private void SkipSpaces()
            {
                while (_pos < _text.Length && char.IsWhiteSpace(_text[_pos]))
                    _pos++;
            }

            private FormatException Error(string message) =>
                new FormatException($"{message} at position {_pos + 1} of the equation '{_text}'.");
        }
    }
}

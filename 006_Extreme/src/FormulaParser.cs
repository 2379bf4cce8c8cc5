using System;
using System.Collections.Generic;
using Extreme.DataAnalysis;
using Extreme.DataAnalysis.Models;

namespace Extreme
{
    /// <summary>
    /// Parses a formula string as a model specification.
    /// </summary>
    internal class FormulaParser
    {
        /// <summary>
        /// Read position into the formula; every scan method advances it in place, so parse calls
        /// must run in order.
        /// </summary>
        private readonly string formula;
        private int index;
        /// <summary>
        /// Caches each named variable so a repeated name yields the same term, and lets '.' skip
        /// names already used.
        /// </summary>
        private Dictionary<string, ModelTerm> variables = new Dictionary<string, ModelTerm>();
        private IDataFrame data;
        private YU initializer;

        /// <summary>
        /// Initializes a new instance of the <see cref="FormulaParser"/> class.
        /// </summary>
        /// <param name="formula">The model formula to parse.</param>
        /// 
        public FormulaParser(string formula)
        {
            this.formula = formula;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="FormulaParser"/> class.
        /// </summary>
        /// <param name="formula">The model formula to parse.</param>
        /// <param name="data">A <see cref="IDataFrame"/> from which nominal data values will be derived.</param>
        /// 
        public FormulaParser(string formula, IDataFrame data)
        {
            this.formula = formula;
            this.data = data;
        }

        /// <summary>
        /// Parse the model formula into a single model term.
        /// </summary>
        /// <returns>The model term described by the formula.</returns>
        public ModelTerm Parse(YU initializer)
        {
            this.initializer = initializer;
            return ParseVariable();
        }

        /// <summary>
        /// Parse the model formula into the model terms on either side of the '~' separator.
        /// </summary>
        /// <returns>A tuple containing the model term before the separator,
        /// and the model term after it.</returns>
        public Tuple<ModelTerm, ModelTerm> Parse(YU inputInitializer, YU targetInitializer)
        {
            this.initializer = inputInitializer;
            // A zero Z means no input side, so no '~' is required and parsing starts directly on
            // the target side.
            bool hasInputVariables = initializer.Z > 0;
            ModelTerm inputExpr;

            // Determine the input variables

            if (!hasInputVariables)
            {
                inputExpr = new ModelTermCollection(0);
            }
            else
            {
                inputExpr = ParseVariable(initializer.AB);
            }

            SkipWhiteSpace();
            if (hasInputVariables)
                Assert('~');
            // Steps past the '~' when there is an input side.
            if (hasInputVariables)
                index++;

            // Parse the remaining part of the formula

            initializer = targetInitializer;
            var targetExpr = ParseVariable(initializer.AB);
            SkipWhiteSpace();

            // IsEol is true while characters remain, so this throws when text is left over, not at
            // the end.
            if (IsEol)
                throw new FormatException("End of formula expected.");

            return Tuple.Create(inputExpr, targetExpr);
        }

        // Parse a model formula and return the corresponding factor

        private ModelTerm ParseNamedVariable(string s, bool includeLevels)
        {
            // "1" and "0" mark adding or removing the intercept only when unquoted; a quoted `1`
            // is a column name.
            if (s == "1" && !includeLevels)
                return ModelTerm.Constant;

            if (s == "0" && !includeLevels)
                return ModelTerm.NoConstant;

            ModelTerm varExpr;

            if (!variables.TryGetValue(s, out varExpr))
            {
                // Without a data frame the name becomes a plain variable; with one, the column is
                // read as strings and its term built by the initializer.
                if (data == null)
                {
                    varExpr = ModelTerm.Variable(s);
                }
                else
                {
                    var column = data.GetColumn<string>(s);
                    int catCount;

                    varExpr = initializer.O(column, s, out catCount);
                }
                variables.Add(s, varExpr);
            }

            return varExpr;
        }

        // Asserts that the next character in the formula is equal to 
        // the specified token and throws an exception if it is not.

        private void Assert(char token, string message = null)
        {
            // Checks without consuming; callers advance index themselves after a successful match.
            if (index == formula.Length || formula[index] != token)
                throw new FormatException(message ?? string.Format("'{0}' expected.", token));
        }

        // Checks for the end of the formula.

        private void AssertEol(string message = null)
        {
            // Throws at the end of the formula, whatever its name suggests.
            if (index == formula.Length)
                throw new FormatException(message ?? "Unexpected end of formula.");
        }

        // Returns true if there are more characters in the formula,
        // or false if the end of the formula is reached.

        private bool IsEol
        {
            get
            {
                return index < formula.Length;
            }
        }

        // Returns the next character in the formula.

        private char next
        {
            // Callers must check IsEol first; this throws past the end.
            get
            {
                return formula[index];
            }            
        }

        // Returns true if there are more than one characters left in the formula,
        // or false otherwise.

        private bool nextX2
        {
            // True when a character exists at index + 1, so nextX2c may be read.
            get
            {
                return index + 1 < formula.Length;
            }
        }

        // Returns the second next character in the formula.

        private char nextX2c
        {
            get
            {
                return formula[index + 1];
            }
        }

        // Skip all whitespace and set index to the next non-whitespace character.

        private void SkipWhiteSpace() 
        {
            while (index < formula.Length && Char.IsWhiteSpace(formula[index]))
                index++;
        }

        // ---------------------------------------------------------------------
        // Lexical analyzer for reading tokens from the formula

        // Names that contain special characters are quoted with backquotes (`).
        // The quoted name is terminated by the next backquote.

        private string ScanName()
        {
            // Skips the opening backquote; index must be on it when this is called.
            index++;
            var start = index;

            while (IsEol && next != '`')
                index++;

            // Throws when the closing backquote is missing, so an unterminated name is an error.
            Assert('`');
            var name = formula.Substring(start, index - start);
            // Consumes the closing backquote.
            index++;

            return name;
        }

        // Scans a sequence of characters that form an unquoted name

        private string ScanWord()
        {
            var start = index;

            // Stops at the first character that is not a letter, digit, '.' or '_'; an empty
            // result is possible and passes on as an empty name.
            while (IsEol && (Char.IsLetterOrDigit(next) || next == '.' || next == '_'))
                index++;
            
            var name = formula.Substring(start, index - start);

            return name;
        }

        // ---------------------------------------------------------------------
        // Parser

        // general model term (for calculations)

        private ModelTerm ParseVariable(bool includeLevels = false)
        {
            ModelTerm expr = ParseProductVariable();

            // A leading "0" removes the constant and leaves no term, so a following '+' starts a
            // fresh term and a '-' throws.
            if (ReferenceEquals(expr, ModelTerm.NoConstant))
                expr = null;
            else if (includeLevels)
                expr = ModelTerm.Union(ModelTerm.Constant, expr);

            SkipWhiteSpace();

            while (IsEol)
            {
                switch (next)
                {
                    case '+':
                        index++;
                        if (expr == null)
                            expr = ParseProductVariable();
                        else
                            expr = ModelTerm.Union(expr, ParseProductVariable());
                        break;

                    case '-':
                        index++;
                        if (expr == null)
                            throw new FormatException();
                        expr = ModelTerm.Difference(expr, ParseProductVariable());
                        break;

                    default:
                        // Any other character ends this level, leaving ')' or '~' for the caller.
                        return expr;
                }
                SkipWhiteSpace();
            }

            return expr;
        }

        // cross-product model terms of the form A*B*C, where A,B, etc. are polyvariate
        // model terms

        private ModelTerm ParseProductVariable()
        {
            ModelTerm expr = ParseTerm();

            SkipWhiteSpace();
            while (IsEol)
            {
                if (next != '*')
                    break;

                index++;
                // After one '*' is consumed, another '*' means "**" with no term before it; a
                // valid power is handled in ParseGenTerm.
                if (IsEol && next == '*')
                {
                    throw new FormatException("Unexpected '**'");
                }

                expr = ModelTerm.Product(expr, ParseTerm());
                SkipWhiteSpace();
            }

            return expr;
        }

        // Parse a sequence of multi-variable (monovariable terms separated by ':')

        private ModelTerm ParseTerm()
        {
            ModelTerm expr = ParseGenTerm();

            SkipWhiteSpace();
            while (IsEol)
            {
                if (next != ':')
                    break;

                index++;
                // ':' binds tighter than '*', so "A:B*C" is the product of A:B and C.
                expr = ModelTerm.Interaction(expr, ParseGenTerm());
                SkipWhiteSpace();
            }

            return expr;
        }

        private ModelTerm ParseGenTerm()
        {
            ModelTerm expr = ParseSimpleTerm();
         
            SkipWhiteSpace();
            // IsEol false means end of formula, so there is no power suffix.
            if (!IsEol)
                return expr;

            switch (next)
            {
                case '*':
                    // "**" and "^" both raise to an integer power, so "x**2" and "x^2" give the
                    // same term.
                    if (nextX2 && nextX2c == '*')
                    {
                        index += 2;
                        return ModelTerm.Polynomial(expr, ParseInt());
                    }
                    break;

                case '^':
                    index++;
                    return ModelTerm.Polynomial(expr, ParseInt());
            }

            return expr;
        }

        // Parse a single term, i.e. a single function, variable or quoted name

        private ModelTerm ParseSimpleTerm()
        {
            string nam;

            SkipWhiteSpace();
            // Throws when called at the end of the formula, e.g. after a trailing '+'.
            char cc = next;
            switch (cc)
            {
                case '.':
                    index++;
                    // Sized on the assumption that every cached variable is a column; '.' needs a
                    // data frame, as data is dereferenced here.
                    var cat = new ModelTerm[data.ColumnCount - variables.Count];
                    var i = 0;
                    foreach (string name in data.ColumnIndex)
                    {
                        if (!variables.ContainsKey(name))
                        {
                            int catCount;
                            cat[i++] = initializer.O(data.GetColumn<string>(name), name, out catCount);
                        }
                    }
                    // '.' stands for all columns not yet named in the formula.
                    return ModelTerm.Union(cat);

                case '(':
                    index++;
                    var expr = ParseVariable();
                    Assert(')');
                    index++;
                    return expr;

                case '`':
                    return ParseNamedVariable(ScanName(), true);

            }

            nam = ScanWord();
            SkipWhiteSpace();

            // Looks at the current character, which is the character right after the word.
            if (IsEol)
            {
                if (next == '(')
                {
                    // The call is parsed only to consume it, then rejected.
                    index++;
                    var expr = ParseVariable();
                    Assert(')');
                    index++;

                    throw new NotSupportedException("Functions in formulas are not supported.");
                }
            }

            return ParseNamedVariable(nam, false);
        }

        // Parse an int.

        private int ParseInt()
        {
            SkipWhiteSpace();
            int start = index;

            while (IsEol && Char.IsDigit(next))
                index++;

            if (index == start)
                throw new FormatException("Integer expected.");

            // Only digits are read, so no sign is accepted; a too-long run of digits makes
            // int.Parse throw OverflowException.
            return int.Parse(formula.Substring(start, index - start));
        }
    }
}

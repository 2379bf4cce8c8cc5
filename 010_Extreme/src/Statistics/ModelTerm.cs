using CategoricalTerm = Extreme.CategoricalVariable;
using Extreme.DataAnalysis;
using Extreme.Mathematics;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;

namespace Extreme.DataAnalysis.Models
{
    /// <summary>
    /// Represents one term of a <see cref="ModelTermCollection"/> defined by a mathematical model.
    /// </summary>
    /// <seealso cref="ModelTermKind"/>
    [Serializable]
    public abstract class ModelTerm : IComparable<ModelTerm>, IEquatable<ModelTerm>
    {
        /// <summary>
        /// Shared by every term with no children, so it must never be written to.
        /// </summary>
        internal static readonly ModelTerm[] EmptyArray = new ModelTerm[0];

        /// <summary>
        /// The name of the default intercept when such an intercept is created automatically, such as by a method <see cref="O:Extreme.Statistics.ModelTerm.Constant"/>.
        /// </summary>
        public static string DefaultInterceptName = "Constant";
        /// <summary>
        /// The prefix for default independent variable names that are created by methods such as <see cref="M:Extreme.Statistics.ModelTerm.Variables(Extreme.DataAnalysis.IDataFrame,System.String[],System.Boolean)"/>.
        /// </summary>
        public static string DefaultIndependentPrefix = "x";
        /// <summary>
        /// The prefix for default dependent variable names that are used by models derived from <see cref="T:Extreme.Statistics.ILinearRegressionModel"/>.
        /// </summary>
        public static string DefaultDependentPrefix = "y";
        /// <summary>
        /// The default name for a weights variable. Used when a model is fitted specifying a column with weights.
        /// </summary>
        public static string DefaultWeightName = "w";

        /// <summary>
        /// A term for a constant, equivalent to the most simple interecpt.
        /// </summary>
        public static readonly ModelTerm Constant = new ConstantTerm();

        internal ModelTermCollection AsCollection()
        {
            // A collection is used as it stands; any other term is wrapped in a new one-item
            // collection whose columns are not cached.
            return this as ModelTermCollection ?? new ModelTermCollection(this, cacheColumns: false);
        }

        /// <summary>
        /// Gets the kind of this term.
        /// </summary>
        /// <seealso cref="ModelTermKind"/>
        public abstract ModelTermKind Kind { get; }

        /// <summary>
        /// Gets a value indicating whether this term is bound to all its variables.
        /// </summary>
        /// <seealso cref="Bind"/>
        public virtual bool IsBound { get { return true; } }

        /// <summary>
        /// Gets a value indicating whether <see cref="Expand(bool, bool)"/> can return a term that is
        /// different from this term.
        /// </summary>
        public virtual bool IsReducible { get { return false; } }

        /// <summary>
        /// Binds an unbound term to an existing source of variables.
        /// </summary>
        /// <param name="data">A data source containing all the variables of the term.</param>
        /// <returns>A term that is bound to its variables.</returns>
        public virtual ModelTerm Bind(IDataFrame data)
        {
            // The base term holds no variable keys, so binding has nothing to resolve and returns
            // the same instance.
            return this;
        }

        /// <summary>
        /// Constructs a term with one variable for each column in the supplied data frame.
        /// </summary>
        /// <param name="source">A data frame carrying the predictor variables of a model.</param>
        /// <returns>
        ///  <see langword="null"/> if <paramref name="source"/> is <see langword="null"/>, has no rows
        ///  or no column index; a single variable if it has one column; otherwise a term
        ///  that contains an intercept and one term for every column in <paramref name="source"/>.
        ///  </returns>
        /// <remarks>
        /// <para>
        /// For example, given source data that has columns <c>A</c> and <c>B</c>, this method
        /// produces the term list <c>1 + A + B</c>. The first term (constant) is a term
        /// of kind <see cref="ModelTermKind.Constant"/>, and is also called an intercept.
        /// </para>
        /// </remarks>
        internal static ModelTerm FromDataFrame(IDataFrame source)
        {
            // Both an empty frame and a missing column index give null rather than an empty term,
            // so callers must test for null.
            if (source == null || source.RowCount == 0)
                return null;
            if (source.ColumnIndex == null)
                return null;

            // A frame with one column gives a bare unbound variable with no intercept, unlike the
            // many-column case.
            if (source.ColumnCount == 1)
                return Variable(source.ColumnIndex[0].ToString());

            var keys = new string[source.ColumnCount];
            for (int i = 0; i < keys.Length; i++)
            {
                keys[i] = source.ColumnIndex[i].ToString();
            }

            // The column keys are already strings here, so the keys drive Variables and the
            // intercept is always included.
            return Variables(source, keys, false);
        }

        /// <summary>
        /// Converts the term into simpler terms of a specified type.
        /// </summary>
        /// <param name="expandCategorical">
        /// If <see langword="true"/>, any categorical terms are expanded to a collection of
        /// full-rank indicator terms. If <see langword="false"/>, categorical terms are left as-is.
        /// </param>
        /// <param name="allowRankDeficientEncoding">True to allow the result to contain a categorical term in reduced-rank encoding.</param>
        /// <returns>A term that only has simpler terms.</returns>
        public virtual ModelTerm Expand(bool expandCategorical, bool allowRankDeficientEncoding = false)
        {
            // Terms that are not reducible expand to themselves; subclasses that report
            // IsReducible override this.
            return this;
        }

        /// <summary>
        /// Only categorical terms are deduplicated; two equal numerical operands are both kept, so
        /// x*x stays a genuine product.
        /// </summary>
        static bool IsIncluded(List<ModelTerm> list, ModelTerm other)
        {
            // For a non-categorical term this always reports false, so the caller always adds it.
            if (other.Kind != ModelTermKind.Categorical)
                return false;

            for (int i = 0; i < list.Count; i++)
            {
                var item = list[i];
                if (other.Equals(item))
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Constructs a term representing an interaction among variables.
        /// </summary>
        /// <param name="left">A term residing on the left side of a '*' sign.</param>
        /// <param name="right">A term residing on the right side of a '*' sign.</param>
        /// <returns>A term that represents the product of the supplied variables.</returns>
        /// <seealso cref="Product"/>
        /// <seealso cref="Polynomial(ModelTerm, int)"/>
        /// <seealso cref="Interaction(Extreme.Statistics.ModelTerm[])"/>
        public static ModelTerm Interaction(ModelTerm left, ModelTerm right)
        {
            // The constant is the identity for interactions, so 1*A gives A and no interaction
            // node is built.
            if (left.Kind == ModelTermKind.Constant)
                return right;
            if (right.Kind == ModelTermKind.Constant)
                return left;
            // A categorical variable crossed with itself adds no new cells, so A*A for a
            // categorical A gives A.
            if (left.Kind == ModelTermKind.Categorical && left.Equals(right))
                return left;

            return new InteractionTerm(new[] { left, right });
        }

        /// <summary>
        /// Constructs a term representing an interaction among variables.
        /// </summary>
        /// <param name="terms">The variables that will be included in the interaction.</param>
        /// <returns>A term that represents the product of the supplied variables.</returns>
        /// <seealso cref="Product"/>
        /// <seealso cref="Polynomial(ModelTerm, int)"/>
        /// <seealso cref="Interaction(ModelTerm, ModelTerm)"/>
        public static ModelTerm Interaction(params ModelTerm[] terms)
        {
            // Nested interactions are flattened one level and constants are dropped, so (A*B)*1*C
            // gives the three operands A, B and C.
            var childList = new List<ModelTerm>(terms.Length);
            foreach (var term in terms)
            {
                if (term.Kind != ModelTermKind.Constant)
                {
                    if (term.Kind != ModelTermKind.Interaction)
                    {
                        if (!IsIncluded(childList, term))
                            childList.Add(term);
                    }
                    else
                    {
                        var interaction = (InteractionTerm)term;
                        foreach (var item in interaction.Terms)
                        {
                            if (!IsIncluded(childList, item))
                                childList.Add(item);
                        }
                    }
                }
            }

            // If every operand was a constant, or the array was empty, the interaction is just the
            // intercept.
            if (childList.Count == 0)
                return Constant;

            // A single remaining operand is returned as it is, not wrapped in an interaction.
            if (childList.Count == 1)
                return childList[0];

            return new InteractionTerm(childList.ToArray());
        }

        /// <summary>
        /// Constructs a term representing the product of the values of the specified variables for each row.
        /// </summary>
        /// <param name="left">The left operand of the product.</param>
        /// <param name="right">The right operant of the product</param>
        /// <returns>A term representing the product of the variables.</returns>
        /// <seealso cref="Interaction(ModelTerm, ModelTerm)"/>
        /// <seealso cref="Polynomial(ModelTerm, int)"/>
        public static ModelTerm Product(ModelTerm left, ModelTerm right)
        {
            // As with interactions, a constant factor is dropped, but unlike Interaction equal
            // operands are not merged.
            if (left.Kind == ModelTermKind.Constant)
                return right;
            if (right.Kind == ModelTermKind.Constant)
                return left;

            return new ProductTerm(left, right);
        }

        /// <summary>
        /// Constructs a term representing a polynomial in the term specified.
        /// </summary>
        /// <param name="term">Represents the term whose values will be raised to different powers in the polynomial.</param>
        /// <param name="degree">The degree of the polynomial.</param>
        /// <returns>The term for a polynomial of the specified degree.</returns>
        /// <seealso cref="Interaction(ModelTerm, ModelTerm)"/>
        /// <seealso cref="Interaction(ModelTerm[])"/>
        public static ModelTerm Polynomial(ModelTerm term, int degree)
        {
            return new PolynomialTerm(term, degree);
        }

        /// <summary>
        /// Constructs an unbound term representing a variable with given key.
        /// </summary>
        /// <param name="key">An index key that identifies the variable.</param>
        /// <returns>A term describing the variable.</returns>
        public static ModelTerm Variable(string key)
        {
            return new UnboundVariableTerm(key);
        }

        /// <summary>
        /// Constructs a term representing a variable with given key and taking the underlying data
        /// type into account.
        /// </summary>
        /// <param name="source">The frame carrying the column with the data.</param>
        /// <param name="key">The key of the column in the frame.</param>
        /// <returns>
        /// Either a <see cref="NumericalTerm"/> or a <see cref="CategoricalTerm"/>, depending on
        /// the underlying data type of the column.
        /// </returns>
        public static ModelTerm Variable(IDataFrame source, string key)
        {
            // The column is fetched untyped and only its runtime type is examined; a
            // categorical vector keeps its own category index.
            var col = source.GetColumn(key);
            var cv = col as ICategoricalVector;
            if (cv != null)
            {
                return Categorical(key, cv.CategoryIndex);
            }
            // Numeric columns that are not already categorical become numerical terms.
            if (NumericTypes.IsNumeric(col.ElementType))
                return Numerical(key);

            // Any other element type, such as strings, is converted to categorical and its derived
            // categories are used.
            cv = col.AsCategorical();
            return Categorical(key, cv.CategoryIndex);
        }

        /// <summary>
        /// Constructs a term carrying variables identified by the unique key
        /// of each column.
        /// </summary>
        /// <param name="source">A data frame carrying the predictor variables of a model.</param>
        /// <param name="keys">An array of keys to include. If <see langword="null"/>, all the keys of the column index are used.</param>
        /// <param name="noIntercept"><see langword="true"/> to omit the intercept (a constant term).</param>
        /// <returns>
        ///  A <see cref="ModelTermCollection"/> that contains one term for every key in
        ///  <paramref name="keys"/>.
        ///  </returns>
        /// <remarks>
        /// <para>
        /// In linear model fitting, each term is a constant, or is a variable in the
        /// source data. For example, given source data that has columns <c>A</c> and <c>B</c>, this
        /// method returns the term list <c>1 + A + B</c>, where the first <c>1</c>
        /// is an intercept of kind <see cref="ModelTermKind.Constant"/>.
        /// </para>
        /// <para>
        /// If a variable is a categorical vector or is not numerical, then this method returns
        /// a categorical term for it.
        /// </para>
        /// </remarks>
        public static ModelTermCollection Variables(IDataFrame source,
            string[] keys, bool noIntercept = false)
        {
            // A null keys array takes every column, which requires the column index to be an
            // Index<string>; any other index type makes this cast throw.
            if (keys == null)
                keys = ((Index<string>)source.ColumnIndex).ToArray();

            // With an intercept every variable moves up one slot; for keys A and B the result is
            // Constant, A, B.
            int offset = noIntercept ? 0 : 1;
            var terms = new ModelTerm[keys.Length + offset];
            if (!noIntercept)
                terms[0] = Constant;

            for (int i = 0; i < keys.Length; i++)
            {
                terms[i + offset] = Variable(source, keys[i]);
            }

            return new ModelTermCollection(terms, cacheColumns: true);
        }

        /// <summary>
        /// Constructs a term carrying variables labeled according to the index.
        /// </summary>
        /// <param name="keys">The list of feature names for the entire column set.</param>
        /// <param name="noIntercept"><see langword="true"/> to omit an initial intercept (constant term).</param>
        /// <returns>
        ///  A <see cref="ModelTermCollection"/>that defines training features for a new model.
        ///  </returns>
        public static ModelTermCollection Variables(IList<string> keys, bool noIntercept = false)
        {
            // Same layout as the data-frame overload, but the variables stay unbound because no
            // data is available to type them.
            int offset = noIntercept ? 0 : 1;
            var terms = new ModelTerm[keys.Count + offset];
            if (!noIntercept)
                terms[0] = Constant;

            for (int i = 0; i < keys.Count; i++)
            {
                terms[i + offset] = Variable(keys[i]);
            }

            return new ModelTermCollection(terms, cacheColumns: true);
        }

        /// <summary>
        /// Constructs an unbound term representing a numerical variable with given key.
        /// </summary>
        /// <param name="key">An index key that identifies the variable.</param>
        /// <returns>A term describing the variable.</returns>
        /// <seealso cref="Variable(string)"/>
        /// <seealso cref="Categorical(string, IIndex, CategoricalEncoding)"/>
        public static ModelTerm Numerical(string key)
        {
            return new NumericalTerm(key);
        }

        /// <summary>
        /// Constructs a collection of numerical terms, one for each entry in an index.
        /// </summary>
        /// <param name="index">The index whose entries name the terms.</param>
        /// <param name="noIntercept">This overload never adds an intercept.</param>
        /// <returns>A collection with one numerical term for each entry in <paramref name="index"/>.</returns>
        public static ModelTermCollection Numerical(IIndex index, bool noIntercept = true)
        {
            // The noIntercept argument is never read, so the result never holds a constant term.
            if (index == null)
                throw new ArgumentNullException("index");

            IList<string> keys;
            // A string index is copied directly; any other index has each entry turned into a
            // string.
            var stringIndex = index as Index<string>;
            if (stringIndex != null)
            {
                keys = stringIndex.ToArray();
            }
            else
            {
                var names = new string[index.Length];
                for (int i = 0; i < names.Length; i++)
                {
                    names[i] = index[i].ToString();
                }
                keys = names;
            }

            var terms = new ModelTermCollection(index.Length);
            foreach (var key in keys)
            {
                terms.Add(new NumericalTerm(key));
            }
            return terms;
        }

        /// <summary>
        /// Constructs a collection of numerical terms named by a prefix and a running number.
        /// </summary>
        /// <param name="count">The number of terms to create.</param>
        /// <param name="prefix">A name prefix, to which a running number is appended.</param>
        /// <param name="noIntercept"><see langword="true"/> to omit an initial intercept (constant term).</param>
        /// <param name="startIndex">An initial value added to prefix. If omitted (-1), it is either 0 or 1, depending on <paramref name="noIntercept"/>.</param>
        /// <returns>A collection of numerical terms.</returns>
        public static ModelTermCollection Numerical(int count, string prefix,
            bool noIntercept = true, int startIndex = -1)
        {
            // With the default of -1 and noIntercept, numbering starts at 1, so count 3 with
            // prefix "x" gives x1, x2, x3.
            if (startIndex < 0)
                startIndex = noIntercept ? 1 : 0;

            // With an intercept, start 0 names the constant x0, and the loop adds startIndex to
            // the array slot, so the variables are x1..xcount.
            int offset = noIntercept ? 0 : 1;
            var terms = new ModelTerm[offset + count];
            if (!noIntercept)
                terms[0] = new ConstantTerm(prefix + startIndex);

            for (int i = offset; i < terms.Length; i++)
            {
                terms[i] = new NumericalTerm(prefix + (startIndex + i));
            }

            return new ModelTermCollection(terms, cacheColumns: false);
        }

        /// <summary>
        /// Constructs an unbound term that defines a categorical variable
        /// found in columns of a data frame.
        /// </summary>
        /// <param name="key">The name of the categorical variable.</param>
        /// <param name="index">
        /// The index of categories, for example given by a <see cref="ICategoricalVector"/> or a <see cref="CategoricalEncoding"/>.
        /// </param>
        /// <param name="encoding">
        /// A categorical encoding describing the columns that encode the categorical variable.
        /// If omitted, the dummy encoding is used.
        /// </param>
        /// <returns>
        /// An unbound term that identifies the variable with key <paramref name="key"/> and its encoding
        /// as an indicator matrix.
        /// </returns>
        public static ModelTerm Categorical(string key, IIndex index, CategoricalEncoding encoding = null)
        {
            // With no encoding given, a dummy encoding is built from the category index.
            encoding = encoding ?? CategoricalEncoding.Dummy(index);
            return new CategoricalTerm(key, index, encoding);
        }

        /// <summary>
        /// Constructs an unbound term representing a polynomial in the term with the specified key.
        /// </summary>
        /// <param name="key">The column key that identified the term to be raised to a power.</param>
        /// <param name="degree">The degree of the polynomial.</param>
        /// <returns>The term for a polynomial of the variable.</returns>
        public static ModelTerm Polynomial(string key, int degree)
        {
            return new PolynomialTerm(new NumericalTerm(key), degree);
        }

        /// <summary>The terms of <paramref name="left"/> without those of <paramref name="right"/>.</summary>
        public static ModelTerm Difference(ModelTerm left, ModelTerm right)
        {
            return new DifferenceTerm(left, right);
        }

        /// <summary>
        /// Constructs a term representing an expression with given parameters.
        /// </summary>
        /// <typeparam name="U">The signature of the expression.</typeparam>
        /// <param name="expression">The expression providing a way to compute a value.</param>
        /// <param name="keys">The parameter keys.</param>
        /// <returns>A term that represents the specified expression.</returns>
        public static ModelTerm Expression<U>(Expression<U> expression, params string[] keys)
        {
            return new ExpressionTerm<U>(expression, keys);
        }

        /// <summary>
        /// Unions, products and interactions are the composite kinds that must be bracketed when
        /// nested in a printed formula.
        /// </summary>
        internal bool NeedsParentheses
        {
            get { return Kind == ModelTermKind.Union ||
                Kind == ModelTermKind.Product || 
                Kind == ModelTermKind.Interaction; }
        }

        /// <summary>
        /// Gets the number of columns.
        /// </summary>
        /// <exception cref="T:System.NotSupportedException">For a term that is not bound to data.</exception>
        public virtual int ColumnCount { get { throw new NotSupportedException(); } }

        /// <summary>
        /// Enumerates the columns (variables).
        /// </summary>
        public virtual IEnumerable<ModelTerm> Columns { get { yield return this; } }

        /// <summary>
        /// Lists the child terms.
        /// </summary>
        public virtual IList<ModelTerm> Children { get { return EmptyArray; } }

        /// <summary>
        /// Returns true for a constant, a categorical term, or an interaction whose operands, at
        /// any depth, are all categorical or constant.
        /// </summary>
        static bool IsCategoricalOrConstant(ModelTerm term)
        {
            if (term.Kind == ModelTermKind.Categorical || term.Kind == ModelTermKind.Constant)
                return true;
            if (term.Kind != ModelTermKind.Interaction)
                return false;

            var interaction = term as InteractionTerm;
            if (interaction == null)
                return false;

            foreach (var child in interaction.Terms)
            {
                if (!IsCategoricalOrConstant(child))
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Compares against another term that may be of a different kind.
        /// </summary>
        /// <param name="other">The term to compare.</param>
        /// <returns>
        ///  An <see cref="T:System.Int32"/> that indicates whether the current term comes before
        ///  or after <paramref name="other"/>. Constant terms come first, followed by categorical
        ///  terms and interactions of categorical terms.
        ///  </returns>
        public int CompareTo(ModelTerm other)
        {
            // Ordering rule: constants first, then all-categorical terms, and among those, plain
            // categoricals before interactions and smaller interactions before larger ones.
            if (ReferenceEquals(this, other))
                return 0;
            if (other == null)
                return -1;
            // Two different constant instances each report -1 against the other, so the order of
            // constants among themselves is not consistent.
            if (this.Kind == ModelTermKind.Constant)
                return -1;
            if (other.Kind == ModelTermKind.Constant)
                return 1;

            if (IsCategoricalOrConstant(this))
            {
                if (!IsCategoricalOrConstant(other))
                    return -1;

                if (this.Kind == ModelTermKind.Interaction)
                {
                    if (other.Kind == ModelTermKind.Interaction)
                    {
                        int count1 = this.Children.Count;
                        int count2 = other.Children.Count;
                        if (count1 < count2)
                            return -1;
                        if (count1 > count2)
                            return 1;
                    }
                    else
                    {
                        return 1;
                    }
                }
                else if (other.Kind == ModelTermKind.Interaction)
                {
                    return -1;
                }
            }
            else if (IsCategoricalOrConstant(other))
            {
                return 1;
            }
            // Everything else ties, so a stable sort keeps numerical terms in their input order.
            return 0;
        }

        /// <summary>
        /// Compares this term against another term that may be of a different kind.
        /// </summary>
        /// <param name="other">The term to compare with this.</param>
        /// <returns>
        /// True if the two terms are equal; false, otherwise.
        /// </returns>
        public virtual bool Equals(ModelTerm other)
        {
            // The default is reference equality; subclasses with keys compare by value.
            return ReferenceEquals(this, other);
        }

        /// <summary>
        /// Expands the current term into one with numerical terms only.
        /// </summary>
        /// <param name="allowRankDeficientEncoding">
        /// True to allow the use of a reduced-rank encoding for a categorical variable and return
        /// a model that is rank deficient.
        /// </param>
        /// <returns>
        /// A term with all variables marked for expansion (such as categorical variables)
        /// expanded into their numerical monomials.
        /// </returns>
        public ModelTermCollection ExpandToNumerical(bool allowRankDeficientEncoding)
        {
            // Expansion always runs on a collection, so a single term gets wrapped first.
            return AsCollection().Expand(allowRankDeficientEncoding);
        }

        /// <summary>
        /// Expands the current term into a collection of categorical terms.
        /// </summary>
        public ModelTermCollection ExpandToCategorical()
        {
            return AsCollection().ExpandToCategoricalTerms();
        }
    }
}

using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Extreme.DataAnalysis.Models
{
    /// <summary>
    /// Represents a union of model terms, such as the right-hand side of a model formula.
    /// </summary>
    public class ModelTermCollection : ModelTerm, IList<ModelTerm>
    {
        readonly List<ModelTerm> terms;
        readonly bool cacheColumns;
        ModelTerm[] columns;

        public ModelTermCollection(int capacity)
        {
            this.terms = new List<ModelTerm>(capacity);
        }

        public ModelTermCollection(ModelTerm term, bool cacheColumns)
            : this(new[] { term }, cacheColumns) { }

        public ModelTermCollection(IEnumerable<ModelTerm> terms, bool cacheColumns)
        {
            this.terms = new List<ModelTerm>(terms);
            this.cacheColumns = cacheColumns;
        }

        public override ModelTermKind Kind { get { return ModelTermKind.Union; } }

        public override bool IsBound { get { return terms.All(t => t.IsBound); } }

        public override bool IsReducible { get { return terms.Any(t => t.IsReducible); } }

        public override IList<ModelTerm> Children { get { return terms; } }

        public override ModelTerm Bind(IDataFrame data)
        {
            return new ModelTermCollection(terms.Select(t => t.Bind(data)), cacheColumns);
        }

        /// <summary>Expands every term; nested unions are flattened and repeated terms dropped.</summary>
        public override ModelTerm Expand(bool expandCategorical, bool allowRankDeficientEncoding = false)
        {
            var result = new ModelTermCollection(terms.Count);
            foreach (var term in terms)
            {
                var expanded = term.Expand(expandCategorical, allowRankDeficientEncoding);
                foreach (var t in Flatten(expanded))
                    if (!result.Contains(t)) result.Add(t);
            }
            return result;
        }

        static IEnumerable<ModelTerm> Flatten(ModelTerm term) =>
            term.Kind == ModelTermKind.Union ? term.Children.SelectMany(Flatten) : new[] { term };

        public ModelTermCollection Expand(bool allowRankDeficientEncoding)
        {
            return (ModelTermCollection)Expand(true, allowRankDeficientEncoding);
        }

        internal ModelTermCollection ExpandToCategoricalTerms()
        {
            var expanded = Expand(false);
            return new ModelTermCollection(expanded.Where(t => t.Kind == ModelTermKind.Categorical), false);
        }

        public override int ColumnCount { get { return Columns.Count(); } }

        public override IEnumerable<ModelTerm> Columns
        {
            get
            {
                if (!cacheColumns) return terms.SelectMany(t => t.Columns);
                return columns ?? (columns = terms.SelectMany(t => t.Columns).ToArray());
            }
        }

        public ModelTerm this[int index] { get { return terms[index]; } set { terms[index] = value; columns = null; } }
        public int Count { get { return terms.Count; } }
        public bool IsReadOnly { get { return false; } }
        public void Add(ModelTerm item) { terms.Add(item); columns = null; }
        public void Clear() { terms.Clear(); columns = null; }
        public bool Contains(ModelTerm item) { return terms.Any(t => t.Equals(item)); }
        public void CopyTo(ModelTerm[] array, int arrayIndex) { terms.CopyTo(array, arrayIndex); }
        public int IndexOf(ModelTerm item) { return terms.FindIndex(t => t.Equals(item)); }
        public void Insert(int index, ModelTerm item) { terms.Insert(index, item); columns = null; }
        public bool Remove(ModelTerm item) { int i = IndexOf(item); if (i < 0) return false; RemoveAt(i); return true; }
        public void RemoveAt(int index) { terms.RemoveAt(index); columns = null; }
        public ModelTerm[] ToArray() { return terms.ToArray(); }
        public IEnumerator<ModelTerm> GetEnumerator() { return terms.GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }

        public override bool Equals(ModelTerm other)
        {
            var c = other as ModelTermCollection;
            return c != null && c.Count == Count && terms.All(c.Contains);
        }

        public override string ToString()
        {
            return string.Join(" + ", terms.Select(t => t.NeedsParentheses ? "(" + t + ")" : t.ToString()));
        }
    }
}

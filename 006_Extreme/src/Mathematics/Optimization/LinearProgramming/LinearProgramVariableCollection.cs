using System;
using System.Collections;
using System.Collections.Generic;
using Extreme.Mathematics.LinearAlgebra.Sparse;

namespace Extreme.Mathematics.Optimization.LinearProgramming {
    /// <summary>
    /// Represents a collection of decision variables in a linear programming problem
    /// (see <see cref="LinearProgram"/>).
    /// </summary>
    public sealed class LinearProgramVariableCollection : ICollection<LinearProgramVariable>, IDictionary<string, LinearProgramVariable> {
        /// <summary>
        /// Call this after the constraint matrix gains or loses rows, so that each variable's
        /// column vector has the matrix's row count.
        /// </summary>
        internal void UpdateCoefficientVectorLengths() {
            foreach (LinearProgramVariable variable in list) {
                variable.coefficients.length = this.coefficients.rowCount;
            }
        }

        private List<LinearProgramVariable> list = new List<LinearProgramVariable>();
        private Dictionary<string, LinearProgramVariable> nameTable = new Dictionary<string, LinearProgramVariable>();
        private SparseCompressedColumnMatrix coefficients;
        private Extreme.Mathematics.LinearAlgebra.IResizableMatrix resizable;
        /// <summary>
        /// Both fields point to the same matrix: one is used for column access and the other for
        /// resizing.
        /// </summary>
        internal LinearProgramVariableCollection(SparseCompressedColumnMatrix coefficients) {
            this.resizable = this.coefficients = coefficients;
        }
        /// <summary>
        /// Adding a variable that is already present does nothing, and adding a different variable
        /// under a name already in use throws from the dictionary.
        /// </summary>
        internal void Add(LinearProgramVariable variable, bool createColumn) {
            if (list.Contains(variable)) {
                return;
            }
            // The position must be set before the column is fetched, because the column index
            // comes from it.
            variable.position = list.Count;
            this.nameTable.Add(variable.Name, variable);
            this.list.Add(variable);
            // With createColumn false, the caller must already have made a column at this
            // position.
            if (createColumn) {
                resizable.Resize(this.coefficients.RowCount,
                                 this.coefficients.ColumnCount + 1);
            }
            variable.coefficients = (SparseVector)this.coefficients.GetColumn(variable.position);
        }

        void ICollection<LinearProgramVariable>.Add(LinearProgramVariable item) {
            this.Add(item, true);
        }

        internal LinearProgramVariable Add(string name, double cost, double lowerBound, double upperBound) {
            var variable = new LinearProgramVariable(name);
            variable.Cost = cost;
            variable.LowerBound = lowerBound;
            variable.UpperBound = upperBound;
            this.Add(variable, true);
            return variable;
        }

        /// <summary>
        /// Gets the variable at the specified index in the collection.
        /// </summary>
        /// 
        public LinearProgramVariable this[int index] {
            get { return this.list[index]; }
        }

        /// <summary>
        /// Removes all variables from the collection.
        /// </summary>
        /// 
        public void Clear() {
            this.nameTable.Clear();
            this.list.Clear();
            // All columns are deleted so the matrix's column count matches the now-empty list.
            this.resizable.DeleteColumns(0, this.coefficients.ColumnCount);
        }

        /// <summary>
        /// Determines whether the collection contains a specified variable.
        /// </summary>
        /// 
        public bool Contains(LinearProgramVariable item) {
            return this.list.Contains(item);
        }

        /// <summary>
        /// Copies the elements of the collection to an array, starting at the
        /// specified array index.
        /// </summary>
        /// 
        public void CopyTo(LinearProgramVariable[] array, int arrayIndex) {
            this.list.CopyTo(array, arrayIndex);
        }

        /// <summary>
        /// Gets the number of variables in the collection.
        /// </summary>
        /// 
        public int Count {
            get { return this.list.Count; }
        }

        bool ICollection<LinearProgramVariable>.IsReadOnly {
            get { return false; }
        }

        bool ICollection<KeyValuePair<string, LinearProgramVariable>>.IsReadOnly {
            get { return false; }
        }

        /// <summary>
        /// Removes the specified variable from the collection.
        /// </summary>
        /// 
        public bool Remove(LinearProgramVariable item) {
            if (item == null) { return false; }
            return Remove(item.Name);
        }

        /// <summary>
        /// Returns an enumerator that iterates through the variables in the collection.
        /// </summary>
        /// 
        public IEnumerator<LinearProgramVariable> GetEnumerator() {
            return this.list.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator() {
            return this.list.GetEnumerator();
        }

        void IDictionary<string, LinearProgramVariable>.Add(string key, LinearProgramVariable value) {
            this.Add(value, true);
        }

        /// <summary>
        /// Determines whether the collection contains a variable with the specified name.
        /// </summary>
        /// 
        public bool ContainsName(string name) {
            return this.nameTable.ContainsKey(name);
        }

        bool IDictionary<string, LinearProgramVariable>.ContainsKey(string key) {
            return this.ContainsName(key);
        }

        /// <summary>
        /// Gets the collection of names of all variables in the collection.
        /// </summary>
        /// 
        public ICollection<string> Names {
            get {
                return this.nameTable.Keys;
            }
        }

        ICollection<string> IDictionary<string, LinearProgramVariable>.Keys {
            get { return this.Names; }
        }

        /// <summary>
        /// Removes the variable with the given name from the collection.
        /// </summary>
        /// 
        public bool Remove(string key) {
            LinearProgramVariable variable;
            if (this.nameTable.TryGetValue(key, out variable)) {
                int position = variable.position;
                this.nameTable.Remove(key);
                // Each later variable shifts down one position and takes the column view of its
                // predecessor, which is the column that DeleteColumn moves it into. For example,
                // removing position 1 of 4 moves 3 to 2 and 2 to 1.
                for (int i = this.list.Count - 1; i > position; i--) {
                    this.list[i].position = i - 1;
                    this.list[i].coefficients = this.list[i - 1].coefficients;
                }
                this.list.RemoveAt(position);
                // The column is deleted only after the list has been adjusted, so that positions
                // and columns line up afterwards.
                this.resizable.DeleteColumn(position);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Gets the variable with the given name, if it exists.
        /// </summary>
        /// 
        public bool TryGetValue(string name, out LinearProgramVariable value) {
            return this.nameTable.TryGetValue(name, out value);
        }

        /// <summary>
        /// Gets the collection of all variables in the collection.
        /// </summary>
        /// 
        public ICollection<LinearProgramVariable> Values {
            get { return this.list; }
        }

        /// <summary>
        /// Gets the variable with the given name.
        /// </summary>
        public LinearProgramVariable this[string key] {
            get {
                return this.nameTable[key];
            }
            set {
                LinearProgramVariable variable;
                if (this.nameTable.TryGetValue(key, out variable)) {
                    int index = variable.position;
                    // The replacement takes the old variable's index, and the name table maps
                    // the key to the replacement.
                    value.position = index;
                    this.list[index] = value;
                    this.nameTable[key] = value;
                    this.resizable.DeleteColumn(index);
                    this.resizable.InsertColumn(index, value.coefficients);
                    value.coefficients = (SparseVector)this.coefficients.GetColumn(index);
                } else {
                    this.Add(value, true);
                }
            }
        }

        void ICollection<KeyValuePair<string, LinearProgramVariable>>.Add(KeyValuePair<string, LinearProgramVariable> item) {
            // Pair-based dictionary members are not supported, and only key and value access
            // works.
            throw new NotSupportedException();
        }

        bool ICollection<KeyValuePair<string, LinearProgramVariable>>.Contains(KeyValuePair<string, LinearProgramVariable> item) {
            throw new NotSupportedException();
        }

        void ICollection<KeyValuePair<string, LinearProgramVariable>>.CopyTo(KeyValuePair<string, LinearProgramVariable>[] array, int arrayIndex) {
            throw new NotSupportedException();
        }

        bool ICollection<KeyValuePair<string, LinearProgramVariable>>.Remove(KeyValuePair<string, LinearProgramVariable> item) {
            throw new NotSupportedException();
        }

        IEnumerator<KeyValuePair<string, LinearProgramVariable>> IEnumerable<KeyValuePair<string, LinearProgramVariable>>.GetEnumerator() {
            throw new NotSupportedException();
        }
    }
}

using System;
using System.Collections;
using System.Collections.Generic;
using Extreme.Mathematics.LinearAlgebra;
using Extreme.Mathematics.LinearAlgebra.Sparse;

namespace Extreme.Mathematics.Optimization.LinearProgramming
{
    /// <summary>
    /// A collection of <see cref="LinearProgramConstraint">linear program constraints</see>.
    /// </summary>
    public sealed class LinearProgramConstraintCollection : ICollection<LinearProgramConstraint>,
        IDictionary<string, LinearProgramConstraint>
    {
        /// <summary>
        /// Must run after columns are added to or removed from the matrix, so that each row's
        /// vector length matches the column count.
        /// </summary>
        internal void UpdateCoefficientVectorLengths()
        {
            foreach (LinearProgramConstraint row in list)
            {
                // Assumes each row vector can take a new length without being rebuilt, so the
                // matrix row and the vector always report the same length.
                row.coefficients.length = this.coefficients.columnCount;
            }
        }

        /// <summary>
        /// The list, the name table and the matrix rows must stay in step: position i in the list
        /// is row i of the matrix.
        /// </summary>
        List<LinearProgramConstraint> list = new List<LinearProgramConstraint>();
        Dictionary<string, LinearProgramConstraint> nameTable =
            new Dictionary<string, LinearProgramConstraint>();

        SparseCompressedColumnMatrix coefficients;
        IResizableMatrix resizable;

        internal LinearProgramConstraintCollection(SparseCompressedColumnMatrix coefficients)
        {
            resizable = this.coefficients = coefficients;
        }

        internal void Add(LinearProgramConstraint constraint, bool createRow)
        {
            constraint.position = list.Count;
            // A duplicate name throws here, before the list or the matrix are changed, which keeps
            // the three structures consistent.
            this.nameTable.Add(constraint.Name, constraint);
            this.list.Add(constraint);
            if (createRow)
            {
                // Adds the empty row before the vector is fetched; with createRow false the row
                // must already exist.
                resizable.Resize(coefficients.RowCount + 1, coefficients.ColumnCount);
            }
            constraint.coefficients = (SparseVector)(object)coefficients.GetRow(constraint.position);
        }

        void ICollection<LinearProgramConstraint>.Add(LinearProgramConstraint constraint)
        {
            this.Add(constraint, true);
        }

        internal LinearProgramConstraint Add(string name, LinearProgramConstraintType constraintType, double rightHandSide)
        {
            LinearProgramConstraint row = new LinearProgramConstraint(name, constraintType, rightHandSide);
            Add(row, true);
            return row;
        }

        internal LinearProgramConstraint Add(string name, double lowerBound, double upperBound)
        {
            LinearProgramConstraint row = new LinearProgramConstraint(name, lowerBound, upperBound);
            Add(row, true);
            return row;
        }
        /// <summary>
        /// Gets the constrant at the given index.
        /// </summary>
        public LinearProgramConstraint this[int index]
        {
            get
            {
                return this.list[index];
            }
        }

        /// <summary>
        /// Removes all constraints from this collection.
        /// </summary>
        public void Clear()
        {
            this.nameTable.Clear();
            this.list.Clear();
            // Deletes every matrix row, not only the rows tied to listed constraints.
            resizable.DeleteRows(0, coefficients.RowCount);
        }

        /// <summary>
        /// Determines whether the collection contains a given constraint.
        /// </summary>
        public bool Contains(LinearProgramConstraint item)
        {
            return this.list.Contains(item);
        }

        /// <summary>
        /// Copies the elements of the collection to an array, starting at a particular index.
        /// </summary>
        public void CopyTo(LinearProgramConstraint[] array, int arrayIndex)
        {
            this.list.CopyTo(array, arrayIndex);
        }

        /// <summary>
        /// Gets the count of constraints in the collection.
        /// </summary>
        public int Count
        {
            get
            {
                return this.list.Count;
            }
        }

        bool ICollection<LinearProgramConstraint>.IsReadOnly
        {
            get
            {
                return false;
            }
        }

        bool ICollection<KeyValuePair<string, LinearProgramConstraint>>.IsReadOnly
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Removes a specific constraint from the collection.
        /// </summary>
        public bool Remove(LinearProgramConstraint item)
        {
            if (item == null)
            {
                return false;
            }
            // Removes by name, so a different constraint that has the same name would be removed
            // in its place.
            return this.Remove(item.Name);
        }
        /// <summary>
        /// Returns an enumerator that iterates through the collection.
        /// </summary>
        public IEnumerator<LinearProgramConstraint> GetEnumerator()
        {
            return this.list.GetEnumerator();
        }
        /// <summary>
        /// Returns an enumerator that iterates through the collection.
        /// </summary>
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return this.list.GetEnumerator();
        }

        /// <summary>
        /// The key is ignored and value.Name is used as the dictionary key.
        /// </summary>
        void IDictionary<string, LinearProgramConstraint>.Add(string key, LinearProgramConstraint value)
        {
            Add(value, true);
        }

        /// <summary>
        /// Determines whether the collection contains a constraint with the specified name.
        /// </summary>
        public bool ContainsName(string name)
        {
            return this.nameTable.ContainsKey(name);
        }

        /// <summary>
        /// Gets the names of all the constraints in this collection.
        /// </summary>
        public ICollection<string> Keys
        {
            get
            {
                return this.nameTable.Keys;
            }
        }

        /// <summary>
        /// Removes the constraint with the specifed name.
        /// </summary>
        public bool Remove(string name)
        {
            LinearProgramConstraint constraint;
            if (nameTable.TryGetValue(name, out constraint))
            {
                int i = constraint.position;
                this.nameTable.Remove(name);
                // Update the position indices of all following constraints
                for (int i2 = list.Count - 1; i2 > i; i2--)
                {
                    // The loop walks backward from the end, so each row still reads its neighbor's
                    // vector before that neighbor is reassigned.
                    list[i2].position = i2 - 1;
                    list[i2].coefficients = list[i2 - 1].coefficients;
                }
                this.list.RemoveAt(i);
                resizable.DeleteRow(i);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Attempts to get the constraint with the specified name from this collection.
        /// </summary>
        public bool TryGetValue(string name, out LinearProgramConstraint value)
        {
            return this.nameTable.TryGetValue(name, out value);
        }
        /// <summary>
        /// Gets the constraints in this collection.
        /// </summary>
        public ICollection<LinearProgramConstraint> Values
        {
            get
            {
                return this.list;
            }
        }

        /// <summary>
        /// Gets or sets the constraint with the specified name.
        /// </summary>
        public LinearProgramConstraint this[String key]
        {
            get
            {
                return this.nameTable[key];
            }
            set
            {
                LinearProgramConstraint existing;
                if (this.nameTable.TryGetValue(key, out existing))
                {
                    int position = existing.position;
                    // The new constraint takes the old one's row slot, its own coefficients, if any,
                    // are copied into that matrix row, and it is then bound to that row.
                    value.position = position;
                    list[position] = value;
                    this.nameTable[key] = value;
                    if (value.coefficients != null)
                    {
                        resizable.DeleteRow(position);
                        resizable.InsertRow(position, value.coefficients);
                    }
                    value.coefficients = (SparseVector)(object)coefficients.GetRow(position);
                }
                else
                {
                    this.Add(value, true);
                }
            }
        }

        bool IDictionary<string, LinearProgramConstraint>.Remove(string key)
        {
            return this.Remove(key);
        }

        bool IDictionary<string, LinearProgramConstraint>.TryGetValue(string key, out LinearProgramConstraint value)
        {
            return this.TryGetValue(key, out value);
        }

        bool IDictionary<string, LinearProgramConstraint>.ContainsKey(string name)
        {
            return this.ContainsName(name);
        }

        void ICollection<KeyValuePair<string, LinearProgramConstraint>>.Add(KeyValuePair<string, LinearProgramConstraint> item)
        {
            // Pair-based members throw, so this class can be used as a dictionary only through
            // name keys.
            throw new NotSupportedException();
        }

        bool ICollection<KeyValuePair<string, LinearProgramConstraint>>.Contains(KeyValuePair<string, LinearProgramConstraint> item)
        {
            throw new NotSupportedException();
        }

        void ICollection<KeyValuePair<string, LinearProgramConstraint>>.CopyTo(KeyValuePair<string, LinearProgramConstraint>[] array, int arrayIndex)
        {
            throw new NotSupportedException();
        }

        bool ICollection<KeyValuePair<string, LinearProgramConstraint>>.Remove(KeyValuePair<string, LinearProgramConstraint> item)
        {
            throw new NotSupportedException();
        }

        IEnumerator<KeyValuePair<string, LinearProgramConstraint>> IEnumerable<KeyValuePair<string, LinearProgramConstraint>>.GetEnumerator()
        {
            throw new NotSupportedException();
        }
    }
}

using System;
using System.ComponentModel;

namespace Extreme.Statistics {
    /// <summary>
    /// Represents an observation of multiple variables, allowing access similar to
    /// that of a relational table (case-wise).
    /// <para>This structure implements <a href="http://msdn.microsoft.com/en-us/library/system.componentmodel.icustomtypedescriptor">ICustomTypeDescriptor</a>
    /// for custom data binding.
    /// </para>
    /// </summary>
    /// <remarks>Since <c>Observation</c> is a structure, there will always exist a
    /// default instance with all values set to zero, <c>false</c>, or <c>null</c>.
    /// </remarks>
    public struct Observation : ICustomTypeDescriptor {
        /// <summary>
        /// Holds only the owning collection and an unfiltered row index, so values are read and
        /// written live in the variables and never copied. A default instance has no collection,
        /// and any access on it throws.
        /// </summary>
        VariableCollection variables;
        int unfilteredIndex;
        internal Observation(VariableCollection variables, int index) {
            this.variables = variables;
            this.unfilteredIndex = index;
        }
        internal Observation(VariableCollection variables, object key) {
            this.variables = variables;
            // The key is resolved to a row index once, here; later changes to keys do not move
            // this observation.
            this.unfilteredIndex = variables.GetIndex(key);
        }

        /// <summary>
        /// Provides access to the value of a variable in the current observation by
        /// its zero-based position in the collection.
        /// </summary>
        /// <remarks>Indexing is <em>always</em> unfiltered - the values of any
        /// excluded variables may be changed if desired.
        /// </remarks>
        public object this[int index] {
            get {
                // The position is checked against the variable count before indexing, so a bad
                // index gives the documented ArgumentOutOfRangeException.
                if (index < 0 || index >= variables.Count) throw new ArgumentOutOfRangeException("index");
                return variables[index].GetValueUnfiltered(unfilteredIndex);
            }
            set {
                if (index < 0 || index >= variables.Count) throw new ArgumentOutOfRangeException("index");
                variables[index].SetValueUnfiltered(value, unfilteredIndex);
            }
        }

        /// <summary>
        /// Provides access to the value of a variable in the current observation by
        /// the name of the variable.
        /// </summary>
        public object this[string name] {
            get {
                return variables[name].GetValueUnfiltered(unfilteredIndex);
            }
            set {
                variables[name].SetValueUnfiltered(value, unfilteredIndex);
            }
        }

        #region ICustomTypeDescriptor implementation
        AttributeCollection ICustomTypeDescriptor.GetAttributes() {
            return new AttributeCollection(null);
        }

        string ICustomTypeDescriptor.GetClassName() {
            return null;
        }

        string ICustomTypeDescriptor.GetComponentName() {
            return null;
        }

        TypeConverter ICustomTypeDescriptor.GetConverter() {
            return null;
        }

        EventDescriptor ICustomTypeDescriptor.GetDefaultEvent() {
            return null;
        }

        PropertyDescriptor ICustomTypeDescriptor.GetDefaultProperty() {
            return null;
        }

        object ICustomTypeDescriptor.GetEditor(Type editorBaseType) {
            return null;
        }

        EventDescriptorCollection ICustomTypeDescriptor.GetEvents(Attribute[] attributes) {
            return new EventDescriptorCollection(null);
        }

        EventDescriptorCollection ICustomTypeDescriptor.GetEvents() {
            return new EventDescriptorCollection(null);
        }

        PropertyDescriptorCollection ICustomTypeDescriptor.GetProperties(Attribute[] attributes) {
            // Data binding sees one property per variable, as supplied by the owning collection,
            // so bound columns follow the collection's variables.
            return variables.GetPropertyDescriptors(attributes);
        }

        PropertyDescriptorCollection ICustomTypeDescriptor.GetProperties() {
            return ((ICustomTypeDescriptor)this).GetProperties(null);
        }

        object ICustomTypeDescriptor.GetPropertyOwner(PropertyDescriptor pd) {
            // Returns a boxed copy of this struct; because the copy shares the collection and row
            // index, property reads and writes through it still reach the same row.
            return this;
        }
        #endregion
    }
}

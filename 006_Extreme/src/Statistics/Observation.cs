using System;
using System.ComponentModel;

namespace Extreme.Statistics
{
    /// <summary>
    /// Represents a cell containing an observation in a multi-dimensional data array.
    /// </summary>
    /// <seealso cref="CellArray"/>
    public struct Observation : System.ComponentModel.ICustomTypeDescriptor
    {
        /// <summary>
        /// Contains the number of the row of data in the data array that the cell represents.
        /// </summary>
        private int index;

        /// <summary>
        /// The variables that supply one value each for this row.
        /// </summary>
        private VariableCollection collection;

        /// <summary>
        /// Initializes a new instance of the <see cref="Observation"/> structure using the specified
        /// level indexes.
        /// </summary>
        /// <param name="collection">The collection.</param>
        /// <param name="index">The index.</param>
        internal Observation(VariableCollection collection, int index)
        {
            this.collection = collection;
            this.index = index;
        }

        internal Observation(VariableCollection collection, Object key)
        {
            this.collection = collection;
            // The row index comes from looking up the key in the collection.
            this.index = this.collection.GetKeyIndex(key);
        }

        /// <summary>
        /// Returns the value of the observation along the specified dimension.
        /// </summary>
        public Object this[int index]
        {
            get
            {
                if (index < 0 || index >= this.collection.Count)
                    ThrowException.ArgumentOutOfRange("index");
                // Values are read unfiltered, so the row index refers to the full data.
                return this.collection[index].GetValueUnfiltered(this.index);
            }
            set
            {
                if (index < 0 || index >= this.collection.Count)
                    ThrowException.ArgumentOutOfRange("index");
                // Writes go straight to the variable at this row, ignoring any filter.
                this.collection[index].SetValueUnfiltered(value, this.index);
            }
        }

        /// <summary>
        /// Returns the value of the observation for the named variable.
        /// </summary>
        public Object this[string name]
        {
            get
            {
                return this.collection[name].GetValueUnfiltered(index);
            }
            set
            {
                this.collection[name].SetValueUnfiltered(value, index);
            }
        }

        AttributeCollection ICustomTypeDescriptor.GetAttributes()
        {
            return new AttributeCollection();
        }

        string ICustomTypeDescriptor.GetClassName()
        {
            return null;
        }

        string ICustomTypeDescriptor.GetComponentName()
        {
            return null;
        }

        TypeConverter ICustomTypeDescriptor.GetConverter()
        {
            return null;
        }

        EventDescriptor ICustomTypeDescriptor.GetDefaultEvent()
        {
            return null;
        }

        PropertyDescriptor ICustomTypeDescriptor.GetDefaultProperty()
        {
            return null;
        }

        Object ICustomTypeDescriptor.GetEditor(Type editorBaseType)
        {
            return null;
        }

        EventDescriptorCollection ICustomTypeDescriptor.GetEvents(Attribute[] attributes)
        {
            return new EventDescriptorCollection(null);
        }

        EventDescriptorCollection ICustomTypeDescriptor.GetEvents()
        {
            return new EventDescriptorCollection(null);
        }

        PropertyDescriptorCollection ICustomTypeDescriptor.GetProperties(Attribute[] attributes)
        {
            // Properties are the collection's variables, so a grid can show the observation as one
            // row.
            return this.collection.GetProperties(attributes);
        }

        PropertyDescriptorCollection ICustomTypeDescriptor.GetProperties()
        {
            return ((ICustomTypeDescriptor)this).GetProperties(null);
        }

        object ICustomTypeDescriptor.GetPropertyOwner(PropertyDescriptor pd)
        {
            // As a struct, this boxes a copy that still points to the same collection and row.
            return this;
        }
    }
}

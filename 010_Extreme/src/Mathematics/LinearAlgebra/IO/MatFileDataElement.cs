using System;
using System.Collections.Generic;
using System.Linq;
using Extreme.Mathematics;
using Extreme.Mathematics.LinearAlgebra;

namespace Extreme.Mathematics.LinearAlgebra.IO
{
    /// <summary>
    /// Represents a data element as stored in a MAT-file.
    /// </summary>
    public abstract class MatFileDataElement
    {
        string name;

        /// <summary>
        /// Gets the <see cref="Type" /> of element in the MAT-file element.
        /// </summary>
        public abstract Type ElementType
        {
            get;
        }

        /// <summary>
        /// Creates an instance of <see cref="Matrix{T}" /> from this data
        /// element.
        /// </summary>
        /// <origm name="ToMatrix" />
        public abstract Matrix<double> ToMatrix();

        /// <summary>
        /// Creates an instance of <see cref="Matrix{T}" /> from this data
        /// element.
        /// </summary>
        /// <origm name="ToMatrix" />
        public abstract Matrix<Complex<double>> ToComplexMatrix();

        /// <summary>
        /// Converts this data element into an array of values.
        /// </summary>
        /// <origm name="ToArray" />
        public abstract Array ToArray();

        /// <summary>
        /// Initializes a new instance of <see cref="MatFileDataElement" />
        /// with the specified name.
        /// </summary>
        /// <param name="name">The name of the data element.</param>
        protected MatFileDataElement(string name)
        {
            this.name = name;
        }

        /// <summary>
        /// Gets or sets the name of this data element.
        /// </summary>
        /// <value>A <see cref="String" />.</value>
        public string Name
        {
            get { return name; }
            set { name = value; }
        }

        /// <summary>
        /// Gets the fields of this data element as a dictionary.
        /// </summary>
        /// <value>A dictionary containing this data element's fields.</value>
        public virtual Dictionary<string, MatFileDataElement> Fields
        {
            get { return null; }
        }
    }
}

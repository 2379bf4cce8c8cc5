namespace Extreme
{
    using System;
    using System.ComponentModel;
    using System.Runtime.CompilerServices;

    /// <summary>
    /// Provides a full, paid-for license for Extreme Optimization numerical libraries.
    /// </summary>
    /// <preliminary/>
    internal class FullLicense : System.ComponentModel.License
    {
        /// <summary>
        /// The license message.
        /// </summary>	
        string message;

        /// <summary>
        /// Set only by the three-argument constructor. The single-key constructor sets it to false.
        /// </summary>
        bool designLicense;

        /// <summary>
        /// The full message for a paid-for license.
        /// </summary>
        internal const string InternalMessage = 
            "Fully licensed component library.";

        internal FullLicense(string key)
        {
            message = key;
            designLicense = false; // default
        }

        /// <summary>
        /// The name and company are put into the message. When c is true, a design-time license is
        /// rejected unless License.AllowDesignTimeLicenseAtRuntime allows it.
        /// </summary>
        internal FullLicense(string a, string b, bool c)
        {
            message =
                String.Format(
                    "Fully licensed component library. Name: {0}. Company: {1}", a, b);
            // The field is assigned before the check, but the object is unusable if the
            // constructor throws.
            designLicense = c;
            if (c)
            {
                if (!License.AllowDesignTimeLicenseAtRuntime)
                {
                    throw new LicenseException(typeof(License),
                                                null,
                                                "A runtime license could not be found, " +
                                                "and Extreme.License.AllowDesignTimeLicenseAtRuntime " +
                                                " is set to false. Please see the readme file for " +
                                                "details on creating a licenses.licx file to create a " +
                                                "runtime license.");
                }
            }
        }

        /// <summary>
        /// Allows the license to perform tasks that should happen when the license is disposed of.
        /// </summary>
        public override void Dispose()
        {
            // Do nothing.
        }

        /// <summary>
        /// Gets the license key.
        /// </summary>
        /// <value>For this instance it will return the associated message set within the 
        /// constructor.</value>
        public override string LicenseKey
        {
            get
            {
                return message;
            }
        }

        /// <summary>
        /// Gets a value indicating whether this is a design-time license.
        /// </summary>
        /// <value><see langword="true"/> if this is a design-time license; otherwise, <see langword="false"/>.</value>
        public bool IsDesignLicense
        {
            get
            {
                return designLicense;
            }
        }
    }
}

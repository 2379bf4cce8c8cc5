using System;
using System.ComponentModel;

namespace Extreme
{
    /// <summary>
    /// Represents a license for the component library.
    /// </summary>
    internal class WAB : System.ComponentModel.License
    {
        internal const string FullLicenseText = "Fully licensed component library.";
        private string key;
        private bool runtime;

        /// <summary>
        /// Initializes a new instance with the specified license key.
        /// </summary>
        /// <param name="key">The license key.</param>
        internal WAB(string key)
        {
            this.key = key;

            // A license built from a key is never a runtime license.
            this.runtime = false;
        }

        internal WAB(string userName, string company, bool runtime)
        {
            // The key starts with the same phrase as FullLicenseText, followed by the name and
            // company.
            key = String.Format("Fully licensed component library. Name: {0}. Company: {1}",
                userName, company);

            this.runtime = runtime;
            if (runtime)
            {
                // A runtime license is accepted only when License.AllowDesignTimeLicenseAtRuntime
                // is set. Otherwise construction throws.
                if (!License.AllowDesignTimeLicenseAtRuntime)
                {
                    throw new LicenseException(typeof(License), null,
                        "A runtime license could not be found, and" +
                           " Extreme.License.AllowDesignTimeLicenseAtRuntime  is set to false. Please see the " +
                           "readme file for details on creating a licenses.licx file" +
                            " to create a runtime license.");
                }
            }
        }

        /// <summary>
        /// Holds no resources, so there is nothing to release.
        /// </summary>
        public override void Dispose()
        { }

        /// <summary>
        /// Gets a value indicating whether the instance is a runtime license instead
        /// of the normal license.
        /// </summary>
        public bool IsRuntime
        {
            get { return runtime; }
        }

        public override string LicenseKey
        {
            get { return key; }
        }
    }
}

namespace Extreme
{
    using System.ComponentModel;

    /// <summary>
    /// Provides a license for Extreme Optimization numerical libraries for evaluation
    /// purposes. The license is identical to the full, paid-for license,
    /// except that it displays periodic reports about Evaluation Mode.
    /// </summary>
    /// <remarks>
    /// <para>When you purchase the product for distribution in an isolated environment,
    /// you can deactivate the evaluation mode notifications or replace the message
    /// altogether. See the <see cref="License"/> class for for details
    /// on displaying your own messages.</para>
    /// <para>You will be informed about the customization options in the email message
    /// with product download instructions.
    /// </para>
    /// </remarks>
    internal class EvaluationLicense : System.ComponentModel.License
    {
        /// <summary>
        /// The message specific to this license.
        /// </summary>
        string message;

        /// <summary>
        /// Initializes a new instance of the <see cref="EvaluationLicense"/> class.
        /// </summary>
        /// <param name="key">
        /// The message associated with the runtime license.
        /// </param>
        public EvaluationLicense(string key)
        {
            // A null key leaves message null, so LicenseKey falls back to the default text.
            message = key;
        }

        public EvaluationLicense()
        {
        }

        /// <summary>
        /// Gets the current license key.
        /// </summary>
        public override string LicenseKey
        {
            get 
            {
                // Return the custom message or the default one.
                return message ?? "License for Evaluation only.";
            }
        }

        /// <summary>
        /// Allows the license to perform tasks that should happen when the license object 
        /// is disposed of, such as releasing resources.
        /// </summary>
        public override void Dispose()
        {
        }
    }
}

using System;

namespace Extreme.Providers
{
    /// <summary>
    /// Specifies an implementation provider for an assembly.
    /// </summary>
    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
    public class ImplementationProviderAttribute : Attribute
    {
        /// <summary>
        /// No check is made on the stored type; it is neither tested for null nor required to
        /// derive from ImplementationProvider, so any problem surfaces only when the type is
        /// instantiated.
        /// </summary>
        private Type providerType;

        /// <summary>
        /// Initializes the attribute with the type of provider.
        /// </summary>
        /// <param name="providerType">
        /// The type of the implementation provider.
        /// </param>
        public ImplementationProviderAttribute(Type providerType)
        {
            this.providerType = providerType;
        }

        /// <summary>
        /// Gets the type to create when instantiating the provider.
        /// </summary>
        /// <value>
        /// The type of the implementation provider.
        /// </value>
        public Type ProviderType
        {
            get
            {
                return providerType;
            }
        }
    }
}

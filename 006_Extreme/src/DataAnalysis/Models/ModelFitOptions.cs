using System;
using Extreme.Mathematics;

namespace Extreme.DataAnalysis.Models
{
    /// <summary>
    /// Provides means of modifiying model fitting behavior.
    /// </summary>
    /// 
    /// <remarks>
    /// Model fit options are used to tweak some aspects of the model fit procedure,
    /// including the choice of optimization algorithms.
    /// </remarks>
    /// 
    public abstract class ModelFitOptions
    {
        /// <summary>
        /// Gets the option value for the specified option name.
        /// </summary>
        /// 
        /// <typeparam name="T">The type of the option.</typeparam>
        /// <param name="name">The option name.</param>
        /// 
        /// <returns>The value of the specified option.</returns>
        /// 
        public abstract T GetOption<T>(string name);

        /// <summary>
        /// Sets the value of a specified option.
        /// </summary>
        /// 
        /// <typeparam name="T">The type of the option.</typeparam>
        /// <param name="name">The option name.</param>
        /// <param name="value">The option value.</param>
        /// 
        /// <exception cref="System.NotSupportedException">The specified option name is not found,
        /// or the option is of the wrong type.</exception>
        /// 
        public abstract void SetOption<T>(string name, T value);

        /// <summary>
        /// Returns a vector of option names.
        /// </summary>
        /// 
        /// <returns>The option names.</returns>
        /// 
        public abstract Vector<String> GetOptionNames();

    }
}

using System;
using System.Reflection;

namespace BelnoVia.Services
{
    /// <summary>
    /// Reads version and metadata attributes from an assembly.
    /// </summary>
    public interface IAssemblyInfoManager
    {
        /// <summary>
        /// Retrieves assembly version defined in project.
        /// Please note that this method only retrieves version of the assembly, without regards to mode (debug / release)
        /// </summary>
        /// <returns>Assembly version</returns>
        Version GetProjectsAssemblyVersion();

        /// <summary>
        /// Retrieves assembly version and formats it as Major.Minor.Patch
        /// </summary>
        string GetFormatedVersion();

        /// <summary>
        /// Retrieves date of assembly release
        /// </summary>
        /// <param name="assembly">Assembly, for which to load the version</param>
        /// <param name="target">Desired target return time zone</param>
        /// <returns>Linker time of the assembly</returns>
        DateTime GetLinkerTime(Assembly assembly, TimeZoneInfo target = null);

        /// <summary>
        /// Retrieves date of assembly release
        /// </summary>
        /// <param name="assembly">Assembly, for which to load the version</param>
        /// <returns>Release date</returns>
        string GetAssemblyDate(Assembly assembly = null);

        /// <summary>
        /// Retrieves assembly trademark
        /// </summary>
        /// <param name="assembly">Assembly, for which to load the version</param>
        /// <returns>Assembly trademark</returns>
        string GetTrademark(Assembly assembly = null);

        /// <summary>
        /// Retrieves assembly company name
        /// </summary>
        /// <param name="assembly">Assembly, for which to load the version</param>
        /// <returns>Assembly company name</returns>
        string GetCompanyName(Assembly assembly = null);

        /// <summary>
        /// Retrieves assembly copyright
        /// </summary>
        /// <param name="assembly">Assembly, for which to load the version</param>
        /// <returns>Assembly copyright</returns>
        string GetCopyright(Assembly assembly = null);

        /// <summary>
        /// Retrieves assembly product name
        /// </summary>
        /// <param name="assembly">Assembly, for which to load the version</param>
        /// <returns>Assembly product name</returns>
        string GetProductName(Assembly assembly = null);

        /// <summary>
        /// Retrieves assembly description
        /// </summary>
        /// <param name="assembly">Assembly, for which to load the version</param>
        /// <returns>Assembly description</returns>
        string GetDescription(Assembly assembly = null);
    }
}

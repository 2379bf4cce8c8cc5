using System.Collections.Generic;
using Argon.BatchProcessing;

namespace Argon.Reports.BatchProcessing
{
    /// <summary>
    /// Simple data structure to hold a list of AssetFaultData by voltage system.
    /// </summary>
    public class VoltageSystemAssetFaultData
    {
        #region PUBLIC PROPERTIES
        /// <summary>
        /// Gets or sets the voltage system.
        /// </summary>
        /// <value>The fault CDS voltage system.</value>
        public BatchInputVoltageSystem VoltageSystem { get; private set; }

        /// <summary>
        /// Gets or sets the asset fault data list.
        /// </summary>
        /// <value>The asset fault data list.</value>
        public List<AssetFaultData> AssetFaultDataList { get; private set; }

        #endregion

        #region PUBLIC METHODS

        /// <summary>
        /// Initializes a new instance of the <see cref="VoltageSystemAssetFaultData"/> class.
        /// </summary>
        /// <param name="voltageSystem">The voltage system.</param>
        public VoltageSystemAssetFaultData(BatchInputVoltageSystem voltageSystem)
        {
            // The voltage system is fixed at construction because the setter is private; each
            // instance groups fault data for that single system.
            VoltageSystem = voltageSystem;
            // The list is created here and its setter is private, so callers always get a non-null
            // list and add entries to it rather than replacing it.
            AssetFaultDataList = new List<AssetFaultData>();
        }

        #endregion
    }
}

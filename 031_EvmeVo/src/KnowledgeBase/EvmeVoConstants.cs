/*
 * Holds the USB vendor and product id strings the program recognises, grouped into fixed lists,
 * plus a mutable list of loaded module type names that ElectronicsManager reads to decide which
 * found devices and setups it returns.
 */
using System.Collections.Immutable;
using System.Collections.Generic;

namespace EvmeVo.KnowledgeBase
{
    public static class EvmeVoConstants
    {
        public const string KummenbergPid ="A31E";
        public const string LensDriverPid ="2018";
        public const string FtdiPid ="6001";
        public const string CP2102Pid ="EA60";
        
        public const string FoVSetupName = "FoVSetup";
        
        /// <summary>
        /// ElectronicsManager keeps only devices and setups whose type string is in this list, so
        /// while it is empty every discovery result is filtered out.
        /// </summary>
        public static List<string> LoadedModules = new List<string>();
        
        /// <summary>
        /// The tuple element names are not part of the declared element type, so readers of this
        /// list see Item1 and Item2.
        /// </summary>
        public static readonly ImmutableList<(string, string)> JalvinixVidPidList = ImmutableList.Create(
            (JalvinixVendorId:"0483",BelnoViaId:KummenbergPid),
            (JalvinixVendorId:"03EB",BelnoViaId:LensDriverPid),
            (JalvinixVendorId:"0403",BelnoViaId:FtdiPid),
            (JalvinixVendorId:"10C4",BelnoViaId:CP2102Pid)
        );
        
        /// <summary>
        /// LensDriverPid is left out here, although its pair is in the list above.
        /// </summary>
        public static readonly ImmutableList<string> JalvinixPidList = ImmutableList.Create(KummenbergPid, FtdiPid, CP2102Pid);

        public static readonly ImmutableList<string> JalvinixPidListWithNoPortName = ImmutableList.Create(FtdiPid);
    }
}

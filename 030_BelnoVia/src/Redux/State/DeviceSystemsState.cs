using System.Collections.Immutable;
using BelnoVia.Dto;
using LorsaLix.Dtos;

namespace BelnoVia.Redux.State
{
    /// <summary>
    /// State class that holds the state of the device systems.
    /// </summary>
    public class DeviceSystemsState : AbstractCopy<DeviceSystemsState>
    {
        public ImmutableList<SystemState> List { get; set; }
        public bool Expanded { get; set; }

        /// <summary>
        /// The immutable list means changes need a new list assigned, not in-place edits.
        /// </summary>
        public DeviceSystemsState(ImmutableList<SystemState> list, bool expanded)
        {
            List = list;
            Expanded = expanded;
        }
    }
}

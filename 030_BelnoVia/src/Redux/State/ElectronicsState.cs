/*
 * Holds the electronics list state: an immutable list of items, an expanded flag and the selected
 * item, all set by the constructor and replaceable through setters.
 */
using System.Collections.Immutable;
using EvmeVo.Dtos;
using LorsaLix.Dtos;

namespace BelnoVia.Redux.State
{
    /// <summary>
    /// State class that holds the state of the electronics
    /// </summary>
    public class ElectronicsState : AbstractCopy<ElectronicsState>
    {
        public ElectronicsState(ImmutableList<ElectronicItemState> list, bool expanded, ElectronicItemState selected)
        {
            List = list;
            Expanded = expanded;
            Selected = selected;
        }

        public ImmutableList<ElectronicItemState> List { get; set; }
        public bool Expanded { get; set; }
        /// <summary>
        /// Stored as given; nothing here checks that the selection is in List.
        /// </summary>
        public ElectronicItemState Selected { get; set; }
    }
}

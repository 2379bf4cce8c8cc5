/*
 * Pairs a system's entity id with a flag and orders states by comparing their id names ordinally.
 */
using System;
using LorsaLix.Dtos;

namespace BelnoVia.Dto
{
    public class SystemState : IComparable
    {
        public EntityId Id { get; set; }
        public bool IsResolvedByElectronic { get; set; }

        public SystemState(EntityId id, bool isResolvedByElectronic = false)
        {
            Id = id;
            IsResolvedByElectronic = isResolvedByElectronic;
        }

        public int CompareTo(object obj)
        {
            // Ordinal comparison puts "B" before "a". obj must be a SystemState, or the cast
            // throws.
            return String.CompareOrdinal(Id.Name, ((SystemState)obj).Id.Name);
        }
    }
}

using System.Collections.Generic;
using System.Threading;
using LorsaLix.Dtos;

namespace EvmeVo.Dtos
{
    /// <summary>
    /// One found or connected electronic (or setup of electronics). Made from a name, it gets a new
    /// unique id; two states are equal when id, properties, connection type and required devices are,
    /// whatever their error type.
    /// </summary>
    public class ElectronicItemState : AbstractCopy<ElectronicItemState>
    {
        private static long _lastId;

        public ElectronicItemState(string name, ElectronicProperties properties, IList<EntityId> requiredDevices = null, bool isSetup = false)
            : this(NewId(name), properties, requiredDevices, isSetup)
        {
        }

        public ElectronicItemState(string name, ElectronicProperties properties, EConnectionType connectionType)
            : this(NewId(name), properties, connectionType, null)
        {
        }

        public ElectronicItemState(EntityId id, ElectronicProperties properties, IList<EntityId> requiredDevices = null, bool isSetup = false)
            : this(id, properties, isSetup ? EConnectionType.Setup : EConnectionType.ComPort, requiredDevices)
        {
        }

        public ElectronicItemState(EntityId id, ElectronicProperties properties, EConnectionType connectionType, IList<EntityId> requiredDevices)
        {
            Id = id;
            Properties = properties;
            ConnectionType = connectionType;
            RequiredDevices = requiredDevices;
        }

        public EntityId Id { get; }

        public ElectronicProperties Properties { get; }

        public EConnectionType ConnectionType { get; }

        /// <summary>
        /// Ids of the electronics a setup is built on; null for a single electronic.
        /// </summary>
        public IList<EntityId> RequiredDevices { get; }

        public bool IsSetup => ConnectionType == EConnectionType.Setup;

        public EDeviceErrorType ErrorType { get; set; }

        internal static EntityId NewId(string name)
        {
            return new EntityId(Interlocked.Increment(ref _lastId), name);
        }

        public override bool Equals(object obj)
        {
            return obj is ElectronicItemState other && other.GetType() == GetType() && Equals(Id, other.Id) &&
                   Equals(Properties, other.Properties) && ConnectionType == other.ConnectionType &&
                   Equals(RequiredDevices, other.RequiredDevices);
        }

        public override int GetHashCode()
        {
            return System.HashCode.Combine(Id, Properties, ConnectionType);
        }
    }
}

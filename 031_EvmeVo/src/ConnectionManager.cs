/*
 * Turns polling requests into PortAdded and PortRemoved events, which listeners use to start or
 * stop polling an electronic item. Requests that pass an item go straight to the events. Requests
 * that pass an id, including those PollingPauseManager raises once Initialize has subscribed to
 * it, are first resolved through the product manager's list of electronics.
 */
using LorsaLix.Dtos;
using GeneralModuleCore.Services;
using EvmeVo.Dtos;
using EvmeVo.Services;
using System;
using System.Collections.Concurrent;
using System.Linq;
using Unity;

namespace EvmeVo
{
    public class ConnectionManager : IConnectionManager
    {
        private IProductManager _productManager;

        [Dependency]
        public IProductManager ProductManager { set => _productManager = value; }

        [Dependency]
        public IPollingPauseManager PollingPauseManager { private get; set; }

        public void StartPollingPort(ElectronicItemState electronic)
        {
            PortAdded?.Invoke(electronic);
        }

        public void RestartPollingPort(EntityId electronicId)
        {
            // An id with no matching electronic raises no event.
            var electronic = GetDevicePortFromId(electronicId);
            if (electronic != null)
                PortAdded?.Invoke(electronic);
        }

        private ElectronicItemState GetDevicePortFromId(EntityId electronicId)
        {
            // SingleOrDefault returns null when no item matches and throws if two or more share
            // the id; object.Equals also treats two null ids as equal.
            return _productManager.GetAllElectronics().SingleOrDefault(electronic => object.Equals(electronic.Id, electronicId));
        }

        public void StopPollingPort(ElectronicItemState devicePort)
        {
            PortRemoved?.Invoke(devicePort);
        }

        public void PausePollingPort(EntityId electronicId)
        {
            var electronic = GetDevicePortFromId(electronicId);
            if (electronic != null)
                PortRemoved?.Invoke(electronic);
        }

        public event Action<ElectronicItemState> PortAdded;

        public event Action<ElectronicItemState> PortRemoved;

        /// <summary>
        /// we suggest not to call this method from costructor, but only after the class instanziation
        /// </summary>
        public void Initialize()
        {
            // Calling Initialize twice subscribes twice, so each pause or restart then raises its
            // event twice.
            PollingPauseManager.PausePollingEvent += PausePollingPort;
            PollingPauseManager.RestartPollingEvent += RestartPollingPort;
        }
    }
}

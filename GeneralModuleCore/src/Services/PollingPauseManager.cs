using System;
using LorsaLix.Dtos;

namespace GeneralModuleCore.Services
{
    /// <summary>
    /// Lets a widget hold back the periodic polling of an electronic while it talks to it at length.
    /// </summary>
    public interface IPollingPauseManager
    {
        event Action<EntityId> PausePollingEvent;

        event Action<EntityId> RestartPollingEvent;

        void PausePolling(EntityId electronicId);

        void RestartPolling(EntityId electronicId);
    }

    /// <summary>
    /// Only relays the requests to whoever polls (the connection manager listens to both events).
    /// </summary>
    public class PollingPauseManager : IPollingPauseManager
    {
        public event Action<EntityId> PausePollingEvent;

        public event Action<EntityId> RestartPollingEvent;

        public void PausePolling(EntityId electronicId)
        {
            PausePollingEvent?.Invoke(electronicId);
        }

        public void RestartPolling(EntityId electronicId)
        {
            RestartPollingEvent?.Invoke(electronicId);
        }
    }
}

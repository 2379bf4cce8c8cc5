/*
 * Contract for controlling the polling of electronic item ports. Start and stop take the item
 * state, while restart and pause take only its id. The PortAdded and PortRemoved events carry the
 * item state, and Initialize sits beside these calls.
 */
using System;
using EvmeVo.Dtos;
using LorsaLix.Dtos;

namespace EvmeVo
{
    
    public interface IConnectionManager
    {
        void StartPollingPort(ElectronicItemState electronic);

        void RestartPollingPort(EntityId electronicId);
        void StopPollingPort(ElectronicItemState devicePort);
        
        
        void PausePollingPort(EntityId electronicId);
        
        event Action<ElectronicItemState> PortAdded; 
        event Action<ElectronicItemState> PortRemoved; 

        void Initialize();
    }
}

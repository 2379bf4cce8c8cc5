/*
 * Associates a Unity container with the electronic type it serves; both are fixed at construction.
 */
using LorsaLix.Dtos;
using Unity;

namespace EvmeVo.Dtos
{
    public class ModuleContextDto
    {
        public UnityContainer Context { get; }
        public ElectronicType Id { get; }

        public ModuleContextDto(UnityContainer context, ElectronicType id)
        {
            Context = context;
            Id = id;
        }
    }
}

/*
 * Resolves services from a Unity container, either directly or from a per-electronic-type context
 * chosen among all registered ModuleContextDto instances. The container must be supplied through
 * PostConstructor before any Resolve call, because until then Container is null and every call
 * fails with a NullReferenceException. The overloads taking an ElectronicType first find the
 * context whose Id.Type equals the requested type, then resolve from that context's Context.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using EvmeVo.Dtos;
using LorsaLix;
using LorsaLix.Dtos;
using CylaTo.Module;
using Unity;
using Unity.Resolution;

namespace EvmeVo.Services
{
    public class ContextResolver : IPlatformContextResolver, IContextResolver
    {
        private UnityContainer Container { get; set; }

        public void PostConstructor(UnityContainer container)
        {
            Container = container;
        }

        public T Resolve<T>()
        {
            return Container.Resolve<T>();
        }

        public IList<T> ResolveAll<T>()
        {
            return Container.ResolveAll<T>().ToList();
        }

        public T Resolve<T>(string id)
        {
            return Container.Resolve<T>(id);
        }

        public T Resolve<T>(ElectronicType electronicType, string id)
        {
            return GetContext(electronicType).Context.Resolve<T>(id);
        }

        public T Resolve<T>(ElectronicType electronicType)
        {
            return GetContext(electronicType).Context.Resolve<T>();
        }

        public IList<T> ResolveAll<T>(ElectronicType deviceId)
        {
            return GetContext(deviceId).Context.ResolveAll<T>().ToList();
        }

        public T Resolve<T>(params ResolverOverride[] parameters)
        {
            return Container.Resolve<T>(parameters);
        }
        
        /// <summary>
        /// A zero match becomes the ArgumentException below. If two registered contexts share a
        /// type, SingleOrDefault throws InvalidOperationException instead.
        /// </summary>
        private ModuleContextDto GetContext(ElectronicType deviceId)
        {
            var context = ResolveAll<ModuleContextDto>()
                .SingleOrDefault(contextL => object.Equals(contextL.Id.Type, deviceId.Type));

            if (context == null)
            {
                throw new ArgumentException($"Context not found for {deviceId}");
            }

            return context;
        }
    }
}

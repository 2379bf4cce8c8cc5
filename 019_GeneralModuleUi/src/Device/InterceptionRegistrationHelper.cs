/*
 * Helpers for Unity interception setup. Enable leaves the container untouched, and CreateMembers
 * returns an empty array, so registrations that use it get no extra injection members.
 */
using Unity;
using Unity.Injection;
using Unity.Interception.InterceptionBehaviors;

namespace GeneralModuleUi.Device
{
    public static class InterceptionRegistrationHelper
    {
        public static void Enable(UnityContainer container)
        {
        }

        public static InjectionMember[] CreateMembers<TBehavior>() where TBehavior : IInterceptionBehavior
        {
            return new InjectionMember[0];
        }
    }
}

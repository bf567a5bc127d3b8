/*
 * Lets callers use UnityContainerTypeNames values as Unity registration names. Each value is
 * turned into a string with GetDescription before registering or resolving, so a registration and
 * a resolve match only when both use values with the same description.
 */
using System;
using Common.Infrastructure.ApplicationEnvironment;
using Common.Infrastructure.Common.Extensions;
using Unity;
using Unity.Resolution;
using Unity.Injection;
using Unity.Lifetime;

namespace Common.Infrastructure.Extensions
{
    public static class ContainerExtensions
    {
        public static T Resolve<T>(this IUnityContainer container, UnityContainerTypeNames containerTypeName,
            params ResolverOverride[] overrides)
        {
            var name = (container ?? throw new ArgumentNullException(nameof(container)))
                .Resolve(typeof(T), containerTypeName.GetDescription(), overrides);
            return (T)name;
        }

        public static IUnityContainer RegisterSingleton<TFrom, TTo>(this IUnityContainer container, UnityContainerTypeNames containerTypeName,
            params InjectionMember[] injectionMembers)
            where TTo : TFrom
        {
            // ContainerControlledLifetimeManager makes the container keep one instance per
            // registration and return it on every resolve; a null container throws
            // ArgumentNullException before anything is registered.
            return (container ?? throw new ArgumentNullException(nameof(container)))
                .RegisterType(typeof(TFrom), typeof(TTo), containerTypeName.GetDescription(),
                    new ContainerControlledLifetimeManager(), injectionMembers);
        }
    }
}

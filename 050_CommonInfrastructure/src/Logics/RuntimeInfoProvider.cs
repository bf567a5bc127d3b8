/*
 * Reads the version of the entry assembly and the name of the WPF resource assembly, returning
 * null for either when that assembly is null.
 */
using System;
using System.Reflection;
using System.Windows;

using Common.Infrastructure.Interfaces;

namespace Common.Infrastructure.Logics
{
    public class RuntimeInfoProvider : IRuntimeInfoProvider
    {
        public Version GetCurrentVersion()
        {
            return Assembly.GetEntryAssembly()?.GetName().Version;
        }

        public string GetAssemblyName()
        {
            return Application.ResourceAssembly?.GetName().Name;
        }
    }
}

/*
 * Supplies a System.Version and an assembly name string, each through its own method.
 */
using System;

namespace Common.Infrastructure.Interfaces
{
    public interface IRuntimeInfoProvider
    {
        Version GetCurrentVersion();
        string GetAssemblyName();
    }
}

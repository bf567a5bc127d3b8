/*
 * Static facade over a single MiplCameraProfiles object, which the static constructor creates once
 * and every call shares. Each method passes its arguments through unchanged and returns the
 * wrapper's result. If that constructor throws, the type stays unusable for the rest of the
 * process.
 */
using System.Collections.Generic;
using MiplWrapper;

namespace Common.Infrastructure.Common
{
    public static class DCPHelper
    {
        static readonly MiplCameraProfiles _miplCameraProfiles;

        static DCPHelper()
        {
            _miplCameraProfiles = new MiplCameraProfiles();
        }

        public static string GetCanonizedDcpName(string name)
        {
            return _miplCameraProfiles.GetCanonizedDcpName(name);
        }

        public static IList<string> GetDcpSynonymsForName(string name)
        {
            return _miplCameraProfiles.GetDcpSynonymsForName(name);
        }

        public static bool GetExtractedDcpProfileFromDng(string dngPath, string dcpPath)
        {
            return _miplCameraProfiles.GetExtractedDcpProfileFromDng(dngPath, dcpPath);
        }
    }
}

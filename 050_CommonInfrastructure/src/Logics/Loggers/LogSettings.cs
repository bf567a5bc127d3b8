/*
 * Reads two switches from NLog configuration variables and, when logging is enabled, makes FileLog
 * the backend for Log. Initialize needs NLog's configuration to be loaded already. A missing or
 * unparsable variable leaves its property at the default, false or 0.
 */
using NLog;
using NLog.Layouts;
using System.Collections.Generic;

namespace Common.Infrastructure.Logics.Loggers
{
    public static class LogSettings
    {
        public static bool IsSetCountDocumentCopiesForPresets { get; private set; }

        public static int CountDocumentCopiesForPresets { get; private set; }

        public static bool IsProfilePerformance { get; private set; }

        public static void Initialize()
        {
            if (LogManager.IsLoggingEnabled())
            {
                ReadConfigFile();

                // If logging is disabled, Log keeps its TraceLog.
                Log.Initialize(new FileLog());
            }
        }

        private static void ReadConfigFile()
        {
            IDictionary<string, SimpleLayout> configVariables = LogManager.Configuration.Variables;

            if (configVariables.TryGetValue("LogPerformance", out SimpleLayout isProfileResultsWrittenAsText))
            {
                // The raw layout text is parsed, not a rendered value; "True" or " false " parse,
                // and anything else leaves IsProfilePerformance unchanged.
                if (bool.TryParse(isProfileResultsWrittenAsText?.Text, out bool isProfilePerformance))
                {
                    IsProfilePerformance = isProfilePerformance;
                }
            }

            if (configVariables.TryGetValue("DocumentCopiesForPresets", out SimpleLayout countDocumentCopiesForPresetsLayout))
            {
                // For example, "3" sets 3, while "three" or a missing variable leaves the value at
                // 0.
                if (int.TryParse(countDocumentCopiesForPresetsLayout?.Text, out int countDocumentCopiesForPresets))
                {
                    CountDocumentCopiesForPresets = countDocumentCopiesForPresets;
                }
            }
        }
    }
}

/*
 * Internal logging contract with one string method for each severity, plus two for performance
 * messages, one of them for preset previews.
 */
using Common.Infrastructure.Logics.Special;

namespace Common.Infrastructure.Interfaces
{
    internal interface ILog
    {
        void Error(string message);
        void Fatal(string message);
        void Info(string message);
        void Performance(string message);
        void PreviewPresetPerformance(string message);
        void Warning(string message);
    }
}

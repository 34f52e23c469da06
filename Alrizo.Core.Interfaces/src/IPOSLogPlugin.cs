/*
 * Logging plugin contract: each debug, info, error or exception entry names the reporting plugin,
 * and messages take a format string with arguments.
 */
using System;

namespace Alrizo.Core.Interfaces
{
    public interface IPOSLogPlugin : IPOSPlugin
    {
        void LogDebug(IPOSPlugin plugin, string format, params object[] args);
        void LogError(IPOSPlugin plugin, string format, params object[] args);
        void LogException(IPOSPlugin plugin, Exception e);
        void LogInfo(IPOSPlugin plugin, string format, params object[] args);
    }
}

/*
 * Declares the central manager's contract: read-only settings such as directories, wait times,
 * retention, test and staging flags and a cancellation token, plus methods to initialize and clean
 * up, add plugins, register plugins for event types and send events to them.
 */
using System.Threading;

namespace Alrizo.Core.Interfaces
{
    public interface IEventManager
    {
        int BulkSendCount { get; }
        CancellationToken Cancel { get; }
        string CSSDirectory { get; }
        string DataSource { get; }
        string DataTransferPluginDirectory { get; }
        int FulfillmentCheckWaitSeconds { get; }
        string PluginDirectory { get; }
        int OrderCheckWaitSeconds { get; }
        int OrderRetentionDays { get; }
        bool TestMode { get; }
        int UpstreamReplyToWaitSeconds { get; }
        bool UseStaging { get; }
        string Version { get; }

        bool AddPlugin(IPOSPlugin plugin);
        bool Cleanup();
        /// <summary>
        /// Looks a plugin up by an int plugin type, like the POSPluginType codes, and returns it
        /// only as a class that implements IPOSPlugin.
        /// </summary>
        T GetPlugin<T>(int type) where T : class, IPOSPlugin;
        bool Initialize();
        bool RegisterEvent(int eventType, IPOSPlugin plugin);
        bool SendEvent(IPOSEvent posEvent);
    }
}

/*
 * Runs the agent's lifecycle. Start builds an EventManager from the application settings, loads
 * plug-in assemblies matching PluginPattern from the executable's folder, registers them,
 * initializes the manager and sends the brand-load and start events. Stop sends the stop event and
 * cleans the manager up. The cancellation source, event manager and controller are fields created
 * by Start and dropped by Release. IsStarted turns a repeated Start or Stop into a no-op, and both
 * methods report the outcome as a bool and log failures instead of throwing.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using Alrizo.Biz;
using Alrizo.Biz.Events;
using Alrizo.Core;
using Alrizo.Core.Interfaces;
using AlrizoAgent.Properties;
using log4net;

namespace Alrizo.Agent {
    /// <summary>
    /// Builds the EventManager from the settings, adds and initializes the plug-ins found next to
    /// this assembly, and sends the start and stop events. Used by both the window and the service.
    /// </summary>
    public class AgentService {
        #region Fields

        /// <summary>
        /// This is a file-name wildcard: any DLL named Alrizo.Plugin.&lt;something&gt;.dll in the
        /// folder is picked up.
        /// </summary>
        public const string PluginPattern = "Alrizo.Plugin.*.dll";

        private ILog _log;
        private CancellationTokenSource _cancel;
        private EventManager _eventManager;
        private PluginController _controller;

        #endregion

        #region Properties

        public bool IsStarted { get; private set; }

        public string Version => Assembly.GetExecutingAssembly().GetName().Version.ToString();

        #endregion

        #region Constructors

        public AgentService() {
            _log = LogManager.GetLogger("AgentService");
        }

        #endregion

        #region Methods

        /// <summary>
        /// This returns true at once when already started, so calling it twice never builds a
        /// second manager.
        /// </summary>
        public bool Start() {
            if (IsStarted) {
                return true;
            }

            try {
                var settings = Settings.Default;
                var directory = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);

                // The token is handed to the EventManager, so cancelling this source later is how
                // Stop and failed starts signal the manager's work to end.
                _cancel = new CancellationTokenSource();
                _eventManager = new EventManager(
                    settings.BulkSendCount,
                    _cancel.Token,
                    FullPath(directory, settings.CSSDirectory),
                    FullPath(directory, settings.DataSource),
                    settings.FulfillmentCheckWaitSeconds,
                    settings.OrderCheckWaitSeconds,
                    settings.OrderRetentionDays,
                    FullPath(directory, settings.PluginDirectory),
                    FullPath(directory, settings.DataTransferPluginDirectory),
                    settings.TestMode,
                    settings.UpstreamReplyToWaitSeconds,
                    settings.UseStaging,
                    Version);

                _controller = new PluginController(directory, PluginPattern);

                // A controller that loaded but found no matching DLL is treated the same as a load
                // failure.
                if (!_controller.Loaded || _controller.Plugins == null || _controller.Plugins.Count == 0) {
                    _log.ErrorFormat("No plugins loaded from [{0}] pattern [{1}]. {2}", directory, PluginPattern, _controller.ErrorMessage);
                    Release();
                    return false;
                }

                // Added in plug-in type order, so the log plug-in comes first and the events reach
                // the plug-ins in the same order on every start.
                foreach (var plugin in _controller.Plugins.OrderBy(p => p.Type)) {
                    if (!_eventManager.AddPlugin(plugin)) {
                        Release();
                        return false;
                    }
                }

                // The && chain stops at the first step that fails, so no start event is sent
                // unless initialization succeeded, and StartAppFinishedEvent follows only a
                // successful StartAppEvent.
                IsStarted = _eventManager.Initialize()
                    && Send(new LoadBrandEvent())
                    && Send(new StartAppEvent())
                    && Send(new StartAppFinishedEvent());

                if (!IsStarted) {
                    // The token is cancelled before Cleanup, so the manager's work is told to end
                    // before its resources are cleaned up.
                    _cancel.Cancel();
                    _eventManager.Cleanup();
                    Release();
                }
            }
            catch (Exception e) {
                _log.Fatal("Exception", e);
                Release();
                IsStarted = false;
            }

            return IsStarted;
        }

        public bool Stop() {
            if (!IsStarted) {
                return true;
            }

            // This stays false if sending the stop event throws.
            var result = false;

            try {
                result = Send(new StopAppEvent());
                _cancel.Cancel();
                // Cleanup runs even when the stop event failed, because it is evaluated before &&
                // result; either failure makes Stop return false.
                result = _eventManager.Cleanup() && result;
            }
            catch (Exception e) {
                _log.Fatal("Exception", e);
            }
            finally {
                // Fields are released and IsStarted is cleared even after an exception, so a later
                // Start builds everything afresh.
                Release();
                IsStarted = false;
            }

            return result;
        }

        /// <summary>
        /// A blank setting passes through unchanged, and a relative one is joined to the folder:
        /// "Data" under C:\Agent becomes C:\Agent\Data. A rooted setting comes back as given,
        /// because Path.Combine drops the folder in that case.
        /// </summary>
        private static string FullPath(string directory, string path) {
            return string.IsNullOrWhiteSpace(path) ? path : Path.Combine(directory, path);
        }

        /// <summary>
        /// On failure the event's own Name and ErrorMessage are logged, and the caller only sees
        /// false.
        /// </summary>
        private bool Send(IPOSEvent posEvent) {
            if (_eventManager.SendEvent(posEvent)) {
                return true;
            }

            _log.ErrorFormat("Event [{0}] failed. {1}", posEvent.Name, posEvent.ErrorMessage);
            return false;
        }

        /// <summary>
        /// Only the controller and the cancellation source are disposed here; the event manager
        /// reference is just dropped, so callers run Cleanup first when it is needed.
        /// </summary>
        private void Release() {
            _controller?.Dispose();
            _controller = null;
            _cancel?.Dispose();
            _cancel = null;
            _eventManager = null;
        }

        #endregion
    }
}

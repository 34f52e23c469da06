/*
 * Keeps a registry of POS plugins keyed by their Type and passes events to the plugins subscribed
 * to each event type. The expected call order is AddPlugin for each plugin, then Initialize so
 * each plugin receives this manager, then RegisterEvent to map event types to added plugins, then
 * SendEvent for each event, and Cleanup at the end. The _plugins and _events dictionaries are the
 * shared state behind all of these calls. Every public operation catches exceptions, logs them and
 * reports failure through a false or null return instead of throwing.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using log4net;
using Alrizo.Core.Interfaces;

namespace Alrizo.Biz
{
    public class EventManager : IEventManager
    {
        #region Private Members

        private ILog _log;
        /// <summary>
        /// Maps an event type to its EventEntry. RegisterEvent creates an entry on the first
        /// registration for a type, and nothing in this class removes one.
        /// </summary>
        private Dictionary<int, EventEntry> _events;
        /// <summary>
        /// Holds every added plugin keyed by its Type, so two plugins sharing a Type cannot both be
        /// added. RegisterEvent only accepts plugins whose Type is present here.
        /// </summary>
        private Dictionary<int, IPOSPlugin> _plugins;

        #endregion

        #region Public Properties

        /// <summary>
        /// These settings are stored from the constructor arguments and are not read anywhere else
        /// in this class.
        /// </summary>
        public int BulkSendCount { get; private set; }
        public CancellationToken Cancel { get; private set; }
        public string CSSDirectory { get; private set; }
        public string DataSource { get; private set; }
        public int FulfillmentCheckWaitSeconds { get; private set; }
        public int OrderCheckWaitSeconds { get; private set; }
        public int OrderRetentionDays { get; private set; }
        public string PluginDirectory { get; private set; }
        /// <summary>
        /// Has no setter at all, so it is fixed once the constructor assigns it.
        /// </summary>
        public string DataTransferPluginDirectory { get; }
        public bool TestMode { get; private set; }
        public int UpstreamReplyToWaitSeconds { get; private set; }
        public bool UseStaging { get; private set; }
        public string Version { get; private set; }

        #endregion

        #region Constructors

        public EventManager(
            int bulkSendCount,
            CancellationToken cancel,
            string cssDirectory,
            string dataSource,
            int fulfillmentCheckWaitSeconds,
            int orderCheckWaitSeconds,
            int orderRetentionDays,
            string pluginDirectory,
            string dataTransferPluginDirectory,
            bool testMode,
            int upstreamReplyToWaitSeconds,
            bool useStaging,
            string version)
        {
            BulkSendCount = bulkSendCount;
            Cancel = cancel;
            CSSDirectory = cssDirectory;
            DataSource = dataSource;
            FulfillmentCheckWaitSeconds = fulfillmentCheckWaitSeconds;
            OrderCheckWaitSeconds = orderCheckWaitSeconds;
            OrderRetentionDays = orderRetentionDays;
            PluginDirectory = pluginDirectory;
            DataTransferPluginDirectory = dataTransferPluginDirectory;
            TestMode = testMode;
            UpstreamReplyToWaitSeconds = upstreamReplyToWaitSeconds;
            UseStaging = useStaging;
            Version = version;

            _events = new Dictionary<int, EventEntry>();
            // The logger is named by a fixed string, not by the runtime type, so a subclass logs
            // under the same name.
            _log = LogManager.GetLogger("EventManager");
            _plugins = new Dictionary<int, IPOSPlugin>();
        }

        #endregion

        #region IEventManager

        /// <summary>
        /// Calls Cleanup on each added plugin and stops at the first one that returns false, so the
        /// remaining plugins are never cleaned up. An empty registry counts as failure.
        /// </summary>
        public bool Cleanup()
        {
            var result = true;

            try
            {
                if (_plugins.Count > 0)
                {
                    foreach (var item in _plugins)
                    {
                        LogInfo("Cleanup Plugin [{0}:{1}].", item.Value.Name, item.Key);

                        if (item.Value.Cleanup())
                        {
                            // Success.
                        }
                        else
                        {
                            result = false;
                            break;
                        }
                    }
                }
                else
                {
                    result = false;
                    LogError("No plugins are defined.");
                }
            }
            catch (Exception exception)
            {
                result = false;
                LogException(exception);
            }

            return result;
        }

        public bool AddPlugin(IPOSPlugin plugin)
        {
            bool result = false;

            try
            {
                if (plugin != null)
                {
                    LogInfo("Add Plugin [{0}:{1}].", plugin.Name, plugin.Type);

                    // Checking first avoids the exception Dictionary.Add would throw. A second
                    // plugin with a Type already present returns false, and the first plugin stays
                    // registered.
                    if (!_plugins.ContainsKey(plugin.Type))
                    {
                        _plugins.Add(plugin.Type, plugin);
                        result = true;
                    }
                    else
                    {
                        LogError("Plugin [{0}:{1}] already exists.", plugin.Name, plugin.Type);
                    }
                }
                else
                {
                    LogError("Trying to add a null plugin.");
                }
            }
            catch (Exception exception)
            {
                result = false;
                LogException(exception);
            }

            return result;
        }

        /// <summary>
        /// Type 0 is treated as invalid. The cast uses as, so a plugin found under the requested
        /// Type that does not implement T yields null without any error being logged.
        /// </summary>
        public T GetPlugin<T>(int type) where T : class, IPOSPlugin
        {
            T result = null;

            try
            {
                if (type != 0)
                {
                    if (_plugins.ContainsKey(type))
                    {
                        result = _plugins[type] as T;
                    }
                    else
                    {
                        result = null;
                        LogError("Plugin [{0}] is not found.", type);
                    }
                }
                else
                {
                    result = null;
                    LogError("Plugin [{0}] is invalid.", type);
                }
            }
            catch (Exception exception)
            {
                result = null;
                LogException(exception);
            }

            return result;
        }

        /// <summary>
        /// Passes this manager to each plugin's Initialize and stops at the first false. Plugins
        /// already initialized stay initialized, and later ones are never initialized. It returns
        /// false when no plugins were added, so AddPlugin must be called first.
        /// </summary>
        public bool Initialize()
        {
            var result = true;

            try
            {
                if (_plugins.Count > 0)
                {
                    foreach (var item in _plugins)
                    {
                        LogInfo("Initialize Plugin [{0}:{1}]", item.Value.Name, item.Key);

                        if (item.Value.Initialize(this))
                        {
                            // Success.
                        }
                        else
                        {
                            result = false;
                            break;
                        }
                    }
                }
                else
                {
                    result = false;
                    LogError("No plugins are defined.");
                }
            }
            catch (Exception exception)
            {
                result = false;
                LogException(exception);
            }

            return result;
        }

        /// <summary>
        /// Subscribes a plugin to an event type. Event type 0 is rejected, and the plugin's Type
        /// must already be in _plugins from AddPlugin. That check matches only the Type, so the
        /// object stored for the event is the argument itself, which need not be the instance that
        /// was added.
        /// </summary>
        public bool RegisterEvent(int eventType, IPOSPlugin plugin)
        {
            var result = true;
            try
            {
                if (eventType != 0)
                {
                    if (plugin != null)
                    {
                        LogInfo("Register Plugin [{0}:{1}] for Event [{2}].", plugin.Name, plugin.Type, eventType);

                        if (_plugins.ContainsKey(plugin.Type))
                        {
                            if (_events.ContainsKey(eventType))
                            {
                                // A second registration of the same plugin Type for one event
                                // returns false and leaves the existing subscription unchanged.
                                if (_events[eventType].Plugins.ContainsKey(plugin.Type))
                                {
                                    result = false;
                                    LogError("Plugin [{0}:{1}] is already registered to event [{2}].", plugin.Name, plugin.Type, eventType);
                                }
                                else
                                {
                                    _events[eventType].Plugins.Add(plugin.Type, plugin);
                                }
                            }
                            else
                            {
                                // This is the first subscriber for this event type, so the entry
                                // is created with the plugin already in it before it is stored.
                                EventEntry entry = null;

                                entry = new EventEntry(eventType);
                                entry.Plugins.Add(plugin.Type, plugin);
                                _events.Add(eventType, entry);
                            }
                        }
                        else
                        {
                            result = false;
                            LogError("Plugin [{0}:{1}] is not defined.", plugin.Name, plugin.Type);
                        }
                    }
                    else
                    {
                        result = false;
                        LogError("Plugin is invalid.");
                    }
                }
                else
                {
                    result = false;
                    LogError("Event Type [{0}] is invalid.", eventType);
                }
            }
            catch (Exception exception)
            {
                result = false;
                LogException(exception);
            }
            return result;
        }

        /// <summary>
        /// Delivers the event to every plugin subscribed to its Type, following the Dictionary's
        /// enumeration order, which the Dictionary contract does not define.
        /// </summary>
        public bool SendEvent(IPOSEvent posEvent)
        {
            var stopSending = false;
            // Because result starts true, an event with no entry or no subscribers still counts as
            // success. Only a null event, a Fail result or an exception makes it false.
            var result = true;

            try
            {
                if (posEvent != null)
                {
                    LogInfo("Send Event [{0}:{1}].", posEvent.Name, posEvent.Type);

                    if (_events.ContainsKey(posEvent.Type))
                    {
                        if (_events[posEvent.Type].Plugins.Count > 0)
                        {
                            foreach (var item in _events[posEvent.Type].Plugins)
                            {
                                LogInfo("Send Event [{0}:{1}] to Plugin [{2}:{3}].", posEvent.Name, posEvent.Type, item.Value.Name, item.Key);

                                // If a handler throws, the remaining subscribers are skipped and
                                // the catch below turns the call into false.
                                var handled = item.Value.HandleEvent(posEvent);
                                // Each handler overwrites Result, so after the loop it holds the
                                // outcome of the last plugin that ran, not a combined outcome.
                                posEvent.Result = handled;

                                // Any result other than Fail lets the next plug-in
                                // run.
                                switch (handled)
                                {
                                    // Example: the subscribers have Types 1, 2 and 3, plugin 1
                                    // returns Ok and plugin 2 returns Fail. Plugin 3 is never
                                    // called, posEvent.Result is Fail and SendEvent returns false.
                                    case POSEventResult.Fail:
                                        stopSending = true;
                                        result = false;
                                        break;
                                    case POSEventResult.Ok:
                                        // Do Nothing
                                        break;
                                }

                                if (stopSending)
                                {
                                    break;
                                }
                            }
                        }
                        else
                        {
                            LogInfo("Event [{0}:{1}] does not have any plugins listening.", posEvent.Name, posEvent.Type);
                        }
                    }
                    else
                    {
                        LogInfo("Event [{0}:{1}] does not have a plugin listening.", posEvent.Name, posEvent.Type);
                    }
                }
                else
                {
                    result = false;
                    LogError("Event is invalid.");
                }
            }
            catch (Exception exception)
            {
                result = false;
                LogException(exception);
            }

            return result;
        }

        #endregion

        #region Protected Methods

        /// <summary>
        /// These helpers hand format and args to log4net's Format methods, which use String.Format
        /// placeholders such as {0}.
        /// </summary>
        protected void LogDebug(string format, params object[] args)
        {
            _log.DebugFormat(format, args);
        }

        protected void LogError(string format, params object[] args)
        {
            _log.ErrorFormat(format, args);
        }

        /// <summary>
        /// Exceptions are logged at Fatal level with the fixed message Exception, and the exception
        /// object carries the details.
        /// </summary>
        protected void LogException(Exception e)
        {
            _log.Fatal("Exception", e);
        }

        protected void LogInfo(string format, params object[] args)
        {
            _log.InfoFormat(format, args);
        }

        #endregion
    }
}

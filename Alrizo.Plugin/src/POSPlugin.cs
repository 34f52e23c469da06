/*
 * Base for plugins: Initialize stores the event manager, looks up the log plugin when UseLog is
 * true, and only then calls the subclass's InitializePlugin, while HandleEvent and Cleanup forward
 * straight to their abstract hooks. The logging helpers and Sleep rely on state set by Initialize,
 * so it must succeed before they are used.
 */
using System;
using System.Threading;

using Alrizo.Core.Interfaces;

namespace Alrizo.Plugin
{
    public abstract class POSPlugin : IPOSPlugin
    {
        public IEventManager EventManager { get; private set; }

        public abstract string Name { get; }

        /// <summary>
        /// Subclasses override this to false to skip the log-plugin lookup; the Log helpers then do
        /// nothing.
        /// </summary>
        public virtual bool UseLog { get { return true; } }

        public abstract int Type { get; }

        IPOSLogPlugin _log;

        public POSPlugin()
        {
        }

        public bool Cleanup()
        {
            return CleanupPlugin();
        }

        public int HandleEvent(IPOSEvent posEvent)
        {
            return HandleEventPlugin(posEvent);
        }

        public bool Initialize(IEventManager eventManager)
        {
            // Stays false for a null manager or a missing log plugin, and InitializePlugin is then
            // not called.
            bool result = false;

            if (eventManager != null)
            {
                EventManager = eventManager;

                if (UseLog)
                {
                    _log = EventManager.GetPlugin<IPOSLogPlugin>(POSPluginType.Log);
                    // When no log plugin is found, the subclass hook is skipped, since the Log
                    // helpers would otherwise call through a null _log.
                    if( _log != null ) result = InitializePlugin();
                }
                else
                {
                    result = InitializePlugin();
                }
            }

            return result;
        }

        protected void LogDebug(string format, params object[] args)
        {
            if (UseLog)
            {
                _log.LogDebug(this, format, args);
            }
        }

        protected void LogError(string format, params object[] args) 
        {
            if (UseLog)
            {
                _log.LogError(this, format, args);
            }
        }

        protected void LogException(Exception e)
        {
            if (UseLog)
            {
                _log.LogException(this, e);
            }
        }

        protected void LogInfo(string format, params object[] args)
        {
            if (UseLog)
            {
                _log.LogInfo(this, format, args);
            }
        }

        protected abstract bool CleanupPlugin();
        protected abstract int HandleEventPlugin(IPOSEvent posEvent);
        protected abstract bool InitializePlugin();

        protected void Sleep(int millisecondTimeout)
        {
            // Uses the manager's Cancel token, so Initialize must have set EventManager first.
            Sleep(EventManager.Cancel, millisecondTimeout);
        }

        protected void Sleep(CancellationToken cancel, int millisecondTimeout)
        {
            // Only sleep for specified timeout period if CancellationToken is not cancelled
            if (!cancel.IsCancellationRequested)
            {
                // Waiting on the token's handle lets a cancellation end the wait early; otherwise
                // it returns after the timeout.
                cancel.WaitHandle.WaitOne(millisecondTimeout);
            }
        }
    }
}

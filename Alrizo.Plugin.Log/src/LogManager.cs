/*
 * Routes plugin log calls to log4net, using a logger named after the calling plugin or a shared
 * "POSPlugins" logger when no plugin is given. Each message is then also sent to the brand
 * plugin's own log. The brand reference is captured only when a BrandInfo event arrives, which
 * requires InitializePlugin to have registered for that event type; until then the brand step
 * writes nothing. Brand writes are queued on the thread pool, so they run asynchronously, and any
 * exception from formatting or from the brand log is caught and dropped.
 */
using System;

using Alrizo.Brand.Interfaces;
using Alrizo.Biz.Events;
using Alrizo.Core.Interfaces;

namespace Alrizo.Plugin
{
    public class LogManager : POSPlugin, IPOSLogPlugin
    {
        /// <summary>
        /// Set by HandleBrandInfoEvent and read from thread-pool callbacks; while it is null, every
        /// brand write is skipped.
        /// </summary>
        IBrandPlugin _brand;

        public override string Name
        {
            get { return "LogManager"; }
        }

        public override int Type
        {
            get { return POSPluginType.Log; }
        }

        public override bool UseLog
        {
            get { return false; }
        }

        public LogManager()
        {
        }

        #region Public Methods

        /// <summary>
        /// Each Log method follows one pattern: log4net first at the matching level, then the same
        /// format and args go to WriteToBrandLog.
        /// </summary>
        public void LogDebug(IPOSPlugin plugin, string format, params object[] args)
        {
            if (plugin != null)
            {
                log4net.LogManager.GetLogger(plugin.Name).DebugFormat(format, args);
            }
            else
            {
                log4net.LogManager.GetLogger("POSPlugins").DebugFormat(format, args);
            }

            WriteToBrandLog(LogType.Debug, format, args);
        }

        public void LogError(IPOSPlugin plugin, string format, params object[] args)
        {
            if (plugin != null)
            {
                log4net.LogManager.GetLogger(plugin.Name).ErrorFormat(format, args);
            }
            else
            {
                log4net.LogManager.GetLogger("POSPlugins").ErrorFormat(format, args);
            }

            WriteToBrandLog(LogType.Error, format, args);
        }

        /// <summary>
        /// log4net receives the full exception object at Fatal level, but the brand log gets only
        /// e.Message under LogType.Exception.
        /// </summary>
        public void LogException(IPOSPlugin plugin, Exception e)
        {
            if (plugin != null)
            {
                log4net.LogManager.GetLogger(plugin.Name).Fatal("Exception", e);
            }
            else
            {
                log4net.LogManager.GetLogger("POSPlugins").Fatal("Exception", e);
            }

            WriteToBrandLog(LogType.Exception, "Exception: {0}", e.Message);
        }

        public void LogInfo(IPOSPlugin plugin, string format, params object[] args)
        {
            if (plugin != null)
            {
                log4net.LogManager.GetLogger(plugin.Name).InfoFormat(format, args);
            }
            else
            {
                log4net.LogManager.GetLogger("POSPlugins").InfoFormat(format, args);
            }

            WriteToBrandLog(LogType.Info, format, args);
        }
        #endregion

        protected override bool CleanupPlugin()
        {
            return true;
        }

        /// <summary>
        /// A null event returns Ok without doing anything; any type other than BrandInfo is
        /// reported and returns Fail.
        /// </summary>
        protected override int HandleEventPlugin(IPOSEvent posEvent)
        {
            int response = POSEventResult.Ok;
            if (posEvent != null)
            {
                switch (posEvent.Type)
                {
                    case POSEventType.BrandInfo:
                        response = HandleBrandInfoEvent(posEvent as BrandInfoEvent);
                        break;
                    default:
                        LogError("LogManager is missing handler: [{0}:{1}].", posEvent.Name, posEvent.Type);
                        response = POSEventResult.Fail;
                        break;
                }
            }

            return response;
        }

        protected override bool InitializePlugin()
        {
            bool success = true;
            // Without this registration no BrandInfo event is delivered here, so _brand stays null
            // and nothing reaches the brand log.
            EventManager.RegisterEvent(POSEventType.BrandInfo, this);

            return success;
        }

        private int HandleBrandInfoEvent(BrandInfoEvent posEvent)
        {
            int result = POSEventResult.Ok;
            // These calls go to the base overloads without a plugin argument, which write nothing
            // here since UseLog is false.
            LogDebug("Handle Brand Info Event.");
            try
            {
                if (posEvent != null)
                {
                    if (posEvent.Brand != null)
                    {
                        // Replaces any earlier brand; a null Brand leaves the previous reference
                        // in place and only reports Fail.
                        _brand = posEvent.Brand;
                    }
                    else
                    {
                        result = POSEventResult.Fail;
                        LogError("Brand is null");
                    }
                }
                else
                {
                    result = POSEventResult.Fail;
                    LogError("Event is null.");
                }
            }
            catch (Exception ex)
            {
                result = POSEventResult.Fail;
                LogException(ex);
            }

            return result;
        }

        /// <summary>
        /// Formatting happens on the calling thread, so the args are rendered before the work is
        /// queued. If _brand is null, nothing is formatted or queued. A format string that does not
        /// match its args throws a FormatException, which the empty catch absorbs.
        /// </summary>
        private void WriteToBrandLog(LogType type, string format, params object[] args)
        {
            try
            {
                if (_brand != null)
                {
                    System.Threading.ThreadPool.QueueUserWorkItem(
                        new System.Threading.WaitCallback(WriteToBrandLogProc),
                        new LogParts(string.Format(format, args), type));
                }
            }
            catch (Exception)
            {
            }
        }
        
        /// <summary>
        /// Runs later on a pool thread, so _brand is checked again here rather than relying on the
        /// check made when the work was queued.
        /// </summary>
        private void WriteToBrandLogProc(object stateInfo)
        {
            LogParts info = null;
            try
            {
                info = stateInfo as LogParts;
                if ((info != null) && (_brand != null))
                {
                    _brand.Log(info.Type, info.Message);
                }
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// Carries the already formatted text and its level into the thread-pool callback as its
        /// single state object.
        /// </summary>
        private class LogParts
        {
            public LogParts(string message, LogType type)
            {
                Message = message;
                Type = type;
            }

            public string Message { get; set; }
            public LogType Type { get; set; }
        }
    }
}

/*
 * Loads a brand data-transfer plugin from a configured directory and forwards app start and stop
 * to it. Initialization registers three events and hooks assembly resolution so the loaded
 * plugin's dependencies can be found in that directory; cleanup unhooks it. Every handled event
 * goes through a wrapper that logs exceptions and turns them into a failed result. The loaded
 * plugin stays in a field that is null until a load succeeds, so start and stop do nothing before
 * that.
 */
using Alrizo.Biz.Events;
using Alrizo.Brand.Interfaces;
using Alrizo.Core;
using Alrizo.Core.Interfaces;
using System;
using System.IO;
using System.Reflection;

namespace Alrizo.Plugin.GenericPlugin
{
    public class BrandDataTransferManager : POSPlugin
    {
        /// <summary>
        /// Set only when HandleLoadBrandEvent finds a plugin; the start and stop handlers check it
        /// for null.
        /// </summary>
        private IBrandDataTransferPlugin _brand;

        public override string Name => "BrandDataTransferManager";

        public override int Type => POSPluginType.DataTransfer;

        /// <summary>
        /// File pattern handed to the controller to choose which DLLs in the plugin directory are
        /// candidates.
        /// </summary>
        public string PluginPattern => "Alrizo.Brand.Plugins.*.dll";

        protected override bool CleanupPlugin()
        {
            AppDomain.CurrentDomain.AssemblyResolve -= AssemblyResolve;

            return true;
        }

        /// <summary>
        /// Any type other than the three registered ones is logged and answered with Fail; a null
        /// event returns Fail without logging.
        /// </summary>
        protected override int HandleEventPlugin(IPOSEvent posEvent)
        {
            if (posEvent != null)
            {
                switch (posEvent.Type)
                {
                    case POSEventType.StartAppFinished:
                       return HandleEventSafe<StartAppFinishedEvent>(posEvent, HandleStartAppFinishedEvent);

                    case POSEventType.StopApp:
                        return HandleEventSafe<StopAppEvent>(posEvent, HandleStopAppEvent);

                    case POSEventType.LoadBrand:
                        return HandleEventSafe<LoadBrandEvent>(posEvent, HandleLoadBrandEvent);
                }
                LogError("BrandManager is missing handler: [{0}:{1}].", posEvent.Name, posEvent.Type);
            }
            return POSEventResult.Fail;
        }

        protected override bool InitializePlugin()
        {
            EventManager.RegisterEvent(POSEventType.StartAppFinished, this);
            EventManager.RegisterEvent(POSEventType.LoadBrand, this);
            EventManager.RegisterEvent(POSEventType.StopApp, this);

            AppDomain.CurrentDomain.AssemblyResolve += AssemblyResolve;

            return true;
        }

        /// <summary>
        /// Skips satellite resource requests. It first returns an already-loaded assembly whose
        /// full name matches exactly, and otherwise loads the file from the plugin directory. Any
        /// failure is logged and yields null.
        /// </summary>
        private Assembly AssemblyResolve(object sender, ResolveEventArgs args)
        {
            string assemblyName = "";
            Assembly result = null;
            try
            {
                if (!args.Name.Contains(".resources"))
                {
                    // try to find target assembly in the currently-loaded assembles
                    result = Array.Find(AppDomain.CurrentDomain.GetAssemblies(), a => a.FullName == args.Name);

                    // Load assemblies from external Brand Data Transfer Plugin dir
                    if (result == null)
                    {
                        assemblyName = (args.Name.Split(',')[0]) + ".dll".ToLower();
                        result = Assembly.LoadFrom(Path.Combine(EventManager.DataTransferPluginDirectory, assemblyName));
                    }
                }
            }
            catch (Exception exc)
            {
                result = null;
                LogException(exc);
            }
            return result;
        }

        /// <summary>
        /// Protect event handler from causing app crash.  Exceptions are caught and logged.
        /// </summary>
        /// <returns>value returned from the function being wrapped.</returns>
        private int HandleEventSafe<T>(IPOSEvent posEvent, Func<T, int> func) where T : IPOSEvent
        {
            try
            {
                LogDebug(string.Concat("Handle ", posEvent.Name, " Event."));

                // If the event's runtime type is not T, this cast throws, and the catch below
                // reports it as a failure.
                return func((T)posEvent);
            }
            catch (Exception ex)
            {
                // The null check matters because a null event would already have thrown at
                // posEvent.Name above.
                posEvent?.SetError("Exception: {0}", ex.Message);

                LogException(ex);

                return POSEventResult.Fail;
            }
        }

        /// <summary>
        /// Load the BrandPlugin from within the dll folder
        /// </summary>
        private int HandleLoadBrandEvent(LoadBrandEvent posEvent)
        {
            // With no directory configured there is nothing to load, and the event still reports
            // success.
            if (string.IsNullOrWhiteSpace(EventManager.DataTransferPluginDirectory))
            {
                return POSEventResult.Ok;
            }

            // The controller is disposed when this block ends, but the plugin reference is kept in
            // _brand.
            using (BrandDataTransferPluginController pluginController = new BrandDataTransferPluginController(EventManager.DataTransferPluginDirectory, PluginPattern))
            {
                if (pluginController.Loaded && pluginController.Plugin != null)
                {
                    _brand = pluginController.Plugin;

                    LogInfo("Brand Plugin loaded [{0}] in directory [{1}].", _brand.Name, EventManager.DataTransferPluginDirectory);
                    LogInfo("Brand Plugin version {0}.  POS Version {1}", _brand.Version, _brand.POSVersion);

                    // The handler was already attached in InitializePlugin; it is detached first so
                    // that it stays attached once and CleanupPlugin removes it.
                    AppDomain.CurrentDomain.AssemblyResolve -= AssemblyResolve;
                    AppDomain.CurrentDomain.AssemblyResolve += AssemblyResolve;
                }
                else
                {
                    LogInfo("No BrandDataTransferPlugin defined in directory [{0}] pattern [{1}].", EventManager.DataTransferPluginDirectory, PluginPattern);
                }
            }

            return POSEventResult.Ok;
        }

        private int HandleStartAppFinishedEvent(StartAppFinishedEvent posEvent)
        {
            // Only has an effect if a LoadBrand event loaded a plugin before the app finished
            // starting.
            _brand?.Initialize();
            return POSEventResult.Ok;
        }

        private int HandleStopAppEvent(StopAppEvent posEvent)
        {
            // The brand plugin gets Cleanup here, while this manager's own resolve handler is
            // removed later in CleanupPlugin.
            _brand?.Cleanup();
            return POSEventResult.Ok;
        }
    }
}

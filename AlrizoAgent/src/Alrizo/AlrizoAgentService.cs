/*
 * Hosts the same AgentService as a Windows service. OnStart creates and starts a fresh agent and
 * logs its Version, and OnStop stops it. A failed start is logged and thrown back so the service
 * does not run without an agent. _service is cleared on failure, so a later OnStop only logs that
 * nothing is running.
 */
using Alrizo.Agent;
using System;
using System.ComponentModel;
using System.ServiceProcess;
using log4net;

namespace Alrizo {
    public class AlrizoAgentService : ServiceBase {
        #region Fields

        private ILog _log;
        private AgentService _service;
        private IContainer components;

        #endregion

        #region Constructors

        public AlrizoAgentService() {
            // With pause and continue off, the service control manager sends this service only
            // start and stop requests.
            CanPauseAndContinue = false;

            _log = LogManager.GetLogger("AlrizoAgent");

            InitializeComponent();
        }

        #endregion

        #region Methods

        protected override void OnStart(string[] args) {
            try {
                // An agent left from an earlier start is stopped first, so two agents never run at
                // once.
                if (_service != null) {
                    OnStop();
                }

                _service = new AgentService();

                if (_service != null) {
                    if (_service.Start()) {
                        LogInfo("~~~~~~~~~~Service Started.~~~~~~~~~~");
                        LogInfo("Alrizo Agent version {0}.", _service.Version);
                    }
                    else {
                        _service = null;

                        LogError("Service Failed to Start.");

                        // Throwing makes the start fail visibly. The catch below clears _service,
                        // logs the exception and throws it again.
                        throw new Exception("Service did not start.  Please check log.");
                    }
                }
                else {
                    LogError("Service is null.");

                    throw new Exception("Service is null.  Please check log.");
                }
            }
            catch (Exception e) {
                // Clearing the reference keeps a later OnStop from calling Stop on an agent that
                // never started.
                _service = null;

                LogException(e);
                throw e;
            }
        }

        protected override void OnStop() {
            try {
                if (_service != null) {
                    // _service keeps its reference after stopping, so a later OnStart calls
                    // OnStop, and so Stop, on this same instance again before replacing it.
                    if (_service.Stop()) {
                        LogInfo("~~~~~~~~~~Service Stopped.~~~~~~~~~~");
                    }
                    else {
                        LogError("Service Failed to Stop.");
                    }
                }
                else {
                    LogError("Service is Already Stopped.");
                }
            }
            catch (Exception e) {
                LogException(e);
                // A stop failure is logged at Fatal level and then passed back to the service
                // host.
                throw e;
            }
        }
        private void LogDebug(string format, params object[] args) {
            _log.DebugFormat(format, args);
        }

        private void LogError(string format, params object[] args) {
            _log.ErrorFormat(format, args);
        }

        private void LogException(Exception e) {
            _log.Fatal("Exception", e);
        }

        private void LogInfo(string format, params object[] args) {
            _log.InfoFormat(format, args);
        }

        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Sets the name under which the service control manager knows this service.
        /// </summary>
        private void InitializeComponent() {
            this.ServiceName = "Alrizo Agent Service";
        }

        #endregion
    }
}

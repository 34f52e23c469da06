/*
 * Runs the agent service from start to stop and checks that it answers a downstream ping in
 * between. A Platform is started first, and an AgentDomain is built with a RegistrationUrl setting
 * that points at that platform. Inside it, StartAgent starts the service and checks the log, one
 * ping is sent downstream, and StopAgent stops the service. The two methods share the static log
 * appender and service fields, so StartAgent must run before StopAgent. The finally block stops
 * the platform and deletes the store's queues even when an assertion fails.
 */
using System;
using System.IO;
using System.Linq;
using Alrizo.Agent;
using Alrizo.Stubs;
using log4net.Appender;
using Xunit;

namespace Alrizo.Tests
{
    /// <summary>
    /// The start job: AgentService over the built plug-in folder, with the RM brand on the stand-in
    /// POS folder, the stand-in registration server and platform, and the local rabbitmq-server.
    /// </summary>
    public class AgentServiceTests
    {
        /// <summary>
        /// Used both to address the downstream ping and to name the queues removed afterward, so it
        /// has to match the store the agent registers as.
        /// </summary>
        const string Store = "RM-000123";   // the stand-in POS folder's serial number

        [Fact]
        public void Start_joins_and_starts_every_plugin_a_downstream_ping_is_answered_and_Stop_stops()
        {
            // Port 18082 is the same authority as the RegistrationUrl given to the AgentDomain
            // below; the StringWriter collects the platform's log, which this test does not read.
            var platform = new Platform("http://127.0.0.1:18082/", "127.0.0.1", 5672, "guest", "guest", "agent", new StringWriter());
            platform.Start();
            try
            {
                using (var agent = new AgentDomain("RegistrationUrl", "http://127.0.0.1:18082/api/v1/registration"))
                {
                    agent.Run(StartAgent);
                    // The ping must come back with a result of exactly {"success":true} once the
                    // reply is reduced by JObjectResult.
                    Assert.Equal("{\"success\":true}", JObjectResult(platform.SendDownstream(Store, "{\"request\":[{\"action\":\"ping\",\"resource\":\"pos\"}]}", 20)));
                    agent.Run(StopAgent);
                }
            }
            finally
            {
                StandInPlatform.StopAndDeleteQueues(platform, Store);
            }
        }

        /// <summary>
        /// Takes response[0].result from the reply and prints it without indentation. For example,
        /// {"response":[{"result":{"success":true}}]} gives {"success":true}; a reply without these
        /// keys ends in an exception.
        /// </summary>
        static string JObjectResult(string reply) =>
            Newtonsoft.Json.Linq.JObject.Parse(reply)["response"][0]["result"].ToString(Newtonsoft.Json.Formatting.None);

        /// <summary>
        /// Static so that StopAgent can reach the service and log that StartAgent set up; only
        /// StartAgent assigns them.
        /// </summary>
        static MemoryAppender _log;
        static AgentService _service;

        /// <summary>
        /// Joins every rendered message with '\n', which is the same separator that StartAgent
        /// splits on to check the event order.
        /// </summary>
        static string Logged => string.Join("\n", _log.GetEvents().Select(e => e.RenderedMessage));

        static void StartAgent()
        {
            _log = new MemoryAppender();
            log4net.Config.BasicConfigurator.Configure(_log);
            _service = new AgentService();

            // Start has to return true and leave IsStarted set before any plug-in lines are
            // checked.
            Assert.True(_service.Start());
            Assert.True(_service.IsStarted);
            // Each entry is a plug-in name and number in the form used by the log lines, and each
            // one must be both added and initialized.
            foreach (var plugin in new[] { "LogManager:1", "QueueManager:2", "MessageManager:3", "BrandManager:4", "DBManager:5", "BrandDataTransferManager:6" })
            {
                Assert.Contains("Add Plugin [" + plugin + "]", Logged);
                Assert.Contains("Initialize Plugin [" + plugin + "]", Logged);
            }
            var events = new[] { "Send Event [LoadBrand:10].", "Send Event [StartApp:1].", "Send Event [StartAppFinished:2]." };
            // Keeps only the log lines that equal an expected event, drops repeats, and compares
            // the result in order. Each event must therefore appear at least once, and their first
            // appearances must come as LoadBrand, StartApp, StartAppFinished.
            Assert.Equal(events, Logged.Split('\n').Where(events.Contains).Distinct());
            Assert.Contains("Brand Plugin loaded [RM Test Grill]", Logged);
            Assert.Contains("Database migrated.", Logged);
        }

        static void StopAgent()
        {
            // Stop must return true, clear IsStarted and send StopApp.
            Assert.True(_service.Stop());
            Assert.False(_service.IsStarted);
            Assert.Contains("Send Event [StopApp:3].", Logged);
            // A second Stop finds nothing to stop.
            Assert.True(_service.Stop());
        }
    }
}

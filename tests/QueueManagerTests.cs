/*
 * Tests the queue plug-in's connection life cycle against the local broker and the in-process
 * Platform. It covers registration at StartApp with back-off after refusals, consuming at
 * StartAppFinished, downstream replies, upstream sends with headers and a reply timeout, test-mode
 * echo, the status check, and shutdown. Each test builds its own agent with Agent and may start it
 * with Start. Results are read from the Platform's log, the brand's log lines and the broker's
 * consumer count, and reflection reaches QueueManager's status-check callback and live connection.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using Alrizo.Biz;
using Alrizo.Biz.Events;
using Alrizo.Brand.Interfaces;
using Alrizo.Core.Interfaces;
using Alrizo.Objects;
using Alrizo.Plugin;
using Alrizo.Stubs;
using Newtonsoft.Json.Linq;
using RabbitMQ.Client;
using Xunit;
using static Alrizo.Tests.Wait;

namespace Alrizo.Tests
{
    /// <summary>Answers the status check's TransactionSend (the message plug-in's part) with a given status.</summary>
    class StatusAnswer : POSPlugin
    {
        /// <summary>
        /// The status put into every TransactionSend response.
        /// </summary>
        readonly string _status;
        public StatusAnswer(string status) { _status = status; }
        public override string Name => "StatusAnswer";
        public override int Type => POSPluginType.Message;
        protected override bool CleanupPlugin() => true;
        /// <summary>
        /// Listens only for TransactionSend, and its Type places it in the message plug-in's slot.
        /// </summary>
        protected override bool InitializePlugin() => EventManager.RegisterEvent(POSEventType.TransactionSend, this);
        protected override int HandleEventPlugin(IPOSEvent posEvent)
        {
            ((TransactionSendEvent)posEvent).Response = new QueueTransactionResponse(new List<QueueTransactionResponseItem>(), _status);
            return POSEventResult.Ok;
        }
    }

    /// <summary>
    /// Needs rabbitmq-server on 127.0.0.1:5672 (guest/guest). The stand-in registration server and
    /// platform (stubs/Platform) run in-process on the address in the test config's RegistrationUrl.
    /// </summary>
    [Collection("Platform")]
    public class QueueManagerTests : IDisposable
    {
        static readonly string PluginDir = Path.Combine(Path.GetTempPath(), "alrizo-queue-tests");
        /// <summary>
        /// A random store id gives each test its own queues, for example "qt3fa9c012".
        /// </summary>
        readonly string _store = "qt" + Guid.NewGuid().ToString("N").Substring(0, 8);
        readonly StringWriter _platformLog = new StringWriter();
        readonly CancellationTokenSource _cancel = new CancellationTokenSource();
        readonly Platform _platform;
        EventManager _events;
        QueueManager _queue;

        static QueueManagerTests()
        {
            Directory.CreateDirectory(PluginDir);
            File.Copy(typeof(QueueTestBrand).Assembly.Location, Path.Combine(PluginDir, "Alrizo.Brand.Plugins.QueueTest.dll"), true);
        }

        public QueueManagerTests()
        {
            // These brand fields are static and shared, which is why this class sits in the
            // Platform collection. Clearing Lines leaves AgentLog with only this test's lines.
            QueueTestBrand.Store = _store;
            QueueTestBrand.Key = "s3cret";
            lock (QueueTestBrand.Lines) QueueTestBrand.Lines.Clear();
            var url = new Uri(ConfigurationManager.AppSettings["RegistrationUrl"]);
            _platform = new Platform(url.GetLeftPart(UriPartial.Authority) + "/", "127.0.0.1", 5672, "guest", "guest", "alrizo", _platformLog);
            _platform.Start();
        }

        public void Dispose()
        {
            // Null-conditional, because a test can fail before Agent has created the manager.
            _events?.SendEvent(new StopAppEvent());
            _events?.Cleanup();
            _cancel.Cancel();
            StandInPlatform.StopAndDeleteQueues(_platform, _store);
        }

        /// <summary>The plug-ins joined as the agent does: LogManager first, Initialize, LoadBrand.</summary>
        void Agent(bool testMode = false, int replyWaitSeconds = 2, params POSPlugin[] extra)
        {
            // testMode and replyWaitSeconds are passed straight into the manager's constructor.
            _events = new EventManager(10, _cancel.Token, PluginDir, "", 5, 5, 1, PluginDir, PluginDir, testMode, replyWaitSeconds, false, "9.9.9");
            _events.AddPlugin(new Alrizo.Plugin.LogManager());
            _events.AddPlugin(new BrandManager());
            _events.AddPlugin(_queue = new QueueManager());
            foreach (var plugin in extra) _events.AddPlugin(plugin);
            Assert.True(_events.Initialize());
            // LoadBrand runs before any start event; the registration checked below carries the
            // brand's product and version values.
            Assert.True(_events.SendEvent(new LoadBrandEvent()));
        }

        /// <summary>Registration and Start retry without end, so a failing run is cut off here.</summary>
        bool Send(IPOSEvent posEvent)
        {
            // Waits up to 15 seconds and fails with the event's name if the event has not finished
            // by then.
            var task = Task.Run(() => _events.SendEvent(posEvent));
            Assert.True(task.Wait(15000), posEvent.Name + " did not finish");
            return task.Result;
        }

        void Start()
        {
            Assert.True(Send(new StartAppEvent()));
            Assert.True(Send(new StartAppFinishedEvent()));
        }

        string PlatformLog => _platformLog.ToString();
        static string AgentLog { get { lock (QueueTestBrand.Lines) return string.Join("\n", QueueTestBrand.Lines); } }
        /// <summary>
        /// Counts successful registrations, which shows whether the status check registered again.
        /// </summary>
        int Registrations => PlatformLog.Split('\n').Count(l => l.Contains("registration answer: ok"));

        uint DownstreamConsumers()
        {
            // Uses a separate connection, so the count does not depend on the agent's own
            // connection. A passive declare reads the existing queue and fails if the queue is
            // missing.
            using (var connection = new ConnectionFactory { HostName = "127.0.0.1" }.CreateConnection())
            using (var channel = connection.CreateModel())
                return channel.QueueDeclarePassive(_platform.DownstreamQueue(_store)).ConsumerCount;
        }

        [Fact]
        public void StartApp_registers_the_store_and_logs_the_broker_with_masked_credentials()
        {
            Agent();
            Assert.True(Send(new StartAppEvent()));

            // The registration line carries the brand's product and versions, the store id and the
            // client version 9.9.9.
            Assert.Contains($"product=QueueTestBrand storeId={_store} guid=(set) clientVersion=9.9.9 productVersion=2.0 pluginVersion=1.0", PlatformLog);
            // Polled, because the agent logs the broker details asynchronously. The credentials
            // must appear only in masked form, and the plain user name must appear nowhere in the
            // log.
            Assert.True(Until(() => AgentLog.Contains("{uest/uest}")), AgentLog);
            Assert.Contains("URI:amqp://127.0.0.1:5672/", AgentLog);
            Assert.Contains($"DownstreamQueue:alrizo.{_store}.downstream", AgentLog);
            Assert.Contains($"UpstreamQueue:alrizo.{_store}.upstream", AgentLog);
            Assert.DoesNotContain("guest", AgentLog);
        }

        [Fact]
        public void A_refused_registration_is_retried_with_back_off_until_it_succeeds()
        {
            // An empty key makes the Platform refuse the registration.
            QueueTestBrand.Key = "";
            Agent();
            var started = DateTime.Now;
            var start = Task.Run(() => _events.SendEvent(new StartAppEvent()));

            // At least two refusals must be seen, and at least 900 ms must have passed, which
            // shows a delay between attempts.
            Assert.True(Until(() => PlatformLog.Split('\n').Count(l => l.Contains("InvalidRegistration")) >= 2));
            Assert.True(DateTime.Now - started >= TimeSpan.FromMilliseconds(900));
            // Restoring the key lets the pending StartApp finish, after exactly one successful
            // registration.
            QueueTestBrand.Key = "s3cret";
            Assert.True(start.Wait(5000));
            Assert.True(start.Result);
            Assert.Equal(1, Registrations);
        }

        [Fact]
        public void StartAppFinished_without_a_queue_connection_fails()
        {
            Agent();
            var finished = new StartAppFinishedEvent();

            // Without a StartApp first there is no queue connection, so StartAppFinished fails
            // with this message.
            Assert.False(Send(finished));
            Assert.Equal("Unable to start consuming queues.", finished.ErrorMessage);
        }

        [Fact]
        public void A_downstream_request_is_answered_on_its_ReplyTo()
        {
            Agent();
            Start();

            var reply = _platform.SendDownstream(_store, "{\"request\":[{\"action\":\"ping\",\"resource\":\"pos\"}]}", 5);

            // With no message plug-in loaded the answer is MessageRecievedEvent's default reply.
            Assert.NotNull(reply);
            Assert.Equal("error", (string)JObject.Parse(reply)["status"]);
        }

        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void An_upstream_send_carries_its_headers_and_gets_the_platform_reply_or_times_out(bool platformAnswers)
        {
            Agent(replyWaitSeconds: 2);
            Start();
            // With the Platform stopped, no reply arrives, which exercises the timeout.
            if (!platformAnswers) _platform.Stop();

            var send = new MessageSendEvent("loc-7", "{\"id\":\"t1\",\"request\":[{\"id\":\"i1\",\"action\":\"upsert\",\"resource\":\"item\"}]}", "QueueTestBrand", "2.0", "1.0");
            var sent = _events.SendEvent(send);

            // The send succeeds only when the Platform answers. On success the headers must appear
            // in the Platform's log and the reply must echo the item id "i1".
            Assert.Equal(platformAnswers, sent);
            if (platformAnswers)
            {
                foreach (var header in new[] { "product=QueueTestBrand", "productVersion=2.0", "clientVersion=9.9.9", "locationId=loc-7", "pluginVersion=1.0" })
                    Assert.Contains(header, PlatformLog);
                var reply = JObject.Parse(send.Response);
                Assert.Equal("ok", (string)reply["status"]);
                Assert.Equal("i1", (string)reply["response"][0]["id"]);
            }
            else
            {
                Assert.Null(send.Response);
                // The seconds shown in the message match the replyWaitSeconds of 2 passed to
                // Agent.
                Assert.Contains("Failed to get response from host in [2] seconds.", send.ErrorMessage);
            }
        }

        [Fact]
        public void TestMode_echoes_a_send_without_publishing()
        {
            Agent(testMode: true);
            Start();

            var send = new MessageSendEvent("loc-7", "{\"request\":[{\"action\":\"upsert\",\"resource\":\"item\",\"params\":{\"name\":\"x\"}}]}", "QueueTestBrand", "2.0", "1.0");
            Assert.True(_events.SendEvent(send));

            var reply = JObject.Parse(send.Response);
            Assert.Equal("ok", (string)reply["status"]);
            // In test mode the send's own items come back with an ok status.
            Assert.Equal("x", (string)reply["response"][0]["params"]["name"]);
            // Waits 300 ms so that any upstream publish would have reached the Platform's log
            // before the check.
            Thread.Sleep(300);
            Assert.DoesNotContain("upstream alrizo", PlatformLog);
        }

        [Theory]
        [InlineData("ok", 1)]
        [InlineData("error", 2)]
        public void The_status_check_restarts_the_connection_unless_the_reply_is_ok(string status, int registrations)
        {
            Agent(extra: new StatusAnswer(status));
            Start();
            // Starting the agent made exactly one registration.
            Assert.Equal(1, Registrations);

            // The status check timer's callback.
            var check = typeof(QueueManager).GetMethod("StatusCheckThread", BindingFlags.NonPublic | BindingFlags.Instance);
            Assert.True(Task.Run(() => check.Invoke(_queue, new object[] { null })).Wait(15000));

            // An "ok" status keeps the count at 1, and "error" makes the agent register again,
            // giving 2. In both cases exactly one downstream consumer must be left, and a request
            // must still be answered.
            Assert.Equal(registrations, Registrations);
            Assert.Equal(1u, DownstreamConsumers());
            Assert.NotNull(_platform.SendDownstream(_store, "{\"request\":[]}", 5));
        }

        [Fact]
        public void StopApp_cancels_the_consumers_and_closes_the_connection()
        {
            Agent();
            Start();
            // The connection is read from the private field before stopping, so it can still be
            // checked after StopApp.
            var connection = (IConnection)typeof(QueueManager).GetField("_connection", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(_queue);
            Assert.Equal(1u, DownstreamConsumers());

            Assert.True(_events.SendEvent(new StopAppEvent()));

            // StopApp leaves no downstream consumers and closes the connection.
            Assert.Equal(0u, DownstreamConsumers());
            Assert.False(connection.IsOpen);
        }
    }
}

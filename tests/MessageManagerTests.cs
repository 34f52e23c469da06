/*
 * Drives the message plug-in with JSON requests that the in-process Platform sends downstream
 * through the local broker, and checks the replies. A static constructor copies the test brand
 * assembly into one shared plug-in directory. Each test instance gets a new temp directory,
 * database file and store id, and its constructor sends LoadBrand, StartApp and StartAppFinished
 * in that order. The tests judge results by three things: the JSON reply, the calls recorded in
 * QueueTestBrand.Calls, and the Platform's log of traffic that reached it upstream. Dispose stops
 * the agent and deletes the store's queues.
 */
using System;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Alrizo.Biz;
using Alrizo.Biz.Events;
using Alrizo.Core.Interfaces;
using Alrizo.Objects;
using Alrizo.Plugin;
using Alrizo.Stubs;
using Newtonsoft.Json.Linq;
using Xunit;
using static Alrizo.Tests.Wait;

namespace Alrizo.Tests
{
    /// <summary>
    /// The message plug-in in the whole agent: LogManager, BrandManager (with the test brand),
    /// DBManager on a SQLite file, MessageManager and QueueManager, started as the agent does it.
    /// Downstream requests come from the platform stand-in (stubs/Platform) through the local
    /// rabbitmq-server (127.0.0.1:5672, guest/guest), and its replies are read back.
    /// </summary>
    [Collection("Platform")]
    public class MessageManagerTests : IDisposable
    {
        /// <summary>
        /// This directory is shared by every instance. File.Copy overwrites, so a copy left by an
        /// earlier run does not make the static constructor fail.
        /// </summary>
        static readonly string PluginDir = Path.Combine(Path.GetTempPath(), "alrizo-message-tests");
        /// <summary>
        /// A GUID in the name keeps each test's database apart; Dispose deletes the directory.
        /// </summary>
        readonly string _dir = Path.Combine(Path.GetTempPath(), "alrizo-msg-" + Guid.NewGuid().ToString("N"));
        /// <summary>
        /// The store id is "mt" plus eight hex characters of a GUID, giving for example
        /// "mt3fa9c012". It names this test's queues, so tests never read each other's messages.
        /// </summary>
        readonly string _store = "mt" + Guid.NewGuid().ToString("N").Substring(0, 8);
        /// <summary>
        /// Collects the Platform's log, which the tests search for messages sent upstream.
        /// </summary>
        readonly StringWriter _platformLog = new StringWriter();
        readonly CancellationTokenSource _cancel = new CancellationTokenSource();
        readonly Platform _platform;
        readonly EventManager _events;
        readonly DBManager _db;

        static MessageManagerTests()
        {
            Directory.CreateDirectory(PluginDir);
            File.Copy(typeof(QueueTestBrand).Assembly.Location, Path.Combine(PluginDir, "Alrizo.Brand.Plugins.QueueTest.dll"), true);
        }

        public MessageManagerTests()
        {
            Directory.CreateDirectory(_dir);
            // The exact-sequence assertions below expect QueueTestBrand.Calls to start empty in
            // each test.
            QueueTestBrand.Reset(_store, "s3cret");
            var url = new Uri(ConfigurationManager.AppSettings["RegistrationUrl"]);
            // GetLeftPart(UriPartial.Authority) keeps only the scheme, host and port of
            // RegistrationUrl, and a slash is appended to form the Platform's base address.
            _platform = new Platform(url.GetLeftPart(UriPartial.Authority) + "/", "127.0.0.1", 5672, "guest", "guest", "alrizo", _platformLog);
            _platform.Start();

            // The database file and working files go under _dir, and the brand is loaded from
            // PluginDir.
            _events = new EventManager(10, _cancel.Token, _dir, Path.Combine(_dir, "agent.db"), 1, 1, 7, PluginDir, _dir, false, 5, false, "9.9.9");
            _events.AddPlugin(new LogManager());
            _events.AddPlugin(new BrandManager());
            // _db is kept so that tests can read and seed the database directly.
            _events.AddPlugin(_db = new DBManager());
            _events.AddPlugin(new MessageManager());
            _events.AddPlugin(new QueueManager());
            Assert.True(_events.Initialize());
            // The start events must run in this order. Each one runs on a task that is given 15
            // seconds, so a start that hangs fails the constructor instead of blocking the run,
            // and the event's Name labels the step that failed.
            foreach (var start in new IPOSEvent[] { new LoadBrandEvent(), new StartAppEvent(), new StartAppFinishedEvent() })
            {
                var task = Task.Run(() => _events.SendEvent(start));
                Assert.True(task.Wait(15000) && task.Result, start.Name);
            }
        }

        public void Dispose()
        {
            // Stopping and cleanup come before cancelling the token, and the store's queues are
            // deleted last.
            _events.SendEvent(new StopAppEvent());
            _events.Cleanup();
            _cancel.Cancel();
            StandInPlatform.StopAndDeleteQueues(_platform, _store);
            // An IOException from deleting the directory is ignored, so cleanup never fails a
            // test.
            try { Directory.Delete(_dir, true); } catch (IOException) { }
        }

        JObject Ask(string message)
        {
            // A null reply fails the test here, before parsing is attempted.
            var reply = _platform.SendDownstream(_store, message, 10);
            Assert.NotNull(reply);
            return JObject.Parse(reply);
        }

        /// <summary>
        /// Builds a one-item request, and single quotes in parameters become double quotes. For
        /// example, Item("login", "pos", "{'pin':'42'}") gives
        /// {"request":[{"action":"login","resource":"pos","params":{"pin":"42"}}]}. Because every
        /// quote is replaced, values passed this way cannot contain an apostrophe.
        /// </summary>
        static string Item(string action, string resource, string parameters) =>
            "{\"request\":[{\"action\":\"" + action + "\",\"resource\":\"" + resource + "\",\"params\":" + parameters.Replace('\'', '"') + "}]}";

        /// <summary>
        /// Copies the list under the lock that guards it, so assertions work on a stable snapshot.
        /// </summary>
        static string[] Calls { get { lock (QueueTestBrand.Calls) return QueueTestBrand.Calls.ToArray(); } }

        string PlatformLog => _platformLog.ToString();

        [Fact]
        public void A_ping_is_answered_without_the_brand()
        {
            var reply = Ask("{\"request\":[{\"action\":\"ping\",\"resource\":\"pos\"}]}");

            Assert.Equal("ok", (string)reply["status"]);
            Assert.Equal("{\"success\":true}", reply["response"].Single()["result"].ToString(Newtonsoft.Json.Formatting.None));
            // A ping is answered by the message plug-in itself, so the brand records no call.
            Assert.Empty(Calls);
        }

        /// <summary>
        /// Each row gives the action and its parameters, the brand call expected in Calls, a path
        /// into the item's result and the expected value there. For example, addPayment with amount
        /// 500 must yield check.amountPaid, which reads as "500" once cast to string. The resync
        /// row has no path, so only its brand call is checked.
        /// </summary>
        [Theory]
        [InlineData("login", "{'pin':'42'}", "POSLogin", "employeeId", "e42")]
        [InlineData("startCheck", "{'employeeId':'e1'}", "POSStartCheck", "check.employeeId", "e1")]
        [InlineData("addItem", "{'checkId':'c1','employeeId':'e1','items':[]}", "POSAddItem", "check.id", "c1")]
        [InlineData("addPayment", "{'checkId':'c1','amount':500}", "POSAddPayment", "check.amountPaid", "500")]
        [InlineData("reorderItem", "{'checkId':'c1'}", "POSReorderItem", "check.id", "c1")]
        [InlineData("queryCheck", "{'checkId':'c1'}", "POSQueryCheck", "checks[0].id", "c1")]
        [InlineData("queryPayment", "{'checkId':'c1','checkPaymentId':'p1'}", "POSQueryPayment", "payment.id", "p1")]
        [InlineData("querySale", "{'checkCode':'S1'}", "POSQuerySale", "sale.description", "S1")]
        [InlineData("openDrawer", "{'drawer':1}", "POSPassthrough", "checks[0].id", "openDrawer")]
        [InlineData("resync", "{'resource':'item'}", "POSResync item", null, null)]
        public void A_pos_command_reaches_the_brand_and_its_typed_response_comes_back(string action, string parameters, string call, string path, string expected)
        {
            var reply = Ask(Item(action, "pos", parameters));

            Assert.Equal("ok", (string)reply["status"]);
            var item = reply["response"].Single();
            // SelectToken takes paths such as "checks[0].id" into the item's result.
            if (path != null) Assert.Equal(expected, (string)item["result"].SelectToken(path));
            // Polled for up to 10 seconds, because the call may not yet be recorded when the reply
            // arrives; the failure message lists the calls that were seen.
            Assert.True(Until(() => Calls.Contains(call), 10000), string.Join(",", Calls));
        }

        [Fact]
        public void An_auto_order_is_stored_handed_to_the_brand_and_confirmed_upstream_and_handed_again_only_when_changed()
        {
            var order = DBManagerTests.NewOrder("A1", DateTime.UtcNow, OrderStatusType.New);
            // An AUTO confirmation flow is what makes the agent send a confirmation upstream after
            // storing the order.
            order.AddSetting("confirmationFlow", "AUTO", MetadataType.String);
            // Each call serializes the order's state at that moment, so the later status change is
            // sent too.
            string Upsert() => (string)Ask(new QueueTransaction("upsert", order).ToJson(false, false))["status"];

            Assert.Equal("ok", Upsert());
            Assert.Equal(OrderStatusType.New, _db.OrderGet("key", "A1").Status);
            // The brand is handed the order once, with its New status.
            Assert.Equal(new[] { "order A1 New" }, Calls);
            // The confirmation request reaches the Platform asynchronously, so the test polls the
            // log for it before checking its appRef and CONFIRMED status.
            Assert.True(Until(() => PlatformLog.Contains("\"resource\":\"orderStatusChangeRequest\""), 10000), PlatformLog);
            Assert.Contains("\"appRef\":\"A1\"", PlatformLog);
            Assert.Contains("\"status\":\"CONFIRMED\"", PlatformLog);
            // The stored request is then flagged as sent.
            Assert.True(Until(() => _db.OrderStatusChangeRequestGet("key", "A1", null).RequestSent, 10000));

            Assert.Equal("ok", Upsert());
            // An upsert with nothing changed adds no new brand call.
            Assert.Equal(new[] { "order A1 New" }, Calls);

            order.Status = OrderStatusType.Cancelled;
            Assert.Equal("ok", Upsert());
            // A changed status hands the order to the brand again and updates the stored status.
            Assert.Equal(new[] { "order A1 New", "order A1 Cancelled" }, Calls);
            Assert.Equal(OrderStatusType.Cancelled, _db.OrderGet("key", "A1").Status);
        }

        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void A_status_change_response_updates_the_order_on_success_and_is_stored_on_failure(bool success)
        {
            _db.OrderInsert(DBManagerTests.NewOrder("B1", DateTime.UtcNow, OrderStatusType.New));
            var request = OrderStatusChangeRequest.CreateConfirmStatus("key", "B1", "u1", "Ann");
            // The request is stored as already sent, and the response below matches it through
            // request.Id.
            request.RequestSent = true;
            _db.OrderStatusChangeRequestInsert(request);

            var reply = Ask(Item("upsert", "orderStatusChangeResponse", "{'appKey':'key','appRef':'B1','requestId':'" + request.Id + "','success':" + (success ? "true" : "false") + ",'message':'m1'}"));

            Assert.Equal("ok", (string)reply["status"]);
            var order = _db.OrderGet("key", "B1");
            using (var context = _db.OpenDatabase())
            {
                // On success the order becomes Confirmed with Ann in its history, and the request
                // is deleted. On failure the order stays New, the request is kept and the message
                // "m1" is stored.
                Assert.Equal(success ? OrderStatusType.Confirmed : OrderStatusType.New, order.Status);
                Assert.Equal(success, order.FindHistory(OrderStatusType.Confirmed)?.PosUserName == "Ann");
                Assert.Equal(success, _db.OrderStatusChangeRequestGet(request.Id, context) == null);
                Assert.Equal(success ? new string[0] : new[] { "m1" }, context.OrderStatusChangeResponses.Select(r => r.Message).ToArray());
            }
            // Only a successful response passes the updated order to the brand.
            Assert.Equal(success ? new[] { "order B1 Confirmed" } : new string[0], Calls);
        }

        [Theory]
        [InlineData(OrderStatusType.New, null)]
        [InlineData(OrderStatusType.Cancelled, "Current status [Cancelled] cannot be changed to new status [Confirmed] for order [key:C1].")]
        public void A_status_change_goes_upstream_only_when_the_stored_status_allows_it(OrderStatusType stored, string error)
        {
            _db.OrderInsert(DBManagerTests.NewOrder("C1", DateTime.UtcNow, stored));
            var change = new OrderStatusChangeEvent(OrderStatusChangeRequest.CreateConfirmStatus("key", "C1", "u1", "Ann"), true, _store, "QueueTestBrand", "2.0", "1.0");

            // SendEvent succeeds only when the stored status allows the change; a Cancelled order
            // cannot become Confirmed.
            Assert.Equal(error == null, _events.SendEvent(change));

            // On success ErrorMessage is an empty string rather than null.
            Assert.Equal(error ?? "", change.Response.ErrorMessage);
            // The comparison with true counts a missing request as not sent.
            Assert.Equal(error == null, _db.OrderStatusChangeRequestGet("key", "C1", null)?.RequestSent == true);
            Assert.Equal(error == null, PlatformLog.Contains("\"appRef\":\"C1\""));
        }

        [Fact]
        public void An_unknown_resource_goes_to_the_brand_as_a_resource_passthrough()
        {
            var reply = Ask(Item("upsert", "widget", "{'name':'w'}"));

            Assert.Equal("ok", (string)reply["status"]);
            Assert.Equal("w", (string)reply["response"].Single()["params"]["name"]);
            // An unknown resource reaches the brand as a passthrough carrying the action and
            // resource, and the reply echoes the item's params.
            Assert.Equal(new[] { "ResourcePassthrough upsert widget" }, Calls);
        }

        [Fact]
        public void The_logged_reply_of_a_transaction_with_a_login_keeps_each_items_own_result()
        {
            // The login makes the reply secure, so each item is rebuilt for the log.
            Ask("{\"request\":[{\"action\":\"login\",\"resource\":\"pos\",\"params\":{\"pin\":\"42\"}},{\"action\":\"upsert\",\"resource\":\"table\",\"params\":{\"name\":\"Patio\"}}]}");

            string logged = null;
            // The newest logged reply is taken, and it is read under the lock that guards Lines.
            Assert.True(Until(() => { lock (QueueTestBrand.Lines) logged = QueueTestBrand.Lines.LastOrDefault(l => l.StartsWith("Response\n")); return logged != null; }, 10000));
            // "Response\n" is nine characters long, so Substring(9) leaves only the JSON.
            var table = JObject.Parse(logged.Substring(9))["response"].Single(item => (string)item["resource"] == "table");
            Assert.Equal("Patio", (string)table["params"]["name"]);
            // The table item keeps its own null result instead of taking the login's result.
            Assert.Equal(JTokenType.Null, table["result"].Type);
        }

        [Fact]
        public void A_failed_item_is_left_out_of_the_reply_and_marks_it_error_without_stopping_the_rest()
        {
            // The first item names an order that does not exist, so it fails, while the ping after
            // it is still handled.
            var reply = Ask("{\"request\":[{\"action\":\"upsert\",\"resource\":\"orderStatusChangeResponse\",\"params\":{\"appKey\":\"key\",\"appRef\":\"none\",\"requestId\":\"r\",\"success\":true}},{\"action\":\"ping\",\"resource\":\"pos\"}]}");

            // One failed item marks the whole reply as an error, and only the ping is left in it.
            Assert.Equal("error", (string)reply["status"]);
            Assert.Equal("ping", (string)reply["response"].Single()["action"]);
        }

        [Fact]
        public void A_message_that_is_not_json_is_answered_with_an_error()
        {
            var reply = Ask("not json {");

            Assert.Equal("error", (string)reply["status"]);
            // Text that cannot be parsed gets an error status and an empty response array.
            Assert.Empty(reply["response"]);
        }
    }
}

/*
 * Tests BrandManager as it loads a brand dll from a plug-in folder that belongs to each test, sets
 * up the brand's send handlers, passes on order upserts, and sends brand data upstream. Agent
 * builds a fresh EventManager with LogManager, BrandManager and any extra plug-ins, then runs
 * Initialize and LoadBrand. Upstream also starts a Platform, adds the database, message and queue
 * plug-ins, and sends StartApp and then StartAppFinished. QueueTestBrand keeps static records
 * (Current, Calls, Lines, OrderMethod) that the constructor resets for a new store id, and
 * UpstreamBodies reads back what the platform logged. Dispose sends StopApp, cleans up the events,
 * cancels, and then removes the queues and the temp folder.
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
using log4net.Appender;
using Newtonsoft.Json.Linq;
using Xunit;
using static Alrizo.Tests.Wait;

namespace Alrizo.Tests
{
    /// <summary>
    /// BrandManager (010) and TransactionBuilder with the test brand, which BrandManager finds in a
    /// plug-in folder of the test's own, joined as the agent does it (LogManager first). Brand sends
    /// go upstream through MessageManager and QueueManager to the platform stand-in over the local
    /// rabbitmq-server. In the Platform collection, since the test brand's records are shared.
    /// </summary>
    [Collection("Platform")]
    public class BrandManagerTests : IDisposable
    {
        /// <summary>
        /// Set up once for the class; the constructor clears it so that each test sees only its own
        /// log lines.
        /// </summary>
        static readonly MemoryAppender Log = new MemoryAppender();
        static BrandManagerTests() { log4net.Config.BasicConfigurator.Configure(Log); }

        readonly string _dir = Path.Combine(Path.GetTempPath(), "alrizo-brand-" + Guid.NewGuid().ToString("N"));
        /// <summary>
        /// "bt" plus eight hex characters of a GUID, so each test's store and queue names differ
        /// from those of other tests and runs.
        /// </summary>
        readonly string _store = "bt" + Guid.NewGuid().ToString("N").Substring(0, 8);
        readonly CancellationTokenSource _cancel = new CancellationTokenSource();
        readonly StringWriter _platformLog = new StringWriter();
        Platform _platform;
        EventManager _events;
        DBManager _db;

        string Plugins => Path.Combine(_dir, "plugins");

        public BrandManagerTests()
        {
            Directory.CreateDirectory(Plugins);
            Log.Clear();
            // Done before any plug-in loads, so that the brand's static records belong to this
            // test's store.
            QueueTestBrand.Reset(_store, "s3cret");
        }

        public void Dispose()
        {
            // Null-conditional because a test can fail before Agent has created the EventManager.
            _events?.SendEvent(new StopAppEvent());
            _events?.Cleanup();
            _cancel.Cancel();
            // A platform exists only if the test called Upstream.
            if (_platform != null) StandInPlatform.StopAndDeleteQueues(_platform, _store);
            // An IOException while deleting is swallowed so that cleanup cannot fail the test.
            try { Directory.Delete(_dir, true); } catch (IOException) { }
        }

        /// <summary>LogManager, BrandManager (BulkSendCount 2) and the given plug-ins; Initialize, LoadBrand.</summary>
        BrandManager Agent(bool brand, params POSPlugin[] more)
        {
            // Copies the assembly that holds QueueTestBrand under a name that matches the
            // Alrizo.Brand.Plugins.*.dll pattern BrandManager searches for; with brand false the
            // folder stays empty.
            if (brand) File.Copy(typeof(QueueTestBrand).Assembly.Location, Path.Combine(Plugins, "Alrizo.Brand.Plugins.QueueTest.dll"));
            // The first argument, 2, is the BulkSendCount that splits the upstream batches checked
            // below; Plugins is the folder searched for the brand.
            _events = new EventManager(2, _cancel.Token, _dir, Path.Combine(_dir, "agent.db"), 1, 1, 7, Plugins, _dir, false, 5, false, "9.9.9");
            var manager = new BrandManager();
            // LogManager is added before BrandManager and the others, matching the agent's order.
            _events.AddPlugin(new LogManager());
            _events.AddPlugin(manager);
            foreach (var plugin in more) _events.AddPlugin(plugin);
            Assert.True(_events.Initialize());
            // LoadBrand returns true even when no brand dll is found; that failure appears only in
            // the log and in later events.
            Assert.True(_events.SendEvent(new LoadBrandEvent()));
            return manager;
        }

        /// <summary>The whole agent with the platform stand-in, started as the agent does it.</summary>
        QueueTestBrand Upstream()
        {
            var url = new Uri(ConfigurationManager.AppSettings["RegistrationUrl"]);
            _platform = new Platform(url.GetLeftPart(UriPartial.Authority) + "/", "127.0.0.1", 5672, "guest", "guest", "alrizo", _platformLog);
            _platform.Start();
            // The DBManager is kept so that tests can store orders directly before the brand
            // refers to them.
            Agent(true, _db = new DBManager(), new MessageManager(), new QueueManager());
            foreach (var start in new IPOSEvent[] { new StartAppEvent(), new StartAppFinishedEvent() })
            {
                // Sent on a worker thread and waited on for up to 15 s, so a hang fails with the
                // event's name instead of blocking the run.
                var task = Task.Run(() => _events.SendEvent(start));
                Assert.True(task.Wait(15000) && task.Result, start.Name);
            }
            return QueueTestBrand.Current;
        }

        /// <summary>The bodies the platform stand-in got on the store's upstream queue, in order.</summary>
        JObject[] UpstreamBodies()
        {
            // In the platform log, each line that names the store's upstream queue is followed by
            // a line holding the JSON body.
            var lines = _platformLog.ToString().Split('\n');
            // Keeps each line whose previous line names the queue; the i > 0 check protects the
            // first line.
            return lines.Where((l, i) => i > 0 && lines[i - 1].Contains(" upstream " + _platform.UpstreamQueue(_store))).Select(JObject.Parse).ToArray();
        }

        /// <summary>
        /// A substring match over every event logged since the constructor cleared the appender.
        /// </summary>
        static bool Logged(string text) => Log.GetEvents().Any(e => e.RenderedMessage.Contains(text));

        /// <summary>
        /// Copied under the list's own lock, so the array stays stable while the brand adds entries
        /// from other threads.
        /// </summary>
        static string[] Calls { get { lock (QueueTestBrand.Calls) return QueueTestBrand.Calls.ToArray(); } }

        /// <summary>
        /// The names of every event on IBrandPlugin, which are the send hooks the brand raises for
        /// the agent to handle.
        /// </summary>
        static readonly string[] Sends = typeof(IBrandPlugin).GetEvents().Select(e => e.Name).ToArray();

        [Fact]
        public void LoadBrand_loads_the_brand_dll_logs_its_version_and_hands_the_brand_to_the_log_and_the_database()
        {
            var db = new DBManager();
            var manager = Agent(true, db);

            Assert.True(Logged($"Brand Plugin loaded [QueueTestBrand] in directory [{Plugins}]."));
            Assert.True(Logged("Brand Plugin version 1.0.  POS Version 2.0"));
            Assert.Equal(_store, manager.StoreId);
            // Reads DBManager's private _brand field to show it holds the same instance that
            // LoadBrand loaded.
            Assert.Same(QueueTestBrand.Current, typeof(DBManager).GetField("_brand", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(db));
            // DBManager gets BrandInfo after LogManager, so its line already reaches the brand.
            bool handed() { lock (QueueTestBrand.Lines) return QueueTestBrand.Lines.Contains("Handle Brand Info Event."); }
            // The brand gets this line from the log, so the test waits until it arrives.
            Assert.True(Until(handed));
        }

        [Fact]
        public void StartAppFinished_initializes_and_subscribes_the_brand_and_StopApp_cleans_it_up_and_unsubscribes()
        {
            var manager = Agent(true);
            var brand = QueueTestBrand.Current;
            // Right after LoadBrand no send hook has a handler.
            Assert.All(Sends, send => Assert.Null(brand.Handler(send)));

            Assert.True(_events.SendEvent(new StartAppFinishedEvent()));
            // StartAppFinished attaches a handler to every send hook.
            Assert.All(Sends, send => Assert.NotNull(brand.Handler(send)));

            Assert.True(_events.SendEvent(new StopAppEvent()));
            // StopApp removes every handler again and resets StoreId to "UNKNOWN".
            Assert.All(Sends, send => Assert.Null(brand.Handler(send)));
            Assert.Equal("UNKNOWN", manager.StoreId);
        }

        /// <summary>
        /// Each status has one brand method; OnHold has none of its own and, like Unknown, goes to
        /// OrderUnknown.
        /// </summary>
        [Theory]
        [InlineData(OrderStatusType.Anticipated, "OrderAnticipated")]
        [InlineData(OrderStatusType.Cancelled, "OrderCanceled")]
        [InlineData(OrderStatusType.ConfirmationPending, "OrderConfirmationPending")]
        [InlineData(OrderStatusType.Confirmed, "OrderConfirmed")]
        [InlineData(OrderStatusType.Fulfilled, "OrderFullfilled")]
        [InlineData(OrderStatusType.OutForDelivery, "OrderOutForDelivery")]
        [InlineData(OrderStatusType.ReadyForConfirmation, "OrderReadyForConfirmation")]
        [InlineData(OrderStatusType.ReadyForPickup, "OrderReadyForPickup")]
        [InlineData(OrderStatusType.Rejected, "OrderRejected")]
        [InlineData(OrderStatusType.Unknown, "OrderUnknown")]
        [InlineData(OrderStatusType.OnHold, "OrderUnknown")]
        public void An_order_upsert_reaches_the_brand_method_of_its_status(OrderStatusType status, string method)
        {
            Agent(true);

            Assert.True(_events.SendEvent(new OrderUpsertEvent(DBManagerTests.NewOrder("O1", DateTime.UtcNow, status))));

            // An upsert makes exactly one brand call, recorded as the appRef followed by the
            // status.
            Assert.Equal(new[] { "order O1 " + status }, Calls);
            Assert.Equal(method, QueueTestBrand.OrderMethod);
        }

        [Fact]
        public void Without_a_brand_in_the_folder_LoadBrand_logs_the_error_and_StartAppFinished_fails()
        {
            // No dll is copied, so the plugins folder stays empty.
            Agent(false);

            Assert.True(Logged($"Failed to load plugins from directory [{Plugins}] pattern [Alrizo.Brand.Plugins.*.dll]."));
            var finished = new StartAppFinishedEvent();
            // StartAppFinished fails, and its event carries the missing-brand message.
            Assert.False(_events.SendEvent(finished));
            Assert.Equal("Brand Plugin is missing.", finished.ErrorMessage);
        }

        /// <summary>
        /// A factory per command, so that each test gets a new event whose ErrorMessage starts out
        /// unset by earlier runs.
        /// </summary>
        static readonly Dictionary<string, Func<IPOSEvent>> Commands = new Dictionary<string, Func<IPOSEvent>>
        {
            ["login"] = () => new POSLoginEvent(new AuthenticateParameters()),
            ["queryCheck"] = () => new POSQueryCheckEvent(new CheckQueryParameters()),
            ["queryPayment"] = () => new POSQueryPaymentEvent(new CheckQueryPaymentParameters()),
            ["querySale"] = () => new POSQuerySaleEvent(new SaleQueryParameters()),
            ["openDrawer"] = () => new POSPassthroughEvent("openDrawer", null),
            ["startCheck"] = () => new POSStartCheckEvent(new CheckStart()),
            ["addItem"] = () => new POSAddItemEvent(new CheckAdd()),
            ["addPayment"] = () => new POSAddPaymentEvent(new CheckPayment()),
            ["reorderItem"] = () => new POSReorderItemEvent(new CheckReorderItemParameters()),
            ["resync"] = () => new POSResyncEvent(new Sync()),
        };

        [Theory]
        [InlineData("login", true)]
        [InlineData("queryCheck", true)]
        [InlineData("queryPayment", true)]
        [InlineData("querySale", true)]
        [InlineData("openDrawer", true)]
        [InlineData("startCheck", false)]
        [InlineData("addItem", false)]
        [InlineData("addPayment", false)]
        [InlineData("reorderItem", false)]
        [InlineData("resync", false)]
        public void Without_a_brand_the_queries_fail_and_the_check_commands_pass_unanswered(string command, bool fails)
        {
            Agent(false);
            var posEvent = Commands[command]();

            // Without a brand, the queries and openDrawer return false with "No brand dll is
            // registered."; the check commands return true and leave ErrorMessage empty.
            Assert.Equal(!fails, _events.SendEvent(posEvent));

            Assert.Equal(fails ? "No brand dll is registered." : "", posEvent.ErrorMessage);
        }

        [Fact]
        public void A_resync_the_brand_throws_on_is_logged_on_its_thread()
        {
            Agent(true);

            // The test brand throws on the resource "fail". SendEvent still returns true, because
            // the resync runs on another thread and the exception is only logged there.
            Assert.True(_events.SendEvent(new POSResyncEvent(new Sync { Resource = "fail" })));

            bool logged() => Log.GetEvents().Any(e => e.ExceptionObject?.Message == "resync failed");
            Assert.True(Until(logged));
        }

        [Fact]
        public void A_brand_send_of_one_item_and_of_a_list_goes_upstream_in_batches_and_the_item_results_come_back()
        {
            var brand = Upstream();

            // The handlers are the delegates BrandManager attached during StartAppFinished, called
            // as the brand would call them.
            var one = ((SendItemHandler)brand.Handler("SendItem"))("upsert", new Item("i0", "Soup", "d1", false));
            var list = ((SendItemsHandler)brand.Handler("SendItems"))("upsert", Enumerable.Range(1, 5).Select(i => new Item("i" + i, "Dish", "d1", false)).ToList());

            Assert.False(one.IsError, one.ErrorMessage);
            Assert.False(list.IsError, list.ErrorMessage);
            var bodies = UpstreamBodies();
            // With BulkSendCount 2, the single item goes as one request and the list of five as
            // batches of 2, 2 and 1.
            Assert.Equal(new[] { 1, 2, 2, 1 }, bodies.Select(b => ((JArray)b["request"]).Count));
            // useTransaction is false for the single send and true for each batch of the list.
            Assert.Equal(new[] { false, true, true, true }, bodies.Select(b => (bool)b["useTransaction"]));
            // Batching keeps the list's order, i1 to i5.
            Assert.Equal(new[] { "i1", "i2", "i3", "i4", "i5" }, bodies.Skip(1).SelectMany(b => b["request"]).Select(r => (string)r["params"]["id"]));
            Assert.Equal("item", one.Results.Single().Resource);
            // Every one of the five items comes back with its own result.
            Assert.Equal(5, list.Results.Count(r => r.Resource == "item" && !r.IsError));
        }

        [Fact]
        public void A_sale_whose_item_has_a_discount_from_AddDiscount_goes_upstream()
        {
            var brand = Upstream();
            var sale = new Sale("s1", SaleType.Sale, DateTime.Today, "e1");
            // AddItem returns the item, so AddDiscount attaches the 100 discount to that item and
            // not to the sale.
            sale.AddItem("g1", "Food", "si1", "i1", 1, SaleType.Sale).AddDiscount("sd1", "Promo", 100);

            var sent = ((SendSaleHandler)brand.Handler("SendSale"))("upsert", sale);

            Assert.False(sent.IsError, sent.ErrorMessage);
            // The discount has to appear nested under the sale's first item group and first item
            // in the single upstream request.
            Assert.Equal("Promo", (string)UpstreamBodies().Single()["request"].Single().SelectToken("params.itemGroups[0].items[0].discounts[0].name"));
        }

        [Fact]
        public void A_range_delete_goes_upstream_as_rangeDelete_and_a_status_change_as_an_OrderStatusChangeEvent()
        {
            var brand = Upstream();
            // The order is stored first so that the status change below can refer to S1.
            _db.OrderInsert(DBManagerTests.NewOrder("S1", DateTime.UtcNow, OrderStatusType.New));

            // Deleting Sale records over a date range is sent as the action rangeDelete on the
            // resource sale.
            var deleted = ((SendDeleteResourceHandler)brand.Handler("SendDeleteResource"))(typeof(Sale), new DateRange { Start = DateTime.Today.AddDays(-1), End = DateTime.Today });
            var changed = ((SendOrderStatusChangeHandler)brand.Handler("SendOrderStatusChange"))(OrderStatusChangeRequest.CreateConfirmStatus("key", "S1", "u1", "Ann"));

            Assert.False(deleted.IsError, deleted.ErrorMessage);
            Assert.False(changed.IsError, changed.ErrorMessage);
            var requests = UpstreamBodies().Select(b => b["request"].Single()).ToArray();
            Assert.Equal(new[] { "rangeDelete sale", "upsert orderStatusChangeRequest" }, requests.Select(r => r["action"] + " " + r["resource"]));
            // The status change keeps the order's appRef in its params.
            Assert.Equal("S1", (string)requests[1]["params"]["appRef"]);
            // The change was stored as new (InsertChange) and sent with the brand's identity.
            Assert.True(_db.OrderStatusChangeRequestGet("key", "S1", null).RequestSent);
            // The upstream traffic is marked with the brand's store id and product name.
            Assert.Contains($"locationId={_store}", _platformLog.ToString());
            Assert.Contains("product=QueueTestBrand", _platformLog.ToString());
        }
    }
}

/*
 * Tests DBManager on a SQLite file in a temp folder made for each test. It covers migration on
 * StartApp, storing orders and status changes, the upsert path through one context and
 * transaction, and the background work that StartAppFinished begins: sending status changes,
 * approving due ETA orders and purging old orders. Start builds the EventManager with a retention
 * period and any extra plug-ins, and Initialize and StartApp must both succeed before any store
 * call. Background results are awaited with WaitFor and checked by counting rows through a fresh
 * AlrizoContext. Host takes the place of the receiver of OrderStatusChange events and answers as
 * told, and Brand is a proxy IBrandPlugin whose string members return their own names.
 */
using System;
using System.IO;
using System.Linq;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using System.Threading;
using Alrizo.Biz;
using Alrizo.Biz.Events;
using Alrizo.Brand.Interfaces;
using Alrizo.Core.Interfaces;
using Alrizo.Objects;
using Alrizo.Objects.Data.Core;
using Alrizo.Plugin;
using log4net.Appender;
using Microsoft.Data.Sqlite;
using Microsoft.EntityFrameworkCore;
using Xunit;
using static Alrizo.Tests.Wait;

namespace Alrizo.Tests
{
    /// <summary>
    /// DBManager on a real SQLite file in a temp folder, joined to an EventManager as the agent
    /// does it: LogManager first, then DBManager, Initialize, StartApp.
    /// </summary>
    public class DBManagerTests : IDisposable
    {
        static readonly MemoryAppender Log = new MemoryAppender();
        static DBManagerTests() { log4net.Config.BasicConfigurator.Configure(Log); }

        readonly string _dir = Path.Combine(Path.GetTempPath(), "alrizo-db-" + Guid.NewGuid().ToString("N"));
        readonly CancellationTokenSource _cancel = new CancellationTokenSource();
        EventManager _events;
        DBManager _db;

        string DbFile => Path.Combine(_dir, "agent.db");

        /// <summary>
        /// The retention period defaults to 7 days; the DailyPurge tests pass their own value.
        /// Extra plug-ins join after DBManager.
        /// </summary>
        DBManager Start(int retentionDays = 7, params IPOSPlugin[] more)
        {
            Directory.CreateDirectory(_dir);
            Log.Clear();
            // The database file lives in the test folder, and _dir is also given as the folders
            // the EventManager is passed, so everything is removed together.
            _events = new EventManager(1, _cancel.Token, "", DbFile, 1, 1, retentionDays, _dir, _dir, true, 5, false, "1.0");
            _events.AddPlugin(new LogManager());
            _events.AddPlugin(_db = new DBManager());
            foreach (var plugin in more) _events.AddPlugin(plugin);
            Assert.True(_events.Initialize());
            Assert.True(_events.SendEvent(new StartAppEvent()));
            return _db;
        }

        public void Dispose()
        {
            // StopApp is sent before cancelling and deleting, so DBManager can finish with the
            // file before the folder goes.
            _events?.SendEvent(new StopAppEvent());
            _cancel.Cancel();
            if (Directory.Exists(_dir)) Directory.Delete(_dir, true);
        }

        /// <summary>
        /// A substring match over every event logged since Start cleared the appender.
        /// </summary>
        static bool Logged(string text) => Log.GetEvents().Any(e => e.RenderedMessage.Contains(text));

        static void WaitFor(Func<bool> done)
        {
            Assert.True(Until(done, 15000));
        }

        /// <summary>
        /// Builds a complete order: one group holding one item with two modifiers, the second
        /// nested under the first (POS3 under POS2); one payment of 1350; one New history entry;
        /// one tax of 100; pickup info; and Manual flow. It stores as three line-item rows and one
        /// payment transaction.
        /// </summary>
        internal static Order NewOrder(string appRef, DateTime placedAt, OrderStatusType status = OrderStatusType.Confirmed)
        {
            var order = new Order("key", appRef, placedAt, OrderFulfillmentType.Pickup, 1350, "", appRef, 1350, placedAt, status, 0, 100);
            order.AddItem(appRef + "g", "Mains", appRef + "i", "POS1").AddModifier(appRef + "m1", "POS2").AddModifier(appRef + "m2", "POS3");
            order.AddPayment(appRef + "p", OrderPaymentType.Unknown, 1350);
            order.AddStatusHistory(appRef + "h", OrderStatusType.New, placedAt, OrderStatusChangeRequestSource.Pos, "u1", "Ann");
            order.AddTax(appRef + "t", "Tax", 100);
            order.SetPickupInfo(appRef + "pk", appRef + "c", "Ann", "555");
            order.SetActualFulfillmentFlow(FulfillmentFlow.Manual);
            return order;
        }

        /// <summary>
        /// Opens its own context for each call, so it counts only the rows already saved to the
        /// file.
        /// </summary>
        int Count<T>() where T : class
        {
            using (var db = new AlrizoContext("Data Source=" + DbFile)) return db.Set<T>().Count();
        }

        [Fact]
        public void StartAppMigratesTheDatabaseFileWithEveryTableOfTheModel()
        {
            Start();

            Assert.True(File.Exists(DbFile));
            Assert.True(Logged("Database migrated."));
            using (var db = new AlrizoContext("Data Source=" + DbFile))
            using (var connection = new SqliteConnection("Data Source=" + DbFile))
            {
                connection.Open();
                var command = connection.CreateCommand();
                // Lists the table names that actually exist in the file, so they can be compared
                // with the model.
                command.CommandText = "SELECT name FROM sqlite_master WHERE type = 'table'";
                var tables = new System.Collections.Generic.List<string>();
                using (var reader = command.ExecuteReader()) while (reader.Read()) tables.Add(reader.GetString(0));
                // Each entity type's table must exist, and no migration may be left pending.
                Assert.All(db.Model.GetEntityTypes(), e => Assert.Contains(e.GetTableName(), tables));
                Assert.Empty(db.Database.GetPendingMigrations());
            }
        }

        [Fact]
        public void OrderStoreInsertsGetsWithAllChildrenAndDeletesWithThem()
        {
            var db = Start();
            var order = NewOrder("A1", DateTime.Now);
            // With UpdatedAt set, OrderGetUpdatedRecord finds the order from a second earlier but
            // not at exactly that time, so the comparison is strictly later.
            order.UpdatedAt = DateTime.UtcNow;

            Assert.True(db.OrderInsert(order));
            Assert.True(db.OrderExists("key", "A1"));
            var stored = db.OrderGet("key", "A1");
            Assert.Equal(order.Id, stored.Id);
            var item = stored.LineGroups.Single().LineItems.Single();
            Assert.Equal("POS3", item.LineModifiers.Single().LineModifiers.Single().PosId);
            Assert.Equal("TEST CARD", stored.Payments.Single().GatewayData.Card.HolderName);
            Assert.Equal("OK710W", stored.Payments.Single().GatewayData.Transaction.AuthorizationCode);
            Assert.Equal("Ann", stored.PickupInfo.ContactInfo.Name);
            Assert.Equal(OrderStatusType.New, stored.FindHistory(OrderStatusType.New).Status);
            Assert.Null(stored.FindHistory(OrderStatusType.Fulfilled));
            Assert.Equal(100, stored.Taxes.Single().Amount);
            Assert.Equal(FulfillmentFlow.Manual, stored.GetActualFulfillmentFlow());
            Assert.Equal("A1", db.OrderGetUpdatedRecord(order.UpdatedAt.AddSeconds(-1)).AppRef);
            Assert.Null(db.OrderGetUpdatedRecord(order.UpdatedAt));

            Assert.True(db.OrderDelete("key", "A1"));
            Assert.False(db.OrderExists("key", "A1"));
            // Deleting the order also removes its items, card, contact, settings and history rows.
            Assert.Equal(0, Count<OrderLineItem>() + Count<OrderPaymentCard>() + Count<ContactInfo>() + Count<OrderSetting>() + Count<OrderStatusHistoryItem>());
        }

        [Fact]
        public void AnOrderGivenAnIdKeepsItInJsonAndInTheStore()
        {
            var db = Start();
            var order = new Order("key", "A5", DateTime.Now, OrderFulfillmentType.Pickup, 100, "order-5", "A5", 100, DateTime.Now, OrderStatusType.New, 0, 0);

            // An order made with an Id keeps it through ToJson(false, false) and back, and also
            // through the store.
            Assert.Equal("order-5", JsonObject.FromJson<Order>(order.ToJson(false, false)).Id);
            Assert.True(db.OrderInsert(order));
            Assert.Equal("order-5", db.OrderGet("key", "A5").Id);
        }

        [Fact]
        public void UpsertPathRewritesAnOrderInOneTransaction()
        {
            // As MessageManager does it: read, delete and insert again through one context.
            var db = Start();
            db.OrderInsert(NewOrder("A2", DateTime.Now));
            using (var context = db.OpenDatabase())
            {
                // The read, delete and insert all go through this context, so the rewrite is
                // committed as one unit.
                var transaction = db.BeginTransaction(context);
                var order = db.OrderGet("key", "A2", context);
                Assert.True(db.OrderDelete("key", "A2", context));
                order.Status = OrderStatusType.Fulfilled;
                order.AddStatusHistory("", OrderStatusType.Fulfilled, DateTime.UtcNow, OrderStatusChangeRequestSource.Solsavo, "u", "n");
                Assert.True(db.OrderInsert(order, context));
                Assert.True(db.CommitTransaction(transaction));
            }

            var stored = db.OrderGet("key", "A2");
            Assert.Equal(OrderStatusType.Fulfilled, stored.Status);
            // Two history entries: the New one from NewOrder plus the Fulfilled one added here.
            Assert.Equal(2, stored.StatusHistory.Count);
            // Three rows in total: the item and its two modifiers.
            Assert.Equal(3, Count<OrderLineItem>());
        }

        [Fact]
        public void StatusChangeRequestAndResponseStore()
        {
            var db = Start();
            var request = OrderStatusChangeRequest.CreateConfirmStatus("key", "A3", "u1", "Ann");
            Assert.True(db.OrderStatusChangeRequestInsert(request));
            Assert.Equal("A3", db.OrderStatusChangeRequestGet(request.Id, null).AppRef);
            // A request not yet sent is returned as the updated record; once RequestSent is saved,
            // nothing is returned.
            Assert.Equal(request.Id, db.OrderStatusChangeRequestGetUpdatedRecord().Id);
            request.RequestSent = true;
            Assert.True(db.OrderStatusChangeRequestUpdate(request));
            Assert.Null(db.OrderStatusChangeRequestGetUpdatedRecord());
            Assert.True(db.OrderStatusChangeRequestGet("key", "A3", null).RequestSent);
            Assert.True(db.OrderStatusChangeRequestDelete("key", "A3", null));
            Assert.Null(db.OrderStatusChangeRequestGet(request.Id, null));

            var response = new OrderStatusChangeResponse { AppKey = "key", AppRef = "A3", RequestId = request.Id };
            Assert.True(db.OrderStatusChangeResponseInsert(response));
            Assert.Equal(1, Count<OrderStatusChangeResponse>());
            Assert.True(db.OrderStatusChangeResponseDelete("key", "A3"));
            Assert.Equal(0, Count<OrderStatusChangeResponse>());
            // OrderDelete returns false when no order matches.
            Assert.False(db.OrderDelete("key", ""));
        }

        [Theory]
        [InlineData("ok", true)]
        [InlineData("error", false)]
        [InlineData("null", false)]
        [InlineData("fail", false)]
        public void OrderCheckerSendsAnUnsentRequestAndMarksItSent(string answer, bool sent)
        {
            // Answer sets how Host replies: "ok" succeeds, "error" sets a response error, "null"
            // drops the response, and "fail" returns Fail.
            var host = new Host { Answer = answer };
            var db = Start(7, host);
            var request = OrderStatusChangeRequest.CreateConfirmStatus("key", "A4", "u1", "Ann");
            db.OrderStatusChangeRequestInsert(request);
            // BrandInfo comes before StartAppFinished, so the order checker has a brand when it
            // starts.
            _events.SendEvent(new BrandInfoEvent(Brand.Create()));
            _events.SendEvent(new StartAppFinishedEvent());

            // The request is marked sent only when Host answers "ok"; an error, a missing response
            // or Fail leaves it unsent.
            WaitFor(() => host.Seen > 0 && db.OrderStatusChangeRequestGet(request.Id, null).RequestSent == sent);
            Assert.Equal(request.Id, host.Last.Change.Id);
            // The event's Id comes from the brand's Id property, which the Brand proxy answers as
            // "get_Id" without its first four characters, that is "Id".
            Assert.Equal("Id", host.Last.Id);
        }

        [Fact]
        public void FulfillmentCheckerRequestsApprovalForDuePendingEtaOrdersOnly()
        {
            var db = Start();
            // Five minutes ago, so an estimate set to this time is already due.
            var past = DateTime.UtcNow.AddMinutes(-5);
            // Builds an order with the ETA flow, sets the estimate on each fulfillment info it
            // has, and stores it.
            Order Eta(string appRef, DateTime estimate, OrderStatusType status = OrderStatusType.PendingPaymentActionRequired, OrderFulfillmentType type = OrderFulfillmentType.Pickup)
            {
                var order = NewOrder(appRef, past, status);
                order.FulfillmentType = type;
                order.PickupInfo.EstimatedAt = estimate;
                if (type == OrderFulfillmentType.Delivery) order.SetDeliveryInfo(appRef + "d", appRef + "dc", "Bo", "1", appRef + "a", "1 Main", "Town", "ST", "1");
                if (type == OrderFulfillmentType.DineIn) order.SetDineInInfo(appRef + "di", appRef + "dic", "Cy", "2");
                if (order.DeliveryInfo != null) order.DeliveryInfo.EstimatedAt = estimate;
                if (order.DineInInfo != null) order.DineInInfo.EstimatedAt = estimate;
                order.SetActualFulfillmentFlow(FulfillmentFlow.ETA);
                db.OrderInsert(order);
                return order;
            }
            // Requests are expected only for due, delivery and dinein; later is not due yet,
            // confirmed and cancelled have other statuses, and manual uses the Manual flow.
            Eta("due", past);
            Eta("delivery", past, type: OrderFulfillmentType.Delivery);
            Eta("dinein", past, type: OrderFulfillmentType.DineIn);
            Eta("later", DateTime.UtcNow.AddHours(1));
            Eta("confirmed", past, OrderStatusType.Confirmed);
            Eta("cancelled", past, OrderStatusType.Cancelled);
            db.OrderInsert(NewOrder("manual", past));
            // This already-sent request for "due" is expected to be moved to
            // PendingPaymentApproved rather than joined by a new one, which keeps the total at
            // three.
            var old = OrderStatusChangeRequest.CreateConfirmStatus("key", "due", "u1", "Ann");
            old.RequestSent = true;
            db.OrderStatusChangeRequestInsert(old);

            _events.SendEvent(new BrandInfoEvent(Brand.Create()));
            _events.SendEvent(new StartAppFinishedEvent());

            WaitFor(() => Count<OrderStatusChangeRequest>() == 3 && db.OrderStatusChangeRequestGet(old.Id, null).Status == OrderStatusType.PendingPaymentApproved);
            // Waits past the point where the three requests appear, so that an extra request from
            // a later checker pass would also be caught.
            Thread.Sleep(1500);
            using (var context = db.OpenDatabase())
            {
                var requests = context.OrderStatusChangeRequests.ToList();
                Assert.Equal(new[] { "delivery", "dinein", "due" }, requests.Select(r => r.AppRef).OrderBy(r => r));
                Assert.All(requests, r => Assert.Equal(OrderStatusType.PendingPaymentApproved, r.Status));
                // Every approval carries the user id AutoConfirmUserID.
                Assert.All(requests, r => Assert.Equal("AutoConfirmUserID", r.PosUserId));
            }
        }

        /// <summary>
        /// With 7 days only the 9-day-old order is purged; with -3 days the 9-day and 7.5-day ones
        /// go, while the 12-hour one stays in both cases.
        /// </summary>
        [Theory]
        [InlineData(7, 1)]
        [InlineData(-3, 2)]
        public void DailyPurgeDeletesOrdersPastRetentionWithTheirChildren(int retentionDays, int deleted)
        {
            var db = Start(retentionDays);
            db.OrderInsert(NewOrder("old", DateTime.Now.AddDays(-9)));
            db.OrderInsert(NewOrder("week", DateTime.Now.AddDays(-7.5)));
            db.OrderInsert(NewOrder("new", DateTime.Now.AddHours(-12)));

            _events.SendEvent(new StartAppFinishedEvent());

            WaitFor(() => Logged("Deleted " + deleted + " orders older than"));
            Assert.False(db.OrderExists("key", "old"));
            Assert.Equal(deleted == 1, db.OrderExists("key", "week"));
            Assert.True(db.OrderExists("key", "new"));
            // Each remaining order keeps three line-item rows and one payment transaction, so
            // after one deletion 6 and 2 are left.
            Assert.Equal(3 * (3 - deleted), Count<OrderLineItem>());
            Assert.Equal(3 - deleted, Count<OrderPaymentTransaction>());
        }

        /// <summary>The host end of OrderStatusChange events (MessageManager's place).</summary>
        class Host : POSPlugin
        {
            public string Answer;
            public int Seen;
            public OrderStatusChangeEvent Last;
            public override string Name => "Host";
            public override int Type => POSPluginType.Message;
            protected override bool CleanupPlugin() => true;
            protected override bool InitializePlugin() => EventManager.RegisterEvent(POSEventType.OrderStatusChange, this);

            /// <summary>
            /// Seen is incremented with Interlocked because the checker calls this from its own
            /// thread while the test polls it.
            /// </summary>
            protected override int HandleEventPlugin(IPOSEvent posEvent)
            {
                Last = (OrderStatusChangeEvent)posEvent;
                if (Answer == "error") Last.Response.SetError("refused");
                if (Answer == "null") Last.Response = null;
                Interlocked.Increment(ref Seen);
                return Answer == "fail" ? POSEventResult.Fail : POSEventResult.Ok;
            }
        }

        /// <summary>A brand whose string properties answer their own names.</summary>
        class Brand : RealProxy
        {
            Brand() : base(typeof(IBrandPlugin)) { }
            public static IBrandPlugin Create() => (IBrandPlugin)new Brand().GetTransparentProxy();

            public override IMessage Invoke(IMessage msg)
            {
                var call = (IMethodCallMessage)msg;
                var method = (System.Reflection.MethodInfo)call.MethodBase;
                object value = method.ReturnType == typeof(string) ? call.MethodName.Substring(4) : null;
                return new ReturnMessage(value, null, 0, call.LogicalCallContext, call);
            }
        }
    }
}

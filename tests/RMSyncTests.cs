using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using Alrizo.Biz.Events;
using Alrizo.Core.Interfaces;
using Alrizo.Plugin;
using Apollo;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Alrizo.Tests
{
    /// <summary>
    /// The RM plug-in (out/Plugins, loaded by BrandManager) sends the stand-in POS folder's data
    /// upstream: on a downstream resync of one resource, and on a request row the POS writes into
    /// LHSYNC. One agent (AgentDomain: log, brand, DB and message plug-ins, BulkSendCount 5) serves
    /// the class; in the queue's place a recorder that answers as the platform does.
    /// </summary>
    public class RMSyncTests : IClassFixture<RMSyncTests.Agent>
    {
        public sealed class Agent : IDisposable
        {
            public readonly AgentDomain Domain = new AgentDomain();
            public Agent() { Domain.Run(Start); }
            public void Dispose() { Domain.Dispose(); }

            static void Start()
            {
                AgentDomain.Agent(new Platform());
                AppDomain.CurrentDomain.SetData("Started", DateTime.Now);
            }
        }

        /// <summary>The upstream recorder; answers "error" to a message of a resource in Fail.</summary>
        public class Platform : AgentDomain.Upstream
        {
            public static string[] Fail = { };

            protected override int HandleEventPlugin(IPOSEvent posEvent)
            {
                int result = base.HandleEventPlugin(posEvent);
                var send = (MessageSendEvent)posEvent;
                if (JObject.Parse(send.Message)["request"].Any(item => Fail.Contains((string)item["resource"])))
                {
                    var response = JObject.Parse(send.Response);
                    response["status"] = "error";
                    send.Response = response.ToString();
                }
                return result;
            }
        }

        readonly Agent _agent;
        public RMSyncTests(Agent agent) { _agent = agent; }

        // resource, resync params, items sent upstream, ids upserted, a field of the first upsert and its value
        [Theory]
        [InlineData("department", "{key:'2'}", 1, "2", "name", "Drinks")]
        [InlineData("job", "{key:'2'}", 1, "2", "name", "Server")]
        [InlineData("employee", "{key:'2'}", 1, "2", "firstName", "Bob Server")]
        [InlineData("item", "{key:'1'}", 1, "1", "description", "Beef burger with lettuce and tomato")]
        [InlineData("revenueCenter", "{key:'2'}", 1, "2", "name", "Online")]
        [InlineData("sale", "{startDate:'2025-06-01T10:00:00',endDate:'2025-06-01T20:00:00'}", 1, "SLS2506.DBF_1001", "guestCount", "2")]
        // Within the open session 2, which has no end yet.
        [InlineData("sale", "{startDate:'2025-06-02T10:00:00',endDate:'2025-06-02T20:00:00'}", 1, "SLS2506.DBF_1002", "guestCount", "3")]
        // The old schedules 1_1..39_9 are deleted first (351 items, 71 batches).
        [InlineData("schedule", "{}", 352, "1_1", "scheduleType", "DAILY")]
        [InlineData("tax", "{key:'2_1'}", 1, "2_1", "name", "Liquor Tax")]
        [InlineData("timecard", "{startDate:'2025-06-01T10:00:00',endDate:'2025-06-01T20:00:00'}", 2, "LOGIN25.DBF_1,LOGIN25.DBF_2", "employeeId", "1")]
        // 14 h 10 min less a paid rest of 10 min and the 5 min past its limit, unpaid: 50100 s of work.
        [InlineData("timecard", "{startDate:'2025-06-01T10:00:00',endDate:'2025-06-01T20:00:00'}", 2, "LOGIN25.DBF_1,LOGIN25.DBF_2", "segments[2].duration", "50100")]
        [InlineData("cashTransaction", "{startDate:'2025-06-01T10:00:00',endDate:'2025-06-01T20:00:00'}", 4,
            "POUT2506.DBF1,STARTING_CASH_DRAW25.DBF1,CASH_COUNTED_DRAW25.DBF1,CASH_RECEIVED_PMT2506.DBF1001", "amount", "1000")]
        [InlineData("discount", "{key:'COUPON_1'}", 1, "COUPON_1", "name", "Free Soda")]
        [InlineData("mediaType", "{key:'2'}", 1, "2", "name", "Visa")]
        [InlineData("revenueClass", "{key:'2'}", 1, "2", "name", "Beverage")]
        [InlineData("section", "{key:'1'}", 1, "1", "name", "Main Room")]
        [InlineData("table", "{key:'2'}", 1, "2", "description", "Patio")]
        [InlineData("menu", "{}", 1, null, "departments[0].items[1].name", "Fries")]
        [InlineData("customer", "{key:'1'}", 1, "1", "addresses[0].city", "Springfield")]
        // A resource the plug-in does not know: nothing is sent, and the agent answers as usual.
        [InlineData("tip", "{key:'1'}", 0, "", null, null)]
        public void DownstreamResyncSendsTheResourceBuiltFromItsTablesInBatches(string resource, string parameters, int count, string ids, string field, string value)
        {
            _agent.Domain.Run(new Resync { Resource = resource, Params = parameters, Count = count, Ids = ids, Field = field, Value = value }.Run);
        }

        [Fact]
        public void ItemResyncRebuildsTheItemsWhenOnlyTheModifierSetTableChanged()
        {
            _agent.Domain.Run(() =>
            {
                var item = new Resync { Resource = "item", Params = "{key:'1'}", Count = 1, Ids = "1" };
                item.Run();
                File.SetLastWriteTime(AgentDomain.PosFolder + "MODSET.DBF", DateTime.Now.AddMinutes(1));
                long seen = new FileInfo(AgentDomain.PosFolder + "RMPlugin.log").Length;
                item.Run();
                string log = File.ReadAllText(AgentDomain.PosFolder + "RMPlugin.log").Substring((int)seen);
                Assert.Contains("Building Menu....", log);
                Assert.DoesNotContain("Menu items have not been modified", log);
            });
        }

        [Serializable]
        sealed class Resync
        {
            public string Resource, Params, Ids, Field, Value;
            public int Count;

            public void Run()
            {
                lock (AgentDomain.Upstream.Sent) AgentDomain.Upstream.Sent.Clear();
                var parameters = JObject.Parse(Params);
                parameters["resource"] = Resource;
                var reply = AgentDomain.Ask(new JObject { ["id"] = "r1", ["request"] = new JArray(new JObject { ["action"] = "resync", ["resource"] = "pos", ["params"] = parameters }) }.ToString());
                Assert.Equal("ok", (string)reply["status"]);
                // BrandManager runs the resync on its worker thread: wait for it to end.
                var brand = AgentDomain.Events.GetPlugin<BrandManager>(POSPluginType.Brand);
                var worker = (Thread)typeof(BrandManager).GetField("_resyncWorker", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(brand);
                Assert.True(worker.Join(60000));

                List<JObject> sent;
                lock (AgentDomain.Upstream.Sent) sent = AgentDomain.Upstream.Sent.ToList();
                var items = sent.SelectMany(message => message["request"]).ToList();
                Assert.Equal(Count, items.Count);
                // Each send goes as transactions of at most BulkSendCount items, as few as fit.
                Assert.All(sent, message => Assert.True((bool)message["useTransaction"] && message["request"].Count() <= 5));
                Assert.Equal(items.GroupBy(item => (string)item["action"]).Sum(g => (g.Count() + 4) / 5), sent.Count);
                Assert.All(items, item => Assert.Equal(Resource, (string)item["resource"]));
                var upserts = items.Where(item => (string)item["action"] == "upsert").ToList();
                if (Ids != null)
                    Assert.Equal(Ids, string.Join(",", upserts.Select(item => (string)item["params"]["id"])));
                if (Field != null)
                    Assert.Equal(Value, (string)upserts[0]["params"].SelectToken(Field));
            }
        }

        // ---- LHSYNC: requests the POS writes while the agent runs ----

        static readonly int[] Everything = { 4, 18, 14, 17, 12, 11, 7, 5, 1, 16, 15, 13, 10, 6, 3, 2, 9 };   // ObjectSyncType, in sync order

        [Fact]
        public void LHSyncEverythingSendsEachResourceAndWritesItsStateCountsAndDetailRows()
        {
            _agent.Domain.Run(SyncEverything);
        }

        static void SyncEverything()
        {
            // stEverything, Upsert; the platform refuses the revenue centers, taxes and media types.
            Platform.Fail = new[] { "revenueCenter", "tax", "mediaType" };
            try
            {
                Assert.Equal(2, Request(10, 3, 1, ""));     // PartiallySuccessful: 14 sent, 3 failed
                var details = Details(10);
                Assert.Equal(Everything, details.Select(d => (int)d[0]));
                Assert.All(details, d => Assert.NotEqual("", d[2]));
                Assert.Equal(new[] { 7, 1, 10 }, details.Where(d => (bool)d[3]).Select(d => (int)d[0]));
                Assert.All(details.Where(d => (bool)d[3]), d => Assert.Equal("Response is [error].", d[1]));
            }
            finally
            {
                Platform.Fail = new string[0];
            }
            var sent = Sent();
            Assert.Equal(new[] { "cashTransaction", "customer", "department", "discount", "employee", "item", "job", "mediaType", "menu",
                "revenueCenter", "revenueClass", "sale", "schedule", "section", "table", "tax", "timecard" }, sent.Keys.OrderBy(k => k, StringComparer.Ordinal));
            Assert.Equal(new[] { "upsert:1", "upsert:2" }, sent["revenueCenter"]);
            Assert.Equal(new[] { "upsert:1", "upsert:2" }, sent["revenueClass"]);
            // No sessions given: those of the last closed session (1).
            Assert.Equal(new[] { "upsert:SLS2506.DBF_1001" }, sent["sale"]);
            Assert.Equal(new[] { "upsert:LOGIN25.DBF_1", "upsert:LOGIN25.DBF_2" }, sent["timecard"]);
        }

        [Fact]
        public void LHSyncTransactionalSendsTheSalesOfTheSessionsFromTheLowestNumberToTheHighest()
        {
            _agent.Domain.Run(() =>
            {
                Assert.Equal(1, Request(12, 2, 1, "2,10"));     // stTransactional, Upsert: sessions 2 to 10
                Assert.Equal(new[] { "upsert:SLS2506.DBF_1002" }, Sent()["sale"]);
            });
        }

        [Fact]
        public void LHSyncTransactionalRangeDeleteSendsARangeDeleteOfSalesAndTimecards()
        {
            _agent.Domain.Run(RangeDelete);
        }

        static void RangeDelete()
        {
            Assert.Equal(1, Request(11, 2, 3, "2025/06/01-2025/06/02"));     // Success
            Assert.Equal(new[] { 5, 16 }, Details(11).Select(d => (int)d[0]));
            List<JToken> items;
            lock (AgentDomain.Upstream.Sent) items = AgentDomain.Upstream.Sent.SelectMany(message => message["request"]).ToList();
            Assert.Equal(new[] { "rangeDelete:sale", "rangeDelete:timecard" }, items.Select(item => item["action"] + ":" + item["resource"]));
            Assert.All(items, item => Assert.Equal(new DateTime(2025, 6, 1), (DateTime)item["params"]["range"]["start"]));
            Assert.All(items, item => Assert.Equal(new DateTime(2025, 6, 2), (DateTime)item["params"]["range"]["end"]));
        }

        /// <summary>
        /// Writes a request into LHSYNC once the plug-in watches it (its first check runs 5 s after
        /// start) and waits for the row to be Complete; gives its SYNC_SUCC. The row is written
        /// whole before the record count takes it in (Apollo's Append puts a blank row in the file
        /// at once, which the watcher could take up half-written): it is made in a copy of the table.
        /// </summary>
        static int Request(int id, int type, int action, string parameters)
        {
            lock (AgentDomain.Upstream.Sent) AgentDomain.Upstream.Sent.Clear();
            var wait = (DateTime)AppDomain.CurrentDomain.GetData("Started") + TimeSpan.FromSeconds(6) - DateTime.Now;
            if (wait > TimeSpan.Zero)
                Thread.Sleep(wait);
            string copy = Path.Combine(Path.GetTempPath(), "alrizo-lhsync-" + Guid.NewGuid().ToString("N")) + "/";
            Directory.CreateDirectory(copy);
            File.Copy(AgentDomain.PosFolder + "LHSYNC.DBF", copy + "LHSYNC.DBF");
            var lhsync = new ApolloTable { DatabaseName = copy, TableName = "LHSYNC.DBF" };
            Assert.NotEqual(0, lhsync.Open());
            lhsync.Append();
            lhsync.PutInteger("SYNC_ID", id);
            lhsync.PutInteger("SYNC_TYPE", type);
            lhsync.PutInteger("SYNC_ACT", action);
            lhsync.PutString("PARAMS", parameters);
            lhsync.Commit();
            int recNo = lhsync.RecNo;
            lhsync.Close();
            byte[] table = File.ReadAllBytes(copy + "LHSYNC.DBF");
            Directory.Delete(copy, true);
            int start = BitConverter.ToUInt16(table, 8) + (recNo - 1) * BitConverter.ToUInt16(table, 10);
            using (var file = new FileStream(AgentDomain.PosFolder + "LHSYNC.DBF", FileMode.Open, FileAccess.Write, FileShare.ReadWrite))
            {
                file.Position = start;
                file.Write(table, start, table.Length - start);
                file.Flush();
                file.Position = 4;
                file.Write(table, 4, 4);
            }
            for (int i = 0; i < 600; i++)
            {
                Thread.Sleep(100);
                lhsync = Open("LHSYNC.DBF");
                lhsync.Go(recNo);
                if (lhsync.GetInteger("SYNC_RES") == 2)                 // SyncRes.Complete
                {
                    Assert.NotEqual("", lhsync.GetTrimString("END_TIME"));
                    Assert.Equal(id, lhsync.GetInteger("SYNC_ID"));
                    int success = lhsync.GetInteger("SYNC_SUCC");
                    lhsync.Close();
                    return success;
                }
                lhsync.Close();
            }
            throw new TimeoutException("LHSYNC request " + id + " not complete");
        }

        /// <summary>The SYNCDET rows of a request: SYNC_OBJ, ERR_MSG, END_TIME, IS_ERROR.</summary>
        static List<object[]> Details(int id)
        {
            var rows = new List<object[]>();
            var syncdet = Open("SYNCDET.DBF");
            for (syncdet.GoTop(); !syncdet.EOF(); syncdet.Skip(1))
                if (syncdet.GetInteger("SYNC_ID") == id)
                    rows.Add(new object[] { syncdet.GetInteger("SYNC_OBJ"), syncdet.GetTrimString("ERR_MSG"), syncdet.GetTrimString("END_TIME"), syncdet.GetBoolean("IS_ERROR") });
            syncdet.Close();
            return rows;
        }

        static ApolloTable Open(string table)
        {
            var t = new ApolloTable { DatabaseName = AgentDomain.PosFolder, TableName = table };
            Assert.NotEqual(0, t.Open());
            return t;
        }

        /// <summary>What went upstream: per resource, action:id of each item.</summary>
        static Dictionary<string, List<string>> Sent()
        {
            lock (AgentDomain.Upstream.Sent)
                return AgentDomain.Upstream.Sent.SelectMany(message => message["request"]).GroupBy(item => (string)item["resource"])
                    .ToDictionary(g => g.Key, g => g.Select(item => item["action"] + ":" + item["params"]["id"]).ToList());
        }
    }
}

/*
 * Upserts orders into a fresh agent domain per test and checks what the RM plug-in did with them.
 * Each test builds an AgentDomain from setting name/value pairs and runs a static body inside it.
 * The body starts the agent with an Upstream recorder and upserts orders from
 * DBManagerTests.NewOrder. It then inspects the request file PosLink wrote, RMPlugin.log, the
 * stored status change request, or the plug-in's private order list read by reflection.
 * WithPosLink points PosLink at a poslink folder and sets its failure text for the body, then
 * restores the earlier values, so the next test sees the variables as they were.
 */
using System;
using System.Collections;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml;
using Alrizo.Core.Interfaces;
using Alrizo.Objects;
using Alrizo.Plugin;
using Xunit;

namespace Alrizo.Tests
{
    /// <summary>
    /// Orders upserted downstream reach the RM plug-in (out/Plugins) through MessageManager and
    /// BrandManager, in the agent's own domain (AgentDomain) over a fresh stand-in POS folder, with
    /// an upstream recorder in the queue's place. The PosLink stand-in is set through POSLINK_*
    /// variables, which are process-wide: hence a collection of its own, set and restored in the body.
    /// </summary>
    [Collection("RMOrders")]
    public class RMOrderTests
    {
        /// <summary>
        /// Serializes an upsert transaction for the order and returns the reply's status, "ok" or
        /// "error".
        /// </summary>
        static string Upsert(Order order) => (string)AgentDomain.Ask(new QueueTransaction("upsert", order).ToJson(false, false))["status"];

        static DBManager Db => AgentDomain.Events.GetPlugin<DBManager>(POSPluginType.DB);

        static string RMLog => File.ReadAllText(Path.Combine(AgentDomain.PosFolder, "RMPlugin.log"));

        /// <summary>The RM plug-in's order list (RMPlugin._orders), by order id.</summary>
        static IDictionary Orders
        {
            // Reads BrandManager._brand and then that object's _orders by reflection; renaming
            // either private field breaks these tests.
            get
            {
                const BindingFlags hidden = BindingFlags.NonPublic | BindingFlags.Instance;
                var brand = typeof(BrandManager).GetField("_brand", hidden).GetValue(AgentDomain.Events.GetPlugin<BrandManager>(POSPluginType.Brand));
                return (IDictionary)brand.GetType().GetField("_orders", hidden).GetValue(brand);
            }
        }

        static void WithPosLink(string fail, Action body)
        {
            // Both earlier values are kept, null included, so the finally block restores them
            // exactly.
            string dir = Environment.GetEnvironmentVariable("POSLINK_DIR"), failed = Environment.GetEnvironmentVariable("POSLINK_FAIL");
            // PosLink writes each request as a numbered file in this folder, e.g.
            // 0001-AddOrder.xml.
            Environment.SetEnvironmentVariable("POSLINK_DIR", Path.Combine(AgentDomain.PosFolder, "poslink"));
            Environment.SetEnvironmentVariable("POSLINK_FAIL", fail);
            try
            {
                body();
            }
            finally
            {
                Environment.SetEnvironmentVariable("POSLINK_DIR", dir);
                Environment.SetEnvironmentVariable("POSLINK_FAIL", failed);
            }
        }

        [Fact]
        public void A_ready_for_confirmation_order_goes_to_the_POS_as_AddOrder_with_the_settings_and_the_order()
        {
            // Provider ("key", the order's app key) settings for its fulfilment type (Pickup) win
            // over the general ones; one for another type (Delivery) does not.
            using (var agent = new AgentDomain("EmployeeID", "9999", "RevCentID", "3", "keyRevenueCenterPickup", "5", "OOPaymentID", "4",
                "keyPaymentIDDelivery", "9", "TaxTable", "2", "keyTaxTypePickup", "6", "RMFeesItemID", "7", "RMCatchAllItemRefNo", "8"))
            {
                agent.Run(ReadyForConfirmation);
            }
        }

        static void ReadyForConfirmation() => WithPosLink(null, () =>
        {
            // The recorder takes the queue's place, so upstream messages can be read from
            // Upstream.Sent.
            AgentDomain.Agent(new AgentDomain.Upstream());

            Assert.Equal("ok", Upsert(DBManagerTests.NewOrder("R1", DateTime.UtcNow, OrderStatusType.ReadyForConfirmation)));

            // Single: the upsert must have produced exactly one POS request.
            var file = Directory.GetFiles(Path.Combine(AgentDomain.PosFolder, "poslink")).Single();
            Assert.Equal("0001-AddOrder.xml", Path.GetFileName(file));
            var request = new XmlDocument();
            request.Load(file);
            string At(string path) => request.SelectSingleNode("/RMRequest[@action='AddOrder']/RMParams/" + path)?.InnerText;
            // Pickup settings win: RMRevenueCtr is 5 from keyRevenueCenterPickup, not RevCentID 3.
            // keyPaymentIDDelivery 9 is ignored, so RMOOPaymentID is 4. RMTaxID is 6, and
            // RMDiscountID has no setting and is sent as 0.
            Assert.Equal(new[] { "9999", "5", "4", "2", "6", "7", "0", "8" },
                new[] { "RMEmpNo", "RMRevenueCtr", "RMOOPaymentID", "RMTaxTable", "RMTaxID", "RMFeesItemID", "RMDiscountID", "RMCatchAllItemRefNo" }.Select(At));
            Assert.Equal("R1", At("Order/appRef"));
            Assert.Equal("READY_FOR_CONFIRMATION", At("Order/status"));
            Assert.Equal("Mains", At("Order/lineGroups/name"));
            Assert.Equal("POS1", At("Order/lineGroups/lineItems/posId"));
            Assert.Equal("POS3", At("Order/lineGroups/lineItems/lineModifiers/lineModifiers/posId"));
            Assert.Equal("1350", At("Order/payments/amount"));
            Assert.Equal("OK710W", At("Order/payments/gatewayData/transaction/authorizationCode"));
            // A POS that accepts the order causes nothing to be sent upstream.
            Assert.Empty(AgentDomain.Upstream.Sent);
        });

        [Fact]
        public void The_POS_refusing_an_order_sends_a_Rejected_status_change_upstream_and_it_is_stored_as_sent()
        {
            using (var agent = new AgentDomain())
            {
                agent.Run(Refused);
            }
        }

        /// <summary>
        /// PosLink fails every request with this text, which ends up both in the log and in the
        /// upstream message.
        /// </summary>
        static void Refused() => WithPosLink("Table 12 is locked", () =>
        {
            AgentDomain.Agent(new AgentDomain.Upstream());

            // The brand's error fails the item, so the reply is an error without it.
            Assert.Equal("error", Upsert(DBManagerTests.NewOrder("R2", DateTime.UtcNow, OrderStatusType.ReadyForConfirmation)));

            Assert.Contains("POSLink returned error for AddOrder: Table 12 is locked", RMLog);
            var item = AgentDomain.Upstream.Sent.Single()["request"].Single();
            Assert.Equal("upsert orderStatusChangeRequest", item["action"] + " " + item["resource"]);
            // The appKey "key" and the message come from the order and the POS error text.
            Assert.Equal("key R2 REJECTED INTERNAL_ERROR Table 12 is locked", string.Join(" ", new[] { "appKey", "appRef", "status", "reason", "message" }.Select(k => (string)item["params"][k])));
            var stored = Db.OrderStatusChangeRequestGet("key", "R2", null);
            // The change request sent upstream and the one stored share an id, and the stored one
            // is marked as sent.
            Assert.Equal((string)item["params"]["id"], stored.Id);
            Assert.Equal(OrderStatusType.Rejected, stored.Status);
            Assert.Equal(OrderStatusReasonCode.InternalError, stored.Reason);
            Assert.True(stored.RequestSent);
            // The order itself keeps its status; only the change request records the rejection.
            Assert.Equal(OrderStatusType.ReadyForConfirmation, Db.OrderGet("key", "R2").Status);
        });

        [Theory]
        [InlineData("true")]
        [InlineData("false")]
        public void IsAutoConfirm_decides_whether_a_new_operational_order_gets_a_confirmation_request(string isAutoConfirm)
        {
            using (var agent = new AgentDomain("IsAutoConfirm", isAutoConfirm))
            {
                agent.Run(AutoConfirm);
            }
        }

        static void AutoConfirm()
        {
            // Read inside the agent domain, where the AgentDomain pair set it to "true" or
            // "false".
            bool auto = bool.Parse(ConfigurationManager.AppSettings["IsAutoConfirm"]);
            AgentDomain.Agent(new AgentDomain.Upstream());

            // No confirmationFlow setting: the flow is Operational, which asks the brand.
            Assert.Equal("ok", Upsert(DBManagerTests.NewOrder("N1", DateTime.UtcNow, OrderStatusType.New)));

            Assert.Contains("IsAutoConfirm RESULT: " + auto, RMLog);
            var request = Db.OrderStatusChangeRequestGet("key", "N1", null);
            // A confirmation request is stored only when auto-confirm is on.
            Assert.Equal(auto, request != null);
            if (auto) Assert.Equal(OrderStatusType.Confirmed, request.Status);
        }

        [Fact]
        public void Each_status_reaches_its_brand_method_which_keeps_or_drops_the_order_in_the_plugins_list()
        {
            using (var agent = new AgentDomain())
            {
                agent.Run(Statuses);
            }
        }

        static void Statuses()
        {
            AgentDomain.Agent(new AgentDomain.Upstream());
            // status -> the status the plug-in's list holds afterwards (null: dropped). Confirmed
            // changes nothing; statuses without a method of their own (New...) go to OrderUnknown.
            var cases = new (OrderStatusType Status, OrderStatusType? Kept)[]
            {
                (OrderStatusType.ConfirmationPending, OrderStatusType.ConfirmationPending),
                (OrderStatusType.OutForDelivery, OrderStatusType.OutForDelivery),
                (OrderStatusType.ReadyForPickup, OrderStatusType.ReadyForPickup),
                (OrderStatusType.Unknown, OrderStatusType.Unknown),
                (OrderStatusType.New, OrderStatusType.New),
                (OrderStatusType.Confirmed, OrderStatusType.Anticipated),
                (OrderStatusType.Cancelled, null),
                (OrderStatusType.Fulfilled, null),
                (OrderStatusType.Rejected, null),
            };
            foreach (var (status, kept) in cases)
            {
                // Each case gets its own order id, "S" plus the status, and starts as Anticipated,
                // so the cases do not affect each other.
                var order = DBManagerTests.NewOrder("S" + status, DateTime.UtcNow, OrderStatusType.Anticipated);
                Assert.Equal("ok", Upsert(order));
                Assert.Equal(OrderStatusType.Anticipated, ((Order)Orders[order.Id]).Status);

                order.Status = status;
                Assert.Equal("ok", Upsert(order));
                // A null kept status expects the order dropped from the list; the message shows
                // what the list actually held.
                Assert.True(kept == ((Order)Orders[order.Id])?.Status, status + ": " + ((Order)Orders[order.Id])?.Status);
            }
            Assert.Contains("OrderCanceled received.", RMLog);
            Assert.Contains("OrderRejected received.", RMLog);
        }
    }
}

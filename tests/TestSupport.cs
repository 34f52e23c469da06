/*
 * A test-only brand plug-in, a polling helper and a helper that removes a store's broker queues.
 * The brand keeps static state shared by all its instances: the store id and key it reports, the
 * log lines and calls it received, the last order method and the last instance made. Tests call
 * Reset before a run and then read Lines, Calls and OrderMethod afterwards. Each POS command is
 * answered with a result that echoes one of its parameters, so a test can see which values reached
 * the brand.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;
using Alrizo.Brand.Interfaces;
using Alrizo.Objects;
using Alrizo.Stubs;
using RabbitMQ.Client;

namespace Alrizo.Tests
{
    /// <summary>
    /// Test-only brand (the only IBrandPlugin in the test assembly): BrandManager finds it through
    /// MEF like the real one, because the test assembly is copied into a plug-in folder under the
    /// Alrizo.Brand.Plugins.*.dll pattern. It keeps the log lines LogManager hands to the brand and
    /// the calls it gets, and answers POS commands with typed responses built from their parameters.
    /// </summary>
    public class QueueTestBrand : IBrandPlugin
    {
        /// <summary>
        /// Returned as Id and Secret, so a store and key set through Reset are what the loader
        /// sees.
        /// </summary>
        public static string Store = "", Key = "";
        /// <summary>
        /// Both lists are locked on themselves while written; a reader on another thread should
        /// take the same lock.
        /// </summary>
        public static readonly List<string> Lines = new List<string>();
        public static readonly List<string> Calls = new List<string>();
        /// <summary>The brand method the last order reached, and the instance BrandManager loaded last.</summary>
        public static string OrderMethod = "";
        /// <summary>
        /// Set in the constructor, so it holds whichever instance was built last.
        /// </summary>
        public static QueueTestBrand Current;

        public QueueTestBrand() { Current = this; }

        /// <summary>The handlers on one of its Send* events (null when none), called as the brand's own code would.</summary>
        public Delegate Handler(string send) => (Delegate)typeof(QueueTestBrand).GetField(send, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(this);

        /// <summary>
        /// Nothing in this class raises these events. Handler reads the backing field that has the
        /// event's name, which is null until something subscribes.
        /// </summary>
        public event SendCashTransactionHandler SendCashTransaction; public event SendCashTransactionsHandler SendCashTransactions;
        public event SendDepartmentHandler SendDepartment; public event SendDepartmentsHandler SendDepartments;
        public event SendDiscountHandler SendDiscount; public event SendDiscountsHandler SendDiscounts;
        public event SendEmployeeHandler SendEmployee; public event SendEmployeesHandler SendEmployees;
        public event SendItemHandler SendItem; public event SendItemsHandler SendItems;
        public event SendMediaTypeHandler SendMediaType; public event SendMediaTypesHandler SendMediaTypes;
        public event SendOrderStatusChangeHandler SendOrderStatusChange;
        public event SendPOSObjectHandler SendPOSObject; public event SendPOSObjectsHandler SendPOSObjects;
        public event SendRevenueCenterHandler SendRevenueCenter; public event SendRevenueCentersHandler SendRevenueCenters;
        public event SendRevenueClassHandler SendRevenueClass; public event SendRevenueClassesHandler SendRevenueClasses;
        public event SendSaleHandler SendSale; public event SendSalesHandler SendSales;
        public event SendScheduleHandler SendSchedule; public event SendSchedulesHandler SendSchedules;
        public event SendTableHandler SendTable; public event SendTablesHandler SendTables;
        public event SendTaxHandler SendTax; public event SendTaxesHandler SendTaxes;
        public event SendTimecardHandler SendTimecard; public event SendTimecardsHandler SendTimecards;
        public event SendTransactionHandler SendTransaction; public event SendDeleteResourceHandler SendDeleteResource;

        public string AutoConfirmUserID => "auto"; public string AutoConfirmUserName => "Auto";
        public HSL CustomDisplayColor => null;
        public string Name => "QueueTestBrand"; public string Id => Store; public string Secret => Key;
        public string Version => "1.0"; public string POSVersion => "2.0";

        /// <summary>
        /// Clears both lists under their locks but leaves OrderMethod and Current as they were.
        /// </summary>
        public static void Reset(string store, string key)
        {
            Store = store; Key = key;
            lock (Lines) Lines.Clear();
            lock (Calls) Calls.Clear();
        }

        /// <summary>
        /// Each recorded call is one string in Calls, added under its lock.
        /// </summary>
        static void Call(string call) { lock (Calls) Calls.Add(call); }
        /// <summary>
        /// CallerMemberName fills in the calling brand method, so OrderConfirmed stores
        /// "OrderConfirmed". The recorded call is "order", then the AppRef, then the Status, for
        /// example "order A1 Confirmed".
        /// </summary>
        static BrandResult Order(Order order, [CallerMemberName] string method = "") { OrderMethod = method; Call("order " + order.AppRef + " " + order.Status); return new BrandResult(); }
        /// <summary>
        /// Records the call first, then sets the typed response on the new result.
        /// </summary>
        static BrandPOSResult POS(string call, CheckActionResponse response) { var r = POS(call); r.SetPOSResult(response); return r; }
        static BrandPOSResult POS(string call) { Call(call); return new BrandPOSResult(); }

        public BrandResult Cleanup() => new BrandResult(); public BrandResult Initialize() => new BrandResult();
        public bool IsAutoConfirm(Order order) => false; public bool IsAutoFulfill(Order order) => false;
        public void Log(LogType type, string message) { lock (Lines) Lines.Add(message); }
        public BrandResult OrderAnticipated(Order order) => Order(order); public BrandResult OrderCanceled(Order order) => Order(order);
        public BrandResult OrderConfirmationPending(Order order) => Order(order); public BrandResult OrderConfirmed(Order order) => Order(order);
        public BrandResult OrderFullfilled(Order order) => Order(order); public BrandResult OrderOutForDelivery(Order order) => Order(order);
        public BrandResult OrderPassthrough(string action, Order order) => Order(order); public BrandResult OrderReadyForConfirmation(Order order) => Order(order);
        public BrandResult OrderReadyForPickup(Order order) => Order(order); public BrandResult OrderRejected(Order order) => Order(order);
        public BrandResult OrderUnknown(Order order) => Order(order);

        /// <summary>
        /// Each response echoes one input field. A CheckAdd with CheckId "7" answers with a Check
        /// whose Id is "7".
        /// </summary>
        public BrandPOSResult POSAddItem(CheckAdd add) => POS("POSAddItem", new CheckAddItemResponse { Check = new Check { Id = add.CheckId } });
        public BrandPOSResult POSAddPayment(CheckPayment payment) => POS("POSAddPayment", new CheckPaymentResponse { Check = new Check { AmountPaid = payment.Amount } });
        public BrandPOSResult POSStartCheck(CheckStart start) => POS("POSStartCheck", new CheckStartResponse { Check = new Check { EmployeeId = start.EmployeeId } });
        public BrandPOSResult POSReorderItem(CheckReorderItemParameters item) => POS("POSReorderItem", new CheckReorderItemResponse { Check = new Check { Id = item.CheckId } });
        public BrandPOSResult POSLogin(AuthenticateParameters authenticate)
        {
            // The employee id is "e" followed by the pin, so pin 1234 gives "e1234", always named
            // Ann.
            var response = new AuthenticateResponse(); response.SetEmployee("e" + authenticate.Pin, "Ann");
            var r = POS("POSLogin"); r.SetPOSResult(response); return r;
        }
        public BrandPOSResult POSQueryCheck(CheckQueryParameters query)
        {
            // The query's CheckId comes back as the only check in the response.
            var response = new CheckQueryResponse(); response.AddCheck(new Check { Id = query.CheckId });
            var r = POS("POSQueryCheck"); r.SetPOSResult(response); return r;
        }
        public BrandPOSResult POSQueryPayment(CheckQueryPaymentParameters query)
        {
            var r = POS("POSQueryPayment"); r.SetPOSResult(new CheckQueryPaymentResponse { Payment = new CheckPayment { Id = query.CheckPaymentId } }); return r;
        }
        public BrandPOSResult POSQuerySale(SaleQueryParameters query)
        {
            // The sale's CheckCode is returned as the Sale description.
            var r = POS("POSQuerySale"); r.SetPOSResult(new SaleQueryResponse { Sale = new Sale { Description = query.CheckCode } }); return r;
        }
        public BrandPOSResult POSPassthrough(string action, object parameters)
        {
            // The passthrough action string becomes the Id of the single check returned.
            var response = new CheckQueryResponse(); response.AddCheck(new Check { Id = action });
            // Sets Params on POSResult directly rather than calling SetPOSResult.
            var r = POS("POSPassthrough"); r.POSResult.Params = response; return r;
        }
        public BrandResult POSResync(Sync parameters)
        {
            // The call is recorded before any throw, so a failed resync still appears in Calls. A
            // null Sync records "POSResync " with an empty resource.
            Call("POSResync " + parameters?.Resource);
            // The resource name "fail" lets a test make the resync throw.
            if (parameters?.Resource == "fail") throw new InvalidOperationException("resync failed");
            return new BrandResult();
        }
        /// <summary>
        /// Records the action and the resource, for example "ResourcePassthrough upsert sale".
        /// </summary>
        public BrandResult ResourcePassthrough(QueueTransactionItem resource) { Call("ResourcePassthrough " + resource.Action + " " + resource.Resource); return new BrandResult(); }
    }

    static class Wait
    {
        /// <summary>Polls the condition until it holds or ms have passed; whether it holds.</summary>
        public static bool Until(Func<bool> condition, int ms = 5000)
        {
            // The deadline is fixed from the start, and the condition is checked every 50 ms.
            var end = DateTime.Now.AddMilliseconds(ms);
            while (!condition() && DateTime.Now < end) System.Threading.Thread.Sleep(50);
            // Checks once more after the loop, so the answer reflects the state at the deadline. A
            // condition that turns true just then still yields true.
            return condition();
        }
    }

    static class StandInPlatform
    {
        /// <summary>Stops the stand-in platform and deletes the store's two queues on the local broker.</summary>
        public static void StopAndDeleteQueues(Platform platform, string store)
        {
            // The platform is stopped before its queues are deleted.
            platform.Stop();
            // Only HostName is set, so every other connection setting is the client library's
            // default.
            using (var connection = new ConnectionFactory { HostName = "127.0.0.1" }.CreateConnection())
            using (var channel = connection.CreateModel())
            {
                // The queue names come from the platform for the given store, one downstream and
                // one upstream.
                channel.QueueDelete(platform.DownstreamQueue(store));
                channel.QueueDelete(platform.UpstreamQueue(store));
            }
        }
    }
}

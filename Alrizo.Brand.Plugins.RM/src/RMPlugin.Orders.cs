/*
 * Connects the plugin host to the RM point-of-sale data: it starts and stops file monitoring,
 * rebuilds menu data when the RM table files change, maps order lifecycle callbacks onto order
 * updates, deletions or a PosLink AddOrder request, runs resyncs, posts payments and checks
 * employee PINs. Orders and payments are sent to the POS as XML requests, built by wrapping the
 * Json.NET XML form of the object in an RMRequest envelope, and are passed to
 * PosLink.AlrizoOperation. Initialize must run first: it configures both watchers, schedules a
 * one-time initial sync check and creates the _orders dictionary, which Cleanup later clears and
 * drops. Menu rebuilds share the dtLast* timestamps and run under menuBuildingLock. Resyncs record
 * each step as a row in a sync-detail table and count the steps that succeed and fail.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using System.Timers;
using System.Xml;
using Apollo;
using Alrizo.Brand.Interfaces;
using Alrizo.Objects;
using Newtonsoft.Json;
using Timer = System.Timers.Timer;

namespace Alrizo.Brand.Plugins
{
    public partial class RMPlugin : IBrandPlugin
    {
        private int _PriceLevel = 1;

        private List<Department> listDepartments = new List<Department>();
        private List<Department> listDeleteDepartments = new List<Department>();

        /// <summary>
        /// Item list walked by UpdateMenuItemsPriceLevel, which overwrites each item's default
        /// price from its price list.
        /// </summary>
        private List<Item> listItems = new List<Item>();
        private List<Item> listDeleteItems = new List<Item>();

        private List<Item> listOOItems = new List<Item>();

        private DateTime dtLastSyscnfg = DateTime.MinValue;
        /// <summary>
        /// dtLastMenu through dtLastWebMenu hold the write time of each menu table file as of the
        /// last successful BuildMenu. Because they start at MinValue, the first BuildMenu call
        /// always sees a change and builds both departments and items.
        /// </summary>
        private DateTime dtLastMenu = DateTime.MinValue;
        private DateTime dtLastPages = DateTime.MinValue;
        private DateTime dtLastSideList = DateTime.MinValue;
        private DateTime dtLastModDet = DateTime.MinValue;
        private DateTime dtLastModSet = DateTime.MinValue;
        private DateTime dtLastWebMenu = DateTime.MinValue;

        private Dictionary<int, PageType> pageTypes = new Dictionary<int, PageType>();

        /// <summary>
        /// Lets only one thread at a time run the department and item builds and update the stored
        /// timestamps inside BuildMenu.
        /// </summary>
        private readonly Object menuBuildingLock = new Object();

        /// <summary>
        ///     Indicates the last known ID (TableOp ROWID)
        /// </summary>
        private string sLastKnownID = "";

        /// <summary>
        ///     Indicates the last write time of the Log file
        /// </summary>
        private DateTime lhSyncLastWriteTime = DateTime.MinValue;

        #region IBrandPlugin

        /// <summary>
        ///     Cleanup Connection to RM
        /// </summary>
        public BrandResult Cleanup()
        {
            // Any exception is turned into an error on the returned result, so the host gets a
            // result instead of an exception.
            var br = new BrandResult();
            try
			{
                RMLog("Closing Alrizo Agent - cleanup!");
                // Event raising is turned off on both watchers first, so no file-change handler
                // starts while the order dictionary is being torn down.
                if (lhSyncWatcher != null)
                {
                    lhSyncWatcher.EnableRaisingEvents = false;
                }
                if (watcher != null)
                {
                    watcher.EnableRaisingEvents = false;
                }
                // The dictionary is emptied and then released. Initialize is the only shown code
                // that creates a new one.
                _orders.Clear();
                _orders = null;
            }
            catch (Exception ex)
            {
                br.SetError(string.Format("Exception: [{0}]", ex.Message));
            }
            return br;
        }

        /// <summary>
        /// Runs once, five seconds after Initialize. It turns off its own timer before doing any
        /// work so it never fires again, then does the first scan under lhSyncLock.
        /// </summary>
        private void DoInitialLHSyncCheck(Object source, ElapsedEventArgs e)
        {
            ((Timer)source).Enabled = false;
            try
            {
                lock (lhSyncLock) MonitorRequestTable();
            }
            finally
            {
                // Event raising on lhSyncWatcher is turned on in finally, so it is turned on even
                // when the initial scan throws. Change events therefore only start after the first
                // scan has run.
                lhSyncWatcher.EnableRaisingEvents = true;
            }
        }

        /// <summary>
        ///     Initialize Collection of Order
        ///     Log installed versions, configure the table monitors and start the initial sync check
        /// </summary>
        public BrandResult Initialize()
        {
            var br = new BrandResult();
            try
            {
                RMLog("============= AlrizoAgent RMPlugin initialized =============");
                RMLog("RMPlugin Version = " + Version);
                RMLog("RMWin location = " + dbName);
                // dbName is used as a directory prefix with the file name added directly, so it
                // must end with a path separator. If any of the three executables is missing,
                // GetVersionInfo throws. The catch then returns an error, and the monitors, the
                // timer and _orders are never set up.
                string ver = FileVersionInfo.GetVersionInfo(dbName + @"POSLink.exe").FileVersion;
                RMLog("POSLink.exe version = " + ver);
                ver = FileVersionInfo.GetVersionInfo(dbName + @"rmpos.exe").FileVersion;
                RMLog("RMPOS.exe version = " + ver);
                ver = FileVersionInfo.GetVersionInfo(dbName + @"rmwin.exe").FileVersion;
                RMLog("RMWin.exe version = " + ver);
                ConfigLHSyncMonitor();
                ConfigMonitor();

                // The timer is a one-time delay: it fires after 5000 ms on a thread-pool thread,
                // and DoInitialLHSyncCheck turns it off.
                var timer = new Timer();
                timer.Elapsed += new ElapsedEventHandler(DoInitialLHSyncCheck);
                timer.Interval = 5000;
                timer.Enabled = true;

                // The order dictionary is created last, so it exists only if every earlier step
                // succeeded.
                _orders = new Dictionary<string, Order>();
            }
            catch (Exception ex)
            {
                br.SetError(string.Format("Exception: [{0}]", ex.Message));
            }
            return br;
        }

        #endregion
        private void OnCheckLHSyncTable(Object source, ElapsedEventArgs e)
        {
        }

        /// <summary>
        /// Sets each item's default price to its price for the online-ordering price level. Ids are
        /// compared as strings. For example, if OOPriceLevel returns 2, the entry whose Id is "2"
        /// supplies DefaultPrice. An item with no matching entry keeps its old default, and if
        /// several entries match, the last one wins.
        /// </summary>
        private void UpdateMenuItemsPriceLevel()
        {
            int nPriceId = OOPriceLevel(); //see what price level the online stations are using
            string sPriceId = string.Format("{0}", nPriceId);
            foreach (Item i in listItems)
            {
                foreach (ItemPrice p in i.Prices.Prices)
                {
                    if (p.Id == sPriceId)
                    {
                        i.Prices.DefaultPrice = p.Price;
                    }
                }
            }
        }
        /// <summary>
        /// Rebuilds the menu only when at least one of the six table files has a write time
        /// different from the one stored at the last build. Otherwise the method does nothing and
        /// does not log.
        /// </summary>
        private void BuildMenu()
        {
            var menuLastWrite = File.GetLastWriteTime(dbName + RMTables.MENU);
            var pagesLastWrite = File.GetLastWriteTime(dbName + RMTables.PAGES);
            var sidelistLastWrite = File.GetLastWriteTime(dbName + RMTables.SIDELIST);
            var modsetLastWrite = File.GetLastWriteTime(dbName + RMTables.MODSET);
            var moddetLastWrite = File.GetLastWriteTime(dbName + RMTables.MODDET);
            var webmenuLastWrite = File.GetLastWriteTime(dbName + RMTables.WEBMENU);

            if (menuLastWrite != dtLastMenu ||
                pagesLastWrite != dtLastPages ||
                sidelistLastWrite != dtLastSideList ||
                moddetLastWrite != dtLastModDet ||
                modsetLastWrite != dtLastModSet ||
                webmenuLastWrite != dtLastWebMenu)
            {
                lock (menuBuildingLock)
                {
                    RMLog("Building Menu....");
                    try
                    {
                        // Departments depend only on the PAGES file. Items depend on the other
                        // five files. For example, if only the SIDELIST file changed, BuildItems
                        // runs and the department build is skipped.
                        if (pagesLastWrite != dtLastPages)
                        {
                            BuildDepartments();
                        }
                        else
                        {
                            RMLog("PAGES.DBF not modifiied. Skipped building Departments...");
                        }
                        if (menuLastWrite != dtLastMenu ||
                            sidelistLastWrite != dtLastSideList ||
                            moddetLastWrite != dtLastModDet ||
                            modsetLastWrite != dtLastModSet ||
                            webmenuLastWrite != dtLastWebMenu)
                        {
                            BuildItems();
                        }
                        else
                        {
                            RMLog("Menu items have not been modified. Skipped building Items");
                        }

                        // The stored times are updated only after both builds finish. If a build
                        // throws, the old times are kept, so the next call sees the change again
                        // and retries.
                        dtLastMenu = menuLastWrite;
                        dtLastPages = pagesLastWrite;
                        dtLastSideList = sidelistLastWrite;
                        dtLastModDet = moddetLastWrite;
                        dtLastModSet = modsetLastWrite;
                        dtLastWebMenu = webmenuLastWrite;

                        RMLog("Done building Menu!");

                    }
                    catch (Exception ex)
                    {
                        // The exception is logged and swallowed, so callers of BuildMenu never see
                        // a build failure.
                        RMLog("EXCEPTION when building menu: " + ex.Message);
                    }
                }
            }
        }

        #region Order Methods

        /// <summary>
        ///     Called when new order is put in Agent's Queue
        /// </summary>
        public BrandResult OrderAnticipated(Order order)
        {
            // Hands the order to UpdateOrder and returns its result. An exception becomes an error
            // result. Several of the callbacks below follow this same pattern.
            var br = new BrandResult();
            try
            {
                br = UpdateOrder(order);
            }
            catch (Exception ex)
            {
                br.SetError(string.Format("Exception: [{0}]", ex.Message));
            }
            return br;
        }

        /// <summary>
        ///     Locate entry in Agent's Queue and remove, (client removed or is not allowed to order)
        /// </summary>
        /// <param name="order"></param>
        /// <returns></returns>
        public BrandResult OrderCanceled(Order order)
        {
            var br = new BrandResult();
            RMLog("OrderCanceled received.");
            RMLog("Order: " + order.ToString());
            try
            {
                // Cancellation removes the order through DeleteOrder. The rejected and fulfilled
                // callbacks do the same.
                br = DeleteOrder(order);
            }
            catch (Exception ex)
            {
                br.SetError(string.Format("Exception: [{0}]", ex.Message));
            }
            return br;
        }

        /// <summary>
        ///     Locate and update the order whose confirmation is pending
        /// </summary>
        /// <param name="order"></param>
        /// <returns></returns>
        public BrandResult OrderConfirmationPending(Order order)
        {
            var br = new BrandResult();
            try
            {
                br = UpdateOrder(order);
            }
            catch (Exception ex)
            {
                br.SetError(string.Format("Exception: [{0}]", ex.Message));
            }
            return br;
        }

        /// <summary>
        ///     This is when the user checks out - normally we would use POSAddOrder but RM will not confirm credit cards that way.
        /// </summary>
        public BrandResult OrderConfirmed(Order order)
        {
            // The order was already submitted to the POS in OrderReadyForConfirmation, so this
            // callback only logs and returns a result with no error set.
            var br = new BrandResult();
            RMLog("OrderConfirmed received. Returning success!");
            return br;
        }

        /// <summary>
        ///     Locate Entry in Agent's Queue and remove (item is delivered)
        /// </summary>
        public BrandResult OrderFullfilled(Order order)
        {
            var br = new BrandResult();
            try
            {
                br = DeleteOrder(order);
            }
            catch (Exception ex)
            {
                br.SetError(string.Format("Exception: [{0}]", ex.Message));
            }
            return br;
        }

        /// <summary>
        ///     Locate Entry and confirm/update location/status
        /// </summary>
        public BrandResult OrderOutForDelivery(Order order)
        {
            var br = new BrandResult();
            try
            {
                br = UpdateOrder(order);
            }
            catch (Exception ex)
            {
                br.SetError(string.Format("Exception: [{0}]", ex.Message));
            }
            return br;
        }

        /// <summary>
        ///     Logs the passthrough action and order
        /// </summary>
        public BrandResult OrderPassthrough(string action, Order order)
        {
            // Only logs. The result logged and returned is a fresh BrandResult, so no action is
            // ever taken for a passthrough.
            var br = new BrandResult();
            RMLog("OrderPassthrough received. Action = " + action);
            RMLog("Order: " + order.ToString());

            RMLog("OrderPassthrough RESULT: " + br.Results);
            return br;
        }

        /// <summary>
        ///     Called when an order has been entered and put into the agent's Order queue with proper status
        /// </summary>
        public BrandResult OrderReadyForConfirmation(Order order)
        {
            var br = new BrandResult();
            RMLog("OrderReadyForConfirmation received.");
            RMLog("Order: " + order.ToString());

            try
            {
                // The order's JSON text is converted to XML with the root element "Order".
                // InnerXml of that document, including the root element, is placed inside
                // RMParams.
                PosLink pos = new PosLink(dbName);
                XmlDocument xmlOrder = JsonConvert.DeserializeXmlNode(order.ToString(), "Order");
                // Resulting request shape: <RMRequest
                // action="AddOrder"><RMParams><RMEmpNo>…</RMEmpNo>…<RMCatchAllItemRefNo>…</RMCatchAllItemRefNo><Order>…</Order></RMParams></RMRequest>.
                // The revenue center, payment, tax, fees item and discount values are looked up by
                // the order's AppKey and its fulfillment-type suffix.
                string rmOrderRequest = "<RMRequest action=\"AddOrder\">";
                rmOrderRequest += @"  <RMParams>";
                rmOrderRequest += string.Format("    <RMEmpNo>{0}</RMEmpNo>", OOEmployee);
                rmOrderRequest += string.Format("    <RMRevenueCtr>{0}</RMRevenueCtr>", RevCentID(order.AppKey, RMHelpers.OrderFulfillmentTypeSuffixAsString(order.FulfillmentType)));
                rmOrderRequest += string.Format("    <RMOOPaymentID>{0}</RMOOPaymentID>", OOPaymentID(order.AppKey, RMHelpers.OrderFulfillmentTypeSuffixAsString(order.FulfillmentType)));
                rmOrderRequest += string.Format("    <RMTaxTable>{0}</RMTaxTable>", TaxTable(order.AppKey, RMHelpers.OrderFulfillmentTypeSuffixAsString(order.FulfillmentType)));
                rmOrderRequest += string.Format("    <RMTaxID>{0}</RMTaxID>", TaxType(order.AppKey, RMHelpers.OrderFulfillmentTypeSuffixAsString(order.FulfillmentType)));
                rmOrderRequest += string.Format("    <RMFeesItemID>{0}</RMFeesItemID>", RMFeesItemID(order.AppKey, RMHelpers.OrderFulfillmentTypeSuffixAsString(order.FulfillmentType)));
                rmOrderRequest += string.Format("    <RMDiscountID>{0}</RMDiscountID>", RMDiscountID(order.AppKey, RMHelpers.OrderFulfillmentTypeSuffixAsString(order.FulfillmentType)));
                rmOrderRequest += string.Format("    <RMCatchAllItemRefNo>{0}</RMCatchAllItemRefNo>", RMCatchAllItemRefNo);
                rmOrderRequest += xmlOrder.InnerXml;
                rmOrderRequest += @"  </RMParams>";
                rmOrderRequest += @"</RMRequest>";
                // In POSAddPayment the same call takes sale type, sale area, table, transaction
                // and seat in these positions. Here they are all zero, because a new order has no
                // existing check context.
                if (!pos.AlrizoOperation(OOEmployee, 0, 0, 0, 0, 0, RMStation, rmOrderRequest))
                {
                    RMLog("POSLink returned error for AddOrder: " + pos.PosLinkMessageResult);
                    RMLog("Creating Reject status!");
                    // When the POS refuses the order, a reject status with the POS message as
                    // reason is sent back through OnSendOrderStatusChange, and the same message is
                    // set as the error. An exception in the catch below is only logged and
                    // returned, and no reject status is sent for it.
                    OrderStatusChangeRequest osReject = OrderStatusChangeRequest.CreateRejectStatus(order.AppKey, order.AppRef,
                        OrderStatusReasonCode.InternalError, pos.PosLinkMessageResult, AutoConfirmUserID, AutoConfirmUserName);
                    OnSendOrderStatusChange(osReject);
                    br.SetError(pos.PosLinkMessageResult);
                }
            }
            catch (Exception ex)
            {
                RMLog("OrderReadyForConfirmation EXCEPTION: " + ex.Message);
                br.SetError(string.Format("Exception: [{0}]", ex.Message));
            }
            RMLog("OrderReadyForConfirmation RESULT: " + br.Results);
            return br;
        }

        /// <summary>
        ///     Clients order is Seated or to be picked up Confirm Operational Data needed for data items..
        /// </summary>
        public BrandResult OrderReadyForPickup(Order order)
        {
            // Forwards the order to UpdateOrder, like the other update callbacks.
            var br = new BrandResult();
            try
            {
                br = UpdateOrder(order);
            }
            catch (Exception ex)
            {
                br.SetError(string.Format("Exception: [{0}]", ex.Message));
            }
            return br;
        }

        /// <summary>
        ///     Locate Entry in Agent's Queue and remove (Credit Card Denied/ No Tip)
        /// </summary>
        public BrandResult OrderRejected(Order order)
        {
            var br = new BrandResult();
            RMLog("OrderRejected received.");
            RMLog("Order: " + order.ToString());
            try
            {
                br = DeleteOrder(order);
            }
            catch (Exception ex)
            {
                br.SetError(string.Format("Exception: [{0}]", ex.Message));
            }
            return br;
        }



        /// <summary>
        ///     Locate and update an unknown order
        /// </summary>
        public BrandResult OrderUnknown(Order order)
        {
            // An unknown status is handled the same way as the other updates, by forwarding the
            // order to UpdateOrder.
            var br = new BrandResult();
            try
            {
                br = UpdateOrder(order);
            }
            catch (Exception ex)
            {
                br.SetError(string.Format("Exception: [{0}]", ex.Message));
            }
            return br;
        }

        /// <summary>
        /// A null parameters object means every resource below is built and sent. Otherwise only
        /// the resource whose name matches parameters.Resource, ignoring case, is sent. Because all
        /// the checks are independent, the send order is fixed. An exception in any step skips all
        /// the later steps and comes back as an error result.
        /// </summary>
        public BrandResult POSResync(Sync parameters)
        {
            var br = new BrandResult();
            try
            {
                // Called before any resource is checked, so it also runs for a null or unmatched
                // resource name.
                SendToListener(parameters, "POSResync");
                // Send Department, (Order Stations, Local Menus, Menu Categories, Modifiers)
                if (parameters == null || parameters.Resource.Equals("department", StringComparison.InvariantCultureIgnoreCase))
                {
                    BuildAndSendDepartment(parameters);
                }
                if (parameters == null || parameters.Resource.Equals("job", StringComparison.InvariantCultureIgnoreCase))
                {
                    BuildAndSendJobs(parameters);
                }
                if (parameters == null || parameters.Resource.Equals("employee", StringComparison.InvariantCultureIgnoreCase))
                {
                    BuildAndSendEmployee(parameters);
                }
                if (parameters == null || parameters.Resource.Equals("item", StringComparison.InvariantCultureIgnoreCase))
                {
                    BuildAndSendItem(parameters);
                }
                if (parameters == null || parameters.Resource.Equals("revenueCenter", StringComparison.InvariantCultureIgnoreCase))
                {
                    BuildAndSendRevenueCenter(parameters);
                }
                if (parameters == null || parameters.Resource.Equals("sale", StringComparison.InvariantCultureIgnoreCase))
                {
                    BuildAndSendSale(parameters);
                }
                if (parameters == null || parameters.Resource.Equals("schedule", StringComparison.InvariantCultureIgnoreCase))
                {
                    BuildAndSendSchedule();
                }
                if (parameters == null || parameters.Resource.Equals("tax", StringComparison.InvariantCultureIgnoreCase))
                {
                    BuildAndSendTax(parameters);
                }
                if (parameters == null || parameters.Resource.Equals("timecard", StringComparison.InvariantCultureIgnoreCase))
                {
                    BuildAndSendTimecard(parameters);
                }
                if (parameters == null || parameters.Resource.Equals("cashTransaction", StringComparison.InvariantCultureIgnoreCase))
                {
                    BuildAndSendCashTransaction(parameters);
                }
                if (parameters == null || parameters.Resource.Equals("discount", StringComparison.InvariantCultureIgnoreCase))
                {
                    BuildAndSendDiscount(parameters);
                }
                if (parameters == null || parameters.Resource.Equals("mediaType", StringComparison.InvariantCultureIgnoreCase))
                {
                    BuildAndSendMediaType(parameters);
                }
                if (parameters == null || parameters.Resource.Equals("revenueClass", StringComparison.InvariantCultureIgnoreCase))
                {
                    BuildAndSendRevenueClass(parameters);
                }
                if (parameters == null || parameters.Resource.Equals("section", StringComparison.InvariantCultureIgnoreCase))
                {
                    BuildAndSendSection(parameters);
                }
                if (parameters == null || parameters.Resource.Equals("table", StringComparison.InvariantCultureIgnoreCase))
                {
                    BuildAndSendTable(parameters);
                }
                if (parameters == null || parameters.Resource.Equals("menu", StringComparison.InvariantCultureIgnoreCase))
                {
                    BuildAndSendMenu();
                }
                if (parameters == null || parameters.Resource.Equals("customer", StringComparison.InvariantCultureIgnoreCase))
                {
                    BuildAndSendCustomer(parameters);
                }
            }
            catch (Exception ex)
            {
                br.SetError(string.Format("Exception: [{0}]", ex.Message));
            }
            return br;
        }

        /// <summary>
        /// Counts one step's result and closes the sync-detail row that AddStartOperation opened,
        /// so it depends on the table still being positioned on that row. An error whose message
        /// contains "is null." counts as a success and is stored with IS_ERROR false. For example,
        /// an error "Items is null." adds 1 to nSuccCount. Real failures also store ERR_MSG and
        /// DET_ERR.
        /// </summary>
        private void HandleBrandResult(BrandResult br, ApolloTable tblSyncDet, ref Int32 nSuccCount, ref Int32 nFailCount)
        {
            if (br.IsError && (!br.ErrorMessage.Contains("is null.")))
            {
                nFailCount++;
                if (tblSyncDet!= null)
                {
                    tblSyncDet.PutDate(SYNCDETFields.END_DATE, DateTime.Now);
                    tblSyncDet.PutString(SYNCDETFields.END_TIME, DateTime.Now.ToString(RMConsts.DBF_TIME_FORMAT));
                    tblSyncDet.PutString(SYNCDETFields.ERR_MSG, br.ErrorMessage);
                    tblSyncDet.PutString(SYNCDETFields.DET_ERR, br.DetailErrorMessage);
                    tblSyncDet.PutBoolean(SYNCDETFields.IS_ERROR, br.IsError);
                    tblSyncDet.Commit();
                }
            }
            else
            {
                // On the success path ERR_MSG is not written, so it keeps the empty string set by
                // AddStartOperation.
                nSuccCount++;
                if (tblSyncDet != null)
                {
                    tblSyncDet.PutDate(SYNCDETFields.END_DATE, DateTime.Now);
                    tblSyncDet.PutString(SYNCDETFields.END_TIME, DateTime.Now.ToString(RMConsts.DBF_TIME_FORMAT));
                    if (br.ErrorMessage.Contains("is null."))
                        tblSyncDet.PutBoolean(SYNCDETFields.IS_ERROR, false);
                    else
                        tblSyncDet.PutBoolean(SYNCDETFields.IS_ERROR, br.IsError);
                    tblSyncDet.Commit();
                }
            }
        }

        /// <summary>
        /// Appends and commits a new sync-detail row for a step before it runs. END_DATE is set to
        /// MinValue and END_TIME is left blank to mark the step as unfinished until
        /// HandleBrandResult fills them. Passing a null table skips the recording, and the step
        /// still runs.
        /// </summary>
        private void AddStartOperation(ApolloTable tblSyncDet, Int32 SyncID, ObjectSyncType objectSyncType)
        {
            if (tblSyncDet != null)
            {
                tblSyncDet.Append();
                tblSyncDet.PutInteger(SYNCDETFields.SYNC_ID, SyncID);
                tblSyncDet.PutDate(SYNCDETFields.START_DATE, DateTime.Now);
                tblSyncDet.PutDate(SYNCDETFields.END_DATE, DateTime.MinValue);
                tblSyncDet.PutString(SYNCDETFields.START_TIME, DateTime.Now.ToString(RMConsts.DBF_TIME_FORMAT));
                tblSyncDet.PutString(SYNCDETFields.END_TIME, "");
                tblSyncDet.PutInteger(SYNCDETFields.SYNC_OBJ, (Int32)objectSyncType);
                tblSyncDet.PutString(SYNCDETFields.ERR_MSG, "");
                tblSyncDet.Commit();
            }
        }
        
        /// <summary>
        /// Runs resync steps in a fixed order chosen by syncType. stEverything runs every step.
        /// stMenu and stSpecificItem run schedule, customer, department, item, tax, discount, media
        /// type, revenue class, section, table and menu. stTransactional runs sale, timecard and
        /// cash transaction. stSpecificOrder runs sale only. Only those three transactional steps
        /// receive listParams, and every other step gets null.
        /// </summary>
        public SyncSuccess POSResyncParams(List<string> listParams, SyncAct action, 
            ApolloTable tblSyncDet, Int32 SyncId, SYNC_TYPE syncType, ref string ErrorMsg)
        {
            SyncSuccess retSuccess = SyncSuccess.NotCompletedYet;
            int nSuccCount = 0;
            int nFailCount = 0;
            BrandResult br;

            ErrorMsg = "";

            // stSpecificItem is treated exactly like stMenu, so no item filtering is applied here.
            bool syncEverything = syncType == SYNC_TYPE.stEverything;
            bool syncMenu = (syncType == SYNC_TYPE.stMenu) || (syncType == SYNC_TYPE.stSpecificItem);

               
            try
            {
                if (syncEverything || syncMenu)
                {
                    AddStartOperation(tblSyncDet, SyncId, ObjectSyncType.Schedule);
                    br = BuildAndSendScheduleParams(null, action);
                    HandleBrandResult(br, tblSyncDet, ref nSuccCount, ref nFailCount);

                    AddStartOperation(tblSyncDet, SyncId, ObjectSyncType.Customer);
                    br = BuildAndSendCustomerParams(null, action);
                    HandleBrandResult(br, tblSyncDet, ref nSuccCount, ref nFailCount);

                    AddStartOperation(tblSyncDet, SyncId, ObjectSyncType.Department);
                    br = BuildAndSendDepartmentParams(null, action);
                    HandleBrandResult(br, tblSyncDet, ref nSuccCount, ref nFailCount);
                }
                if (syncEverything)
                {
                    AddStartOperation(tblSyncDet, SyncId, ObjectSyncType.Job);
                    br = BuildAndSendJobsParams(null, action);
                    HandleBrandResult(br, tblSyncDet, ref nSuccCount, ref nFailCount);

                    AddStartOperation(tblSyncDet, SyncId, ObjectSyncType.Employee);
                    br = BuildAndSendEmployeeParams(null, action);
                    HandleBrandResult(br, tblSyncDet, ref nSuccCount, ref nFailCount);
                }
                if (syncEverything || syncMenu)
                {
                    AddStartOperation(tblSyncDet, SyncId, ObjectSyncType.Item);
                    br = BuildAndSendRMItemParams(null, action);
                    HandleBrandResult(br, tblSyncDet, ref nSuccCount, ref nFailCount);
                }
                if (syncEverything)
                {
                    AddStartOperation(tblSyncDet, SyncId, ObjectSyncType.RevenueCenter);
                    br = BuildAndSendRevenueCenterParams(null, action);
                    HandleBrandResult(br, tblSyncDet, ref nSuccCount, ref nFailCount);
                }
                // Sale is the only step that runs for stSpecificOrder.
                if (syncEverything || (syncType == SYNC_TYPE.stTransactional) || (syncType == SYNC_TYPE.stSpecificOrder))
                {
                    AddStartOperation(tblSyncDet, SyncId, ObjectSyncType.Sale);
                    br = BuildAndSendSaleParams(listParams, action,true);
                    HandleBrandResult(br, tblSyncDet, ref nSuccCount, ref nFailCount);
                }
                if (syncEverything || syncMenu)
                {
                    AddStartOperation(tblSyncDet, SyncId, ObjectSyncType.Tax);
                    br = BuildAndSendTaxParams(null, action);
                    HandleBrandResult(br, tblSyncDet, ref nSuccCount, ref nFailCount);

                }
                // Timecard and cash transactions run for a full or transactional sync, but not for
                // stSpecificOrder.
                if (syncEverything || (syncType == SYNC_TYPE.stTransactional))
                {
                    AddStartOperation(tblSyncDet, SyncId, ObjectSyncType.Timecard);
                    br = BuildAndSendTimecardParams(listParams, action);
                    HandleBrandResult(br, tblSyncDet, ref nSuccCount, ref nFailCount);

                    AddStartOperation(tblSyncDet, SyncId, ObjectSyncType.CashTransaction);
                    br = BuildAndSendCashTransactionParams(listParams, action, true);
                    HandleBrandResult(br, tblSyncDet, ref nSuccCount, ref nFailCount);

                }
                if (syncEverything || syncMenu)
                {
                    AddStartOperation(tblSyncDet, SyncId, ObjectSyncType.Discount);
                    br = BuildAndSendDiscountParams(null, action);
                    HandleBrandResult(br, tblSyncDet, ref nSuccCount, ref nFailCount);

                    AddStartOperation(tblSyncDet, SyncId, ObjectSyncType.MediaType);
                    br = BuildAndSendMediaTypeParams(null, action);
                    HandleBrandResult(br, tblSyncDet, ref nSuccCount, ref nFailCount);

                    AddStartOperation(tblSyncDet, SyncId, ObjectSyncType.RevenueClass);
                    br = BuildAndSendRevenueClassParams(null, action);
                    HandleBrandResult(br, tblSyncDet, ref nSuccCount, ref nFailCount);


                    AddStartOperation(tblSyncDet, SyncId, ObjectSyncType.Section);
                    br = BuildAndSendSectionParams(null, action);
                    HandleBrandResult(br, tblSyncDet, ref nSuccCount, ref nFailCount);

                    AddStartOperation(tblSyncDet, SyncId, ObjectSyncType.Table);
                    br = BuildAndSendTableParams(null, action);
                    HandleBrandResult(br, tblSyncDet, ref nSuccCount, ref nFailCount);
                    AddStartOperation(tblSyncDet, SyncId, ObjectSyncType.Menu);
                    // The menu step takes no parameters or action, so it resends the whole menu
                    // whatever action was requested.
                    br = BuildAndSendMenu();
                    HandleBrandResult(br, tblSyncDet, ref nSuccCount, ref nFailCount);
                }
                // Final outcome from the counts. For example, 11 successes and 0 failures gives
                // Success, 9 and 2 gives PartiallySuccessful, and 0 successes gives Failed. A sync
                // type that matches no step also has zero successes and therefore reports Failed.
                if (nSuccCount == 0)
                    retSuccess = SyncSuccess.Failed;
                else
                    if (nFailCount == 0)
                    retSuccess = SyncSuccess.Success;
                else
                    retSuccess = SyncSuccess.PartiallySuccessful;

 
            }
            catch (Exception ex)
            {
                // An exception thrown by a step ends the sync as Failed. HandleBrandResult was not
                // called for that step, so its row keeps the blank end time. Rows for the steps
                // already finished stay as written.
                retSuccess = SyncSuccess.Failed;
                RMLog(string.Format("Exception: [{0}]", ex.Message));
                ErrorMsg = ex.Message;
            }
            return retSuccess;
        }

        public BrandResult ResourcePassthrough(QueueTransactionItem resource)
        {
            // Returns an empty result without acting on the resource.
            return new BrandResult();
        }


        /// <summary>
        ///     Called when a payment has been submitted to the agent.
        ///     Required additional parameters for tender media:
        ///     PaymentType - ex: CASH, VISA ...
        ///     PaymentCode - ex: CASH, VISA ...
        /// </summary>
        /// <param name="payment"></param>
        public BrandPOSResult POSAddPayment(CheckPayment payment)
        {
            BrandPOSResult br = new BrandPOSResult();
            CheckPaymentResponse cpr = new CheckPaymentResponse();
            br.SetPOSResult(cpr);
            RMLog("POSAddPayment REQUEST: " + payment.ToString());
            try
            {
                // PaymentID is required, and a missing setting aborts the payment through the
                // catch below. CashPaymentID falls back to "1" when it is absent.
                string paymentID = ConfigurationManager.AppSettings["PaymentID"];
                if (paymentID == null)
                    throw new Exception("Payment type not defined in configuration file!");
                string cashPaymentID = ConfigurationManager.AppSettings["CashPaymentID"];
                if (cashPaymentID == null)
                    cashPaymentID = "1";
                // Non-numeric employee or check ids make Convert.ToInt32 throw. The payment then
                // fails with that message before anything is sent to the POS.
                int emp = Convert.ToInt32(payment.EmployeeId);
                int saleArea = 0;
                int saleType = 0;
                int tableNo = 0;
                int seatNo = 0;
                int transNo = 0;
                int slsRecNo = 0;

                int check_no = Convert.ToInt32(payment.CheckId);
                // Reads the check's stored sale area, sale type, table, seat and transaction so the
                // payment is posted under the same context as the check.
                GetCheckDetails(check_no, out saleArea, out saleType, out tableNo, out seatNo, out transNo, out slsRecNo);

                PosLink RM = new PosLink(dbName);
                XmlDocument xmlPayment = JsonConvert.DeserializeXmlNode(payment.ToString(), "CheckPayment");
                string rmOrderRequest = "<RMRequest action=\"AddPayment\">";
                rmOrderRequest += @"  <RMParams>";
                rmOrderRequest += xmlPayment.InnerXml;
                // Cash is detected by upper-casing the serialized payment XML and searching for a
                // PaymentType element equal to CASH. For example, PaymentType "cash" matches and
                // uses cashPaymentID, while "VISA" uses paymentID.
                if (xmlPayment.InnerXml.ToUpper().IndexOf(@"<PAYMENTTYPE>CASH</PAYMENTTYPE>") == -1)
                    rmOrderRequest += string.Format("<RMPaymentID>{0}</RMPaymentID>", paymentID);
                else 
                    rmOrderRequest += string.Format("<RMPaymentID>{0}</RMPaymentID>", cashPaymentID);
                   
                rmOrderRequest += @"  </RMParams>";
                rmOrderRequest += @"</RMRequest>";
                // A POS refusal is thrown as an exception, so it is reported through the same
                // catch that fills both br and the payment response.
                if (!RM.AlrizoOperation(emp, saleType, saleArea, tableNo, transNo, seatNo, RMStation, rmOrderRequest))
                {
                    throw new Exception(RM.PosLinkMessageResult);
                }
                // The check is read again after the payment so the response carries the updated
                // amount due. If nothing is found, the response has no Check set.
                List<Check> listNewChecks = GetChecksForBillNumbers(new List<int>() { (check_no) }, slsRecNo.ToString(), emp);
                if (listNewChecks.Count > 0)
                {
                    cpr.Check = listNewChecks[0];
                    // A fully paid check is finalized in the POS using the same sale context as
                    // the payment. If finalizing fails, this is only logged: the response keeps
                    // the check as read before finalizing and reports no error.
                    if (cpr.Check.AmountDue == 0)
                    {
                        RMLog(string.Format("Amount due = 0. Finalizing check {0}...", check_no));
                        if (!RM.FinalizeCheck(emp, saleType, saleArea, tableNo, transNo, seatNo, RMStation))
                        {
                            RMLog(string.Format("Could not finalize bill_no {0}. POSLink result = {1}", check_no, RM.PosLinkMessageResult));
                        }
                        else
                        {
                            RMLog("Check finalized!");
                            // Waits one second after finalizing and then reads the check again, so
                            // the response shows the finalized state. If the new read is empty,
                            // the earlier check is kept.
                            Thread.Sleep(1000);
                            listNewChecks = GetChecksForBillNumbers(new List<int>() { (check_no) }, slsRecNo.ToString(), emp);
                            if (listNewChecks.Count > 0)
                                cpr.Check = listNewChecks[0];
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                br.SetError(string.Format("Exception: [{0}]", ex.Message));
                cpr.SetError(ex.Message);
                cpr.UserErrorMessage = ex.Message;
                RMLog("POSAddPayment Caught Exception: " + ex.Message);
            }
            // Logs the payment response that was attached to br at the start, including any error
            // set in the catch.
            RMLog("POSAddPayment RESULT: " + br.POSResult.Params.ToString());
            return br;
        }

        /// <summary>
        ///     Called when a user's login credentials are requested
        ///     Check necessary RM tables for employee, validate the encrypted PIN, check the employee is active and clocked in
        ///     Populate the response with the employee number, name and permissions
        /// </summary>
        public BrandPOSResult POSLogin(AuthenticateParameters authenticate)
        {
            // Looks up an employee by PIN. The PIN is encrypted and compared with the stored
            // password field of each employee record until one matches. The response is then
            // filled with the failure reason or with the employee number, display name and
            // permissions.
            BrandPOSResult br = new BrandPOSResult();
            AuthenticateResponse au = new AuthenticateResponse();
            br.SetPOSResult(au);
            RMLog("POSLogin REQUEST received.");
            try
            {
                string sPassword = EncryptString(authenticate.Pin);
                RMLog("Password encrypted.");
                // If encryption yields an empty string or returns the PIN unchanged, no lookup is
                // done. In that case the response is returned as constructed and no error is set.
                if ((sPassword != "")  && (sPassword != authenticate.Pin))
                {
                    
                    ApolloTable tblEmp = CreateTable(RMTables.EMPLOYEE);
                    RMLog("POSLogin check 1");
                    try
                    {
                        tblEmp.GoTop();
                        // A linear scan that stops at the first record whose trimmed password
                        // equals the encrypted PIN. If several employees share a password, the
                        // first one in table order is used.
                        while (!tblEmp.EOF() && (tblEmp.GetTrimString(EMPLOYEEFields.EMP_PSWD) != sPassword))
                        {
                            tblEmp.Skip(1);
                        }
                        RMLog("POSLogin check 2");
                        // The comparison is repeated because the loop also ends at EOF without a
                        // match, and then this branch reports an unknown PIN.
                        if (tblEmp.GetTrimString(EMPLOYEEFields.EMP_PSWD) == sPassword)
                        {
                            RMLog("POSLogin check 3");
                            // The active flag is checked before the clocked-in flag (EMP_LOG), so
                            // an inactive employee always gets the inactive message.
                            if (!tblEmp.GetBoolean(EMPLOYEEFields.EMP_ACTIVE))
                            {
                                au.Success = false;
                                au.ErrorMessage = "Employee is not active!";
                                au.UserErrorMessage = au.ErrorMessage;
                                RMLog("POSLogin Employee is not active!");
                            }
                            else
                                if (!tblEmp.GetBoolean(EMPLOYEEFields.EMP_LOG))
                            {
                                au.Success = false;
                                au.ErrorMessage = "Employee is not clocked in.  Please clock in at a full service station.";
                                au.UserErrorMessage = au.ErrorMessage;
                                RMLog("POSLogin " + au.ErrorMessage);
                            }
                            else
                            {
                                au.Success = true;
                                string sName;
                                // Name fallback order: EMP_NAME2 when the POS name setting is on,
                                // then EMP_NAME, then "Employee #" plus the number. For example,
                                // with both names blank and number 12, the name is "Employee #12".
                                if (RMHelpers.UseEmployeePOSName())
                                    sName = tblEmp.GetTrimString(EMPLOYEEFields.EMP_NAME2);
                                else
                                    sName = tblEmp.GetTrimString(EMPLOYEEFields.EMP_NAME);

                                if (String.IsNullOrEmpty(sName))
                                {
                                    sName = tblEmp.GetTrimString(EMPLOYEEFields.EMP_NAME);
                                }
                                if (String.IsNullOrEmpty(sName))
                                    sName = "Employee #" + tblEmp.GetTrimString(EMPLOYEEFields.EMP_NO);
                                au.SetEmployee(tblEmp.GetTrimString(EMPLOYEEFields.EMP_NO), sName);
                                // Permissions are looked up by the numeric form of the same
                                // employee number that was set on the response.
                                au.Permissions = RMHelpers.GetEmployeePermissions((int)(tblEmp.GetInteger(EMPLOYEEFields.EMP_NO)));
                                RMLog("POSLogin Employee found: " + tblEmp.GetTrimString(EMPLOYEEFields.EMP_NO));
                            }
                        }
                        else
                        {
                            au.Success = false;
                            au.ErrorMessage = "Unknown PIN or employee not logged in.";
                            au.UserErrorMessage = au.ErrorMessage;
                            RMLog("POSLing " + au.ErrorMessage);
                        }
                    }
                    finally
                    {
                        // The employee table is released in finally, so it is freed on every path
                        // after it was created, including exceptions.
                        RMHelpers.FreeAndNull(ref tblEmp);
                    }
                }
          }
            catch (Exception ex)
            {
                // An exception is recorded both on br and on the authenticate response, whose
                // user-facing message is the raw exception text.
                br.SetError(string.Format("Exception: [{0}]", ex.Message));
                au.SetError(ex.Message);
                au.UserErrorMessage = ex.Message;
                RMLog("POSLogin EXCEPTION: " + ex.Message);
            }
            RMLog("POSLogin RESPONSE: " + br.POSResult.Params.ToString());
            return br;
        }
    }
    #endregion
}

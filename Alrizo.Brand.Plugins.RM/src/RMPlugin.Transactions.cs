/*
 * Gathers data from the point-of-sale tables and sends it on as timecards, cash transactions,
 * discounts, media types and revenue classes. Each BuildAndSend wrapper turns a Sync key, or the
 * absence of one, into a filter list. The matching Params method scans the tables, builds the
 * objects and passes them to its OnSend call with "upsert" or "delete". Other members keep an
 * in-memory order map, look up a single check and rebuild a full sale for POSQuerySale. The
 * SendToListener overloads wrap objects as QueueTransactionItem JSON and write it to a local named
 * pipe. Every table is released in a finally block, and most exceptions become an error on the
 * returned result rather than propagating.
 */
using Apollo;
using Alrizo.Brand.Interfaces;
using Alrizo.Objects;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Configuration;
using System.IO.Pipes;
using System.Linq;
using System.Linq.Expressions;
using System.Text;
using System.Xml.Serialization;

namespace Alrizo.Brand.Plugins
{
    public partial class RMPlugin : IBrandPlugin
    {
        #region SendTransaction helpers

        /// <summary>
        /// Collects one Timecard per LOGIN row of each requested session and sends the whole batch
        /// in a single OnSendTimecards call. A null session list falls back to the last closed
        /// session. Any exception, including one from opening a table, is turned into an error on
        /// the returned result.
        /// </summary>
        private BrandResult BuildAndSendTimecardParams(List<string> sessions, SyncAct action)
        {
            Timecard timecard = null;
            List<Timecard> timecardsToSync = new List<Timecard>();
            BrandResult result = new BrandResult();

            try
            {
                RepData repData = new RepData(dbName);
                repData.RefreshData();

                // Only a null list triggers the fallback; an empty list loops over nothing and
                // sends an empty batch.
                if (sessions == null)
                {
                    sessions = new List<string>();
                    sessions.Add(repData.LastClosedSession().ToString());
                }
                ApolloTable tblLogin = null;
                ApolloTable tblBreak = null;
                ApolloTable tblBreakSet = null;
                string lastYearSufx = "";
                try
                {
                    // The break-type table does not depend on the year suffix, so it is opened
                    // once and shared by every session.
                    tblBreakSet = CreateTable(RMTables.BRKTYPE);

                    foreach (string sessNo in sessions)
                    {
                        // Sessions are matched by comparing string forms, so "0012" would not
                        // match session 12; a session with no RepData record is skipped without
                        // any error.
                        RepRecord repRec = repData.Records.Find((RepRecord l) => { return l.SessionNo.ToString() == sessNo; });
                        if (repRec != null)
                        {
                            // LOGIN and BREAK tables are per-year files. They are reopened only
                            // when the suffix changes, so consecutive sessions from the same year
                            // reuse the open tables.
                            if (lastYearSufx != repRec.YearSufx)
                            {
                                lastYearSufx = repRec.YearSufx;
                                RMHelpers.FreeAndNull(ref tblLogin);
                                RMHelpers.FreeAndNull(ref tblBreak);
                                tblLogin = CreateYYTable("LOGIN", lastYearSufx);
                                tblBreak = CreateYYTable("BREAK", lastYearSufx);
                            }
                            // Narrows LOGIN to rows whose IN_SESS equals this session; the while
                            // loop below walks only those rows.
                            tblLogin.Query(string.Format("{0}=={1}", LOGINFields.IN_SESS, sessNo));
                            if (tblLogin.QueryRecCount() > 0)
                            {
                                tblLogin.GoTop();
                                while (!(tblLogin.EOF()))
                                {
                                    // The current LOGIN row and the BREAK and break-type tables
                                    // are read together; rows that yield null are left out of the
                                    // batch.
                                    timecard = TimeCardHelpers.GetTimecard(tblLogin, tblBreak, tblBreakSet);
                                    if (timecard != null)
                                    {
                                        timecardsToSync.Add(timecard);
                                    }
                                    tblLogin.Skip(1);
                                }
                            }
                        }
                    }

                    foreach (Timecard timecard2 in timecardsToSync)
                    {
                        RMLog(timecard2.ToString());
                    }

                    // INVALID is treated like Upsert. Any other action value sends nothing and
                    // returns the empty BrandResult created above.
                    if (action == SyncAct.Upsert || action == SyncAct.INVALID)
                        result = OnSendTimecards("upsert", timecardsToSync);

                    if (action == SyncAct.Delete)
                        result = OnSendTimecards("delete", timecardsToSync);

                    RMLog("Done sending timecards!");
                }
                finally
                {
                    // Runs before the outer catch, so the tables are released whether sending
                    // succeeded or threw.
                    RMHelpers.FreeAndNull(ref tblLogin);
                    RMHelpers.FreeAndNull(ref tblBreak);
                    RMHelpers.FreeAndNull(ref tblBreakSet);
                }
            }
            catch (Exception ex)
            {
                // The message is wrapped in brackets, e.g. "Exception: [file not found]".
                result.SetError(String.Format("Exception: [{0}]", ex.Message));
            }
            return result;
        }

        /// <summary>
        /// Session keys come from the Sync parameters, and the transactional data is always rebuilt
        /// before sending.
        /// </summary>
        private BrandResult BuildAndSendCashTransaction(Sync parameters)
        {
            List<string> sessionsToSend = GetSessionsListFromSyncParameters(parameters);

            return BuildAndSendCashTransactionParams(sessionsToSend, SyncAct.Upsert, true);
        }

        /// <summary>
        /// Sends cash transactions for a range of sessions. The range is taken from the smallest
        /// and largest session in the list. SaleHelpers.BuildTransactionalData is called for that
        /// range only when bRebuildTransactionalData is true; otherwise GetCashTransactions returns
        /// what it already holds.
        /// </summary>
        private BrandResult BuildAndSendCashTransactionParams(List<string> sessions, SyncAct action, bool bRebuildTransactionalData)
        {
            BrandResult result = new BrandResult();
            List<CashTransaction> cashTransactionsToSync = new List<CashTransaction>();

            try
            {
                RepData repData = new RepData(dbName);
                repData.RefreshData();

                if (sessions == null)
                {
                    sessions = new List<string>();
                    sessions.Add(repData.LastClosedSession().ToString());
                }
                // Session numbers are compared by length, then as strings, so "9" sorts before
                // "10"; the first and last entries then give the range passed to
                // BuildTransactionalData.
                sessions.Sort((x, y) => x.Length != y.Length ? x.Length.CompareTo(y.Length) : x.CompareTo(y));

                // Both bounds default to the last closed session. If sessions is empty,
                // sessions[0] throws, the empty catch below absorbs it, and both defaults stay. If
                // the sorted list is {"9", "10", "12"}, the range becomes 9 to 12.
                int firstSession = repData.LastClosedSession();
                int lastSession = repData.LastClosedSession();

                try
                {
                    // The first sorted entry becomes the lower bound and the last entry the upper
                    // bound.
                    firstSession = Convert.ToInt32(sessions[0]);
                    lastSession = Convert.ToInt32(sessions[sessions.Count() - 1]);
                }
                catch
                {
                }
                // With the flag false, no rebuild happens and the range computed above has no
                // effect.
                if (bRebuildTransactionalData == true)
                {
                    SaleHelpers.BuildTransactionalData(firstSession, lastSession);
                }

                // Reads the transactions prepared by BuildTransactionalData, so the rebuild step
                // must come first.
                cashTransactionsToSync = SaleHelpers.GetCashTransactions();

                RMLog("Sending cash transactions...");
                foreach (CashTransaction cashtransaction in cashTransactionsToSync)
                {
                    RMLog(cashtransaction.ToString());
                }

                // As with timecards, INVALID means upsert, and any other action leaves the result
                // unchanged.
                if (action == SyncAct.Upsert || action == SyncAct.INVALID)
                    result = OnSendCashTransactions("upsert", cashTransactionsToSync);

                if (action == SyncAct.Delete)
                    result = OnSendCashTransactions("delete", cashTransactionsToSync);

                RMLog("Done sending cash transactions!");
            }
            catch (Exception ex)
            {
                RMLog("EXCEPTION when sending cash transactions: " + ex.Message);
                result.SetError(ex.Message);
            }
            return result;
        }

        /// <summary>
        /// A null Sync leaves the filter list empty, which the Params method treats as "send every
        /// discount".
        /// </summary>
        private BrandResult BuildAndSendDiscount(Sync parameters)
        {
            List<string> discountsToSync = new List<string>();
            if (parameters != null)
                discountsToSync.Add(parameters.Key);

            return BuildAndSendDiscountParams(discountsToSync, SyncAct.Upsert);
        }

        /// <summary>
        /// Builds Discount objects from the discount table, the coupon table and two fixed entries,
        /// then sends them in one OnSendDiscounts call. A null or empty filter list selects
        /// everything; otherwise only ids found in the list are included.
        /// </summary>
        private BrandResult BuildAndSendDiscountParams(List<string> discountsToSync, SyncAct action)
        {
            BrandResult result = new BrandResult();

            List<Discount> discounts = new List<Discount>();
            try
            {
                // Both tables are opened before the inner try, so if the second open throws, the
                // first is not released by the finally below.
                ApolloTable tblDiscount = CreateTable(RMTables.DISCOUNT),
                            tblCoupon = CreateTable(RMTables.COUPONS);
                try
                {
                    tblDiscount.GoTop();
                    while (!(tblDiscount.EOF()))
                    {
                        string discId = tblDiscount.GetTrimString(DISCOUNTFields.DISC_NO);

                        // Discount ids are compared as trimmed DISC_NO strings, so a filter key
                        // must match that text exactly.
                        if (discountsToSync == null || discountsToSync.Count == 0 || discountsToSync.Contains(discId))
                        {
                            Discount discount = new Discount();
                            discount.Active = true;
                            discount.Id = discId;
                            discount.Description = tblDiscount.GetTrimString(DISCOUNTFields.DISC_NAME);
                            // Name and Description are filled from the same DISC_NAME field.
                            discount.Name = tblDiscount.GetTrimString(DISCOUNTFields.DISC_NAME);
                            discounts.Add(discount);
                        }
                        tblDiscount.Skip(1);
                    }


                    tblCoupon.GoTop();
                    while (!(tblCoupon.EOF()))
                    {
                        // Coupon ids carry a "COUPON_" prefix to keep them apart from discount
                        // numbers. To select coupon "A1", the filter key must be "COUPON_A1".
                        string cpnId = "COUPON_" + tblCoupon.GetTrimString(COUPONSFields.COU_REF);

                        if (discountsToSync == null || discountsToSync.Count == 0 || discountsToSync.Contains(cpnId))
                        {
                            Discount discount = new Discount();
                            discount.Active = true;
                            discount.Id = cpnId;
                            discount.Description = "Coupon: " + tblCoupon.GetTrimString(COUPONSFields.COU_NAME);
                            discount.Name = tblCoupon.GetTrimString(COUPONSFields.COU_NAME);
                            discounts.Add(discount);
                        }
                        tblCoupon.Skip(1);
                    }

                }
                finally
                {
                    RMHelpers.FreeAndNull(ref tblDiscount);
                    RMHelpers.FreeAndNull(ref tblCoupon);
                }


                // The two fixed discounts have no table row behind them and are added under the
                // same filter rule using their constant ids.
                if (discountsToSync == null || discountsToSync.Count == 0 || discountsToSync.Contains(RMConsts.TWO4ONE_ID))
                    discounts.Add(new Discount(true, RMConsts.TWO4ONE_ID, RMConsts.TWO4ONE_NAME));
                // PriceAdjust
                if (discountsToSync == null || discountsToSync.Count == 0 || discountsToSync.Contains(RMConsts.PRICE_ADJUST_ID))
                    discounts.Add(new Discount(true, RMConsts.PRICE_ADJUST_ID, RMConsts.PRICE_ADJUST_NAME));

                // Any action other than Delete, INVALID included, sends as "upsert".
                string actionUpsertDelete = "upsert";

                if (action == SyncAct.Delete)
                    actionUpsertDelete = "delete";

                result = OnSendDiscounts(actionUpsertDelete, discounts);
            }
            catch (Exception ex)
            {
                RMLog("Exception in sending Discounts: " + ex.Message);
                result.SetError(ex.Message);
            }
            return result;
        }

        /// <summary>
        /// A null Sync yields an empty filter, so every payment type is sent.
        /// </summary>
        private BrandResult BuildAndSendMediaType(Sync parameters)
        {
            List<string> mediaTypesToSend = new List<string>();
            if (parameters != null)
                mediaTypesToSend.Add(parameters.Key);

            return BuildAndSendMediaTypeParams(mediaTypesToSend, SyncAct.Upsert);
        }

        private BrandResult BuildAndSendMediaTypeParams(List<string> mediaTypesToSync, SyncAct action)
        {
            BrandResult result = new BrandResult();
            List<MediaType> mediatypes = new List<MediaType>();

            RMLog("Sending Media Types...");

            try
            {
                ApolloTable tblTipopag = CreateTable(RMTables.TIPOPAG);
                try
                {
                    tblTipopag.GoTop();
                    while (!(tblTipopag.EOF()))
                    {
                        // The payment type number is both the Id and the filter key in its string
                        // form. Filter key "3" matches type 3, but "03" does not.
                        int tpagoNo = (int)tblTipopag.GetInteger(TIPOPAGFields.TPAGO_NO);

                        if (mediaTypesToSync == null || mediaTypesToSync.Count == 0 || mediaTypesToSync.Contains((tpagoNo).ToString()))
                        {
                            MediaType mediaType = new MediaType();
                            mediaType.Active = true;
                            mediaType.Id = tpagoNo.ToString();
                            mediaType.AllowRefund = true;
                            mediaType.Description = tblTipopag.GetTrimString(TIPOPAGFields.TPAGO_NAME);
                            mediaType.Name = mediaType.Description;
                            // The tender type is worked out by RMHelpers from the current row and
                            // the number; the refund flag is always set to true here.
                            mediaType.TenderType = RMHelpers.GetSalePaymentTenderType(tblTipopag, tpagoNo);
                            mediatypes.Add(mediaType);
                        }
                        tblTipopag.Skip(1);

                    }

                    string actionUpsertDelete = "upsert";

                    if (action == SyncAct.Delete)
                        actionUpsertDelete = "delete";

                    result = OnSendMediaTypes(actionUpsertDelete, mediatypes);
                    RMLog("Done sending Media Types!");
                }
                finally
                {
                    RMHelpers.FreeAndNull(ref tblTipopag);
                }

            }
            catch (Exception ex)
            {
                RMLog(String.Format("Exception when sending Media Types: {0}", ex.Message));
                result.SetError(ex.Message);
            }
            return result;
        }

        private BrandResult BuildAndSendRevenueClass(Sync parameters)
        {
            List<string> revenuesToSend = new List<string>();
            if (parameters != null)
                revenuesToSend.Add(parameters.Key);

            return BuildAndSendRevenueClassParams(revenuesToSend, SyncAct.Upsert);
        }

        /// <summary>
        /// Turns each row of the sales-category table with a non-empty PAGE_DESC into a
        /// RevenueClass whose Id is the trimmed PAGE_TYPE text. The classes are sent in one
        /// OnSendRevenueClasses call.
        /// </summary>
        private BrandResult BuildAndSendRevenueClassParams(List<string> revenueClassesToSync, SyncAct action)
        {
            BrandResult result = new BrandResult();
            List<RevenueClass> revenueClasses = new List<RevenueClass>();
            try
            {
                ApolloTable tblSalesCategory = CreateTable(RMTables.PAGETYPE);
                try
                {
                    tblSalesCategory.GoTop();
                    while (!(tblSalesCategory.EOF()))
                    {
                        string salesCatName = tblSalesCategory.GetTrimString(PAGETYPEFields.PAGE_DESC);

                        // Rows without a description are dropped before the filter is checked, so
                        // such a category is never sent even when its key is requested.
                        if (!string.IsNullOrEmpty(salesCatName))
                        {
                            string salesCatNo = tblSalesCategory.GetTrimString(PAGETYPEFields.PAGE_TYPE);

                            if (revenueClassesToSync == null || revenueClassesToSync.Count == 0 || revenueClassesToSync.Contains(salesCatNo))
                            {
                                RevenueClass revenue = new RevenueClass();
                                revenue.Id = salesCatNo;
                                revenue.Name = salesCatName;
                                revenue.Active = true;
                                revenueClasses.Add(revenue);
                            }
                        }
                        tblSalesCategory.Skip(1);
                    }

                    string actionUpsertDelete = "upsert";

                    if (action == SyncAct.Delete)
                        actionUpsertDelete = "delete";

                    result = OnSendRevenueClasses(actionUpsertDelete, revenueClasses);
                }
                finally
                {
                    RMHelpers.FreeAndNull(ref tblSalesCategory);
                }

            }
            catch (Exception ex)
            {
                result.SetError(String.Format("Exception: [{0}]", ex.Message));
                this.RMLog(string.Format("Exception in SendRecenueClass: [{0}]", ex.Message));
            }
            return result;
        }

        #endregion

        #region Order operations
        /// <summary>
        /// Removes the order from the in-memory map by Id. A null order gives an error result and
        /// leaves the map untouched.
        /// </summary>
        private BrandResult DeleteOrder(Order order)
        {
            BrandResult result = new BrandResult();

            if (order != null)
            {
                _orders.Remove(order.Id);
            }
            else
            {
                result.SetError("Order is null.");
            }

            return result;
        }
        #endregion

        #region SendToListener helpers

        /// <summary>
        /// Completion callback for the pipe write started in SendToListener. The stream arrives as
        /// AsyncState; the write is finished, then the stream is flushed, closed and disposed.
        /// Exceptions are swallowed because nothing waits on this callback.
        /// </summary>
        private void AsyncSend(IAsyncResult result)
        {
            try
            {
                NamedPipeClientStream stream = (NamedPipeClientStream)result.AsyncState;
                stream.EndWrite(result);
                stream.Flush();
                stream.Close();
                stream.Dispose();
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Writes one UTF-8 message to the local named pipe "AlrizoSample". Null or empty text is
        /// not sent. The pipe is owned by the async callback once BeginWrite succeeds, and disposed
        /// here only when an exception occurs.
        /// </summary>
        private void SendToListener(string sendValue)
        {
            byte[] buffer = null;
            NamedPipeClientStream pipe = null;
            try
            {
                if (!string.IsNullOrEmpty(sendValue))
                {
                    pipe = new NamedPipeClientStream(".", "AlrizoSample", PipeDirection.Out, PipeOptions.Asynchronous);
                    // Waits at most 1000 ms for a listener; if none connects, the exception is
                    // caught below and the message is dropped.
                    pipe.Connect(1000);
                    buffer = UTF8Encoding.UTF8.GetBytes(sendValue);
                    // The method returns without waiting for the write, and AsyncSend later ends
                    // the write and disposes the pipe.
                    pipe.BeginWrite(buffer, 0, buffer.Length, new AsyncCallback(AsyncSend), pipe);
                }
            }
            catch (Exception ex)
            {
                // The null-conditional operator covers a failure before the pipe was constructed.
                pipe?.Dispose();
            }
        }

        /// <summary>
        /// With a null object, the item is built from info alone, and info is also used in the
        /// third argument where the other overloads pass a fixed label.
        /// </summary>
        private void SendToListener(JsonObject obj, string info)
        {
            QueueTransactionItem item = null;
            if (obj != null)
                item = new QueueTransactionItem(obj, info);
            else
                item = new QueueTransactionItem(info, null, info);
            SendToListener(item.ToJson(true, true));
        }

        private void SendToListener(Order order, string info)
        {
            QueueTransactionItem item = new QueueTransactionItem(order, info);
            SendToListener(item.ToJson(true, true));
        }

        private void SendToListener(QueueTransactionItem item, string info)
        {
            SendToListener(item.ToJson(true, true));
        }
        /// <summary>
        /// These overloads share one pattern: a non-null payload is wrapped with info, and a null
        /// one becomes an item holding info plus a fixed label such as "sync", "login",
        /// "addPayment", "queryCheck" or "reorderItem".
        /// </summary>
        private void SendToListener(Sync sync, string info)
        {
            QueueTransactionItem item = null;
            if (sync != null)
                item = new QueueTransactionItem(sync, info);
            else
                item = new QueueTransactionItem(info, null, "sync");
            SendToListener(item.ToJson(true, true));
        }

        private void SendToListener(AuthenticateParameters authenticate, string info)
        {
            QueueTransactionItem item = null;
            if (authenticate != null)
                item = new QueueTransactionItem(authenticate, info);
            else
                item = new QueueTransactionItem(info, null, "login");
            SendToListener(item.ToJson(true, true));
        }

        private void SendToListener(CheckPayment payment, string info)
        {
            QueueTransactionItem item = null;
            if (payment != null)
                item = new QueueTransactionItem(payment, info);
            else
                item = new QueueTransactionItem(info, null, "addPayment");
            SendToListener(item.ToJson(true, true));
        }

        private void SendToListener(CheckQueryParameters query, string info)
        {
            QueueTransactionItem item = null;
            if (query != null)
                item = new QueueTransactionItem(query, info);
            else
                item = new QueueTransactionItem(info, null, "queryCheck");
            SendToListener(item.ToJson(true, true));
        }

        private void SendToListener(CheckReorderItemParameters reorder, string info)
        {
            QueueTransactionItem item = null;
            if (reorder != null)
                item = new QueueTransactionItem(reorder, info);
            else
                item = new QueueTransactionItem(info, null, "reorderItem");
            SendToListener(item.ToJson(true, true));
        }

        /// <summary>
        /// Adds "LOG" to the front with no separator: format "x={0}" with argument 5 sends
        /// "LOGx=5".
        /// </summary>
        private void SendLogToListener(string format, params object[] args)
        {
            SendToListener("LOG" + string.Format(format, args));
        }
        #endregion

        #region OfflineSend helpers
        /// <summary>
        /// Stores the order under its Id, replacing an existing entry or adding a new one. A null
        /// order gives an error result instead.
        /// </summary>
        private BrandResult UpdateOrder(Order order)
        {
            BrandResult result = new BrandResult();

            if (order != null)
            {
                if (_orders.ContainsKey(order.Id))
                {
                    _orders[order.Id] = order;
                }
                else
                {
                    _orders.Add(order.Id, order);
                }
            }
            else
            {
                result.SetError("Order is null.");
            }

            return result;
        }

        /// <summary>
        /// Finds the SLS row for a bill and returns its area, sale type, table, seat, transaction
        /// id and record number. All outputs are set to zero first, so they read zero whenever the
        /// method returns false.
        /// </summary>
        private bool GetCheckDetails(int BillNo, out int SaleArea, out int SaleType, out int TableNo, out int SeatNo, out int TransNo, out int SLSRecNo)
        {
            bool result = false;
            SaleArea = 0;
            SaleType = 0;
            TableNo = 0;
            SeatNo = 0;
            TransNo = 0;
            SLSRecNo = 0;

            ApolloTable tblSLS = CreateSLSTable();
            try
            {
                tblSLS.Locate(string.Format("{0}=={1}", SLSFields.BILL_NO, BillNo), 0, false);
                // The row's BILL_NO is checked after Locate, so the details are taken only when
                // the positioned row really carries the requested bill.
                if (tblSLS.GetInteger(SLSFields.BILL_NO) == BillNo)
                {
                    SaleArea = (int)tblSLS.GetInteger(SLSFields.SALE_AREA);
                    SaleType = (int)tblSLS.GetInteger(SLSFields.SALE_TYPE);
                    TableNo = (int)tblSLS.GetInteger(SLSFields.TABLE);
                    SeatNo = (int)tblSLS.GetInteger(SLSFields.SEAT_NO);
                    TransNo = (int)tblSLS.GetInteger(SLSFields.TRANS_ID);
                    // The record number is read before the table is released in the finally block.
                    SLSRecNo = tblSLS.RecNo;
                    result = true;
                }
                else
                {
                    result = false;
                }
            }
            finally
            {
                RMHelpers.FreeAndNull(ref tblSLS);
            }

            return result;
        }
        #endregion

        #region PLUGIN INTERFACE OVERRIDES

        /// <summary>
        /// Implements the interface member explicitly, reading the "IsAutoConfirm" app setting each
        /// time it is called. A missing key gives null, which Convert.ToBoolean turns into false;
        /// text other than "true" or "false" throws FormatException.
        /// </summary>
        bool IBrandPlugin.IsAutoConfirm(Order order)
        {
            RMLog("IsAutoConfirm RECEIVED.");
            bool result = Convert.ToBoolean(ConfigurationManager.AppSettings["IsAutoConfirm"]);
            RMLog("IsAutoConfirm RESULT: " + result.ToString());
            return result;
        }

        /// <summary>
        /// Always false, whatever order is passed.
        /// </summary>
        public bool IsAutoFulfill(Order order)
        {
            return false;
        }

        /// <summary>
        /// Rebuilds one sale from its check code. It finds the session whose bill range holds the
        /// bill number, opens the year- and month-suffixed tables for that session, and hands them
        /// to SaleHelpers.GetSale through an RMData holder. Errors are logged and set on the
        /// result, and every opened table is released in the finally block.
        /// </summary>
        public BrandPOSResult POSQuerySale(SaleQueryParameters query)
        {
            RMLog("POSQuerySale with params: " + query.CheckCode);
            BrandPOSResult result = new BrandPOSResult();
            SaleQueryResponse response = new SaleQueryResponse();
            result.SetPOSResult(response);

            try
            {
                int billNo = RMHelpers.CheckCodeToBillNo(query.CheckCode);
                RepData repData = new RepData(dbName);
                repData.RefreshData();
                RMData localData = new RMData();
                // With no session records at all, nothing is opened and the result keeps an empty
                // response with no error.
                if (repData.Records.Count > 0)
                {
                    try
                    {
                        localData.paySUBCASHDUE = new TPaySUBCASHDUE();
                        localData.tblCustomer = CreateTable(RMTables.CUSTOMER);
                        localData.tblDiscount = CreateTable(RMTables.DISCOUNT);
                        localData.tblCoupon = CreateTable(RMTables.COUPONS);
                        localData.tblTipopag = CreateTable(RMTables.TIPOPAG);

                        localData.tblPages = CreateTable(RMTables.PAGES);
                        // The newest session record is the default; older records are searched
                        // below for a bill range holding billNo.
                        int sessionNo = repData.Records[repData.Records.Count - 1].SessionNo;//read last session record.
                        RepRecord realRepData = repData.Records[repData.Records.Count - 1];
                        //loop to previous session until the billNo is not between

                        int i = repData.Records.Count - 2;
                        bool bFound = false;
                        // Walks backwards from the second-newest record and stops at the first
                        // match. For example, with ranges 1-100, 101-200 and a newest record, bill
                        // 150 selects the middle session.
                        while ((i >= 0) && !bFound)
                        {
                            if (repData.Records[i].StartBill <= billNo 
                                && repData.Records[i].EndBill >= billNo)
                            {
                                bFound = true;
                                realRepData = repData.Records[i];
                                sessionNo = realRepData.SessionNo;
                            }
                            --i;
                        }

                        // LOGIN and DRAW files use the year suffix and are limited to the chosen
                        // session; the >= and <= pair with equal bounds selects exactly that
                        // session.
                        localData.tblLogin = CreateTable("LOGIN" + realRepData.YearSufx + ".DBF");
                        localData.tblLogin.Query(String.Format("(IN_SESS>={0}).AND.(IN_SESS<={1})", sessionNo, sessionNo));

                        localData.tblDRAW = CreateTable("DRAW" + realRepData.YearSufx + ".DBF");
                        localData.tblDRAW.Query(String.Format("(SESSION_NO>={0}).AND.(SESSION_NO<={1})", sessionNo, sessionNo));

                        // IDEL, SLS, PMT, SDET, POUT, TAX and DSC files use the month suffix of
                        // the chosen record.
                        localData.tblIDel = CreateTable("IDEL" + realRepData.MonthSufx + ".DBF");

                        localData.tblSLS = CreateTable("SLS" + realRepData.MonthSufx + ".DBF");

                        localData.tblSLS.Query(String.Format("BILL_NO=={0}", billNo));

                        localData.tblSLS.GoTop();
                        // When no SLS row carries this bill, the exception below reaches the outer
                        // catch and becomes the error message.
                        if (localData.tblSLS.QueryRecCount() > 0)
                        {
                            int saleType = (int)localData.tblSLS.GetInteger(SLSFields.SALE_TYPE);
                            // An empty BILL_TIME marks a check that is still open, whose lines and
                            // payments live in separate per-check files instead of the monthly
                            // ones.
                            if (String.IsNullOrEmpty(localData.tblSLS.GetTrimString(SLSFields.BILL_TIME)))
                            {
                                //open check
                                string sDetailTable;
                                String chkNo = localData.tblSLS.GetTrimString(SLSFields.BILL_NO);
                                // Only the last six digits name the detail file: bill "1234567"
                                // becomes "234567", giving "TX234567.DBF".
                                if (chkNo.Length > 6)
                                {
                                    chkNo = chkNo.Substring(chkNo.Length - 6);
                                }

                                // Open dine-in checks keep their lines in a per-table file named
                                // by table number, e.g. table 5 gives "T11_5.DBF".
                                if (saleType == (int)ESaleType.DINE_IN)
                                {
                                    sDetailTable = string.Format("T11_{0}.DBF", localData.tblSLS.GetInteger(SLSFields.TABLE));
                                }else
                                {
                                    sDetailTable = String.Format("TX{0}.DBF", chkNo);
                                }

                                localData.tblSDET = CreateTable(sDetailTable);
                                localData.tblPayments = CreatePXTable(billNo);
                            }
                            else
                            {
                                // Closed checks read lines and payments from the monthly SDET and
                                // PMT files.
                                localData.tblPayments = CreateTable("PMT" + realRepData.MonthSufx + ".DBF", "PMT");
                                localData.tblSDET = CreateTable("SDET" + realRepData.MonthSufx + ".DBF");
                            }

                            localData.tblPOUT = CreateTable("POUT" + realRepData.MonthSufx + ".DBF");
                            localData.tblPOUT.Query(String.Format("(SESSION_NO>={0}).AND.(SESSION_NO<={1})", sessionNo, sessionNo));
                            localData.tblTaxes = CreateTable("TAX" + realRepData.MonthSufx + ".DBF");
                            localData.tblDSC = CreateTable("DSC" + realRepData.MonthSufx + ".DBF");

                            // GetSale reads from the tables opened above, so every table it needs
                            // has to be set on localData before this call.
                            Sale s = SaleHelpers.GetSale(localData);
                            response.SetSale(s);
                            RMLog("POSQuerySale RESULT: " + result.POSResult.Params.ToString());
                        }
                        else
                        {
                            throw new Exception("Unable to find sale with check code " + query.CheckCode);
                        }
                    }
                    finally
                    {
                        // Free the local tables
                        if (localData.tblCoupon != null)
                            RMHelpers.FreeAndNull(ref localData.tblCoupon);
                        if (localData.tblCustomer != null)
                            RMHelpers.FreeAndNull(ref localData.tblCustomer);
                        if (localData.tblDRAW != null)
                            RMHelpers.FreeAndNull(ref localData.tblDRAW);
                        if (localData.tblDSC != null)
                            RMHelpers.FreeAndNull(ref localData.tblDSC);
                        if (localData.tblLogin != null)
                            RMHelpers.FreeAndNull(ref localData.tblLogin);
                        if (localData.tblPayments != null)
                            RMHelpers.FreeAndNull(ref localData.tblPayments);
                        if (localData.tblPOUT != null)
                            RMHelpers.FreeAndNull(ref localData.tblPOUT);
                        if (localData.tblSDET != null)
                            RMHelpers.FreeAndNull(ref localData.tblSDET);
                        if (localData.tblSLS != null)
                            RMHelpers.FreeAndNull(ref localData.tblSLS);
                        if (localData.tblTaxes != null)
                            RMHelpers.FreeAndNull(ref localData.tblTaxes);
                        if (localData.tblDiscount != null)
                            RMHelpers.FreeAndNull(ref localData.tblDiscount);
                        if (localData.tblTipopag != null)
                            RMHelpers.FreeAndNull(ref localData.tblTipopag);

                        if (localData.tblPages != null)
                            RMHelpers.FreeAndNull(ref localData.tblPages);
                    }

                }
            }
            catch (Exception ex)
            {
                this.RMLog("EXCEPTION in POSQuerySale: " + ex.Message);
                result.SetError(ex.Message);
            }
            return result;
        }


        #endregion

        #region RMLog
        /// <summary>
        /// Copies this plugin's dbName into the static RMHelpers field before each write, so the
        /// log follows the current database. A logging failure is swallowed, which lets the methods
        /// above call RMLog inside catch blocks.
        /// </summary>
        private void RMLog(string s)
        {
            try
            {
                RMHelpers.dbName = dbName;
                RMHelpers.RMLog(s);
            }
            catch
            {
                // oh well
            }
        }
        #endregion

    }
}

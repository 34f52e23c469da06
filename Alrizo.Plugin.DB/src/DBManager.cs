using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Storage;
using Alrizo.Brand.Interfaces;
using Alrizo.Biz.Events;
using Alrizo.Core.Interfaces;
using Alrizo.Objects;
using Alrizo.Objects.Data.Core;

namespace Alrizo.Plugin {
    /// <summary>
    /// Registered as the DB plugin; state is limited to the brand and the handles for the three
    /// background workers, all of which are created and torn down through the event handlers below.
    /// </summary>
    public class DBManager : POSPlugin {
        /// <summary>
        /// Set by HandleBrandInfoEvent and read by both worker threads without locking. While it is
        /// null, neither worker sends or writes anything: each logs an error and leaves its current
        /// pass. Its AutoConfirmUserID and AutoConfirmUserName stamp automatic requests, and its
        /// Id, Name, POSVersion and Version go into every OrderStatusChangeEvent.
        /// </summary>
        private IBrandPlugin _brand = null;

        #region Host Order
        /// <summary>
        /// Created by StartDBMaintThread and disposed and cleared by StopDBMaintThread, so it is
        /// non-null only while maintenance is scheduled.
        /// </summary>
        private System.Threading.Timer _dbMaintTimer = null;
        /// <summary>
        /// Holds the running fulfilment worker so StopFulfillmentCheckerThread can join it; null
        /// when the worker is not started.
        /// </summary>
        private System.Threading.Thread _fulfillmentCheckerThread = null;
        /// <summary>
        /// Holds the running order checker worker so StopOrderCheckerThread can join it; null when
        /// the worker is not started.
        /// </summary>
        private System.Threading.Thread _orderCheckerThread = null;
        /// <summary>
        /// The fulfilment loop exits once this is cancelled or null. Stop cancels it, disposes it
        /// and sets it to null, in that order, and the loop checks both conditions after each wait.
        /// </summary>
        private System.Threading.CancellationTokenSource _stopFulfillmentCheckerThread = null;
        /// <summary>
        /// Same role for the order checker loop: cancelled, disposed and nulled by
        /// StopOrderCheckerThread, checked by the loop after each wait.
        /// </summary>
        private System.Threading.CancellationTokenSource _stopOrderCheckerThread = null;
        #endregion

        #region Properties
        public override string Name {
            get {
                return "DBManager";
            }
        }

        public override int Type {
            get {
                return POSPluginType.DB;
            }
        }

        /// <summary>
        /// Rebuilt on every read from EventManager.DataSource, so each OpenDatabase uses the
        /// current value; a DataSource of "orders.db" gives "Data Source=orders.db".
        /// </summary>
        protected string ConnectionString => string.Format("Data Source={0}", EventManager.DataSource);
        #endregion

        #region Constructor
        /// <summary>
        /// Nothing is set up here; event registration happens in InitializePlugin, and the workers
        /// start only on StartAppFinished.
        /// </summary>
        public DBManager() { }
        #endregion

        #region Database
        /// <summary>
        /// Starts a transaction on the caller's context. To take part in it, the later data calls
        /// must receive that same context, and the caller finishes with CommitTransaction or
        /// RollbackTransaction. A null context or a failure to start both return null, and passing
        /// that null on makes Commit or Rollback log an error and return false.
        /// </summary>
        public IDbContextTransaction BeginTransaction(AlrizoContext db) {
            IDbContextTransaction result = null;
            try {
                if (db != null) {
                    result = db.Database.BeginTransaction();
                } else {
                    LogError("Database is not open");
                }
            } catch (Exception ex) {
                result = null;
                LogException(ex);
            }
            return result;
        }

        /// <summary>
        /// Accepts null so the finally blocks in this class can call it even when OpenDatabase
        /// threw before a context existed.
        /// </summary>
        public void CloseDatabase(AlrizoContext db) {
            if (db != null) {
                db.Dispose();
                db = null;
            }
        }

        /// <summary>
        /// Returns true only when a non-null transaction commits without an exception; a null
        /// transaction is logged as not started and counts as a failure.
        /// </summary>
        public bool CommitTransaction(IDbContextTransaction transaction) {
            bool result = true;
            try {
                if (transaction != null) {
                    transaction.Commit();
                } else {
                    result = false;
                    LogError("Transaction is not started");
                }
            } catch (Exception ex) {
                result = false;
                LogException(ex);
            }
            return result;
        }

        /// <summary>
        /// Opens a new context on every call and does not catch errors. The caller owns the result
        /// and must hand it to CloseDatabase, which every method here does in a finally block.
        /// </summary>
        public AlrizoContext OpenDatabase() {
            return new AlrizoContext(ConnectionString);
        }

        /// <summary>
        /// Mirrors CommitTransaction: true only when a non-null transaction rolls back without an
        /// exception.
        /// </summary>
        public bool RollbackTransaction(IDbContextTransaction transaction) {
            bool result = true;
            try {
                if (transaction != null) {
                    transaction.Rollback();
                } else {
                    result = false;
                    LogError("Transaction is not started");
                }
            } catch (Exception ex) {
                result = false;
                LogException(ex);
            }
            return result;
        }
        #endregion

        #region LastUpdateCheck
        /// <summary>
        /// Convenience overload that lets LastUpdateCheckGet open and close its own context.
        /// </summary>
        public DateTime LastUpdateCheckGetOrder() {
            return LastUpdateCheckGetOrder(null);
        }

        /// <summary>
        /// Returns the OrderTable value of the stored row, or DateTime.MinValue when the table is
        /// empty or the read failed, because LastUpdateCheckGet turns both cases into null.
        /// </summary>
        public DateTime LastUpdateCheckGetOrder(AlrizoContext db) {
            LastUpdateCheck data = null;
            DateTime result = DateTime.MinValue;

            data = LastUpdateCheckGet(db);
            if (data != null) {
                result = data.OrderTable;
            }

            return result;
        }

        public LastUpdateCheck LastUpdateCheckGet() {
            return LastUpdateCheckGet(null);
        }

        /// <summary>
        /// Treats LastUpdateChecks as a single-row table: it takes the first row with no ordering.
        /// When this method opened the context itself, the returned entity comes from a context
        /// that has already been disposed, so it is no longer tracked.
        /// </summary>
        public LastUpdateCheck LastUpdateCheckGet(AlrizoContext db) {
            bool shouldCloseDB = false;
            LastUpdateCheck result = null;

            try {
                if (db == null) {
                    db = OpenDatabase();
                    shouldCloseDB = true;
                }
                // Select(l => l) leaves each row unchanged; FirstOrDefault yields null when the
                // table has no rows.
                result = db.LastUpdateChecks.Select(l => l).FirstOrDefault();
            } catch (Exception ex) {
                result = null;
                LogException(ex);
            } finally {
                if (shouldCloseDB) CloseDatabase(db);
            }

            return result;
        }

        public bool LastUpdateCheckSetOrder(DateTime value) {
            return LastUpdateCheckSetOrder(value, null);
        }

        /// <summary>
        /// Upserts the single timestamp row: an existing row gets a new OrderTable value, and an
        /// empty table gets a first row.
        /// </summary>
        public bool LastUpdateCheckSetOrder(DateTime value, AlrizoContext db) {
            LastUpdateCheck data = null;
            bool shouldCloseDB = false;
            bool result = true;

            try {
                if (db == null) {
                    db = OpenDatabase();
                    shouldCloseDB = true;
                }
                // The row is read through the same context that saves it, so the Update call below
                // applies to an entity this context already tracks.
                data = LastUpdateCheckGet(db);
                if (data != null) {
                    data.OrderTable = value;
                    db.LastUpdateChecks.Update(data);
                } else {
                    // Reached only when the table is empty, so the first call on a fresh database
                    // creates the row that later calls update.
                    data = new LastUpdateCheck();
                    data.OrderTable = value;
                    db.LastUpdateChecks.Add(data);
                }
                // On a concurrency conflict, the original values of each conflicting
                // LastUpdateCheck entry are replaced with the current database values, and the
                // save is tried once more. This makes the second save overwrite whatever another
                // writer stored with this call's value. A second failure goes to the outer catch
                // and returns false.
                try {
                    db.SaveChanges();
                } catch (DbUpdateConcurrencyException ex) {
                    foreach (var entry in ex.Entries) {
                        if (entry.Entity is LastUpdateCheck) {
                            entry.OriginalValues.SetValues(entry.GetDatabaseValues());
                        }
                    }
                    db.SaveChanges();
                }
            } catch (Exception ex) {
                result = false;
                LogException(ex);
            } finally {
                if (shouldCloseDB) CloseDatabase(db);
            }

            return result;
        }
        #endregion

        #region Order
        public bool OrderDelete(string appKey, string appRef) {
            return OrderDelete(appKey, appRef, null);
        }

        /// <summary>
        /// Removes every order that matches both keys. appKey is checked before appRef, and both
        /// are checked before a context is opened, so blank input neither touches the database nor
        /// throws.
        /// </summary>
        public bool OrderDelete(string appKey, string appRef, AlrizoContext db) {
            bool shouldCloseDB = false;
            IQueryable<Order> result = null;
            bool retValue = true;

            try {
                if (!string.IsNullOrEmpty(appKey)) {
                    if (!string.IsNullOrEmpty(appRef)) {
                        if (db == null) {
                            db = OpenDatabase();
                            shouldCloseDB = true;
                        }

                        // Builds a deferred query; it runs when the foreach enumerates it, and
                        // each Remove only marks the row for deletion until SaveChanges.
                        result = db.Orders.Where(o => o.AppKey.Equals(appKey) && o.AppRef.Equals(appRef));
                        if (result != null) {
                            foreach (Order order in result) {
                                db.Orders.Remove(order);
                            }
                        }

                        // Runs even when nothing matched, so deleting an order that does not exist
                        // still returns true.
                        db.SaveChanges();
                    } else {
                        retValue = false;
                        LogError("appRef is blank.");
                    }
                } else {
                    retValue = false;
                    LogError("appKey is blank.");
                }
            } catch (Exception ex) {
                retValue = false;
                LogException(ex);
            } finally {
                if (shouldCloseDB) CloseDatabase(db);
            }

            return retValue;
        }

        public bool OrderDeleteOlderThan(DateTime dateToUse) {
            return OrderDeleteOlderThan(dateToUse, null);
        }

        /// <summary>
        /// Deletes every order whose PlacedAt is at or before dateToUse. Because CompareTo(...)
        /// &lt;= 0 is inclusive, an order placed exactly at dateToUse is removed too. deletedCount
        /// only feeds the log line.
        /// </summary>
        public bool OrderDeleteOlderThan(DateTime dateToUse, AlrizoContext db) {
            int deletedCount = 0;
            bool shouldCloseDB = false;
            IQueryable<Order> result = null;
            bool retValue = true;

            try {
                LogInfo("Delete orders older than {0}", dateToUse.ToString());
                if (db == null) {
                    db = OpenDatabase();
                    shouldCloseDB = true;
                }

                // The comparison is made directly against PlacedAt, so dateToUse must use the same
                // time basis as the stored values; DBMaintThread passes a value derived from
                // DateTime.Now.
                result = db.Orders.Where(o => o.PlacedAt.CompareTo(dateToUse) <= 0);
                if (result != null) {
                    foreach (Order order in result) {
                        deletedCount++;
                        db.Orders.Remove(order);
                    }

                    // All removals go to the database in one SaveChanges after the loop, so a
                    // failure there deletes nothing and returns false.
                    db.SaveChanges();
                    LogInfo("Deleted {0} orders older than {1}", deletedCount, dateToUse.ToString());
                }

            } catch (Exception ex) {
                retValue = false;
                LogException(ex);
            } finally {
                if (shouldCloseDB) CloseDatabase(db);
            }

            return retValue;
        }

        public bool OrderExists(string appKey, string appRef) {
            return OrderExists(appKey, appRef, null);
        }

        /// <summary>
        /// Returns true only when at least one order has both keys. False covers three cases that
        /// the caller cannot tell apart: blank input, no match, or a query exception. Every path
        /// assigns retValue, so its initial true is never returned unchanged.
        /// </summary>
        public bool OrderExists(string appKey, string appRef, AlrizoContext db) {
            bool shouldCloseDB = false;
            bool retValue = true;

            try {
                if (!string.IsNullOrEmpty(appKey)) {
                    if (!string.IsNullOrEmpty(appRef)) {
                        if (db == null) {
                            db = OpenDatabase();
                            shouldCloseDB = true;
                        }
                        retValue = db.Orders.Where(o => o.AppKey.Equals(appKey) && o.AppRef.Equals(appRef)).Count() > 0;
                    } else {
                        retValue = false;
                        LogError("appRef is blank.");
                    }
                } else {
                    retValue = false;
                    LogError("appKey is blank.");
                }
            } catch (Exception ex) {
                retValue = false;
                LogException(ex);
            } finally {
                if (shouldCloseDB) CloseDatabase(db);
            }

            return retValue;
        }

        public Order OrderGet(string appKey, string appRef) {
            return OrderGet(appKey, appRef, null);
        }

        /// <summary>
        /// Loads one order with its related data eagerly. Payments is included three times so that
        /// each ThenInclude chain, GatewayData to Card and GatewayData to Transaction, is loaded;
        /// EF Core merges the repeated Include of the same navigation. A nested path such as
        /// DeliveryInfo.Address loads both levels.
        /// </summary>
        public Order OrderGet(string appKey, string appRef, AlrizoContext db) {
            bool shouldCloseDB = false;
            Order result = null;

            try {
                if (db == null) {
                    db = OpenDatabase();
                    shouldCloseDB = true;
                }

                // With several matching rows, FirstOrDefault without an OrderBy returns whichever
                // row the database yields first. Null keys are not rejected here, unlike
                // OrderExists and OrderDelete.
                result = db.Orders.
                    Include(order => order.Coupons).
                    Include(order => order.DeliveryInfo.Address).
                    Include(order => order.DeliveryInfo.ContactInfo).
                    Include(order => order.DineInInfo.ContactInfo).
                    Include(order => order.LineGroups).
                    ThenInclude(g => g.LineItems).
                    ThenInclude(g => g.LineModifiers).
                    Include(order => order.Payments).
                    Include(order => order.Payments).
                    ThenInclude(g => g.GatewayData).
                    ThenInclude(g => g.Card).
                    Include(order => order.Payments).
                    ThenInclude(g => g.GatewayData).
                    ThenInclude(g => g.Transaction).
                    Include(order => order.PickupInfo).
                    ThenInclude(pickup => pickup.ContactInfo).
                    Include(order => order.Settings).
                    Include(order => order.Surcharges).
                    Include(order => order.StatusHistory).
                    Include(order => order.Taxes).
                    Include(order => order.Tips).
                    Where(o => o.AppKey.Equals(appKey) && o.AppRef.Equals(appRef)).
                    FirstOrDefault();

                // GetItems receives the context while it is still open; it must run before the
                // finally block closes a context this method opened itself.
                if (result != null) {
                    result.GetItems(db);
                }

            } catch (Exception ex) {
                result = null;
                LogException(ex);
            } finally {
                if (shouldCloseDB) CloseDatabase(db);
            }

            return result;
        }

        public List<Order> OrderGetAutoFulfillmentRecord() {
            return OrderGetAutoFulfillmentRecord(null);
        }

        /// <summary>
        /// Returns orders that use the "ETA" fulfilment flow, whose status is one of the pending
        /// states, and whose estimate for their fulfilment type (Delivery, DineIn or Pickup) is at
        /// or before the current UTC time. The EstimatedAt values are compared with
        /// DateTime.UtcNow, so they must be stored in UTC. On an exception this returns null, not
        /// an empty list.
        /// </summary>
        public List<Order> OrderGetAutoFulfillmentRecord(AlrizoContext db) {
            bool shouldCloseDB = false;
            // Starts as an empty list, so when no order matches, the result is an empty list
            // instead of null.
            List<Order> result = new List<Order>();
            List<OrderStatusType> statuses = null;

            try {
                if (db == null) {
                    db = OpenDatabase();
                    shouldCloseDB = true;
                }

                // Only an order still in a pending state is picked up here; a confirmed, settled
                // or cancelled order is never turned into an approval request.
                statuses = new List<OrderStatusType>() {
                    OrderStatusType.Pending,
                    OrderStatusType.PendingPaymentApproved,
                    OrderStatusType.PendingPaymentActionRequired,
                    OrderStatusType.PendingItemActionRequired,
                    OrderStatusType.PendingDetailsActionRequired,
                    OrderStatusType.PendingAllActionRequired
                };

                // Loads less than OrderGet does: Payments without GatewayData, and no GetItems
                // call. An order whose FulfillmentType is not Delivery, DineIn or Pickup never
                // matches. For example, a Pickup order in Pending with an actualFulfillmentFlow
                // setting of ETA and PickupInfo.EstimatedAt five minutes in the past is returned.
                // The same order with a PickupInfo.EstimatedAt ten minutes ahead is not.
                result = db.Orders.
                    Include(order => order.Coupons).
                    Include(order => order.DeliveryInfo.Address).
                    Include(order => order.DeliveryInfo.ContactInfo).
                    Include(order => order.DineInInfo.ContactInfo).
                    Include(order => order.LineGroups).
                    ThenInclude(g => g.LineItems).
                    ThenInclude(l => l.LineModifiers).
                    Include(order => order.Payments).
                    Include(order => order.PickupInfo.ContactInfo).
                    Include(order => order.Settings).
                    Include(order => order.StatusHistory).
                    Include(order => order.Surcharges).
                    Include(order => order.Taxes).
                    Include(order => order.Tips).
                    Where(
                    order => statuses.Contains(order.Status) &&
                    order.Settings.Any(s => s.Name == "actualFulfillmentFlow" && s.Value == "ETA") &&
                    (
                    (order.FulfillmentType == OrderFulfillmentType.Delivery && order.DeliveryInfo.EstimatedAt <= DateTime.UtcNow) ||
                    (order.FulfillmentType == OrderFulfillmentType.DineIn && order.DineInInfo.EstimatedAt <= DateTime.UtcNow) ||
                    (order.FulfillmentType == OrderFulfillmentType.Pickup && order.PickupInfo.EstimatedAt <= DateTime.UtcNow)
                    )
                    ).ToList();
            } catch (Exception ex) {
                result = null;
                LogException(ex);
            } finally {
                if (shouldCloseDB) CloseDatabase(db);
            }

            return result;
        }

        public Order OrderGetUpdatedRecord(DateTime lastUpdated) {
            return OrderGetUpdatedRecord(lastUpdated, null);
        }

        /// <summary>
        /// Returns the single order with the smallest UpdatedAt strictly after lastUpdated, fully
        /// loaded like OrderGet. With orders at 10:00, 10:05 and 10:05, passing 10:00 returns one
        /// of the 10:05 orders, and passing 10:05 returns none. Orders that share an UpdatedAt are
        /// therefore only reachable by passing an earlier time.
        /// </summary>
        public Order OrderGetUpdatedRecord(DateTime lastUpdated, AlrizoContext db) {
            bool shouldCloseDB = false;
            Order result = null;

            try {
                if (db == null) {
                    db = OpenDatabase();
                    shouldCloseDB = true;
                }

                result = db.Orders.
                    Include(order => order.Coupons).
                    Include(order => order.DeliveryInfo.Address).
                    Include(order => order.DeliveryInfo.ContactInfo).
                    Include(order => order.DineInInfo.ContactInfo).
                    Include(order => order.LineGroups).
                    ThenInclude(g => g.LineItems).
                    ThenInclude(g => g.LineModifiers).
                    Include(order => order.Payments).
                    Include(order => order.Payments).
                    ThenInclude(g => g.GatewayData).
                    ThenInclude(g => g.Card).
                    Include(order => order.Payments).
                    ThenInclude(g => g.GatewayData).
                    ThenInclude(g => g.Transaction).
                    Include(order => order.PickupInfo).
                    ThenInclude(pickup => pickup.ContactInfo).
                    Include(order => order.Settings).
                    Include(order => order.Surcharges).
                    Include(order => order.StatusHistory).
                    Include(order => order.Taxes).
                    Include(order => order.Tips).
                    Where(o => o.UpdatedAt > lastUpdated).
                    OrderBy(o => o.UpdatedAt).
                    FirstOrDefault();

                // Same rule as in OrderGet: GetItems needs the context before the finally block
                // can dispose it.
                if (result != null) {
                    result.GetItems(db);
                }

            } catch (Exception ex) {
                result = null;
                LogException(ex);
            } finally {
                if (shouldCloseDB) CloseDatabase(db);
            }

            return result;
        }

        public bool OrderInsert(Order order) {
            return OrderInsert(order, null);
        }

        /// <summary>
        /// Add marks the order and its reachable related entities for insertion, and one
        /// SaveChanges writes them together. A null order is rejected before a context is opened.
        /// With a caller-supplied context, the order stays tracked there after the call.
        /// </summary>
        public bool OrderInsert(Order order, AlrizoContext db) {
            bool shouldCloseDB = false;
            bool result = true;

            try {
                if (order != null) {
                    if (db == null) {
                        db = OpenDatabase();
                        shouldCloseDB = true;
                    }

                    db.Orders.Add(order);

                    db.SaveChanges();
                } else {
                    result = false;
                    LogError("Order is null.");
                }
            } catch (Exception ex) {
                result = false;
                LogException(ex);
            } finally {
                if (shouldCloseDB) CloseDatabase(db);
            }

            return result;
        }

        public bool OrderUpdate(Order order) {
            return OrderUpdate(order, null);
        }

        /// <summary>
        /// Update attaches the order graph and marks the order as modified, so all of its columns
        /// are written, not only the changed ones. A null order is rejected before a context is
        /// opened.
        /// </summary>
        public bool OrderUpdate(Order order, AlrizoContext db) {
            bool shouldCloseDB = false;
            bool result = true;

            try {
                if (order != null) {
                    if (db == null) {
                        db = OpenDatabase();
                        shouldCloseDB = true;
                    }

                    db.Orders.Update(order);

                    db.SaveChanges();
                } else {
                    result = false;
                    LogError("Order is null.");
                }
            } catch (Exception ex) {
                result = false;
                LogException(ex);
            } finally {
                if (shouldCloseDB) CloseDatabase(db);
            }

            return result;
        }
        #endregion

        #region OrderStatusChangeRequest
        /// <summary>
        /// Deletes change requests by Id. There is no overload without a context; pass null to have
        /// one opened. An Id that matches nothing still saves and returns true.
        /// </summary>
        public bool OrderStatusChangeRequestDelete(string id, AlrizoContext db) {
            bool shouldCloseDB = false;
            IQueryable<OrderStatusChangeRequest> result = null;
            bool retValue = true;

            try {
                if (!string.IsNullOrEmpty(id)) {
                    if (db == null) {
                        db = OpenDatabase();
                        shouldCloseDB = true;
                    }

                    result = db.OrderStatusChangeRequests.Where(c => c.Id.Equals(id));
                    if (result != null) {
                        foreach (OrderStatusChangeRequest request in result) {
                            db.OrderStatusChangeRequests.Remove(request);
                        }
                    }

                    db.SaveChanges();
                } else {
                    retValue = false;
                    LogError("id is blank.");
                }
            } catch (Exception ex) {
                retValue = false;
                LogException(ex);
            } finally {
                if (shouldCloseDB) CloseDatabase(db);
            }

            return retValue;
        }

        /// <summary>
        /// Same pattern as OrderDelete, keyed on the request's appKey and appRef; blank input is
        /// rejected before a context is opened.
        /// </summary>
        public bool OrderStatusChangeRequestDelete(string appKey, string appRef, AlrizoContext db) {
            bool shouldCloseDB = false;
            IQueryable<OrderStatusChangeRequest> result = null;
            bool retValue = true;

            try {
                if (!string.IsNullOrEmpty(appKey)) {
                    if (!string.IsNullOrEmpty(appRef)) {
                        if (db == null) {
                            db = OpenDatabase();
                            shouldCloseDB = true;
                        }
                        result = db.OrderStatusChangeRequests.Where(c => c.AppKey.Equals(appKey) && c.AppRef.Equals(appRef));
                        if (result != null) {
                            foreach (OrderStatusChangeRequest request in result) {
                                db.OrderStatusChangeRequests.Remove(request);
                            }
                        }
                        db.SaveChanges();
                    } else {
                        retValue = false;
                        LogError("AppRef is blank.");
                    }
                } else {
                    retValue = false;
                    LogError("AppKey is blank.");
                }
            } catch (Exception ex) {
                retValue = false;
                LogException(ex);
            } finally {
                if (shouldCloseDB) CloseDatabase(db);
            }

            return retValue;
        }

        /// <summary>
        /// Returns null both when no request has this Id and when the query fails.
        /// OrderCheckerThread uses it to reload a request through the same context after a failed
        /// dispatch.
        /// </summary>
        public OrderStatusChangeRequest OrderStatusChangeRequestGet(string id, AlrizoContext db) {
            bool shouldCloseDB = false;
            OrderStatusChangeRequest result = null;

            try {
                if (db == null) {
                    db = OpenDatabase();
                    shouldCloseDB = true;
                }
                result = db.OrderStatusChangeRequests.Where(c => c.Id.Equals(id)).FirstOrDefault();
            } catch (Exception ex) {
                result = null;
                LogException(ex);
            } finally {
                if (shouldCloseDB) CloseDatabase(db);
            }

            return result;
        }

        /// <summary>
        /// Returns the first request for an order, which FulfillmentCheckerThread uses to choose
        /// between updating and inserting. That path therefore creates at most one request per
        /// appKey and appRef as long as this lookup finds it.
        /// </summary>
        public OrderStatusChangeRequest OrderStatusChangeRequestGet(string appKey, string appRef, AlrizoContext db) {
            bool shouldCloseDB = false;
            OrderStatusChangeRequest result = null;

            try {
                if (db == null) {
                    db = OpenDatabase();
                    shouldCloseDB = true;
                }
                result = db.OrderStatusChangeRequests.Where(c => c.AppKey.Equals(appKey) && c.AppRef.Equals(appRef)).FirstOrDefault();
            } catch (Exception ex) {
                result = null;
                LogException(ex);
            } finally {
                if (shouldCloseDB) CloseDatabase(db);
            }

            return result;
        }

        public OrderStatusChangeRequest OrderStatusChangeRequestGetUpdatedRecord() {
            return OrderStatusChangeRequestGetUpdatedRecord(null);
        }

        /// <summary>
        /// Returns one request whose RequestSent is false, with no ordering. OrderCheckerThread
        /// calls it repeatedly and marks each returned row as sent, which is what lets its inner
        /// loop drain the table.
        /// </summary>
        public OrderStatusChangeRequest OrderStatusChangeRequestGetUpdatedRecord(AlrizoContext db) {
            bool shouldCloseDB = false;
            OrderStatusChangeRequest result = null;

            try {
                if (db == null) {
                    db = OpenDatabase();
                    shouldCloseDB = true;
                }

                result = db.OrderStatusChangeRequests.Where(c => c.RequestSent.Equals(false)).FirstOrDefault();
            } catch (Exception ex) {
                result = null;
                LogException(ex);
            } finally {
                if (shouldCloseDB) CloseDatabase(db);
            }

            return result;
        }

        public bool OrderStatusChangeRequestInsert(OrderStatusChangeRequest request) {
            return OrderStatusChangeRequestInsert(request, null);
        }

        /// <summary>
        /// Inserts one request in its own SaveChanges; a null request is rejected before a context
        /// is opened.
        /// </summary>
        public bool OrderStatusChangeRequestInsert(OrderStatusChangeRequest request, AlrizoContext db) {
            bool shouldCloseDB = false;
            bool result = true;

            try {
                if (request != null) {
                    if (db == null) {
                        db = OpenDatabase();
                        shouldCloseDB = true;
                    }

                    db.OrderStatusChangeRequests.Add(request);

                    db.SaveChanges();
                } else {
                    result = false;
                    LogError("OrderStatusChangeRequest is null.");
                }
            } catch (Exception ex) {
                result = false;
                LogException(ex);
            } finally {
                if (shouldCloseDB) CloseDatabase(db);
            }

            return result;
        }

        public bool OrderStatusChangeRequestUpdate(OrderStatusChangeRequest request) {
            return OrderStatusChangeRequestUpdate(request, null);
        }

        /// <summary>
        /// Used by both workers to flip RequestSent and to switch an existing request to
        /// PendingPaymentApproved. A false result is what makes OrderCheckerThread stop a pass
        /// before dispatching.
        /// </summary>
        public bool OrderStatusChangeRequestUpdate(OrderStatusChangeRequest request, AlrizoContext db) {
            bool shouldCloseDB = false;
            bool result = true;

            try {
                if (request != null) {
                    if (db == null) {
                        db = OpenDatabase();
                        shouldCloseDB = true;
                    }

                    db.OrderStatusChangeRequests.Update(request);

                    db.SaveChanges();
                } else {
                    result = false;
                    LogError("Request is null.");
                }
            } catch (Exception ex) {
                result = false;
                LogException(ex);
            } finally {
                if (shouldCloseDB) CloseDatabase(db);
            }

            return result;
        }
        #endregion

        #region OrderStatusChangeResponse
        public bool OrderStatusChangeResponseDelete(string appKey, string appRef) {
            return OrderStatusChangeResponseDelete(appKey, appRef, null);
        }

        /// <summary>
        /// Removes every response that matches both keys; blank input is rejected before a context
        /// is opened, and zero matches still returns true.
        /// </summary>
        public bool OrderStatusChangeResponseDelete(string appKey, string appRef, AlrizoContext db) {
            bool shouldCloseDB = false;
            IQueryable<OrderStatusChangeResponse> result = null;
            bool retValue = true;

            try {
                if (!string.IsNullOrEmpty(appKey)) {
                    if (!string.IsNullOrEmpty(appRef)) {
                        if (db == null) {
                            db = OpenDatabase();
                            shouldCloseDB = true;
                        }
                        result = db.OrderStatusChangeResponses.Where(c => c.AppKey.Equals(appKey) && c.AppRef.Equals(appRef));
                        if (result != null) {
                            foreach (OrderStatusChangeResponse response in result) {
                                db.OrderStatusChangeResponses.Remove(response);
                            }
                        }
                        db.SaveChanges();
                    } else {
                        retValue = false;
                        LogError("appRef is blank.");
                    }
                } else {
                    retValue = false;
                    LogError("appkey is blank.");
                }
            } catch (Exception ex) {
                retValue = false;
                LogException(ex);
            } finally {
                if (shouldCloseDB) CloseDatabase(db);
            }

            return retValue;
        }

        public bool OrderStatusChangeResponseInsert(OrderStatusChangeResponse response) {
            return OrderStatusChangeResponseInsert(response, null);
        }

        /// <summary>
        /// Inserts one response in its own SaveChanges; a null response is rejected before a
        /// context is opened.
        /// </summary>
        public bool OrderStatusChangeResponseInsert(OrderStatusChangeResponse response, AlrizoContext db) {
            bool shouldCloseDB = false;
            bool result = true;

            try {
                if (response != null) {
                    if (db == null) {
                        db = OpenDatabase();
                        shouldCloseDB = true;
                    }

                    db.OrderStatusChangeResponses.Add(response);

                    db.SaveChanges();
                } else {
                    result = false;
                    LogError("OrderStatusChangeResponse is null.");
                }
            } catch (Exception ex) {
                result = false;
                LogException(ex);
            } finally {
                if (shouldCloseDB) CloseDatabase(db);
            }

            return result;
        }
        #endregion

        #region Plugin/Thread Handlers
        /// <summary>
        /// Releases nothing; the workers and timer are stopped by the StopApp handler instead.
        /// </summary>
        protected override bool CleanupPlugin() {
            return true;
        }

        /// <summary>
        /// The handlers receive the event through an as-cast, so a mismatched event class arrives
        /// as null. Only HandleBrandInfoEvent checks for that. A null event returns Ok, and a type
        /// with no case here is logged and returns Fail.
        /// </summary>
        protected override int HandleEventPlugin(IPOSEvent posEvent) {
            int retValue = POSEventResult.Ok;

            if (posEvent != null) {
                switch (posEvent.Type) {
                    case POSEventType.StartApp:
                        retValue = HandleStartAppEvent(posEvent as StartAppEvent);
                        break;
                    case POSEventType.StartAppFinished:
                        retValue = HandleStartAppFinishedEvent(posEvent as StartAppFinishedEvent);
                        break;
                    case POSEventType.StopApp:
                        retValue = HandleStopAppEvent(posEvent as StopAppEvent);
                        break;
                    case POSEventType.BrandInfo:
                        retValue = HandleBrandInfoEvent(posEvent as BrandInfoEvent);
                        break;
                    default:
                        LogError("DBManager is missing handler: [{0}:{1}].", posEvent.Name, posEvent.Type);
                        retValue = POSEventResult.Fail;
                        break;
                }
            }

            return retValue;
        }

        /// <summary>
        /// Each type registered here needs a matching case in HandleEventPlugin; otherwise its
        /// events are answered with Fail.
        /// </summary>
        protected override bool InitializePlugin() {
            bool retValue = true;

            // Register for events.
            EventManager.RegisterEvent(POSEventType.BrandInfo, this);
            EventManager.RegisterEvent(POSEventType.StartApp, this);
            EventManager.RegisterEvent(POSEventType.StartAppFinished, this);
            EventManager.RegisterEvent(POSEventType.StopApp, this);

            return retValue;
        }

        #region Host Order
        /// <summary>
        /// Timer callback. It runs on a thread-pool thread, and the state argument is not read. The
        /// purge date is now minus one day minus OrderRetentionDays, clamped to no later than now
        /// minus one day. Retention 30 gives now minus 31 days, retention 0 gives now minus 1 day,
        /// and retention -5 would give now plus 4 days but is clamped back, so at least the last
        /// day of orders survives.
        /// </summary>
        private void DBMaintThread(object state) {
            DateTime purgeDate = DateTime.Now.AddDays(-1);

            try {
                LogInfo("Running database maintenance thread.");

                // A very large OrderRetentionDays makes AddDays throw; the catch below logs it,
                // and nothing is deleted on that run.
                purgeDate = purgeDate.AddDays(-EventManager.OrderRetentionDays);
                if (purgeDate > DateTime.Now.AddDays(-1)) {
                    purgeDate = DateTime.Now.AddDays(-1);
                }
                // No context is passed, so OrderDeleteOlderThan opens and closes its own. It also
                // logs and swallows its own errors.
                OrderDeleteOlderThan(purgeDate);

                LogInfo("Done running database maintenance thread.");
            } catch (Exception ex) {
                LogException(ex);
            }
        }

        /// <summary>
        /// Each pass opens a fresh context, loads the orders that are due for automatic fulfilment
        /// and makes sure each one has a PendingPaymentApproved request stamped with the brand's
        /// auto-confirm user, then closes the context and waits. The order's own Status is not
        /// changed here, so a due order keeps matching on later passes; it is the check on the
        /// existing request that stops repeated updates.
        /// </summary>
        private void FulfillmentCheckerThread() {
            try {
                LogInfo("Start watching for automatic order fulfillment updates.");
                do {
                    AlrizoContext tempDB = null;
                    List<Order> orders = null;
                    OrderStatusChangeRequest request = null;

                    try {
                        // Start fulfillment checker.
                        tempDB = OpenDatabase();
                        orders = OrderGetAutoFulfillmentRecord(tempDB);
                        // OrderGetAutoFulfillmentRecord returns null only after a logged failure,
                        // so this pass is skipped and the next one runs after the wait.
                        if (orders != null) {
                            foreach (Order order in orders) {
                                LogDebug("Process order auto fulfill\n{0}", order.ToJson(true, true));
                                if (_brand != null) {
                                    request = OrderStatusChangeRequestGet(order.AppKey, order.AppRef, tempDB);
                                    if (request != null) {
                                        // A request already at PendingPaymentApproved is left
                                        // untouched, so repeated passes over the same due order do
                                        // not rewrite it. Any other status is overwritten, and
                                        // RequestSent is cleared so the order checker dispatches
                                        // it again.
                                        if (request.Status != OrderStatusType.PendingPaymentApproved) {
                                            request.PosUserId = _brand.AutoConfirmUserID;
                                            request.PosUserName = _brand.AutoConfirmUserName;
                                            request.RequestSent = false;
                                            request.Status = OrderStatusType.PendingPaymentApproved;
                                            OrderStatusChangeRequestUpdate(request, tempDB);
                                        }
                                    } else {
                                        request = new OrderStatusChangeRequest();
                                        request.AppKey = order.AppKey;
                                        request.AppRef = order.AppRef;
                                        request.PosUserId = _brand.AutoConfirmUserID;
                                        request.PosUserName = _brand.AutoConfirmUserName;
                                        request.Status = OrderStatusType.PendingPaymentApproved;
                                        // The new request's RequestSent is not set here, so its
                                        // initial value comes from OrderStatusChangeRequest
                                        // itself.
                                        OrderStatusChangeRequestInsert(request, tempDB);
                                    }
                                } else {
                                    LogError("Unable to send order because brand info is missing.");
                                    // Leaves only the foreach for this pass. The outer loop
                                    // retries after the wait, so due orders are handled once brand
                                    // info arrives.
                                    break;
                                }
                            }
                        }
                    } catch (Exception ex) {
                        LogException(ex);
                    } finally {
                        // Runs even after an exception, so a failing database is retried only
                        // after a full wait. For example, FulfillmentCheckWaitSeconds of 30 gives
                        // 30000 ms.
                        CloseDatabase(tempDB);
                        Sleep(_stopFulfillmentCheckerThread.Token, EventManager.FulfillmentCheckWaitSeconds * 1000);
                    }
                } while ((_stopFulfillmentCheckerThread != null) && !_stopFulfillmentCheckerThread.IsCancellationRequested);
                LogInfo("Stop watching for automatic order fulfillment updates.");
            } catch (Exception ex) {
                LogException(ex);
            }
        }

        /// <summary>
        /// A later BrandInfo event replaces the stored brand. A null brand leaves the previous one
        /// in place and returns Fail.
        /// </summary>
        private int HandleBrandInfoEvent(BrandInfoEvent posEvent) {
            int retValue = POSEventResult.Ok;

            LogDebug("Handle Brand Info Event.");

            try {
                if (posEvent != null) {
                    if (posEvent.Brand != null) {
                        _brand = posEvent.Brand;
                    } else {
                        retValue = POSEventResult.Fail;
                        LogError("Brand is null");
                    }
                } else {
                    retValue = POSEventResult.Fail;
                    LogError("Event is null.");
                }
            } catch (Exception ex) {
                retValue = POSEventResult.Fail;
                LogException(ex);
            }

            return retValue;
        }

        /// <summary>
        /// Applies any pending EF Core migrations through a short-lived context. A failure returns
        /// Fail, but nothing here prevents StartAppFinished from starting the workers afterwards.
        /// </summary>
        private int HandleStartAppEvent(StartAppEvent posEvent) {
            AlrizoContext dbContext = null;
            int retValue = POSEventResult.Ok;

            LogDebug("Handle Start App Event.");

            try {
                // Force database migration.
                dbContext = OpenDatabase();
                dbContext.Database.Migrate();
                LogDebug("Database migrated.");
            } catch (Exception ex) {
                retValue = POSEventResult.Fail;
                LogException(ex);
            } finally {
                CloseDatabase(dbContext);
            }

            return retValue;
        }

        /// <summary>
        /// Starts the workers in a chain: order checker, then fulfilment checker, then maintenance
        /// timer, each only if the previous start succeeded. The timer's own result is ignored, so
        /// a timer failure still returns Ok. Each Start first stops any worker already running, so
        /// a repeated event does not leave duplicates.
        /// </summary>
        private int HandleStartAppFinishedEvent(StartAppFinishedEvent posEvent) {
            int retValue = POSEventResult.Ok;

            LogDebug("Handle Start App Finished Event.");

            try {
                if (StartOrderCheckerThread()) {
                    if (StartFulfillmentCheckerThread()) {
                        StartDBMaintThread();
                    } else {
                        retValue = POSEventResult.Fail;
                        LogError("Failed to start Fulfillment Checker.");
                    }
                } else {
                    retValue = POSEventResult.Fail;
                    LogError("Failed to start Order Checker.");
                }
            } catch (Exception ex) {
                retValue = POSEventResult.Fail;
                LogException(ex);
            }

            return retValue;
        }

        /// <summary>
        /// Stops the workers in the same order they were started. A failure to stop the order
        /// checker leaves the other two running, and the timer's stop result is ignored.
        /// </summary>
        private int HandleStopAppEvent(StopAppEvent posEvent) {
            int retValue = POSEventResult.Ok;

            LogDebug("Handle Stop App Finished Event.");

            try {
                if (StopOrderCheckerThread()) {
                    if (StopFulfillmentCheckerThread()) {
                        StopDBMaintThread();
                    } else {
                        retValue = POSEventResult.Fail;
                        LogError("Failed to stop Fulfillment Checker.");
                    }
                } else {
                    retValue = POSEventResult.Fail;
                    LogError("Failed to stop Order Checker.");
                }
            } catch (Exception ex) {
                retValue = POSEventResult.Fail;
                LogException(ex);
            }

            return retValue;
        }

        /// <summary>
        /// Each outer pass opens a context, then the inner loop drains unsent requests one at a
        /// time until none remain or a failure breaks out. After that the context is closed and the
        /// thread waits OrderCheckWaitSeconds before the next pass.
        /// </summary>
        private void OrderCheckerThread() {
            try {
                LogInfo("Start watching the order status change request table for updates.");
                do {
                    AlrizoContext tempDB = null;
                    OrderStatusChangeRequest data = null;

                    try {
                        tempDB = OpenDatabase();
                        do {
                            OrderStatusChangeEvent orderStatusChangeEvent = null;

                            data = OrderStatusChangeRequestGetUpdatedRecord(tempDB);
                            if (data != null) {
                                LogDebug("Process order status change\n{0}", data.ToJson(true, true));
                                // The brand check comes before RequestSent is set, so without
                                // brand info the row stays unsent and is picked up again after the
                                // wait.
                                if (_brand != null) {
                                    // The flag has to be saved before SendEvent. If it weren't,
                                    // OrderStatusChangeRequestGetUpdatedRecord would return this
                                    // same row again on the next pass of the inner loop. When it
                                    // cannot be saved, nothing is sent and the row is tried again
                                    // after the wait.
                                    data.RequestSent = true;
                                    if (!OrderStatusChangeRequestUpdate(data, tempDB)) {
                                        break;
                                    }
                                    // The event carries the request together with the brand's Id,
                                    // Name, POSVersion and Version; SendEvent reports whether
                                    // dispatch went through, and Response then carries the host's
                                    // answer.
                                    orderStatusChangeEvent = new OrderStatusChangeEvent(data, false, _brand.Id, _brand.Name, _brand.POSVersion, _brand.Version);
                                    if (EventManager.SendEvent(orderStatusChangeEvent)) {
                                        if (orderStatusChangeEvent.Response != null) {
                                            // An error response causes the request to be reloaded
                                            // by Id through the same context and RequestSent to be
                                            // cleared, so the request is retried on a later pass.
                                            // The break ends this drain, so any remaining unsent
                                            // rows wait for the next pass too.
                                            if (orderStatusChangeEvent.Response.IsError) {
                                                data = OrderStatusChangeRequestGet(data.Id, tempDB);
                                                data.RequestSent = false;
                                                OrderStatusChangeRequestUpdate(data, tempDB);
                                                LogError("Response is [{0}].", orderStatusChangeEvent.Response.DetailErrorMessage);
                                                break;
                                            }
                                        } else {
                                            // A dispatch with no response is treated like an error
                                            // response: the flag is cleared and the drain stops
                                            // until after the wait.
                                            data = OrderStatusChangeRequestGet(data.Id, tempDB);
                                            data.RequestSent = false;
                                            OrderStatusChangeRequestUpdate(data, tempDB);
                                            LogError("Response is null from the host.");
                                            break;
                                        }
                                    } else {
                                        // Failed dispatch is handled the same way: the row is
                                        // reset to unsent and the pass ends.
                                        data = OrderStatusChangeRequestGet(data.Id, tempDB);
                                        data.RequestSent = false;
                                        OrderStatusChangeRequestUpdate(data, tempDB);
                                        LogError("Failed to send transaction.");
                                        break;
                                    }
                                } else {
                                    LogError("Unable to send order because brand info is missing.");
                                    break;
                                }
                            }
                        } while (data != null);
                    } catch (Exception ex) {
                        LogException(ex);
                    } finally {
                        CloseDatabase(tempDB);
                        // Runs after every pass, including failed ones. For example,
                        // OrderCheckWaitSeconds of 10 gives a 10000 ms wait on the cancellable
                        // token.
                        Sleep(_stopOrderCheckerThread.Token, EventManager.OrderCheckWaitSeconds * 1000);
                    }
                } while ((_stopOrderCheckerThread != null) && !_stopOrderCheckerThread.IsCancellationRequested);
                LogInfo("Stop watching the order status change request table for updates.");
            } catch (Exception ex) {
                LogException(ex);
            }
        }

        /// <summary>
        /// Stops any existing timer first, so a restart leaves only one timer. A due time of zero
        /// runs maintenance at once, and the period new TimeSpan(1, 0, 0, 0) repeats it every 24
        /// hours, counted from this start rather than from a time of day.
        /// </summary>
        private bool StartDBMaintThread() {
            bool retValue = true;

            try {
                // Check if it is already running.
                StopDBMaintThread();
                LogInfo("Start database maintenance thread.");

                _dbMaintTimer = new System.Threading.Timer(DBMaintThread, null, TimeSpan.Zero, new TimeSpan(1, 0, 0, 0));
            } catch (Exception ex) {
                retValue = false;
                LogException(ex);
            }

            return retValue;
        }

        private bool StartFulfillmentCheckerThread() {
            bool retValue = true;

            try {
                // Stops a worker that is already running, so calling this twice leaves a single
                // thread.
                StopFulfillmentCheckerThread();
                // The token source is made before the thread starts, so a Stop that comes at once
                // finds it to cancel.
                _stopFulfillmentCheckerThread = new System.Threading.CancellationTokenSource();
                // IsBackground = false makes this a foreground thread, which keeps the process
                // alive until the loop exits; the StopApp handler ends it through the token.
                _fulfillmentCheckerThread = new System.Threading.Thread(FulfillmentCheckerThread) {
                    IsBackground = false,
                    Priority = System.Threading.ThreadPriority.Normal
                };
                _fulfillmentCheckerThread.Start();
            } catch (Exception ex) {
                retValue = false;
                LogException(ex);
            }

            return retValue;
        }

        private bool StartOrderCheckerThread() {
            bool retValue = true;

            try {
                // Stops a worker that is already running, so a repeated StartAppFinished leaves a
                // single order checker.
                StopOrderCheckerThread();
                // Created before the thread starts, so a stop that arrives immediately finds a
                // source to cancel.
                _stopOrderCheckerThread = new System.Threading.CancellationTokenSource();
                // A foreground thread, like the fulfilment worker, so it has to be stopped through
                // the token for the process to exit.
                _orderCheckerThread = new System.Threading.Thread(OrderCheckerThread) {
                    IsBackground = false,
                    Priority = System.Threading.ThreadPriority.Normal
                };
                _orderCheckerThread.Start();
            } catch (Exception ex) {
                retValue = false;
                LogException(ex);
            }

            return retValue;
        }

        /// <summary>
        /// The field is cleared in a finally block so a later start creates a fresh timer even if
        /// Dispose throws. Dispose with no wait handle returns without waiting, so a maintenance
        /// run already in progress may still finish afterwards.
        /// </summary>
        private bool StopDBMaintThread() {
            bool retValue = true;

            try {
                if (_dbMaintTimer != null) {
                    LogInfo("Stop database maintenance thread.");
                    try {
                        _dbMaintTimer.Dispose();
                    } finally {
                        _dbMaintTimer = null;
                    }
                }
            } catch (Exception ex) {
                retValue = false;
                LogException(ex);
            }

            return retValue;
        }

        /// <summary>
        /// Cancelling first lets the worker see the request at its wait and at its loop condition.
        /// The join then gives it up to 10000 ms to finish its current pass, and Abort is the
        /// fallback when it does not. The thread field is cleared either way.
        /// </summary>
        private bool StopFulfillmentCheckerThread() {
            bool retValue = true;

            try {
                // Stop the thread.
                if (_fulfillmentCheckerThread != null) {
                    if (_stopFulfillmentCheckerThread != null) {
                        _stopFulfillmentCheckerThread.Cancel();
                        _stopFulfillmentCheckerThread.Dispose();
                        _stopFulfillmentCheckerThread = null;
                    }
                    // A pass that is still inside a slow query or a long wait can take longer than
                    // this join allows.
                    if (!_fulfillmentCheckerThread.Join(10000)) {
                        _fulfillmentCheckerThread.Abort();
                    }
                    _fulfillmentCheckerThread = null;
                }
            } catch (Exception ex) {
                retValue = false;
                LogException(ex);
            }

            return retValue;
        }

        /// <summary>
        /// Same sequence for the order checker: cancel and drop the token source, join for up to
        /// 10000 ms, abort if the thread is still running, then clear the field.
        /// </summary>
        private bool StopOrderCheckerThread() {
            bool retValue = true;

            try {
                // Stop the thread.
                if (_orderCheckerThread != null) {
                    if (_stopOrderCheckerThread != null) {
                        _stopOrderCheckerThread.Cancel();
                        _stopOrderCheckerThread.Dispose();
                        _stopOrderCheckerThread = null;
                    }
                    // A pass that is busy dispatching events or saving flags can outlast this
                    // join, which leads to the Abort call.
                    if (!_orderCheckerThread.Join(10000)) {
                        _orderCheckerThread.Abort();
                    }
                    _orderCheckerThread = null;
                }
            } catch (Exception ex) {
                retValue = false;
                LogException(ex);
            }

            return retValue;
        }
        #endregion
        #endregion
    }
}

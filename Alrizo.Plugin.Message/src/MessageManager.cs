/*
 * Connects the message channel to the rest of the POS. An incoming JSON message is parsed into a
 * queue transaction and dispatched again as a TransactionRecievedEvent, and each of its items is
 * routed by resource to order storage, status change responses, POS check operations or a
 * passthrough event. Outgoing order status changes go the other way: they are checked against the
 * stored order's status, recorded, wrapped as an upsert transaction and sent as a
 * MessageSendEvent, whose string reply is parsed back into a response. The brand and database
 * managers are fetched once in InitializePlugin and shared by every handler, and the events are
 * registered only after both were found. Each database step opens its own context and closes it in
 * a finally block, and success is reported as 1 or true, with failures carrying their reason on
 * the event or on the response item.
 */
using Alrizo.Biz.Events;
using Alrizo.Brand.Interfaces;
using Alrizo.Core.Interfaces;
using Alrizo.Objects;
using Alrizo.Objects.Data.Core;
using System;
using System.Collections.Generic;

namespace Alrizo.Plugin
{
    /// <summary>
    /// One instance serves all four event types registered in InitializePlugin, and every handler
    /// is reached through HandleEventPlugin. The only state kept between calls is the two manager
    /// references, which are set during initialization and read by the handlers.
    /// </summary>
    public class MessageManager : POSPlugin
    {
        // ********************************************************************************
        // class data
        // ********************************************************************************
        private BrandManager _brand;
        /// <summary>
        /// Set in InitializePlugin only after _brand was found, and cleared in CleanupPlugin. Each
        /// database step below opens a fresh context through it and hands that context to every
        /// later call in the same step.
        /// </summary>
        private DBManager _db;

        // ********************************************************************************
        // properties
        // ********************************************************************************
        public override string Name { get { return "MessageManager"; } }
        /// <summary>
        /// The plugin type under which this instance is known to the event manager, in the same way
        /// that the brand and database managers are fetched by their types in InitializePlugin.
        /// </summary>
        public override int Type { get { return POSPluginType.Message; } }

        // ********************************************************************************
        // constructors and destructors
        // ********************************************************************************
        public MessageManager()
        {
        }

        // ********************************************************************************
        // plugin methods
        // ********************************************************************************
        protected override bool CleanupPlugin()
        {
            // Cleanup only drops the two manager references. It reports success whether or not
            // they were set, so calling it twice or before initialization returns true as well.
            if (_brand != null)
            {
                _brand = null;
            }

            if (_db != null)
            {
                _db = null;
            }

            return true;
        }

        protected override int HandleEventPlugin(IPOSEvent posEvent)
        {
            // 1 means handled, 0 means failed. A null event returns 1 because it skips the switch.
            int result = 1;

            if (posEvent != null)
            {
                // Each case casts with as, so an event whose Type does not match its class reaches
                // the handler as null. Every handler checks for null and returns 0 in that case,
                // so a mismatch shows up as a failed event and does not throw.
                switch (posEvent.Type)
                {
                    // Raw text arriving from the message channel. It is parsed here and dispatched
                    // again as a TransactionRecievedEvent, which leads back into this switch.
                    case POSEventType.MessageRecieved:
                        result = HandleMessageRecievedEvent(posEvent as MessageRecievedEvent);
                        break;

                    // A status change made at the POS that must reach the host. Its handler in
                    // turn raises a TransactionSendEvent, which also comes back through this
                    // switch.
                    case POSEventType.OrderStatusChange:
                        result = HandleOrderStatusChangeEvent(posEvent as OrderStatusChangeEvent);
                        break;

                    case POSEventType.TransactionRecieved:
                        result = HandleTransactionRecievedEvent(posEvent as TransactionRecievedEvent);
                        break;

                    // Outgoing transactions, including those raised by
                    // HandleOrderStatusChangeEvent, are serialised here into a MessageSendEvent.
                    case POSEventType.TransactionSend:
                        result = HandleTransactionSendEvent(posEvent as TransactionSendEvent);
                        break;

                    default:
                        // Only the four types registered in InitializePlugin are expected. Any
                        // other type is logged with its name and numeric type and counts as a
                        // failure.
                        LogError("MessageManager is missing handler: [{0}:{1}].", posEvent.Name, posEvent.Type);
                        result = 0;
                        break;
                }
            }

            return result;
        }

        protected override bool InitializePlugin()
        {
            bool result = true;

            // The brand manager is loaded first, and the database manager only once the brand
            // manager is found. Events are registered only when both are present.
            _brand = EventManager.GetPlugin<BrandManager>(POSPluginType.Brand);

            if (_brand != null)
            {
                _db = EventManager.GetPlugin<DBManager>(POSPluginType.DB);

                if (_db != null)
                {
                    // Registration comes last, so a plugin that could not find either manager
                    // receives none of these events. The handlers therefore use _brand and _db
                    // without checking them for null.
                    EventManager.RegisterEvent(POSEventType.MessageRecieved, this);
                    EventManager.RegisterEvent(POSEventType.TransactionRecieved, this);
                    EventManager.RegisterEvent(POSEventType.TransactionSend, this);
                    EventManager.RegisterEvent(POSEventType.OrderStatusChange, this);
                }
                else
                {
                    // Returning false reports the failed initialization. _brand stays set even
                    // though no events were registered.
                    result = false;

                    LogError("Unable to load database manager.");
                }
            }
            else
            {
                result = false;

                LogError("Unable to load brand manager.");
            }

            return result;
        }

        // ********************************************************************************
        // event handlers
        // ********************************************************************************
        private void AutoConfirmOrder(Order order)
        {
            // Decides whether a newly received order is confirmed without staff action and, if so,
            // stores a Confirmed status change request for it under the brand's auto-confirm user.
            // Both the outer and inner try blocks log and swallow exceptions, so callers never see
            // a failure and get no result back.
            bool autoConfirm = false;

            try
            {
                if (order != null)
                {
                    // Only orders still in New are considered. An order that arrives already
                    // Confirmed or in any later status is left as it is, and no request is
                    // written.
                    if (order.Status == OrderStatusType.New)
                    {
                        LogDebug("Check AutoConfirm settings");

                        // A flow with no matching case leaves autoConfirm false, the same as
                        // Manual.
                        switch (order.GetConfirmationFlow())
                        {
                            case ConfirmationFlow.Auto:
                                LogDebug("AutoConfirm set to AUTO");
                                autoConfirm = true;
                                break;

                            case ConfirmationFlow.Operational:
                                LogDebug("AutoConfirm set to OPERATIONAL");
                                // Operational hands the decision to the brand manager, which gets
                                // the whole order. The returned value is logged so the decision
                                // can be traced.
                                autoConfirm = _brand.AutoConfirm(order);
                                LogDebug("Result of OPERATIONAL Autoconfirm is {0}", autoConfirm);
                                break;

                            case ConfirmationFlow.Manual:
                                LogDebug("AutoConfirm set to MANUAL");
                                autoConfirm = false;
                                break;
                        }

                        // A false decision ends the method here with nothing written and no
                        // database context opened.
                        if (autoConfirm)
                        {
                            AlrizoContext context = null;
                            OrderStatusChangeRequest orderStatusChange = null;
                            try
                            {
                                // The context is opened inside the inner try, so the finally block
                                // also runs when OpenDatabase throws. In that case CloseDatabase
                                // receives the null it was initialised with.
                                context = _db.OpenDatabase();
                                // An existing request for the order is reused rather than
                                // duplicated. Clearing RequestSent lets it be sent again as a
                                // confirmation.
                                orderStatusChange = _db.OrderStatusChangeRequestGet(order.AppKey, order.AppRef, context);
                                if (orderStatusChange != null)
                                {
                                    // The user recorded on the request comes from the brand's
                                    // auto-confirm settings, not from any staff member, so later
                                    // history entries built from this request carry that user.
                                    orderStatusChange.PosUserId = _brand.AutoConfirmUserID;
                                    orderStatusChange.PosUserName = _brand.AutoConfirmUserName;
                                    orderStatusChange.RequestSent = false;
                                    orderStatusChange.Status = OrderStatusType.Confirmed;
                                    // The wait is the whole minutes from placement to the expected
                                    // time, truncated toward zero. Placed at 12:00 and expected at
                                    // 12:37:50 gives 37. An expected time before the placed time
                                    // gives a negative value.
                                    orderStatusChange.WaitTimeInMinutes = (int)order.ExpectedAt.Subtract(order.PlacedAt).TotalMinutes;
                                    // No database transaction is begun in this method, so this
                                    // update, or the insert below, is written on its own without a
                                    // commit step.
                                    _db.OrderStatusChangeRequestUpdate(orderStatusChange, context);
                                }
                                else
                                {
                                    orderStatusChange = new OrderStatusChangeRequest();
                                    orderStatusChange.AppKey = order.AppKey;
                                    orderStatusChange.AppRef = order.AppRef;
                                    orderStatusChange.PosUserId = _brand.AutoConfirmUserID;
                                    orderStatusChange.PosUserName = _brand.AutoConfirmUserName;
                                    orderStatusChange.Status = OrderStatusType.Confirmed;
                                    orderStatusChange.WaitTimeInMinutes = (int)order.ExpectedAt.Subtract(order.PlacedAt).TotalMinutes;

                                    // A new request leaves RequestSent at its default value.
                                    _db.OrderStatusChangeRequestInsert(orderStatusChange, context);
                                }
                            }
                            catch (Exception e)
                            {
                                // A database failure is logged and dropped. When this runs after
                                // UpsertOrder, the order itself has already been committed and
                                // stays stored without the confirmation request.
                                LogException(e);
                            }
                            finally
                            {
                                _db.CloseDatabase(context);
                            }
                        }
                    }
                }
                else
                {
                    LogError("Order is null.");
                }
            }
            catch (Exception e)
            {
                LogException(e);
            }
        }

        /// <summary>
        /// Entry point for raw messages. The text is parsed into a QueueTransaction and dispatched
        /// again as a TransactionRecievedEvent, which this plugin registered for, and that event's
        /// response object is serialised back onto this event as compact JSON for the sender.
        /// </summary>
        private int HandleMessageRecievedEvent(MessageRecievedEvent posEvent)
        {
            int result = 1;

            QueueTransaction transaction = null;

            LogDebug("Handle Message Recieved Event.");

            if (posEvent != null)
            {
                // Null and empty messages are both rejected. Like a parse failure, they get an
                // empty "error" response, so the sender always receives a parseable reply on these
                // paths.
                if (!String.IsNullOrEmpty(posEvent.Message))
                {
                    try
                    {
                        // convert mesage into transaction
                        transaction = JsonObject.FromJson<QueueTransaction>(posEvent.Message);
                    }
                    catch (Exception e)
                    {
                        result = 0;

                        LogError("Failed to convert message {0} to a queue transaction. [{1}]", posEvent.Message, e.Message);
                        posEvent.SetError("Failed to convert message to a queue transaction.");
                        // On a parse failure the caller still gets a well-formed error response
                        // with no items.
                        posEvent.Response = new QueueTransactionResponse(new List<QueueTransactionResponseItem>(), "error").ToJson(false, false);
                    }

                    // A parse failure has already set the response, so no event is dispatched.
                    if (result == 1)
                    {
                        // This catches a parse that gives null without throwing. Unlike the parse
                        // failure and the empty message, this path sets an error but no response.
                        if (transaction != null)
                        {
                            if (EventManager != null)
                            {
                                TransactionRecievedEvent transactionEvent = null;

                                // create transaction recieved event
                                transactionEvent = new TransactionRecievedEvent(transaction);

                                // send event
                                if (EventManager.SendEvent(transactionEvent))
                                {
                                    if (transactionEvent.Response != null)
                                    {
                                        // get response and send back through message recieved event
                                        posEvent.Response = transactionEvent.Response.ToJson(false, false);
                                    }
                                }
                                else
                                {
                                    // On a failed dispatch the result and error are copied from
                                    // the inner event, and no response is set.
                                    result = transactionEvent.Result;

                                    posEvent.SetError(transactionEvent.ErrorMessage);
                                }
                            }
                            else
                            {
                                // With no event manager there is nowhere to dispatch the
                                // transaction. The error is recorded, but no response is set.
                                result = 0;

                                LogError("Event Manager is null.");
                                posEvent.SetError("Event Manager is null.");
                            }
                        }
                        else
                        {
                            result = 0;

                            LogError("Transaction is null.");
                            posEvent.SetError("Transaction is null.");
                        }
                    }
                }
                else
                {
                    result = 0;

                    LogError("Message is empty.");
                    posEvent.SetError("Message is empty.");
                    posEvent.Response = new QueueTransactionResponse(new List<QueueTransactionResponseItem>(), "error").ToJson(false, false);
                }
            }
            else
            {
                // A null event cannot carry an error message, so the log is the only record of it.
                result = 0;

                LogError("Message is null.");
            }

            return result;
        }

        /// <summary>
        /// Handles a status change made at the POS. When InsertChange is set, the move is first
        /// checked against the stored order's status, and the change is stored marked as sent and
        /// committed. In both cases, unless a check or database step failed, the change is then
        /// forwarded to the host as an upsert transaction and the host's status is checked. Every
        /// error is copied to both the event and its Response.
        /// </summary>
        private int HandleOrderStatusChangeEvent(OrderStatusChangeEvent posEvent)
        {
            AlrizoContext context = null;
            bool doAction = true;
            Order order = null;
            int result = 1;
            TransactionSendEvent transEvent = null;
            // The transaction handle is fully qualified to the EF Core type. It is only passed
            // back to _db to commit or roll back, never used directly.
            Microsoft.EntityFrameworkCore.Storage.IDbContextTransaction databasetransaction = null;

            LogDebug("Handle Order Status Change Event.");
            try
            {
                if (posEvent != null)
                {
                    if (posEvent.Change != null)
                    {
                        // When InsertChange is false, the status rules and the database are
                        // skipped and the change is sent straight to the host.
                        if (posEvent.InsertChange)
                        {
                            try
                            {
                                context = _db.OpenDatabase();
                                databasetransaction = _db.BeginTransaction(context);
                                try
                                {
                                    // The order is looked up by the change's AppKey and AppRef
                                    // within the same context and transaction that the insert
                                    // below uses.
                                    order = _db.OrderGet(posEvent.Change.AppKey, posEvent.Change.AppRef, context);
                                    if (order != null)
                                    {
                                        bool allowed = true;

                                        // Allowed moves: New to Confirmed or Cancelled; Confirmed
                                        // to Ready, Fulfilled or Closed; Ready or Fulfilled to
                                        // Closed. The listed end and hold states allow no change.
                                        // A status not covered by any case is left allowed.
                                        switch (order.Status)
                                        {
                                            case OrderStatusType.Confirmed:
                                                switch (posEvent.Change.Status)
                                                {
                                                    case OrderStatusType.Ready:
                                                    case OrderStatusType.Fulfilled:
                                                    case OrderStatusType.Closed:
                                                        break;

                                                    default:
                                                        allowed = false;
                                                        break;
                                                }
                                                break;

                                            case OrderStatusType.Ready:
                                            case OrderStatusType.Fulfilled:
                                                switch (posEvent.Change.Status)
                                                {
                                                    case OrderStatusType.Closed:
                                                        break;

                                                    default:
                                                        allowed = false;
                                                        break;
                                                }
                                                break;

                                            case OrderStatusType.New:
                                                switch (posEvent.Change.Status)
                                                {
                                                    case OrderStatusType.Confirmed:
                                                    case OrderStatusType.Cancelled:
                                                        break;

                                                    default:
                                                        allowed = false;
                                                        break;
                                                }
                                                break;

                                            case OrderStatusType.Cancelled:
                                            case OrderStatusType.Closed:
                                            case OrderStatusType.OnHold:
                                            case OrderStatusType.Unknown:
                                            case OrderStatusType.FulfillmentProblem:
                                            case OrderStatusType.Pending:
                                                allowed = false;
                                                break;
                                        }

                                        // Example: a stored order in Confirmed with a requested
                                        // change to Cancelled hits the default branch of the
                                        // Confirmed case. allowed becomes false, and the
                                        // transaction is rolled back with an error naming both
                                        // statuses and the order keys.
                                        if (allowed)
                                        {
                                            doAction = true;
                                            // The request is stored already marked as sent, before
                                            // the send below, so a later send failure still leaves
                                            // it marked as sent.
                                            posEvent.Change.RequestSent = true;
                                            // The change object itself is inserted, so setting
                                            // RequestSent on it above also changes the object that
                                            // is forwarded to the host below.
                                            _db.OrderStatusChangeRequestInsert(posEvent.Change, context);
                                            // Committed before sending to the host. A rejected
                                            // send does not remove the stored request.
                                            _db.CommitTransaction(databasetransaction);
                                        }
                                        else
                                        {
                                            // doAction false skips the send below, so a rejected
                                            // transition never reaches the host. The same message
                                            // goes to the event, its response and the log.
                                            doAction = false;
                                            result = 0;
                                            posEvent.SetError("Current status [{0}] cannot be changed to new status [{1}] for order [{2}:{3}].", OrderStatusTypeFunctions.GetString(order.Status), OrderStatusTypeFunctions.GetString(posEvent.Change.Status), posEvent.Change.AppKey, posEvent.Change.AppRef);
                                            posEvent.Response.SetError("Current status [{0}] cannot be changed to new status [{1}] for order [{2}:{3}].", OrderStatusTypeFunctions.GetString(order.Status), OrderStatusTypeFunctions.GetString(posEvent.Change.Status), posEvent.Change.AppKey, posEvent.Change.AppRef);
                                            LogError("Current status [{0}] cannot be changed to new status [{1}] for order [{2}:{3}].", OrderStatusTypeFunctions.GetString(order.Status), OrderStatusTypeFunctions.GetString(posEvent.Change.Status), posEvent.Change.AppKey, posEvent.Change.AppRef);
                                            _db.RollbackTransaction(databasetransaction);
                                        }
                                    }
                                    else
                                    {
                                        // Without a stored order there is nothing to check the
                                        // transition against. The change is refused and the
                                        // transaction, which wrote nothing yet, is rolled back.
                                        doAction = false;
                                        result = 0;
                                        posEvent.SetError("Unable to get order [{0}:{1}].", posEvent.Change.AppKey, posEvent.Change.AppRef);
                                        posEvent.Response.SetError("Unable to get order [{0}:{1}].", posEvent.Change.AppKey, posEvent.Change.AppRef);
                                        LogError("Unable to get order [{0}:{1}].", posEvent.Change.AppKey, posEvent.Change.AppRef);
                                        _db.RollbackTransaction(databasetransaction);
                                    }
                                }
                                catch (Exception e)
                                {
                                    // This inner catch covers the lookup, the status check, the
                                    // insert and the commit. It rolls back because the transaction
                                    // has been begun by this point.
                                    doAction = false;
                                    result = 0;
                                    posEvent.SetError("Exception {0}", e.Message);
                                    posEvent.Response.SetError("Exception {0}", e.Message);
                                    LogException(e);
                                    _db.RollbackTransaction(databasetransaction);
                                }
                            }
                            catch (Exception e)
                            {
                                // This outer catch is reached when OpenDatabase or
                                // BeginTransaction throws. No rollback is attempted here, since a
                                // transaction may not exist yet.
                                doAction = false;
                                result = 0;
                                posEvent.SetError("Exception {0}", e.Message);
                                posEvent.Response.SetError("Exception {0}", e.Message);
                                LogException(e);
                            }
                            finally
                            {
                                // The context is closed whether the change was committed, rolled
                                // back or interrupted by an exception. When InsertChange is false
                                // this block never runs and no context is opened.
                                _db.CloseDatabase(context);
                            }
                        }

                        // doAction is true here either because InsertChange was false or because
                        // the insert and commit both succeeded.
                        if (doAction)
                        {
                            // The change is wrapped as an upsert transaction and handed to the
                            // TransactionSend handler, which forwards it to the host.
                            transEvent = new TransactionSendEvent(posEvent.Id, posEvent.Product, posEvent.ProductVersion, new QueueTransaction("upsert", posEvent.Change), posEvent.PluginVersion);

                            // This plugin handles the send event in HandleTransactionSendEvent,
                            // which fills transEvent.Response from the host's parsed reply.
                            if (EventManager.SendEvent(transEvent))
                            {
                                if (transEvent.Response != null)
                                {
                                    // Any host status other than exactly "ok" counts as failure.
                                    if (transEvent.Response.Status != "ok")
                                    {
                                        result = 0;
                                        LogError("Response is [{0}].", transEvent.Response.Status);
                                        posEvent.SetError("Response is [{0}].", transEvent.Response.Status);
                                        posEvent.Response.SetError("Response is [{0}].", transEvent.Response.Status);
                                    }
                                }
                                else
                                {
                                    result = 0;
                                    LogError("Response is null from the host.");
                                    posEvent.SetError("Response is null from the host");
                                    posEvent.Response.SetError("Response is null from the host");
                                }
                            }
                            else
                            {
                                // A failed send also leaves result 0, even though a stored change
                                // may already have been committed above.
                                result = 0;
                                LogError("Failed to send transaction.");
                                posEvent.SetError("Failed to send transaction");
                                posEvent.Response.SetError("Failed to send transaction");
                            }
                        }
                    }
                    else
                    {
                        // A missing change cannot be checked or forwarded, and it is rejected
                        // before any database work.
                        result = 0;
                        LogError("Change is null.");
                        posEvent.SetError("Change is null.");
                        posEvent.Response.SetError("Change is null.");
                    }
                }
                else
                {
                    // A null event cannot carry an error, so only the log records it.
                    result = 0;
                    LogError("Order Status Change Event is null.");
                }
            }
            catch (Exception e)
            {
                // Any exception that escapes the steps above becomes result 0. posEvent is checked
                // again here because this block cannot tell at which step the exception occurred.
                result = 0;
                if (posEvent != null)
                {
                    posEvent.SetError("Exception {0}", e.Message);
                    posEvent.Response.SetError("Exception {0}", e.Message);
                }
                LogException(e);
            }

            return result;
        }

        /// <summary>
        /// Runs every item of the received transaction through ProcessTransactions and attaches the
        /// combined response to the event. A result of 1 here only means the transaction as a whole
        /// was walked. Individual item failures are read from the response's status.
        /// </summary>
        private int HandleTransactionRecievedEvent(TransactionRecievedEvent posEvent)
        {
            int result = 1;
            QueueTransactionResponse response = null;

            LogDebug("Handle Transaction Recieved Event.");

            if (posEvent != null)
            {
                if (posEvent.Transaction != null)
                {
                    LogDebug("Recieved\n{0}", posEvent.Transaction.ToJson(true, true));

                    // process transaction
                    if (!ProcessTransactions(posEvent.Transaction, out response))
                    {
                        // On failure the response built so far is not attached to the event, so
                        // HandleMessageRecievedEvent gets no response to serialise.
                        result = 0;

                        posEvent.SetError("Failed to process transaction");
                    }
                    else
                    {
                        // This response object is what HandleMessageRecievedEvent serialises and
                        // returns to the original sender.
                        posEvent.Response = response;

                        LogDebug("Finished processing transaction");
                        LogDebug("Response\n{0}", posEvent.Response.ToJson(true, true));
                    }
                }
                else
                {
                    result = 0;

                    LogError("Transaction is null.");
                    posEvent.SetError("Transaction is null.");
                }
            }
            else
            {
                result = 0;

                LogError("Transaction Event is null.");
            }

            return result;
        }

        /// <summary>
        /// Outgoing counterpart of HandleMessageRecievedEvent. The transaction is serialised into a
        /// MessageSendEvent carrying the same id, product and version fields, the message is sent,
        /// and the host's string reply is parsed into posEvent.Response.
        /// </summary>
        private int HandleTransactionSendEvent(TransactionSendEvent posEvent)
        {
            MessageSendEvent messageEvent = null;
            int result = 1;

            LogDebug("Handle Transaction Send Event.");

            if (posEvent != null)
            {
                if (posEvent.Transaction != null)
                {
                    LogDebug("Send\n{0}", posEvent.Transaction.ToJson(true, true));

                    // create message event
                    messageEvent = new MessageSendEvent(posEvent.Id, posEvent.Transaction.ToJson(false, false), posEvent.Product, posEvent.ProductVersion, posEvent.PluginVersion);

                    // send message
                    if (!EventManager.SendEvent(messageEvent))
                    {
                        result = 0;

                        LogError("Failed to send message.");
                        posEvent.SetError("Failed to send message.");
                    }
                    else
                    {
                        // An empty host reply counts as a failure, because there is nothing to
                        // parse into a response.
                        if (!String.IsNullOrEmpty(messageEvent.Response))
                        {
                            // A reply that cannot be parsed throws from here. This method does not
                            // catch it.
                            posEvent.Response = JsonObject.FromJson<QueueTransactionResponse>(messageEvent.Response);
                        }
                        else
                        {
                            // An empty reply leaves the response unset while the send itself
                            // succeeded, so the failure is reported only through result 0 and the
                            // error text.
                            result = 0;
                            LogError("Message is empty from the host.");
                            posEvent.SetError("Message is empty from the host.");
                        }
                    }
                }
                else
                {
                    result = 0;

                    LogError("Transaction is null.");
                    posEvent.SetError("Transaction is null.");
                }
            }
            else
            {
                result = 0;

                LogError("Transaction Event is null.");
            }

            return result;
        }

        // ********************************************************************************
        // helper methods
        // ********************************************************************************
        private Order MergeOrder(Order oldOrder, Order newOrder)
        {
            // Returns newOrder in every case. It is null only when newOrder was null, and it is
            // unchanged when there is no old order.
            Order result = newOrder;

            // Example: if the stored history has two entries and GetStatusHistory finds a match
            // for the first only, the incoming order ends with its own entries, the matched one
            // overwritten with the stored values, plus the second stored entry appended.
            if (oldOrder != null)
            {
                if (newOrder != null)
                {
                    // UpdatedAt is stamped only when both orders are present.
                    newOrder.UpdatedAt = DateTime.UtcNow;

                    if (oldOrder.StatusHistory != null && oldOrder.StatusHistory.Count > 0)
                    {
                        foreach (OrderStatusHistoryItem item in oldOrder.StatusHistory)
                        {
                            // Stored history entries that match an incoming entry overwrite it
                            // through Copy. Entries with no match are appended, so stored history
                            // is never lost on an upsert.
                            OrderStatusHistoryItem statusItem = newOrder.GetStatusHistory(item);

                            if (statusItem == null)
                            {
                                newOrder.AddStatusHistory(item);
                            }
                            else
                            {
                                statusItem.Copy(item);
                            }
                        }
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Parses the item's Params as a CheckAdd and raises a POSAddItemEvent for whichever plugin
        /// handles checks, then puts that event's Response into Result on the response item. The
        /// POS helpers below follow the same shape, each with its own parameter and event types.
        /// </summary>
        private bool POSAddItem(QueueTransactionItem item, out QueueTransactionResponseItem response)
        {
            CheckAdd param = null;
            POSAddItemEvent pe = null;
            bool result = true;

            // The response item is created before the try, so the out parameter is assigned on
            // every path, including exceptions, and is tied to the queue item for the reply.
            response = new QueueTransactionResponseItem(item);
            try
            {
                LogDebug("POS Add Item");

                if (item != null && item.Params != null)
                {
                    // Params is turned back into text and parsed again, so whatever the
                    // transaction's JSON held for it is read into the typed parameter class here.
                    param = JsonObject.FromJson<CheckAdd>(item.Params.ToString());

                    if (param != null)
                    {
                        pe = new POSAddItemEvent(param);
                        // The send result becomes the method result, while the event's Response is
                        // copied into the item even when the send fails.
                        result = EventManager.SendEvent(pe);

                        response.Result = pe.Response;
                    }
                    else
                    {
                        result = false;
                        // The second argument carries the raw parameter text, so the caller sees
                        // what could not be used.
                        response.SetError("Parameters are not correct.", item.Params.ToString());
                        LogError("Unknown parameters {0}.", item.Params.ToString());
                    }
                }
                else
                {
                    result = false;
                    response.SetError("Parameters are null.", "");
                    LogError("Parameters are null.");
                }
            }
            catch (Exception ex)
            {
                result = false;
                response.SetError("Exception", ex.Message);
                LogException(ex);
            }

            return result;
        }

        /// <summary>
        /// Same flow as POSAddItem, with CheckPayment parameters and a POSAddPaymentEvent.
        /// </summary>
        private bool POSAddPayment(QueueTransactionItem item, out QueueTransactionResponseItem response)
        {
            POSAddPaymentEvent pe = null;
            CheckPayment param = null;
            bool result = true;

            response = new QueueTransactionResponseItem(item);
            try
            {
                LogDebug("POS Add Payment");

                if (item != null && item.Params != null)
                {
                    param = JsonObject.FromJson<CheckPayment>(item.Params.ToString());

                    if (param != null)
                    {
                        pe = new POSAddPaymentEvent(param);
                        result = EventManager.SendEvent(pe);

                        response.Result = pe.Response;
                    }
                    else
                    {
                        result = false;
                        response.SetError("Parameters are not correct.", item.Params.ToString());
                        LogError("Unknown parameters {0}.", item.Params.ToString());
                    }
                }
                else
                {
                    result = false;
                    response.SetError("Parameters are null.", "");
                    LogError("Parameters are null.");
                }
            }
            catch (Exception ex)
            {
                result = false;
                response.SetError("Exception", ex.Message);
                LogException(ex);
            }

            return result;
        }

        /// <summary>
        /// Same flow as POSAddItem, with AuthenticateParameters and a POSLoginEvent. The parsed
        /// parameters are handed to the event as they are.
        /// </summary>
        private bool POSLogin(QueueTransactionItem item, out QueueTransactionResponseItem response)
        {
            AuthenticateParameters param = null;
            POSLoginEvent pe = null;
            bool result = true;

            response = new QueueTransactionResponseItem(item);

            try
            {
                LogDebug("POS Login");

                if (item != null && item.Params != null)
                {
                    param = JsonObject.FromJson<AuthenticateParameters>(item.Params.ToString());

                    if (param != null)
                    {
                        pe = new POSLoginEvent(param);
                        result = EventManager.SendEvent(pe);

                        response.Result = pe.Response;
                    }
                    else
                    {
                        result = false;
                        response.SetError("Parameters are not correct.", item.Params.ToString());
                        LogError("Unknown parameters {0}.", item.Params.ToString());
                    }
                }
                else
                {
                    result = false;
                    response.SetError("Parameters are null.", "");
                    LogError("Parameters are null.");
                }
            }
            catch (Exception ex)
            {
                result = false;
                response.SetError("Exception", ex.Message);
                LogException(ex);
            }

            return result;
        }

        /// <summary>
        /// Same flow as POSAddItem, with CheckQueryParameters and a POSQueryCheckEvent.
        /// </summary>
        private bool POSQueryCheck(QueueTransactionItem item, out QueueTransactionResponseItem response)
        {
            CheckQueryParameters param = null;
            POSQueryCheckEvent pe = null;
            bool result = true;

            response = new QueueTransactionResponseItem(item);
            try
            {
                LogDebug("POS Query Check");

                if (item != null && item.Params != null)
                {
                    param = JsonObject.FromJson<CheckQueryParameters>(item.Params.ToString());

                    if (param != null)
                    {
                        pe = new POSQueryCheckEvent(param);
                        result = EventManager.SendEvent(pe);

                        response.Result = pe.Response;
                    }
                    else
                    {
                        result = false;
                        response.SetError("Parameters are not correct.", item.Params.ToString());
                        LogError("Unknown parameters {0}.", item.Params.ToString());
                    }
                }
                else
                {
                    result = false;
                    response.SetError("Parameters are null.", "");
                    LogError("Parameters are null.");
                }
            }
            catch (Exception ex)
            {
                result = false;
                response.SetError("Exception", ex.Message);
                LogException(ex);
            }

            return result;
        }

        /// <summary>
        /// Same flow as POSAddItem, with CheckQueryPaymentParameters and a POSQueryPaymentEvent.
        /// </summary>
        private bool POSQueryPayment(QueueTransactionItem item, out QueueTransactionResponseItem response)
        {
            CheckQueryPaymentParameters param = null;
            POSQueryPaymentEvent pe = null;
            bool result = true;

            response = new QueueTransactionResponseItem(item);
            try
            {
                LogDebug("POS Query Payment");

                if (item != null && item.Params != null)
                {
                    param = JsonObject.FromJson<CheckQueryPaymentParameters>(item.Params.ToString());

                    if (param != null)
                    {
                        pe = new POSQueryPaymentEvent(param);
                        result = EventManager.SendEvent(pe);

                        response.Result = pe.Response;
                    }
                    else
                    {
                        result = false;
                        response.SetError("Parameters are not correct.", item.Params.ToString());
                        LogError("Unknown parameters {0}.", item.Params.ToString());
                    }
                }
                else
                {
                    result = false;
                    response.SetError("Parameters are null.", "");
                    LogError("Parameters are null.");
                }
            }
            catch (Exception ex)
            {
                result = false;
                response.SetError("Exception", ex.Message);
                LogException(ex);
            }

            return result;
        }

        /// <summary>
        /// Same flow as POSAddItem, with SaleQueryParameters and a POSQuerySaleEvent.
        /// </summary>
        private bool POSQuerySale(QueueTransactionItem item, out QueueTransactionResponseItem response)
        {
            bool result = true;
            SaleQueryParameters param = null;
            POSQuerySaleEvent querySaleEvent = null;

            response = new QueueTransactionResponseItem(item);
            try
            {
                LogDebug("POS Query Sale");

                // The null-conditional check is equivalent to testing item and item.Params
                // separately, as the other POS helpers do.
                if (item?.Params != null)
                {
                    param = JsonObject.FromJson<SaleQueryParameters>(item.Params.ToString());

                    if (param != null)
                    {
                        querySaleEvent = new POSQuerySaleEvent(param);
                        result = EventManager.SendEvent(querySaleEvent);

                        response.Result = querySaleEvent.Response;
                    }
                    else
                    {
                        result = false;
                        response.SetError("Parameters are not correct.", item.Params.ToString());
                        LogError("Unknown parameters {0}.", item.Params.ToString());
                    }
                }
                else
                {
                    result = false;
                    response.SetError("Parameters are null.", "");
                    LogError("Parameters are null.");
                }
            }
            catch (Exception ex)
            {
                result = false;
                response.SetError("Exception", ex.Message);
                LogException(ex);
            }

            return result;
        }

        /// <summary>
        /// Same flow as POSAddItem, with CheckReorderItemParameters and a POSReorderItemEvent.
        /// </summary>
        private bool POSReorderItem(QueueTransactionItem item, out QueueTransactionResponseItem response)
        {
            POSReorderItemEvent pe = null;
            CheckReorderItemParameters param = null;
            bool result = true;

            response = new QueueTransactionResponseItem(item);
            try
            {
                LogDebug("POS Reorder Item");

                if (item != null && item.Params != null)
                {
                    param = JsonObject.FromJson<CheckReorderItemParameters>(item.Params.ToString());

                    if (param != null)
                    {
                        pe = new POSReorderItemEvent(param);
                        result = EventManager.SendEvent(pe);

                        response.Result = pe.Response;
                    }
                    else
                    {
                        result = false;
                        response.SetError("Parameters are not correct.", item.Params.ToString());
                        LogError("Unknown parameters {0}.", item.Params.ToString());
                    }
                }
                else
                {
                    result = false;
                    response.SetError("Parameters are null.", "");
                    LogError("Parameters are null.");
                }
            }
            catch (Exception ex)
            {
                result = false;
                response.SetError("Exception", ex.Message);
                LogException(ex);
            }

            return result;
        }

        /// <summary>
        /// Receives the raw Params object instead of the queue item. Unlike the other POS helpers,
        /// a missing payload is valid here.
        /// </summary>
        private bool POSResync(object parameters, out QueueTransactionResponseItem response)
        {
            bool result = true;
            POSResyncEvent pe = null;
            Sync param = null;

            // Built without the item, unlike the other handlers. A successful dispatch replaces it
            // with the event's own response.
            response = new QueueTransactionResponseItem();
            try
            {
                LogDebug("Resync POS");

                // Null parameters choose the parameterless event constructor. Any non-null value
                // must parse as a Sync, or the call fails with the raw text in the error.
                if (parameters == null)
                {
                    pe = new POSResyncEvent();
                    result = EventManager.SendEvent(pe);

                    response = pe.Response;
                }
                else
                {
                    param = JsonObject.FromJson<Sync>(parameters.ToString());

                    if (param != null)
                    {
                        pe = new POSResyncEvent(param);
                        result = EventManager.SendEvent(pe);

                        response = pe.Response;
                    }
                    else
                    {
                        result = false;
                        response.SetError("Parameters are not correct.", parameters.ToString());
                        LogError("Unknown parameters {0}.", parameters.ToString());
                    }
                }
            }
            catch (Exception ex)
            {
                result = false;
                response.SetError("Exception", ex.Message);
                LogException(ex);
            }

            return result;
        }

        /// <summary>
        /// Same flow as POSAddItem, with CheckStart parameters and a POSStartCheckEvent.
        /// </summary>
        private bool POSStartCheck(QueueTransactionItem item, out QueueTransactionResponseItem response)
        {
            bool result = true;
            CheckStart param = null;
            POSStartCheckEvent pe = null;

            response = new QueueTransactionResponseItem(item);
            try
            {
                LogDebug("POS Start Check");

                if (item != null && item.Params != null)
                {
                    param = JsonObject.FromJson<CheckStart>(item.Params.ToString());

                    if (param != null)
                    {
                        pe = new POSStartCheckEvent(param);
                        result = EventManager.SendEvent(pe);

                        response.Result = pe.Response;
                    }
                    else
                    {
                        result = false;
                        response.SetError("Parameters are not correct.", item.Params.ToString());
                        LogError("Unknown parameters {0}.", item.Params.ToString());
                    }
                }
                else
                {
                    result = false;
                    response.SetError("Parameters are null.", "");
                    LogError("Parameters are null.");
                }
            }
            catch (Exception ex)
            {
                result = false;
                response.SetError("Exception", ex.Message);
                LogException(ex);
            }

            return result;
        }

        /// <summary>
        /// Handles items whose resource is order. An upsert stores the order and may auto-confirm
        /// it, any other action goes out as an OrderPassthroughEvent with the parsed order, and the
        /// two TEST_RETRIEVE actions sent without params are passed through as the whole item.
        /// </summary>
        private bool ProcessOrder(QueueTransactionItem item, out QueueTransactionResponseItem response)
        {
            Order param = null;
            OrderPassthroughEvent orderPassThroughEvent = null;
            ResourcePassthroughEvent resourcePassthroughEvent = null;
            bool result = true;

            response = new QueueTransactionResponseItem(item);
            try
            {
                if (item != null)
                {
                    // ProcessTransaction already checks this resource, so here the check only
                    // guards direct callers.
                    if (item.Resource.Equals("order", StringComparison.InvariantCultureIgnoreCase))
                    {
                        if (item.Params != null)
                        {
                            param = JsonObject.FromJson<Order>(item.Params.ToString());

                            if (param != null)
                            {
                                switch (item.Action)
                                {
                                    case "upsert":
                                        // The out response is replaced by UpsertOrder's own item,
                                        // which is built without the queue item.
                                        result = UpsertOrder(param, out response);

                                        if (result)
                                        {
                                            // Auto-confirm runs only after a successful upsert,
                                            // and it uses the order as received rather than the
                                            // merged copy stored in the database.
                                            AutoConfirmOrder(param);
                                        }
                                        break;

                                    default:
                                        // Any action other than upsert is passed on, not rejected.
                                        // Example: action "retrieve" with an order body is sent as
                                        // an OrderPassthroughEvent carrying that action string and
                                        // the parsed order.
                                        LogInfo("Unknown action [{0}] for resource [{1}].  Sending as passthrough.", item.Action, item.Resource);

                                        orderPassThroughEvent = new OrderPassthroughEvent(item.Action, param);

                                        result = EventManager.SendEvent(orderPassThroughEvent);

                                        // Passthrough replaces the prepared response with the one
                                        // the event handler produced.
                                        response = orderPassThroughEvent.Response;
                                        break;
                                }
                            }
                            else
                            {
                                result = false;
                                response.SetError("Parameters do not contain the order object", "");
                                LogError("Parameters do not contain the order object.");
                            }
                        }
                        else if (item.Action == "TEST_RETRIEVE" || item.Action == "TEST_RETRIEVE_MULTIPLE")
                        {
                            // Only reached when Params is null. These two actions need no order
                            // body, so the whole item is forwarded.
                            LogInfo("Unknown resource [{0}].  Sending as passthrough.", item.Resource);

                            resourcePassthroughEvent = new ResourcePassthroughEvent(item);

                            result = EventManager.SendEvent(resourcePassthroughEvent);

                            response = resourcePassthroughEvent.Response;
                        }
                        else
                        {
                            // Any other action without parameters is rejected, because there is no
                            // order to store or pass through.
                            result = false;
                            response.SetError("Order is missing its parameters", "");
                            LogError("Order is missing its parameters.");
                        }
                    }
                    else
                    {
                        result = false;
                        response.SetError("Item is not an order", "");
                        LogError("Item is of type [{0}] and it should be of type [{1}].", item.Resource, "order");
                    }
                }
                else
                {
                    result = false;
                    response.SetError("Item is null", "");
                    LogError("Item is null.");
                }
            }
            catch (Exception ex)
            {
                result = false;
                response.SetError("Exception", ex.Message);
                LogException(ex);
            }

            return result;
        }

        /// <summary>
        /// Accepts only the upsert action for orderStatusChangeResponse items. Unlike order and pos
        /// items, an unknown action here is rejected rather than passed through.
        /// </summary>
        private bool ProcessOrderStatusChange(QueueTransactionItem item, out QueueTransactionResponseItem response)
        {
            OrderStatusChangeResponse param = null;
            bool result = true;

            response = new QueueTransactionResponseItem(item);
            try
            {
                if (item != null)
                {
                    if (item.Resource.Equals("orderStatusChangeResponse", StringComparison.InvariantCultureIgnoreCase))
                    {
                        if (item.Params != null)
                        {
                            param = JsonObject.FromJson<OrderStatusChangeResponse>(item.Params.ToString());

                            if (param != null)
                            {
                                switch (item.Action)
                                {
                                    case "upsert":
                                        // The out response is replaced by the item that
                                        // UpsertOrderStatusChangeResponse builds from the parsed
                                        // object.
                                        result = UpsertOrderStatusChangeResponse(param, out response);
                                        break;

                                    default:
                                        result = false;
                                        response.SetError(String.Format("Unknown action [{0}] for resource [{1}].", item.Action, item.Resource), "");
                                        LogError("Unknown action [{0}] for resource [{1}].", item.Action, item.Resource);
                                        break;
                                }
                            }
                            else
                            {
                                result = false;
                                response.SetError("Parameters do not contain the order status change response object", "");
                                LogError("Parameters do not contain the order status change response object.");
                            }
                        }
                        else
                        {
                            result = false;
                            response.SetError("OrderStatusChangeResponse is missing its parameters", "");
                            LogError("OrderStatusChangeResponse is missing its parameters.");
                        }
                    }
                    else
                    {
                        result = false;
                        response.SetError("Item is not an order status change response", "");
                        LogError("Item is of type [{0}] and it should be of type [{1}].", item.Resource, "orderStatusChangeResponse");
                    }
                }
                else
                {
                    result = false;
                    response.SetError("Item is null", "");
                    LogError("Item is null.");
                }
            }
            catch (Exception ex)
            {
                result = false;
                response.SetError("Exception", ex.Message);
                LogException(ex);
            }

            return result;
        }

        /// <summary>
        /// Always succeeds without sending any event, so it can show that messages reach this
        /// plugin.
        /// </summary>
        private bool ProcessPing(QueueTransactionItem item, out QueueTransactionResponseItem response)
        {
            response = new QueueTransactionResponseItem(item);
            response.Result = new PingResponse { Success = true };

            return true;
        }

        /// <summary>
        /// Dispatches pos items by action name, matched exactly and case-sensitively, while the
        /// resource itself was matched ignoring case. Example: resource "POS" with action "addItem"
        /// goes to POSAddItem, but "pos" with "AddItem" falls to the passthrough.
        /// </summary>
        private bool ProcessPOS(QueueTransactionItem item, out QueueTransactionResponseItem response)
        {
            POSPassthroughEvent pe = null;
            bool result = true;

            response = new QueueTransactionResponseItem(item);
            try
            {
                if (item != null)
                {
                    if (item.Resource.Equals("pos", StringComparison.InvariantCultureIgnoreCase))
                    {
                        switch (item.Action)
                        {
                            case "addItem":
                                result = POSAddItem(item, out response);
                                break;

                            case "addPayment":
                                result = POSAddPayment(item, out response);
                                break;

                            case "login":
                                result = POSLogin(item, out response);
                                break;

                            case "ping":
                                // ping reaches ProcessPing only through the pos resource.
                                // ProcessTransaction has no separate route for it.
                                result = ProcessPing(item, out response);
                                break;

                            case "queryCheck":
                                result = POSQueryCheck(item, out response);
                                break;

                            case "queryPayment":
                                result = POSQueryPayment(item, out response);
                                break;

                            case "querySale":
                                result = POSQuerySale(item, out response);
                                break;

                            case "reorderItem":
                                result = POSReorderItem(item, out response);
                                break;

                            case "resync":
                                // resync is the only action that takes the raw parameters. With no
                                // parameters it sends a parameterless resync.
                                result = POSResync(item.Params, out response);
                                break;

                            case "startCheck":
                                result = POSStartCheck(item, out response);
                                break;

                            // Unknown pos actions are passed through with their raw parameters
                            // rather than rejected.
                            default:
                                LogInfo("Unknown action [{0}] for resource [{1}].  Sending as passthrough.", item.Action, item.Resource);

                                // The passthrough event gets the action and the raw Params
                                // unparsed, and its response replaces the prepared item.
                                pe = new POSPassthroughEvent(item.Action, item.Params);

                                result = EventManager.SendEvent(pe);

                                response = pe.Response;
                                break;
                        }
                    }
                    else
                    {
                        result = false;
                        response.SetError("Item is not a pos", "");
                        LogError("Item is of type [{0}] and it should be of type [{1}].", item.Resource, "pos");
                    }
                }
                else
                {
                    result = false;
                    response.SetError("Item is null", "");
                    LogError("Item is null.");
                }
            }
            catch (Exception ex)
            {
                result = false;
                response.SetError("Exception", ex.Message);
                LogException(ex);
            }

            return result;
        }

        /// <summary>
        /// Routes one queue item by resource name, ignoring case. Example: "Order" goes to
        /// ProcessOrder, "POS" to ProcessPOS, and any name other than the three handled here goes
        /// out as a ResourcePassthroughEvent.
        /// </summary>
        private bool ProcessTransaction(QueueTransactionItem item, out QueueTransactionResponseItem response)
        {
            ResourcePassthroughEvent pe = null;
            bool result = true;

            response = new QueueTransactionResponseItem(item);
            try
            {
                if (item != null)
                {
                    LogDebug("Process Transaction:\n{0}", item.ToJson(true, true));

                    // An empty resource is rejected before routing, so the Equals calls below
                    // never see null.
                    if (!String.IsNullOrEmpty(item.Resource))
                    {
                        if (item.Resource.Equals("order", StringComparison.InvariantCultureIgnoreCase))
                        {
                            result = ProcessOrder(item, out response);
                        }
                        else if (item.Resource.Equals("orderStatusChangeResponse", StringComparison.InvariantCultureIgnoreCase))
                        {
                            result = ProcessOrderStatusChange(item, out response);
                        }
                        else if (item.Resource.Equals("pos", StringComparison.InvariantCultureIgnoreCase))
                        {
                            result = ProcessPOS(item, out response);
                        }
                        else
                        {
                            // Any resource not handled here is sent on to other plugins unchanged.
                            LogInfo("Unknown resource [{0}].  Sending as passthrough.", item.Resource);

                            pe = new ResourcePassthroughEvent(item);

                            result = EventManager.SendEvent(pe);

                            // The passthrough event's response replaces the item prepared above,
                            // so the reply comes from whichever handler processed the event.
                            response = pe.Response;
                        }
                    }
                    else
                    {
                        result = false;
                        response.SetError("Resource is empty", "");
                        LogError("Resource is empty.");
                    }
                }
                else
                {
                    result = false;
                    response.SetError("Item is null", "");
                    LogError("Item is null.");
                }
            }
            catch (Exception ex)
            {
                result = false;
                response.SetError("Exception", ex.Message);
                LogException(ex);
            }

            return result;
        }

        /// <summary>
        /// Builds one QueueTransactionResponse for the whole transaction. Example: three items
        /// where the second fails give a response holding the first and third item responses, with
        /// Status set to "error".
        /// </summary>
        private bool ProcessTransactions(QueueTransaction transaction, out QueueTransactionResponse response)
        {
            bool result = true;

            response = new QueueTransactionResponse();
            try
            {
                if (transaction != null)
                {
                    // Items are handled in order and one failure does not stop the rest. A failed
                    // item is left out of the response and marks the whole response as "error",
                    // yet the method still returns true.
                    foreach (QueueTransactionItem item in transaction.Items)
                    {
                        QueueTransactionResponseItem responseItem = null;

                        if (ProcessTransaction(item, out responseItem))
                        {
                            response.AddItem(responseItem);
                        }
                        else
                        {
                            // Failures of single items are reported only through this status. The
                            // caller does not treat them as a failed transaction.
                            response.Status = "error";
                        }
                    }
                }
                else
                {
                    response.Status = "error";
                    result = false;
                    LogError("Transaction is null");
                }
            }
            catch (Exception ex)
            {
                // An exception part way through the loop keeps the item responses already added,
                // marks the response as an error and stops the remaining items.
                response.Status = "error";
                result = false;
                LogException(ex);
            }

            return result;
        }

        /// <summary>
        /// When the brand's fulfillment flow is Operational, the brand decides per order between
        /// ETA (fulfilled automatically once the estimate passes) and Manual. Any other flow is
        /// copied through unchanged. A null order is ignored.
        /// </summary>
        private void UpdateActualFulfillmentFlow(ref Order order)
        {
            if (order != null)
            {
                if (order.GetFulfillmentFlow() == FulfillmentFlow.Operational)
                {
                    // AutoFulfill is asked about each order separately, so two orders from the
                    // same brand can end up with different actual flows.
                    if (_brand.AutoFulfill(order))
                    {
                        order.SetActualFulfillmentFlow(FulfillmentFlow.ETA);
                    }
                    else
                    {
                        order.SetActualFulfillmentFlow(FulfillmentFlow.Manual);
                    }
                }
                else
                {
                    order.SetActualFulfillmentFlow(order.GetFulfillmentFlow());
                }
            }
        }

        /// <summary>
        /// Stores an incoming order by replacing any stored version inside one transaction. The
        /// stored order is fetched, merged into the incoming one and deleted, then the incoming
        /// order is inserted and committed. A new order, or one whose status changed, then raises
        /// an OrderUpsertEvent whose response becomes the result item.
        /// </summary>
        private bool UpsertOrder(Order order, out QueueTransactionResponseItem response)
        {
            AlrizoContext context = null;
            Order dbOrder = null;
            bool send = false;
            bool result = true;
            Microsoft.EntityFrameworkCore.Storage.IDbContextTransaction databasetransaction = null;
            OrderUpsertEvent orderUpsertEvent = null;

            // Built without the queue item. When an upsert event is sent, it is replaced by that
            // event's response.
            response = new QueueTransactionResponseItem();
            try
            {
                LogDebug("Upsert Order");

                if (order != null)
                {
                    LogDebug("\n{0}", order.ToJson(true, true));

                    // Opening the context and beginning the transaction sit outside the inner try,
                    // so a failure there reaches the outer catch, where no rollback is attempted.
                    context = _db.OpenDatabase();
                    databasetransaction = _db.BeginTransaction(context);

                    try
                    {
                        // Orders are identified by the pair AppKey and AppRef, both here and in
                        // every delete below.
                        dbOrder = _db.OrderGet(order.AppKey, order.AppRef, context);
                        if (dbOrder != null)
                        {
                            // A status change on an existing order clears its stored status change
                            // requests and responses, because they referred to the old status. It
                            // also marks the order to be sent to the host. An unchanged status
                            // keeps them and sends nothing.
                            if (dbOrder.Status != order.Status)
                            {
                                send = true;

                                // delete order status change responses
                                _db.OrderStatusChangeResponseDelete(order.AppKey, order.AppRef, context);

                                // delete order status change request(s)
                                _db.OrderStatusChangeRequestDelete(order.AppKey, order.AppRef, context);
                            }

                            // The incoming order replaces the stored one. Its history is kept by
                            // merging in the stored entries before the stored row is deleted.
                            order = MergeOrder(dbOrder, order);

                            // delete any current version of the order
                            _db.OrderDelete(dbOrder.AppKey, dbOrder.AppRef, context);
                        }
                        else
                        {
                            // A new order is always sent to the host after it is inserted.
                            send = true;
                        }

                        // Runs after the merge, so the actual fulfillment flow is worked out on
                        // the order as it will be stored.
                        UpdateActualFulfillmentFlow(ref order);

                        // insert order
                        if (_db.OrderInsert(order, context))
                        {
                            // Commit comes before the host is notified, so the order stays stored
                            // even if the send fails. In that case the result is still false.
                            _db.CommitTransaction(databasetransaction);

                            if (send)
                            {
                                // send to solsavo
                                orderUpsertEvent = new OrderUpsertEvent(order);

                                // result follows the send, although the database work is already
                                // committed by this point.
                                result = EventManager.SendEvent(orderUpsertEvent);

                                // When nothing is sent, response stays the empty item created
                                // above, with no error set.
                                response = orderUpsertEvent.Response;
                            }
                        }
                        else
                        {
                            // A failed insert rolls back the delete of the stored order and of its
                            // requests and responses, so the stored version remains as it was.
                            result = false;
                            response.SetError("Unable to insert order", "");
                            LogError("Unable to insert order");
                            _db.RollbackTransaction(databasetransaction);
                        }
                    }
                    catch (Exception ex)
                    {
                        // This inner catch covers everything from the lookup to the send, and it
                        // rolls back. Rolling back after the commit has already run depends on the
                        // database manager.
                        result = false;
                        response.SetError("Exception", ex.Message);
                        LogException(ex);
                        _db.RollbackTransaction(databasetransaction);
                    }
                }
                else
                {
                    result = false;
                    response.SetError("Order is null", "");
                    LogError("Order is null.");
                }
            }
            catch (Exception ex)
            {
                // Reached when OpenDatabase or BeginTransaction throws, or when a rollback in the
                // inner catch throws.
                result = false;
                response.SetError("Exception", ex.Message);
                LogException(ex);
            }
            finally
            {
                // Also runs for a null order, when context is still null because no database was
                // opened.
                _db.CloseDatabase(context);
            }

            return result;
        }

        /// <summary>
        /// Applies the host's answer to a status change request. A successful answer is matched to
        /// its request by RequestId, the order is rewritten with the requested status and a history
        /// entry, the request is deleted, and the transaction is committed only after an
        /// OrderUpsertEvent is accepted. A failed answer is only stored. Both paths first delete
        /// any earlier stored responses for the order.
        /// </summary>
        private bool UpsertOrderStatusChangeResponse(OrderStatusChangeResponse orderStatusChangeResponse, out QueueTransactionResponseItem response)
        {
            AlrizoContext context = null;
            OrderStatusHistoryItem history = null;
            Order order = null;
            OrderStatusChangeRequest orderStatusChangeRequest = null;
            bool result = true;
            Microsoft.EntityFrameworkCore.Storage.IDbContextTransaction databasetransaction = null;
            OrderUpsertEvent upsertEvent = null;

            // The response is tied to the incoming object with action "upsert" instead of to the
            // queue item.
            response = new QueueTransactionResponseItem(orderStatusChangeResponse, "upsert");
            try
            {
                LogDebug("Upsert OrderStatusChangeResponse");

                if (orderStatusChangeResponse != null)
                {
                    LogDebug("\n{0}", orderStatusChangeResponse.ToJson(true, true));

                    context = _db.OpenDatabase();
                    databasetransaction = _db.BeginTransaction(context);

                    try
                    {
                        // The order is found by the response's own AppKey and AppRef. Its request
                        // is found below by RequestId, separately from this lookup.
                        order = _db.OrderGet(orderStatusChangeResponse.AppKey, orderStatusChangeResponse.AppRef, context);
                        if (order != null)
                        {
                            // delete order status change responses
                            _db.OrderStatusChangeResponseDelete(orderStatusChangeResponse.AppKey, orderStatusChangeResponse.AppRef, context);

                            if (orderStatusChangeResponse.Success)
                            {
                                // Looked up by RequestId, not by order key. The response is
                                // applied only if it matches a request still on record.
                                orderStatusChangeRequest = _db.OrderStatusChangeRequestGet(orderStatusChangeResponse.RequestId, context);
                                if (orderStatusChangeRequest != null)
                                {
                                    // delete order
                                    _db.OrderDelete(order.AppKey, order.AppRef, context);

                                    // If the order already has a history entry for this status,
                                    // that entry is overwritten with the request's user, reason
                                    // and current time. Otherwise a new entry is added, so each
                                    // status keeps at most one entry from this path.
                                    history = order.FindHistory(orderStatusChangeRequest.Status);
                                    if (history != null)
                                    {
                                        history.CreatedAt = DateTime.UtcNow;
                                        history.PosUserId = orderStatusChangeRequest.PosUserId;
                                        history.PosUserName = orderStatusChangeRequest.PosUserName;
                                        history.Reason = orderStatusChangeRequest.Message;
                                        history.Source = OrderStatusChangeRequestSource.Solsavo;
                                    }
                                    else
                                    {
                                        history = new OrderStatusHistoryItem(DateTime.UtcNow, "", orderStatusChangeRequest.Status, OrderStatusChangeRequestSource.Solsavo);
                                        history.PosUserId = orderStatusChangeRequest.PosUserId;
                                        history.PosUserName = orderStatusChangeRequest.PosUserName;
                                        history.Reason = orderStatusChangeRequest.Message;
                                        order.AddStatusHistory(history);
                                    }

                                    // Every listed status is copied onto the order, and only
                                    // Confirmed also moves the estimated time. A status not listed
                                    // leaves the order's status as it was.
                                    switch (orderStatusChangeRequest.Status)
                                    {
                                        case OrderStatusType.Confirmed:
                                            order.Status = orderStatusChangeRequest.Status;

                                            // A wait time of zero leaves the estimated time
                                            // unchanged. Otherwise the estimate is measured from
                                            // now, not from when the order was placed: a wait of
                                            // 25 sets EstimatedAt to the current UTC time plus 25
                                            // minutes.
                                            if (orderStatusChangeRequest.WaitTimeInMinutes != 0)
                                            {
                                                // Pickup and DineIn update their own info, and every
                                                // other fulfilment type writes DeliveryInfo. A
                                                // negative wait, which AutoConfirmOrder can store,
                                                // sets an estimate in the past.
                                                if (order.FulfillmentType == OrderFulfillmentType.Pickup)
                                                {
                                                    order.PickupInfo.EstimatedAt = DateTime.UtcNow.AddMinutes(orderStatusChangeRequest.WaitTimeInMinutes);
                                                }
                                                else if (order.FulfillmentType == OrderFulfillmentType.DineIn)
                                                {
                                                    order.DineInInfo.EstimatedAt = DateTime.UtcNow.AddMinutes(orderStatusChangeRequest.WaitTimeInMinutes);
                                                }
                                                else
                                                {
                                                    order.DeliveryInfo.EstimatedAt = DateTime.UtcNow.AddMinutes(orderStatusChangeRequest.WaitTimeInMinutes);
                                                }
                                            }
                                            break;

                                        case OrderStatusType.Cancelled:
                                        case OrderStatusType.Closed:
                                        case OrderStatusType.FulfillmentProblem:
                                        case OrderStatusType.Fulfilled:
                                        case OrderStatusType.New:
                                        case OrderStatusType.OnHold:
                                        case OrderStatusType.Pending:
                                        case OrderStatusType.Ready:
                                        case OrderStatusType.Unknown:
                                            order.Status = orderStatusChangeRequest.Status;
                                            break;
                                    }

                                    // insert order
                                    order.UpdatedAt = DateTime.UtcNow;

                                    UpdateActualFulfillmentFlow(ref order);

                                    if (_db.OrderInsert(order, context))
                                    {
                                        // delete order status change request
                                        if (_db.OrderStatusChangeRequestDelete(orderStatusChangeResponse.RequestId, context))
                                        {
                                            // send to solsavo
                                            upsertEvent = new OrderUpsertEvent(order);
                                            // The transaction is committed only if the host
                                            // accepts the upsert event. A failed send rolls back
                                            // the order rewrite, the history change and the
                                            // deleted request, leaving the request in place. The
                                            // error text reused here still speaks of the delete.
                                            if (EventManager.SendEvent(upsertEvent))
                                            {
                                                _db.CommitTransaction(databasetransaction);
                                                // Runs only after the commit, so the confirmation
                                                // check sees the order as stored with its new
                                                // status. AutoConfirmOrder acts only on orders whose
                                                // status is New, so it does nothing for other
                                                // statuses.
                                                AutoConfirmOrder(order);
                                            }
                                            else
                                            {
                                                result = false;
                                                response.SetError(String.Format("Unable to delete order status change request [{0}]", orderStatusChangeResponse.RequestId), "");
                                                LogError("Unable to delete order status change request [{0}]", orderStatusChangeResponse.RequestId);
                                                _db.RollbackTransaction(databasetransaction);
                                            }
                                        }
                                        else
                                        {
                                            result = false;
                                            response.SetError(String.Format("Unable to delete order status change request [{0}]", orderStatusChangeResponse.RequestId), "");
                                            LogError("Unable to delete order status change request [{0}]", orderStatusChangeResponse.RequestId);
                                            _db.RollbackTransaction(databasetransaction);
                                        }
                                    }
                                    else
                                    {
                                        result = false;
                                        response.SetError("Unable to insert order", "");
                                        LogError("Unable to insert order");
                                        _db.RollbackTransaction(databasetransaction);
                                    }
                                }
                                else
                                {
                                    result = false;
                                    response.SetError(String.Format("Unable to find order status change request [{0}]", orderStatusChangeResponse.RequestId), "");
                                    LogError("Unable to find order status change request [{0}]", orderStatusChangeResponse.RequestId);
                                    _db.RollbackTransaction(databasetransaction);
                                }
                            }
                            else
                            {
                                // A failed status change does not alter the order. Only the
                                // response is stored, so it can be read later. Earlier responses
                                // for the order were already deleted above, so at most one is
                                // kept.
                                if (_db.OrderStatusChangeResponseInsert(orderStatusChangeResponse, context))
                                {
                                    // Committing here keeps the deleted earlier responses and the
                                    // newly stored one. The order and its request are left
                                    // unchanged.
                                    _db.CommitTransaction(databasetransaction);
                                    // do not send response to host, since the order failed
                                }
                                else
                                {
                                    result = false;
                                    response.SetError("Unable to insert order status change response", "");
                                    LogError("Unable to insert order status change response");
                                    _db.RollbackTransaction(databasetransaction);
                                }
                            }
                        }
                        else
                        {
                            // Nothing has been written when the order is missing. The method
                            // reports the error and leaves through the finally block, which closes
                            // the context.
                            result = false;
                            response.SetError(String.Format("Order [{0}:{1}] not found", orderStatusChangeResponse.AppKey, orderStatusChangeResponse.AppRef), "");
                            LogError("Order [{0}:{1}] not found", orderStatusChangeResponse.AppKey, orderStatusChangeResponse.AppRef);
                        }
                    }
                    catch (Exception ex)
                    {
                        result = false;
                        response.SetError("Exception", ex.Message);
                        LogException(ex);
                        // Any exception after the transaction began undoes the deletes and the
                        // rewrite done so far.
                        _db.RollbackTransaction(databasetransaction);
                    }
                }
                else
                {
                    result = false;
                    response.SetError("OrderStatusChangeResponse is null", "");
                    LogError("OrderStatusChangeResponse is null.");
                }
            }
            catch (Exception ex)
            {
                result = false;
                response.SetError("Exception", ex.Message);
                LogException(ex);
            }
            finally
            {
                // The context is closed on every path, including when the response was null and no
                // database was opened.
                _db.CloseDatabase(context);
            }

            return result;
        }
    }
}

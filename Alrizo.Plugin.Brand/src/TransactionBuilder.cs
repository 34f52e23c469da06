/*
 * Batches action/object pairs into one queued transaction and sends it to a host as an event,
 * collecting per-item results and errors into a BrandResult. Callers add objects, call CheckSend
 * after each add to flush once the batch reaches BulkSendCount, then call SendTransaction to flush
 * any remainder. Static helpers build a short-lived builder to send one object or an existing
 * transaction at once.
 */
using Alrizo.Biz.Events;
using Alrizo.Brand.Interfaces;
using Alrizo.Core.Interfaces;
using Alrizo.Objects;
using System;

namespace Alrizo.Plugin
{
    public class TransactionBuilder
    {
        #region Members
        /// <summary>
        /// Pending batch: AddObject appends to it, CheckSend clears it after a flush, and the
        /// second static helper replaces it outright.
        /// </summary>
        QueueTransaction _transaction;
        #endregion Members

        #region Properties
        public IBrandPlugin Brand { get; private set; }
        public int BulkSendCount { get; private set; }
        public IEventManager EventManager { get; private set; }
        /// <summary>
        /// Reads and writes the flag on the current pending transaction instead of keeping its own
        /// copy.
        /// </summary>
        public bool UseTransaction { get { return this._transaction.UseTransaction; } set { this._transaction.UseTransaction = value; } }
        #endregion Properties

        #region Constructor
        public TransactionBuilder(IBrandPlugin brand, int bulkSendCount, IEventManager eventManager)
        {
            _transaction = new QueueTransaction();

            Brand = brand;
            BulkSendCount = bulkSendCount;
            EventManager = eventManager;
        }
        #endregion Constructor

        #region Methods
        public void AddObject(string action, JsonObject objectValue)
        {
            _transaction.AddObject(action, objectValue);
        }

        /// <summary>
        /// Sends only when the batch has reached BulkSendCount; with a count of 50, the add that
        /// brings Items to 50 triggers the send. Returns true when nothing was sent.
        /// </summary>
        public bool CheckSend(ref BrandResult result)
        {
            bool returnValue = true;

            if(_transaction.Items.Count >= BulkSendCount)
            {
                returnValue = SendTransaction(ref result);
                // Items are cleared whether or not the send succeeded, so a failed batch is
                // dropped and only reported through result.
                _transaction.Items.Clear();
            }

            return returnValue;
        }

        /// <summary>
        /// An empty batch sends nothing and returns true. A status other than "ok" records an error
        /// but still returns true and still collects item results; only a failed send, a null
        /// response or an exception returns false.
        /// </summary>
        public bool SendTransaction(ref BrandResult result)
        {
            bool returnValue = true;

            TransactionSendEvent transSendEvent = null;

            try
            {
                if (_transaction.Items.Count > 0)
                {
                    transSendEvent = new TransactionSendEvent(Brand.Id, Brand.Name, Brand.POSVersion, _transaction, Brand.Version);

                    if (EventManager.SendEvent(transSendEvent))
                    {
                        if (transSendEvent.Response != null)
                        {
                            if (transSendEvent.Response.Status != "ok")
                                result.SetError("Response is [{0}].", transSendEvent.Response.Status);

                            if (transSendEvent.Response.Items != null && transSendEvent.Response.Items.Count > 0)
                            {
                                foreach (QueueTransactionResponseItem resultItem in transSendEvent.Response.Items)
                                    result.AddResult(resultItem);

                            }
                        }
                        else
                        {
                            result.SetError("Response is null from the host.");
                            returnValue = false;
                        }
                    }
                    else
                    {
                        result.SetError("Failed to send transaction.");
                        returnValue = false;
                    }
                }
            }
            catch (Exception ex)
            {
                result.SetError(string.Format("Exception: [{0}]", ex.Message));
                returnValue = false;
            }

            return returnValue;
        }

        /// <summary>
        /// bulkSendCount has no effect here because CheckSend is never called; the single object is
        /// sent right away.
        /// </summary>
        public static BrandResult SendTransaction(IBrandPlugin brand, int bulkSendCount, IEventManager eventManager, string action, JsonObject objectValue)
        {
            BrandResult result = new BrandResult();

            TransactionBuilder transactionBuilder = new TransactionBuilder(brand, bulkSendCount, eventManager);
            transactionBuilder.AddObject(action, objectValue);
            transactionBuilder.SendTransaction(ref result);

            return result;
        }

        public static BrandResult SendTransaction(IBrandPlugin brand, int bulkSendCount, IEventManager eventManager, QueueTransaction transactionToSend)
        {
            BrandResult result = new BrandResult();

            TransactionBuilder transactionBuilder = new TransactionBuilder(brand, bulkSendCount, eventManager);
            // Swaps in the caller's transaction so it is sent as given, with its own items and
            // UseTransaction flag.
            transactionBuilder._transaction = transactionToSend;
            transactionBuilder.SendTransaction(ref result);

            return result;
        }
        #endregion Methods
    }
}

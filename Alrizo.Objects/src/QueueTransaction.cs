/*
 * Holds a batch of queue request items and reports whether the batch needs securing. Items are
 * added through AddObject or the named Add helpers, and each helper fixes an action and a resource
 * string. IsSecureObject is true when any item reports itself as secure. SecureToJson and
 * UnsecureToJson pass down to every item in list order, so a caller runs them as a pair around
 * serialization.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Runtime.Versioning;

namespace Alrizo.Objects
{
    /// <summary>
    /// With opt-in serialization, only members marked JsonProperty are written or read, so
    /// IsSecureObject and the helper methods never appear in the JSON.
    /// </summary>
    [JsonObject(MemberSerialization = MemberSerialization.OptIn)]
    public class QueueTransaction : DataModel
    {
        /// <summary>
        /// Serialized under the name "request", which is required to be present when reading.
        /// </summary>
        [JsonProperty("request", Required = Required.Always)]
        [DisplayName("Items")]
        [Description("The items to be processed.")]
        public virtual List<QueueTransactionItem> Items { get; set; }

        [JsonProperty()]
        [DisplayName("UseTransaction")]
        [Description("Should a transaction be used with this transaction.")]
        public bool UseTransaction { get; set; }

        /// <summary>
        /// Stops at the first secure item; a null or empty list gives false.
        /// </summary>
        public override bool IsSecureObject
        {
            get
            {
                bool isSecureObject = false;

                if (Items != null && Items.Count > 0)
                {
                    foreach (QueueTransactionItem item in Items)
                    {
                        if (item.IsSecureObject)
                        {
                            isSecureObject = true;
                            break;
                        }
                    }
                }

                return isSecureObject;
            }
        }

        /// <summary>
        /// Starts with an empty list, so the Add helpers can append at once.
        /// </summary>
        public QueueTransaction() :
            this(new List<QueueTransactionItem>(), false)
        {
        }

        /// <summary>
        /// A null objectValue leaves the list empty instead of adding an item with no resource.
        /// </summary>
        public QueueTransaction(string action, JsonObject objectValue) :
            this(new List<QueueTransactionItem>(), false)
        {
            if (objectValue != null)
            {
                AddObject(action, objectValue);
            }
        }

        /// <summary>
        /// The base is given an empty string.
        /// </summary>
        protected QueueTransaction(List<QueueTransactionItem> items, bool useTransaction) :
            base("")
        {
            Items = items;
            UseTransaction = useTransaction;
        }

        /// <summary>
        /// The item takes the resource from the object's runtime type name, so it is not passed in
        /// here.
        /// </summary>
        public void AddObject(string action, JsonObject objectValue)
        {
            Items.Add(new QueueTransactionItem(objectValue, action));
        }

        public void AddDeleteResourceItem(Type resource, RangeDeleteParameters parameters)
        {
            // Lowercases only the first letter of the type name, so a type named "SaleDiscount"
            // gives "saleDiscount" and a one-letter name gives just that letter lowercased.
            string type = char.ToLower(resource.Name[0]) + resource.Name.Substring(1);

            Items.Add(new QueueTransactionItem("rangeDelete", parameters, type));
        }

        /// <summary>
        /// Every POS helper below uses the resource "pos" and differs only in the action string and
        /// the type of parameters.
        /// </summary>
        public void AddPOSAddItem(CheckAdd parameters)
        {
            Items.Add(new QueueTransactionItem("addItem", parameters, "pos"));
        }

        public void AddPOSAddPayment(CheckPayment parameters)
        {
            Items.Add(new QueueTransactionItem("addPayment", parameters, "pos"));
        }

        public void AddPOSLogin(AuthenticateParameters parameters)
        {
            Items.Add(new QueueTransactionItem("login", parameters, "pos"));
        }

        public void AddPOSQueryCheck(CheckQueryParameters parameters)
        {
            Items.Add(new QueueTransactionItem("queryCheck", parameters, "pos"));
        }

        public void AddPOSQueryPayment(CheckQueryPaymentParameters parameters)
        {
            Items.Add(new QueueTransactionItem("queryPayment", parameters, "pos"));
        }

        public void AddPOSQuerySale(SaleQueryParameters parameters)
        {
            Items.Add(new QueueTransactionItem("querySale", parameters, "pos"));
        }

        public void AddPOSReorderItem(CheckReorderItemParameters parameters)
        {
            Items.Add(new QueueTransactionItem("reorderItem", parameters, "pos"));
        }

        public void AddPOSResync(Sync parameters)
        {
            Items.Add(new QueueTransactionItem("resync", parameters, "pos"));
        }

        public void AddPOSStartCheck(CheckStart parameters)
        {
            Items.Add(new QueueTransactionItem("startCheck", parameters, "pos"));
        }

        public void AddTestRetrieve(JsonObject objectValue, string action, bool multiple)
        {
            // Builds the action from the upper-cased action, so action "get" with multiple true
            // gives "TEST_GET_MULTIPLE", and with multiple false gives "TEST_GET".
            string testAction = "TEST_";
            testAction += action.ToUpper();

            if (multiple)
            {
                testAction += "_MULTIPLE";
            }

            // The object is used only for its type name, which becomes the resource; no params are
            // sent.
            Items.Add(new QueueTransactionItem(testAction, null, objectValue.GetType().Name.ToCamelCase()));
        }

        /// <summary>
        /// A ping carries no parameters.
        /// </summary>
        public void AddPing()
        {
            Items.Add(new QueueTransactionItem("ping", null, "pos"));
        }

        /// <summary>
        /// Each item saves its own Params before replacing it, so UnsecureToJson on this same list
        /// restores them.
        /// </summary>
        internal override void SecureToJson()
        {
            if (Items != null && Items.Count > 0)
            {
                foreach (QueueTransactionItem item in Items)
                {
                    item.SecureToJson();
                }
            }
        }

        /// <summary>
        /// Must follow SecureToJson, because each item restores the values that call saved.
        /// </summary>
        internal override void UnsecureToJson()
        {
            if (Items != null && Items.Count > 0)
            {
                foreach (QueueTransactionItem item in Items)
                {
                    item.UnsecureToJson();
                }
            }
        }
    }
}

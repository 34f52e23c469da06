/*
 * Collects the answers to a queue transaction as a list of response items with an overall status.
 * Items come in directly, from a request item whose action, params and resource are copied, or
 * from an object and action. IsSecureObject and the SecureToJson and UnsecureToJson pair work as
 * they do on the request side: they check or visit each response item in turn.
 */
using Newtonsoft.Json;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Runtime.Versioning;

namespace Alrizo.Objects
{
    [JsonObject(MemberSerialization = MemberSerialization.OptIn)]
    public class QueueTransactionResponse : DataModel
    {
        /// <summary>
        /// Serialized under the name "response"; both this and Status are required when reading.
        /// </summary>
        [JsonProperty("response", Required = Required.Always)]
        [DisplayName("Items")]
        [Description("The response items.")]
        public virtual List<QueueTransactionResponseItem> Items { get; set; }

        /// <summary>
        /// Uses the property's own name in JSON; the default constructor sets it to "ok".
        /// </summary>
        [JsonProperty(Required = Required.Always)]
        [DisplayName("Status")]
        [Description("The status of the response.")]
        public string Status { get; set; }

        /// <summary>
        /// True once any item reports secure; a null or empty list gives false.
        /// </summary>
        public override bool IsSecureObject
        {
            get
            {
                bool isSecureObject = false;

                if (Items != null && Items.Count > 0)
                {
                    foreach (QueueTransactionResponseItem item in Items)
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

        public QueueTransactionResponse() :
            this(new List<QueueTransactionResponseItem>(), "ok")
        {
        }

        public QueueTransactionResponse(List<QueueTransactionResponseItem> items, string status) :
            base("")
        {
            Items = items;
            Status = status;
        }

        /// <summary>
        /// Null items are dropped, so the list never holds a null entry added through this method.
        /// </summary>
        public void AddItem(QueueTransactionResponseItem item)
        {
            if (item != null)
            {
                Items.Add(item);
            }
        }

        /// <summary>
        /// Copies only action, params and resource; the response item's result and status stay
        /// unset.
        /// </summary>
        public void AddItem(QueueTransactionItem item)
        {
            if (item != null)
            {
                AddItem(new QueueTransactionResponseItem(item));
            }
        }

        /// <summary>
        /// Unlike the request version, the item is built from the object, and a null object still
        /// adds an item with an empty resource.
        /// </summary>
        public void AddObject(string action, JsonObject objectValue)
        {
            AddItem(new QueueTransactionResponseItem(objectValue, action));
        }

        /// <summary>
        /// Each item saves both its Params and its Result, which UnsecureToJson later restores.
        /// </summary>
        internal override void SecureToJson()
        {
            if (Items != null && Items.Count > 0)
            {
                foreach (QueueTransactionResponseItem item in Items)
                {
                    item.SecureToJson();
                }
            }
        }

        internal override void UnsecureToJson()
        {
            if (Items != null && Items.Count > 0)
            {
                foreach (QueueTransactionResponseItem item in Items)
                {
                    item.UnsecureToJson();
                }
            }
        }
    }
}

/*
 * Models one answer in a queue response: the request's action, params and resource plus a result,
 * a retry flag and a status. SetObject fills the resource and params from an object, and SetError
 * puts an error object into the result and sets the status to "error". Securing derives separate
 * objects for params and result through JsonObject.FromJsonItem, secures each, and swaps it in,
 * keeping both original values in private fields. UnsecureToJson then restores the two fields, so
 * the calls must run in that order.
 */
using Newtonsoft.Json;
using System;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;

namespace Alrizo.Objects
{
    [JsonObject(MemberSerialization = MemberSerialization.OptIn)]
    public class QueueTransactionResponseItem : DataModel
    {
        /// <summary>
        /// These two hold the Params and Result values from before SecureToJson swapped them; both
        /// are cleared on restore.
        /// </summary>
        private object _saveParams;
        private object _saveResult;

        [JsonProperty()]
        [DisplayName("Action")]
        [Description("The action taken on the response item.")]
        public string Action { get; set; }

        [JsonProperty()]
        [DisplayName("Params")]
        [Description("The object in the response")]
        public object Params { get; set; }

        [JsonProperty()]
        [DisplayName("Resource")]
        [Description("The name of the object in the response.")]
        public string Resource { get; set; }

        [JsonProperty()]
        [DisplayName("Result")]
        [Description("The response item result.")]
        public object Result { get; set; }

        [JsonProperty()]
        [DisplayName("Retry")]
        [Description("Should this be retried?")]
        public bool Retry { get; set; }

        [JsonProperty()]
        [DisplayName("Status")]
        [Description("The status of the response item.")]
        public string Status { get; set; }

        public override bool IsSecureObject
        {
            get
            {
                // The two calls differ only by the flag; the first result is checked as the params
                // object and the second as the result object.
                JsonObject paramsObj = JsonObject.FromJsonItem(this, false);
                JsonObject resultObj = JsonObject.FromJsonItem(this, true);

                bool isSecure = false;

                if (paramsObj != null)
                {
                    isSecure = paramsObj.IsSecureObject;
                }

                // Result is checked only when params are not already secure.
                if (!isSecure && resultObj != null)
                {
                    isSecure = resultObj.IsSecureObject;
                }

                return isSecure;
            }
        }

        public QueueTransactionResponseItem() :
            this("", null, "", null)
        {
        }

        /// <summary>
        /// Status stays null here; only SetError sets it.
        /// </summary>
        public QueueTransactionResponseItem(JsonObject objectValue, string action) :
            this(action, null, "", null)
        {
            SetObject(objectValue);
        }

        /// <summary>
        /// A null request item gives an empty item with action and resource "" and no params.
        /// </summary>
        public QueueTransactionResponseItem(QueueTransactionItem item) :
            this("", null, "", null)
        {
            if (item != null)
            {
                Action = item.Action;
                Params = item.Params;
                Resource = item.Resource;
            }
        }

        public QueueTransactionResponseItem(string action, object parameters, string resource, object result) :
            base("")
        {
            Action = action;
            Params = parameters;
            Resource = resource;
            Result = result;
        }

        /// <summary>
        /// Replaces any earlier result; params and resource are left as they were.
        /// </summary>
        public void SetError(string error, string details)
        {
            QueueTransactionResponseItemError queueResponseError = null;

            queueResponseError = new QueueTransactionResponseItemError();
            // Every error made here has code -1 and name "Error"; only the description and details
            // vary.
            queueResponseError.Code = -1;
            queueResponseError.Name = "Error";
            queueResponseError.Description = error;
            queueResponseError.Details = details;

            Result = queueResponseError;
            Status = "error";
        }

        public void SetObject(JsonObject objectValue)
        {
            // A null object changes nothing, so resource and params keep their earlier values.
            if (objectValue != null)
            {
                Resource = objectValue.GetType().Name.ToCamelCase();
                Params = objectValue;
            }

        }

        /// <summary>
        /// Both originals are saved before either is replaced; a property with no derived object
        /// keeps its value.
        /// </summary>
        internal override void SecureToJson()
        {
            JsonObject paramsObj = JsonObject.FromJsonItem(this, false);
            JsonObject resultObj = JsonObject.FromJsonItem(this, true);
            _saveParams = Params;
            _saveResult = Result;

            if (paramsObj != null)
            {
                paramsObj.SecureToJson();
                Params = paramsObj;
            }

            if (resultObj != null)
            {
                resultObj.SecureToJson();
                Result = resultObj;
            }
        }

        /// <summary>
        /// Must follow SecureToJson on this instance, since both properties take back the saved
        /// values and the saved copies are then cleared.
        /// </summary>
        internal override void UnsecureToJson()
        {
            Params = _saveParams;
            _saveParams = null;
            Result = _saveResult;
            _saveResult = null;
        }
    }
}

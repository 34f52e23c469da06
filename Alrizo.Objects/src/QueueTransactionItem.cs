/*
 * Models one queued action: an action string, a parameter payload and a resource name. For
 * securing, the payload is swapped for the object that JsonObject.FromJsonItem derives from this
 * item, after that object has run its own SecureToJson. The original payload is held in a private
 * field until UnsecureToJson puts it back, so the two calls must run as a pair on the same
 * instance.
 */
using Newtonsoft.Json;
using System;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;

namespace Alrizo.Objects
{
    [JsonObject(MemberSerialization = MemberSerialization.OptIn)]
    public class QueueTransactionItem : DataModel
    {
        /// <summary>
        /// Holds the Params value from before SecureToJson replaced it; it is cleared again on
        /// restore.
        /// </summary>
        private object _saveParams;

        [JsonProperty("action", Required = Required.Always)]
        [DisplayName("Action")]
        [Description("The action being taken on the object.")]
        public string Action { get; set; }

        [JsonProperty("params")]
        [DisplayName("Params")]
        [Description("The object in json form or the parameters for the action.")]
        public object Params { get; set; }

        [JsonProperty("resource", Required = Required.Always)]
        [DisplayName("Resource")]
        [Description("The name of the object in the item.")]
        public string Resource { get; set; }

        /// <summary>
        /// Uses the object that FromJsonItem derives from this item; when none is found, the item
        /// is not secure.
        /// </summary>
        public override bool IsSecureObject
        {
            get
            {
                JsonObject objectValue = JsonObject.FromJsonItem(this);
                bool isSecureObject = false;

                if (objectValue != null)
                {
                    isSecureObject = objectValue.IsSecureObject;
                }

                return isSecureObject;
            }
        }

        public QueueTransactionItem() :
            this("", null, "")
        {
        }

        /// <summary>
        /// The resource is the ToCamelCase form of the object's runtime type name, or null when the
        /// object is null.
        /// </summary>
        public QueueTransactionItem(JsonObject objectValue, string action) :
            this(action, objectValue, objectValue != null ? objectValue.GetType().Name.ToCamelCase() : null)
        {
        }

        public QueueTransactionItem(string action, object parameters, string resource) :
            base("")
        {
            Action = action;
            Params = parameters;
            Resource = resource;
        }

        /// <summary>
        /// Params is saved even when no object is found, in which case Params stays as it was.
        /// </summary>
        internal override void SecureToJson()
        {
            JsonObject objectValue = JsonObject.FromJsonItem(this);
            _saveParams = Params;

            if (objectValue != null)
            {
                objectValue.SecureToJson();
                Params = objectValue;
            }
        }

        /// <summary>
        /// Must follow SecureToJson on this instance, since it restores the saved value and then
        /// drops the saved copy.
        /// </summary>
        internal override void UnsecureToJson()
        {
            Params = _saveParams;
            _saveParams = null;
        }
    }
}

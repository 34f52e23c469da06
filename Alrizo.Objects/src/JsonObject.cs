namespace Alrizo.Objects
{
    using Newtonsoft.Json;
    using Newtonsoft.Json.Converters;
    using Newtonsoft.Json.Serialization;
    using System;

    /// <summary>
    /// The base implementation of a serializable Json object for Alrizo.
    /// </summary>
    public class JsonObject
    {
        #region Public Properties

        /// <summary>
        /// Gets whether the object is security sensitive, and whether it should
        /// never be sent to a client.
        /// 
        /// Override this method to add secure objects for select clients.
        /// </summary>
        public virtual bool IsSecureObject
        {
            get { return false; }
        }

        #endregion Public Properties

        #region Public Methods

        /// <summary>
        /// Returns a Alrizo object from the specified Json string.
        /// </summary>
        /// <typeparam name="T">The object type to return.</typeparam>
        /// <param name="json">The Json string to deserialize from.</param>
        public static T FromJson<T>(string json) where T : JsonObject
        {
            // Deserialization uses the default settings, so property names match without regard to
            // case, while ToJson writes camel case with enums as strings; both forms read back.
            return JsonConvert.DeserializeObject<T>(json);
        }

        /// <summary>
        /// Returns a Alrizo object from the specified Json object based on the type string.
        /// </summary>
        /// <param name="obj">The Json object to deserialize from.</param>
        /// <param name="type">The type corresponding to the object.</param>
        public static JsonObject FromJsonType(object obj, string type)
        {
            if (obj != null)
            {
                // The object's ToString must yield JSON; a parsed JSON token does, and a
                // JsonObject here is written through ToJson(true, true) with secure fields
                // removed.
                return FromJsonType(obj.ToString(), type);
            }
            return null;
        }

        /// <summary>
        /// Returns a Alrizo object from the specified Json string based on the type string.
        /// </summary>
        /// <param name="json">The Json string to deserialize from.</param>
        /// <param name="type">The type corresponding to the object.</param>
        public static JsonObject FromJsonType(string json, string type)
        {
            // The lookup ignores case and returns null rather than throwing, so a resource such as
            // "timecard" still finds Timecard. Without an assembly name it searches only this
            // assembly and the core library.
            var t = Type.GetType("Alrizo.Objects." + type, false, true);
            JsonObject obj = null;
            if (t != null)
            {
                // FromJson is called through reflection because the type is only known at run
                // time; a type that is not a JsonObject is cast to null.
                obj = typeof(JsonObject).GetMethod("FromJson")?.MakeGenericMethod(t).Invoke(null, new object[]
                {
                    json
                }) as JsonObject;
            }
            return obj;
        }

        /// <summary>
        /// Returns a Alrizo object from a queue transaction item.
        /// </summary>
        /// <param name="item">The item whose params object to convert.</param>
        public static JsonObject FromJsonItem(QueueTransactionItem item)
        {
            // Returns null when there are no params, before any resource or action is looked at.
            if (item == null || item.Params == null)
            {
                return null;
            }

            string resource = item.Resource;

            //if the resource is POS, selectively pick classes depending upon the action
            if (resource == "pos")
            {
                // For the "pos" resource the action alone picks the class; an unlisted action such
                // as queryPayment yields null.
                resource = item.Action;
                switch (resource)
                {
                    case ActionTypes.ADD_ITEM:
                        return FromJson<CheckAdd>(item.Params.ToString());
                    case ActionTypes.ADD_PAYMENT:
                        return FromJson<CheckPayment>(item.Params.ToString());
                    case ActionTypes.LOGIN:
                        return FromJson<AuthenticateParameters>(item.Params.ToString());
                    case ActionTypes.QUERY_CHECK:
                        return FromJson<CheckQueryParameters>(item.Params.ToString());
                    case ActionTypes.QUERY_SALE:
                        return FromJson<SaleQueryParameters>(item.Params.ToString());
                    case ActionTypes.REORDER_ITEM:
                        return FromJson<CheckReorderItemParameters>(item.Params.ToString());
                    case ActionTypes.START_CHECK:
                        return FromJson<CheckStart>(item.Params.ToString());
                    case ActionTypes.RANGE_DELETE:
                        return FromJson<RangeDeleteParameters>(item.Params.ToString());
                }
                return null;
            }

            //if the resource isn't POS, selectively pick classes depending upon the action
            resource = item.Action;
            switch (resource)
            {
                // This literal has the same value as ActionTypes.RANGE_DELETE. Any other action
                // falls through to a lookup by the resource name.
                case "rangeDelete":
                    return FromJson<RangeDeleteParameters>(item.Params.ToString());
                default:
                    return FromJsonType(item.Params, item.Resource);
            }
        }

        /// <summary>
        /// Returns a Alrizo object from a response queue transaction item.
        /// </summary>
        /// <param name="item">The item whose params object to convert.</param>
        /// <param name="response">
        /// Indicates whether to use the params or result object of the transaction item.
        /// </param>
        public static JsonObject FromJsonItem(QueueTransactionResponseItem item, bool response)
        {
            // Unlike the request overload this one does not check Params here, because a response
            // may carry only a Result.
            if (item == null)
            {
                return null;
            }

            string resource = item.Resource;

            //if the resource is POS, selectively pick classes depending upon the action
            if (resource == "pos")
            {
                resource = item.Action;
                switch (resource)
                {
                    case ActionTypes.ADD_ITEM:
                        // Each case reads Result when response is true and Params otherwise; when
                        // the chosen one is null it breaks and returns null rather than trying the
                        // other.
                        if (response && item.Result != null)
                        {
                            return FromJson<CheckAddItemResponse>(item.Result.ToString());
                        }
                        else if (!response && item.Params != null)
                        {
                            return FromJson<CheckAdd>(item.Params.ToString());
                        }
                        break;
                    case ActionTypes.ADD_PAYMENT:
                        if (response && item.Result != null)
                        {
                            return FromJson<CheckPaymentResponse>(item.Result.ToString());
                        }
                        else if (!response && item.Params != null)
                        {
                            return FromJson<CheckPayment>(item.Params.ToString());
                        }
                        break;
                    case ActionTypes.LOGIN:
                        if (response && item.Result != null)
                        {
                            return FromJson<AuthenticateResponse>(item.Result.ToString());
                        }
                        else if (!response && item.Params != null)
                        {
                            return FromJson<AuthenticateParameters>(item.Params.ToString());
                        }
                        break;
                    case ActionTypes.QUERY_CHECK:
                        if (response && item.Result != null)
                        {
                            return FromJson<CheckQueryResponse>(item.Result.ToString());
                        }
                        else if (!response && item.Params != null)
                        {
                            return FromJson<CheckQueryParameters>(item.Params.ToString());
                        }
                        break;
                    case ActionTypes.QUERY_SALE:
                        if (response && item.Result != null)
                        {
                            return FromJson<SaleQueryResponse>(item.Result.ToString());
                        }
                        else if (!response && item.Params != null)
                        {
                            return FromJson<SaleQueryParameters>(item.Params.ToString());
                        }
                        break;
                    case ActionTypes.REORDER_ITEM:
                        if (response && item.Result != null)
                        {
                            return FromJson<CheckReorderItemResponse>(item.Result.ToString());
                        }
                        else if (!response && item.Params != null)
                        {
                            return FromJson<CheckReorderItemParameters>(item.Params.ToString());
                        }
                        break;
                    case ActionTypes.START_CHECK:
                        if (response && item.Result != null)
                        {
                            return FromJson<CheckStartResponse>(item.Result.ToString());
                        }
                        else if (!response && item.Params != null)
                        {
                            return FromJson<CheckStart>(item.Params.ToString());
                        }
                        break;
                    case ActionTypes.RANGE_DELETE:
                        if (response && item.Result != null)
                        {
                            return FromJson<RangeDeleteResponse>(item.Result.ToString());
                        }
                        else if (!response && item.Params != null)
                        {
                            return FromJson<RangeDeleteParameters>(item.Params.ToString());
                        }
                        break;
                }
                return null;
            }

            //if the resource isn't POS, selectively pick classes depending upon the action
            resource = item.Action;
            switch (resource)
            {
                case ActionTypes.RANGE_DELETE:
                    if (response && item.Result != null)
                    {
                        return FromJson<RangeDeleteResponse>(item.Result.ToString());
                    }
                    // This branch also covers response being true with a null Result; without Params
                    // it gives null.
                    return item.Params == null ? null : FromJson<RangeDeleteParameters>(item.Params.ToString());
                default:
                    // Result when response is true and Params otherwise, as for "pos"; a null one
                    // gives null.
                    return FromJsonType(response ? item.Result : item.Params, item.Resource);
            }
        }

        /// <summary>
        /// Returns a Json string for the object.
        /// </summary>
        /// <param name="format">Whether to format the Json string.</param>
        /// <param name="secure">Whether to secure the object.</param>
        public string ToJson(bool format, bool secure)
        {
            string json = "";

            //do we need to get rid of something secure?
            if (secure && IsSecureObject)
            {
                SecureToJson();
            }

            //JSON output settings- use camel casing and display enumerations as camel cased strings            
            JsonSerializerSettings settings = new JsonSerializerSettings
            {
                ContractResolver = new CamelCasePropertyNamesContractResolver()
            };
            // Enums are written as strings, so renaming an enum member changes the JSON that is
            // written.
            settings.Converters.Add(new StringEnumConverter());

            //perform the serialization
            if (format)
            {
                json = JsonConvert.SerializeObject(this, Formatting.Indented, settings);
            }
            else
            {
                json = JsonConvert.SerializeObject(this, settings);
            }

            //do we need to restore something secure?
            if (secure && IsSecureObject)
            {
                UnsecureToJson();
            }

            return json;
        }

        /// <summary>
        /// Returns a JSON string for this object.
        /// </summary>
        public override string ToString()
        {
            // ToString always strips secure fields, so logging an object never writes them.
            return ToJson(true, true);
        }

        #endregion Public Methods

        #region Properties Methods

        /// <summary>
        /// Custom serialization for secure objects to be called by overrides.
        /// </summary>
        internal virtual void SecureToJson() { }

        /// <summary>
        /// Custom restoring after serialization for secure objects to be called by overrides.
        /// </summary>
        internal virtual void UnsecureToJson() { }

        #endregion Properties Methods
    }
}

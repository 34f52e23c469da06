/*
 * Holds one order's totals, times, fulfilment details and child lists (coupons, line groups,
 * payments, surcharges, taxes, tips, status history, settings), with Add, Set and Get helpers to
 * build and query them. Identity comes from the Id property, which falls back to a hash of AppKey
 * and AppRef and caches it in _id once computed. Settings work as a small store looked up through
 * a probe that holds only a Name. The Set*Flow methods write enum names through AddSetting, and
 * the Get*Flow methods read them back through GetSetting and GetSettingAsString, with a default
 * when nothing usable is found. Line items reach the order through groups, which GetGroup and
 * AddGroup match by OrderLineGroup's Id-based equality. GetItems flattens groups and nested
 * modifiers into one list, loading missing modifiers from a database context when one is given.
 */
using System;
using System.ComponentModel;
using System.Collections.Generic;
using Newtonsoft.Json;
using Alrizo.Objects.Data.Core;

namespace Alrizo.Objects
{
    [JsonObject(MemberSerialization.OptIn)]
    public class Order : MetaTableModel<Order>
    {
        /// <summary>
        /// Backing value for Id; it can hold the raw constructor argument, including "" or null,
        /// until the getter fills it in, so read Id rather than _id when the real identity is
        /// needed.
        /// </summary>
        private string _id;
        [JsonProperty]
        [DisplayName("ID")]
        [Description("A unique identifier for the object")]
        public override string Id
        {
            // An id given to the constructor or set (from JSON or the database) is kept. Without
            // one, Id reads as the empty-GUID string until both AppKey and AppRef are non-blank,
            // and after that it is the MD5-based hash of AppKey followed directly by AppRef.
            get
            {
                // Both tests compare against Guid.Empty's text, so an id equal to that text is
                // treated the same as a blank one.
                var emptyGuid = Guid.Empty;
                if ((string.IsNullOrWhiteSpace(_id) || emptyGuid.ToString().Equals(_id)) &&
                    (string.IsNullOrWhiteSpace(AppKey) || string.IsNullOrWhiteSpace(AppRef)))
                {
                    // Nothing is cached in this branch, so a later read computes a real id once
                    // both keys have been filled.
                    return emptyGuid.ToString();
                }
                // if the _id is empty or the _id is empty guid, update it!
                if (string.IsNullOrWhiteSpace(_id) || emptyGuid.ToString().Equals(_id))
                {
                    // The hash is stored back in _id, so changing AppKey or AppRef afterwards no
                    // longer changes Id.
                    _id = CalculateMD5Hash<Order>($"{AppKey}{AppRef}").ToString();
                }
                return _id;
            }
            set
            {
                // Assigning null, blank or Guid.Empty's text makes the getter derive the id again
                // from AppKey and AppRef on the next read.
                _id = value;
            }
        }
        /// <summary>
        /// Together with AppRef this is the input to the derived Id; DisallowNull makes JSON
        /// reading fail on an explicit null but still accepts a missing property.
        /// </summary>
        [JsonProperty(Required = Required.DisallowNull)]
        [DisplayName("App Key")]
        [Description("The Developers Marketplace application key")]
        public string AppKey { get; set; }
        [JsonProperty(Required = Required.DisallowNull)]
        [DisplayName("App Ref")]
        [Description("The Grubhub globally unique identity of the order. This is the primary and only guaranteed unique identity.")]
        public string AppRef { get; set; }
        [JsonProperty]
        [DisplayName("Coupons")]
        [Description("Coupons applied to the order")]
        public List<OrderCoupon> Coupons { get; set; }
        /// <summary>
        /// No constructor sets DeferredUntil, IsDeferred or UpdatedAt, so they keep their type
        /// defaults unless assigned.
        /// </summary>
        [JsonProperty]
        [DisplayName("Deferred Until")]
        [Description("The datetime in UTC of when the order is deferred until.")]
        public DateTime DeferredUntil { get; set; }
        /// <summary>
        /// The shown constructors leave DeliveryInfo, DineInInfo and PickupInfo null;
        /// SetDeliveryInfo, SetDineInInfo and SetPickupInfo create them on demand.
        /// </summary>
        [JsonProperty]
        [DisplayName("Delivery Info")]
        [Description("Information on how to deliver the order to the diner")]
        public OrderDeliveryInfo DeliveryInfo { get; set; }
        [JsonProperty]
        [DisplayName("Dine-In Info")]
        [Description("PickupInfo, DeliveryInfo, and DineInInfo are optional because it will be one or the other. If it is a pickup, the PickupInfo object will be non-null. If it is a delivery, the DeliveryInfo object will be non-null, otherwise the DineInInfo object will be non-null")]
        public OrderDineInInfo DineInInfo { get; set; }
        /** The time that the food should be delivered or in the case of a pickup order, ready for pickup. **/
        [JsonProperty(Required = Required.DisallowNull)]
        [DisplayName("Expected At")]
        [Description("The time that the food should be delivered or in the case of a pickup order, ready for pickup")]
        public DateTime ExpectedAt { get; set; }
        /** The order fulfillment type of the order. **/
        [JsonProperty(Required = Required.DisallowNull)]
        [DisplayName("Fulfillment Type")]
        [Description("DELIVERY, PICKUP, or DINE_IN")]
        public OrderFulfillmentType FulfillmentType { get; set; }
        /// <summary>
        /// The totals are plain ints that nothing here recomputes from the lists; AddCoupon,
        /// AddSurcharge, AddTax, AddTip and AddPayment leave them unchanged.
        /// </summary>
        [JsonProperty(Required = Required.DisallowNull)]
        [DisplayName("Grand Total")]
        [Description("The total fees for the order")]
        public int GrandTotal { get; set; }
        [JsonProperty]
        [DisplayName("Is Deferred")]
        [Description("Whether or not this is a deferred order.")]
        public bool IsDeferred { get; set; }
        /** If true, this is a test order and should not actually be prepared. **/
        [JsonProperty]
        [DisplayName("Is Test")]
        [Description("If true, this is a test order and should not actually be prepared")]
        public bool IsTest { get; set; }
        /** A collection of line groups which comprise the receipt. **/
        [JsonProperty(Required = Required.DisallowNull)]
        [DisplayName("Line Groups")]
        [Description("The items ordered by the diner")]
        public List<OrderLineGroup> LineGroups { get; set; }
        [JsonProperty(Required = Required.DisallowNull)]
        [DisplayName("Order Number")]
        [Description("A more human-readable order number to show to the customer, restaurant and drivers. This is not guarenteed to " +
            "be unique forever and is thus not used as a true identifier from an API perspective.")]
        public string OrderNumber { get; set; }
        /** Collection of payments which made up the amount of the order. **/
        [JsonProperty(Required = Required.DisallowNull)]
        [DisplayName("Payments")]
        [Description("Payment sources")]
        public List<OrderPayment> Payments { get; set; }
        [JsonProperty(Required = Required.DisallowNull)]
        [DisplayName("Payments Total")]
        [Description("Initial total for an order in US Cents.")]
        public int PaymentTotal { get; set; }
        [JsonProperty]
        [DisplayName("Pickup Info")]
        [Description("PickupInfo, DeliveryInfo, and DineInInfo are optional because it will be one or the other. If it is a pickup, " +
            "the PickupInfo object will be non-null. If it is a delivery, the DeliveryInfo object will be non-null, otherwise the " +
            "DineInInfo object will be non-null")]
        public OrderPickupInfo PickupInfo { get; set; }
        [JsonProperty(Required = Required.DisallowNull)]
        [DisplayName("Placed At")]
        [Description("The time that the diner placed the order.")]
        public DateTime PlacedAt { get; set; }
        /** Status of an order. **/
        [JsonProperty(Required = Required.DisallowNull)]
        [DisplayName("Status")]
        [Description("The current status of the order.")]
        public OrderStatusType Status { get; set; }
        /** Surcharges like service fee. **/
        [JsonProperty(Required = Required.DisallowNull)]
        [DisplayName("Surcharges")]
        [Description("Any surcharges added to the order, including delivery charge.")]
        public List<OrderSurcharge> Surcharges { get; set; }
        [JsonProperty(Required = Required.DisallowNull)]
        [DisplayName("Surcharge Total")]
        [Description("The total of all the surcharges on the order.")]
        public int SurchargeTotal { get; set; }
        [JsonProperty(Required = Required.DisallowNull)]
        [DisplayName("Status History")]
        [Description("A history of the status changes.")]
        public List<OrderStatusHistoryItem> StatusHistory { get; set; }
        [JsonProperty]
        [DisplayName("Taxes")]
        [Description("Any taxes that apply to this order.")]
        public List<OrderTax> Taxes { get; set; }
        [JsonProperty(Required = Required.DisallowNull)]
        [DisplayName("Tax Total")]
        [Description("The sum total of all the taxes on the order.")]
        public int TaxTotal { get; set; }
        [JsonProperty]
        [DisplayName("Tips")]
        [Description("Any tips that apply to this order.")]
        public List<OrderTip> Tips { get; set; }
        [JsonProperty(Required = Required.DisallowNull)]
        [DisplayName("Tip Total")]
        [Description("The sum total of all the tips on the order.")]
        public int TipTotal { get; set; }
        [JsonProperty]
        [DisplayName("Universal Token")]
        [Description("The Shift4 Universal Token")]
        public string UniversalToken { get; set; }
        [JsonProperty]
        public DateTime UpdatedAt { get; set; }
        /// <summary>
        /// Initialized inline rather than in the constructor chain, so every instance starts with
        /// an empty list; JSON can still replace it, which is why AddSetting and GetSetting check
        /// for null.
        /// </summary>
        [JsonProperty]
        [DisplayName("Settings")]
        [Description("A collection of order settings.")]
        public List<OrderSetting> Settings { get; set; } = new List<OrderSetting>();

        /**
         * The simplest constructor for an order.
         */
        public Order() : this("", "", new List<OrderCoupon>(), null, null,
            DateTime.MinValue, OrderFulfillmentType.Unknown, 0, "", false, new List<OrderLineGroup>(), "", new List<OrderPayment>(), 0,
            null, DateTime.MinValue, OrderStatusType.Unknown, new List<OrderSurcharge>(), 0, new List<OrderStatusHistoryItem>(),
            new List<OrderTax>(), 0, new List<OrderTip>(), "")
        { }

        /// <summary>
        /// Covers the scalar fields only: every collection starts empty, the three fulfilment-info
        /// objects stay null, IsTest is false and UniversalToken is empty.
        /// </summary>
        public Order(string appKey, string appRef,
            DateTime expectedAt, OrderFulfillmentType fulfillmentType,
            int grandTotal, string id, string orderNumber,
            int paymentTotal, DateTime placedAt, OrderStatusType status,
            int surchargeTotal, int taxTotal)
             : this(appKey, appRef, new List<OrderCoupon>(), null, null, expectedAt, fulfillmentType, grandTotal, id, false, new List<OrderLineGroup>(),
            orderNumber, new List<OrderPayment>(), paymentTotal, null, placedAt, status, new List<OrderSurcharge>(), surchargeTotal,
            new List<OrderStatusHistoryItem>(), new List<OrderTax>(), taxTotal, new List<OrderTip>(), "")
        { }

        /**
         * Base order constructor.
         */
        protected Order(string appKey, string appRef,
            List<OrderCoupon> coupons, OrderDeliveryInfo deliveryInfo, OrderDineInInfo dineInInfo,
            DateTime expectedAt, OrderFulfillmentType fulfillmentType,
            int grandTotal, string id,
            bool isTest, List<OrderLineGroup> lineGroups, string orderNumber, List<OrderPayment> payments, int paymentTotal,
            OrderPickupInfo pickupInfo, DateTime placedAt, OrderStatusType status, List<OrderSurcharge> surcharges, int surchargeTotal,
            List<OrderStatusHistoryItem> statusHistory, List<OrderTax> taxes, int taxTotal, List<OrderTip> tips, string universalToken)
            : base(string.IsNullOrWhiteSpace(id) ? CalculateMD5Hash<Order>($"{appKey}{appRef}").ToString() : id)
        {
            // The raw id is kept here, not the hash passed to base, so with a blank id the getter
            // derives Id later; with the parameterless constructor Id reads as Guid.Empty's text
            // until both keys are set.
            _id = id;
            AppKey = appKey;
            AppRef = appRef;
            // Lists are stored by reference, so the caller's list and the order share the same
            // contents from here on.
            Coupons = coupons;
            DeliveryInfo = deliveryInfo;
            DineInInfo = dineInInfo;
            ExpectedAt = expectedAt;
            FulfillmentType = fulfillmentType;
            GrandTotal = grandTotal;
            IsTest = isTest;
            LineGroups = lineGroups;
            OrderNumber = orderNumber;
            Payments = payments;
            PaymentTotal = paymentTotal;
            PickupInfo = pickupInfo;
            PlacedAt = placedAt;
            Status = status;
            Surcharges = surcharges;
            SurchargeTotal = surchargeTotal;
            StatusHistory = statusHistory;
            Taxes = taxes;
            TaxTotal = taxTotal;
            Tips = tips;
            UniversalToken = universalToken;
        }

        /// <summary>
        /// Appends through the overload below, which creates Coupons when it is null; there is no
        /// duplicate check, so two calls with the same id give two entries.
        /// </summary>
        public OrderCoupon AddCoupon(string id, string description, int amount)
        {
            OrderCoupon coupon = null;
            coupon = new OrderCoupon(id, description, amount);
            AddCoupon(coupon);
            return coupon;
        }

        public void AddCoupon(OrderCoupon coupon)
        {
            if (Coupons == null)
            {
                Coupons = new List<OrderCoupon>();
            }
            Coupons.Add(coupon);
        }

        /// <summary>
        /// Returns the created item so the caller can fill it in after it is already attached to
        /// its group.
        /// </summary>
        public OrderLineItem AddItem(string groupId, string groupName, string id, string posId)
        {
            OrderLineItem item = null;
            item = new OrderLineItem(id, posId);
            AddItem(groupId, groupName, item);
            return item;
        }

        /// <summary>
        /// groupName is used only when no group with groupId exists yet; for example AddItem("g1",
        /// "Drinks", a) then AddItem("g1", "Food", b) puts both items in one group still named
        /// Drinks.
        /// </summary>
        public void AddItem(string groupId, string groupName, OrderLineItem item)
        {
            OrderLineGroup group = null;
            group = GetGroup(groupId);
            if (group != null)
            {
                group.AddItem(item);
            }
            else
            {
                group = AddGroup(groupId, groupName);
                group.AddItem(item);
            }
        }

        /// <summary>
        /// The new instance is returned even when AddGroup drops it because the id is already
        /// present, so the returned group may not be the one held in LineGroups.
        /// </summary>
        public OrderLineGroup AddGroup(string id, string name)
        {
            OrderLineGroup group = new OrderLineGroup(id, name);
            AddGroup(group);
            return group;
        }

        public void AddGroup(OrderLineGroup group)
        {
            // Contains goes through OrderLineGroup.Equals, which compares only Id, so a second
            // group with an existing id is ignored together with its items; LineGroups must be
            // non-null.
            if (!LineGroups.Contains(group))
            {
                LineGroups.Add(group);
            }
        }

        /// <summary>
        /// Only id, paymentType and amount come from the arguments; the subtype, tip amount and all
        /// gateway, card and transaction values are fixed, so every payment made here carries the
        /// same gateway data.
        /// </summary>
        public OrderPayment AddPayment(string id, OrderPaymentType paymentType, int amount)
        {
            OrderPayment payment = new OrderPayment(id, paymentType, amount);
            payment.PaymentSubType = "GATEWAY";
            payment.TipAmount = 100;
            var gateway = new OrderPaymentGatewayData();
            var card = new OrderPaymentCard();
            var transaction = new OrderPaymentTransaction();
            card.Type = OrderCardType.GC;
            card.Last4Digits = "1234";
            card.ExpirationDate = "0324";
            card.HolderName = "TEST CARD";
            card.Token = "4111wfs54gbmk8wd";
            transaction.AuthorizationCode = "OK710W";
            transaction.Invoice = "0019202953";
            gateway.Transaction = transaction;
            gateway.Card = card;
            gateway.UniversalToken = "NotRealyAToken";
            payment.GatewayData = gateway;
            AddPayment(payment);
            return payment;
        }

        /// <summary>
        /// Appends without a duplicate check and, unlike AddCoupon, does not create the list, so
        /// Payments must be non-null, as the constructors provide.
        /// </summary>
        public void AddPayment(OrderPayment payment)
        {
            Payments.Add(payment);
        }

        /// <summary>
        /// The returned setting is the stored one: when a matching setting already exists,
        /// AddSetting(ref) copies Value and Type onto it and hands that instance back instead of
        /// the new object.
        /// </summary>
        public OrderSetting AddSetting(string name, string value, MetadataType type)
        {
            OrderSetting setting = null;
            // try to create a setting
            setting = new OrderSetting();
            setting.Name = name;
            setting.Type = type;
            setting.Value = value;
            AddSetting(ref setting);
            return setting;
        }

        /// <summary>
        /// A null setting is ignored; matching uses OrderSetting's own equality through IndexOf,
        /// the same mechanism GetSetting uses with its name-only probe.
        /// </summary>
        public void AddSetting(ref OrderSetting setting)
        {
            int index = -1;
            if (setting != null)
            {
                if (Settings == null)
                {
                    Settings = new List<OrderSetting>();
                }
                // get the index
                index = Settings.IndexOf(setting);
                // Updating in place keeps a single stored entry for the match; the incoming object
                // is not added, and the ref is pointed at the stored instance so the caller ends
                // up holding what the list holds.
                if (index >= 0)
                {
                    // already exists, update it
                    Settings[index].Value = setting.Value;
                    Settings[index].Type = setting.Type;
                    // updatd the reference
                    setting = Settings[index];
                }
                else
                {
                    // doesn't exist, add a new one
                    Settings.Add(setting);
                }
            }
        }

        /// <summary>
        /// userID and userName are set on the entry after construction; the entry is appended even
        /// when one with the same status already exists.
        /// </summary>
        public OrderStatusHistoryItem AddStatusHistory(string id, OrderStatusType orderStatus, DateTime createdAt, OrderStatusChangeRequestSource source, string userID, string userName)
        {
            OrderStatusHistoryItem history = new OrderStatusHistoryItem(createdAt, id, orderStatus, source);
            history.PosUserId = userID;
            history.PosUserName = userName;
            AddStatusHistory(history);
            return history;
        }

        /// <summary>
        /// StatusHistory must be non-null; this does not create the list.
        /// </summary>
        public void AddStatusHistory(OrderStatusHistoryItem history)
        {
            StatusHistory.Add(history);
        }

        public OrderSurcharge AddSurcharge(string id, string name, int amount)
        {
            // OrderSurcharge takes (amount, id, name), a different order from this method's (id,
            // name, amount).
            OrderSurcharge surcharge = new OrderSurcharge(amount, id, name);
            AddSurcharge(surcharge);
            return surcharge;
        }

        /// <summary>
        /// No duplicate check; Surcharges must be non-null.
        /// </summary>
        public void AddSurcharge(OrderSurcharge surcharge)
        {
            Surcharges.Add(surcharge);
        }

        public OrderTax AddTax(string id, string name, int amount)
        {
            // OrderTax takes (amount, id, name), a different order from this method's parameters.
            OrderTax tax = new OrderTax(amount, id, name);
            AddTax(tax);
            return tax;
        }

        /// <summary>
        /// Taxes must be non-null; unlike AddCoupon this does not create the list.
        /// </summary>
        public void AddTax(OrderTax tax)
        {
            Taxes.Add(tax);
        }

        public OrderTip AddTip(string id, OrderTipType tipType, int amount)
        {
            // OrderTip takes (amount, id, tipType), a different order from this method's
            // parameters.
            OrderTip tip = new OrderTip(amount, id, tipType);
            AddTip(tip);
            return tip;
        }

        /// <summary>
        /// Tips must be non-null; the tip is appended without a duplicate check.
        /// </summary>
        public void AddTip(OrderTip tip)
        {
            Tips.Add(tip);
        }

        /// <summary>
        /// Returns the history entry with this status, or null when there is none.
        /// </summary>
        public OrderStatusHistoryItem FindHistory(OrderStatusType status)
        {
            // Builds a probe holding only the status and lets GetStatusHistory find the first
            // stored entry that equals it under OrderStatusHistoryItem's equality.
            return GetStatusHistory(new OrderStatusHistoryItem(status));
        }

        /// <summary>
        /// Reads the "actualFulfillmentFlow" setting written by SetActualFulfillmentFlow; its
        /// default is Manual, unlike GetFulfillmentFlow, whose default is Operational.
        /// </summary>
        public FulfillmentFlow GetActualFulfillmentFlow()
        {
            FulfillmentFlow val = FulfillmentFlow.Manual;
            // Parsing ignores case, so "manual" works; a missing setting, one not typed String,
            // and text TryParse rejects all end as Manual, while Enum.TryParse also accepts
            // numeric text.
            if (!System.Enum.TryParse<FulfillmentFlow>(GetSettingAsString("actualFulfillmentFlow", FulfillmentFlow.Manual.ToString()), true, out val))
            {
                // TryParse sets val to the enum's default value on failure, so the intended
                // fallback has to be assigned again here.
                val = FulfillmentFlow.Manual;
            }
            return val;
        }

        public ConfirmationFlow GetConfirmationFlow()
        {
            ConfirmationFlow val = ConfirmationFlow.Operational;
            // Same scheme as GetActualFulfillmentFlow for the "confirmationFlow" setting, falling
            // back to Operational.
            if (!System.Enum.TryParse<ConfirmationFlow>(GetSettingAsString("confirmationFlow", ConfirmationFlow.Operational.ToString()), true, out val))
            {
                val = ConfirmationFlow.Operational;
            }
            return val;
        }

        public FulfillmentFlow GetFulfillmentFlow()
        {
            FulfillmentFlow val = FulfillmentFlow.Operational;
            // Same scheme for the "fulfillmentFlow" setting, falling back to Operational.
            if (!System.Enum.TryParse<FulfillmentFlow>(GetSettingAsString("fulfillmentFlow", FulfillmentFlow.Operational.ToString()), true, out val))
            {
                val = FulfillmentFlow.Operational;
            }
            return val;
        }

        public OrderLineGroup GetGroup(string id)
        {
            // A throwaway OrderLineGroup(id) probe is enough because OrderLineGroup equality
            // compares only Id; the first match is returned, or null, and LineGroups must be
            // non-null.
            int index = LineGroups.IndexOf(new OrderLineGroup(id));
            if(index >= 0)
            {
                return LineGroups[index];
            }
            return null;
        }

        /// <summary>
        /// Returns every line item of the order, modifiers at any depth included. Modifier lists
        /// not loaded yet are read from db, so the whole tree is there after the context is closed.
        /// </summary>
        public List<OrderLineItem> GetItems(AlrizoContext db)
        {
            List<OrderLineItem> items = new List<OrderLineItem>();
            if (LineGroups != null)
            {
                foreach (OrderLineGroup group in LineGroups)
                {
                    if (group.LineItems != null)
                    {
                        foreach (OrderLineItem item in group.LineItems)
                        {
                            // Each top-level item is walked together with its modifiers, so the
                            // result keeps group order, then item order within a group.
                            GetItems(db, item, items);
                        }
                    }
                }
            }
            return items;
        }

        /// <summary>
        /// Pre-order walk: each item is added before its modifiers, and each modifier's own
        /// modifiers follow it directly; for example item A with modifiers B and C, where B has D,
        /// yields A, B, D, C.
        /// </summary>
        private static void GetItems(AlrizoContext db, OrderLineItem item, List<OrderLineItem> items)
        {
            items.Add(item);
            // Without a context only modifiers already in memory are walked; with one, each item
            // whose LineModifiers collection is not loaded yet gets its own Load call.
            if (db != null)
            {
                var modifiers = db.Entry(item).Collection(i => i.LineModifiers);
                if (!modifiers.IsLoaded)
                {
                    modifiers.Load();
                }
            }
            // Checked after the load step, so a collection filled by Load is walked as well.
            if (item.LineModifiers != null)
            {
                foreach (OrderLineItem modifier in item.LineModifiers)
                {
                    GetItems(db, modifier, items);
                }
            }
        }

        /// <summary>
        /// Returns the stored instance, so changing its Value changes the order's setting directly;
        /// the result is null when Settings is null or nothing equals the name-only probe.
        /// </summary>
        public OrderSetting GetSetting(string name)
        {
            int index = -1;
            OrderSetting setting = null;
            OrderSetting seek = null;
            if (Settings != null)
            {
                // try to create a setting
                seek = new OrderSetting();
                seek.Name = name;
                index = Settings.IndexOf(seek);
                if(index >= 0)
                {
                    setting = Settings[index];
                }
            }
            return setting;
        }

        /// <summary>
        /// Only a setting typed MetadataType.String is read, so a missing setting or one stored
        /// with another type yields defaultValue; a String setting whose Value is null returns
        /// null, not the default.
        /// </summary>
        public string GetSettingAsString(string name, string defaultValue)
        {
            string settingVal = defaultValue;
            OrderSetting setting = null;
            setting = GetSetting(name);
            if(setting != null && setting.Type == MetadataType.String)
            {
                settingVal = setting.Value;
            }
            return settingVal;
        }

        /// <summary>
        /// Returns the first stored entry equal to item under OrderStatusHistoryItem's equality, or
        /// null when none matches or StatusHistory is null.
        /// </summary>
        public OrderStatusHistoryItem GetStatusHistory(OrderStatusHistoryItem item)
        {
            int index = -1;
            OrderStatusHistoryItem history = null;
            if (StatusHistory != null)
            {
                index = StatusHistory.IndexOf(item);
                if (index >= 0)
                {
                    history = StatusHistory[index];
                }
            }
            return history;
        }

        /// <summary>
        /// Stores the enum name as a String setting, replacing any earlier value through
        /// AddSetting, so GetActualFulfillmentFlow parses it back to the same member.
        /// </summary>
        public void SetActualFulfillmentFlow(FulfillmentFlow value)
        {
            AddSetting("actualFulfillmentFlow", value.ToString(), MetadataType.String);
        }

        /// <summary>
        /// Written as a String setting so GetConfirmationFlow can read it back.
        /// </summary>
        public void SetConfirmationFlow(ConfirmationFlow value)
        {
            AddSetting("confirmationFlow", value.ToString(), MetadataType.String);
        }

        /// <summary>
        /// id is used only when DeliveryInfo has to be created; an existing one keeps its id,
        /// estimate and instructions while its address and contact are replaced with new objects.
        /// </summary>
        public void SetDeliveryInfo(string id, string contactId, string name, string phone, string addressId, string line1, string city, string state, string zipCode)
        {
            if (DeliveryInfo == null)
            {
                DeliveryInfo = new OrderDeliveryInfo(id);
            }
            DeliveryInfo.SetAddress(addressId, line1, city, state, zipCode);
            DeliveryInfo.SetContactInfo(contactId, name, phone);
        }

        /// <summary>
        /// id is used only when DineInInfo is still null; otherwise only the contact is replaced.
        /// </summary>
        public void SetDineInInfo(string id, string contactId, string name, string phone)
        {
            if (DineInInfo == null)
            {
                DineInInfo = new OrderDineInInfo(id);
            }
            DineInInfo.SetContactInfo(contactId, name, phone);
        }

        /// <summary>
        /// Written as a String setting so GetFulfillmentFlow can read it back.
        /// </summary>
        public void SetFulfillmentFlow(FulfillmentFlow value)
        {
            AddSetting("fulfillmentFlow", value.ToString(), MetadataType.String);
        }

        /// <summary>
        /// id is used only when PickupInfo is still null; otherwise only the contact is replaced.
        /// </summary>
        public void SetPickupInfo(string id, string contactId, string name, string phone)
        {
            if (PickupInfo == null)
            {
                PickupInfo = new OrderPickupInfo(id);
            }
            PickupInfo.SetContactInfo(contactId, name, phone);
        }
    }
}

/*
 * Defines the event objects passed through the POS plugin layer, one class per event kind. Each
 * class ties its Type to a constant from POSEventType and gives a fixed Name string. Input comes
 * in through the constructor and is stored in properties with private setters, so it cannot change
 * after creation. Each class that answers something has a Response property with a public setter,
 * which code handling the event can replace. Some constructors preset Response with a default and
 * others leave it null until it is assigned. Classes deriving from POSSendEvent also pass a
 * product version and a plugin version to their base constructor.
 */
using System.Collections.Generic;
using Alrizo.Brand.Interfaces;
using Alrizo.Core.Interfaces;
using Alrizo.Objects;
using Alrizo.Plugin;

namespace Alrizo.Biz.Events
{
    public class StartAppEvent : POSEvent
    {
        /// <summary>
        /// Being const, the value can be read through the class name without an instance, and Type
        /// below returns this same constant, so the two always agree.
        /// </summary>
        public const int EventType = POSEventType.StartApp;

        /// <summary>
        /// Every class in this file pairs its Type override with its own constant and its Name with
        /// a fixed string, in this same three-member shape.
        /// </summary>
        public override int Type => EventType;
        /// <summary>
        /// Name is a literal, separate from the class name, so renaming the class leaves the
        /// reported name unchanged.
        /// </summary>
        public override string Name => "StartApp";

        /// <summary>
        /// The start, start-finished and stop events carry no data; only Type and Name tell them
        /// apart.
        /// </summary>
        public StartAppEvent()
        {
        }
    }

    public class StartAppFinishedEvent : POSEvent
    {
        public const int EventType = POSEventType.StartAppFinished;

        public override int Type => EventType;
        public override string Name => "StartAppFinished";

        public StartAppFinishedEvent()
        {
        }
    }

    public class StopAppEvent : POSEvent
    {
        public const int EventType = POSEventType.StopApp;

        public override int Type => EventType;
        public override string Name => "StopApp";

        public StopAppEvent()
        {
        }
    }

    public class LoadBrandEvent : POSEvent
    {
        public const int EventType = POSEventType.LoadBrand;

        public override int Type => EventType;
        public override string Name => "LoadBrand";

        public LoadBrandEvent()
        {
        }
    }

    public class BrandInfoEvent : POSEvent
    {
        public const int EventType = POSEventType.BrandInfo;

        public override int Type => EventType;
        public override string Name => "BrandInfo";

        /// <summary>
        /// Brand is set once by the constructor and cannot be replaced afterwards, since its setter
        /// is private.
        /// </summary>
        public IBrandPlugin Brand { get; private set; }

        public BrandInfoEvent(IBrandPlugin brand)
        {
            Brand = brand;
        }
    }

    public class MessageRecievedEvent : POSEvent
    {
        public const int EventType = POSEventType.MessageRecieved;

        public override int Type => EventType;
        public override string Name => "MessageRecieved";

        public string Message { get; private set; }
        /// <summary>
        /// The reply to the message; it starts as an error reply so that a message whose handling
        /// failed is still answered.
        /// </summary>
        public string Response { get; set; }

        public MessageRecievedEvent(string message)
        {
            Message = message;
            // The preset is built from an empty item list and the status text error, then turned
            // into a string by ToJson. Response therefore always holds a string, even if nothing
            // assigns it later.
            Response = new QueueTransactionResponse(new List<QueueTransactionResponseItem>(), "error").ToJson(false, false);
        }
    }

    public class MessageSendEvent : POSSendEvent
    {
        public const int EventType = POSEventType.MessageSend;

        public override int Type => EventType;
        public override string Name => "MessageSend";

        public string Id { get; private set; }
        public string Message { get; private set; }
        public string Product { get; private set; }
        /// <summary>
        /// Unlike the received-message event, this Response starts null and stays null until
        /// something assigns it.
        /// </summary>
        public string Response { get; set; }

        /// <summary>
        /// productVersion and pluginVersion go only to the POSSendEvent base; this class keeps id,
        /// message and product itself.
        /// </summary>
        public MessageSendEvent(string id, string message, string product, string productVersion, string pluginVersion)
            : base(productVersion, pluginVersion)
        {
            Id = id;
            Message = message;
            Product = product;
        }
    }

    public class TransactionRecievedEvent : POSEvent
    {
        public const int EventType = POSEventType.TransactionRecieved;

        public override int Type => EventType;
        public override string Name => "TransactionRecieved";

        public QueueTransaction Transaction { get; private set; }
        /// <summary>
        /// The constructor leaves Response null, so readers must allow for a transaction that was
        /// never answered.
        /// </summary>
        public QueueTransactionResponse Response { get; set; }

        public TransactionRecievedEvent(QueueTransaction transaction)
        {
            Transaction = transaction;
        }
    }

    public class TransactionSendEvent : POSSendEvent
    {
        public const int EventType = POSEventType.TransactionSend;

        public override int Type => EventType;
        public override string Name => "TransactionSend";

        public string Id { get; private set; }
        public string Product { get; private set; }
        public QueueTransaction Transaction { get; private set; }
        public QueueTransactionResponse Response { get; set; }

        /// <summary>
        /// The argument order differs from MessageSendEvent: productVersion comes before the
        /// transaction here, and pluginVersion is last in both. Mixing them up would compile,
        /// because most of the parameters are strings.
        /// </summary>
        public TransactionSendEvent(string id, string product, string productVersion, QueueTransaction transaction, string pluginVersion)
            : base(productVersion, pluginVersion)
        {
            Id = id;
            Product = product;
            Transaction = transaction;
        }
    }

    public class OrderUpsertEvent : POSEvent
    {
        public const int EventType = POSEventType.OrderUpsert;

        public override int Type => EventType;
        public override string Name => "OrderUpsert";

        public Order Order { get; private set; }
        public QueueTransactionResponseItem Response { get; set; }

        public OrderUpsertEvent(Order order)
        {
            Order = order;
            // A fresh empty response item is made up front, so code can write into Response
            // without a null check.
            Response = new QueueTransactionResponseItem();
        }
    }

    public class OrderPassthroughEvent : POSEvent
    {
        public const int EventType = POSEventType.OrderPassthrough;

        public override int Type => EventType;
        public override string Name => "OrderPassthrough";

        public string Action { get; private set; }
        public Order Order { get; private set; }
        public QueueTransactionResponseItem Response { get; set; }

        public OrderPassthroughEvent(string action, Order order)
        {
            Action = action;
            Order = order;
            // The preset item carries the action and the order with the fixed string order, the
            // same shape the POS passthrough builds with pos. The last argument is null in both.
            Response = new QueueTransactionResponseItem(action, order, "order", null);
        }
    }

    public class OrderStatusChangeEvent : POSSendEvent
    {
        public const int EventType = POSEventType.OrderStatusChange;

        public override int Type => EventType;
        public override string Name => "OrderStatusChange";

        public OrderStatusChangeRequest Change { get; private set; }
        public string Id { get; private set; }
        /// <summary>
        /// True when the change is new and has to be stored before it is sent.
        /// </summary>
        public bool InsertChange { get; private set; }
        public string Product { get; private set; }
        public BrandResult Response { get; set; }

        /// <summary>
        /// InsertChange is only stored as given; this class carries it but does not act on it.
        /// </summary>
        public OrderStatusChangeEvent(OrderStatusChangeRequest change, bool insertChange, string id, string product, string productVersion, string pluginVersion)
            : base(productVersion, pluginVersion)
        {
            Change = change;
            InsertChange = insertChange;
            Id = id;
            Product = product;
            // Response starts as an empty BrandResult rather than null.
            Response = new BrandResult();
        }
    }

    public class ResourcePassthroughEvent : POSEvent
    {
        public const int EventType = POSEventType.ResourcePassthrough;

        public override int Type => EventType;
        public override string Name => "ResourcePassthrough";

        public QueueTransactionItem Resource { get; private set; }
        public QueueTransactionResponseItem Response { get; set; }

        public ResourcePassthroughEvent(QueueTransactionItem resource)
        {
            Resource = resource;
            // The response item is built from the same resource the event carries.
            Response = new QueueTransactionResponseItem(resource);
        }
    }

    public class POSLoginEvent : POSEvent
    {
        public const int EventType = POSEventType.POSLogin;

        public override int Type => EventType;
        public override string Name => "POSLogin";

        public AuthenticateParameters Authenticate { get; private set; }
        /// <summary>
        /// This event and the POS query, check and payment events after it leave Response null
        /// until something assigns it.
        /// </summary>
        public AuthenticateResponse Response { get; set; }

        public POSLoginEvent(AuthenticateParameters authenticate)
        {
            Authenticate = authenticate;
        }
    }

    public class POSQueryCheckEvent : POSEvent
    {
        public const int EventType = POSEventType.POSQueryCheck;

        public override int Type => EventType;
        public override string Name => "POSQueryCheck";

        public CheckQueryParameters Query { get; private set; }
        public CheckQueryResponse Response { get; set; }

        public POSQueryCheckEvent(CheckQueryParameters query)
        {
            Query = query;
        }
    }

    public class POSQueryPaymentEvent : POSEvent
    {
        public const int EventType = POSEventType.POSQueryPayment;

        public override int Type => EventType;
        public override string Name => "POSQueryPayment";

        public CheckQueryPaymentParameters Query { get; private set; }
        public CheckQueryPaymentResponse Response { get; set; }

        public POSQueryPaymentEvent(CheckQueryPaymentParameters query)
        {
            Query = query;
        }
    }

    public class POSQuerySaleEvent : POSEvent
    {
        public const int EventType = POSEventType.POSQuerySale;

        public override int Type => EventType;
        public override string Name => "POSQuerySale";

        public SaleQueryParameters Query { get; private set; }
        public SaleQueryResponse Response { get; set; }

        public POSQuerySaleEvent(SaleQueryParameters query)
        {
            Query = query;
        }
    }

    public class POSStartCheckEvent : POSEvent
    {
        public const int EventType = POSEventType.POSStartCheck;

        public override int Type => EventType;
        public override string Name => "POSStartCheck";

        public CheckStart Start { get; private set; }
        public CheckStartResponse Response { get; set; }

        public POSStartCheckEvent(CheckStart start)
        {
            Start = start;
        }
    }

    public class POSAddItemEvent : POSEvent
    {
        public const int EventType = POSEventType.POSAddItem;

        public override int Type => EventType;
        public override string Name => "POSAddItem";

        public CheckAdd Add { get; private set; }
        public CheckAddItemResponse Response { get; set; }

        public POSAddItemEvent(CheckAdd add)
        {
            Add = add;
        }
    }

    public class POSAddPaymentEvent : POSEvent
    {
        public const int EventType = POSEventType.POSAddPayment;

        public override int Type => EventType;
        public override string Name => "POSAddPayment";

        public CheckPayment Payment { get; private set; }
        public CheckPaymentResponse Response { get; set; }

        public POSAddPaymentEvent(CheckPayment payment)
        {
            Payment = payment;
        }
    }

    public class POSReorderItemEvent : POSEvent
    {
        public const int EventType = POSEventType.POSReorderItem;

        public override int Type => EventType;
        public override string Name => "POSReorderItem";

        public CheckReorderItemParameters Reorder { get; private set; }
        public CheckReorderItemResponse Response { get; set; }

        public POSReorderItemEvent(CheckReorderItemParameters reorder)
        {
            Reorder = reorder;
        }
    }

    public class POSPassthroughEvent : POSEvent
    {
        public const int EventType = POSEventType.POSPassthrough;

        public override int Type => EventType;
        public override string Name => "POSPassthrough";

        public string Action { get; private set; }
        /// <summary>
        /// Params is typed object, so any parameter shape passes through; the constructor hands it
        /// unchanged to the preset response.
        /// </summary>
        public object Params { get; private set; }
        public QueueTransactionResponseItem Response { get; set; }

        public POSPassthroughEvent(string action, object parameters)
        {
            Action = action;
            Params = parameters;
            Response = new QueueTransactionResponseItem(action, parameters, "pos", null);
        }
    }

    public class POSResyncEvent : POSEvent
    {
        public const int EventType = POSEventType.POSResync;

        public override int Type => EventType;
        public override string Name => "POSResync";

        /// <summary>
        /// Parameters is null when the parameterless constructor was used.
        /// </summary>
        public Sync Parameters { get; private set; }
        public QueueTransactionResponseItem Response { get; set; }

        /// <summary>
        /// A resync of every resource.
        /// </summary>
        public POSResyncEvent()
            : this(null)
        {
        }

        /// <summary>
        /// Response is always a new empty item, whether or not parameters were given.
        /// </summary>
        public POSResyncEvent(Sync parameters)
        {
            Parameters = parameters;
            Response = new QueueTransactionResponseItem();
        }
    }
}

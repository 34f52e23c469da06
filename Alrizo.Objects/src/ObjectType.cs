namespace Alrizo.Objects
{
    /// <summary>
    /// List of object types of an object.
    /// </summary>
    public class ObjectType
    {
        #region Constants

        /// <summary>
        /// No object type.
        /// </summary>
        public const string None = "none";

        /// <summary>
        /// An address.
        /// </summary>
        public const string Address = "address";

        /// <summary>
        /// A cash transaction object.
        /// </summary>
        public const string CashTransaction = "cashTransaction";

        /// <summary>
        /// A customer.
        /// </summary>
        public const string Customer = "customer";

        /// <summary>
        /// A department.
        /// </summary>
        public const string Department = "department";

        /// <summary>
        /// A discount.
        /// </summary>
        public const string Discount = "discount";

        /// <summary>
        /// An employee.
        /// </summary>
        public const string Employee = "employee";

        /// <summary>
        /// An item.
        /// </summary>
        public const string Item = "item";

        /// <summary>
        /// An item modifier group.
        /// </summary>
        public const string ItemModifierGroup = "itemModifierGroup";

        /// <summary>
        /// An item modifier.
        /// </summary>
        public const string ItemModifier = "itemModifier";

        /// <summary>
        /// An item price.
        /// </summary>
        public const string ItemPrice = "itemPrice";

        /// <summary>
        /// A list of item prices.
        /// </summary>
        public const string ItemPrices = "itemPrices";

        /// <summary>
        /// An item tax.
        /// </summary>
        public const string ItemTax = "itemTax";

        /// <summary>
        /// A job.
        /// </summary>
        public const string Job = "job";

        /// <summary>
        /// A media type.
        /// </summary>
        public const string MediaType = "mediaType";

        /// <summary>
        /// A menu.
        /// </summary>
        public const string Menu = "menu";

        /// <summary>
        /// An order.
        /// </summary>
        public const string Order = "order";

        /// <summary>
        /// An order coupon.
        /// </summary>
        public const string OrderCoupon = "orderCoupon";

        /// <summary>
        /// An order item.
        /// </summary>
        public const string OrderItem = "orderItem";

        /// <summary>
        /// An order item group.
        /// </summary>
        public const string OrderItemGroup = "orderItemGroup";

        /// <summary>
        /// An order payment.
        /// </summary>
        public const string OrderPayment = "orderPayment";

        /// <summary>
        /// An order payment card.
        /// </summary>
        public const string OrderPaymentCard = "orderPaymentCard";

        /// <summary>
        /// An order payment gateway data.
        /// </summary>
        public const string OrderPaymentGatewayData = "orderPaymentGatewayData";

        /// <summary>
        /// An order payment transaction.
        /// </summary>
        public const string OrderPaymentTransaction = "orderPaymentTransaction";

        /// <summary>
        /// An order status change request.
        /// </summary>
        public const string OrderStatusChangeRequest = "orderStatusChangeRequest";

        /// <summary>
        /// An order status change response.
        /// </summary>
        public const string OrderStatusChangeResponse = "orderStatusChangeResponse";

        /// <summary>
        /// A queue transaction.
        /// </summary>
        public const string QueueTransaction = "queueTransaction";

        /// <summary>
        /// A queue transaction item.
        /// </summary>
        public const string QueueTransactionItem = "queueTransactionItem";

        /// <summary>
        /// A revenue center.
        /// </summary>
        public const string RevenueCenter = "revenueCenter";

        /// <summary>
        /// A revenue class.
        /// </summary>
        public const string RevenueClass = "revenueClass";

        /// <summary>
        /// A sale.
        /// </summary>
        public const string Sale = "sale";

        /// <summary>
        /// A schedule.
        /// </summary>
        public const string Schedule = "schedule";

        /// <summary>
        /// A section.
        /// </summary>
        public const string Section = "section";

        /// <summary>
        /// A table.
        /// </summary>
        public const string Table = "table";

        /// <summary>
        /// A tax.
        /// </summary>
        public const string Tax = "tax";

        /// <summary>
        /// A timecard.
        /// </summary>
        public const string Timecard = "timecard";

        #endregion Constants
    }
}

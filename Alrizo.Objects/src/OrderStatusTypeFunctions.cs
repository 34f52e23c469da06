/*
 * Converts an OrderStatusType value into a fixed text label through an extension method, so
 * callers can write status.GetString().
 */
namespace Alrizo.Objects
{
    /// <summary>
    /// Public extensions to the OrderStatusType enumerator.
    /// </summary>
    public static class OrderStatusTypeFunctions
    {
        /// <summary>
        /// Returns a friendly string for the order status type.
        /// </summary>
        /// <param name="type">The order status type to convert.</param>
        public static string GetString(this OrderStatusType type)
        {
            // Starts empty, but every path through the switch assigns it, so the empty string is
            // never returned.
            string result = "";
            switch (type)
            {
                // Each listed case gives the same text as the member it names; for example,
                // Confirmed gives "Confirmed".
                case OrderStatusType.Anticipated:
                    result = "Anticipated";
                    break;
                case OrderStatusType.Cancelled:
                    result = "Cancelled";
                    break;
                case OrderStatusType.ConfirmationPending:
                    result = "ConfirmationPending";
                    break;
                case OrderStatusType.Confirmed:
                    result = "Confirmed";
                    break;
                case OrderStatusType.Fulfilled:
                    result = "Fulfilled";
                    break;
                case OrderStatusType.OutForDelivery:
                    result = "OutForDelivery";
                    break;
                case OrderStatusType.ReadyForConfirmation:
                    result = "ReadyForConfirmation";
                    break;
                case OrderStatusType.ReadyForPickup:
                    result = "ReadyForPickup";
                    break;
                case OrderStatusType.Rejected:
                    result = "Rejected";
                    break;
                // Any value without its own case, such as an integer cast to OrderStatusType that
                // matches no listed member, gives "Unknown" rather than the number that ToString
                // would show.
                default:
                    result = "Unknown";
                    break;
            }
            return result;
        }
    }
}

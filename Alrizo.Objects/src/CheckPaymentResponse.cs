namespace Alrizo.Objects {
    /// <summary>Represents the return object for adding a payment.</summary>
    /// <seealso cref="Alrizo.Objects.CheckActionResponse" />
    public class CheckPaymentResponse : CheckActionResponse {
        /// <summary>Constructor that creates a new CheckPaymentResponse.</summary>
        public CheckPaymentResponse() {
            // Action names the operation this response answers, here "addPayment". Each
            // CheckActionResponse subclass sets its own fixed value.
            Action = "addPayment";
        }
    }
}

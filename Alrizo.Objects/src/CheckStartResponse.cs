namespace Alrizo.Objects {
    /// <summary>Represents the return object for starting a check.</summary>
    /// <seealso cref="Alrizo.Objects.CheckActionResponse" />
    public class CheckStartResponse : CheckActionResponse {
        /// <summary>Constructor that creates a new CheckStartResponse.</summary>
        public CheckStartResponse() {
            // This identifies the response as belonging to the "startCheck" action.
            Action = "startCheck";
        }
    }
}

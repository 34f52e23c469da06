namespace Alrizo.Objects {
    /// <summary>Represents the return object for reordering an item.</summary>
    /// <seealso cref="Alrizo.Objects.CheckActionResponse" />
    public class CheckReorderItemResponse : CheckActionResponse {
        /// <summary>Constructor that creates a new CheckReorderItemResponse.</summary>
        public CheckReorderItemResponse() {
            // This identifies the response as belonging to the "reorderItem" action.
            Action = "reorderItem";
        }
    }
}

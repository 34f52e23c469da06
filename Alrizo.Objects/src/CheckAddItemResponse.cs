using Newtonsoft.Json;

namespace Alrizo.Objects
{
    /// <summary>
    /// An object used for returning the response of an add item action.
    /// </summary>
   public class CheckAddItemResponse : CheckActionResponse
    {
		/// <summary>
		/// Initializes a new instance of the <see cref="CheckAddItemResponse"/> class.
		/// </summary>
		public CheckAddItemResponse()
		{
			// Action has an internal setter and no JsonProperty, so it names the operation in code
			// but is never written to JSON.
			this.Action = "addItem";
		}
	}
}

using System.Collections.Generic;
using System.ComponentModel;
using Newtonsoft.Json;

namespace Alrizo.Objects
{
	/// <summary>
	/// A model for an item to be added to a check.
	/// </summary>
	[JsonObject(MemberSerialization.OptIn)]
	public class CheckAddItem : MetaDataModel<CheckAddItem>
	{
		/// <summary>
		/// Starts with an empty list so that a new item has no null modifier sets; the setter may
		/// still assign null.
		/// </summary>
		private List<CheckAddItemModifierSet> _modifierSets = new List<CheckAddItemModifierSet>();

		/// <summary>
		/// Initializes a new instance of the <see cref="CheckAddItem"/> class.
		/// </summary>
		public CheckAddItem() : base("")
		{
		}

		/// <summary>
		/// Gets or sets the guest the item goes with.
		/// </summary>
		/// <value>The guest.</value>
		[JsonProperty]
		[DisplayName("Guest")]
		[Description("The guest this item goes with.")]
		public string Guest { get; set; }

		/// <summary>
		/// Gets or sets the unique indentifier that identifies this item on the pos.
		/// </summary>
		/// <value>The item identifier.</value>
		[JsonProperty(Required = Required.Always)]
		[DisplayName("ItemId")]
		[Description("The unique identifier that identifies the item on its source POS.")]
		public string ItemId { get; set; }

		/// <summary>
		/// Gets or sets the quantity ordered of the item.
		/// </summary>
		/// <value>The quantity.</value>
		[JsonProperty(Required = Required.Always)]
		[DisplayName("Quantity")]
		[Description("The quantity order for this item.")]
		public decimal Quantity { get; set; }

		/// <summary>
		/// Gets or sets the special requests for this item should come.
		/// </summary>
		/// <value>The special request notes.</value>
		[JsonProperty]
		[DisplayName("SpecialRequest")]
		[Description("Any special request of this item.")]
		public string SpecialRequest { get; set; }

		/// <summary>
		/// Gets or sets the overridden price of this item.
		/// </summary>
		/// <value>The overridden price.</value>
		[JsonProperty]
		[DisplayName("OverridePrice")]
		[Description("Override the Price of an Item.")]
		public int OverridePrice { get; set; }

		/// <summary>
		/// Gets or sets the modifier sets for this item.
		/// </summary>
		/// <value>The modifier sets.</value>
		[JsonProperty]
		[DisplayName("ModifierSets")]
		[Description("The modifier sets for this item.")]
		public List<CheckAddItemModifierSet> ModifierSets
		{
			// An explicit null in the JSON replaces the default list with null, and callers have
			// to allow for that.
			get { return _modifierSets; }
			set { _modifierSets = value; }
		}
	}
}

using System.Collections.Generic;
using System.ComponentModel;
using Newtonsoft.Json;

namespace Alrizo.Objects
{
	/// <summary>
	/// A model for item modifier being added to a check.
	/// </summary>
	[JsonObject(MemberSerialization.OptIn)]
	public class CheckAddItemModifier : MetaDataModel<CheckAddItemModifier>
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="CheckAddItemModifier"/> class.
		/// </summary>
		public CheckAddItemModifier() : base("")
		{
		}

		/// <summary>
		/// Gets or sets the unique indentifier that identifies this modifier on the pos.
		/// </summary>
		/// <value>The modifier identifier.</value>
		[JsonProperty(Required = Required.Always)]
		[DisplayName("ModifierId")]
		[Description("The unique identifier that indentifies the modifier on its source POS.")]
		public string ModifierId { get; set; }

		/// <summary>
		/// Gets or sets the nested modifier sets for this modifier.
		/// </summary>
		/// <value>The modifier sets.</value>
		[JsonProperty]
		[DisplayName("NestedModifierSets")]
		[Description("The nested modifier sets for this modifier.")]
		public List<CheckAddItemModifierSet> NestedModifierSets { get; set; }

		/// <summary>
		/// Gets or sets the quantity ordered of the modifier.
		/// </summary>
		/// <value>The quantity.</value>
		[JsonProperty(Required = Required.Always)]
		[DisplayName("Quantity")]
		[Description("The quantity order for this modifier.")]
		public decimal Quantity { get; set; }
	}
}

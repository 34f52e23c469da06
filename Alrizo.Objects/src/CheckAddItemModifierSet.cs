using System.Collections.Generic;
using System.ComponentModel;
using Newtonsoft.Json;

namespace Alrizo.Objects
{
	/// <summary>
	/// A model for item modifier set being added to a check.
	/// </summary>
	[JsonObject(MemberSerialization.OptIn)]
	public class CheckAddItemModifierSet : MetaDataModel<CheckAddItemModifierSet>
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="CheckAddItemModifierSet"/> class.
		/// </summary>
		public CheckAddItemModifierSet() : base("")
		{
		}

		/// <summary>
		/// Gets or sets the unique indentifier that identifies this modifier set on the pos.
		/// </summary>
		/// <value>The modifier set identifier.</value>
		[JsonProperty(Required = Required.Always)]
		[DisplayName("ModifierSetId")]
		[Description("The unique identifier that identifies the modifier set on its source POS.")]
		public string ModifierSetId { get; set; }

		/// <summary>
		/// Gets or sets the modifiers for this modifier set.
		/// </summary>
		/// <value>The modifier.</value>
		[JsonProperty(Required = Required.Always)]
		[DisplayName("Modifiers")]
		[Description("The list of modifiers for this modifier set.")]
		public List<CheckAddItemModifier> Modifiers { get; set; } = new List<CheckAddItemModifier>();
	}
}

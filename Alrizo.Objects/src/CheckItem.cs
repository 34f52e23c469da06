using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;

namespace Alrizo.Objects
{
    /// <summary>
    /// A check item object.
    /// </summary>
	[JsonObject(MemberSerialization.OptIn)]
	public class CheckItem : MetaDataModel<CheckItem>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="CheckItem"/> class.
        /// </summary>
        public CheckItem() : this("", "", 0, 0)
        {
        }

		/// <summary>
		/// Initializes a new instance of the <see cref="CheckItem"/> class.
		/// </summary>
		/// <param name="modifiers">Item modifiers.</param>
		/// <param name="name">Item's name.</param>
		/// <param name="price">Item's price.</param>
		/// <param name="quantity">Item's quantity.</param>
		protected CheckItem(string modifiers, string name, int price, decimal quantity)
		{
			// Goes through the Modifiers setter, which splits the text into separate entries with
			// generated ids.
			Modifiers = modifiers;
			Name = name;
			Price = price;
			Quantity = quantity;
		}

        /// <summary>
        /// Gets or sets the guest this item is associated with.
        /// </summary>
        /// <value>The guest.</value>
       [JsonProperty]
        [DisplayName("Guest")]
        [Description("Gues this item is associated with.")]
        public string Guest { get; set; }

		/// <summary>
		/// Keyed by modifier id; the values are the names that the Modifiers string joins and
		/// splits.
		/// </summary>
		private Dictionary<string, string> _modifiers = new Dictionary<string, string>();

        /// <summary>
        /// Gets or sets the comma delimited list of modifiers.
        /// </summary>
        /// <value>The modifiers.</value>
        [JsonProperty]
        [DisplayName("Modifiers")]
        [Description("A comma delimited list of the item's modifiers.")]
		public string Modifiers 
		{
			get 
			{
				string modifiers = "";

				// The output order follows Dictionary enumeration, which is usually insertion
				// order but not guaranteed once entries have been removed.
				foreach (string modifier in _modifiers.Values)
				{
					// A separator is added only after text already exists, so "a", "b" becomes "a,
					// b".
					if (!string.IsNullOrEmpty(modifiers))
					{
						modifiers += ", ";
					}

					modifiers += modifier;
				}

				return modifiers;
			}

			set 
			{
				string[] modifierList = null;

				// Assigning the string replaces every existing modifier, including those added
				// with explicit ids.
				ClearModifiers();

				if (!string.IsNullOrEmpty(value))
				{
					// Names that contain commas cannot survive a round trip, because they are
					// split into separate modifiers.
					modifierList = value.Split(',');
					if (modifierList != null && modifierList.Length > 0)
					{
						foreach (string modifier in modifierList)
						{
							if (!string.IsNullOrEmpty(modifier))
							{
								string modifierTrimmed = modifier.Trim();
								// Entries that are blank once trimmed are dropped, so " a, ,b "
								// gives "a" and "b".
								if (!string.IsNullOrEmpty(modifierTrimmed))
								{
									AddModifier(modifierTrimmed);
								}
							}
						}
					}
				}
			}
		}

        /// <summary>
        /// Gets or sets the item's ID.
        /// </summary>
        /// <value>The item identifier.</value>
        [JsonProperty(Required = Required.Always)]
		[DisplayName("ItemId")]
		[Description("Reference to item.")]
		public string ItemId { get; set; }

		/// <summary>
		/// Gets or sets the item's name.
		/// </summary>
		/// <value>The name.</value>
		[JsonProperty]
		[DisplayName("Name")]
		[Description("The name of the item.")]
		public string Name { get; set; }

		/// <summary>
		/// Gets or sets the item's price.
		/// </summary>
		/// <value>The price.</value>
		[JsonProperty]
		[DisplayName("Price")]
		[Description("The Item's price.")]
		public int Price { get; set; }

		/// <summary>
		/// Gets or sets the item's quantity.
		/// </summary>
		/// <value>The quantity.</value>
		[JsonProperty]
		[DisplayName("Quantity")]
		[Description("The quantity of the item on the check.")]
		public decimal Quantity { get; set; }

        /// <summary>
        /// Gets or sets special instructions for this item.
        /// </summary>
        /// <value>The special request.</value>
        [JsonProperty]
        [DisplayName("SpecialRequest")]
        [Description("Special instructions for this item.")]
        public string SpecialRequest { get; set; }

        /// <summary>
        /// Gets or sets overrides the sale price for this item.
        /// </summary>
        /// <value>The overridden price.</value>
        [JsonProperty]
        [DisplayName("OverridePrice")]
        [Description("Override the Price of an Item .")]
        public int OverridePrice { get; set; }

        /// <summary>
        /// Gets or sets the list of modifier groups added to this item.
        /// </summary>
        [JsonProperty]
        [DisplayName("ModifierGroups")]
        [Description("List of modifier groups for this item.")]
        public List<CheckItemModifierGroup> ModifierGroups { get; set; } = new List<CheckItemModifierGroup>();

        #region Modifier Methods

        /// <summary>
        /// Adds the modifer.
        /// </summary>
        /// <returns>The modifer's ID.</returns>
        /// <param name="modifier">Modifier.</param>
        public string AddModifier(string modifier)
		{
			// Each name gets a new GUID, so duplicate names are kept as separate modifiers.
			string id = Guid.NewGuid().ToString();
			AddModifier(id, modifier);
			return id;
		}
		
		/// <summary>
		/// Adds the modifier.
		/// </summary>
		/// <param name="id">Identifier.</param>
		/// <param name="modifier">Modifier.</param>
		public void AddModifier(string id, string modifier)
		{
			// Dictionary.Add throws ArgumentException on a duplicate id and ArgumentNullException
			// on a null id.
			_modifiers.Add(id, modifier);
        }

        /// <summary>
        /// Adds a modifier group to this item.
        /// </summary>
        /// <param name="modifierGroupToAdd">the modifier group that should be added.</param>
        public void AddModifierGroup(CheckItemModifierGroup modifierGroupToAdd)
        {
            CheckItemModifierGroup previousModifierGroup = null;

            // A null group is ignored without an error.
            if (modifierGroupToAdd != null)
            {
                // Groups are matched by Name alone, so a second group with the same name merges
                // into the first, and its ItemModifierId is dropped.
                previousModifierGroup = GetModifierGroup(modifierGroupToAdd.Name);
                if (previousModifierGroup != null)
                {
                    foreach (var modifier in modifierGroupToAdd.Modifiers)
                    {
                        // Merged modifiers are appended, so duplicates inside a group are not
                        // removed.
                        previousModifierGroup.AddModifier(modifier);
                    }
                }
                else
                {
                    ModifierGroups.Add(modifierGroupToAdd);
                }
            }
        }

        /// <summary>
        /// Adds a list of modifiers to this item.
        /// </summary>
        /// <param name="modifiers">Modifiers to add.</param>
        public void AddModifiers(params string[] modifiers)
		{
			// A null or empty array adds nothing.
			if (modifiers != null && modifiers.Length > 0)
			{
				foreach (string modifier in modifiers)
				{
					AddModifier(modifier);
				}
			}
		}

		/// <summary>
		/// Clears the modifiers.
		/// </summary>
		public void ClearModifiers()
		{
			_modifiers.Clear();
		}

		/// <summary>
		/// Gets a modifier by index.
		/// </summary>
		/// <returns>The modifier.</returns>
		/// <param name="index">Index.</param>
		public string GetModifier(int index)
		{
			string name = "";

			try
			{
				// ElementAt follows the enumeration order of the dictionary, the same order the
				// Modifiers getter uses.
				name = _modifiers.ElementAt(index).Value;
			}
			catch (Exception)
			{
				// An index out of range returns an empty string instead of throwing, so a blank
				// name and a missing entry cannot be told apart.
				name = "";
			}

			return name;
		}

		/// <summary>
		/// Gets a modifier by id.
		/// </summary>
		/// <returns>The modifier.</returns>
		/// <param name="id">Identifier.</param>
		public string GetModifier(string id)
		{
			string name = "";

			// A null id makes ContainsKey throw ArgumentNullException.
			if (_modifiers.ContainsKey(id))
			{
				name = _modifiers[id];
			}

			return name;
		}

        /// <summary>
        /// Gets a modifier group by name.
        /// </summary>
        /// <returns>The modifier group.</returns>
        /// <param name="modifierGroup">Modifier group.</param>
        public CheckItemModifierGroup GetModifierGroup(string modifierGroup)
        {
            CheckItemModifierGroup compareModifierGroup = null;
            int index = -1;
            CheckItemModifierGroup returnModifierGroup = null;

            // A probe that carries only the name, because group equality compares Name alone.
            compareModifierGroup = new CheckItemModifierGroup();
            compareModifierGroup.Name = modifierGroup;
            
            // The comparison calls Name.Equals on the stored group, so a stored group with a null
            // Name throws here.
            index = ModifierGroups.IndexOf(compareModifierGroup);
            if (index >= 0)
            {
                returnModifierGroup = ModifierGroups[index];
            }

            return returnModifierGroup;
        }

        /// <summary>
        /// Gets the modifiers name list.
        /// </summary>
        /// <returns>The modifiers.</returns>
        public Dictionary<string, string>.ValueCollection GetModifiers()
        {
            // A live view of the dictionary values, so later additions or removals show up in it.
            return _modifiers.Values;
        }

        /// <summary>
        /// Gets the modifier count.
        /// </summary>
        /// <returns>The count.</returns>
        public int ModifierCount()
        {
            return _modifiers.Count;
        }

        /// <summary>
        /// Removes a specific modifier.
        /// </summary>
        /// <returns><c>true</c>, if modifier was removed <c>false</c> otherwise.</returns>
        /// <param name="id">Identifier.</param>
        public bool RemoveModifier(string id)
		{
			return _modifiers.Remove(id);
        }

        #endregion
    }
}

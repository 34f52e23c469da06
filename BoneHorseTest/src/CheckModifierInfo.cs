using Alrizo.Objects;
using System;

namespace BoneHorseTest
{
    /// <summary>
    /// A modifier row shown under its item; it has no CheckItem of its own, so it cannot be
    /// selected.
    /// </summary>
    public class CheckModifierInfo : CheckItemInfo
    {
        #region - Private Members -

        #endregion

        #region - Private Methods -

        #endregion

        #region - Protected Members -

        #endregion

        #region - Protected Methods -

        #endregion

        #region - Public Properties -

        /// <summary>AllowSelection</summary>
        public override bool AllowSelection
        {
            get { return false; }
        }

        /// <summary>ModifierName</summary>
        public string ModifierName { get; private set; }

        #endregion

        #region - Public Methods -

        /// <summary>Initializes a new instance of the <see cref="CheckModifierInfo" /> class.</summary>
        public CheckModifierInfo(string name)
            : base(null)
        {
            // store the modifier name
            ModifierName = name;
        }

        /// <summary>Prints the CheckItem information for the ListBox display</summary>
        public override string ToString()
        {
            // Blank quantity and price columns keep the modifier name lined up under the item name
            // column.
            return String.Format("{0,-3} {1,-20} {2,10}", "", ModifierName, "");
        }
        #endregion
    }
}

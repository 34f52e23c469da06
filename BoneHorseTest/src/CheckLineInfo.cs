using Alrizo.Objects;
using System;

namespace BoneHorseTest
{
    /// <summary>
    /// A separator row with no CheckItem behind it, drawn as a run of dashes that cannot be
    /// selected.
    /// </summary>
    public class CheckLineInfo : CheckItemInfo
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
            // Separator rows never carry an item, so selection is refused.
            get { return false; }
        }

        /// <summary>Width</summary>
        public int Width { get; private set; }

        #endregion

        #region - Public Methods -

        /// <summary>Initializes a new instance of the <see cref="CheckLineInfo" /> class.</summary>
        public CheckLineInfo()
            : base(null)
        {
            // set default width
            Width = 35;
        }

        /// <summary>Prints the CheckItem information for the ListBox display</summary>
        public override string ToString()
        {
            // Width is set to 35 in the constructor, giving a line of 35 dashes, matching the
            // 3+1+20+1+10 columns of an item row.
            return new String('—', Width);
        }
        #endregion
    }
}

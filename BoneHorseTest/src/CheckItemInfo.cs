using Alrizo.Objects;
using System;

namespace BoneHorseTest
{
    /// <summary>
    /// Base row for the check item list; subclasses override AllowSelection to mark rows that only
    /// decorate the list and should not be picked.
    /// </summary>
    public class CheckItemInfo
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
        public virtual bool AllowSelection
        {
            get { return true; }
        }

        /// <summary>CheckItem</summary>
        public CheckItem CheckItem { get; private set; }

        #endregion

        #region - Public Methods -

        /// <summary>Initializes a new instance of the <see cref="CheckItemInfo" /> class.</summary>
        public CheckItemInfo(CheckItem checkItem)
        {
            // store the CheckItem
            CheckItem = checkItem;
        }

        /// <summary>Prints the CheckItem information for the ListBox display</summary>
        public override string ToString()
        {
            // default to blank if no Check is set
            string info = "";

            // if we have a Check
            if (CheckItem != null)
            {
                // The line amount is unit price times quantity in hundredths, so price 250 with
                // quantity 3 shows $7.50; a large product can overflow int.
                info = String.Format("{0,-3} {1,-20} {2,10}", CheckItem.Quantity, CheckItem.Name, Converter.IntToCurrency((int)(CheckItem.Price * CheckItem.Quantity)));
            }

            return info;
        }
        #endregion
    }
}

using Alrizo.Objects;
using System;
using System.Collections.Generic;
using System.Linq;

namespace BoneHorseTest
{
    /// <summary>
    /// Wraps one Check for a list box row and keeps its payments alongside; the payments list is
    /// created in the constructor, so it is never null.
    /// </summary>
    public class CheckInfo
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

        /// <summary>Checks</summary>
        public Check Check { get; set; }

        /// <summary>Payments</summary>
        public List<CheckPayment> Payments { get; private set; }

        #endregion

        #region - Public Methods -

        /// <summary>Initializes a new instance of the <see cref="CheckInfo" /> class.</summary>
        public CheckInfo(Check check)
        {
            // store the check
            Check = check;

            // initialize the payments list
            Payments = new List<CheckPayment>();
        }

        /// <summary>Adds a single CheckPayment to the collection</summary>
        /// <param name="payment">CheckPayment</param>
        public void AddPayment(CheckPayment payment)
        {
            // Duplicates and null are not checked; the same payment can be added twice.
            Payments.Add(payment);
        }

        /// <summary>Clears the items from the collection</summary>
        public void ClearPayments()
        {
            Payments.Clear();
        }

        /// <summary>Prints the Check information for the ListBox display</summary>
        public override string ToString()
        {
            // default to (Empty) if no Check is set
            string info = "Empty";

            // if we have a Check
            if (Check != null)
            {
                // Order is left-aligned in 6 columns, total in 10 and amount due right-aligned in
                // 10; both amounts are hundredths, so 1250 shows as $12.50.
                info = String.Format("{0,-6} {1,-10:C} {2,10:C}", Check.Order, Converter.IntToCurrency(Check.Total), Converter.IntToCurrency(Check.AmountDue));
            }

            return info;
        }
        #endregion
    }
}

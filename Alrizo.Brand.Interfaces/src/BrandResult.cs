/*
 * Collects the outcome of a brand operation: an overall error flag and message, plus a list of
 * per-resource BrandResultItem entries. Queue response items are wrapped in BrandResultItem, which
 * works out each entry's own error state.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;

using Alrizo.Objects;

namespace Alrizo.Brand.Interfaces
{
   public class BrandResult
   {
      #region Properties

      /// <summary>
      /// Each failing item's message is followed by "|", so two errors "A" and "B" give "A|B|".
      /// With no failing items the result is an empty string.
      /// </summary>
      public string DetailErrorMessage
      {
         get
         {
            StringBuilder detailBuilder = new StringBuilder();

            foreach (BrandResultItem errorItem in Results.Where(item => item.IsError))
            {
               detailBuilder.Append(errorItem.ErrorMessage + "|");
            }

            return (detailBuilder.ToString());
         }
      }

      public string ErrorMessage { get; private set; }

      public bool IsError { get; private set; }

      /// <summary>
      /// Created once in the constructor and never replaced; entries are added through AddResult.
      /// </summary>
      public List<BrandResultItem> Results { get; }

      #endregion Properties

      #region Methods

      public BrandResult() :
         this("", false)
      {
      }

      protected BrandResult(string errorMessage, bool isError)
      {
         ErrorMessage = errorMessage;
         IsError = isError;

         Results = new List<BrandResultItem>();
      }

      public void AddResult(QueueTransactionResponseItem item)
      {
         AddResult(new BrandResultItem(item));
      }

      public void AddResult(BrandResultItem result)
      {
         Results.Add(result);
      }

      public void SetError(string format, params object[] args)
      {
         // The overall error is separate from item errors: IsError stays false unless SetError is
         // called, even when Results holds failing items.
         ErrorMessage = string.Format(format, args);
         IsError = true;
      }

      #endregion Methods
   }
}

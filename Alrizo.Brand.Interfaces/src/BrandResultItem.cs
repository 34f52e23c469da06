/*
 * Describes one resource result: its action, resource name, parameters as a JsonObject, and an
 * error state. It can be filled from a queue transaction response item. Any status other than "ok"
 * marks the item as an error, and a structured error result is expanded into a detailed message.
 */
using System;

using Alrizo.Objects;

namespace Alrizo.Brand.Interfaces
{
   public class BrandResultItem
   {
      #region Properties

      public string Action { get; set; }

      public string ErrorMessage { get; private set; }

      public bool IsError { get; private set; }

      public JsonObject Params { get; set; }

      public string Resource { get; set; }

      #endregion Properties

      #region Methods

      public BrandResultItem() :
         this("", "", false, null, "")
      {
      }

      public BrandResultItem(QueueTransactionResponseItem item) :
         this("", "", false, null, "")
      {
         SetItem(item);
      }

      protected BrandResultItem(string action, string errorMessage, bool isError, JsonObject parameters, string resource)
      {
         Action = action;
         ErrorMessage = errorMessage;
         IsError = isError;
         Params = parameters;
         Resource = resource;
      }

      public void SetItem(QueueTransactionResponseItem item)
      {
         // A null item leaves the defaults in place: empty strings, null Params and no error.
         if (item == null)
         {
            return;
         }

         Action = item.Action;
         Params = FromJson(item);
         Resource = item.Resource;

         // The comparison is exact and case-sensitive, so "OK" counts as an error.
         if (item.Status == "ok")
         {
            return;
         }

         IsError = true;

         ErrorMessage = item.Status;

         // Without an error-typed result, the message stays as the bare status text.
         if (item.Result != null)
         {
            if (item.Result is QueueTransactionResponseItemError errorItem)
            {
               ErrorMessage = string.Format("[{0}] - Code:[{1}], Name:[{2}], Description:[{3}], Details:[{4}]", item.Status, errorItem.Code, errorItem.Name, errorItem.Description, errorItem.Details);
            }
         }
      }

      private JsonObject FromJson(QueueTransactionResponseItem item)
      {
         // For "rangeDelete" the whole item is converted; for other actions, only its Params,
         // typed by Resource.
         if (item.Action == "rangeDelete")
         {
            return JsonObject.FromJsonItem(item, true);
         }

         return JsonObject.FromJsonType(item.Params, item.Resource);
      }

      #endregion Methods
   }
}

/*
 * Carries the outcome of one POS call: an error flag and message, plus one BrandResultItem whose
 * Resource is always "pos". A caller creates it, then calls SetError or one of the SetPOSResult
 * overloads. Each overload picks the Action name from the response type and stores the response as
 * Params. SetError does not clear POSResult, so a result can hold both an error and a response.
 */
using System;

using Alrizo.Objects;

namespace Alrizo.Brand.Interfaces
{
   public class BrandPOSResult
   {
      #region Properties

      public string ErrorMessage { get; private set; }

      public bool IsError { get; private set; }

      public BrandResultItem POSResult { get; private set; }

      #endregion Properties

      #region Methods

      public BrandPOSResult() :
         this("", false)
      {
      }

      protected BrandPOSResult(string errorMessage, bool isError)
      {
         ErrorMessage = errorMessage;
         IsError = isError;

         // POSResult is created up front, so the SetPOSResult overloads never meet a null item.
         POSResult = new BrandResultItem();
         POSResult.Resource = "pos";
      }

      public void SetError(string format, params object[] args)
      {
         // string.Format throws FormatException when the format names more placeholders than args
         // supplies.
         ErrorMessage = string.Format(format, args);
         IsError = true;
      }

      public void SetPOSResult(AuthenticateResponse authenticateResponse)
      {
         POSResult.Action = "login";
         POSResult.Params = authenticateResponse;
      }

      public void SetPOSResult(CheckQueryResponse queryResponse)
      {
         POSResult.Action = "queryCheck";
         POSResult.Params = queryResponse;
      }

      public void SetPOSResult(CheckQueryPaymentResponse queryPaymentResponse)
      {
         POSResult.Action = "queryPayment";
         POSResult.Params = queryPaymentResponse;
      }

      public void SetPOSResult(CheckActionResponse checkResponse)
      {
         // Unlike the other overloads, the action name comes from the response itself, not from a
         // fixed string.
         POSResult.Action = checkResponse.Action;
         POSResult.Params = checkResponse;
      }

      public void SetPOSResult(SaleQueryResponse saleResponse)
      {
         POSResult.Action = "querySale";
         POSResult.Params = saleResponse;
      }

      #endregion Methods
   }
}

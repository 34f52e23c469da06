/*
 * Contract for a brand plugin that MEF exports through InheritedExport on each implementing class.
 * The Order methods take an order at a given status, and the POS methods take point-of-sale
 * requests and return a BrandPOSResult. Passthrough methods carry an action without a dedicated
 * member. The plugin raises the Send events to hand resources to subscribers, and each handler
 * returns a BrandResult.
 */
namespace Alrizo.Brand.Interfaces
{
   #region <Using Directives>

   using System;
   using System.ComponentModel.Composition;

   using Alrizo.Objects;

   #endregion <Using Directives>

   #region IBrandPlugin Class

   [InheritedExport(typeof(IBrandPlugin))]
   public interface IBrandPlugin
   {
      #region Events

      /// <summary>
      /// Most resources have a pair of events: one for a single object and one for a list, both
      /// with an action string.
      /// </summary>
      event SendCashTransactionHandler SendCashTransaction;
      event SendCashTransactionsHandler SendCashTransactions;
      event SendDepartmentHandler SendDepartment;
      event SendDepartmentsHandler SendDepartments;

      event SendDiscountHandler SendDiscount;
      event SendDiscountsHandler SendDiscounts;
      event SendEmployeeHandler SendEmployee;
      event SendEmployeesHandler SendEmployees;
      event SendItemHandler SendItem;
      event SendItemsHandler SendItems;
      event SendMediaTypeHandler SendMediaType;
      event SendMediaTypesHandler SendMediaTypes;
      /// <summary>
      /// Takes only a change request, with no action string.
      /// </summary>
      event SendOrderStatusChangeHandler SendOrderStatusChange;
      event SendPOSObjectHandler SendPOSObject;
      event SendPOSObjectsHandler SendPOSObjects;

      event SendRevenueCenterHandler SendRevenueCenter;
      event SendRevenueCentersHandler SendRevenueCenters;
      event SendRevenueClassHandler SendRevenueClass;
      event SendRevenueClassesHandler SendRevenueClasses;
      event SendSaleHandler SendSale;
      event SendSalesHandler SendSales;
      event SendScheduleHandler SendSchedule;
      event SendSchedulesHandler SendSchedules;
      event SendTableHandler SendTable;
      event SendTablesHandler SendTables;
      event SendTaxHandler SendTax;
      event SendTaxesHandler SendTaxes;
      event SendTimecardHandler SendTimecard;
      event SendTimecardsHandler SendTimecards;
      event SendTransactionHandler SendTransaction;
      /// <summary>
      /// Identifies a resource type and a date range rather than a resource instance.
      /// </summary>
      event SendDeleteResourceHandler SendDeleteResource;

      #endregion Events

      #region Properties

      string AutoConfirmUserID { get; }

      string AutoConfirmUserName { get; }

      /// <summary>
      /// An HSL value, so its components are already clamped to valid ranges.
      /// </summary>
      HSL CustomDisplayColor { get; }

      string Name { get; }

      string Id { get; }

      string Secret { get; }

      string Version { get; }

      string POSVersion { get; }

      #endregion Properties

      #region Methods

      BrandResult Cleanup();

      BrandResult Initialize();

      bool IsAutoConfirm(Order order);

      bool IsAutoFulfill(Order order);

      void Log(LogType type, string message);

      BrandResult OrderAnticipated(Order order);

      BrandResult OrderCanceled(Order order);

      BrandResult OrderConfirmationPending(Order order);

      BrandResult OrderConfirmed(Order order);

      BrandResult OrderFullfilled(Order order);

      BrandResult OrderOutForDelivery(Order order);

      /// <summary>
      /// The action is a free string, not one of the fixed Order methods.
      /// </summary>
      BrandResult OrderPassthrough(string action, Order order);

      BrandResult OrderReadyForConfirmation(Order order);

      BrandResult OrderReadyForPickup(Order order);

      BrandResult OrderRejected(Order order);

      BrandResult OrderUnknown(Order order);

      BrandPOSResult POSAddItem(CheckAdd add);

      BrandPOSResult POSAddPayment(CheckPayment payment);

      BrandPOSResult POSLogin(AuthenticateParameters authenticate);

      /// <summary>
      /// Parameters are untyped here, so the implementation must check their runtime type.
      /// </summary>
      BrandPOSResult POSPassthrough(string action, object parameters);

      BrandPOSResult POSQueryCheck(CheckQueryParameters query);

      BrandPOSResult POSQueryPayment(CheckQueryPaymentParameters query);

      BrandPOSResult POSQuerySale(SaleQueryParameters query);

      BrandPOSResult POSReorderItem(CheckReorderItemParameters item);


      /// <summary>
      /// Unlike the other POS calls, this returns a BrandResult, which can carry one item per
      /// resynced resource.
      /// </summary>
      BrandResult POSResync(Sync parameters);

      BrandPOSResult POSStartCheck(CheckStart start);

      /// <summary>
      /// Takes a whole queue transaction item, so any resource and action can pass through.
      /// </summary>
      BrandResult ResourcePassthrough(QueueTransactionItem resource);

      #endregion Methods
   }

   #endregion IBrandPlugin Class
}

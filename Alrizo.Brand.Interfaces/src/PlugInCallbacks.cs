/*
 * Declares the delegate types behind the IBrandPlugin Send events. Most come in pairs: one takes a
 * single resource and the other a List of it, both with an action string. Every delegate returns a
 * BrandResult, so the raiser learns what the handler did. When an event has several subscribers,
 * invoking it returns only the last handler's result.
 */
namespace Alrizo.Brand.Interfaces
{
   #region <Using Directives>

   using System;
   using System.Collections.Generic;
   using System.ComponentModel.Composition;

   using Alrizo.Objects;

   #endregion <Using Directives>

   #region Resource Completion Delegates

   /// <summary>
   /// The action string is passed to the handler as it stands, alongside the object it applies to.
   /// </summary>
   public delegate BrandResult SendCashTransactionHandler(string action, CashTransaction cashTransaction);

   public delegate BrandResult SendCashTransactionsHandler(string action, List<CashTransaction> cashTransactions);

   public delegate BrandResult SendDepartmentHandler(string action, Department department);

   public delegate BrandResult SendDepartmentsHandler(string action, List<Department> departments);

   public delegate BrandResult SendDiscountHandler(string action, Discount discount);

   public delegate BrandResult SendDiscountsHandler(string action, List<Discount> discounts);

   public delegate BrandResult SendEmployeeHandler(string action, Employee employee);

   public delegate BrandResult SendEmployeesHandler(string action, List<Employee> employees);

   public delegate BrandResult SendItemHandler(string action, Item item);

   public delegate BrandResult SendItemsHandler(string action, List<Item> items);

   public delegate BrandResult SendMediaTypeHandler(string action, MediaType mediaType);

   public delegate BrandResult SendMediaTypesHandler(string action, List<MediaType> mediaTypes);

   /// <summary>
   /// Takes only a request object, with no separate action string.
   /// </summary>
   public delegate BrandResult SendOrderStatusChangeHandler(OrderStatusChangeRequest change);

   /// <summary>
   /// A generic model, with objectType naming its kind, for objects without a dedicated delegate.
   /// </summary>
   public delegate BrandResult SendPOSObjectHandler(string action, DataModel dataModel, string objectType);

   public delegate BrandResult SendPOSObjectsHandler(string action, List<DataModel> dataModels, string objectType);

   public delegate BrandResult SendRevenueCenterHandler(string action, RevenueCenter revenueCenter);

   public delegate BrandResult SendRevenueCentersHandler(string action, List<RevenueCenter> revenueCenters);

   public delegate BrandResult SendRevenueClassHandler(string action, RevenueClass revenueClass);

   public delegate BrandResult SendRevenueClassesHandler(string action, List<RevenueClass> revenueClasses);

   public delegate BrandResult SendSaleHandler(string action, Sale sale);

   public delegate BrandResult SendSalesHandler(string action, List<Sale> sales);

   public delegate BrandResult SendScheduleHandler(string action, Schedule schedule);

   public delegate BrandResult SendSchedulesHandler(string action, List<Schedule> schedules);

   public delegate BrandResult SendTableHandler(string action, Table table);

   public delegate BrandResult SendTablesHandler(string action, List<Table> tables);

   public delegate BrandResult SendTaxHandler(string action, Tax tax);

   public delegate BrandResult SendTaxesHandler(string action, List<Tax> taxes);

   public delegate BrandResult SendTimecardHandler(string action, Timecard timecard);

   public delegate BrandResult SendTimecardsHandler(string action, List<Timecard> timecards);

   /// <summary>
   /// Hands over a whole queue transaction instead of an action and a resource.
   /// </summary>
   public delegate BrandResult SendTransactionHandler(QueueTransaction transaction);

   /// <summary>
   /// Takes a resource Type and a DateRange rather than an instance, so it can cover many records
   /// at once.
   /// </summary>
   public delegate BrandResult SendDeleteResourceHandler(Type resource, DateRange dateRange);

   #endregion Resource Completion Delegates

}

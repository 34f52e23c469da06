using System;
using System.ComponentModel;
using System.Collections.Generic;
using Newtonsoft.Json;
using Alrizo.Objects;

namespace Alrizo.Objects
{
    /// <summary>
    /// A model for holding a check.
    /// </summary>
	[JsonObject(MemberSerialization.OptIn)]
	public class Check : MetaDataModel<Check>
    {
		/// <summary>
		/// Initializes a new instance of the <see cref="Check"/> class.
		/// </summary>
		public Check() : this(0, 0, "", 0, new List<CheckItem>(),  DateTime.MinValue, 0,
			new List<CheckPayment>(), CheckStatusType.Open, 0, "", 0, 0)
		{
        }

		/// <summary>
		/// Initializes a new instance of the <see cref="Check"/> class.
		/// </summary>
		/// <param name="amountDue">Amount due.</param>
		/// <param name="amountPaid">Amount paid.</param>
		/// <param name="employee">The employee name</param>
		/// <param name="guestCount">The number of guests.</param>
		/// <param name="items">A list of items.</param>
		/// <param name="openedAt">The date at which the check was opened.</param>
		/// <param name="order">The check number.</param>
		/// <param name="payments">A list of payments.</param>
		/// <param name="status">The status of the check.</param>
		/// <param name="subTotal">The new subtotal.</param>
		/// <param name="table">The table this check is open on.</param>
		/// <param name="taxes">The tax to be applied.</param>
		/// <param name="total">The new total to be applied.</param>
		protected Check(
			int amountDue,
			int amountPaid,
			string employee,
			int guestCount,
			List<CheckItem> items,
			DateTime openedAt,
			int order,
			List<CheckPayment> payments,
			CheckStatusType status,
			int subTotal,
			string table,
			int taxes,
			int total
        )
		{
			// All amounts on a check are whole cents held in int, so a subtotal of 1999 with 160
			// in taxes gives a total of 2159.
			AmountDue = amountDue;
			AmountPaid = amountPaid;
			Employee = employee;
			GuestCount = guestCount;
			// The default constructor supplies empty item and payment lists; SupplementalFee and
			// the other optional fields stay null until they are set.
			Items = items;
			OpenedAt = openedAt;
			Order = order;
			Payments = payments;
			Status = status;
			Subtotal = subTotal;
			Table = table;
			Taxes = taxes;
			Total = total;
        }

		/// <summary>
		/// Adds an item to the check.
		/// </summary>
		/// <param name="item">Item to add.</param>
		public void AddItem(CheckItem item)
		{
			// Items can be null after deserialisation or assignment, so the list is created lazily
			// here instead of throwing.
			if (Items == null)
			{
				Items = new List<CheckItem>();
			}

			// Duplicate items are not merged; each call appends another entry.
			Items.Add(item);
		}

        /// <summary>
        /// Gets or sets the amount that the check is due for.
        /// </summary>
        /// <value>The amount due.</value>
        [JsonProperty]
		[DisplayName("Amount Due")]
		[Description("The amount due on this check.")]
		public int AmountDue { get; set; }

        /// <summary>
        /// Gets or sets the amount that has already been applied to this check.
        /// </summary>
        /// <value>The amount paid.</value>
        [JsonProperty]
		[DisplayName("Amount Paid")]
		[Description("The amount that has already been applied to this check.")]
        public int AmountPaid { get; set; }

        /// <summary>
        /// Gets or sets the custom name for the check set by the waitstaff.
        /// </summary>
        /// <value>The custom name.</value>
		[JsonProperty]
		[DisplayName("Custom Name")]
		[Description("A custom name for the check set by the waitstaff.")]
		public string CustomName { get; set; }

		/// <summary>
		/// Gets or sets the employee responsible for this check.
		/// </summary>
		/// <value>The employee.</value>
		[JsonProperty]
		[DisplayName("Employee")]
		[Description("The employee responsible for this check.")]
		public string Employee { get; set; }

		/// <summary>
		/// Gets or sets the employee id responsible for this check.
		/// </summary>
		/// <value>The employee id.</value>
		[JsonProperty]
		[DisplayName("EmployeeId")]
		[Description("The employee id responsible for this check.")]
		public string EmployeeId { get; set; }

		/// <summary>
		/// Gets or sets the number of guests seated with this check.
		/// </summary>
		/// <value>The number of guests.</value>
		[JsonProperty]
		[DisplayName("Guest Count")]
		[Description("The number of guests on this check.")]
		public int GuestCount { get; set; }

		/// <summary>
		/// Gets or sets the gratuity amount on this check.
		/// </summary>
		/// <value>The gratuity.</value>
		[JsonProperty]
		[DisplayName("Gratuity")]
		[Description("The gratuity amount on this check.")]
		public int Gratuity { get; set; }

        /// <summary>
        /// Gets or sets the list of items on the check.
        /// </summary>
        /// <value>The list of items.</value>
        [JsonProperty]
		[DisplayName("Items")]
		[Description("A list of the items on the check.")]
		public List<CheckItem> Items { get; set; }

        /// <summary>
        /// Gets or sets the time at which this check was opened.
        /// </summary>
        /// <value>The opened at date/time.</value>
        [JsonProperty]
		[DisplayName("Opened At")]
		[Description("The time at which this check was opened.")]
		public DateTime OpenedAt { get; set; }

        /// <summary>
        /// Gets or sets a human readable order number.
        /// </summary>
        /// <value>The order number.</value>
        [JsonProperty]
		[DisplayName("Order")]
		[Description("A human readable order number.")]
		public int Order { get; set; }

        /// <summary>
        /// Gets or sets a list of payments for this check and their status.
        /// </summary>
        /// <value>The payments.</value>
        [JsonProperty]
		[DisplayName("Payments")]
		[Description("A payments associated with this check.")]
        public List<CheckPayment> Payments { get; set; }
		
		/// <summary>
		/// Gets or sets the section for this check.
		/// </summary>
		/// <value>The section of the table for this check.</value>
		[JsonProperty]
		[DisplayName("Section Id")]
		[Description("Refernece to section for this check.")]
        public string SectionId { get; set; }

        /// <summary>
        /// Gets or sets the status of the check.
        /// </summary>
        /// <value>The status.</value>
        [JsonProperty]
		[DisplayName("Status")]
		[Description("The status of the check.")]
		public CheckStatusType Status { get; set; }

        /// <summary>
        /// Gets or sets the current subtotal.
        /// </summary>
        /// <value>The subtotal.</value>
        [JsonProperty]
		[DisplayName("Subtotal")]
		[Description("The current subtotal.")]
		public int Subtotal { get; set; }

        /// <summary>
        /// Gets or sets the table this check was opened on.
        /// </summary>
        /// <value>The table.</value>
        [JsonProperty]
		[DisplayName("Table")]
		[Description("The table associated with this check.")]
		public string Table { get; set; }

		/// <summary>
		/// Gets or sets the table Id for this check.
		/// </summary>
		/// <value>The table Id.</value>
		[JsonProperty]
		[DisplayName("Table Id")]
		[Description("Refernece to Table for this check.")]
		public string TableId { get; set; }

        /// <summary>
        /// Gets or sets the tax to be applied to this check.
        /// </summary>
        /// <value>The taxes.</value>
        [JsonProperty]
		[DisplayName("Taxes")]
		[Description("The taxes applicable to this check.")]
		public int Taxes { get; set; }

		/// <summary>
		/// Gets or sets the total.
		/// </summary>
		/// <value>The total.</value>
		[JsonProperty]
		[DisplayName("Total")]
		[Description("The current check total.")]
		public int Total { get; set; }

		/// <summary>
		/// Gets or sets the cash amount due on this check.
		/// </summary>
		/// <value>The cash amount due.</value>
		[JsonProperty]
		[DisplayName("Cash Amount Due")]
		[Description("The cash amount due on this check.")]
		public int CashAmountDue { get; set; }

		/// <summary>
		/// Gets or sets the cash total for this check.
		/// </summary>
		/// <value>The cash total.</value>
		[JsonProperty]
		[DisplayName("Cash Total")]
		[Description("The cash total on this check for dual pricing.")]
		public int CashTotal { get; set; }

		/// <summary>
		/// Gets or sets the non-cash total for this check.
		/// </summary>
		/// <value>The non-cash total.</value>
		[JsonProperty]
		[DisplayName("Non Cash Total")]
		[Description("The non cash total on this check for dual pricing.")]
		public int NonCashTotal { get; set; }

		/// <summary>
		/// Gets or sets the the three programs related details.
		/// </summary>
		/// <value>The three Advantage program types.</value>
		[JsonProperty]
		[DisplayName("Advantage Type")]
		[Description("Used to determine how Dravimex Mobile needs to display " +
		             "information for the three Advantage Program types.")]
		public string AdvantageType { get; set; }
		
		/// <summary>
		/// Gets or sets whether the check is locked.
		/// </summary>
		/// <value>True if the check is locked.</value>
		[JsonProperty]
		[DisplayName("IsLocked")]
		[Description("Used to show if a check is locked.")]
        public bool IsLocked { get; set; }
		
		/// <summary>
		/// Gets or sets the order type.
		/// </summary>
		/// <value>The order type.</value>
		[JsonProperty]
		[DisplayName("OrderType")]
		[Description("Used to display the order type.")]
		public string OrderType { get; set; }

        /// <summary>
        /// Gets or sets the discount amount.
        /// </summary>
        /// <value>The discount total.</value>
        [JsonProperty]
        [DisplayName("DiscountTotal")]
        [Description("Used to display the discount total.")]
        public int DiscountTotal { get; set; }

        /// <summary>
        /// Gets or sets the subtotal prior to discount.
        /// </summary>
        /// <value>The subtotal prior to discount.</value>
        [JsonProperty]
        [DisplayName("SubtotalNoDiscount ")]
        [Description("Used to display the subtotal without discount")]
        public int SubtotalNoDiscount { get; set; }

        /// <summary>
        /// Gets or sets the supplemental fee infomation.
        /// </summary>
        /// <value>The list of fees </value>
        [JsonProperty]
        [DisplayName("SupplementalFee")]
        [Description("A list suppmental fees.")]
        public List<SupplementalFeeItem> SupplementalFee { get; set; }
    }
}

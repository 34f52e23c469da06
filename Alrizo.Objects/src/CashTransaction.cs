using System;
using System.ComponentModel;
using Newtonsoft.Json;

namespace Alrizo.Objects
{
	/// <summary>
	/// A cash transaction object.
	/// </summary>
	[JsonObject(MemberSerialization.OptIn)]
	public class CashTransaction : MetaDataModel<CashTransaction>
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="CashTransaction"/> class.
		/// </summary>
		public CashTransaction(): this(0, "", DateTime.MinValue, CashTransactionType.CashIn)
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="CashTransaction"/> class.
		/// </summary>
		/// <param name="amount">The amount in positive US cents.</param>
		/// <param name="id">The id of the cash transaction.</param>
		/// <param name="transactionDate">The date time of the transaction.</param>
		/// <param name="transactionType">The type of transaction.</param>
		public CashTransaction(int amount, string id, DateTime transactionDate, CashTransactionType transactionType) : base(id)
		{
			// Amount is in positive US cents, so 12.50 dollars is 1250; the sign is not checked
			// here, the type carries the direction.
			Amount = amount;
			// The default constructor passes DateTime.MinValue, which still satisfies the
			// Required.Always rule when written out, so it does not mean a date was set.
			TransactionDate = transactionDate;
			TransactionType = transactionType;
		}

		/// <summary>
		/// Gets or sets the type of transaction.
		/// </summary>
		/// <value>The type of transaction.</value>
		[JsonProperty(Required = Required.Always)]
		[DisplayName("Transaction Type")]
		[Description("The type of cash transaction.")]
		public CashTransactionType TransactionType { get; set; }

		/// <summary>
		/// Gets or sets the amount of the transaction in US cents.
		/// </summary>
		/// <value>The amount in positive US cents.</value>
		[JsonProperty(Required = Required.Always)]
		[DisplayName("Amount")]
		[Description("The amount of the transaction in US cents.")]
		public int Amount { get; set; }

		/// <summary>
		/// Gets or sets the transaction date.
		/// </summary>
		/// <value>The transaction date.</value>
		[JsonProperty(Required = Required.Always)]
		[DisplayName("Transaction Date")]
		[Description("The date time of the transaction.")]
		public DateTime TransactionDate { get; set; }
	}
}

using System.ComponentModel;
using Newtonsoft.Json;

namespace Alrizo.Objects
{
	/// <summary>
	/// An authentication parameter object.
	/// </summary>
	[JsonObject(MemberSerialization.OptIn)]
	public class AuthenticateParameters : MetaDataModel<AuthenticateParameters>
	{
		/// <summary>
		/// Holds the real PIN between SecureToJson and UnsecureToJson, so the masked value can be
		/// swapped back after writing.
		/// </summary>
		private string _savePin = "";

		/// <summary>
		/// Initializes a new instance of the <see cref="AuthenticateParameters"/> class.
		/// </summary>
		public AuthenticateParameters() : this("")
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="AuthenticateParameters"/> class.
		/// </summary>
		/// <param name="pin">The pin.</param>
		protected AuthenticateParameters(string pin)
		{
			Pin = pin;
		}

		/// <summary>
		/// Gets or sets the PIN used by the employee to sign onto the POS.
		/// </summary>
		/// <value>The PIN.</value>
		[JsonProperty]
		[DisplayName("PIN")]
		[Description("The PIN used by the employee to sign onto the POS.")]
		public string Pin { get; set; }

		/// <summary>
		/// Marks this model as holding a secret, so the masking hooks below take part when it is
		/// written out.
		/// </summary>
		public override bool IsSecureObject => true;

		/// <inheritdoc />
		internal override void SecureToJson()
		{
			// The saved copy has to be taken before masking, or UnsecureToJson would restore the
			// asterisks instead of the PIN.
			_savePin = Pin;
			if (!string.IsNullOrEmpty(Pin))
			{
				// Masks with one asterisk per character, so a four-digit PIN is written as "****";
				// its length still shows, its digits do not.
				Pin = new string('*', Pin.Length);
			}
		}

		/// <inheritdoc />
		internal override void UnsecureToJson()
		{
			// Restores the PIN and clears the saved copy; calling this without a matching
			// SecureToJson sets the PIN to an empty string.
			Pin = _savePin;
			_savePin = "";
		}
	}
}

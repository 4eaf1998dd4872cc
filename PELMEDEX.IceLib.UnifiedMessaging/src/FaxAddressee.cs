using System;
using PELMEDEX.IceLib.Interactions;

#nullable enable

namespace PELMEDEX.IceLib.UnifiedMessaging
{
	/// <summary>
	/// Class to contain all of the fax information regarding a single recipient of 
	/// a FaxMessage.
	/// </summary>
	public class FaxAddressee : ICloneable
	{
		/// <summary>
		/// Every field starts empty rather than null, so ToString and the copy constructor work on
		/// a fresh instance. The setters do not block null.
		/// </summary>
		private string _Name = String.Empty;
		private string _Company = String.Empty;
		private string _Fax = String.Empty;
		private string _Phone = String.Empty;
		private string _AccountCode = String.Empty;

		/// <summary>
		/// Constructs an instance of the FaxAddressee class. 
		/// </summary>
		public FaxAddressee() {}

		/// <summary>
		/// Returns a string that represents the current FaxAddressee object.
		/// </summary>
		public override string ToString()
		{
			return String.Format("FaxAddressee {{ Name={0}, Company={1}, Fax={2}, Phone={3}, AccountCode={4} }}",
				this._Name, this._Company, this._Fax, this._Phone, this._AccountCode);
		}

		/// <summary>
		/// Gets/sets the addressee's name.
		/// </summary>
		public string Name
		{
			get { return _Name; }
			set { _Name = value; }
		}

		/// <summary>
		/// Gets/sets the addressee's company.
		/// </summary>
		public string Company 
		{
			get { return _Company; }
			set { _Company = value; }
		}

		/// <summary>
		/// Gets/sets the addressee's fax number.
		/// </summary>
		public string Fax
		{
			get { return _Fax; }
			set { _Fax = value; }
		}

		/// <summary>
		/// Gets/sets the addressee's phone number.
		/// </summary>

		public string Phone
		{
			get { return _Phone; }
			set { _Phone = value; }
		}

		/// <summary>
		/// Gets/sets the addressee's account code.
		/// </summary>
		public string AccountCode
		{
			get { return _AccountCode; }
			set { _AccountCode = value; }
		}

		/// <summary>
		/// Clones the FaxAddressee object.
		/// </summary>
		protected FaxAddressee(FaxAddressee addressee)
		{
			PELMEDEX.Guard.ArgumentNotNull(addressee, "addressee");
			_Name = addressee.Name;
			_Company = addressee.Company;
			_Fax = addressee.Fax;
			_Phone = addressee.Phone;
			_AccountCode = addressee.AccountCode;
		}

		/// <summary>
		/// Clone the message.
		/// <remarks>
		/// The ICloneable methods receive all the attribute changes made
		/// to the FaxAddressee object.
		/// </remarks>
		/// </summary>
		public object Clone()
		{
			// The clone takes the field values current at the time of the call; later changes to
			// either object do not affect the other.
			return new FaxAddressee(this);
		}
	}
}

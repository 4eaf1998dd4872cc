using System;
using PELMEDEX.IceLib.Interactions;

#nullable enable

namespace PELMEDEX.IceLib.UnifiedMessaging
{
	/// <summary>
	/// Summary for class FaxCoverPageTemplate
	/// </summary>
	/// <remarks>
	/// The SetFaxCoverPage and ModifyFaxCoverPage will modify the
	/// FaxCoverPageTemplate's Id property to reflect the Id of the
	/// new or modified fax cover page.
	/// </remarks>
	public class FaxCoverPageTemplate : ICloneable
	{
		private int _Type;
		private string _Name = String.Empty;
		private string _FromName = String.Empty;
		private string _FromFax = String.Empty;
		private string _FromPhone = String.Empty;
		private string _FromCompany = String.Empty;
		private string _Comments = String.Empty;

		/// <summary>
		/// Initializes a new instance of the <see cref="FaxCoverPageTemplate" /> class.
		/// </summary>
		public FaxCoverPageTemplate()
		{ }

		/// <summary>
		/// Returns a string that represents the current FaxCoverPageTemplate object.
		/// </summary>
		public override string ToString()
		{
			return String.Format("FaxCoverPageTemplate {{ Type={0}, Name={1}, From={2}, Fax={3}, Phone={4}, Company={5}, Comments={6} }}",
				this._Type,this._Name,this._FromName,this._FromFax,this._FromPhone,this._FromCompany,this._Comments);
		}

		/// <summary>
		/// Gets/Sets the type of the fax cover page that the user wants to edit.
		/// </summary>
		public int Type
		{
			get { return _Type; }
			// Negative types are rejected; there is no upper bound.
			set 
			{ 
				if (value < 0)
				{
					throw new ArgumentOutOfRangeException("value");
				} 
				_Type = value; 
			}
		}

		/// <summary>
		/// Gets/Sets the name of the fax cover page that the user wants to customize.
		/// </summary>
		public string Name
		{
			get { return _Name; }
			set { _Name = value; }
		}

		/// <summary>
		/// Gets/Sets the name of the sender.
		/// </summary>
		public string FromName
		{
			get { return _FromName; }
			set { _FromName = value; }
		}

		/// <summary>
		/// Gets/sets the fax number of the sender.
		/// </summary>
		public string FromFax
		{
			get { return _FromFax; }
			set { _FromFax = value; }
		}

		/// <summary>
		/// Gets/sets the phone number of the sender
		/// </summary>
		public string FromPhone
		{
			get { return _FromPhone; }
			set { _FromPhone = value; }
		}

		/// <summary>
		/// Gets/sets the company name of the sender.
		/// </summary>
		public string FromCompany
		{
			get { return _FromCompany; }
			set { _FromCompany = value; }
		}

		/// <summary>
		/// Gets/sets the comments of the sender.
		/// </summary>
		public string Comments
		{
			get { return _Comments; }
			set { _Comments = value; }
		}

		/// <summary>
		/// Clones the FaxCoverPageTemplate object.
		/// </summary>
		protected FaxCoverPageTemplate(FaxCoverPageTemplate template)
		{
			PELMEDEX.Guard.ArgumentNotNull(template, "template");
			_Type = template._Type;
			_Name = template.Name;
			_FromName = template.FromName;
			_FromFax = template.FromFax;
			_FromPhone = template.FromPhone;
			_FromCompany = template.FromCompany;
			_Comments = template.Comments;
		}

		/// <summary>
		/// Clone the FaxCoverPageTemplate.
		/// <remarks>
		/// The ICloneable methods receive all the attribute changes made
		/// to the FaxCoverPageTemplate object.
		/// </remarks>
		/// </summary>
		public object Clone()
		{
			return new FaxCoverPageTemplate(this);	
		}
	}
}

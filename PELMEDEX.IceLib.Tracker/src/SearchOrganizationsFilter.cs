/*
 * Holds optional organization search criteria and turns them into one semicolon-separated
 * key=value string through ToString. A criterion is written only when it is set: strings must be
 * non-null and non-empty, and the nullable type id and active flag must have a value. Entries come
 * out in a fixed order. A separator goes before an entry only when something is already in the
 * builder, so the result never starts or ends with a semicolon.
 */
using System;
using System.Text;

using PELMEDEX.IceLib.Tracker;

namespace PELMEDEX.IceLib.Tracker {
	public class SearchOrganizationsFilter {
		/// <summary>
		/// Every backing field starts as null, which ToString treats as "do not filter on this
		/// criterion".
		/// </summary>
		private string _Name;
		private string _Address;
		private string _City;
		private string _StateOrProvince;
		private string _PostalCode;
		private string _Country;
		private long? _OrganizationTypeId;
		private string _ApplicationId;
		private string _OwnerId;
		private string _InteractionAddress;
		private ActiveType? _Active;
		private string _TrackerAttributeName;
		private string _TrackerAttributeValue;

		public SearchOrganizationsFilter() {
		}

		/// <summary>
		/// With no criteria set the result is an empty string; with Name "North" and City "Oslo" it
		/// is "OrgName=North;OrgCity=Oslo". Values are appended unchanged, with no escaping of ';'
		/// or '='.
		/// </summary>
		public override string ToString() {
			StringBuilder filterString = new StringBuilder();

			if ((Name != null) && (Name.Length > 0)) {
				// start with ";"
				if (filterString.Length > 0) {
					filterString.Append(";");
				}
				filterString.Append("OrgName=" + Name);
			}

			if ((Address != null) && (Address.Length > 0)) {
				// start with ";"
				if (filterString.Length > 0) {
					filterString.Append(";");
				}
				filterString.Append("OrgAddress=" + Address);
			}	

			if ((City != null) && (City.Length > 0)) {
				// start with ";"
				if (filterString.Length > 0) {
					filterString.Append(";");
				}
				filterString.Append("OrgCity=" + City);
			}	

			if ((StateOrProvince != null) && (StateOrProvince.Length > 0)) {
				// start with ";"
				if (filterString.Length > 0) {
					filterString.Append(";");
				}
				filterString.Append("OrgState=" + StateOrProvince);
			}	

			if ((PostalCode != null) && (PostalCode.Length > 0)) {
				// start with ";"
				if (filterString.Length > 0) {
					filterString.Append(";");
				}
				// Output keys do not always match property names: PostalCode is written as OrgZip,
				// ApplicationId as OrgAppOrgId and InteractionAddress as OrgConnection.
				filterString.Append("OrgZip=" + PostalCode);
			}	
	
			if ((Country != null) && (Country.Length > 0)) {
				// start with ";"
				if (filterString.Length > 0) {
					filterString.Append(";");
				}
				filterString.Append("OrgCountry=" + Country);
			}	

			if ((ApplicationId != null) && (ApplicationId.Length > 0)) {
				// start with ";"
				if (filterString.Length > 0) {
					filterString.Append(";");
				}
				filterString.Append("OrgAppOrgId=" + ApplicationId);
			}	

			if ((InteractionAddress != null) && (InteractionAddress.Length > 0)) {
				// start with ";"
				if (filterString.Length > 0) {
					filterString.Append(";");
				}
				filterString.Append("OrgConnection=" + InteractionAddress);
			}

			if ((OwnerId != null) && (OwnerId.Length > 0)) {
				// start with ";"
				if (filterString.Length > 0) {
					filterString.Append(";");
				}
				filterString.Append("OrgOwnerId=" + OwnerId);
			}

			// The attribute entry depends only on the name being set; a value without a name is
			// dropped.
			if ((TrackerAttributeName != null) && (TrackerAttributeName.Length > 0)) {
				// start with ";"
				if (filterString.Length > 0) {
					filterString.Append(";");
				}
				// The key is built from the attribute name itself, and "=" is written even when no
				// value follows, so name "Tier" with an empty value gives "OrgAttr_Tier=".
				filterString.Append("OrgAttr_" + TrackerAttributeName + "=");
				if ((TrackerAttributeValue != null) && (TrackerAttributeValue.Length > 0)) {
					filterString.Append(TrackerAttributeValue);
				}
			}

			// Type and active are tested with != null rather than for emptiness, because they are
			// nullable value types; a type id of 0 is still written.
			if (OrganizationTypeId != null) {
				// start with ";"
				if (filterString.Length > 0) {
					filterString.Append(";");
				}
				filterString.Append("OrgType=" + OrganizationTypeId.Value);
			}

			if (Active != null) {
				// start with ";"
				if (filterString.Length > 0) {
					filterString.Append(";");
				}
				// The public ActiveType is first mapped by TrackerSearch.ToInternalActiveType, and
				// Convert.ToInt32 then turns the result into its numeric value, so the string
				// holds a number rather than an enum name.
				filterString.Append("OrgActive=" + Convert.ToInt32(TrackerSearch.ToInternalActiveType(Active.Value)));
			}

			return filterString.ToString();
		}

		public string Name {
			get {
				return _Name;
			} set {
				this._Name = value;
			}
		}
		
		public string Address {
			get {
				return _Address;
			} set {
				this._Address = value;
			}
		}

		public string City {
			get {
				return _City;
			} set {
				this._City = value;
			}
		}

		public string StateOrProvince {
			get {
				return _StateOrProvince;
			} set {
				this._StateOrProvince = value;
			}
		}

		public string PostalCode {
			get {
				return _PostalCode;
			} set {
				this._PostalCode = value;
			}
		}

		public string Country {
			get {
				return _Country;
			} set {
				this._Country = value;
			}
		}

		public long? OrganizationTypeId {
			get {
				return _OrganizationTypeId;
			} set {
				this._OrganizationTypeId = value;
			}
		}

		public string ApplicationId {
			get {
				return _ApplicationId;
			} set {
				this._ApplicationId = value;
			}
		}

		public string OwnerId {
			get {
				return _OwnerId;
			} set {
				this._OwnerId = value;
			}
		}

		public string InteractionAddress {
			get {
				return _InteractionAddress;
			} set {
				this._InteractionAddress = value;
			}
		}
	
		public ActiveType? Active {
			get {
				return _Active;
			} set {
				this._Active = value;
			}
		}
		
		public string TrackerAttributeName {
			get {
				return _TrackerAttributeName;
			} set {
				this._TrackerAttributeName = value;
			}
		}

		public string TrackerAttributeValue {
			get {
				return _TrackerAttributeValue;
			} set {
				this._TrackerAttributeValue = value;
			}
		}
	}
}

/*
 * Holds one account code with its three user codes and descriptions, a disposition, a work item
 * and two people as a mutable record of nullable strings plus one nullable long. The class
 * declares no constructor, so a new instance starts with every field null until a caller sets it.
 * Each property reads or writes only its own backing field. No property checks, trims or formats
 * its value, and none derives another value or changes another field. Callers fill the fields in
 * any order and read them back exactly as stored, including null and empty strings.
 */
namespace PELMEDEX.IceLib.Tracker
{
    /// <summary>
    /// Flat record of an account code together with its disposition, work-item code and the people
    /// involved. The internal and external individuals each have their own personal address and
    /// their own organization address.
    /// </summary>
    public class MultipartAccountCodeExtended
    {
        /// <summary>
        /// WorkItemId is a string and sits apart from the numeric WorkItemCodeId further down; no
        /// code here links the two or keeps them in step.
        /// </summary>
        private string _WorkItemId;
        private string _AccountCode;
        /// <summary>
        /// The three user codes are separate slots. Leaving UserCode1 null while setting UserCode2
        /// is allowed, and nothing shifts the later codes down to fill the gap.
        /// </summary>
        private string _UserCode1;
        private string _UserCode2;
        private string _UserCode3;
        /// <summary>
        /// The descriptions are stored beside the user codes by number only. No code here requires
        /// Description1 to be set when UserCode1 is set, or the reverse.
        /// </summary>
        private string _Description1;
        private string _Description2;
        private string _Description3;

        /// <summary>
        /// The disposition and work-item fields are independent of the account and user codes. Any
        /// of them may be null.
        /// </summary>
        private string _DispositionCode;
        /// <summary>
        /// Setting DispositionCode does not fill or clear this description. A record can hold a
        /// code with a null description, or the other way round.
        /// </summary>
        private string _DispositionDescription;
        /// <summary>
        /// The id is nullable so that "no work-item code" stays distinct from an id of 0.
        /// </summary>
        private long? _WorkItemCodeId;
        /// <summary>
        /// This description can be set while WorkItemCodeId is still null. The class accepts that
        /// state and does not check it.
        /// </summary>
        private string _WorkItemCodeDescription;

        /// <summary>
        /// The internal individual's fields do not depend on the external individual's fields. Each
        /// group is set separately.
        /// </summary>
        private string _InternalIndividualId;
        /// <summary>
        /// The name is held in three parts. No combined full name is built, so callers that need
        /// one must join the parts and deal with a null middle name.
        /// </summary>
        private string _InternalIndividualFirstName;
        private string _InternalIndividualMiddleName;
        private string _InternalIndividualLastName;

        /// <summary>
        /// The individual's own address. Zip is a string, so a value such as "02134" keeps its
        /// leading zero, which a numeric type would drop.
        /// </summary>
        private string _InternalIndividualStreetAddress;
        private string _InternalIndividualCity;
        private string _InternalIndividualState;
        private string _InternalIndividualZip;
        private string _InternalIndividualCountry;

        /// <summary>
        /// This block is the organization's address, not the individual's own address set above.
        /// </summary>
        private string _InternalIndividualOrganizationName;
        /// <summary>
        /// Storing the organization's street address leaves the matching individual fields
        /// unchanged, so the two addresses can differ freely.
        /// </summary>
        private string _InternalIndividualOrganizationStreetAddress;
        private string _InternalIndividualOrganizationCity;
        private string _InternalIndividualOrganizationState;
        private string _InternalIndividualOrganizationZip;
        /// <summary>
        /// Country is free text like the other address parts. No code and no fixed list of values
        /// is enforced.
        /// </summary>
        private string _InternalIndividualOrganizationCountry;
        /// <summary>
        /// A single address string for the organization, kept apart from the street address fields.
        /// </summary>
        private string _InternalIndividualOrganizationDefaultInteractionAddress;

        /// <summary>
        /// Mirrors the internal individual block field for field.
        /// </summary>
        private string _ExternalIndividualId;
        /// <summary>
        /// The external individual's name parts behave like the internal ones: three independent
        /// strings, any of which may be null.
        /// </summary>
        private string _ExternalIndividualFirstName;
        private string _ExternalIndividualMiddleName;
        private string _ExternalIndividualLastName;

        /// <summary>
        /// The external person's own address. Writing it does not touch the internal individual's
        /// address, even when both people share one.
        /// </summary>
        private string _ExternalIndividualStreetAddress;
        private string _ExternalIndividualCity;
        private string _ExternalIndividualState;
        private string _ExternalIndividualZip;
        private string _ExternalIndividualCountry;

        /// <summary>
        /// The external individual's organization address, kept apart from that person's own
        /// address.
        /// </summary>
        private string _ExternalIndividualOrganizationName;
        /// <summary>
        /// The external organization's street address fields are separate from the external
        /// individual's own address fields above.
        /// </summary>
        private string _ExternalIndividualOrganizationStreetAddress;
        private string _ExternalIndividualOrganizationCity;
        private string _ExternalIndividualOrganizationState;
        private string _ExternalIndividualOrganizationZip;
        private string _ExternalIndividualOrganizationCountry;
        /// <summary>
        /// Nothing builds this value from the external organization's street, city, state, zip or
        /// country fields. It changes only when assigned directly.
        /// </summary>
        private string _ExternalIndividualOrganizationDefaultInteractionAddress;

        /// <summary>
        /// Plain pass-through to the backing field. A freshly created instance returns null here
        /// until a value is assigned.
        /// </summary>
        public string WorkItemId
        {
            get { return _WorkItemId; }
            set { _WorkItemId = value; }
        }

        /// <summary>
        /// Returns exactly what was last assigned. An empty string and null stay distinct, since
        /// the setter stores the value without changing it.
        /// </summary>
        public string AccountCode
        {
            get { return _AccountCode; }
            set { _AccountCode = value; }
        }

        /// <summary>
        /// Assigning UserCode1 has no effect on UserCode2, UserCode3 or the descriptions. Each slot
        /// is read and written on its own.
        /// </summary>
        public string UserCode1
        {
            get { return _UserCode1; }
            set { _UserCode1 = value; }
        }

        public string UserCode2
        {
            get { return _UserCode2; }
            set { _UserCode2 = value; }
        }

        public string UserCode3
        {
            get { return _UserCode3; }
            set { _UserCode3 = value; }
        }

        public string Description1
        {
            get { return _Description1; }
            set { _Description1 = value; }
        }

        public string Description2
        {
            get { return _Description2; }
            set { _Description2 = value; }
        }

        public string Description3
        {
            get { return _Description3; }
            set { _Description3 = value; }
        }

        /// <summary>
        /// Pass-through with no validation. Any string, including one longer than a downstream
        /// store might accept, is kept as given.
        /// </summary>
        public string DispositionCode
        {
            get { return _DispositionCode; }
            set { _DispositionCode = value; }
        }

        public string DispositionDescription
        {
            get { return _DispositionDescription; }
            set { _DispositionDescription = value; }
        }

        /// <summary>
        /// Null means no work-item code was supplied.
        /// </summary>
        public long? WorkItemCodeId
        {
            // Callers should test HasValue before reading Value, because reading Value on null
            // throws InvalidOperationException. For example, a new instance returns null with
            // HasValue false, and after assigning 0 it returns 0 with HasValue true.
            get { return _WorkItemCodeId; }
            set { _WorkItemCodeId = value; }
        }

        public string WorkItemCodeDescription
        {
            get { return _WorkItemCodeDescription; }
            set { _WorkItemCodeDescription = value; }
        }

        /// <summary>
        /// The internal individual's id is a string, unlike WorkItemCodeId, so no numeric parsing
        /// or range check applies to it.
        /// </summary>
        public string InternalIndividualId
        {
            get { return _InternalIndividualId; }
            set { _InternalIndividualId = value; }
        }

        /// <summary>
        /// Returns the stored first name with no trimming or case change, so " Ann" and "Ann" are
        /// kept as different values.
        /// </summary>
        public string InternalIndividualFirstName
        {
            get { return _InternalIndividualFirstName; }
            set { _InternalIndividualFirstName = value; }
        }

        public string InternalIndividualMiddleName
        {
            get { return _InternalIndividualMiddleName; }
            set { _InternalIndividualMiddleName = value; }
        }

        public string InternalIndividualLastName
        {
            get { return _InternalIndividualLastName; }
            set { _InternalIndividualLastName = value; }
        }

        /// <summary>
        /// Reads and writes only the internal individual's own street address, never the
        /// organization street address.
        /// </summary>
        public string InternalIndividualStreetAddress
        {
            get { return _InternalIndividualStreetAddress; }
            set { _InternalIndividualStreetAddress = value; }
        }

        public string InternalIndividualCity
        {
            get { return _InternalIndividualCity; }
            set { _InternalIndividualCity = value; }
        }

        public string InternalIndividualState
        {
            get { return _InternalIndividualState; }
            set { _InternalIndividualState = value; }
        }

        public string InternalIndividualZip
        {
            get { return _InternalIndividualZip; }
            set { _InternalIndividualZip = value; }
        }

        public string InternalIndividualCountry
        {
            get { return _InternalIndividualCountry; }
            set { _InternalIndividualCountry = value; }
        }


        /// <summary>
        /// The organization name is stored apart from its address fields. A record can name an
        /// organization with no address, or hold an address with no name.
        /// </summary>
        public string InternalIndividualOrganizationName
        {
            get { return _InternalIndividualOrganizationName; }
            set { _InternalIndividualOrganizationName = value; }
        }

        public string InternalIndividualOrganizationStreetAddress
        {
            get { return _InternalIndividualOrganizationStreetAddress; }
            set { _InternalIndividualOrganizationStreetAddress = value; }
        }

        public string InternalIndividualOrganizationCity
        {
            get { return _InternalIndividualOrganizationCity; }
            set { _InternalIndividualOrganizationCity = value; }
        }


        public string InternalIndividualOrganizationState
        {
            get { return _InternalIndividualOrganizationState; }
            set { _InternalIndividualOrganizationState = value; }
        }

        public string InternalIndividualOrganizationZip
        {
            get { return _InternalIndividualOrganizationZip; }
            set { _InternalIndividualOrganizationZip = value; }
        }

        public string InternalIndividualOrganizationCountry
        {
            get { return _InternalIndividualOrganizationCountry; }
            set { _InternalIndividualOrganizationCountry = value; }
        }

        /// <summary>
        /// Returns the stored string unchanged. Setting the organization's street fields does not
        /// update this value.
        /// </summary>
        public string InternalIndividualOrganizationDefaultInteractionAddress
        {
            get { return _InternalIndividualOrganizationDefaultInteractionAddress; }
            set { _InternalIndividualOrganizationDefaultInteractionAddress = value; }
        }

        /// <summary>
        /// Mirrors InternalIndividualId. The two ids are stored independently, and nothing stops
        /// both from holding the same value.
        /// </summary>
        public string ExternalIndividualId
        {
            get { return _ExternalIndividualId; }
            set { _ExternalIndividualId = value; }
        }

        public string ExternalIndividualFirstName
        {
            get { return _ExternalIndividualFirstName; }
            set { _ExternalIndividualFirstName = value; }
        }

        public string ExternalIndividualMiddleName
        {
            get { return _ExternalIndividualMiddleName; }
            set { _ExternalIndividualMiddleName = value; }
        }

        public string ExternalIndividualLastName
        {
            get { return _ExternalIndividualLastName; }
            set { _ExternalIndividualLastName = value; }
        }

        /// <summary>
        /// Reads and writes only the external individual's own street address. The external
        /// organization street is a separate property below.
        /// </summary>
        public string ExternalIndividualStreetAddress
        {
            get { return _ExternalIndividualStreetAddress; }
            set { _ExternalIndividualStreetAddress = value; }
        }

        public string ExternalIndividualCity
        {
            get { return _ExternalIndividualCity; }
            set { _ExternalIndividualCity = value; }
        }

        public string ExternalIndividualState
        {
            get { return _ExternalIndividualState; }
            set { _ExternalIndividualState = value; }
        }

        public string ExternalIndividualZip
        {
            get { return _ExternalIndividualZip; }
            set { _ExternalIndividualZip = value; }
        }

        public string ExternalIndividualCountry
        {
            get { return _ExternalIndividualCountry; }
            set { _ExternalIndividualCountry = value; }
        }

        /// <summary>
        /// Independent of the internal organization name. Equal names in both fields are stored as
        /// two separate values with no link between them.
        /// </summary>
        public string ExternalIndividualOrganizationName
        {
            get { return _ExternalIndividualOrganizationName; }
            set { _ExternalIndividualOrganizationName = value; }
        }

        public string ExternalIndividualOrganizationStreetAddress
        {
            get { return _ExternalIndividualOrganizationStreetAddress; }
            set { _ExternalIndividualOrganizationStreetAddress = value; }
        }

        public string ExternalIndividualOrganizationCity
        {
            get { return _ExternalIndividualOrganizationCity; }
            set { _ExternalIndividualOrganizationCity = value; }
        }




        public string ExternalIndividualOrganizationState
        {
            get { return _ExternalIndividualOrganizationState; }
            set { _ExternalIndividualOrganizationState = value; }
        }

        public string ExternalIndividualOrganizationZip
        {
            get { return _ExternalIndividualOrganizationZip; }
            set { _ExternalIndividualOrganizationZip = value; }
        }

        public string ExternalIndividualOrganizationCountry
        {
            get { return _ExternalIndividualOrganizationCountry; }
            set { _ExternalIndividualOrganizationCountry = value; }
        }

        /// <summary>
        /// Last property of the external organization block. Like every property here, it returns
        /// its own field and changes nothing else.
        /// </summary>
        public string ExternalIndividualOrganizationDefaultInteractionAddress
        {
            get { return _ExternalIndividualOrganizationDefaultInteractionAddress; }
            set { _ExternalIndividualOrganizationDefaultInteractionAddress = value; }
        }


    }
}

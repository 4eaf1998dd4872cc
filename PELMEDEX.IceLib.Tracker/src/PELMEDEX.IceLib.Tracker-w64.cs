/*
 * Exposes a user's tracker rights as typed read-only properties and writes a result set of people
 * and interaction rows as an XML "rows" document. Each rights property reads one named attribute
 * through the base settings class and turns it into a bool or a read-only string list. The read
 * runs inside a trace scope tied to the session reached through the settings cache, and any
 * exception is logged and then rethrown. The XML writer starts at Write4_rows, which passes the
 * root object to Write3_RWPResultSet, which in turn sends each row to Write2_RWPResultXML.
 */
namespace PELMEDEX.IceLib.Tracker {
  /// <summary>
  /// Holds no state of its own. Every getter casts the inherited _UserSettingsCache to
  /// PeopleWatchedAttributeCache to find the session, so the cache behind an instance must be of
  /// that type or each property throws.
  /// </summary>
  public class UserTrackerRightsSettings : PELMEDEX.IceLib.People.UserSettings {
    /// <summary>
    /// Only forwards the manager to the base constructor; the attribute cache that the getters
    /// depend on comes from the base class.
    /// </summary>
    public UserTrackerRightsSettings(PELMEDEX.IceLib.People.PeopleManager peopleManager) : base(peopleManager) {
    }

    /// <summary>
    /// Shows the shape every getter follows: open a session trace scope, read one attribute by its
    /// key from UserTrackerRightsAttributes, convert it, and log and rethrow on failure. A new
    /// right should copy this shape and add its key to that class.
    /// </summary>
    public bool CanAddIndividuals {
      get {
        // The cast and the session lookup run in the using header, outside the try. A failure
        // there, such as a cache of the wrong type, escapes without passing through the People
        // trace catch below. Disposing the scope when the getter returns or throws ends the
        // session tracing for this read.
        using (PELMEDEX.IceLib.Internal.TraceContext.SessionIdFromSession(((PELMEDEX.IceLib.People.PeopleWatchedAttributeCache)_UserSettingsCache).PeopleManager.Session)) {
          try {
            // The key string chooses which stored attribute is read, so this right depends on the
            // exact text "Add Individuals".
            return base.GetAttributeAsBool(UserTrackerRightsAttributes.CanAddIndividuals);
          } catch (System.Exception ex) {
            PELMEDEX.IceLib.Internal.TraceTopics.People.exception(ex);
            // A bare throw rethrows the same exception with its stack trace intact, so logging
            // here does not change what the caller sees.
            throw;
          }
        }
      }
    }

    /// <summary>
    /// Reads the "Modify Individuals" attribute. The property name says Update while the stored key
    /// says Modify.
    /// </summary>
    public bool CanUpdateIndividuals {
      get {
        using (PELMEDEX.IceLib.Internal.TraceContext.SessionIdFromSession(((PELMEDEX.IceLib.People.PeopleWatchedAttributeCache)_UserSettingsCache).PeopleManager.Session)) {
          try {
            return base.GetAttributeAsBool(UserTrackerRightsAttributes.CanUpdateIndividuals);
          } catch (System.Exception ex) {
            PELMEDEX.IceLib.Internal.TraceTopics.People.exception(ex);
            throw;
          }
        }
      }
    }

    /// <summary>
    /// Reads the "Delete Individuals" attribute, in the same way as the other bool rights.
    /// </summary>
    public bool CanDeleteIndividuals {
      get {
        using (PELMEDEX.IceLib.Internal.TraceContext.SessionIdFromSession(((PELMEDEX.IceLib.People.PeopleWatchedAttributeCache)_UserSettingsCache).PeopleManager.Session)) {
          try {
            return base.GetAttributeAsBool(UserTrackerRightsAttributes.CanDeleteIndividuals);
          } catch (System.Exception ex) {
            PELMEDEX.IceLib.Internal.TraceTopics.People.exception(ex);
            throw;
          }
        }
      }
    }

    /// <summary>
    /// The key text, "View Interactions Non Participant", uses a different word order from the
    /// property name.
    /// </summary>
    public bool CanViewNonParticipantInteractions {
      get {
        using (PELMEDEX.IceLib.Internal.TraceContext.SessionIdFromSession(((PELMEDEX.IceLib.People.PeopleWatchedAttributeCache)_UserSettingsCache).PeopleManager.Session)) {
          try {
            return base.GetAttributeAsBool(UserTrackerRightsAttributes.CanViewNonParticipantInteractions);
          } catch (System.Exception ex) {
            PELMEDEX.IceLib.Internal.TraceTopics.People.exception(ex);
            throw;
          }
        }
      }
    }

    /// <summary>
    /// Reads "Modify Interactions". Like the other Update rights, it maps to a key that says
    /// Modify.
    /// </summary>
    public bool CanUpdateInteractions {
      get {
        using (PELMEDEX.IceLib.Internal.TraceContext.SessionIdFromSession(((PELMEDEX.IceLib.People.PeopleWatchedAttributeCache)_UserSettingsCache).PeopleManager.Session)) {
          try {
            return base.GetAttributeAsBool(UserTrackerRightsAttributes.CanUpdateInteractions);
          } catch (System.Exception ex) {
            PELMEDEX.IceLib.Internal.TraceTopics.People.exception(ex);
            throw;
          }
        }
      }
    }

    /// <summary>
    /// Reads "Add Organizations" through the same scope, log and rethrow pattern.
    /// </summary>
    public bool CanAddOrganizations {
      get {
        using (PELMEDEX.IceLib.Internal.TraceContext.SessionIdFromSession(((PELMEDEX.IceLib.People.PeopleWatchedAttributeCache)_UserSettingsCache).PeopleManager.Session)) {
          try {
            return base.GetAttributeAsBool(UserTrackerRightsAttributes.CanAddOrganizations);
          } catch (System.Exception ex) {
            PELMEDEX.IceLib.Internal.TraceTopics.People.exception(ex);
            throw;
          }
        }
      }
    }

    public bool CanUpdateOrganizations {
      get {
        using (PELMEDEX.IceLib.Internal.TraceContext.SessionIdFromSession(((PELMEDEX.IceLib.People.PeopleWatchedAttributeCache)_UserSettingsCache).PeopleManager.Session)) {
          try {
            return base.GetAttributeAsBool(UserTrackerRightsAttributes.CanUpdateOrganizations);
          } catch (System.Exception ex) {
            PELMEDEX.IceLib.Internal.TraceTopics.People.exception(ex);
            throw;
          }
        }
      }
    }

    /// <summary>
    /// Reads "Delete Organizations". This is the last of the three organization rights.
    /// </summary>
    public bool CanDeleteOrganizations {
      get {
        using (PELMEDEX.IceLib.Internal.TraceContext.SessionIdFromSession(((PELMEDEX.IceLib.People.PeopleWatchedAttributeCache)_UserSettingsCache).PeopleManager.Session)) {
          try {
            return base.GetAttributeAsBool(UserTrackerRightsAttributes.CanDeleteOrganizations);
          } catch (System.Exception ex) {
            PELMEDEX.IceLib.Internal.TraceTopics.People.exception(ex);
            throw;
          }
        }
      }
    }

    /// <summary>
    /// Reads "Add Private Individuals". This key is separate from the plain "Add Individuals"
    /// right.
    /// </summary>
    public bool CanAddPrivateIndividuals {
      get {
        using (PELMEDEX.IceLib.Internal.TraceContext.SessionIdFromSession(((PELMEDEX.IceLib.People.PeopleWatchedAttributeCache)_UserSettingsCache).PeopleManager.Session)) {
          try {
            return base.GetAttributeAsBool(UserTrackerRightsAttributes.CanAddPrivateIndividuals);
          } catch (System.Exception ex) {
            PELMEDEX.IceLib.Internal.TraceTopics.People.exception(ex);
            throw;
          }
        }
      }
    }

    /// <summary>
    /// Reads the "Tracker Admin" attribute, whose key text is shorter than the property name.
    /// </summary>
    public bool CanPerformTrackerAdministration {
      get {
        using (PELMEDEX.IceLib.Internal.TraceContext.SessionIdFromSession(((PELMEDEX.IceLib.People.PeopleWatchedAttributeCache)_UserSettingsCache).PeopleManager.Session)) {
          try {
            return base.GetAttributeAsBool(UserTrackerRightsAttributes.CanPerformTrackerAdministration);
          } catch (System.Exception ex) {
            PELMEDEX.IceLib.Internal.TraceTopics.People.exception(ex);
            throw;
          }
        }
      }
    }

    /// <summary>
    /// The property is named CanUse… but the key constant is named AllowRelatedInteractionsPage. A
    /// search by the property name will not find its key.
    /// </summary>
    public bool CanUseRelatedInteractionsPage {
      get {
        using (PELMEDEX.IceLib.Internal.TraceContext.SessionIdFromSession(((PELMEDEX.IceLib.People.PeopleWatchedAttributeCache)_UserSettingsCache).PeopleManager.Session)) {
          try {
            return base.GetAttributeAsBool(UserTrackerRightsAttributes.AllowRelatedInteractionsPage);
          } catch (System.Exception ex) {
            PELMEDEX.IceLib.Internal.TraceTopics.People.exception(ex);
            throw;
          }
        }
      }
    }

    /// <summary>
    /// This is the only right returned as a list of strings instead of a bool. Each call builds a
    /// new read-only wrapper, so callers cannot add or remove items through it.
    /// </summary>
    public System.Collections.ObjectModel.ReadOnlyCollection<string> ViewUserInteractionHistory {
      get {
        using (PELMEDEX.IceLib.Internal.TraceContext.SessionIdFromSession(((PELMEDEX.IceLib.People.PeopleWatchedAttributeCache)_UserSettingsCache).PeopleManager.Session)) {
          try {
            // ReadOnlyCollection rejects a null list with ArgumentNullException. That error is
            // logged and rethrown by the catch below, like any other failure.
            return new System.Collections.ObjectModel.ReadOnlyCollection<string>(base.GetAttributeAsStrings(UserTrackerRightsAttributes.ViewUserInteractionHistory));
          } catch (System.Exception ex) {
            PELMEDEX.IceLib.Internal.TraceTopics.People.exception(ex);
            throw;
          }
        }
      }
    }
  }
  /// <summary>
  /// Maps each right to the attribute name that the getters pass to the base class. The fields are
  /// static readonly rather than const, so other assemblies read the current value at run time
  /// instead of a copy made when they were compiled.
  /// </summary>
  public static class UserTrackerRightsAttributes {
    public static readonly string CanAddIndividuals = "Add Individuals";
    public static readonly string CanUpdateIndividuals = "Modify Individuals";
    public static readonly string CanDeleteIndividuals = "Delete Individuals";
    public static readonly string CanViewNonParticipantInteractions = "View Interactions Non Participant";
    public static readonly string CanUpdateInteractions = "Modify Interactions";
    public static readonly string CanAddOrganizations = "Add Organizations";
    public static readonly string CanUpdateOrganizations = "Modify Organizations";
    public static readonly string CanDeleteOrganizations = "Delete Organizations";
    public static readonly string CanAddPrivateIndividuals = "Add Private Individuals";
    /// <summary>
    /// The key "Tracker Admin" is much shorter than the field name. Search by this string, not by
    /// the field name, when tracing where the right is stored.
    /// </summary>
    public static readonly string CanPerformTrackerAdministration = "Tracker Admin";
    public static readonly string AllowRelatedInteractionsPage = "Allow Related Interactions Page";
    public static readonly string ViewUserInteractionHistory = "View User Interaction History";
  }
}
namespace PELMEDEX.IceLib.Internal {
  /// <summary>
  /// Builds XML by hand on top of XmlSerializationWriter: a "rows" root holding one "row" element
  /// per result, with every field as an attribute. The methods must be called in the order root,
  /// set, row.
  /// </summary>
  internal class XmlSerializationWriterRWPResultSet2093589423 : System.Xml.Serialization.XmlSerializationWriter {
    /// <summary>
    /// Entry point; o must be an RWPResultSet or null. A null input still produces a document,
    /// containing only an empty "rows" element.
    /// </summary>
    public void Write4_rows(object o) {
      WriteStartDocument();
      if (o == null) {
        WriteEmptyTag("rows", "");
        return;
      }
      // Marks the element written next as the document's top-level element, so it must come
      // directly before the root is written.
      TopLevelElement();
      // The cast throws InvalidCastException for any other type. Passing isNullable and needType
      // as false means no xsi:nil or xsi:type markup is added to the root.
      Write3_RWPResultSet("rows", "", (RWPResultSet)o, false, false);
    }

    /// <summary>
    /// Writes one result set as the element named n, with each entry of Results as a child "row".
    /// </summary>
    private void Write3_RWPResultSet(string n, string ns, RWPResultSet o, bool isNullable, bool needType) {
      // When the set is null it writes a nil tag only if isNullable is set. Otherwise nothing is
      // written, not even an empty element.
      if (o == null) {
        if (isNullable) {
          WriteNullTagLiteral(n, ns);
        }
        return;
      }
      // Without needType, only the exact RWPResultSet type is accepted. A derived class is
      // rejected through CreateUnknownTypeException rather than written with only its base fields.
      if (!needType && o.GetType() != typeof(RWPResultSet)) {
        throw CreateUnknownTypeException(o);
      }
      WriteStartElement(n, ns, o, false, null);
      if (needType) {
        WriteXsiType(null, "");
      }
      // A null Results array gives an element with no rows. An array of 3 entries with one null
      // gives two "row" children, because Write2 skips null rows when isNullable is false.
      RWPResultXML[] results = o.Results;
      if (results != null) {
        for (int i = 0; i < results.Length; i++) {
          Write2_RWPResultXML("row", "", results[i], false, false);
        }
      }
      WriteEndElement(o);
    }

    /// <summary>
    /// Writes one row as a single element that carries all of its data as attributes and has no
    /// child content.
    /// </summary>
    private void Write2_RWPResultXML(string n, string ns, RWPResultXML o, bool isNullable, bool needType) {
      if (o == null) {
        if (isNullable) {
          WriteNullTagLiteral(n, ns);
        }
        return;
      }
      // Uses the same exact-type rule as Write3. An instance of a class derived from RWPResultXML
      // throws unless needType is set.
      if (!needType && o.GetType() != typeof(RWPResultXML)) {
        throw CreateUnknownTypeException(o);
      }
      WriteStartElement(n, ns, o, false, null);
      if (needType) {
        WriteXsiType(null, "");
      }
      // The attribute order here is the order in the output. Several XML names differ from the
      // property names, for example ICInteractionID comes from SpecialICInteractionId and IndivID
      // from IndivIndividualId. Renaming a property does not change the XML, but renaming a
      // literal here changes it for every reader of the document.
      WriteAttribute("ICInteractionID", "", o.SpecialICInteractionId);
      WriteAttribute("IndivBusinessStreetAddress", "", o.IndivBusinessStreetAddress);
      WriteAttribute("IndivBusinessCity", "", o.IndivBusinessCity);
      WriteAttribute("IndivBusinessState", "", o.IndivBusinessState);
      WriteAttribute("IndivBusinessZip", "", o.IndivBusinessZip);
      WriteAttribute("IndivBusinessCountry", "", o.IndivBusinessCountry);
      WriteAttribute("IndivHomeStreetAddress", "", o.IndivHomeStreetAddress);
      WriteAttribute("IndivHomeCity", "", o.IndivHomeCity);
      WriteAttribute("IndivHomeState", "", o.IndivHomeState);
      WriteAttribute("IndivHomeZip", "", o.IndivHomeZip);
      WriteAttribute("IndivHomeCountry", "", o.IndivHomeCountry);
      WriteAttribute("IndivBusinessEmail", "", o.IndivBusinessEmail);
      WriteAttribute("IndivBusinessPhone", "", o.IndivBusinessPhone);
      WriteAttribute("IndivBusinessPhone2", "", o.IndivBusinessPhone2);
      WriteAttribute("IndivBusinessMobile", "", o.IndivBusinessMobile);
      WriteAttribute("IndivBusinessFax", "", o.IndivBusinessFax);
      WriteAttribute("IndivBusinessPager", "", o.IndivBusinessPager);
      WriteAttribute("IndivBusinessChat", "", o.IndivBusinessChat);
      WriteAttribute("IndivBusinessUrl", "", o.IndivBusinessUrl);
      WriteAttribute("IndivAssistantPhone", "", o.IndivAssistantPhone);
      WriteAttribute("IndivHomePhone", "", o.IndivHomePhone);
      WriteAttribute("IndivHomeEmail", "", o.IndivHomeEmail);
      WriteAttribute("IndivHomePhone2", "", o.IndivHomePhone2);
      WriteAttribute("IndivHomeMobile", "", o.IndivHomeMobile);
      WriteAttribute("IndivHomeFax", "", o.IndivHomeFax);
      WriteAttribute("IndivHomePager", "", o.IndivHomePager);
      WriteAttribute("IndivHomeChat", "", o.IndivHomeChat);
      WriteAttribute("IndivHomeUrl", "", o.IndivHomeUrl);
      // The individual's identity fields use short XML names, dropping the Indiv prefix that the
      // properties carry.
      WriteAttribute("IndivID", "", o.IndivIndividualId);
      WriteAttribute("ICUserID", "", o.IndivICUserId);
      WriteAttribute("StationName", "", o.IndivStationName);
      WriteAttribute("FirstName", "", o.IndivFirstName);
      WriteAttribute("MiddleName", "", o.IndivMiddleName);
      WriteAttribute("LastName", "", o.IndivLastName);
      WriteAttribute("JobTitle", "", o.IndivJobTitle);
      WriteAttribute("Company", "", o.IndivCompany);
      WriteAttribute("Department", "", o.IndivDepartment);
      WriteAttribute("AssistantName", "", o.IndivAssistantName);
      WriteAttribute("IndivImage", "", o.IndivImageFile);
      WriteAttribute("IndivURL", "", o.IndivUrl);
      WriteAttribute("WebLogin", "", o.IndivWebLogin);
      WriteAttribute("WebPassword", "", o.IndivWebPassword);
      WriteAttribute("AppIndivID", "", o.IndivApplicationId);
      WriteAttribute("Gender", "", o.IndivGender);
      WriteAttribute("IndivExtID", "", o.IndivIndividualExternalId);
      WriteAttribute("IndivExtSource", "", o.IndivIndividualExternalSource);
      WriteAttribute("IndivRemarks", "", o.IndivIndividualRemarks);
      WriteAttribute("IndivTypeID", "", o.IndivIndividualTypeId);
      WriteAttribute("IndivTitleID", "", o.IndivTitleId);
      // The organization block begins here. Its ID, type and external fields use short forms such
      // as OrgID and OrgExtID.
      WriteAttribute("OrgName", "", o.OrgName);
      WriteAttribute("OrgID", "", o.OrgOrganizationId);
      WriteAttribute("OrgTypeID", "", o.OrgOrganizationTypeId);
      WriteAttribute("AppOrgID", "", o.OrgApplicationId);
      WriteAttribute("OrgExtID", "", o.OrgExternalId);
      WriteAttribute("OrgExtSource", "", o.OrgExternalSource);
      WriteAttribute("OrgRemarks", "", o.OrgRemarks);
      WriteAttribute("OrgBusinessStreetAddress", "", o.OrgBusinessStreetAddress);
      WriteAttribute("OrgBusinessCity", "", o.OrgBusinessCity);
      WriteAttribute("OrgBusinessState", "", o.OrgBusinessState);
      WriteAttribute("OrgBusinessZip", "", o.OrgBusinessZip);
      WriteAttribute("OrgBusinessCountry", "", o.OrgBusinessCountry);
      WriteAttribute("OrgBusinessEmail", "", o.OrgBusinessEmail);
      WriteAttribute("OrgBusinessPhone", "", o.OrgBusinessPhone);
      WriteAttribute("OrgBusinessPhone2", "", o.OrgBusinessPhone2);
      WriteAttribute("OrgBusinessMobile", "", o.OrgBusinessMobile);
      WriteAttribute("OrgBusinessFax", "", o.OrgBusinessFax);
      WriteAttribute("OrgBusinessPager", "", o.OrgBusinessPager);
      WriteAttribute("OrgBusinessChat", "", o.OrgBusinessChat);
      WriteAttribute("OrgBusinessUrl", "", o.OrgBusinessUrl);
      // The location block uses the same short Loc names as the organization block, then lists the
      // same business contact fields.
      WriteAttribute("LocName", "", o.LocName);
      WriteAttribute("LocID", "", o.LocLocationId);
      WriteAttribute("AppLocID", "", o.LocApplicationId);
      WriteAttribute("LocExtID", "", o.LocExternalId);
      WriteAttribute("LocExtSource", "", o.LocExternalSource);
      WriteAttribute("LocRemarks", "", o.LocRemarks);
      WriteAttribute("LocBusinessStreetAddress", "", o.LocBusinessStreetAddress);
      WriteAttribute("LocBusinessCity", "", o.LocBusinessCity);
      WriteAttribute("LocBusinessState", "", o.LocBusinessState);
      WriteAttribute("LocBusinessZip", "", o.LocBusinessZip);
      WriteAttribute("LocBusinessCountry", "", o.LocBusinessCountry);
      WriteAttribute("LocBusinessEmail", "", o.LocBusinessEmail);
      WriteAttribute("LocBusinessPhone", "", o.LocBusinessPhone);
      WriteAttribute("LocBusinessPhone2", "", o.LocBusinessPhone2);
      WriteAttribute("LocBusinessMobile", "", o.LocBusinessMobile);
      WriteAttribute("LocBusinessFax", "", o.LocBusinessFax);
      WriteAttribute("LocBusinessPager", "", o.LocBusinessPager);
      WriteAttribute("LocBusinessChat", "", o.LocBusinessChat);
      WriteAttribute("LocBusinessUrl", "", o.LocBusinessUrl);
      // The General properties are written without their prefix, so GeneralSource becomes Source
      // and GeneralOwner becomes Owner.
      WriteAttribute("InteractionAddress", "", o.GeneralInteractionAddress);
      WriteAttribute("InteractionType", "", o.GeneralInteractionType);
      WriteAttribute("Source", "", o.GeneralSource);
      WriteAttribute("IsPrivate", "", o.GeneralIsPrivate);
      WriteAttribute("Replicate", "", o.GeneralReplicate);
      WriteAttribute("IsDefinitiveResult", "", o.GeneralIsDefinitiveResult);
      WriteAttribute("IsStopSource", "", o.GeneralIsStopSource);
      WriteAttribute("ICInteractionAttribute", "", o.GeneralICInteractionAttribute);
      WriteAttribute("DisplayName", "", o.GeneralDisplayName);
      WriteAttribute("ContactSummary", "", o.GeneralContactSummary);
      WriteAttribute("Origin", "", o.GeneralOrigin);
      WriteAttribute("InteractionDirection", "", o.GeneralInteractionDirection);
      WriteAttribute("Owner", "", o.GeneralOwner);
      // The last three attributes also drop their prefix: CommonExternalId becomes ExtID and
      // CommonRemarks becomes Remarks.
      WriteAttribute("ExtID", "", o.CommonExternalId);
      WriteAttribute("ExtSource", "", o.ExternalSource);
      WriteAttribute("Remarks", "", o.CommonRemarks);
      WriteEndElement(o);
    }

    /// <summary>
    /// Registers no type callbacks. Every type this writer handles is written directly by the
    /// methods above.
    /// </summary>
    protected override void InitCallbacks() {
    }

    public XmlSerializationWriterRWPResultSet2093589423() {
    }
  }
}

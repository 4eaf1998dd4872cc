using System;

namespace PELMEDEX.IceLib.Tracker
{
   /// <summary>
   /// Plain data holder with no validation: every setter stores the value as given, so null, empty
   /// or duplicate values pass through unchanged and callers must check what they read.
   /// </summary>
   public class ReverseWhitepagesIndividualInfo
   {
      /// <summary>
      /// The identifier is kept as a string, so comparisons between individuals are ordinal string
      /// comparisons, not numeric ones; "007" and "7" count as different ids.
      /// </summary>
      string _IndividualId;
      string _ICUserId;
      string _StationName;
      string _FirstName;
      string _MiddleName;
      string _LastName;
      string _JobTitle;
      string _Company;
      string _Department;
      string _AssistantName;
      string _ImageFile;
      string _Url;
      string _WebLogin;
      /// <summary>
      /// Held as a plain managed string in memory for the life of the object and returned unchanged
      /// by the getter; nothing here masks or clears it.
      /// </summary>
      string _WebPassword;
      string _ApplicationId;
      string _Gender;
      string _ExternalId;
      string _ExternalSource;
      string _Remarks;
      /// <summary>
      /// Nullable so that "no type id" stays distinct from a real id of 0; callers should test
      /// HasValue rather than compare against 0.
      /// </summary>
      long? _IndividualTypeId;
      /// <summary>
      /// Nullable for the same reason as the individual type id: an absent title id reads back as
      /// null, not 0.
      /// </summary>
      long? _TitleId;
      /// <summary>
      /// Business and home addresses use parallel field sets; a change to one group usually needs
      /// the matching change to the other so the two stay symmetrical.
      /// </summary>
      string _BusinessStreetAddress;
      string _BusinessCity;
      string _BusinessState;
      string _BusinessZip;
      string _BusinessCountry;
      string _HomeStreetAddress;
      string _HomeCity;
      string _HomeState;
      string _HomeZip;
      string _HomeCountry;
      string _BusinessEmail;
      /// <summary>
      /// Phone, fax and pager numbers are free-form strings with no normalization, so the same
      /// number may appear in different formats across fields or records.
      /// </summary>
      string _BusinessPhone;
      /// <summary>
      /// The second business number is independent of the first; setting it does not require or
      /// change the primary business phone.
      /// </summary>
      string _BusinessPhone2;
      string _BusinessMobile;
      string _BusinessFax;
      string _BusinessPager;
      string _BusinessChat;
      string _BusinessUrl;
      string _AssistantPhone;
      string _HomePhone;
      string _HomeEmail;
      /// <summary>
      /// The second home number is likewise independent of the primary home phone.
      /// </summary>
      string _HomePhone2;
      string _HomeMobile;
      string _HomeFax;
      string _HomePager;
      string _HomeChat;
      string _HomeUrl;



      #region Properties
      /// <summary>Gets or sets the business street address.</summary>
      public string BusinessStreetAddress
      {
         get { return _BusinessStreetAddress; }
         set { _BusinessStreetAddress = value; }
      }


      /// <summary>Gets or sets the business city.</summary>
      public string BusinessCity
      {
         get { return _BusinessCity; }
         set { _BusinessCity = value; }
      }


      /// <summary>Gets or sets the business state.</summary>
      public string BusinessState
      {
         get { return _BusinessState; }
         set { _BusinessState = value; }
      }


      /// <summary>Gets or sets the business zip.</summary>
      public string BusinessZip
      {
         get { return _BusinessZip; }
         set { _BusinessZip = value; }
      }


      /// <summary>Gets or sets the business country.</summary>
      public string BusinessCountry
      {
         get { return _BusinessCountry; }
         set { _BusinessCountry = value; }
      }


      /// <summary>Gets or sets the home street address.</summary>
      public string HomeStreetAddress
      {
         get { return _HomeStreetAddress; }
         set { _HomeStreetAddress = value; }
      }


      /// <summary>Gets or sets the home city.</summary>
      public string HomeCity
      {
         get { return _HomeCity; }
         set { _HomeCity = value; }
      }


      /// <summary>Gets or sets the home state.</summary>
      public string HomeState
      {
         get { return _HomeState; }
         set { _HomeState = value; }
      }


      /// <summary>Gets or sets the home zip.</summary>
      public string HomeZip
      {
         get { return _HomeZip; }
         set { _HomeZip = value; }
      }


      /// <summary>Gets or sets the home country.</summary>
      public string HomeCountry
      {
         get { return _HomeCountry; }
         set { _HomeCountry = value; }
      }


      /// <summary>Gets or sets the business email.</summary>
      public string BusinessEmail
      {
         get { return _BusinessEmail; }
         set { _BusinessEmail = value; }
      }


      /// <summary>Gets or sets the business phone.</summary>
      public string BusinessPhone
      {
         get { return _BusinessPhone; }
         set { _BusinessPhone = value; }
      }


      /// <summary>Gets or sets the business phone2.</summary>
      public string BusinessPhone2
      {
         get { return _BusinessPhone2; }
         set { _BusinessPhone2 = value; }
      }


      /// <summary>Gets or sets the business mobile.</summary>
      public string BusinessMobile
      {
         get { return _BusinessMobile; }
         set { _BusinessMobile = value; }
      }


      /// <summary>Gets or sets the business fax.</summary>
      public string BusinessFax
      {
         get { return _BusinessFax; }
         set { _BusinessFax = value; }
      }


      /// <summary>Gets or sets the business pager.</summary>
      public string BusinessPager
      {
         get { return _BusinessPager; }
         set { _BusinessPager = value; }
      }


      /// <summary>Gets or sets the business chat.</summary>
      public string BusinessChat
      {
         get { return _BusinessChat; }
         set { _BusinessChat = value; }
      }


      /// <summary>Gets or sets the business URL.</summary>
      public string BusinessUrl
      {
         get { return _BusinessUrl; }
         set { _BusinessUrl = value; }
      }


      /// <summary>Gets or sets the assistant phone.</summary>
      public string AssistantPhone
      {
         get { return _AssistantPhone; }
         set { _AssistantPhone = value; }
      }


      /// <summary>Gets or sets the home phone.</summary>
      public string HomePhone
      {
         get { return _HomePhone; }
         set { _HomePhone = value; }
      }


      /// <summary>Gets or sets the home email.</summary>
      public string HomeEmail
      {
         get { return _HomeEmail; }
         set { _HomeEmail = value; }
      }


      /// <summary>Gets or sets the home phone2.</summary>
      public string HomePhone2
      {
         get { return _HomePhone2; }
         set { _HomePhone2 = value; }
      }


      /// <summary>Gets or sets the home mobile.</summary>
      public string HomeMobile
      {
         get { return _HomeMobile; }
         set { _HomeMobile = value; }
      }


      /// <summary>Gets or sets the home fax.</summary>
      public string HomeFax
      {
         get { return _HomeFax; }
         set { _HomeFax = value; }
      }


      /// <summary>Gets or sets the home pager.</summary>
      public string HomePager
      {
         get { return _HomePager; }
         set { _HomePager = value; }
      }


      /// <summary>Gets or sets the home chat.</summary>
      public string HomeChat
      {
         get { return _HomeChat; }
         set { _HomeChat = value; }
      }


      /// <summary>Gets or sets the home URL.</summary>
      public string HomeUrl
      {
         get { return _HomeUrl; }
         set { _HomeUrl = value; }
      }


      /// <summary>Gets or sets the individual id.</summary>
      public string IndividualId
      {
         // All string properties start as null on a new instance, not empty, so readers should
         // treat null as "not supplied".
         get { return _IndividualId; }
         set { _IndividualId = value; }
      }


      /// <summary>Gets or sets the IC user id.</summary>
      public string ICUserId
      {
         get { return _ICUserId; }
         set { _ICUserId = value; }
      }


      /// <summary>Gets or sets the name of the station.</summary>
      public string StationName
      {
         get { return _StationName; }
         set { _StationName = value; }
      }


      /// <summary>Gets or sets the first name.</summary>
      public string FirstName
      {
         get { return _FirstName; }
         set { _FirstName = value; }
      }


      /// <summary>Gets or sets the middle name.</summary>
      public string MiddleName
      {
         get { return _MiddleName; }
         set { _MiddleName = value; }
      }


      /// <summary>Gets or sets the last name.</summary>
      public string LastName
      {
         get { return _LastName; }
         set { _LastName = value; }
      }


      /// <summary>Gets or sets the job title.</summary>
      public string JobTitle
      {
         get { return _JobTitle; }
         set { _JobTitle = value; }
      }


      /// <summary>Gets or sets the company.</summary>
      public string Company
      {
         get { return _Company; }
         set { _Company = value; }
      }


      /// <summary>Gets or sets the department.</summary>
      public string Department
      {
         get { return _Department; }
         set { _Department = value; }
      }


      /// <summary>Gets or sets the name of the assistant.</summary>
      public string AssistantName
      {
         get { return _AssistantName; }
         set { _AssistantName = value; }
      }


      /// <summary>Gets or sets the image file.</summary>
      public string ImageFile
      {
         // Only the file reference is stored; the class never opens or checks the file.
         get { return _ImageFile; }
         set { _ImageFile = value; }
      }


      /// <summary>Gets or sets the URL.</summary>
      public string Url
      {
         // General URL for the individual, kept apart from the business and home URLs; each of the
         // three is set on its own and none falls back to another.
         get { return _Url; }
         set { _Url = value; }
      }


      /// <summary>Gets or sets the web login.</summary>
      public string WebLogin
      {
         get { return _WebLogin; }
         set { _WebLogin = value; }
      }


      /// <summary>Gets or sets the web password.</summary>
      public string WebPassword
      {
         get { return _WebPassword; }
         set { _WebPassword = value; }
      }


      /// <summary>Gets or sets the application id.</summary>
      public string ApplicationId
      {
         get { return _ApplicationId; }
         set { _ApplicationId = value; }
      }


      /// <summary>Gets or sets the gender.</summary>
      public string Gender
      {
         get { return _Gender; }
         set { _Gender = value; }
      }


      /// <summary>Gets or sets the external id.</summary>
      public string ExternalId
      {
         get { return _ExternalId; }
         set { _ExternalId = value; }
      }


      /// <summary>Gets or sets the external source.</summary>
      public string ExternalSource
      {
         get { return _ExternalSource; }
         set { _ExternalSource = value; }
      }


      /// <summary>Gets or sets the remarks.</summary>
      public string Remarks
      {
         get { return _Remarks; }
         set { _Remarks = value; }
      }


      /// <summary>Gets or sets the individual type id.</summary>
      public long? IndividualTypeId
      {
         // Returns null when no type id was set, since the field starts as null for a new
         // instance.
         get { return _IndividualTypeId; }
         set { _IndividualTypeId = value; }
      }


      /// <summary>Gets or sets the title id.</summary>
      public long? TitleId
      {
         // Returns null until a title id is assigned.
         get { return _TitleId; }
         set { _TitleId = value; }
      }
      #endregion
   }
}

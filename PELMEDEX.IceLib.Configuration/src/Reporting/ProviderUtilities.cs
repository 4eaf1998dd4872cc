using System;
using System.Collections.Generic;
using System.Xml;
using PELMEDEX.IceLib.Connection;
using PELMEDEX.IceLib.Reporting.Metadata;

namespace PELMEDEX.IceLib.Configuration.Reporting
{
   /// <summary>
   /// Shared helpers for the reporting providers. They read values from request XML, match filters,
   /// and check the caller's reporter administrator right.
   /// </summary>
   internal class ProviderUtilities
   {
      /// <summary>
      /// Always true, so every read the providers make through the managers asks for refreshed
      /// data.
      /// </summary>
      public static bool RefreshCache
      {
         get { return true; }
      }

      /// <summary>
      /// Returns the InnerText of the matching tagname in the Xml Document if it exists.
      /// </summary>
      /// <param name="tagName">The Node to match in the xml document</param>
      /// <param name="defaultValue">The default to return if the Node does not exist</param>
      /// <param name="doc">The Xml Document to Traverse</param>
      public static string GetTagOrDefault(string tagName, string defaultValue, XmlDocument doc)
      {
         // Only the first matching element in the whole document is read, at any depth. An element
         // that is present but empty has no FirstChild, so the default is returned.
         var node = doc.GetElementsByTagName(tagName)[0];
         if (node != null && (node.FirstChild != null))
            return node.FirstChild.InnerText;
         return defaultValue;
      }

      /// <summary>
      /// Returns the InnerText of the matching tagname in the Xml Document if it exists. Guid values only.
      /// </summary>
      /// <param name="tagName">The Node to match in the xml document</param>
      /// <param name="defaultValue">The default to return if the Node does not exist</param>
      /// <param name="doc">The Xml Document to Traverse</param>
      public static Guid GetTagOrDefault(string tagName, Guid defaultValue, XmlDocument doc)
      {
         // Text that is not a valid Guid makes the Guid constructor throw; it does not fall back
         // to the default.
         var node = doc.GetElementsByTagName(tagName)[0];
         if (node != null && (node.FirstChild != null))
            return new Guid(node.FirstChild.InnerText);
         return defaultValue;
      }

      /// <summary>
      /// Returns the InnerText of the matching tagname in the Xml Document if it exists. Int values only.
      /// </summary>
      /// <param name="tagName">The Node to match in the xml document</param>
      /// <param name="defaultValue">The default to return if the Node does not exist</param>
      /// <param name="doc">The Xml Document to Traverse</param>
      public static int GetTagOrDefault(string tagName, int defaultValue, XmlDocument doc)
      {
         var node = doc.GetElementsByTagName(tagName)[0];
         if (node != null && (node.FirstChild != null))
         {
            int i = 0;
            // Text that is not a valid integer, or is out of Int32 range, falls back to the
            // default.
            if (Int32.TryParse(node.FirstChild.InnerText, out i))
               return i;
            else
               return defaultValue;
         }
         return defaultValue;
      }

      /// <summary>
      /// Returns the InnerText of the matching tagname in the Xml Document if it exists. Bool values only.
      /// </summary>
      /// <param name="tagName">The Node to match in the xml document</param>
      /// <param name="defaultValue">The default to return if the Node does not exist</param>
      /// <param name="doc">The Xml Document to Traverse</param>
      public static bool GetTagOrDefault(string tagName, bool defaultValue, XmlDocument doc)
      {
         var node = doc.GetElementsByTagName(tagName)[0];
         if (node != null && (node.FirstChild != null))
         {
            // Only the exact lowercase text "true" gives true. "True", "1" and any other non-empty
            // text give false, and empty text gives the default. This matters because
            // bool.ToString writes "True", which this method reads back as false.
            return String.IsNullOrEmpty(node.FirstChild.InnerText) ? defaultValue : node.FirstChild.InnerText.Equals("true") ? true : false;
         }
         return defaultValue;
      }

      /// <summary>
      /// Returns the InnerText of the matching tagname in the Xml Document if it exists. DateTime values only.
      /// </summary>
      /// <param name="tagName">The Node to match in the xml document</param>
      /// <param name="defaultValue">The default to return if the Node does not exist</param>
      /// <param name="doc">The Xml Document to Traverse</param>
      public static DateTime GetTagOrDefault(string tagName, DateTime defaultValue, XmlDocument doc)
      {
         var node = doc.GetElementsByTagName(tagName)[0];
         if (node != null && (node.FirstChild != null))
         {
            DateTime value;
            // Parsing follows the current culture's date format, so the same text can read
            // differently on other servers. Text that cannot be parsed falls back to the default.
            if (DateTime.TryParse(node.FirstChild.InnerText, out value))
               return value;
            else
               return defaultValue;
         }
         return defaultValue;
      }

      /// <summary>
      /// Returns the InnerText of the matching tagname in the Xml Document if it exists. Orientation values only.
      /// </summary>
      /// <param name="tagName">The Node to match in the xml document</param>
      /// <param name="defaultValue">The default to return if the Node does not exist</param>
      /// <param name="doc">The Xml Document to Traverse</param>
      public static Orientation GetTagOrDefault(string tagName, Orientation defaultValue, XmlDocument doc)
      {
         var node = doc.GetElementsByTagName(tagName)[0];
         if (node != null && (node.FirstChild != null))
            return StringToOrientationEnum(node.FirstChild.InnerText);
         return defaultValue;
      }

      /// <summary>
      /// Gets the InnerText of the correlating tag or returns the default value if the node does not exist.
      /// </summary>
      public static DayOfWeek GetTagOrDefault(string tagName, DayOfWeek defaultValue, XmlDocument doc)
      {
         var node = doc.GetElementsByTagName(tagName)[0];
         if (node != null && (node.FirstChild != null))
            return StringToDayOfWeekEnum(node.FirstChild.InnerText);
         return defaultValue;
      }

      /// <summary>
      /// Gets the InnerText of the correlating tag or returns the default value if the node does not exist.
      /// </summary>
      public static ParameterSource GetTagOrDefault(string tagName, ParameterSource defaultValue, XmlDocument doc)
      {
         var node = doc.GetElementsByTagName(tagName)[0];
         if (node != null && (node.FirstChild != null))
            return StringToParameterSourceEnum(node.FirstChild.InnerText);
         return defaultValue;
      }

      /// <summary>
      /// Gets the InnerText of the correlating tag or returns the default value if the node does not exist.
      /// </summary>
      public static ReportingParameterDataType GetTagOrDefault(string tagName, ReportingParameterDataType defaultValue, XmlDocument doc)
      {
         var node = doc.GetElementsByTagName(tagName)[0];
         if (node != null && (node.FirstChild != null))
            return StringToParameterDataTypeEnum(node.FirstChild.InnerText);
         return defaultValue;
      }

      /// <summary>
      /// Gets the InnerText of the correlating tag or returns the default value if the node does not exist.
      /// </summary>
      public static ReportingParameterTypes GetTagOrDefault(string tagName, ReportingParameterTypes defaultValue, XmlDocument doc)
      {
         var node = doc.GetElementsByTagName(tagName)[0];
         if (node != null && (node.FirstChild != null))
            return StringToParameterTypeEnum(node.FirstChild.InnerText);
         return defaultValue;
      }

      /// <summary>
      /// Gets the InnerText of the correlating tag or returns the default value if the node does not exist.
      /// </summary>
      public static ReportType GetTagOrDefault(string tagName, ReportType defaultValue, XmlDocument doc)
      {
         var node = doc.GetElementsByTagName(tagName)[0];
         if (node != null && (node.FirstChild != null))
            return StringToReportTypeEnum(node.FirstChild.InnerText);
         return defaultValue;
      }

      /// <summary>
      /// Determines if a filter matches a value based on type
      /// </summary>
      public static bool IsMatch(string filter, string filterType, string value)
      {
         // The filter_type codes are "0" for starts with, "2" for contains and "3" for equals, all
         // case-insensitive through the current culture's ToLower. Any other code, including "1",
         // never matches.
         switch (filterType)
         {
            case "0":
               // A null category value throws here.
               return value.ToLower().StartsWith(filter.ToLower());
            case "2":
               return value.ToLower().Contains(filter.ToLower());
            case "3":
               return value.ToLower().Equals(filter.ToLower());         
            }
         return false;
      }

      /// <summary>
      /// Converts a string value to a DayOfWeek. If no day is in the Enumeration, Monday is returned.
      /// </summary>
      private static DayOfWeek StringToDayOfWeekEnum(string value)
      {
         var returnType = DayOfWeek.Monday;
         // The comparison is exact and case-sensitive against the enum names. For example,
         // "monday" does not match and so also falls through to Monday.
         if (Enum.GetName(typeof(DayOfWeek), DayOfWeek.Monday).Equals(value))
         {
            returnType = DayOfWeek.Monday;
         }
         else if (Enum.GetName(typeof(DayOfWeek), DayOfWeek.Tuesday).Equals(value))
         {
            returnType = DayOfWeek.Tuesday;
         }
         else if (Enum.GetName(typeof(DayOfWeek), DayOfWeek.Wednesday).Equals(value))
         {
            returnType = DayOfWeek.Wednesday;
         }
         else if (Enum.GetName(typeof(DayOfWeek), DayOfWeek.Thursday).Equals(value))
         {
            returnType = DayOfWeek.Thursday;
         }
         else if (Enum.GetName(typeof(DayOfWeek), DayOfWeek.Friday).Equals(value))
         {
            returnType = DayOfWeek.Friday;
         }
         else if (Enum.GetName(typeof(DayOfWeek), DayOfWeek.Saturday).Equals(value))
         {
            returnType = DayOfWeek.Saturday;
         }
         else if (Enum.GetName(typeof(DayOfWeek), DayOfWeek.Sunday).Equals(value))
         {
            returnType = DayOfWeek.Sunday;
         }
         return returnType;
      }

      /// <summary>
      /// Converts a string value to an Orientation enum value. If no type is returned, Portrait is returned.
      /// </summary>
      private static Orientation StringToOrientationEnum(string value)
      {
         Orientation type;
         if (Enum.GetName(typeof(Orientation), Orientation.Portrait).Equals(value))
         {
            type = Orientation.Portrait;
         }
         else if (Enum.GetName(typeof(Orientation), Orientation.Landscape).Equals(value))
         {
            type = Orientation.Landscape;
         }
         else
         {
            type = Orientation.Portrait;
         }
         return type;
      }

      /// <summary>
      /// Converts a string value to an ReportType enum value. If no type is returned, StandardReport is returned.
      /// </summary>
      private static ReportType StringToReportTypeEnum(string value)
      {
         ReportType type;
         if (Enum.GetName(typeof(ReportType), ReportType.StandardReport).Equals(value))
         {
            type = ReportType.StandardReport;
         }
         else if (Enum.GetName(typeof(ReportType), ReportType.ReportChart).Equals(value))
         {
            type = ReportType.ReportChart;
         }
         else if (Enum.GetName(typeof(ReportType), ReportType.CallLog).Equals(value))
         {
            type = ReportType.CallLog;
         }
         else
         {
            type = ReportType.StandardReport;
         }
         return type;
      }

      /// <summary>
      /// Converts a string value to an ReportingParameterDataType enum value. If no type is returned, String is returned.
      /// </summary>
      private static ReportingParameterDataType StringToParameterDataTypeEnum(string value)
      {
         ReportingParameterDataType type;
         if (Enum.GetName(typeof(ReportingParameterDataType), ReportingParameterDataType.String).Equals(value))
         {
            type = ReportingParameterDataType.String;
         }
         else if (Enum.GetName(typeof(ReportingParameterDataType), ReportingParameterDataType.Int32).Equals(value))
         {
            type = ReportingParameterDataType.Int32;
         }
         else if (Enum.GetName(typeof(ReportingParameterDataType), ReportingParameterDataType.Int64).Equals(value))
         {
            type = ReportingParameterDataType.Int64;
         }
         else if (Enum.GetName(typeof(ReportingParameterDataType), ReportingParameterDataType.Single).Equals(value))
         {
            type = ReportingParameterDataType.Single;
         }
         else if (Enum.GetName(typeof(ReportingParameterDataType), ReportingParameterDataType.Double).Equals(value))
         {
            type = ReportingParameterDataType.Double;
         }
         else if (Enum.GetName(typeof(ReportingParameterDataType), ReportingParameterDataType.Boolean).Equals(value))
         {
            type = ReportingParameterDataType.Boolean;
         }
         else if (Enum.GetName(typeof(ReportingParameterDataType), ReportingParameterDataType.DateTime).Equals(value))
         {
            type = ReportingParameterDataType.DateTime;
         }
         else if (Enum.GetName(typeof(ReportingParameterDataType), ReportingParameterDataType.StringArray).Equals(value))
         {
            type = ReportingParameterDataType.StringArray;
         }
         else if (Enum.GetName(typeof(ReportingParameterDataType), ReportingParameterDataType.Int32Array).Equals(value))
         {
            type = ReportingParameterDataType.Int32Array;
         }
         else if (Enum.GetName(typeof(ReportingParameterDataType), ReportingParameterDataType.Int64Array).Equals(value))
         {
            type = ReportingParameterDataType.Int64Array;
         }
         else if (Enum.GetName(typeof(ReportingParameterDataType), ReportingParameterDataType.SingleArray).Equals(value))
         {
            type = ReportingParameterDataType.SingleArray;
         }
         else if (Enum.GetName(typeof(ReportingParameterDataType), ReportingParameterDataType.DoubleArray).Equals(value))
         {
            type = ReportingParameterDataType.DoubleArray;
         }
         else if (Enum.GetName(typeof(ReportingParameterDataType), ReportingParameterDataType.BooleanArray).Equals(value))
         {
            type = ReportingParameterDataType.BooleanArray;
         }
         else if (Enum.GetName(typeof(ReportingParameterDataType), ReportingParameterDataType.DateTimeArray).Equals(value))
         {
            type = ReportingParameterDataType.DateTimeArray;
         }
         else
         {
            type = ReportingParameterDataType.String;
         }
         return type;
      }

      /// <summary>
      /// Converts a string value to an ParameterSource enum value. If no type is returned, Internal is returned.
      /// </summary>
      private static ParameterSource StringToParameterSourceEnum(string value)
      {
         ParameterSource type;
         if (Enum.GetName(typeof(ParameterSource), ParameterSource.Internal).Equals(value))
         {
            type = ParameterSource.Internal;
         }
         else if (Enum.GetName(typeof(ParameterSource), ParameterSource.Script).Equals(value))
         {
            type = ParameterSource.Script;
         }
         else
         {
            type = ParameterSource.Internal;
         }
         return type;
      }

      /// <summary>
      /// Converts a string value to an ReportingParameterTypes enum value. If no type is returned, User is returned.
      /// </summary>
      private static ReportingParameterTypes StringToParameterTypeEnum(string value)
      {
         ReportingParameterTypes type;
         if (Enum.GetName(typeof(ReportingParameterTypes), ReportingParameterTypes.User).Equals(value))
         {
            type = ReportingParameterTypes.User;
         }
         else if (Enum.GetName(typeof(ReportingParameterTypes), ReportingParameterTypes.System).Equals(value))
         {
            type = ReportingParameterTypes.System;
         }
         else if (Enum.GetName(typeof(ReportingParameterTypes), ReportingParameterTypes.Group).Equals(value))
         {
            type = ReportingParameterTypes.Group;
         }
         else
         {
            type = ReportingParameterTypes.User;
         }
         return type;
      }

      /// <summary>
      /// Returns true when the session's user does not have the effective reporter administrator
      /// right.
      /// </summary>
      public static bool IsReadOnly(Session session)
      {
         var userConfigList = new UserConfigurationList(ConfigurationManager.GetInstance(session));
         var properties = new List<UserConfiguration.Property>
         {
            UserConfiguration.Property.SecurityRights_ReporterAdministrator
         };
         // Asks for this user's row only, fetching just the reporter administrator right.
         userConfigList.StartWatching(new QuerySettings<UserConfiguration, UserConfiguration.Property>().SetPropertiesToRetrieve(properties).SetFilterDefinition(UserConfiguration.Property.Id, session.UserId, FilterMatchType.Exact));
         // Takes the first row without checking the count, so an empty result throws here.
         var securityRightsProperties = new UserSecurityRightsProperties<UserConfiguration, UserConfiguration.Property>(userConfigList.GetConfigurationList()[0]);
         return !securityRightsProperties.ReporterAdministrator.EffectiveValue;
      }
   }
}

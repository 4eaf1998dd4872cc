/*
 * Maps ICDataSourceSubType members to the database and directory product names the server uses,
 * registering sixteen pairs with the base class at construction. Several wire texts differ from
 * the member names, such as "MS SQL" for MsSql, "Access" for MsAccess and "iPlanet" for IPlanet,
 * so renaming a member must not change its text. Unknown text from the server becomes None with a
 * warning. A member without a mapping is written as an empty string.
 */
using DataTypes = PELMEDEX.IceLib.Configuration.DataTypes;
using TraceTopic = PELMEDEX.IceLib.Internal.TraceTopics;

namespace PELMEDEX.IceLib.Configuration.PropertyConverters
{
    internal class ICDataSourceSubTypePropertyConverter :
        EnumAsStringPropertyConverter<DataTypes.ICDataSourceSubType>
    {
        #region Constants
        
        /// <summary>
        /// Written for members without a mapping. None is not registered in the constructor, so
        /// writing None takes this fallback, and reading the result back yields None again through
        /// the read fallback.
        /// </summary>
        private const string _DefaultWireValue = "";
        private const string _ActiveDirectoryWireValue = "ActiveDirectory";
        private const string _Db2WireValue = "DB2";
        private const string _InformixWireValue = "Informix";
        private const string _IngresWireValue = "Ingres";
        private const string _OracleWireValue = "Oracle";
        private const string _MsAccessWireValue = "Access";
        private const string _MsSqlWireValue = "MS SQL";
        private const string _SybaseWireValue = "Sybase";
        private const string _OtherWireValue = "Other";
        private const string _PlanetWireValue = "iPlanet";
        private const string _OpenLdapWireValue = "OpenLDAP";
        private const string _MsOutlookWireValue = "Outlook";
        private const string _MsExchangeWireValue = "Exchange";
        /// <summary>
        /// The wire text differs from the enum name PELMEDEXTextFile; the server's text must be
        /// kept exactly as shown.
        /// </summary>
        private const string _PelmedexTextFileWireValue = "I3 Text File";
        private const string _ThinkDirectMarketingWireValue = "Think Direct Marketing";
        private const string _RediConnectWireValue = "Redi-Connect";

        #endregion

        #region public ICDataSourceSubTypePropertyConverter()

        /// <summary>
        /// Registration order has no effect on lookups. Each wire text should belong to one member
        /// only, so that reads are unambiguous.
        /// </summary>
        public ICDataSourceSubTypePropertyConverter()
        {
            AddEnumMapping(DataTypes.ICDataSourceSubType.ActiveDirectory, _ActiveDirectoryWireValue);
            AddEnumMapping(DataTypes.ICDataSourceSubType.Db2, _Db2WireValue);
            AddEnumMapping(DataTypes.ICDataSourceSubType.Informix, _InformixWireValue);
            AddEnumMapping(DataTypes.ICDataSourceSubType.Ingres, _IngresWireValue);
            AddEnumMapping(DataTypes.ICDataSourceSubType.PELMEDEXTextFile, _PelmedexTextFileWireValue);
            AddEnumMapping(DataTypes.ICDataSourceSubType.IPlanet, _PlanetWireValue);
            AddEnumMapping(DataTypes.ICDataSourceSubType.MsAccess, _MsAccessWireValue);
            AddEnumMapping(DataTypes.ICDataSourceSubType.MsExchange, _MsExchangeWireValue);
            AddEnumMapping(DataTypes.ICDataSourceSubType.MsOutlook, _MsOutlookWireValue);
            AddEnumMapping(DataTypes.ICDataSourceSubType.MsSql, _MsSqlWireValue);
            AddEnumMapping(DataTypes.ICDataSourceSubType.OpenLdap, _OpenLdapWireValue);
            AddEnumMapping(DataTypes.ICDataSourceSubType.Oracle, _OracleWireValue);
            AddEnumMapping(DataTypes.ICDataSourceSubType.Other, _OtherWireValue);
            AddEnumMapping(DataTypes.ICDataSourceSubType.RediConnect, _RediConnectWireValue);
            AddEnumMapping(DataTypes.ICDataSourceSubType.Sybase, _SybaseWireValue);
            AddEnumMapping(DataTypes.ICDataSourceSubType.ThinkDirectMarketing, _ThinkDirectMarketingWireValue);
        }

        #endregion

        #region EnumAsStringPropertyConverter<ICDataSourceSubType> Members

        protected override DataTypes.ICDataSourceSubType WireProtocolToEnum(string wireProtocolValue)
        {
            DataTypes.ICDataSourceSubType enumValue;

            // For example, "PostgreSQL" is not registered and reads as None. Texts containing
            // spaces, such as "Think Direct Marketing", must match the registered spelling under
            // the base class's comparison rules.
            if (TryGetEnumValue(wireProtocolValue, out enumValue) == false)
            {
                TraceTopic.Configuration.warning("Read unknown value for ICDataSourceSubType. Using ICDataSourceSubType.None. Value:{}", wireProtocolValue);
                enumValue = DataTypes.ICDataSourceSubType.None;
            }

            return enumValue;
        }

        protected override string EnumToWireProtocol(DataTypes.ICDataSourceSubType enumValue)
        {
            string wireValue;
            
            // Every member other than None is registered above, so a miss here means None or an
            // integer cast to the enum.
            if (TryGetWireProtocolValue(enumValue, out wireValue) == false)
            {
                TraceTopic.Configuration.warning("Tried to convert unknown value for ICDataSourceSubType. Using '{}'. Value:{}", _DefaultWireValue, enumValue);
                wireValue = _DefaultWireValue;
            }

            return wireValue;
        }

        #endregion
    }
}

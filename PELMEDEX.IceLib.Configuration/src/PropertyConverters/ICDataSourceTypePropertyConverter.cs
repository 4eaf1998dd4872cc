/*
 * Maps ICDataSourceType members to the connection type names the server uses, registering six
 * pairs with the base class at construction. Unknown text reads as None with a warning. A member
 * without a mapping, None included, is written as an empty string.
 */
using DataTypes = PELMEDEX.IceLib.Configuration.DataTypes;
using TraceTopic = PELMEDEX.IceLib.Internal.TraceTopics;

namespace PELMEDEX.IceLib.Configuration.PropertyConverters
{
    internal class ICDataSourceTypePropertyConverter :
        EnumAsStringPropertyConverter<DataTypes.ICDataSourceType>
    {
        #region Constants

        private const string _DefaultWireValue = "";
        private const string _JdbcWireValue = "JDBC";
        /// <summary>
        /// This is a separate entry from "JDBC", so that JdbcOdbc and Jdbc each round-trip to their
        /// own member.
        /// </summary>
        private const string _JdbcOdbcWireValue = "JDBC-ODBC";
        private const string _LdapWireValue = "LDAP";
        private const string _MapiWireValue = "MAPI";
        private const string _OdbcWireValue = "ODBC";
        /// <summary>
        /// Contains a space, unlike the member name WhitePages, so the wire text must be kept as it
        /// is.
        /// </summary>
        private const string _WhitePagesWireValue = "White Pages";

        #endregion

        #region public ICDataSourceTypePropertyConverter()

        public ICDataSourceTypePropertyConverter()
        {
            AddEnumMapping(DataTypes.ICDataSourceType.Jdbc, _JdbcWireValue);
            AddEnumMapping(DataTypes.ICDataSourceType.JdbcOdbc, _JdbcOdbcWireValue);
            AddEnumMapping(DataTypes.ICDataSourceType.Ldap, _LdapWireValue);
            AddEnumMapping(DataTypes.ICDataSourceType.Mapi, _MapiWireValue);
            AddEnumMapping(DataTypes.ICDataSourceType.Odbc, _OdbcWireValue);
            AddEnumMapping(DataTypes.ICDataSourceType.WhitePages, _WhitePagesWireValue);
        }

        #endregion

        #region EnumAsStringPropertyConverter<ICDataSourceType> Members

        protected override DataTypes.ICDataSourceType WireProtocolToEnum(string wireProtocolValue)
        {
            DataTypes.ICDataSourceType enumValue;

            // For example, "REST" is not registered and reads as None, which the write path then
            // turns into the empty default.
            if (TryGetEnumValue(wireProtocolValue, out enumValue) == false)
            {
                TraceTopic.Configuration.warning("Read unknown value for ICDataSourceType. Using ICDataSourceType.None. Value:{}", wireProtocolValue);
                enumValue = DataTypes.ICDataSourceType.None;
            }

            return enumValue;
        }

        protected override string EnumToWireProtocol(DataTypes.ICDataSourceType enumValue)
        {
            string wireValue;

            // A miss here means None or an integer cast to the enum, because every other member is
            // registered in the constructor.
            if (TryGetWireProtocolValue(enumValue, out wireValue) == false)
            {
                TraceTopic.Configuration.warning("Tried to convert unknown value for ICDataSourceType. Using '{}'. Value:{}", _DefaultWireValue, enumValue);
                wireValue = _DefaultWireValue;
            }

            return wireValue;
        }

        #endregion
    }
}

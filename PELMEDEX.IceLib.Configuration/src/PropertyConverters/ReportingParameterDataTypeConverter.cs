/*
 * Translates ReportingParameterDataType values to and from the strings used in configuration data.
 * The constructor registers fourteen pairs in the base-class tables, and the two overrides look
 * values up there. A value without a pair becomes None on read, or the string "None" on write,
 * with a warning each time.
 */
using PELMEDEX.IceLib.Configuration.DataTypes;
using PELMEDEX.IceLib.Internal;

namespace PELMEDEX.IceLib.Configuration.PropertyConverters
{
    internal class ReportingParameterDataTypeConverter : EnumAsStringPropertyConverter<ReportingParameterDataType>
    {
        /// <summary>
        /// Each wire string matches its enum member name exactly; changing one changes what is sent
        /// and what is accepted.
        /// </summary>
        private const string _Boolean = "Boolean";
        private const string _Date = "Date";
        private const string _ICWorkflowName = "ICWorkflowName";
        private const string _Number = "Number";
        private const string _String = "String";
        private const string _CrystalString = "CrystalString";
        private const string _WhereClauseString = "WhereClauseString";
        private const string _OrderClauseString = "OrderClauseString";
        private const string _Time = "Time";
        private const string _User = "User";
        private const string _DistributionQueue = "DistributionQueue";
        private const string _Role = "Role";
        private const string _Guid = "Guid";
        private const string _Duration = "Duration";
        /// <summary>
        /// None is not registered in the constructor, so this text is produced only by the write
        /// fallback.
        /// </summary>
        private const string _DefaultWireValue = "None";

        /// <summary>
        /// A member left out of this list is treated as unknown in both directions.
        /// </summary>
        public ReportingParameterDataTypeConverter()
        {
            AddEnumMapping(ReportingParameterDataType.Boolean, _Boolean);
            AddEnumMapping(ReportingParameterDataType.Date, _Date);
            AddEnumMapping(ReportingParameterDataType.ICWorkflowName, _ICWorkflowName);
            AddEnumMapping(ReportingParameterDataType.Number, _Number);
            AddEnumMapping(ReportingParameterDataType.String, _String);
            AddEnumMapping(ReportingParameterDataType.CrystalString, _CrystalString);
            AddEnumMapping(ReportingParameterDataType.WhereClauseString, _WhereClauseString);
            AddEnumMapping(ReportingParameterDataType.OrderClauseString, _OrderClauseString);
            AddEnumMapping(ReportingParameterDataType.Time, _Time);
            AddEnumMapping(ReportingParameterDataType.User, _User);
            AddEnumMapping(ReportingParameterDataType.DistributionQueue, _DistributionQueue);
            AddEnumMapping(ReportingParameterDataType.Role, _Role);
            AddEnumMapping(ReportingParameterDataType.Guid, _Guid);
            AddEnumMapping(ReportingParameterDataType.Duration, _Duration);
        }

        /// <summary>
        /// Unknown or empty strings become None, so a missing or unreadable type is read as None
        /// instead of throwing.
        /// </summary>
        protected override ReportingParameterDataType WireProtocolToEnum(string wireProtocolValue)
        {
            ReportingParameterDataType enumValue;
            if (!TryGetEnumValue(wireProtocolValue, out enumValue))
            {
                TraceTopics.Configuration.warning("Read unknown value for ParameterDataType. Using ParameterDataType.None. Value:{}", wireProtocolValue);
                enumValue = ReportingParameterDataType.None;
            }
            return enumValue;
        }

        /// <summary>
        /// Writing None takes this fallback and logs a warning, because None has no pair. Reading
        /// the resulting "None" text back also misses the lookup and lands on None through the read
        /// fallback.
        /// </summary>
        protected override string EnumToWireProtocol(ReportingParameterDataType enumValue)
        {
            string wireValue;
            if (!TryGetWireProtocolValue(enumValue, out wireValue))
            {
                TraceTopics.Configuration.warning("Tried to convert unknown value for ParameterDataType. Using '{}'. Value:{}",
                                                _DefaultWireValue, enumValue);
                wireValue = _DefaultWireValue;
            }

            return wireValue;
        }
    }
}

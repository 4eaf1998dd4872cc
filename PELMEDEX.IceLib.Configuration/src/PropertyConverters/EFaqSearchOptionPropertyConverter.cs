/*
 * Maps the EFaqSearchOption members to the words All, Generous, Best and Strict, registering the
 * four pairs with the base class at construction. Unknown input in either direction is logged and
 * replaced with All. Because reading and writing share this fallback, a bad value round-trips as
 * All.
 */
using DataTypes = PELMEDEX.IceLib.Configuration.DataTypes;
using TraceTopic = PELMEDEX.IceLib.Internal.TraceTopics;

namespace PELMEDEX.IceLib.Configuration.PropertyConverters
{
    internal class EFaqSearchOptionPropertyConverter :
        EnumAsStringPropertyConverter<DataTypes.EFaqSearchOption>
    {
        #region Constants

        private const string _AllWireValue = "All";
        private const string _GenerousWireValue = "Generous";
        private const string _BestWireValue = "Best";
        private const string _StrictWireValue = "Strict";

        #endregion

        #region public EFaqSearchOptionPropertyConverter()

        public EFaqSearchOptionPropertyConverter()
        {
            AddEnumMapping(DataTypes.EFaqSearchOption.All, _AllWireValue);
            AddEnumMapping(DataTypes.EFaqSearchOption.Generous, _GenerousWireValue);
            AddEnumMapping(DataTypes.EFaqSearchOption.Best, _BestWireValue);
            AddEnumMapping(DataTypes.EFaqSearchOption.Strict, _StrictWireValue);
        }

        #endregion

        #region EnumAsStringPropertyConverter<EFaqSearchOption> Members

        protected override DataTypes.EFaqSearchOption WireProtocolToEnum(string wireProtocolValue)
        {
            DataTypes.EFaqSearchOption enumValue;
            
            // Lookup rules come from the base class. For example, "Loose" is not registered and
            // yields All.
            if (TryGetEnumValue(wireProtocolValue, out enumValue) == false)
            {
                TraceTopic.Configuration.warning("Read unknown value for EFaqSearchOption. Using EFaqSearchOption.All. Value:{}", wireProtocolValue);
                enumValue = DataTypes.EFaqSearchOption.All;
            }
            
            return enumValue;
        }

        protected override string EnumToWireProtocol(DataTypes.EFaqSearchOption enumValue)
        {
            string wireValue;

            // All four members are registered, so only a value outside them, such as an integer
            // cast to the enum, misses here.
            if (TryGetWireProtocolValue(enumValue, out wireValue) == false)
            {
                TraceTopic.Configuration.warning("Tried to convert unknown value for EFaqSearchOption. Using '{}'. Value:{}", _AllWireValue, enumValue);
                wireValue = _AllWireValue;
            }

            return wireValue;
        }

        #endregion    
    }
}

/*
 * An immutable pairing of a phone's ConfigurationId with a PhoneOperationResultType. Guard rejects
 * a null id and an undefined enum value, and ToString shows the id's DisplayName beside the result
 * type.
 */
using PELMEDEX.IceLib.Configuration.DataTypes;
namespace PELMEDEX.IceLib.Configuration { internal class PhoneOperationResult
{
public PhoneOperationResult( ConfigurationId phoneId, PhoneOperationResultType resultType ) { Guard.ArgumentNotNull( phoneId, "phoneId" );Guard.ArgumentIsValidNonFlagsEnumValue<PhoneOperationResultType>( resultType, "resultType" );PhoneId = phoneId;ResultType = resultType; }

public ConfigurationId PhoneId { get; private set; }

public PhoneOperationResultType ResultType { get; private set; }

public override string ToString()
{
		return ( $"[PhoneId='{PhoneId.DisplayName}', ResultType='{ResultType}']" );
}

} }

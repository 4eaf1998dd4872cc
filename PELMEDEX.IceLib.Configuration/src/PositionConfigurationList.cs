/*
 * An editable list of positions. CreateObjectImpl builds each new entry by calling the base Create
 * with PositionConfigurationCacheData as the record type.
 */
namespace PELMEDEX.IceLib.Configuration { public class PositionConfigurationList : EditableConfigurationList<PositionConfiguration, PositionConfiguration.Property>  { public PositionConfigurationList( ConfigurationManager configurationManager ) : base( configurationManager ) { }

internal override PositionConfiguration CreateObjectImpl() {return( Create<PositionConfigurationCacheData>() );}
} } // namespace PELMEDEX.IceLib.Configuration

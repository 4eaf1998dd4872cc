namespace PELMEDEX.IceLib.Configuration { public class PagingCarrierConfigurationList : DynamicConfigurationList<PagingCarrierConfiguration, PagingCarrierConfiguration.Property>  { public PagingCarrierConfigurationList( ConfigurationManager configurationManager ) : base( configurationManager ) { } }
} // namespace PELMEDEX.IceLib.Configuration

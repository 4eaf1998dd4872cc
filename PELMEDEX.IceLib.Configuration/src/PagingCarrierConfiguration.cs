/*
 * Wraps a PagingCarrierConfigurationCacheData record as a list configuration object keyed by the
 * record's Id, and exposes its standard properties through a helper built over this instance.
 * Replacing the record through CacheData locks on the old record and casts the new value, so a
 * value of any other ICacheData type throws. Rights builds its two query filters once, in its
 * static constructor.
 */
namespace PELMEDEX.IceLib.Configuration { public class PagingCarrierConfiguration : ListConfigurationObject { private PagingCarrierConfigurationCacheData _CacheData; private readonly StandardProperties<PagingCarrierConfiguration, PagingCarrierConfiguration.Property> _StandardProperties;
internal PagingCarrierConfiguration( PagingCarrierConfigurationCacheData cacheData ) : base( cacheData.Id ) { _CacheData = cacheData; _StandardProperties = new StandardProperties<PagingCarrierConfiguration, Property>( this );  }

internal override ICacheData CacheData { get { return ( _CacheData ); } set { lock ( _CacheData ) { _CacheData = (PagingCarrierConfigurationCacheData) value; } } }
public StandardProperties<PagingCarrierConfiguration, Property> StandardProperties { get { return( _StandardProperties ); } }

public static class Rights
{
public static RightsQueryFilter<PagingCarrierConfiguration> Admin { get; private set; }
public static RightsQueryFilter<PagingCarrierConfiguration> View { get; private set; }
static Rights() {Admin = new RightsQueryFilter<PagingCarrierConfiguration>() {Xml = "AdminRightPagingCarrierList"};View = new RightsQueryFilter<PagingCarrierConfiguration>() {Xml = "ViewRight"};} }

/// <summary>
/// DisplayName and Id take 0 and 1, and the standard-property members start at 3000 and run on to
/// 3003.
/// </summary>
public enum Property { DisplayName, Id, StandardProperties_DateCreated = 3000, StandardProperties_DateLastModified, StandardProperties_Notes, StandardProperties_CustomAttributes }

} }

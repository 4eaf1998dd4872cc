/*
 * Presents a PositionConfigurationCacheData record as an editable list object. Each typed property
 * (the four float edges plus the Layout and Station ids) is read from the record by its Property
 * key on every access, so replacing the record through CacheData changes what later reads return.
 * PropertiesChanged exposes the record's change list as read-only, and Rights supplies admin and
 * view query filters that are built once, in its static constructor.
 */
using System.Collections.ObjectModel;
using PELMEDEX.IceLib.Configuration.DataTypes;
namespace PELMEDEX.IceLib.Configuration { public class PositionConfiguration : EditableListConfigurationObject<PositionConfiguration.Property> { private PositionConfigurationCacheData _CacheData;
internal PositionConfiguration( PositionConfigurationCacheData cacheData ) : base( cacheData.ConfigurationManager, cacheData.Id ) { _CacheData = cacheData; }

/// <summary>
/// The lock is taken on the record being replaced, not on the new one, and the cast throws if the
/// new value is not a PositionConfigurationCacheData.
/// </summary>
internal override ICacheData CacheData { get { return ( _CacheData ); } set { lock ( _CacheData ) { _CacheData = (PositionConfigurationCacheData) value; } } }

public GeneralConfigurationProperty<Property, float> Bottom { get { return( _CacheData.GetPropertyValue<GeneralConfigurationProperty<Property, float>>( Property.Bottom ) ); } }
public GeneralConfigurationProperty<Property, ConfigurationId> Layout { get { return( _CacheData.GetPropertyValue<GeneralConfigurationProperty<Property, ConfigurationId>>( Property.Layout ) ); } }
public GeneralConfigurationProperty<Property, float> Left { get { return( _CacheData.GetPropertyValue<GeneralConfigurationProperty<Property, float>>( Property.Left ) ); } }
public GeneralConfigurationProperty<Property, float> Right { get { return( _CacheData.GetPropertyValue<GeneralConfigurationProperty<Property, float>>( Property.Right ) ); } }
public GeneralConfigurationProperty<Property, ConfigurationId> Station { get { return( _CacheData.GetPropertyValue<GeneralConfigurationProperty<Property, ConfigurationId>>( Property.Station ) ); } }
public GeneralConfigurationProperty<Property, float> Top { get { return( _CacheData.GetPropertyValue<GeneralConfigurationProperty<Property, float>>( Property.Top ) ); } }

public ReadOnlyCollection<Property> PropertiesChanged { get { return( _CacheData.PropertiesChanged.AsReadOnly() ); } }

public static class Rights
{
public static RightsQueryFilter<PositionConfiguration> Admin { get; private set; }
public static RightsQueryFilter<PositionConfiguration> View { get; private set; }
static Rights() {Admin = new RightsQueryFilter<PositionConfiguration>() {Xml = "AdminPositionsList"};View = new RightsQueryFilter<PositionConfiguration>() {Xml = "ViewPositionsList"};} }

/// <summary>
/// This enum has no standard-property block starting at 3000, so its members simply run from Bottom
/// at 0 to Id at 7 in declaration order.
/// </summary>
public enum Property { Bottom, Layout, Left, Right, Station, Top, DisplayName, Id }

} }

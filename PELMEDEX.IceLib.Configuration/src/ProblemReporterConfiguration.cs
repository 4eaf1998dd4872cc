/*
 * Presents a ProblemReporterConfigurationCacheData record as an editable container object. Its
 * single list-valued setting, EmailAddresses, is read from the record by key on each access, and
 * standard properties come through a helper built over this instance. The record can be replaced
 * through CacheData, which locks on the old record and casts the new one, so a value of the wrong
 * type throws. Rights builds its admin and view filters once, in its static constructor.
 */
using System.Collections.ObjectModel;
namespace PELMEDEX.IceLib.Configuration { public class ProblemReporterConfiguration : EditableContainerConfigurationObject<ProblemReporterConfiguration.Property> { private ProblemReporterConfigurationCacheData _CacheData; private readonly StandardProperties<ProblemReporterConfiguration, ProblemReporterConfiguration.Property> _StandardProperties;
internal ProblemReporterConfiguration( ProblemReporterConfigurationCacheData cacheData ) : base( cacheData.ConfigurationManager, cacheData.Id ) { _CacheData = cacheData; _StandardProperties = new StandardProperties<ProblemReporterConfiguration, Property>( this ); }

internal override ICacheData CacheData { get { return ( _CacheData ); } set { lock ( _CacheData ) { _CacheData = (ProblemReporterConfigurationCacheData) value; } } }

public GeneralConfigurationProperty<Property, Collection<string>> EmailAddresses { get { return( _CacheData.GetPropertyValue<GeneralConfigurationProperty<Property, Collection<string>>>( Property.EmailAddresses ) ); } }
public StandardProperties<ProblemReporterConfiguration, Property> StandardProperties { get { return( _StandardProperties ); } }

public static class Rights
{
public static RightsQueryFilter<ProblemReporterConfiguration> Admin { get; private set; }
public static RightsQueryFilter<ProblemReporterConfiguration> View { get; private set; }
static Rights() {Admin = new RightsQueryFilter<ProblemReporterConfiguration>() {Xml = "AdminRightProblemReporter"};View = new RightsQueryFilter<ProblemReporterConfiguration>() {Xml = "ViewRight"};} }

/// <summary>
/// EmailAddresses takes 0, and the standard-property members take 3000 to 3003.
/// </summary>
public enum Property { EmailAddresses, StandardProperties_DateCreated = 3000, StandardProperties_DateLastModified, StandardProperties_Notes, StandardProperties_CustomAttributes }

} }

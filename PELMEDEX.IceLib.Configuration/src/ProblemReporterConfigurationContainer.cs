namespace PELMEDEX.IceLib.Configuration { public class ProblemReporterConfigurationContainer : ConfigurationContainer<ProblemReporterConfiguration, ProblemReporterConfiguration.Property>  { public ProblemReporterConfigurationContainer( ConfigurationManager configurationManager ) : base( configurationManager ) { }
} // class ProblemReporterConfigurationContainer
} // namespace PELMEDEX.IceLib.Configuration

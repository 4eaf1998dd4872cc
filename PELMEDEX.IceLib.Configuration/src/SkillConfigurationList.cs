/*
 * Editable list of skills; CreateObjectImpl makes each new SkillConfiguration by calling the base
 * Create method with SkillConfigurationCacheData.
 */
namespace PELMEDEX.IceLib.Configuration
{
	public class SkillConfigurationList : EditableConfigurationList<SkillConfiguration, SkillConfiguration.Property>
	{
		public SkillConfigurationList(ConfigurationManager configurationManager) : base(configurationManager)
		{
		}

		internal override SkillConfiguration CreateObjectImpl()
		{
			return this.Create<SkillConfigurationCacheData>();
		}
	}
}

/*
 * Editable list of skill categories whose CreateObjectImpl makes each new entry by calling the
 * base Create method with SkillCategoryConfigurationCacheData as the cache-data type.
 */
namespace PELMEDEX.IceLib.Configuration
{
	internal class SkillCategoryConfigurationList : EditableConfigurationList<SkillCategoryConfiguration, SkillCategoryConfiguration.Property>
	{
		public SkillCategoryConfigurationList(ConfigurationManager configurationManager) : base(configurationManager)
		{
		}

		internal override SkillCategoryConfiguration CreateObjectImpl()
		{
			return this.Create<SkillCategoryConfigurationCacheData>();
		}
	}
}

/*
 * Gives typed read access to one configuration object's cached data through a fixed set of
 * properties. Each property returns either a bool flag or a collection of GroupedConfigurationId
 * values, wrapped in InheritableConfigurationProperty. Every public getter passes a member of the
 * nested Property enum to the private GetPropertyValue helper. That helper reuses the member's
 * number as a value of the caller-supplied TPropertyEnum and asks the object's CacheData for the
 * matching wrapper. The only state is the configuration object captured by the internal
 * constructor, and nothing is cached here, so each read repeats the conversion and lookup. The
 * numbers in Property, starting at 2000, are the keys that tie a getter to its stored value, so
 * they decide which value each getter returns, whatever the declaration order.
 */
using System;
using System.Diagnostics.CodeAnalysis;

namespace PELMEDEX.IceLib.Configuration
{
	/// <summary>
	/// Contains a selection of objects related to AdministrativeRights
	/// </summary>
	public class UserAdministrativeRightsProperties<TConfigurationObject, TPropertyEnum>
		where TConfigurationObject : ConfigurationObject
		where TPropertyEnum : struct
	{
		/// <summary>
		/// Set once by the constructor and never replaced. Every getter reads CacheData through
		/// this field at the moment of the call, so a read sees whatever cache data the object
		/// holds then.
		/// </summary>
		private readonly TConfigurationObject _ConfigurationObject;

		/// <summary>
		/// Internal, so code outside the assembly cannot construct the class unless it is granted
		/// internal access. The argument is stored without a null check. A null object does not
		/// fail here; it surfaces as a NullReferenceException on the first property read, when
		/// CacheData is accessed.
		/// </summary>
		internal UserAdministrativeRightsProperties(TConfigurationObject configurationObject)
		{
			_ConfigurationObject = configurationObject;
		}

		/// <summary>
		/// Shared by every public getter: it maps a Property member into the caller's TPropertyEnum
		/// and fetches the typed wrapper from CacheData. TConfigurationProperty must derive from
		/// ConfigurationProperty&lt;TPropertyEnum&gt;. Each getter supplies the exact wrapper type
		/// it returns, so no cast is needed at the call site. Whether the stored entry really has
		/// that type is left to CacheData.GetPropertyValue.
		/// </summary>
		private TConfigurationProperty GetPropertyValue<TConfigurationProperty>(Property property)
			where TConfigurationProperty : ConfigurationProperty<TPropertyEnum>
		{
			// Enum.ToObject keeps only the underlying number. Property.AdministrativeRights_Users
			// (2097) becomes the TPropertyEnum value numbered 2097, whether or not TPropertyEnum
			// declares a member with that number. The struct constraint does not force
			// TPropertyEnum to be an enum; for any other struct, Enum.ToObject throws
			// ArgumentException at run time. The result comes back boxed, hence the unboxing cast.
			var propertyEnum = (TPropertyEnum)Enum.ToObject(typeof(TPropertyEnum), property);
			// The as-cast yields null instead of throwing when CacheData is null or is a CacheData
			// with other type arguments. In that case the next line throws NullReferenceException.
			// The getters therefore depend on the object's cache data being exactly a
			// CacheData<TConfigurationObject, TPropertyEnum>.
			var data = _ConfigurationObject.CacheData as CacheData<TConfigurationObject, TPropertyEnum>;

			// The lookup is keyed by the converted enum value alone. The type argument only tells
			// CacheData which wrapper type to return, so two Property members sharing a number
			// would read the same entry.
			return data.GetPropertyValue<TConfigurationProperty>(propertyEnum);
		}

		/// <summary>
		/// Collection-valued entry keyed by 2000, the lowest Property number. As with every getter
		/// here, each read repeats the conversion and CacheData lookup, so a caller that needs the
		/// value repeatedly can keep the returned wrapper instead.
		/// </summary>
		public InheritableConfigurationProperty<TPropertyEnum, System.Collections.ObjectModel.Collection<GroupedConfigurationId>> AccountCodeList
		{
			get
			{
				return GetPropertyValue<InheritableConfigurationProperty<TPropertyEnum, System.Collections.ObjectModel.Collection<GroupedConfigurationId>>>(Property.AdministrativeRights_AccountCodeList);
			}
		}

		/// <summary>
		/// Keyed by 2001. It has the same GroupedConfigurationId collection shape as the other
		/// list-valued getters and differs from them only in the Property member passed.
		/// </summary>
		public InheritableConfigurationProperty<TPropertyEnum, System.Collections.ObjectModel.Collection<GroupedConfigurationId>> AccumulatorList
		{
			get
			{
				return GetPropertyValue<InheritableConfigurationProperty<TPropertyEnum, System.Collections.ObjectModel.Collection<GroupedConfigurationId>>>(Property.AdministrativeRights_AccumulatorList);
			}
		}

		/// <summary>
		/// Keyed by 2002; a collection of GroupedConfigurationId values.
		/// </summary>
		public InheritableConfigurationProperty<TPropertyEnum, System.Collections.ObjectModel.Collection<GroupedConfigurationId>> Actions
		{
			get
			{
				return GetPropertyValue<InheritableConfigurationProperty<TPropertyEnum, System.Collections.ObjectModel.Collection<GroupedConfigurationId>>>(Property.AdministrativeRights_Actions);
			}
		}

		/// <summary>
		/// Keyed by 2003; a collection of GroupedConfigurationId values.
		/// </summary>
		public InheritableConfigurationProperty<TPropertyEnum, System.Collections.ObjectModel.Collection<GroupedConfigurationId>> AudioSources
		{
			get
			{
				return GetPropertyValue<InheritableConfigurationProperty<TPropertyEnum, System.Collections.ObjectModel.Collection<GroupedConfigurationId>>>(Property.AdministrativeRights_AudioSources);
			}
		}

		/// <summary>
		/// First bool-valued getter, keyed by 2004. The bool or collection type argument chosen
		/// here must match what CacheData stores under that number, because GetPropertyValue passes
		/// it straight through.
		/// </summary>
		public InheritableConfigurationProperty<TPropertyEnum, bool> CanEditAdministrativeRights
		{
			get
			{
				return GetPropertyValue<InheritableConfigurationProperty<TPropertyEnum, bool>>(Property.AdministrativeRights_CanEditAdministrativeRights);
			}
		}

		/// <summary>
		/// Declared beside CanEditAdministrativeRights but keyed by 2103, near the end of Property.
		/// The lookup uses the number, not the getter's position in the class.
		/// </summary>
		public InheritableConfigurationProperty<TPropertyEnum, bool> CanPublishClientTemplates
		{
			get
			{
				return GetPropertyValue<InheritableConfigurationProperty<TPropertyEnum, bool>>(Property.AdministrativeRights_CanPublishClientTemplates);
			}
		}

		/// <summary>
		/// Keyed by 2005; a collection of GroupedConfigurationId values.
		/// </summary>
		public InheritableConfigurationProperty<TPropertyEnum, System.Collections.ObjectModel.Collection<GroupedConfigurationId>> ClientButtons
		{
			get
			{
				return GetPropertyValue<InheritableConfigurationProperty<TPropertyEnum, System.Collections.ObjectModel.Collection<GroupedConfigurationId>>>(Property.AdministrativeRights_ClientButtons);
			}
		}

		/// <summary>
		/// Bool flag keyed by 2006.
		/// </summary>
		public InheritableConfigurationProperty<TPropertyEnum, bool> ClientConfigurationConfiguration
		{
			get
			{
				return GetPropertyValue<InheritableConfigurationProperty<TPropertyEnum, bool>>(Property.AdministrativeRights_ClientConfigurationConfiguration);
			}
		}

		/// <summary>
		/// Keyed by 2007; it returns a collection, unlike the bool-valued getter just above.
		/// </summary>
		public InheritableConfigurationProperty<TPropertyEnum, System.Collections.ObjectModel.Collection<GroupedConfigurationId>> ClientConfigurationTemplates
		{
			get
			{
				return GetPropertyValue<InheritableConfigurationProperty<TPropertyEnum, System.Collections.ObjectModel.Collection<GroupedConfigurationId>>>(Property.AdministrativeRights_ClientConfigurationTemplates);
			}
		}

		/// <summary>
		/// Bool flag keyed by 2008.
		/// </summary>
		public InheritableConfigurationProperty<TPropertyEnum, bool> Collective
		{
			get
			{
				return GetPropertyValue<InheritableConfigurationProperty<TPropertyEnum, bool>>(Property.AdministrativeRights_Collective);
			}
		}

		/// <summary>
		/// Keyed by 2009; a collection of GroupedConfigurationId values.
		/// </summary>
		public InheritableConfigurationProperty<TPropertyEnum, System.Collections.ObjectModel.Collection<GroupedConfigurationId>> ContactListSources
		{
			get
			{
				return GetPropertyValue<InheritableConfigurationProperty<TPropertyEnum, System.Collections.ObjectModel.Collection<GroupedConfigurationId>>>(Property.AdministrativeRights_ContactListSources);
			}
		}

		/// <summary>
		/// Sits between ContactListSources (2009) and DataManagerConfiguration (2010) in the class,
		/// but its key is 2020, which in Property follows Handlers (2019).
		/// </summary>
		public InheritableConfigurationProperty<TPropertyEnum, System.Collections.ObjectModel.Collection<GroupedConfigurationId>> ICDataSources
		{
			get
			{
				return GetPropertyValue<InheritableConfigurationProperty<TPropertyEnum, System.Collections.ObjectModel.Collection<GroupedConfigurationId>>>(Property.AdministrativeRights_ICDataSources);
			}
		}

		/// <summary>
		/// Bool flag keyed by 2010.
		/// </summary>
		public InheritableConfigurationProperty<TPropertyEnum, bool> DataManagerConfiguration
		{
			get
			{
				return GetPropertyValue<InheritableConfigurationProperty<TPropertyEnum, bool>>(Property.AdministrativeRights_DataManagerConfiguration);
			}
		}

		/// <summary>
		/// Bool flag keyed by 2011. It and the next three Default getters take consecutive keys
		/// 2011 to 2014.
		/// </summary>
		public InheritableConfigurationProperty<TPropertyEnum, bool> DefaultIPPhoneConfiguration
		{
			get
			{
				return GetPropertyValue<InheritableConfigurationProperty<TPropertyEnum, bool>>(Property.AdministrativeRights_DefaultIPPhoneConfiguration);
			}
		}

		/// <summary>
		/// Bool flag keyed by 2012.
		/// </summary>
		public InheritableConfigurationProperty<TPropertyEnum, bool> DefaultLocationConfiguration
		{
			get
			{
				return GetPropertyValue<InheritableConfigurationProperty<TPropertyEnum, bool>>(Property.AdministrativeRights_DefaultLocationConfiguration);
			}
		}

		/// <summary>
		/// Bool flag keyed by 2013.
		/// </summary>
		public InheritableConfigurationProperty<TPropertyEnum, bool> DefaultStationConfiguration
		{
			get
			{
				return GetPropertyValue<InheritableConfigurationProperty<TPropertyEnum, bool>>(Property.AdministrativeRights_DefaultStationConfiguration);
			}
		}

		/// <summary>
		/// Bool flag keyed by 2014.
		/// </summary>
		public InheritableConfigurationProperty<TPropertyEnum, bool> DefaultUserConfiguration
		{
			get
			{
				return GetPropertyValue<InheritableConfigurationProperty<TPropertyEnum, bool>>(Property.AdministrativeRights_DefaultUserConfiguration);
			}
		}

		/// <summary>
		/// Bool flag keyed by 2015.
		/// </summary>
		public InheritableConfigurationProperty<TPropertyEnum, bool> DnisMappingsConfiguration
		{
			get
			{
				return GetPropertyValue<InheritableConfigurationProperty<TPropertyEnum, bool>>(Property.AdministrativeRights_DnisMappingsConfiguration);
			}
		}

		/// <summary>
		/// Keyed by 2016; a collection of GroupedConfigurationId values.
		/// </summary>
		public InheritableConfigurationProperty<TPropertyEnum, System.Collections.ObjectModel.Collection<GroupedConfigurationId>> EFaq
		{
			get
			{
				return GetPropertyValue<InheritableConfigurationProperty<TPropertyEnum, System.Collections.ObjectModel.Collection<GroupedConfigurationId>>>(Property.AdministrativeRights_EFaq);
			}
		}

		/// <summary>
		/// Bool flag keyed by 2017, next to the list-valued FaxGroups at 2018.
		/// </summary>
		public InheritableConfigurationProperty<TPropertyEnum, bool> FaxConfiguration
		{
			get
			{
				return GetPropertyValue<InheritableConfigurationProperty<TPropertyEnum, bool>>(Property.AdministrativeRights_FaxConfiguration);
			}
		}

		/// <summary>
		/// Keyed by 2018; a collection of GroupedConfigurationId values.
		/// </summary>
		public InheritableConfigurationProperty<TPropertyEnum, System.Collections.ObjectModel.Collection<GroupedConfigurationId>> FaxGroups
		{
			get
			{
				return GetPropertyValue<InheritableConfigurationProperty<TPropertyEnum, System.Collections.ObjectModel.Collection<GroupedConfigurationId>>>(Property.AdministrativeRights_FaxGroups);
			}
		}

		/// <summary>
		/// Keyed by 2019; a collection of GroupedConfigurationId values.
		/// </summary>
		public InheritableConfigurationProperty<TPropertyEnum, System.Collections.ObjectModel.Collection<GroupedConfigurationId>> Handlers
		{
			get
			{
				return GetPropertyValue<InheritableConfigurationProperty<TPropertyEnum, System.Collections.ObjectModel.Collection<GroupedConfigurationId>>>(Property.AdministrativeRights_Handlers);
			}
		}

		/// <summary>
		/// Keyed by 2021. The skipped number 2020 belongs to ICDataSources, declared earlier in the
		/// class.
		/// </summary>
		public InheritableConfigurationProperty<TPropertyEnum, System.Collections.ObjectModel.Collection<GroupedConfigurationId>> ImageResources
		{
			get
			{
				return GetPropertyValue<InheritableConfigurationProperty<TPropertyEnum, System.Collections.ObjectModel.Collection<GroupedConfigurationId>>>(Property.AdministrativeRights_ImageResources);
			}
		}

		/// <summary>
		/// Keyed by 2022; a collection of GroupedConfigurationId values.
		/// </summary>
		public InheritableConfigurationProperty<TPropertyEnum, System.Collections.ObjectModel.Collection<GroupedConfigurationId>> InitializationFunctions
		{
			get
			{
				return GetPropertyValue<InheritableConfigurationProperty<TPropertyEnum, System.Collections.ObjectModel.Collection<GroupedConfigurationId>>>(Property.AdministrativeRights_InitializationFunctions);
			}
		}

		/// <summary>
		/// Keyed by 2023; a collection of GroupedConfigurationId values.
		/// </summary>
		public InheritableConfigurationProperty<TPropertyEnum, System.Collections.ObjectModel.Collection<GroupedConfigurationId>> InteractionAnalyzerKeywordSets
		{
			get
			{
				return GetPropertyValue<InheritableConfigurationProperty<TPropertyEnum, System.Collections.ObjectModel.Collection<GroupedConfigurationId>>>(Property.AdministrativeRights_InteractionAnalyzerKeywordSets);
			}
		}

		/// <summary>
		/// Bool flag keyed by 2024.
		/// </summary>
		public InheritableConfigurationProperty<TPropertyEnum, bool> InteractionConferenceConfiguration
		{
			get
			{
				return GetPropertyValue<InheritableConfigurationProperty<TPropertyEnum, bool>>(Property.AdministrativeRights_InteractionConferenceConfiguration);
			}
		}

		/// <summary>
		/// Keyed by 2025; the collection counterpart to the flag at 2024.
		/// </summary>
		public InheritableConfigurationProperty<TPropertyEnum, System.Collections.ObjectModel.Collection<GroupedConfigurationId>> InteractionConferenceRooms
		{
			get
			{
				return GetPropertyValue<InheritableConfigurationProperty<TPropertyEnum, System.Collections.ObjectModel.Collection<GroupedConfigurationId>>>(Property.AdministrativeRights_InteractionConferenceRooms);
			}
		}

		/// <summary>
		/// Keyed by 2026. It starts a run of InteractionDialer getters taking 2026 to 2035, with
		/// the bool InteractionDialerConfiguration at 2028 inside the run.
		/// </summary>
		public InheritableConfigurationProperty<TPropertyEnum, System.Collections.ObjectModel.Collection<GroupedConfigurationId>> InteractionDialerCallLists
		{
			get
			{
				return GetPropertyValue<InheritableConfigurationProperty<TPropertyEnum, System.Collections.ObjectModel.Collection<GroupedConfigurationId>>>(Property.AdministrativeRights_InteractionDialerCallLists);
			}
		}

		/// <summary>
		/// Keyed by 2027; a collection of GroupedConfigurationId values.
		/// </summary>
		public InheritableConfigurationProperty<TPropertyEnum, System.Collections.ObjectModel.Collection<GroupedConfigurationId>> InteractionDialerCampaigns
		{
			get
			{
				return GetPropertyValue<InheritableConfigurationProperty<TPropertyEnum, System.Collections.ObjectModel.Collection<GroupedConfigurationId>>>(Property.AdministrativeRights_InteractionDialerCampaigns);
			}
		}

		/// <summary>
		/// Bool flag keyed by 2028, the only bool in the InteractionDialer run.
		/// </summary>
		public InheritableConfigurationProperty<TPropertyEnum, bool> InteractionDialerConfiguration
		{
			get
			{
				return GetPropertyValue<InheritableConfigurationProperty<TPropertyEnum, bool>>(Property.AdministrativeRights_InteractionDialerConfiguration);
			}
		}

		/// <summary>
		/// Keyed by 2029; a collection of GroupedConfigurationId values.
		/// </summary>
		public InheritableConfigurationProperty<TPropertyEnum, System.Collections.ObjectModel.Collection<GroupedConfigurationId>> InteractionDialerPolicySets
		{
			get
			{
				return GetPropertyValue<InheritableConfigurationProperty<TPropertyEnum, System.Collections.ObjectModel.Collection<GroupedConfigurationId>>>(Property.AdministrativeRights_InteractionDialerPolicySets);
			}
		}

		/// <summary>
		/// Keyed by 2030; a collection of GroupedConfigurationId values.
		/// </summary>
		public InheritableConfigurationProperty<TPropertyEnum, System.Collections.ObjectModel.Collection<GroupedConfigurationId>> InteractionDialerRuleSets
		{
			get
			{
				return GetPropertyValue<InheritableConfigurationProperty<TPropertyEnum, System.Collections.ObjectModel.Collection<GroupedConfigurationId>>>(Property.AdministrativeRights_InteractionDialerRuleSets);
			}
		}

		/// <summary>
		/// Keyed by 2031. This is a different entry from Schedules (2078), despite the similar
		/// name.
		/// </summary>
		public InheritableConfigurationProperty<TPropertyEnum, System.Collections.ObjectModel.Collection<GroupedConfigurationId>> InteractionDialerSchedules
		{
			get
			{
				return GetPropertyValue<InheritableConfigurationProperty<TPropertyEnum, System.Collections.ObjectModel.Collection<GroupedConfigurationId>>>(Property.AdministrativeRights_InteractionDialerSchedules);
			}
		}

		/// <summary>
		/// Keyed by 2032; a collection of GroupedConfigurationId values.
		/// </summary>
		public InheritableConfigurationProperty<TPropertyEnum, System.Collections.ObjectModel.Collection<GroupedConfigurationId>> InteractionDialerScripts
		{
			get
			{
				return GetPropertyValue<InheritableConfigurationProperty<TPropertyEnum, System.Collections.ObjectModel.Collection<GroupedConfigurationId>>>(Property.AdministrativeRights_InteractionDialerScripts);
			}
		}

		/// <summary>
		/// Keyed by 2033; a collection of GroupedConfigurationId values.
		/// </summary>
		public InheritableConfigurationProperty<TPropertyEnum, System.Collections.ObjectModel.Collection<GroupedConfigurationId>> InteractionDialerSkillSets
		{
			get
			{
				return GetPropertyValue<InheritableConfigurationProperty<TPropertyEnum, System.Collections.ObjectModel.Collection<GroupedConfigurationId>>>(Property.AdministrativeRights_InteractionDialerSkillSets);
			}
		}

		/// <summary>
		/// Keyed by 2034; a collection of GroupedConfigurationId values.
		/// </summary>
		public InheritableConfigurationProperty<TPropertyEnum, System.Collections.ObjectModel.Collection<GroupedConfigurationId>> InteractionDialerStageSets
		{
			get
			{
				return GetPropertyValue<InheritableConfigurationProperty<TPropertyEnum, System.Collections.ObjectModel.Collection<GroupedConfigurationId>>>(Property.AdministrativeRights_InteractionDialerStageSets);
			}
		}

		/// <summary>
		/// Keyed by 2035, the last of the InteractionDialer run.
		/// </summary>
		public InheritableConfigurationProperty<TPropertyEnum, System.Collections.ObjectModel.Collection<GroupedConfigurationId>> InteractionDialerZoneSets
		{
			get
			{
				return GetPropertyValue<InheritableConfigurationProperty<TPropertyEnum, System.Collections.ObjectModel.Collection<GroupedConfigurationId>>>(Property.AdministrativeRights_InteractionDialerZoneSets);
			}
		}

		/// <summary>
		/// Bool flag keyed by 2036.
		/// </summary>
		public InheritableConfigurationProperty<TPropertyEnum, bool> InteractionFeedbackConfiguration
		{
			get
			{
				return GetPropertyValue<InheritableConfigurationProperty<TPropertyEnum, bool>>(Property.AdministrativeRights_InteractionFeedbackConfiguration);
			}
		}

		/// <summary>
		/// Code outside an obsolete context that reads this property gets a compiler warning with
		/// this message, matching the attribute on Property member 2037. The attribute does not
		/// make it an error, and the getter still does the normal lookup, so the value stays
		/// readable.
		/// </summary>
		[Obsolete("InteractionOptimizerActivityTypesConfiguration is obsolete. Please use IC Business Manager to configure Interaction Optimizer.")]
		public InheritableConfigurationProperty<TPropertyEnum, bool> InteractionOptimizerActivityTypesConfiguration
		{
			get
			{
				return GetPropertyValue<InheritableConfigurationProperty<TPropertyEnum, bool>>(Property.AdministrativeRights_InteractionOptimizerActivityTypesConfiguration);
			}
		}

		/// <summary>
		/// Bool flag keyed by 2038. Unlike its obsolete neighbours, it carries no attribute.
		/// </summary>
		public InheritableConfigurationProperty<TPropertyEnum, bool> InteractionOptimizerAdvancedConfiguration
		{
			get
			{
				return GetPropertyValue<InheritableConfigurationProperty<TPropertyEnum, bool>>(Property.AdministrativeRights_InteractionOptimizerAdvancedConfiguration);
			}
		}

		/// <summary>
		/// Bool flag keyed by 2039.
		/// </summary>
		public InheritableConfigurationProperty<TPropertyEnum, bool> InteractionOptimizerAgentsConfiguration
		{
			get
			{
				return GetPropertyValue<InheritableConfigurationProperty<TPropertyEnum, bool>>(Property.AdministrativeRights_InteractionOptimizerAgentsConfiguration);
			}
		}

		/// <summary>
		/// Obsolete like 2037. It warns callers with this message and still returns the entry keyed
		/// by 2040.
		/// </summary>
		[Obsolete("InteractionOptimizerDayClassificationsConfiguration is obsolete. Please use IC Business Manager to configure Interaction Optimizer.")]
		public InheritableConfigurationProperty<TPropertyEnum, bool> InteractionOptimizerDayClassificationsConfiguration
		{
			get
			{
				return GetPropertyValue<InheritableConfigurationProperty<TPropertyEnum, bool>>(Property.AdministrativeRights_InteractionOptimizerDayClassificationsConfiguration);
			}
		}

		/// <summary>
		/// Obsolete; it warns with this message and still returns the entry keyed by 2041.
		/// </summary>
		[Obsolete("InteractionOptimizerForecastsAndSchedulesConfiguration is obsolete. Please use IC Business Manager to configure Interaction Optimizer.")]
		public InheritableConfigurationProperty<TPropertyEnum, bool> InteractionOptimizerForecastsAndSchedulesConfiguration
		{
			get
			{
				return GetPropertyValue<InheritableConfigurationProperty<TPropertyEnum, bool>>(Property.AdministrativeRights_InteractionOptimizerForecastsAndSchedulesConfiguration);
			}
		}

		/// <summary>
		/// The only obsolete getter that returns a collection rather than a bool. It is keyed by
		/// 2042 and warns callers with this message.
		/// </summary>
		[Obsolete("InteractionOptimizerSchedulingUnits is obsolete. Please use IC Business Manager to configure Interaction Optimizer.")]
		public InheritableConfigurationProperty<TPropertyEnum, System.Collections.ObjectModel.Collection<GroupedConfigurationId>> InteractionOptimizerSchedulingUnits
		{
			get
			{
				return GetPropertyValue<InheritableConfigurationProperty<TPropertyEnum, System.Collections.ObjectModel.Collection<GroupedConfigurationId>>>(Property.AdministrativeRights_InteractionOptimizerSchedulingUnits);
			}
		}

		/// <summary>
		/// Bool flag keyed by 2045. Keys 2043 and 2044 belong to InteractionProcessAutomation and
		/// InteractionProcessorTables, declared near the end of the class.
		/// </summary>
		public InheritableConfigurationProperty<TPropertyEnum, bool> InteractionRecorderConfiguration
		{
			get
			{
				return GetPropertyValue<InheritableConfigurationProperty<TPropertyEnum, bool>>(Property.AdministrativeRights_InteractionRecorderConfiguration);
			}
		}

		/// <summary>
		/// Bool flag keyed by 2046.
		/// </summary>
		public InheritableConfigurationProperty<TPropertyEnum, bool> InteractionTrackerConfiguration
		{
			get
			{
				return GetPropertyValue<InheritableConfigurationProperty<TPropertyEnum, bool>>(Property.AdministrativeRights_InteractionTrackerConfiguration);
			}
		}

		/// <summary>
		/// Keyed by 2047; a collection of GroupedConfigurationId values.
		/// </summary>
		public InheritableConfigurationProperty<TPropertyEnum, System.Collections.ObjectModel.Collection<GroupedConfigurationId>> IPPhoneRegistrationGroups
		{
			get
			{
				return GetPropertyValue<InheritableConfigurationProperty<TPropertyEnum, System.Collections.ObjectModel.Collection<GroupedConfigurationId>>>(Property.AdministrativeRights_IPPhoneRegistrationGroups);
			}
		}

		/// <summary>
		/// Keyed by 2048; a collection of GroupedConfigurationId values.
		/// </summary>
		public InheritableConfigurationProperty<TPropertyEnum, System.Collections.ObjectModel.Collection<GroupedConfigurationId>> IPPhoneRingSets
		{
			get
			{
				return GetPropertyValue<InheritableConfigurationProperty<TPropertyEnum, System.Collections.ObjectModel.Collection<GroupedConfigurationId>>>(Property.AdministrativeRights_IPPhoneRingSets);
			}
		}

		/// <summary>
		/// Keyed by 2050, although it is declared before IPPhones, which takes 2049.
		/// </summary>
		public InheritableConfigurationProperty<TPropertyEnum, System.Collections.ObjectModel.Collection<GroupedConfigurationId>> IPPhoneTemplates
		{
			get
			{
				return GetPropertyValue<InheritableConfigurationProperty<TPropertyEnum, System.Collections.ObjectModel.Collection<GroupedConfigurationId>>>(Property.AdministrativeRights_IPPhoneTemplates);
			}
		}

		/// <summary>
		/// Keyed by 2049.
		/// </summary>
		public InheritableConfigurationProperty<TPropertyEnum, System.Collections.ObjectModel.Collection<GroupedConfigurationId>> IPPhones
		{
			get
			{
				return GetPropertyValue<InheritableConfigurationProperty<TPropertyEnum, System.Collections.ObjectModel.Collection<GroupedConfigurationId>>>(Property.AdministrativeRights_IPPhones);
			}
		}

		/// <summary>
		/// Keyed by 2105, one of the last Property numbers, though declared here. It is a bool
		/// flag, while WebServicesParameters (2099) is a collection.
		/// </summary>
		public InheritableConfigurationProperty<TPropertyEnum, bool> WebServicesConfiguration
		{
			get
			{
				return GetPropertyValue<InheritableConfigurationProperty<TPropertyEnum, bool>>(Property.AdministrativeRights_WebServicesConfiguration);
			}
		}

		/// <summary>
		/// Keyed by 2051; a collection of GroupedConfigurationId values.
		/// </summary>
		public InheritableConfigurationProperty<TPropertyEnum, System.Collections.ObjectModel.Collection<GroupedConfigurationId>> Layouts
		{
			get
			{
				return GetPropertyValue<InheritableConfigurationProperty<TPropertyEnum, System.Collections.ObjectModel.Collection<GroupedConfigurationId>>>(Property.AdministrativeRights_Layouts);
			}
		}

		/// <summary>
		/// Bool flag keyed by 2052.
		/// </summary>
		public InheritableConfigurationProperty<TPropertyEnum, bool> LicensesAllocationConfiguration
		{
			get
			{
				return GetPropertyValue<InheritableConfigurationProperty<TPropertyEnum, bool>>(Property.AdministrativeRights_LicensesAllocationConfiguration);
			}
		}

		/// <summary>
		/// Keyed by 2053; a collection of GroupedConfigurationId values.
		/// </summary>
		public InheritableConfigurationProperty<TPropertyEnum, System.Collections.ObjectModel.Collection<GroupedConfigurationId>> LineGroups
		{
			get
			{
				return GetPropertyValue<InheritableConfigurationProperty<TPropertyEnum, System.Collections.ObjectModel.Collection<GroupedConfigurationId>>>(Property.AdministrativeRights_LineGroups);
			}
		}

		/// <summary>
		/// Keyed by 2054; a collection of GroupedConfigurationId values.
		/// </summary>
		public InheritableConfigurationProperty<TPropertyEnum, System.Collections.ObjectModel.Collection<GroupedConfigurationId>> Lines
		{
			get
			{
				return GetPropertyValue<InheritableConfigurationProperty<TPropertyEnum, System.Collections.ObjectModel.Collection<GroupedConfigurationId>>>(Property.AdministrativeRights_Lines);
			}
		}

		/// <summary>
		/// Keyed by 2055; a collection of GroupedConfigurationId values.
		/// </summary>
		public InheritableConfigurationProperty<TPropertyEnum, System.Collections.ObjectModel.Collection<GroupedConfigurationId>> Locations
		{
			get
			{
				return GetPropertyValue<InheritableConfigurationProperty<TPropertyEnum, System.Collections.ObjectModel.Collection<GroupedConfigurationId>>>(Property.AdministrativeRights_Locations);
			}
		}

		/// <summary>
		/// Bool flag keyed by 2056.
		/// </summary>
		public InheritableConfigurationProperty<TPropertyEnum, bool> LogRetrievalAssistantConfiguration
		{
			get
			{
				return GetPropertyValue<InheritableConfigurationProperty<TPropertyEnum, bool>>(Property.AdministrativeRights_LogRetrievalAssistantConfiguration);
			}
		}

		/// <summary>
		/// Bool flag keyed by 2057.
		/// </summary>
		public InheritableConfigurationProperty<TPropertyEnum, bool> MailConfiguration
		{
			get
			{
				return GetPropertyValue<InheritableConfigurationProperty<TPropertyEnum, bool>>(Property.AdministrativeRights_MailConfiguration);
			}
		}

		/// <summary>
		/// Bool flag keyed by 2058. It is read the same way as every other flag; nothing here lets
		/// it change the values the other getters return.
		/// </summary>
		public InheritableConfigurationProperty<TPropertyEnum, bool> MasterAdministrator
		{
			get
			{
				return GetPropertyValue<InheritableConfigurationProperty<TPropertyEnum, bool>>(Property.AdministrativeRights_MasterAdministrator);
			}
		}

		/// <summary>
		/// Bool flag keyed by 2059.
		/// </summary>
		public InheritableConfigurationProperty<TPropertyEnum, bool> MediaServersConfiguration
		{
			get
			{
				return GetPropertyValue<InheritableConfigurationProperty<TPropertyEnum, bool>>(Property.AdministrativeRights_MediaServersConfiguration);
			}
		}

		/// <summary>
		/// Bool flag keyed by 2060.
		/// </summary>
		public InheritableConfigurationProperty<TPropertyEnum, bool> MrcpConfiguration
		{
			get
			{
				return GetPropertyValue<InheritableConfigurationProperty<TPropertyEnum, bool>>(Property.AdministrativeRights_MrcpConfiguration);
			}
		}

		/// <summary>
		/// Keyed by 2104, near the end of Property, even though it sits beside MrcpConfiguration
		/// (2060) here.
		/// </summary>
		public InheritableConfigurationProperty<TPropertyEnum, System.Collections.ObjectModel.Collection<GroupedConfigurationId>> MrcpServerList
		{
			get
			{
				return GetPropertyValue<InheritableConfigurationProperty<TPropertyEnum, System.Collections.ObjectModel.Collection<GroupedConfigurationId>>>(Property.AdministrativeRights_MrcpServerList);
			}
		}

		/// <summary>
		/// Keyed by 2061; a collection of GroupedConfigurationId values.
		/// </summary>
		public InheritableConfigurationProperty<TPropertyEnum, System.Collections.ObjectModel.Collection<GroupedConfigurationId>> OcsActiveDirectories
		{
			get
			{
				return GetPropertyValue<InheritableConfigurationProperty<TPropertyEnum, System.Collections.ObjectModel.Collection<GroupedConfigurationId>>>(Property.AdministrativeRights_OcsActiveDirectories);
			}
		}

		/// <summary>
		/// Bool flag keyed by 2062.
		/// </summary>
		public InheritableConfigurationProperty<TPropertyEnum, bool> OcsConfiguration
		{
			get
			{
				return GetPropertyValue<InheritableConfigurationProperty<TPropertyEnum, bool>>(Property.AdministrativeRights_OcsConfiguration);
			}
		}

		/// <summary>
		/// Keyed by 2063. This is a separate entry from StatusMessages (2093).
		/// </summary>
		public InheritableConfigurationProperty<TPropertyEnum, System.Collections.ObjectModel.Collection<GroupedConfigurationId>> OcsStatusMessages
		{
			get
			{
				return GetPropertyValue<InheritableConfigurationProperty<TPropertyEnum, System.Collections.ObjectModel.Collection<GroupedConfigurationId>>>(Property.AdministrativeRights_OcsStatusMessages);
			}
		}

		/// <summary>
		/// Keyed by 2064; a collection of GroupedConfigurationId values.
		/// </summary>
		public InheritableConfigurationProperty<TPropertyEnum, System.Collections.ObjectModel.Collection<GroupedConfigurationId>> PagingCarriers
		{
			get
			{
				return GetPropertyValue<InheritableConfigurationProperty<TPropertyEnum, System.Collections.ObjectModel.Collection<GroupedConfigurationId>>>(Property.AdministrativeRights_PagingCarriers);
			}
		}

		/// <summary>
		/// Keyed by 2065 and returns a collection. The similarly named getter below is a bool flag
		/// at 2066, so the two cannot be swapped.
		/// </summary>
		public InheritableConfigurationProperty<TPropertyEnum, System.Collections.ObjectModel.Collection<GroupedConfigurationId>> PasswordPolicies
		{
			get
			{
				return GetPropertyValue<InheritableConfigurationProperty<TPropertyEnum, System.Collections.ObjectModel.Collection<GroupedConfigurationId>>>(Property.AdministrativeRights_PasswordPolicies);
			}
		}

		/// <summary>
		/// Bool flag keyed by 2066.
		/// </summary>
		public InheritableConfigurationProperty<TPropertyEnum, bool> PasswordPoliciesConfiguration
		{
			get
			{
				return GetPropertyValue<InheritableConfigurationProperty<TPropertyEnum, bool>>(Property.AdministrativeRights_PasswordPoliciesConfiguration);
			}
		}

		/// <summary>
		/// Bool flag keyed by 2067.
		/// </summary>
		public InheritableConfigurationProperty<TPropertyEnum, bool> PeerSitesConfiguration
		{
			get
			{
				return GetPropertyValue<InheritableConfigurationProperty<TPropertyEnum, bool>>(Property.AdministrativeRights_PeerSitesConfiguration);
			}
		}

		/// <summary>
		/// Bool flag keyed by 2068.
		/// </summary>
		public InheritableConfigurationProperty<TPropertyEnum, bool> PhoneNumbersConfiguration
		{
			get
			{
				return GetPropertyValue<InheritableConfigurationProperty<TPropertyEnum, bool>>(Property.AdministrativeRights_PhoneNumbersConfiguration);
			}
		}

		/// <summary>
		/// Keyed by 2069; a collection of GroupedConfigurationId values.
		/// </summary>
		public InheritableConfigurationProperty<TPropertyEnum, System.Collections.ObjectModel.Collection<GroupedConfigurationId>> Positions
		{
			get
			{
				return GetPropertyValue<InheritableConfigurationProperty<TPropertyEnum, System.Collections.ObjectModel.Collection<GroupedConfigurationId>>>(Property.AdministrativeRights_Positions);
			}
		}

		/// <summary>
		/// Bool flag keyed by 2070.
		/// </summary>
		public InheritableConfigurationProperty<TPropertyEnum, bool> ProblemReporterConfiguration
		{
			get
			{
				return GetPropertyValue<InheritableConfigurationProperty<TPropertyEnum, bool>>(Property.AdministrativeRights_ProblemReporterConfiguration);
			}
		}

		/// <summary>
		/// Keyed by 2072. Key 2071 belongs to QueueControlColumns, declared near the end of the
		/// class.
		/// </summary>
		public InheritableConfigurationProperty<TPropertyEnum, System.Collections.ObjectModel.Collection<GroupedConfigurationId>> ReportLogs
		{
			get
			{
				return GetPropertyValue<InheritableConfigurationProperty<TPropertyEnum, System.Collections.ObjectModel.Collection<GroupedConfigurationId>>>(Property.AdministrativeRights_ReportLogs);
			}
		}

		/// <summary>
		/// Keyed by 2073; a collection of GroupedConfigurationId values.
		/// </summary>
		public InheritableConfigurationProperty<TPropertyEnum, System.Collections.ObjectModel.Collection<GroupedConfigurationId>> Reports
		{
			get
			{
				return GetPropertyValue<InheritableConfigurationProperty<TPropertyEnum, System.Collections.ObjectModel.Collection<GroupedConfigurationId>>>(Property.AdministrativeRights_Reports);
			}
		}

		/// <summary>
		/// Keyed by 2074; a collection of GroupedConfigurationId values.
		/// </summary>
		public InheritableConfigurationProperty<TPropertyEnum, System.Collections.ObjectModel.Collection<GroupedConfigurationId>> ResponseManagement
		{
			get
			{
				return GetPropertyValue<InheritableConfigurationProperty<TPropertyEnum, System.Collections.ObjectModel.Collection<GroupedConfigurationId>>>(Property.AdministrativeRights_ResponseManagement);
			}
		}

		/// <summary>
		/// Keyed by 2075; a collection of GroupedConfigurationId values.
		/// </summary>
		public InheritableConfigurationProperty<TPropertyEnum, System.Collections.ObjectModel.Collection<GroupedConfigurationId>> Roles
		{
			get
			{
				return GetPropertyValue<InheritableConfigurationProperty<TPropertyEnum, System.Collections.ObjectModel.Collection<GroupedConfigurationId>>>(Property.AdministrativeRights_Roles);
			}
		}

		/// <summary>
		/// Keyed by 2078. Keys 2076 and 2077 are read by SalesforceCtis and SametimeConfiguration
		/// further down.
		/// </summary>
		public InheritableConfigurationProperty<TPropertyEnum, System.Collections.ObjectModel.Collection<GroupedConfigurationId>> Schedules
		{
			get
			{
				return GetPropertyValue<InheritableConfigurationProperty<TPropertyEnum, System.Collections.ObjectModel.Collection<GroupedConfigurationId>>>(Property.AdministrativeRights_Schedules);
			}
		}

		/// <summary>
		/// Keyed by 2079; a collection of GroupedConfigurationId values.
		/// </summary>
		public InheritableConfigurationProperty<TPropertyEnum, System.Collections.ObjectModel.Collection<GroupedConfigurationId>> SelectionRuleList
		{
			get
			{
				return GetPropertyValue<InheritableConfigurationProperty<TPropertyEnum, System.Collections.ObjectModel.Collection<GroupedConfigurationId>>>(Property.AdministrativeRights_SelectionRuleList);
			}
		}

		/// <summary>
		/// Keyed by 2080; a collection of GroupedConfigurationId values.
		/// </summary>
		public InheritableConfigurationProperty<TPropertyEnum, System.Collections.ObjectModel.Collection<GroupedConfigurationId>> SecureInputForms
		{
			get
			{
				return GetPropertyValue<InheritableConfigurationProperty<TPropertyEnum, System.Collections.ObjectModel.Collection<GroupedConfigurationId>>>(Property.AdministrativeRights_SecureInputForms);
			}
		}

		/// <summary>
		/// Keyed by 2081; a collection of GroupedConfigurationId values.
		/// </summary>
		public InheritableConfigurationProperty<TPropertyEnum, System.Collections.ObjectModel.Collection<GroupedConfigurationId>> ServerParameter
		{
			get
			{
				return GetPropertyValue<InheritableConfigurationProperty<TPropertyEnum, System.Collections.ObjectModel.Collection<GroupedConfigurationId>>>(Property.AdministrativeRights_ServerParameter);
			}
		}

		/// <summary>
		/// Bool flag keyed by 2082.
		/// </summary>
		public InheritableConfigurationProperty<TPropertyEnum, bool> ServersConfiguration
		{
			get
			{
				return GetPropertyValue<InheritableConfigurationProperty<TPropertyEnum, bool>>(Property.AdministrativeRights_ServersConfiguration);
			}
		}

		/// <summary>
		/// Keyed by 2106, one of the numbers placed after 2105 in value, though declared here.
		/// </summary>
		public InheritableConfigurationProperty<TPropertyEnum, System.Collections.ObjectModel.Collection<GroupedConfigurationId>> SingleSignOnIdentityProviders
		{
			get
			{
				return GetPropertyValue<InheritableConfigurationProperty<TPropertyEnum, System.Collections.ObjectModel.Collection<GroupedConfigurationId>>>(Property.AdministrativeRights_SingleSignOnIdentityProviders);
			}
		}

		/// <summary>
		/// Bool flag keyed by 2107.
		/// </summary>
		public InheritableConfigurationProperty<TPropertyEnum, bool> SingleSignOnSecureTokenServer
		{
			get
			{
				return GetPropertyValue<InheritableConfigurationProperty<TPropertyEnum, bool>>(Property.AdministrativeRights_SingleSignOnSecureTokenServer);
			}
		}

		/// <summary>
		/// Keyed by 2084, resuming the sequence after SessionManagerServerConfiguration (2083).
		/// </summary>
		public InheritableConfigurationProperty<TPropertyEnum, System.Collections.ObjectModel.Collection<GroupedConfigurationId>> SipBridge
		{
			get
			{
				return GetPropertyValue<InheritableConfigurationProperty<TPropertyEnum, System.Collections.ObjectModel.Collection<GroupedConfigurationId>>>(Property.AdministrativeRights_SipBridge);
			}
		}

		/// <summary>
		/// Bool flag keyed by 2085.
		/// </summary>
		public InheritableConfigurationProperty<TPropertyEnum, bool> SipProxyConfiguration
		{
			get
			{
				return GetPropertyValue<InheritableConfigurationProperty<TPropertyEnum, bool>>(Property.AdministrativeRights_SipProxyConfiguration);
			}
		}

		/// <summary>
		/// Keyed by 2086; a collection of GroupedConfigurationId values.
		/// </summary>
		public InheritableConfigurationProperty<TPropertyEnum, System.Collections.ObjectModel.Collection<GroupedConfigurationId>> Skills
		{
			get
			{
				return GetPropertyValue<InheritableConfigurationProperty<TPropertyEnum, System.Collections.ObjectModel.Collection<GroupedConfigurationId>>>(Property.AdministrativeRights_Skills);
			}
		}

		/// <summary>
		/// Keyed by 2087; a collection, alongside the SmsConfiguration flag at 2088.
		/// </summary>
		public InheritableConfigurationProperty<TPropertyEnum, System.Collections.ObjectModel.Collection<GroupedConfigurationId>> SmsBroker
		{
			get
			{
				return GetPropertyValue<InheritableConfigurationProperty<TPropertyEnum, System.Collections.ObjectModel.Collection<GroupedConfigurationId>>>(Property.AdministrativeRights_SmsBroker);
			}
		}

		/// <summary>
		/// Bool flag keyed by 2088.
		/// </summary>
		public InheritableConfigurationProperty<TPropertyEnum, bool> SmsConfiguration
		{
			get
			{
				return GetPropertyValue<InheritableConfigurationProperty<TPropertyEnum, bool>>(Property.AdministrativeRights_SmsConfiguration);
			}
		}

		/// <summary>
		/// Bool flag keyed by 2089.
		/// </summary>
		public InheritableConfigurationProperty<TPropertyEnum, bool> SpeechRecognitionConfiguration
		{
			get
			{
				return GetPropertyValue<InheritableConfigurationProperty<TPropertyEnum, bool>>(Property.AdministrativeRights_SpeechRecognitionConfiguration);
			}
		}

		/// <summary>
		/// Keyed by 2090; a collection of GroupedConfigurationId values.
		/// </summary>
		public InheritableConfigurationProperty<TPropertyEnum, System.Collections.ObjectModel.Collection<GroupedConfigurationId>> StationGroups
		{
			get
			{
				return GetPropertyValue<InheritableConfigurationProperty<TPropertyEnum, System.Collections.ObjectModel.Collection<GroupedConfigurationId>>>(Property.AdministrativeRights_StationGroups);
			}
		}

		/// <summary>
		/// Keyed by 2092, though declared before Stations, which takes 2091.
		/// </summary>
		public InheritableConfigurationProperty<TPropertyEnum, System.Collections.ObjectModel.Collection<GroupedConfigurationId>> StationTemplates
		{
			get
			{
				return GetPropertyValue<InheritableConfigurationProperty<TPropertyEnum, System.Collections.ObjectModel.Collection<GroupedConfigurationId>>>(Property.AdministrativeRights_StationTemplates);
			}
		}

		/// <summary>
		/// Keyed by 2091.
		/// </summary>
		public InheritableConfigurationProperty<TPropertyEnum, System.Collections.ObjectModel.Collection<GroupedConfigurationId>> Stations
		{
			get
			{
				return GetPropertyValue<InheritableConfigurationProperty<TPropertyEnum, System.Collections.ObjectModel.Collection<GroupedConfigurationId>>>(Property.AdministrativeRights_Stations);
			}
		}

		/// <summary>
		/// Keyed by 2093; a collection of GroupedConfigurationId values.
		/// </summary>
		public InheritableConfigurationProperty<TPropertyEnum, System.Collections.ObjectModel.Collection<GroupedConfigurationId>> StatusMessages
		{
			get
			{
				return GetPropertyValue<InheritableConfigurationProperty<TPropertyEnum, System.Collections.ObjectModel.Collection<GroupedConfigurationId>>>(Property.AdministrativeRights_StatusMessages);
			}
		}

		/// <summary>
		/// Keyed by 2108, the highest Property number.
		/// </summary>
		public InheritableConfigurationProperty<TPropertyEnum, System.Collections.ObjectModel.Collection<GroupedConfigurationId>> StreamingAudioMonitorProfiles
		{
			get
			{
				return GetPropertyValue<InheritableConfigurationProperty<TPropertyEnum, System.Collections.ObjectModel.Collection<GroupedConfigurationId>>>(Property.AdministrativeRights_StreamingAudioMonitorProfiles);
			}
		}

		/// <summary>
		/// Keyed by 2094; a collection of GroupedConfigurationId values.
		/// </summary>
		public InheritableConfigurationProperty<TPropertyEnum, System.Collections.ObjectModel.Collection<GroupedConfigurationId>> StructuredParameters
		{
			get
			{
				return GetPropertyValue<InheritableConfigurationProperty<TPropertyEnum, System.Collections.ObjectModel.Collection<GroupedConfigurationId>>>(Property.AdministrativeRights_StructuredParameters);
			}
		}

		/// <summary>
		/// Bool flag keyed by 2095.
		/// </summary>
		public InheritableConfigurationProperty<TPropertyEnum, bool> SystemConfiguration
		{
			get
			{
				return GetPropertyValue<InheritableConfigurationProperty<TPropertyEnum, bool>>(Property.AdministrativeRights_SystemConfiguration);
			}
		}

		/// <summary>
		/// Keyed by 2096. This is a collection, unlike SystemConfiguration just above.
		/// </summary>
		public InheritableConfigurationProperty<TPropertyEnum, System.Collections.ObjectModel.Collection<GroupedConfigurationId>> SystemParameters
		{
			get
			{
				return GetPropertyValue<InheritableConfigurationProperty<TPropertyEnum, System.Collections.ObjectModel.Collection<GroupedConfigurationId>>>(Property.AdministrativeRights_SystemParameters);
			}
		}

		/// <summary>
		/// Keyed by 2044, far from its declaration position, next to InteractionProcessAutomation
		/// (2043).
		/// </summary>
		public InheritableConfigurationProperty<TPropertyEnum, System.Collections.ObjectModel.Collection<GroupedConfigurationId>> InteractionProcessorTables
		{
			get
			{
				return GetPropertyValue<InheritableConfigurationProperty<TPropertyEnum, System.Collections.ObjectModel.Collection<GroupedConfigurationId>>>(Property.AdministrativeRights_InteractionProcessorTables);
			}
		}

		/// <summary>
		/// Keyed by 2097; this is the value used in the GetPropertyValue example.
		/// </summary>
		public InheritableConfigurationProperty<TPropertyEnum, System.Collections.ObjectModel.Collection<GroupedConfigurationId>> Users
		{
			get
			{
				return GetPropertyValue<InheritableConfigurationProperty<TPropertyEnum, System.Collections.ObjectModel.Collection<GroupedConfigurationId>>>(Property.AdministrativeRights_Users);
			}
		}

		/// <summary>
		/// Keyed by 2098; a collection of GroupedConfigurationId values.
		/// </summary>
		public InheritableConfigurationProperty<TPropertyEnum, System.Collections.ObjectModel.Collection<GroupedConfigurationId>> VoiceModules
		{
			get
			{
				return GetPropertyValue<InheritableConfigurationProperty<TPropertyEnum, System.Collections.ObjectModel.Collection<GroupedConfigurationId>>>(Property.AdministrativeRights_VoiceModules);
			}
		}

		/// <summary>
		/// Keyed by 2099; a collection of GroupedConfigurationId values.
		/// </summary>
		public InheritableConfigurationProperty<TPropertyEnum, System.Collections.ObjectModel.Collection<GroupedConfigurationId>> WebServicesParameters
		{
			get
			{
				return GetPropertyValue<InheritableConfigurationProperty<TPropertyEnum, System.Collections.ObjectModel.Collection<GroupedConfigurationId>>>(Property.AdministrativeRights_WebServicesParameters);
			}
		}

		/// <summary>
		/// Keyed by 2100; a collection of GroupedConfigurationId values.
		/// </summary>
		public InheritableConfigurationProperty<TPropertyEnum, System.Collections.ObjectModel.Collection<GroupedConfigurationId>> Workgroups
		{
			get
			{
				return GetPropertyValue<InheritableConfigurationProperty<TPropertyEnum, System.Collections.ObjectModel.Collection<GroupedConfigurationId>>>(Property.AdministrativeRights_Workgroups);
			}
		}

		/// <summary>
		/// Keyed by 2101; a collection of GroupedConfigurationId values.
		/// </summary>
		public InheritableConfigurationProperty<TPropertyEnum, System.Collections.ObjectModel.Collection<GroupedConfigurationId>> WrapUpCodes
		{
			get
			{
				return GetPropertyValue<InheritableConfigurationProperty<TPropertyEnum, System.Collections.ObjectModel.Collection<GroupedConfigurationId>>>(Property.AdministrativeRights_WrapUpCodes);
			}
		}

		/// <summary>
		/// Keyed by 2102; a collection of GroupedConfigurationId values.
		/// </summary>
		public InheritableConfigurationProperty<TPropertyEnum, System.Collections.ObjectModel.Collection<GroupedConfigurationId>> WrapUpCategories
		{
			get
			{
				return GetPropertyValue<InheritableConfigurationProperty<TPropertyEnum, System.Collections.ObjectModel.Collection<GroupedConfigurationId>>>(Property.AdministrativeRights_WrapUpCategories);
			}
		}

		/// <summary>
		/// Bool flag keyed by 2043.
		/// </summary>
		public InheritableConfigurationProperty<TPropertyEnum, bool> InteractionProcessAutomation
		{
			get
			{
				return GetPropertyValue<InheritableConfigurationProperty<TPropertyEnum, bool>>(Property.AdministrativeRights_InteractionProcessAutomation);
			}
		}

		/// <summary>
		/// Keyed by 2071; a collection of GroupedConfigurationId values.
		/// </summary>
		public InheritableConfigurationProperty<TPropertyEnum, System.Collections.ObjectModel.Collection<GroupedConfigurationId>> QueueControlColumns
		{
			get
			{
				return GetPropertyValue<InheritableConfigurationProperty<TPropertyEnum, System.Collections.ObjectModel.Collection<GroupedConfigurationId>>>(Property.AdministrativeRights_QueueControlColumns);
			}
		}

		/// <summary>
		/// Keyed by 2076; a collection of GroupedConfigurationId values.
		/// </summary>
		public InheritableConfigurationProperty<TPropertyEnum, System.Collections.ObjectModel.Collection<GroupedConfigurationId>> SalesforceCtis
		{
			get
			{
				return GetPropertyValue<InheritableConfigurationProperty<TPropertyEnum, System.Collections.ObjectModel.Collection<GroupedConfigurationId>>>(Property.AdministrativeRights_SalesforceCtis);
			}
		}

		/// <summary>
		/// Bool flag keyed by 2077.
		/// </summary>
		public InheritableConfigurationProperty<TPropertyEnum, bool> SametimeConfiguration
		{
			get
			{
				return GetPropertyValue<InheritableConfigurationProperty<TPropertyEnum, bool>>(Property.AdministrativeRights_SametimeConfiguration);
			}
		}

		/// <summary>
		/// Bool flag keyed by 2083, the last getter in the class.
		/// </summary>
		public InheritableConfigurationProperty<TPropertyEnum, bool> SessionManagerServerConfiguration
		{
			get
			{
				return GetPropertyValue<InheritableConfigurationProperty<TPropertyEnum, bool>>(Property.AdministrativeRights_SessionManagerServerConfiguration);
			}
		}

		/// <summary>
		/// Key space for the getters. It is nested and internal, so outside code reaches values
		/// only through the typed properties. Every member has an explicit value, so reordering or
		/// inserting declarations leaves existing keys unchanged. Editing a number, however,
		/// silently points the matching getter at a different CacheData entry. A new entry needs a
		/// member with a number no other member uses and a getter that passes it.
		/// </summary>
		internal enum Property
		{
			/// <summary>
			/// Numbering starts at 2000. GetPropertyValue carries these numbers unchanged into
			/// TPropertyEnum, so they must agree with the numbers CacheData uses as keys.
			/// </summary>
			AdministrativeRights_AccountCodeList = 2000,
			AdministrativeRights_AccumulatorList = 2001,
			AdministrativeRights_Actions = 2002,
			AdministrativeRights_AudioSources = 2003,
			AdministrativeRights_CanEditAdministrativeRights = 2004,
			AdministrativeRights_ClientButtons = 2005,
			AdministrativeRights_ClientConfigurationConfiguration = 2006,
			AdministrativeRights_ClientConfigurationTemplates = 2007,
			AdministrativeRights_Collective = 2008,
			AdministrativeRights_ContactListSources = 2009,
			AdministrativeRights_DataManagerConfiguration = 2010,
			AdministrativeRights_DefaultIPPhoneConfiguration = 2011,
			AdministrativeRights_DefaultLocationConfiguration = 2012,
			AdministrativeRights_DefaultStationConfiguration = 2013,
			AdministrativeRights_DefaultUserConfiguration = 2014,
			AdministrativeRights_DnisMappingsConfiguration = 2015,
			AdministrativeRights_EFaq = 2016,
			AdministrativeRights_FaxConfiguration = 2017,
			AdministrativeRights_FaxGroups = 2018,
			AdministrativeRights_Handlers = 2019,
			AdministrativeRights_ICDataSources = 2020,
			AdministrativeRights_ImageResources = 2021,
			AdministrativeRights_InitializationFunctions = 2022,
			AdministrativeRights_InteractionAnalyzerKeywordSets = 2023,
			AdministrativeRights_InteractionConferenceConfiguration = 2024,
			AdministrativeRights_InteractionConferenceRooms = 2025,
			AdministrativeRights_InteractionDialerCallLists = 2026,
			AdministrativeRights_InteractionDialerCampaigns = 2027,
			AdministrativeRights_InteractionDialerConfiguration = 2028,
			AdministrativeRights_InteractionDialerPolicySets = 2029,
			AdministrativeRights_InteractionDialerRuleSets = 2030,
			AdministrativeRights_InteractionDialerSchedules = 2031,
			AdministrativeRights_InteractionDialerScripts = 2032,
			AdministrativeRights_InteractionDialerSkillSets = 2033,
			AdministrativeRights_InteractionDialerStageSets = 2034,
			AdministrativeRights_InteractionDialerZoneSets = 2035,
			AdministrativeRights_InteractionFeedbackConfiguration = 2036,
			/// <summary>
			/// Any use of this member outside an obsolete context is a compiler warning. The value
			/// 2037 stays assigned and is still read by the matching obsolete getter, where no
			/// warning arises.
			/// </summary>
			[System.Obsolete("InteractionOptimizerActivityTypesConfiguration is obsolete. Please use IC Business Manager to configure Interaction Optimizer.")]
			AdministrativeRights_InteractionOptimizerActivityTypesConfiguration = 2037,
			AdministrativeRights_InteractionOptimizerAdvancedConfiguration = 2038,
			AdministrativeRights_InteractionOptimizerAgentsConfiguration = 2039,
			/// <summary>
			/// Same treatment as 2037, applied to 2040.
			/// </summary>
			[System.Obsolete("InteractionOptimizerDayClassificationsConfiguration is obsolete. Please use IC Business Manager to configure Interaction Optimizer.")]
			AdministrativeRights_InteractionOptimizerDayClassificationsConfiguration = 2040,
			/// <summary>
			/// Same treatment, applied to 2041.
			/// </summary>
			[System.Obsolete("InteractionOptimizerForecastsAndSchedulesConfiguration is obsolete. Please use IC Business Manager to configure Interaction Optimizer.")]
			AdministrativeRights_InteractionOptimizerForecastsAndSchedulesConfiguration = 2041,
			/// <summary>
			/// Same treatment, applied to 2042, the only obsolete member whose getter returns a
			/// collection.
			/// </summary>
			[System.Obsolete("InteractionOptimizerSchedulingUnits is obsolete. Please use IC Business Manager to configure Interaction Optimizer.")]
			AdministrativeRights_InteractionOptimizerSchedulingUnits = 2042,
			AdministrativeRights_InteractionProcessAutomation = 2043,
			AdministrativeRights_InteractionProcessorTables = 2044,
			AdministrativeRights_InteractionRecorderConfiguration = 2045,
			AdministrativeRights_InteractionTrackerConfiguration = 2046,
			AdministrativeRights_IPPhoneRegistrationGroups = 2047,
			AdministrativeRights_IPPhoneRingSets = 2048,
			AdministrativeRights_IPPhones = 2049,
			AdministrativeRights_IPPhoneTemplates = 2050,
			AdministrativeRights_Layouts = 2051,
			AdministrativeRights_LicensesAllocationConfiguration = 2052,
			AdministrativeRights_LineGroups = 2053,
			AdministrativeRights_Lines = 2054,
			AdministrativeRights_Locations = 2055,
			AdministrativeRights_LogRetrievalAssistantConfiguration = 2056,
			AdministrativeRights_MailConfiguration = 2057,
			AdministrativeRights_MasterAdministrator = 2058,
			AdministrativeRights_MediaServersConfiguration = 2059,
			AdministrativeRights_MrcpConfiguration = 2060,
			AdministrativeRights_OcsActiveDirectories = 2061,
			AdministrativeRights_OcsConfiguration = 2062,
			AdministrativeRights_OcsStatusMessages = 2063,
			AdministrativeRights_PagingCarriers = 2064,
			AdministrativeRights_PasswordPolicies = 2065,
			AdministrativeRights_PasswordPoliciesConfiguration = 2066,
			AdministrativeRights_PeerSitesConfiguration = 2067,
			AdministrativeRights_PhoneNumbersConfiguration = 2068,
			AdministrativeRights_Positions = 2069,
			AdministrativeRights_ProblemReporterConfiguration = 2070,
			AdministrativeRights_QueueControlColumns = 2071,
			AdministrativeRights_ReportLogs = 2072,
			AdministrativeRights_Reports = 2073,
			AdministrativeRights_ResponseManagement = 2074,
			AdministrativeRights_Roles = 2075,
			/// <summary>
			/// Uses the short attribute name, resolved through the System using directive; the
			/// effect is the same as System.Obsolete elsewhere in this enum. The number 2076 is
			/// kept.
			/// </summary>
			[Obsolete("Salesforce support in PELMEDEX.IceLib.Configuration has been obsoleted.")]
			AdministrativeRights_SalesforceCtis = 2076,
			AdministrativeRights_SametimeConfiguration = 2077,
			AdministrativeRights_Schedules = 2078,
			AdministrativeRights_SelectionRuleList = 2079,
			AdministrativeRights_SecureInputForms = 2080,
			AdministrativeRights_ServerParameter = 2081,
			AdministrativeRights_ServersConfiguration = 2082,
			AdministrativeRights_SessionManagerServerConfiguration = 2083,
			/// <summary>
			/// 2106 and 2107 are declared between 2083 and 2084, so values are not in declaration
			/// order. Nothing here depends on that order, only on each number.
			/// </summary>
			AdministrativeRights_SingleSignOnIdentityProviders = 2106,
			AdministrativeRights_SingleSignOnSecureTokenServer = 2107,
			AdministrativeRights_SipBridge = 2084,
			AdministrativeRights_SipProxyConfiguration = 2085,
			AdministrativeRights_Skills = 2086,
			AdministrativeRights_SmsBroker = 2087,
			AdministrativeRights_SmsConfiguration = 2088,
			AdministrativeRights_SpeechRecognitionConfiguration = 2089,
			AdministrativeRights_StationGroups = 2090,
			AdministrativeRights_Stations = 2091,
			AdministrativeRights_StationTemplates = 2092,
			AdministrativeRights_StatusMessages = 2093,
			/// <summary>
			/// 2108 sits between 2093 and 2094 in the declarations, for the same reason.
			/// </summary>
			AdministrativeRights_StreamingAudioMonitorProfiles = 2108,
			AdministrativeRights_StructuredParameters = 2094,
			AdministrativeRights_SystemConfiguration = 2095,
			AdministrativeRights_SystemParameters = 2096,
			AdministrativeRights_Users = 2097,
			AdministrativeRights_VoiceModules = 2098,
			AdministrativeRights_WebServicesParameters = 2099,
			AdministrativeRights_Workgroups = 2100,
			AdministrativeRights_WrapUpCodes = 2101,
			AdministrativeRights_WrapUpCategories = 2102,
			/// <summary>
			/// 2103 to 2105 come after 2102 at the end, though their getters appear much earlier in
			/// the class.
			/// </summary>
			AdministrativeRights_CanPublishClientTemplates = 2103,
			AdministrativeRights_MrcpServerList = 2104,
			AdministrativeRights_WebServicesConfiguration = 2105,
		}
	}
}

/*
 * Static registry that maps a validator's wire "type" attribute to the converter that builds it,
 * and remembers the validators parsed for each property enum type. GetAllValidatorsFromWire walks
 * the system configuration nodes, maps each node name to an enum value, builds its validators
 * through GetValidatorsFromWire, GetValidatorFromWire, GetConverter and the converter, then stores
 * the result under typeof(TPropertyEnum). The two Try lookups only find data after that call has
 * run for the same enum type. Parse failures are logged and swallowed at each level.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Xml.XPath;
using PELMEDEX.IceLib.Internal;

namespace PELMEDEX.IceLib.Configuration.Validators
{
	/// <summary>
	/// Local static registry of validator metadata per property key.
	/// </summary>
	internal static class ValidatorMetadataRegistry
	{
		/// <summary>
		/// The keys are wire type strings compared case-sensitively. This dictionary is written
		/// only by the static constructor, and afterwards it is only read, without locking.
		/// </summary>
		private static readonly Dictionary<string, IValidatorConverter> _Converters = new Dictionary<string, IValidatorConverter>();
		/// <summary>
		/// The key is the property enum type. The value is the ReadOnlyDictionary built for that
		/// same enum, stored as object so that one dictionary can hold many generic instantiations.
		/// All access goes through a lock on this instance.
		/// </summary>
		private static readonly Dictionary<Type, object> _ValidatorMetadata = new Dictionary<Type, object>();

		/// <summary>
		/// A duplicate name here makes Register throw inside the static constructor. The type then
		/// fails to initialize, and every later use of the registry throws
		/// TypeInitializationException.
		/// </summary>
		static ValidatorMetadataRegistry()
		{
			Register("ExistingAttendantProfile", new AttendantProfileValidatorConverter());
			Register("CollectionCount", new CollectionCountValidatorConverter());
			Register("CollectionItemValidator", new CollectionItemValidatorConverter());
			Register("ExistingAttributeValue", new ExistingAttributeValueValidatorConverter());
			Register("ExistingInstanceId", new ExistingInstanceIdValidatorConverter());
			Register("ExistingInstanceIdWithAttributeValue", new ExistingInstanceIdWithAttributeValueValidatorConverter());
			Register("Extension", new ExtensionValidatorConverter());
			Register("ExistingExtension", new ExistingExtensionValidatorConverter());
			Register("InvalidCharacters", new InvalidCharacterValidatorConverter());
			Register("MultipleOf", new MultipleOfValidatorConverter());
			Register("Range", new RangeValidatorConverter());
			Register("RangeFloat", new RangeFloatValidatorConverter());
			Register("ReferenceCount", new ReferenceCountValidatorConverter());
			Register("Regex", new RegularExpressionValidatorConverter());
			Register("RequiredAttribute", new RequiredAttributeValidatorConverter());
			Register("RequiredValue", new RequiredValueValidatorConverter());
			Register("StringLength", new StringLengthValidatorConverter());
			Register("UniqueInstanceId", new UniqueInstanceIdValidatorConverter());
			Register("ValidValues", new ValidValuesValidatorConverter());
			Register("UniqueAttributeValue", new UniqueAttributeValueValidatorConverter());
			Register("PronunciationValueValidator", new AnalyzerPronunciationValueValidatorConverter());
			Register("WordValueValidator", new AnalyzerWordValueValidatorConverter());
			// The group converter calls GetValidatorsFromWire on its own node, so validator groups
			// can nest.
			Register("ValidatorGroup", new ValidationGroupValidatorConverter());
			Register("ValidFormat", new ValidFormatValidatorConverter());
			Register("AcgTreeValidator", new AcgTreeValidatorConverter());
			Register("CharacterDelimitedValue", new CharacterDelimitedValueValidatorConverter());
			Register("AnalyzerKeywordCount", new AnalyzerKeywordCountValueValidatorConverter());
			Register("WorkgroupAnalyzerKeywordCountValue", new WorkgroupAnalyzerKeywordCountValueValidatorConverter());
			Register("EndDateTimeValidator", new ScheduleEndDateTimeValidatorConverter());
			Register("PropertyNotApplicable", new PropertyNotApplicableValidatorConverter());
			Register("InvalidMailboxFolder", new InvalidMailboxFolderValidatorConverter());
			Register("UnsupportedManufacturer", new UnsupportedManufacturerValidatorConverter());
			Register("UnsupportedModel", new UnsupportedModelValidatorConverter());
			Register("AudioProtocol", new AudioProtocolValidatorConverter());
			Register("RecorderPolicyAnalyzerKeywordCountValue", new RecorderPolicyAnalyzerKeywordCountValueValidatorConverter());
			Register("ExistingLanguageValues", new ExistingLanguageValuesValidatorConverter());
			Register("WraupUpStatusTimeout", new WrapUpStatusTimeoutValidatorConverter());
			Register("MutuallyExclusiveValidator", new MutuallyExclusiveValueValidatorConverter());
		}

		private static void Register(string validatorType, IValidatorConverter converter)
		{
			if (_Converters.ContainsKey(validatorType))
			{
				throw new InvalidOperationException("Converter already defined for this validator type.");
			}

			_Converters[validatorType] = converter;
		}

		/// <summary>
		/// Returns true whenever an entry exists for the enum type. Entries are written only by
		/// GetAllValidatorsFromWire under their own type, so the cast below matches them.
		/// </summary>
		public static bool TryGetAllValidators<TPropertyEnum>(out PELMEDEX.IceLib.Internal.ReadOnlyDictionary<TPropertyEnum, ReadOnlyCollection<Validator>> validators)
			where TPropertyEnum : struct
		{
			var result = false;
			validators = null;

			lock (_ValidatorMetadata)
			{
				var type = typeof(TPropertyEnum);
				object v;
				if (_ValidatorMetadata.TryGetValue(type, out v))
				{
					validators = v as PELMEDEX.IceLib.Internal.ReadOnlyDictionary<TPropertyEnum, ReadOnlyCollection<Validator>>;
					if (validators == null)
					{
						TraceTopics.Configuration.warning("No validators were found.");
					}

					result = true;
				}
			}

			return result;
		}

		/// <summary>
		/// Returns false when the enum type has no entry, or when the property has no validators.
		/// Properties whose validators parsed to null are never added to the dictionary.
		/// </summary>
		public static bool TryGetValidatorsForProperty<TPropertyEnum>(TPropertyEnum propertyKey, out ReadOnlyCollection<Validator> validators)
			where TPropertyEnum : struct
		{
			var result = false;
			validators = null;

			PELMEDEX.IceLib.Internal.ReadOnlyDictionary<TPropertyEnum, ReadOnlyCollection<Validator>> v;
			if (TryGetAllValidators<TPropertyEnum>(out v) && v.TryGetValue(propertyKey, out validators))
			{
				result = true;
			}

			return result;
		}

		/// <summary>
		/// For an unregistered type, including an empty string, both warnings are logged and null
		/// is returned.
		/// </summary>
		private static IValidatorConverter GetConverter(string validatorType)
		{
			IValidatorConverter converter;

			if (!_Converters.TryGetValue(validatorType, out converter))
			{
				TraceTopics.Configuration.warning("Unexpected validator type '{}'.", validatorType);
			}

			if (converter == null)
			{
				TraceTopics.Configuration.warning("ValidatorConverter is null.");
			}

			return converter;
		}

		/// <summary>
		/// Each child of system is treated as one property. An unknown name is skipped, and an
		/// exception skips only that property. The result replaces any earlier entry for this enum
		/// type and is returned even when it is empty.
		/// </summary>
		public static PELMEDEX.IceLib.Internal.ReadOnlyDictionary<TPropertyEnum, ReadOnlyCollection<Validator>> GetAllValidatorsFromWire<TPropertyEnum>(XPathNavigator validatorConfig)
			where TPropertyEnum : struct
		{
			Dictionary<TPropertyEnum, ReadOnlyCollection<Validator>> validatorsDict = new Dictionary<TPropertyEnum, ReadOnlyCollection<Validator>>();

			// We are only interested in the system configuration for which properties can be validated.
			var configIterator = validatorConfig.Select("./system/*");
			foreach (XPathNavigator config in configIterator)
			{
				try
				{
					// Get the local name of the configuration node and figure out it's actual property type.
					var configPropertyName = config.LocalName;
					TPropertyEnum propertyType;
					if (ConfigurationMetadataRegistry.TryGetPropertyEnum(configPropertyName, out propertyType))
					{
						// The system configuration defines, for a specific property, a list of validators.  We want
						// to keep track of these validators per configuration property.
						var validatorIterator = config.SelectSingleNode("validators");
						// When there is no validators child, this receives null. Its Select then
						// fails inside that method's try, which logs the failure and returns null,
						// so the property gets no entry.
						var propertyValidators = GetValidatorsFromWire(validatorIterator);

						if (propertyValidators != null)
						{
							validatorsDict[propertyType] = propertyValidators;
						}
					}
					else
					{
						TraceTopics.Configuration.verbose("Skipping validators for unknown property '{}'.", configPropertyName);
					}
				}
				catch (Exception ex)
				{
					TraceTopics.Configuration.exception(ex, "Consuming exception while creating Configuration object from wire.");
				}
			}

			var type = typeof(TPropertyEnum);
			var validators = new PELMEDEX.IceLib.Internal.ReadOnlyDictionary<TPropertyEnum, ReadOnlyCollection<Validator>>((IDictionary<TPropertyEnum, ReadOnlyCollection<Validator>>)validatorsDict);
			// The lock covers only the store, so the XML parsing above runs without holding it.
			lock (_ValidatorMetadata)
			{
				_ValidatorMetadata[type] = validators;
			}

			return validators;
		}

		/// <summary>
		/// Returns null rather than an empty collection when no validator was built, because the
		/// list is created only for the first non-null validator. If the iteration throws,
		/// validators already collected are still returned.
		/// </summary>
		public static ReadOnlyCollection<Validator> GetValidatorsFromWire(XPathNavigator validatorsNode)
		{
			List<Validator> validators = null;

			try
			{
				var selectValidators = validatorsNode.Select("validator");
				foreach (XPathNavigator validatorNode in selectValidators)
				{
					var validator = GetValidatorFromWire(validatorNode);

					// A converter may skip adding a specific validator based on the settings
					// used to create IceLib, such as retrieving only web-related objects.
					if (validator != null)
					{
						if (validators == null)
						{
							validators = new List<Validator>();
						}

						validators.Add(validator);
					}
				}
			}
			catch (Exception ex)
			{
				TraceTopics.Configuration.exception(ex, "Consuming exception while parsing Configuration validators from wire.");
			}

			return validators == null ? null : validators.AsReadOnly();
		}

		/// <summary>
		/// XPathNavigator.GetAttribute returns an empty string when the attribute is missing, so
		/// such a node goes to the unknown-type branch. A converter exception is logged and yields
		/// null, which means the node is skipped.
		/// </summary>
		private static Validator GetValidatorFromWire(XPathNavigator validatorNode)
		{
			Validator validator = null;
			var type = validatorNode.GetAttribute("type", string.Empty);

			var converter = GetConverter(type);
			if (converter != null)
			{
				try
				{
					// The type string is passed along with the node, so the converter receives the
					// same key it was registered under.
					validator = converter.ConvertValueFromWire(type, validatorNode);
				}
				catch (Exception ex)
				{
					TraceTopics.Configuration.exception(ex, "Consuming exception while parsing Configuration validator from wire.");
				}
			}
			else
			{
				TraceTopics.Configuration.warning("Consuming Unexpected validator type '{}' while parsing Configuration validators from wire.", type);
			}

			return validator;
		}
	}
}

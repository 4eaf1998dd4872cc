/*
 * Keeps one converter object per value type in a shared dictionary guarded by a ReaderWriterLock,
 * fills it with the built-in converters in the static constructor, and hands converters out by
 * type. Register adds an entry under the writer lock and rejects a second converter for a type
 * already present. GetConverter reads under a reader lock and, on a miss, upgrades to the writer
 * lock to create and cache a DefaultPropertyConverter for that type. ConvertValueToFilterValue
 * looks up the converter for a value's runtime type, calls its ConvertValueToFilterValue method by
 * reflection, and falls back to ToString.
 */
using System.Collections.Generic;
using PELMEDEX.IceLib.Internal;
using System;
using System.Threading;
using System.Reflection;

namespace PELMEDEX.IceLib.Configuration.PropertyConverters
{
    /// <summary>
    /// Registry for the Property Converters.
    /// </summary>
    internal static class PropertyConverterRegistry
    {
        /// <summary>
        /// Keyed by the TValue each converter was registered for. Values are stored as object
        /// because converters for different TValue have no common generic type, so readers cast
        /// them back to IPropertyConverter&lt;TValue&gt;.
        /// </summary>
        private static readonly Dictionary<Type, object> _Converters = new Dictionary<Type, object>();
        /// <summary>
        /// Dictionary&lt;TKey,TValue&gt; does not support a write that runs alongside other access,
        /// so every read and write of _Converters in this class happens while this lock is held.
        /// </summary>
        private static readonly ReaderWriterLock _ConverterLock = new ReaderWriterLock();

        // Prepopulate the converters with the built-in converters
        static PropertyConverterRegistry()
        {
            // Each Register call below takes the same writer lock again. ReaderWriterLock lets the
            // owning thread reacquire it and counts each acquisition, and Register's release only
            // lowers that count, so the lock is actually freed in the finally below. Register
            // throws on a type already present, so listing a second converter for the same type
            // makes this static constructor throw, and the class then fails to initialize.
            try
            {
                // Aquire write lock for registering
                _ConverterLock.AcquireWriterLock(Timeout.Infinite);

                Register(new DateTimePropertyConverter());
                // DefaultPropertyConverter is registered explicitly for int and string. Any other
                // type without an entry gets one created lazily the first time GetConverter is
                // asked for it.
                Register(new DefaultPropertyConverter<int>());
                Register(new DefaultPropertyConverter<string>());
                Register(new BoolPropertyConverter());
                Register(new BasicPhoneNumberPropertyConverter());
                Register(new CustomAttributesPropertyConverter());
                Register(new TimeSpanPropertyConverter());
                Register(new MwiModePropertyConverter());
                Register(new StationTypePropertyConverter());
                Register(new MailboxTypePropertyConverter());
                Register(new MediaLevelPropertyConverter());
                Register(new QueueColumnAttributeTypePropertyConverter());
                Register(new ConfigurationIdPropertyConverter());
                Register(new ConfigurationIdCollectionPropertyConverter());
				Register(new SkillSettingsCollectionPropertyConverter());
                Register(new TimeSpanCollectionPropertyConverter());
                Register(new StringCollectionPropertyConverter());
                Register(new MediaTypeCollectionPropertyConverter());
                Register(new CultureInfoCollectionPropertyConverter());
                Register(new CultureInfoPropertyConverter());
				Register(new GroupedConfigurationIdPropertyConverter());
                Register(new GroupedConfigurationIdCollectionPropertyConverter());
				Register(new InteractionProcessAutomationLicenseTypePropertyConverter());
                Register(new LicenseAllocationTypePropertyConverter());
                Register(new WorkgroupQueueTypePropertyConverter());
                Register(new SipAddressPropertyConverter());
                Register(new AnalyzerKeywordSetChannelRelationshipCollectionPropertyConverter());
                Register(new UtilizationSettingsCollectionPropertyConverter());
                Register(new MultiLanguageStringPropertyConverter()); 
                Register(new ICDataSourceSubTypePropertyConverter());
                Register(new ICDataSourceTypePropertyConverter());
                Register(new LyncOptionPropertyConverter()); 
                Register(new SecureInputFormTypePropertyConverter()); 
                Register(new SecureInputFormFieldDefinitionCollectionPropertyConverter()); 
                Register(new SecureInputFormFieldDefinitionPropertyConverter()); 
                Register(new RoutingTableEntrySettingsCollectionPropertyConverter());
                Register(new DatePropertyConverter());
                Register(new TimePropertyConverter());
                Register(new RecurrencePatternTypePropertyConverter()); 
                Register(new RecurrenceRelativeDayTypePropertyConverter()); 
                Register(new RecurrenceRelativeMonthlyTypePropertyConverter()); 
            	Register(new IntCollectionPropertyConverter());	
                Register(new MonitoredMailboxTypePropertyConverter()); 
                Register(new AudioPathPropertyConverter()); 
                Register(new AudioProtocolPropertyConverter()); 
                Register(new DtmfTypePropertyConverter()); 
                Register(new ManagedPhoneTypePropertyConverter()); 
                Register(new PhoneManufacturerPropertyConverter()); 
                Register(new SecurityLevelPropertyConverter()); 
                Register(new SyncModePropertyConverter());
                Register(new ManagedPhoneRegistrationGroupTypePropertyConverter());
                Register(new ManagedPhoneStatusPropertyConverter());
                Register(new ImageMimeTypePropertyConverter());
                Register(new ImageMimeTypeCollectionPropertyConverter());
                Register(new ClientTemplatePropertyConverter());
                Register(new ClientTemplateCollectionPropertyConverter());
                Register(new OrientationPropertyConverter());
                Register(new ReportTypePropertyConverter());
                Register(new ParameterSourceConverter());
                Register(new ReportingParameterDataTypeConverter());
                Register(new ReportingParameterTypeConverter());
                Register(new DayOfWeekPropertyConverter());
            	Register(new StructuredParameterCollectionPropertyConverter());
                Register(new StructuredParameterPropertyConverter());
                Register(new EFaqSearchOptionPropertyConverter());
            }
            finally
            {
                // The release runs only if the acquire above succeeded, because ReleaseWriterLock
                // throws an ApplicationException when the thread does not hold the lock.
                if (_ConverterLock.IsWriterLockHeld)
                {
                    _ConverterLock.ReleaseWriterLock();
                }
            }
        }


        // Placed in different method so I can read the TValue from the converter paramter instead of having to specify it manually.
        // This makes the code easier to read
        internal static void Register<TValue>(IPropertyConverter<TValue> converter)
        {
            // The lookup key is typeof(TValue), the type the converter was declared for, not the
            // converter's own class. A duplicate throws InvalidOperationException and leaves the
            // existing converter in place. When this is called from the static constructor, which
            // already holds the writer lock, the acquire here only raises the lock count.
            try
            {
                // Aquire write lock for registering
                _ConverterLock.AcquireWriterLock(Timeout.Infinite);

                Type type = typeof(TValue);
                // Check for existing converter
                if (_Converters.ContainsKey(type))
                {
                    throw new InvalidOperationException("Converter already defined for this type.");
                }

                _Converters[type] = converter;
            }
            finally
            {
                // During static construction this release only lowers the nested count.
                // IsWriterLockHeld therefore stays true there until the constructor's own finally
                // runs.
                if (_ConverterLock.IsWriterLockHeld)
                {
                    _ConverterLock.ReleaseWriterLock();
                }
            }
        }

        /// <summary>
        /// Gets the converter.
        /// </summary>
        /// <typeparam name="TValue">The type of the value.</typeparam>
        /// <returns></returns>
        public static IPropertyConverter<TValue> GetConverter<TValue>()
        {
            // Lookup is by exact type, so a converter registered for a base type or interface is
            // not used for a derived type. The converter created on a miss is stored, so later
            // calls for the same TValue get that same instance.
            Type type = typeof (TValue);
            object tempConverter;

            // holdLock records whether this call took a reader lock itself. When the calling
            // thread already holds the writer lock, it reads and writes the dictionary under that
            // lock and takes, upgrades and releases nothing.
            bool holdLock = false;
            try
            {
                // Aquire read lock if we don't already have a write lock
                if (!_ConverterLock.IsWriterLockHeld)
                {
                    _ConverterLock.AcquireReaderLock(Timeout.Infinite);
                    holdLock = true;
                }

                if (!_Converters.TryGetValue(type, out tempConverter))
                {
                    // The cookie lets DowngradeFromWriterLock restore the reader lock held before
                    // the upgrade. It is used only when this call did the upgrade.
                    LockCookie cookie = default(LockCookie);
                    if (holdLock)
                    {
                        cookie = _ConverterLock.UpgradeToWriterLock(Timeout.Infinite);
                    }
                    try
                    {
                        // The upgrade may let another writer run first, so look again before adding.
                        if (!_Converters.TryGetValue(type, out tempConverter))
                        {
                            // Creates default converter and adds it to the registry
                            tempConverter = new DefaultPropertyConverter<TValue>();
                            // This writes to the dictionary while the writer lock is held.
                            _Converters[type] = tempConverter;
                        }
                    }
                    finally
                    {
                        // Downgrading returns the thread to its reader lock, so the outer finally
                        // still has a reader lock to release. Doing this in a finally keeps the
                        // lock state balanced even if creating the converter throws.
                        if (holdLock)
                        {
                            _ConverterLock.DowngradeFromWriterLock(ref cookie);
                        }
                    }
                }
            }
            finally
            {
                // Releases only the reader lock this call took. The IsReaderLockHeld check avoids
                // releasing a lock the thread does not hold.
                if (holdLock && _ConverterLock.IsReaderLockHeld)
                {
                    _ConverterLock.ReleaseReaderLock();
                }
            }

            // Validate type
            IPropertyConverter<TValue> converter = tempConverter as IPropertyConverter<TValue>;
            // The as cast yields null when the stored object is not an IPropertyConverter<TValue>.
            // The method then logs a warning and returns null instead of throwing, so callers must
            // handle a null converter.
            if (converter == null)
            {
                TraceTopics.Configuration.warning("PropertyConverter was null.");
            }

            return converter;
        }

        /// <summary>
        /// value must not be null, since GetType is called on it first. Lookup uses the value's
        /// exact runtime type and, unlike GetConverter, adds no default converter on a miss. For
        /// example, a value whose type has no entry leaves tempConverter null, and the result is
        /// value.ToString().
        /// </summary>
        public static string ConvertValueToFilterValue(object value)
        {
            string filterValue = string.Empty;
            Type type = value.GetType();

            bool wasConverted = false;

            // Get the converter out of the registry for the specified type
            bool holdLock = false;
            object tempConverter;
            try
            {
                if (!_ConverterLock.IsWriterLockHeld)
                {
                    _ConverterLock.AcquireReaderLock(Timeout.Infinite);
                    holdLock = true;
                }

                if (!_Converters.TryGetValue(type, out tempConverter))
                {
                    tempConverter = null;
                }

            }
            finally
            {
                if (holdLock)
                {
                    if (_ConverterLock.IsReaderLockHeld)
                    {
                        _ConverterLock.ReleaseReaderLock();
                    }
                }
            }

            // The lock has already been released here, so the reflective call runs without holding
            // it.
            if (tempConverter != null)
            {
                try
                {
                    // Try to convert using custom code first
                    Type converterType = tempConverter.GetType();
                    // GetMethod(string) finds only public methods, instance or static, by name,
                    // and throws AmbiguousMatchException if the name is overloaded. Invoke passes
                    // value as the single argument, so the method found must take one parameter
                    // that accepts value's type. Otherwise Invoke throws and the catch leads to
                    // the ToString fallback.
                    MethodInfo methodInfo = converterType.GetMethod("ConvertValueToFilterValue");

                    if (methodInfo != null)
                    {
                        object[] parameters = { value };
                        filterValue = (string)methodInfo.Invoke(tempConverter, parameters);
                        wasConverted = true;
                    }
                }
                catch (Exception exception)
                {
                    // Lands here on an ambiguous lookup, on an exception thrown by the converter
                    // (wrapped by Invoke in a TargetInvocationException), or on a return value
                    // that is not a string. Each is logged at verbose level and handled by the
                    // fallback below.
                    TraceTopics.Configuration.verbose("Unable to convert value.  Ignoring and using value as string instead.  Error={}",
                        exception.Message);
                }
            }

            // The fallback depends on wasConverted, not on the result's content, so a converter
            // method that returns an empty string or null keeps that as the result.
            if (!wasConverted)
            {
                filterValue = value.ToString();
            }

            return filterValue;
        }        
    }
}

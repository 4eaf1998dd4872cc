/*
 * Parses the reference list that a server returns for a configuration object delete, keeping only
 * the references that belong to this object's id. The constructor's flag picks one of two wire
 * layouts. One holds several id blocks, each with three-string references; the other holds a
 * single id plus an integer delete result code, which is mapped into ResultCode. Both readers
 * consume every field in stream order, including entries they discard, so the reader ends up past
 * the whole block.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using PELMEDEX.IceLib.Configuration.Internal.Messages;
using PELMEDEX.IceLib.Internal;
using PELMEDEX.ThinBridge;

namespace PELMEDEX.IceLib.Configuration
{
    /// <summary>
    /// Contains configuration object reference details for a given operation.
    /// </summary>
    /// <remarks>
    /// <list type="number">
    /// <item>Content:
    /// <list type="bullet">
    /// <item>A <see cref="ConfigurationId"/>.</item>
    /// <item>A list of <see cref="TypedReference"/>s.</item>
    /// </list>
    /// </item>
    /// <item>Default Server Operation:
    /// <list type="bullet">
    /// <item>A configuration object that is referenced by another configuration object (or is explicitly referenced) will not be deleted.</item>
    /// </list>
    /// </item>
    /// <item>Interactions:
    /// <list type="bullet">
    /// <item>Is contained within the <see cref="ConfigurationReferenceException"/> when such an exception occurs.</item>
    /// <item>Will be populated within the <see cref="ConfigurationObjectManager"/> during <see cref="ConfigurationObjectManager.DeleteConfigurationObject"/>.</item>
    /// </list>
    /// </item>
    /// </list>
    /// </remarks>
    public class ConfigurationReferenceDetails
    {
        private readonly ConfigurationId _ConfigurationId;

        /// <summary>
        /// Without the flag, the layout that has no result code is read and ResultCode is never
        /// assigned.
        /// </summary>
        internal ConfigurationReferenceDetails(ConfigurationId configurationId, NotifierReader reader)
            : this(configurationId, reader, false)
        {
        }

        /// <summary>
        /// Initialized at declaration, so the list exists before the constructor body calls Read or
        /// ReadWithResultCodes to fill it.
        /// </summary>
        private readonly List<TypedReference> _ReferenceList = new List<TypedReference>();

        internal ConfigurationReferenceDetails(ConfigurationId configurationId, NotifierReader reader, bool supportsResultCodes)
        {
            _ConfigurationId = configurationId;
            if (supportsResultCodes)
            {
                ReadWithResultCodes(reader);
            }
            else
            {
                Read(reader);
            }
        }

        /// <summary>
        /// Gets the configuration id.
        /// </summary>
        public ConfigurationId ConfigurationId
        {
            get
            {
                return _ConfigurationId;
            }
        }

        /// <summary>
        /// Gets the reference list.
        /// </summary>
        public ReadOnlyCollection<TypedReference> ReferenceList
        {
            get
            {
                // Wraps the live list rather than copying it; callers cannot modify it through the
                // wrapper.
                return _ReferenceList.AsReadOnly();
            }
        }

        /// <summary>
        /// Gets the current result code.
        /// </summary>
        internal DeleteOperationResultCode ResultCode
        {
            get;
            private set;
        }

        /// <summary>
        /// Layout: an Int32 count of ids, then for each id its string, an Int32 reference count and
        /// three strings per reference (full id, referencing type, and one that is read and
        /// dropped). For example, with two id blocks where only the second matches
        /// _ConfigurationId.Id, the first block's references are still read to advance the stream,
        /// but none of them are stored.
        /// </summary>
        private void Read(NotifierReader reader)
        {
            var configIdsCount = reader.ReadInt32();
            for (var i = 0; i < configIdsCount; i++)
            {
                var configId = reader.ReadString();
                var referencesCount = reader.ReadInt32();
                for (var j = 0; j < referencesCount; j++)
                {
                    var fullId = reader.ReadString();
                    var referencingConfigObjectType = reader.ReadString();
                    // Read only to keep the stream aligned with the next reference.
                    reader.ReadString();
                    if (string.CompareOrdinal(configId, _ConfigurationId.Id) == 0)
                    {
                        _ReferenceList.Add(new TypedReference(referencingConfigObjectType, fullId));
                    }
                }
            }
        }

        private void ReadWithResultCodes(NotifierReader reader)
        {
            // Layout: one id string, an Int32 result code, an Int32 reference count and two
            // strings per reference. The result code is stored even when the id does not match
            // this object.
            var configId = reader.ReadString();
            var resultCode = reader.ReadInt32();
            ResultCode = ToDeleteOperationResultCode(resultCode);
            var referencesCount = reader.ReadInt32();
            for (var i = 0; i < referencesCount; i++)
            {
                var fullId = reader.ReadString();
                var referencingConfigObjectType = reader.ReadString();

                // Non-matching references are read but not kept, so a mismatched id yields an
                // empty ReferenceList.
                if (string.CompareOrdinal(configId, _ConfigurationId.Id) == 0)
                {
                    _ReferenceList.Add(new TypedReference(referencingConfigObjectType, fullId));
                }
            }
        }

        /// <summary>
        /// Maps the wire integers 0 through 6 onto the enum members in the order listed. Any other
        /// value, such as 9, becomes None and logs a trace warning instead of throwing.
        /// </summary>
        private static DeleteOperationResultCode ToDeleteOperationResultCode(int deleteOperationResultCode)
        {
            DeleteOperationResultCode operationResultCode;
            switch (deleteOperationResultCode)
            {
                case 0:
                    {
                        operationResultCode = DeleteOperationResultCode.None;
                        break;
                    }

                case 1:
                    {
                        operationResultCode = DeleteOperationResultCode.Success;
                        break;
                    }

                case 2:
                    {
                        operationResultCode = DeleteOperationResultCode.UnknownError;
                        break;
                    }

                case 3:
                    {
                        operationResultCode = DeleteOperationResultCode.NoRights;
                        break;
                    }

                case 4:
                    {
                        operationResultCode = DeleteOperationResultCode.Permanent;
                        break;
                    }

                case 5:
                    {
                        operationResultCode = DeleteOperationResultCode.ExplicitReferences;
                        break;
                    }

                case 6:
                    {
                        operationResultCode = DeleteOperationResultCode.ObjectDoesNotExist;
                        break;
                    }

                default:
                    {
                        operationResultCode = DeleteOperationResultCode.None;
                        TraceTopics.Configuration.warning("Could not parse {} into a valid DeleteOperationResultCode, using None.", deleteOperationResultCode);
                        break;
                    }
            }

            return operationResultCode;
        }
    }
}

using PELMEDEX.ThinBridge;
using PELMEDEX.IceLib.Connection;
using PELMEDEX.IceLib.Internal.Messages;

using PELMEDEX.IceLib.Configuration.Internal;
using PELMEDEX.IceLib.Configuration.Internal.Messages;

namespace PELMEDEX.IceLib.Configuration
{
    /// <summary>
    /// Defines the different types of configuration issues.
    /// </summary>
    internal enum ConfigurationGeneralIssueType : int
    {
        /// <summary>
        /// No issue occurred.
        /// </summary>
        None = 0,
        /// <summary>
        /// The operation failed due to an error.
        /// </summary>
        Failure = 1,  
        /// <summary>
        /// Operation did not have the required rights to complete.
        /// </summary>
        InsufficientRights = 2,  
        /// <summary>
        /// Unkown error occurred.
        /// </summary>
        UnknownError = 3,  
        /// <summary>
        /// Attempted to perform an operation on an unsupported object.
        /// </summary>
        UnsupportedObject = 4,  
        /// <summary>
        /// Attempted to perform an unsupported operation on an object.
        /// </summary>
        UnsupportedOperation = 5,  
        /// <summary>
        /// Error adding the object.
        /// </summary>
        AddFailure = 6,  
        /// <summary>
        /// Error modifying the object.
        /// </summary>
        ModifyFailure = 7,
        /// <summary>
        /// Error with the language.
        /// </summary>
        UnsupportedLanguage = 8,  
    }    
}

/*
 * Holds a list of table-valued function definitions that is filled by XML deserialization and
 * looked up by name or by position. A process-wide instance is built lazily by Current from the
 * static resource stream. That stream must be set, through ResourceStream or the Stream
 * constructor, before Current is first read. Once the instance is built, later changes to the
 * stream have no effect on it. GetTableValueFunctionBodyFromEmbeddedResource goes through Current
 * and turns a missing name into an exception.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using PELMEDEX.Xml.Serialization;

namespace PELMEDEX.Data.SqlClient
{
    /// <summary>
    /// The XML document's root element must be named "root" for Deserialize to accept it.
    /// </summary>
    [Serializable, XmlRoot("root")]
    public class TableValueFunctionProvider : XmlSerializationBase
    {
        #region Static Variables

        /// <summary>
        /// Cached instance shared by the whole process; it is assigned only by the Current getter.
        /// </summary>
        private static TableValueFunctionProvider _Current;
        /// <summary>
        /// Static, so one stream is shared by every instance and by Current.
        /// </summary>
        private static Stream _ResourceStream;

        #endregion // Static Variables

        #region Private Variables

        /// <summary>
        /// Starts empty, so an instance that was not deserialized has no entries rather than a null
        /// list.
        /// </summary>
        private List<TableValueFunction> _tableValueFunctions = new List<TableValueFunction>();

        #endregion

        #region Constructors

        /// <summary>
        /// Default constructor.
        /// </summary>
        public TableValueFunctionProvider()
        {
        }

        /// <summary>
        /// Overloaded constructor.
        /// </summary>
        /// <param name="resourceStream"></param>
        public TableValueFunctionProvider(Stream resourceStream)
        {
            // Assigns the static field, so creating any instance this way replaces the stream that
            // Current will read.
            _ResourceStream = resourceStream;
        }

        #endregion // Constructors

        #region Static Properties

        /// <summary>
        /// Gets or sets the _ResourceStream (stream) instance to the embedded resource.
        /// </summary>
        public static Stream ResourceStream
        {
            get
            {
                return _ResourceStream;
            }
            set
            {
                _ResourceStream = value;
            }
        }
    
        /// <summary>
        /// Gets the current instance of the provider.
        /// </summary>
        public static TableValueFunctionProvider Current
        {
            get
            {
                // Double-checked locking: the lock is taken only while nothing is cached, and the
                // second check stops two threads from both deserializing.
                if (_Current == null)
                {
                    lock (typeof(TableValueFunctionProvider))
                    {
                        if (_Current == null)
                        {
                            // If Deserialize throws, _Current stays null and the next read of
                            // Current tries again.
                            _Current = (TableValueFunctionProvider)Deserialize();
                        }
                    }
                }
                return _Current;
            }
        }

        #endregion // Static Properties

        #region Instance Properties

        /// <summary>
        /// Expected XML shape: a TableValueFunctions element that contains one TableValueFunction
        /// element per entry.
        /// </summary>
        [XmlArray("TableValueFunctions")]
        [XmlArrayItem("TableValueFunction", typeof(TableValueFunction))]
        public List<TableValueFunction> TableValueFunctions
        {
            get
            {
                return _tableValueFunctions;
            }
            set
            {
                _tableValueFunctions = value;
            }
        }

        public TableValueFunction this[string name]
        {
            get
            {
                // Uses an exact, case-sensitive == match. With duplicate names the first entry
                // wins, and an unknown name gives null.
                return (_tableValueFunctions.FirstOrDefault(tableValueFunction => tableValueFunction.Name == name));
            }
        }

        public TableValueFunction this[int index]
        {
            get
            {
                // Uses the List indexer, so an index outside 0..Count-1 throws
                // ArgumentOutOfRangeException.
                return (_tableValueFunctions[index]);
            }
        }

        #endregion // Instance Properties

        #region Instance Methods

        public void Serialize(string filename)
        {
            Save(filename);
        }

        /// <summary>
        /// Deserialize this object.
        /// </summary>
        /// <returns></returns>
        private static object Deserialize()
        {
            if (_ResourceStream == null)
            {
                // This check is what fails when Current is read before a stream has been supplied.
                throw new NullReferenceException("The resource stream has not been specified to deserialize.");
            }
            var serializer = new System.Xml.Serialization.XmlSerializer(typeof(TableValueFunctionProvider));
            // Reading starts at the stream's current position, and the result is the whole object
            // graph, including the list.
            return (serializer.Deserialize(_ResourceStream));
        }

        #endregion

        /// <summary>
        /// The xml file is loaded in to memory and the reference item 
        /// is then searched out of the memory loaded file.
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        public static string GetTableValueFunctionBodyFromEmbeddedResource(string name)
        {
            // Reading Current triggers the lazy load, so this call can also throw when no stream
            // has been set.
            TableValueFunction tableValueFunction = Current[name];

            if (tableValueFunction == null)
            {
                throw new System.ApplicationException("Cannot find the query '" + name + "' in the embedded xml file.");
            }
            return Current[name].Body;
        }
    }
}

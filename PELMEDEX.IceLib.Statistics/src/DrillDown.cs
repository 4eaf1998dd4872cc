/*
 * Fetches drill-down results for one statistic from the server. A DrillDown holds an id, a type
 * hint and a hint string. GetDrillDownData sends a request keyed by a statistic key URI and this
 * instance's Id, then parses the reply into a DrillDownData. The reply is read as nested
 * marker-delimited blocks: a header block with two strings, then a block holding a count of
 * entries, and each entry carries its own count of value blocks. The session manager's version
 * decides which send call is used.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Xml.Serialization;
using PELMEDEX.IceLib.Connection;
using PELMEDEX.IceLib.Internal;
using PELMEDEX.ThinBridge;
using PELMEDEX.Ion.Serialization;
using Version = System.Version;

namespace PELMEDEX.IceLib.Statistics
{
    /// <summary>
    /// 
    /// </summary>
    public class DrillDown
    {
        /// <summary>
        /// 
        /// </summary>
        public string Id { get; private set; }

        /// <summary>
        /// 
        /// </summary>
        public string TypeHint { get; private set; }

        /// <summary>
        /// 
        /// </summary>
        public string HintString { get; private set; }

        internal DrillDown(string id, string typeHint, string hintString)
        {
            Id = id;
            TypeHint = typeHint;
            HintString = hintString;
        }

        #region GetDrillDownData Methods

        /// <summary>
        /// 
        /// </summary>
        /// <param name="session"></param>
        /// <param name="statisticKeyUri"></param>
        /// <returns></returns>
        public DrillDownData GetDrillDownData(Session session, string statisticKeyUri)
        {
            using (TraceTopics.Statistics.scope())
            {
                // Traces the key before the guards below check it, so a null or empty key still
                // appears in the trace.
                TraceTopics.Statistics.status("Invoked. statisticKeyUri={}", statisticKeyUri);
                Guard.ArgumentNotNullOrEmptyString(statisticKeyUri, "statisticKeyUri");
                Guard.ArgumentNotNull(session, "session");

                try
                {
                    session.CheckSession();
                    
                    Message message = session.CreateMessage((ushort)Internal.MessageTypes.StatsMessageType.GetDrillDownData);
                    // The request payload is the statistic key, then this drill-down's Id, then
                    // the strings result format, written in that order.
                    message.Payload.Writer.Write(statisticKeyUri).Write(Id).Write((int)Internal.Messages.DrillDownResultFormat.Strings);
                    
                    // If the session manager isn't supporting the newer error ID feature, send it without one
                    if (session.SessionManagerVersion > DrillDown.VersionThatSupportsErrorId)
                    {
                        // Reached only when the version is strictly greater than the constant, so
                        // a session manager reporting exactly that version takes the plain
                        // SendMessage path.
                        message = session.SendMessageAndThrowIfError(message);
                    }
                    else
                    {
                        message = session.SendMessage(message);
                    }

                    BinaryReader reader = new BinaryReader(message.Payload.Reader.BaseStream);
                    reader.ReadMarkerStart();
                        string id = reader.ReadString();
                        string typeHint = reader.ReadString();

                    reader.ReadMarkerEnd();

                    reader.ReadMarkerStart();
                    // Every field below is read in a fixed wire order, and reading one out of
                    // order shifts all later reads. For example, with a count of 2 whose first
                    // entry reports 3 values, three inner value blocks are read before that
                    // entry's end marker, and then the second entry begins.
                    uint numberOfTypes = reader.ReadUInt32();
                    List<DrillDownDataEntry> types = new List<DrillDownDataEntry>((int)numberOfTypes);
                    for (int i = 0; i < numberOfTypes; i++)
                    {
                        reader.ReadMarkerStart();
                        string name = reader.ReadString();
                        string hintType = reader.ReadString();
                        string valueId = reader.ReadString();
                        uint numValues = reader.ReadUInt32();
                        List<string> values = new List<string>((int)numValues);
                        for (int j = 0; j < numValues; j++)
                        {
                            reader.ReadMarkerStart();
                            string value = reader.ReadString();
                            values.Add(value);

                            reader.ReadMarkerEnd();
                        }
                        // Each entry's value list is wrapped read-only before the entry is added.
                        types.Add(new DrillDownDataEntry() { Id = valueId, Name = name, TypeHint = hintType, Values = new ReadOnlyCollection<string>(values) });
                        reader.ReadMarkerEnd();
                    }

                    reader.ReadMarkerEnd();

                    return new DrillDownData(id, typeHint, types);
                }
                catch (Exception e)
                {
                    // Only failures inside the try are traced here, because the argument guards
                    // above throw outside it. The bare throw rethrows the same exception with its
                    // original stack trace.
                    TraceTopics.Statistics.exception(e);
                    throw;
                }
            }
        }

        /// <summary>
        /// Minimum CIC version that supported the newer error Id returned on failed requests
        /// </summary>
        internal static readonly Version VersionThatSupportsErrorId = new Version(4, 0, 17, 304);
   
        #endregion
    }
}

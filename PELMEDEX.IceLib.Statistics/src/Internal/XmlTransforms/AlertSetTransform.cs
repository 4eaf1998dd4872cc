/*
 * Holds an alert set in its XML form and converts it to and from the in-memory AlertSet.
 * ConvertToAlertSetCache builds the AlertSet from the scalar attributes, then adds each definition
 * and subscriber that converts, marks them not editable and returns the set's cache.
 * PopulateFromAlertSet copies a set back, filling nested definition and subscriber transforms.
 * Dates are serialized only through CreatedString and ModifiedString, which wrap the ignored
 * DateTime properties.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Globalization;
using PELMEDEX.IceLib.Statistics.Alerts;
using PELMEDEX.IceLib.Connection;

namespace PELMEDEX.IceLib.Statistics.Internal.XmlTransforms
{
    /// <summary>
    /// Xml deserializable version of an AlertSet.
    /// </summary>
    [XmlRoot("AlertSet")]
    public class AlertSetTransform
    {
        #region Properties

        /// <summary>
        /// <see AlertSet/>
        /// </summary>
        [XmlAttribute("id")]
        public string Id
        {
            get;
            set;
        }

        /// <summary>
        /// <see AlertSet/>
        /// </summary>
        [XmlAttribute("ownerId")]
        public string Owner
        {
            get;
            set;
        }

        /// <summary>
        /// <see AlertSet/>
        /// </summary>
        [XmlAttribute("ownerDisplayName")]
        public string OwnerDisplayName
        {
            get;
            set;
        }

        /// <summary>
        /// <see AlertSet/>
        /// </summary>
        [XmlAttribute("created")]
        public string CreatedString
        {
            get
            {
                // The format keeps only the tenths digit of the seconds fraction, so finer
                // precision is lost on a round trip.
                return Created.ToString("yyyy-MM-dd HH:mm:ss.f", CultureInfo.InvariantCulture);
            }

            set
            {
                // Parsed with the invariant culture, so the getter's text reads back; text
                // DateTime.Parse cannot read makes deserialization throw.
                Created = DateTime.Parse(value, CultureInfo.InvariantCulture);
            }
        }

        /// <summary>
        /// <see AlertSet/>
        /// </summary>
        [XmlIgnore]
        public DateTime Created
        {
            // Excluded from XML; serialization goes through CreatedString.
            get;
            set;
        }

        /// <summary>
        /// <see AlertSet/>
        /// </summary>
        [XmlAttribute("modified")]
        public string ModifiedString
        {
            get
            {
                // Same format and precision limit as CreatedString.
                return Modified.ToString("yyyy-MM-dd HH:mm:ss.f", CultureInfo.InvariantCulture);
            }
            
            set
            {
                Modified = DateTime.Parse(value, CultureInfo.InvariantCulture);
            }
        }

        /// <summary>
        /// <see AlertSet/>
        /// </summary>
        [XmlIgnore]
        public DateTime Modified
        {
            get;
            set;
        }
        
        /// <summary>
        /// <see AlertSet/>
        /// </summary>
        [XmlAttribute("modifiedBy")]
        public string ModifiedBy
        {
            get;
            set;
        }

        /// <summary>
        /// <see AlertSet/>
        /// </summary>
        [XmlAttribute("displayString")]
        public string DisplayString
        {
            get;
            set;
        }

        /// <summary>
        /// <see AlertSet/>
        /// </summary>
        [XmlAttribute("description")]
        public string Description
        {
            get;
            set;
        }

        /// <summary>
        /// <see AlertSet/>
        /// </summary>
        [XmlAttribute("subscribedByOther")]
        public bool SubscribedByOther
        {
            get;
            set;
        }

        /// <summary>
        /// <see AlertSet/>
        /// </summary>
        [XmlAttribute("subscribedByUser")]
        public bool SubscribedByUser
        {
            get;
            set;
        }

        /// <summary>
        /// <see AlertSet/>
        /// </summary>
        [XmlAttribute("accessMode")]
        public AlertSetAccessMode AccessMode
        {
            get;
            set;
        }

        /// <summary>
        /// List of alert definitions.
        /// </summary>
        [XmlArray("Definitions")]
        [XmlArrayItem("AlertDefinition", typeof(AlertDefinitionTransform))]
        public AlertDefinitionTransform[] Definitions
        {
            // Null after deserialization when the element is absent, which ConvertToAlertSetCache
            // allows for.
            get;
            set;
        }

        /// <summary>
        /// List of AlertSet subscribers.
        /// </summary>
        [XmlArray("targets")]
        [XmlArrayItem("entry", typeof(AlertSetSubscriberTransform))]
        public AlertSetSubscriberTransform[] Subscribers
        {
            // May also be null when the element is absent; ConvertToAlertSetCache checks for that
            // before the loop.
            get;
            set;
        }
        #endregion

        /// <summary>
        /// Converts from an AlertSetTransform to AlertSetCache.
        /// </summary>
        /// <param name="session">Session</param>
        /// <returns>AlertSetCache</returns>
        internal AlertSetCache ConvertToAlertSetCache(Session session)
        {
            // The set is built first because every definition is converted with it as its parent.
            AlertSet alertSet = new AlertSet(Id, Created, Modified, Owner, OwnerDisplayName, ModifiedBy, 
                                             AccessMode, Description, DisplayString, 
                                             SubscribedByUser, SubscribedByOther);

            // The Definitions element may be missing, in which case the set has no definitions.
            // Each definition is converted on its own, so one that fails is logged and skipped,
            // and the rest are still loaded.
            foreach (AlertDefinitionTransform definitionXml in Definitions ?? new AlertDefinitionTransform[0])
            {
                try
                {
                    AlertDefinition alertDefinition = definitionXml.ConvertToAlertDefinition(alertSet, session);
                    // Definitions are keyed by their statistic key. An exception from this Add or
                    // from the conversion skips only this definition, and the rest still load.
                    alertSet.AlertMap.Add(alertDefinition.StatisticKey, alertDefinition);
                    alertDefinition.IsEditable = false;
                }
                catch (Exception e)
                {
                    PELMEDEX.IceLib.Internal.TraceTopics.Statistics.exception(e, "ConvertToAlertSetCache: Invalid alert definition found. Ignoring the alert defintion and continuing.");
                }
            }

            // Subscribers are handled like definitions: each is converted, added and marked not
            // editable, and one that throws is logged and skipped.
            if (null != Subscribers)
            {
                foreach (AlertSetSubscriberTransform subscriberXml in Subscribers)
                {
                    try
                    {
                        AlertSetSubscriber subscriber = subscriberXml.ConvertToAlertSetSubscriber();
                        alertSet.AddSubscriber(subscriber);
                        subscriber.IsEditable = false;
                    }
                    catch (Exception e)
                    {
                        PELMEDEX.IceLib.Internal.TraceTopics.Statistics.exception(e, "ConvertToAlertSetCache: Invalid alertset subscriber found. Ignoring the alert subscriber and continuing.");
                    }
                }
            }

            // The caller receives the set's cache, not the AlertSet itself.
            return alertSet.Cache;
        }

        /// <summary>
        /// Converts to AlertSetTransform from AlertSetCache.
        /// </summary>
        /// <param name="fromSet">AlertSetCache.</param>
        internal void PopulateFromAlertSet(AlertSet fromSet)
        {
            Id = fromSet.Id;
            // Setting the DateTime properties means the dates serialize through the string forms
            // at tenth-of-a-second precision.
            Created = fromSet.Created;
            Modified = fromSet.Modified;
            Owner = fromSet.Owner;
            OwnerDisplayName = fromSet.OwnerDisplayName;
            ModifiedBy = fromSet.ModifiedBy;
            AccessMode = fromSet.AccessMode;
            Description = fromSet.Description;
            DisplayString = fromSet.DisplayString;
            SubscribedByUser = fromSet.SubscribedByUser;
            SubscribedByOther = fromSet.SubscribedByOther;

            List<AlertDefinitionTransform> definitions = new List<AlertDefinitionTransform>();

            // Definitions are filtered by rule count, so one with no rules is absent after a save
            // and reload.
            foreach (AlertDefinition definition in fromSet.AlertMap.Values)
            {
                // do not save alert definitions that do not have a rule

                if (definition.AlertRules.Count != 0)
                {
                    AlertDefinitionTransform definitionToAdd = new AlertDefinitionTransform();
                    definitionToAdd.PopulateFromAlertDefinition(definition);
                    definitions.Add(definitionToAdd);
                }
            }

            // Always non-null after this call, though possibly empty, unlike after
            // deserialization.
            Definitions = definitions.ToArray();

            List<AlertSetSubscriberTransform> subscribers = new List<AlertSetSubscriberTransform>();

            // Every subscriber is written, with no filter like the one on definitions.
            foreach (AlertSetSubscriber subscriber in fromSet.AlertSetSubscribers)
            {
                AlertSetSubscriberTransform subscriberToAdd = new AlertSetSubscriberTransform();
                subscriberToAdd.PopulateFromAlertSetSubscriber(subscriber);
                subscribers.Add(subscriberToAdd);
            }

            Subscribers = subscribers.ToArray();
        }
    }
}

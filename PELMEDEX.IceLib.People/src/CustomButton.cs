/*
 * Exposes custom button settings through a read-only CustomButton view whose properties all read
 * from a shared, mutable CustomButtonCache. The cache keeps the current values, turns base64
 * IconData into an Icon as soon as that data is set, and builds wrappers through GetWrapperObject.
 * HelperMergeDiff takes a newer cache for the same key, copies each changed value into this cache
 * and returns the list of changed properties. Because wrappers hold a reference to the cache
 * rather than copies, a wrapper made before a merge shows the merged values afterwards.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;
using PELMEDEX.IceLib;
using PELMEDEX.IceLib.Connection;
using PELMEDEX.IceLib.Interactions;
using PELMEDEX.IceLib.Internal;

namespace PELMEDEX.IceLib.People
{
    /// <summary>
    /// Holds no settings of its own: every getter goes to the cache, so two wrappers over one cache
    /// always agree.
    /// </summary>
    public class CustomButton
    {
        private readonly CustomButtonCache _CustomButtonCache;
        private string _Name;

        /// <summary>
        /// Being private, this leaves the internal constructor as the only way to build an instance
        /// from outside the class, so the cache field is set on every path except this one.
        /// </summary>
        private CustomButton()
        {
        }

        /// <summary>
        /// Called by CustomButtonCache.GetWrapperObject with the cache's Key as the name and the
        /// cache itself.
        /// </summary>
        internal CustomButton(string name, CustomButtonCache buttonCache)
        {
            _Name = name;
            _CustomButtonCache = buttonCache;
        }

        /// <summary>
        /// Unique string identifier for the custom button.
        /// </summary>
        public string Id
        {
            get
            {
                // Reads the cache's current Key, not the name passed to the constructor.
                return _CustomButtonCache.Key;
            }
        }

        /// <summary>
        /// The text that is displayed on the custom button if IconFile and IconData are empty strings.
        /// </summary>
        public string ButtonText
        {
            get
            {
                return _CustomButtonCache.Text;
            }
        }

        /// <summary>
        /// If true, the custom button is visible.
        /// </summary>
        public bool Enabled
        {
            get
            {
                return _CustomButtonCache.Enabled;
            }
        }

        /// <summary>
        /// If true, a notification pops up on the event console if a custom button link is started.
        /// </summary>
        public bool DisplayNotification
        {
            get
            {
                return _CustomButtonCache.DisplayNotification;
            }
        }

        /// <summary>
        /// The file name of the image that is displayed on the custom button.  If blank the IconData is used.
        /// </summary>
        public string IconFileName
        {
            get
            {
                return _CustomButtonCache.IconFile;
            }
        }

        /// <summary>
        /// An icon that is displayed on the custom button.
        /// </summary>
        public Icon Icon
        {
            get
            {
                return _CustomButtonCache.Icon;
            }
        }

        /// <summary>
        /// Defines whether custom button is visible.
        /// </summary>
        public CustomButtonAvailability Availability
        {
            get
            {
                return _CustomButtonCache.Availability;
            }
        }

        /// <summary>
        /// A flag that determines whether the custom button will be disabled after it acts on an interaction.
        /// </summary>
        public bool DeactivateAfterUse
        {
            get
            {
                return _CustomButtonCache.DeactivateAfterUse;
            }
        }

        /// <summary>
        /// Additional detailed text describing the custom button.
        /// </summary>
        public string Description
        {
            get
            {
                return _CustomButtonCache.Description;
            }
        }

        /// <summary>
        /// Indicates whether the custom button is used internally with an attendant callback, not the Local Application script.
        /// </summary>
        public string LocalApplication
        {
            get
            {
                return _CustomButtonCache.LocalApplication;
            }
        }

        /// <summary>
        /// Specifies whether the custom button is used as a skillset link or as a web link.
        /// </summary>
        public CustomButtonAction Action
        {
            get
            {
                return _CustomButtonCache.Action;
            }
        }

        /// <summary>
        /// Specifies where on the client toolbar the custom button appears.
        /// </summary>
        public CustomButtonLocations Locations
        {
            get
            {
                return _CustomButtonCache.Locations;
            }
        }

        /// <summary>
        /// The interaction types.
        /// </summary>
        public ReadOnlyCollection<InteractionType> InteractionTypes
        {
            get
            {
                // AsReadOnly wraps the cache's list without copying it, so a later merge that
                // clears and refills that list shows up in collections already handed out.
                return _CustomButtonCache.InteractionTypes.AsReadOnly();
            }
        }
    }

    /// <summary>
    /// Mutable store for one custom button; HelperMergeDiff keeps it in step with newer data and
    /// reports what changed.
    /// </summary>
    internal class CustomButtonCache : IWatchedObjectHelper<CustomButton, CustomButtonProperty>
    {
        /// <summary>
        /// String fields start as empty strings, so comparisons in HelperMergeDiff and the Length
        /// check in MakeTheIcon do not hit null unless a setter stores null.
        /// </summary>
        private string _Key = string.Empty;
        private string _Text = string.Empty;
        private bool _Enabled = false;
        /// <summary>
        /// Starts true while the other flags start false.
        /// </summary>
        private bool _DisplayNotification = true;
        private string _IconFile = string.Empty;
        private string _IconData = string.Empty;
        /// <summary>
        /// Enum fields without an initializer start at their zero value.
        /// </summary>
        private CustomButtonAvailability _Availability;
        private bool _DeactivateAfterUse = false;
        private string _Description = string.Empty;
        private string _LocalApplication = string.Empty;
        private CustomButtonAction _Action;
        private CustomButtonLocations _Location;
        /// <summary>
        /// Exposed through InteractionTypes; HelperMergeDiff edits this same instance in place with
        /// Clear and AddRange.
        /// </summary>
        private List<InteractionType> _InteractionTypes = new List<InteractionType>();
        /// <summary>
        /// Only MakeTheIcon writes this field; it has no setter.
        /// </summary>
        private Icon _Icon;

        public CustomButtonCache()
        {
        }

        public string Key
        {
            get
            {
                return _Key;
            }

            set
            {
                _Key = value;
            }
        }

        public string Text
        {
            get
            {
                return _Text;
            }

            set
            {
                _Text = value;
            }
        }

        public bool Enabled
        {
            get
            {
                return _Enabled;
            }

            set
            {
                _Enabled = value;
            }
        }

        public bool DisplayNotification
        {
            get
            {
                return _DisplayNotification;
            }

            set
            {
                _DisplayNotification = value;
            }
        }

        public string IconFile
        {
            get
            {
                return _IconFile;
            }

            set
            {
                _IconFile = value;
            }
        }

        public string IconData
        {
            get
            {
                return _IconData;
            }

            set
            {
                _IconData = value;
                // Decoding happens on every set, so the Icon always matches the latest IconData,
                // and MakeTheIcon logs the Key and IconFile as they are at that moment.
                MakeTheIcon();
            }
        }

        public CustomButtonAvailability Availability
        {
            get
            {
                return _Availability;
            }

            set
            {
                _Availability = value;
            }
        }

        public bool DeactivateAfterUse
        {
            get
            {
                return _DeactivateAfterUse;
            }

            set
            {
                _DeactivateAfterUse = value;
            }
        }

        public string Description
        {
            get
            {
                return _Description;
            }

            set
            {
                _Description = value;
            }
        }

        public string LocalApplication
        {
            get
            {
                return _LocalApplication;
            }

            set
            {
                _LocalApplication = value;
            }
        }

        public CustomButtonAction Action
        {
            get
            {
                return _Action;
            }

            set
            {
                _Action = value;
            }
        }

        public CustomButtonLocations Locations
        {
            get
            {
                return _Location;
            }

            set
            {
                _Location = value;
            }
        }

        public List<InteractionType> InteractionTypes
        {
            get
            {
                return _InteractionTypes;
            }

            set
            {
                _InteractionTypes = value;
            }
        }

        public Icon Icon
        {
            get
            {
                return _Icon;
            }
        }

        private void MakeTheIcon()
        {
            try
            {
                // Cleared first so that empty or undecodable data leaves no icon instead of the
                // one from earlier data.
                _Icon = null;
                TraceTopics.People.note("Key={}, IconFile={}, IconData={}", _Key, _IconFile, _IconData);
                // Empty data gives a null icon without trying to decode; a null IconData throws
                // here and is caught and logged below.
                if (_IconData.Length > 0)
                {
                    // Invalid base64 throws FormatException and bytes that are not an icon make
                    // the Icon constructor throw; both are only logged, leaving the icon null.
                    var imageBytes = System.Convert.FromBase64String(_IconData);
                    if (imageBytes.Length > 0)
                    {
                        _Icon = new Icon(new System.IO.MemoryStream(imageBytes));
                    }
                }
            }
            catch (Exception leBadException)
            {
                TraceTopics.People.exception(leBadException);
            }
        }

        /// <summary>
        /// Each call returns a new wrapper, but every wrapper shares this cache.
        /// </summary>
        public CustomButton GetWrapperObject()
        {
            return new CustomButton(Key, this);
        }

        /// <summary>
        /// Merges newObject into this cache and returns the changed properties. The result is null
        /// when the keys differ, an empty list when nothing changed, and an exception is thrown
        /// when newObject is null or not a CustomButtonCache.
        /// </summary>
        public List<CustomButtonProperty> HelperMergeDiff(object newObject)
        {
            using (TraceTopics.People.scope())
            {
                try
                {
                    var newData = (CustomButtonCache) newObject;
                    // The third argument true makes the key match ignore case, so "Btn1" and
                    // "BTN1" merge, while the field comparisons below are case-sensitive.
                    if (String.Compare(newData.Key, Key, true) != 0)
                    {
                        TraceTopics.People.error("Custom button names do not line up!  Expected '{}', but got '{}'.", Key, newData.Key);
                        // Returns null, not an empty list, so callers can tell a key mismatch from
                        // no change.
                        return null;
                    }
                    TraceTopics.People.status("Custom button name: '{}'", Key);

                    // Twelve properties can be reported, so a capacity of 16 holds them all
                    // without growing.
                    var result = new List<CustomButtonProperty>(16);

                    if (Text != newData.Text)
                    {
                        result.Add(CustomButtonProperty.ButtonText);
                        Text = newData.Text;
                    }
                    if (Enabled != newData.Enabled)
                    {
                        result.Add(CustomButtonProperty.Enabled);
                        Enabled = newData.Enabled;
                    }
                    if (DisplayNotification != newData.DisplayNotification)
                    {
                        result.Add(CustomButtonProperty.DisplayNotification);
                        DisplayNotification = newData.DisplayNotification;
                    }
                    if (IconFile != newData.IconFile)
                    {
                        result.Add(CustomButtonProperty.IconFileName);
                        IconFile = newData.IconFile;
                    }
                    // Going through the IconData setter decodes the new data, so the Icon is
                    // rebuilt together with this change being reported.
                    if (IconData != newData.IconData)
                    {
                        result.Add(CustomButtonProperty.Icon);
                        IconData = newData.IconData;
                    }
                    if (Availability != newData.Availability)
                    {
                        result.Add(CustomButtonProperty.Availability);
                        Availability = newData.Availability;
                    }
                    if (DeactivateAfterUse != newData.DeactivateAfterUse)
                    {
                        result.Add(CustomButtonProperty.DeactivateAfterUse);
                        DeactivateAfterUse = newData.DeactivateAfterUse;
                    }
                    if (Description != newData.Description)
                    {
                        result.Add(CustomButtonProperty.Description);
                        Description = newData.Description;
                    }
                    if (LocalApplication != newData.LocalApplication)
                    {
                        result.Add(CustomButtonProperty.LocalApplication);
                        LocalApplication = newData.LocalApplication;
                    }
                    if (Action != newData.Action)
                    {
                        result.Add(CustomButtonProperty.Action);
                        Action = newData.Action;
                    }
                    if (Locations != newData.Locations)
                    {
                        result.Add(CustomButtonProperty.Locations);
                        Locations = newData.Locations;
                    }

                    // A different count means a change without checking the entries.
                    if (InteractionTypes.Count != newData.InteractionTypes.Count)
                    {
                        result.Add(CustomButtonProperty.InteractionTypes);
                        InteractionTypes.Clear();
                        InteractionTypes.AddRange(newData.InteractionTypes);
                    }
                    else
                    {
                        bool mismatch = false;
                        // With equal counts, each new entry only has to appear somewhere in the
                        // old list, so order is ignored: [Call, Email] against [Email, Call]
                        // reports no change.
                        foreach (var newInteractionType in newData.InteractionTypes)
                        {
                            if (!InteractionTypes.Contains(newInteractionType))
                            {
                                mismatch = true;
                                break;
                            }
                        }

                        if (mismatch)
                        {
                            result.Add(CustomButtonProperty.InteractionTypes);
                            // Refills the existing list instead of replacing it, so read-only
                            // views handed out earlier see the new entries.
                            InteractionTypes.Clear();
                            InteractionTypes.AddRange(newData.InteractionTypes);
                        }
                    }
                    return result;
                }
                catch (Exception e)
                {
                    TraceTopics.People.exception(e);
                    // The exception is logged and then rethrown unchanged, so the caller still
                    // sees the failure; fields copied before the failure keep their new values.
                    throw;
                }
            }
        }
    }
}

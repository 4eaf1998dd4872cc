using System;
using System.Collections.ObjectModel;
using System.Globalization;
using System.IO;
using System.Xml;
using PELMEDEX.IceLib.Data.TransactionBuilder;
using PELMEDEX.IceLib.Directories;
using PELMEDEX.IceLib.Interactions;
using PELMEDEX.IceLib.Internal;

namespace PELMEDEX.IceLib.Tracker
{
	/// <summary>
	/// This is an extension of the <see cref="PELMEDEX.IceLib.Directories.ContactEntry"/> class that allows
	/// more easy access to the TrackerData XML document that is stored on individuals in the SystemDB.
	/// </summary>
	public class TrackerContactEntry : ContactEntry
	{
        private readonly Collection<IndividualAddress> _Addresses;
        private readonly Collection<IndividualInteractionAddress> _InteractionsAddresses;
        private readonly Collection<TrackerAttribute> _TrackerAttributes;

		/// <summary>
		/// Construct an instance of a TrackerContactEntry class.
		/// </summary>
		/// <param name="contactEntry">
		/// The <see cref="PELMEDEX.IceLib.Directories.ContactEntry"/> object returned from a query or other source
		/// that has a <see cref="PELMEDEX.IceLib.Directories.ContactEntry.TrackerData"/> property.
		/// </param>
        public TrackerContactEntry(ContactEntry contactEntry)
		{
			Guard.ArgumentNotNull(contactEntry, "contactEntry");

			// Make a copy of the ContactEntry originally passed in to allow base class properties to function
			this._ContactEntryImpl = contactEntry.MakeCopy();
            // The collections must exist before ExtractTrackerData runs, because the Parse methods
            // add to them directly.
            this._Addresses = new Collection<IndividualAddress>();
			this._InteractionsAddresses = new Collection<IndividualInteractionAddress>();
			this._TrackerAttributes = new Collection<TrackerAttribute>();
			
			try
			{
                // Parsing reads TrackerData from the entry that was passed in, not from the copy.
                // Both are expected to hold the same XML at this point.
                ExtractTrackerData(contactEntry.TrackerData);
			}
			catch (Exception ex)
			{
            	TraceTopics.Tracker.exception(ex, "Caught exception while extracting TrackerData from ContactEntry.");
                // Only exceptions that the parsers do not catch arrive here. They are logged and
                // rethrown with their stack intact, so no partially built instance is returned.
                throw;
            }
		}

        /// <summary>
        ///  Returns a Collection of IndividualAddresses for this TrackerContactEntry.
        /// </summary>
        public Collection<IndividualAddress> Addresses
        {
            // The same mutable collection is returned on every call. Changes made by callers are
            // visible through this instance, and this class never refreshes or re-parses the
            // collection.
            get { return _Addresses; }
        }

        /// <summary>
        /// Returns a Collection of IndividualInteractionAddresses for this TrackerContactEntry.  Note that these
        /// addresses are indivitual to this TrackerContactEntry class and are not associated with the
        /// InteractionAddressFormatType enumerated type.
        /// </summary>
        public Collection<IndividualInteractionAddress> InteractionsAddresses
        {
            get { return _InteractionsAddresses; }
        }

        /// <summary>
        /// Returns a Collection of TrackerAttributes for this TrackerContactEntry.
        /// </summary>
        public Collection<TrackerAttribute> TrackerAttributes
        {
            get { return _TrackerAttributes; }
        }
	
		/// <summary>
        /// This function extracts the XML from the TrackerData property of a ContactEntry by
		/// calling TrackerContactEntry.ParseXml
		/// </summary>
        private void ExtractTrackerData(string xml)
		{
			using(ScopeTrace Scope = TraceTopics.Tracker.scope())
			{
                // Null or empty TrackerData leaves all three collections empty without throwing.
                // Because of this check, the exception thrown by ParseXml for empty input cannot
                // be reached from the constructor.
                if ((xml == null) || (xml == ""))
				{
                    TraceTopics.Tracker.status("This contact has no TrackerData.");
					return;
				}
                						
				// TrackerDataXML is not empty, so call the XML parser.
                ParseXml(xml);
			}
		}

        /// <summary>
		/// This function parses the XML passed to it and fills the address, interaction address
		/// and attribute collections of this TrackerContactEntry.
		/// </summary>
		private void ParseXml(string sourceXml)
		{
			// We need a new XmlTextReader to parse the XML.
			// It requires a TextReader to be initialized.  We'll use StringReader.

            using (ScopeTrace Scope = TraceTopics.Tracker.scope())
			{

    			if ((sourceXml == null) || (sourceXml.Length == 0))
    			{
                    TraceTopics.Tracker.note("Input parameter \"sourceXml\" was null or empty.  Throwing ArgumentNullException.");
    				throw new ArgumentNullException("sourceXml", "sourceXml must not be null or empty.");
    			}

                TraceTopics.Tracker.verbose("Parsing XML string:  {}", sourceXml);
    			StringReader stringReader = new StringReader(sourceXml);
    			XmlTextReader xmlReader = new XmlTextReader(stringReader);
                // With no resolver, the reader does not fetch external DTDs or entities named in
                // the TrackerData.
                xmlReader.XmlResolver = null;
				
                string strElement = string.Empty;
				// This array is shared across rows and handed to the Parse methods by ref. Those
				// methods only read it and copy values out of it, so they must not keep a
				// reference to it.
				string[,] strElementAttributes = null;
                int addrCounter;

                // An XmlException stops the read at the malformed point and is only logged. Rows
                // parsed before that point stay in the collections, later rows are lost, and the
                // constructor still succeeds.
                try
    			{
        			// Main loop
        			while (xmlReader.Read())
        			{
                        // Set the current element name in strElement
                        strElement = xmlReader.Name;
                        
                        // Name is "row" for both the start tag and the end tag. An end tag never
                        // reports attributes, so only the start tag produces a record.
                        if (strElement == "row")
        				{
                            TraceTopics.Tracker.note("Found a row");
        					// This is a new row.

        					// Do we have any attributes?
        					// NOTE:  An xml node may have attributes and/or subnodes. If the attributes don't need
        					// parsing in a different way than the attributes on the next line, do not remove it.
        					if (xmlReader.HasAttributes)
        					{
                                TraceTopics.Tracker.note("This row has attributes.");

                                // Step through the currently open node to add all attributes to strElementAttributes array.
        						addrCounter = 0;
        						
        						// Create an array of strings that can hold an element of strings for each attribute of the row. 
        						strElementAttributes = new string[xmlReader.AttributeCount,2];
                                
        						while (xmlReader.MoveToNextAttribute())
        						{

                                    strElementAttributes[addrCounter, 0] = xmlReader.Name;
        							strElementAttributes[addrCounter, 1] = xmlReader.Value;
                                    TraceTopics.Tracker.verbose("   Found attribute {} with value: {}",xmlReader.Name, xmlReader.Value);

        							// On to the next attribute
        							addrCounter++;
        						}
                                
                                // NOTE: Each row continually overwrites these varialbles.  The row's data is no longer needed after the 
                                // subroutine returns so we can safely overwrite these with the next row's data.
                                
                                // Verify that the Type attribute came first like we expect it to have.
                                if (strElementAttributes[0, 0] != "Type")
                                {
                                    TraceTopics.Tracker.warning("The XML string for this Contact is malformed.  Attribue \"Type\" was expected as the first attribute for this row, but was not.");
                                }
                                else
                                {
                                    // Parse by the Address Type: Address, Connection, or Attribute
                                    
                                    if (strElementAttributes[0, 1] == "Address")
                                    {
                                        TraceTopics.Tracker.verbose("Found an address.");
                                        // This section is for an address
                                        ParseAddress(ref strElementAttributes);
                                    }

                                    // These are separate ifs rather than else-ifs, but the three
                                    // Type values are mutually exclusive, so at most one parser
                                    // runs per row. A row whose Type is none of these values is
                                    // dropped without any trace message.
                                    if (strElementAttributes[0, 1] == "Connection")
                                    {
                                        TraceTopics.Tracker.verbose("Found an address.");
                                        // This section is for a new address type called an InteractionAddress
                                        ParseInteractionAddress(ref strElementAttributes);
                                    }

                                    if (strElementAttributes[0, 1] == "Attribute")
                                    {
                                        TraceTopics.Tracker.verbose("Found an attribute.");
                                        // This section is for an attribute of the individual
                                        ParseInteractionAttribute(ref strElementAttributes);
                                    }
                                } // End the Else
                            } // End the If
        				} // End the If
        			} // End the While loop
    			}
                catch (XmlException ex)
                {
                    TraceTopics.Tracker.exception(ex, "Error parsing target TrackerData XML.");
                }
            }
		}

        /// <summary>
        /// This subroutine parses an array of strings for attributes pertaining to 
        /// an IndividualAddress.
        /// </summary>
        /// <param name="attributes"></param>
        private void ParseAddress(ref string[,] attributes)
        {
            using (ScopeTrace Scope = TraceTopics.Tracker.scope())
			{
           		// Make a new IndividualAddress
                TraceTopics.Tracker.note("Parsing attributes as an IndividualAddress.");
                IndividualAddress adr = new IndividualAddress();

                // The address is added only after every attribute has parsed. A bad TypeID,
                // AddrInstID or IsDefault value throws FormatException before the Add, so that one
                // row is dropped while other rows still load. If an attribute name repeats within
                // a row, the last value wins.
                try
    			{
                    // Get a count of how many attributes we're working with
                    TraceTopics.Tracker.verbose("Length of attribute array is {}", attributes.GetLength(0));
                    
        			// Parse each attribute looking for specific data
        			for (int j = 0; j < attributes.GetLength(0); j++)
        			{
                        TraceTopics.Tracker.verbose("Current index (i) is {}", j);
                        
                        // IndividualID (First Attribute of all Address types)
                        
        				if (attributes[j, 0] == "IndivID")
        				{
                            TraceTopics.Tracker.verbose("   Found IndividualID: {}", attributes[j,1]);
        					adr.IndividualId = attributes[j, 1];
        					
        				// StreetAddress
        				}
        				else if (attributes[j, 0] == "StreetAddress")
        				{
                            TraceTopics.Tracker.verbose("   Found StreetAddress: {}", attributes[j,1]);
        					adr.StreetAddress = attributes[j, 1];
        					
        				// City
        				}
        				else if (attributes[j, 0] == "City")
        				{
                            TraceTopics.Tracker.verbose("   Found City: {}", attributes[j,1]);
        					adr.City = attributes[j, 1];
        					
        				// State
        				}
        				else if (attributes[j, 0] == "State")
        				{
                            TraceTopics.Tracker.verbose("   Found State: {}", attributes[j,1]);
        					adr.State = attributes[j, 1];
        					
        				// Zip
        				}
        				else if (attributes[j, 0] == "Zip")
        				{
                            TraceTopics.Tracker.verbose("   Found Zip: {}", attributes[j,1]);
        					adr.Zip = attributes[j, 1];
        					
        				// Country
        				}
        				else if (attributes[j, 0] == "Country")
        				{
                            TraceTopics.Tracker.verbose("   Found Country: {}", attributes[j,1]);
        					adr.Country = attributes[j, 1];
        					
        				// TypeID
        				}
        				else if (attributes[j, 0] == "TypeID")
        				{
                            TraceTopics.Tracker.verbose("   Found AddressType: {}", attributes[j,1]);
        					// TypeID is an int.
        					adr.AddressTypeId = int.Parse(attributes[j, 1]);
        					
        				// IsDefault
        				}
        				else if (attributes[j, 0] == "IsDefault")
        				{
                            TraceTopics.Tracker.verbose("   Found IsDefault: {}", attributes[j,1]);
        					// Is Default is a bool
        					adr.IsDefault = bool.Parse(attributes[j, 1]);
        					
        				// AddrInstID
        				}
        				else if (attributes[j, 0] == "AddrInstID")
        				{
                            TraceTopics.Tracker.verbose("   Found AddressInstanceId: {}", attributes[j,1]);
        					// AddressInstanceId is an int also, but isn't used.
        					adr.AddressInstanceId = int.Parse(attributes[j, 1]);
        					
        				// Version
        				}
                        else if (attributes[j, 0] == "Version")
        				{
                            TraceTopics.Tracker.verbose("   Found Version (ignored): {}", attributes[j,1]);
        					
                        
                        // We ignored Address, Connection, or Attribute above, so don't bother checking for it.
        					
                        // Finally if none of these matched including Type, just note that and discard it.
                        }
                        else if (attributes[j, 0] == "Type")
        				{
                            // The Type pair stays in the array at index 0, so it reaches this
                            // branch on every address row and is expected here. It is not an
                            // unexpected attribute.
                            TraceTopics.Tracker.verbose("   Found Type: {} Ignoring it.", attributes[j, 0]);
        				}
        				else
        				{
                            TraceTopics.Tracker.verbose("   Found unexpected attribute: {} = {}", attributes[j, 0], attributes[j, 1]);
                            TraceTopics.Tracker.warning("Unexpected attribute \"{}\" for Address", attributes[j, 0]);
                        }
        			}
                    
                    TraceTopics.Tracker.status("Adding address with instance id {} and address type id {} to IndividualAddresses collection",
                                                adr.AddressInstanceId, adr.AddressTypeId);
                    _Addresses.Add(adr);
                    
    			}
    			catch (ArgumentNullException ex)
    			{
                    TraceTopics.Tracker.exception(ex, "Caught ArgumentNullException while processing an Address attribute.");
    			}
    			catch (FormatException ex)
    			{
                    TraceTopics.Tracker.exception(ex, "Caught FormatException while processing an Address attribute.");
    			}
    			catch (IndexOutOfRangeException ex)
    			{
                    TraceTopics.Tracker.exception(ex, "Caught IndexOutOfRangeException while processing an Address attribute.");
    			}
            }

        }

        /// <summary>
        /// This subroutine parses an array of strings for attributes pertaining to 
        /// an IndividualInteractionAddress.
        /// </summary>
        /// <param name="attributes"></param>
        private void ParseInteractionAddress(ref string[,] attributes)
        {
            using (ScopeTrace Scope = TraceTopics.Tracker.scope())
			{

            	// Make a new IndividualInteractionAddress
                TraceTopics.Tracker.note("Parsing attributes as an IndividualInteractionAddress.");
                // An interaction address is added only if every attribute parses, the InsertDate
                // included. One malformed date discards the whole row.
                IndividualInteractionAddress adr = new IndividualInteractionAddress();

                try
    			{
                    // Get a count of how many attributes we're working with
                    TraceTopics.Tracker.verbose("Length of attribute array is {}", attributes.GetLength(0));

        			// Parse each attribute looking for specific data
        			for (int j = 0; j < attributes.GetLength(0); j++)
        			{
                        TraceTopics.Tracker.verbose("Current index (i) is {}", j);
                        
                        // IndividualID (First Attribute of all Address Types)
                        if (attributes[j, 0] == "IndivID")
        				{
                            TraceTopics.Tracker.verbose("   Found IndividualID: {}", attributes[j, 1]);
        					adr.IndividualId = attributes[j, 1];
        					
                        // Value
                        }
                        else if (attributes[j, 0] == "Value")
        				{
                            TraceTopics.Tracker.verbose("   Found Value: {}", attributes[j, 1]);
        					adr.Value = attributes[j, 1];
        					
                        // TypeID
                        }
                        else if (attributes[j, 0] == "TypeID")
        				{
                            TraceTopics.Tracker.verbose("   Found TypeID: {}", attributes[j, 1]);
        					// TypeID is an int.
        					adr.InteractionAddressTypeId = int.Parse(attributes[j, 1]);
        					
                        // SubTypeID
                        }
                        else if (attributes[j, 0] == "SubTypeID")
        				{
                            TraceTopics.Tracker.verbose("   Found SubTypeID: {}", attributes[j, 1]);
        					// SubTypeID is an int.
        					adr.InteractionAddressSubtypeId = int.Parse(attributes[j, 1]);
                            
                        // IsDefault
        				}
        				else if (attributes[j, 0] == "IsDefault")
        				{
                            TraceTopics.Tracker.verbose("   Found IsDefault: {}", attributes[j, 1]);
        					// Is Default is a bool
        					adr.IsDefault = bool.Parse(attributes[j, 1]);
        					
                        // InsertDate (Ex. 'Year' + 'Month' + 'Day' + 'Hour' + 'Minute' + 'Secord')
                        }
                        else if (attributes[j, 0] == "InsertDate")
        				{
                            TraceTopics.Tracker.verbose("   Found InsertDate: {}", attributes[j, 1]);
                            
                            // The date is in a poorly formatted format. Fix it before trying to use it.

                            // Strip off the Z or z at the end if there is one
                            TraceTopics.Tracker.verbose("   Fixing the date up so it can be passed to DateTime.Parse()");
        					char[] zChars = {'z', 'Z'};
                            // InsertDate is expected as yyyyMMddHHmmss, optionally followed by a Z
                            // or z. For example, "20240305143000Z" is trimmed to "20240305143000"
                            // and rebuilt below as "03/05/2024 14:30:00". Only trailing z
                            // characters are removed, so any other suffix stays in the string and
                            // shifts nothing, because the fields are read from fixed offsets.
                            string strDate = attributes[j, 1].TrimEnd(zChars);

        					// Parse the string into Month, Day, Year, Hour, Minute, Second.
        					string strMonth = strDate.Substring(4, 2);
        					string strDay = strDate.Substring(6, 2);
        					string strYear = strDate.Substring(0, 4);
        					
        					string strHour = strDate.Substring(8, 2);
        					string strMinute = strDate.Substring(10, 2);
        					string strSecond = strDate.Substring(12, 2);
        					
        					// Now stitch the date back together in Month/Day/Year Hour:Minute:Second format
                            // This now can be parsed by DateTime.Parse() and is still in UTC time.
                            string strCorrectedDate = strMonth + "/" + strDay + "/" + strYear + " " + strHour + ":" + strMinute + ":" + strSecond;

                            TraceTopics.Tracker.verbose("   The fixed up date is: {}", strCorrectedDate);
        					
        					// Now convert the date in the string from DateTime.Parse using DateTime.ToLocalTime()
        					DateTime tmpDate = DateTime.Parse(strCorrectedDate, CultureInfo.InvariantCulture);
                            TraceTopics.Tracker.verbose("   Converting fixed up date to local time: {}", tmpDate);
        					adr.SystemInsertDate = tmpDate.ToLocalTime();
        					
                            // Version
                        }
                        else if (attributes[j, 0] == "Version")
        				{
                            TraceTopics.Tracker.verbose("   Found Version (ignored): {}", attributes[j, 1]);
                        
                        // Finally if none of these matched, just note that and discard it.
                        }
        				else
        				{
                            TraceTopics.Tracker.verbose("   Found unexpected attribute: {} = {}", attributes[j, 0], attributes[j, 1]);
                            TraceTopics.Tracker.warning("Unexpected attribute \"{}\" for Address", attributes[j, 0]);
        				}
                    }

                    TraceTopics.Tracker.status("Adding individual interaction address with type id {} and value {} to IndividualInteractionAddresses collection",
                                                adr.InteractionAddressTypeId, adr.Value);
                    _InteractionsAddresses.Add(adr);
                }
    			catch (ArgumentNullException ex)
    			{
                    TraceTopics.Tracker.exception(ex, "Caught ArgumentNullException while processing an InteractionAddress attribute.");
    			}
    			catch (FormatException ex)
    			{
                    TraceTopics.Tracker.exception(ex, "Caught FormatException while processing an InteractionAddress attribute.");
    			}
    			catch (IndexOutOfRangeException ex)
    			{
                    TraceTopics.Tracker.exception(ex, "Caught IndexOutOfRangeException while processing an InteractionAddress attribute.");
    			}
    			catch (ArgumentOutOfRangeException ex)
    			{
                    TraceTopics.Tracker.exception(ex, "Caught ArgumentOutOfRangeException while processing an InteractionAddress attribute.");
    			}
            }
        }

        /// <summary>
        /// This subroutine parses an array of attributes pertaining to an IndividualAttribute
        /// </summary>
        /// <param name="attributes"></param>
        private void ParseInteractionAttribute(ref string[,] attributes)
        {
            using (ScopeTrace Scope = TraceTopics.Tracker.scope())
			{
                // Make a new IndividualAttribute
                TraceTopics.Tracker.note("Parsing attributes as an IndividualAttribute.");
        		// This method has no Type branch, so the Type pair at index 0 and any IndivID are
        		// always logged as unexpected attributes. The attribute is still added, because
        		// the else branch only logs.
        		TrackerAttribute attr = new TrackerAttribute();

                try
    			{
                    // Get a count of how many attributes we're working with
                    TraceTopics.Tracker.verbose("Length of attribute array is {}", attributes.GetLength(0));

    				// Parse each attribute looking for specific data
        			for (int j = 0; j < attributes.GetLength(0); j++)
        			{
                        TraceTopics.Tracker.verbose("Current index (i) is {}", j);
                        
                        // TypeID
                        if (attributes[j, 0] == "TypeID")
        				{
                            TraceTopics.Tracker.verbose("   Found AttributeTypeID: {}", attributes[j, 1]);
        					// TypeID is an int.
        					attr.TrackerAttributeTypeId = int.Parse(attributes[j, 1]);
        					
                        // FldVal
                        }
                        else if (attributes[j, 0] == "FldVal")
        				{
                            TraceTopics.Tracker.verbose("   Found FldVal: {}", attributes[j, 1]);
        					attr.Value = attributes[j, 1];
        					
                        // Version
                        }
                        else if (attributes[j, 0] == "Version")
        				{
                            TraceTopics.Tracker.verbose("   Found Version (ignored): {}", attributes[j, 1]);
                            
                        // Finally if none of these matched, just note that and discard it.
                        }
        				else
        				{
                            TraceTopics.Tracker.verbose("   Found unexpected attribute: {} = {}", attributes[j, 0], attributes[j, 1]);
                            TraceTopics.Tracker.warning("Unexpected attribute \"{}\" for IndividualAttribute", attributes[j, 0]);
        				}
                    }
                    TraceTopics.Tracker.status("Adding individual attribute with id {} and value {} to IndividualAttributes collection",
                                                attr.TrackerAttributeTypeId, attr.Value);
                    // A TypeID that fails to parse throws before this line, so attributes with a
                    // non-numeric TypeID never appear in the collection.
                    _TrackerAttributes.Add(attr);
                }
    			catch (ArgumentNullException ex)
    			{
                    TraceTopics.Tracker.exception(ex, "Caught ArgumentNullException while processing an InteractionAttribute attribute.");
    				return;
    			}
    			catch (FormatException ex)
    			{
                    TraceTopics.Tracker.exception(ex, "Caught FormatException while processing an InteractionAttribute attribute.");
    				return;
    			}
    			catch (IndexOutOfRangeException ex)
    			{
                    TraceTopics.Tracker.exception(ex, "Caught IndexOutOfRangeException while processing an InteractionAttribute attribute.\r\n");
    				return;
    			}
            }
        }

        /// <summary>
        /// This subroutine unescapes XML values, i.e. &amp;amp; will become &amp;.
        /// </summary>
        /// <remarks>Currently only unescapes 5 characters: &amp; &lt; &gt; &quot; &#xA;</remarks>
        /// <param name="strXML">The string to unescape.</param>
        private string XMLValueUnescape(string strXML)
        {
            if (strXML == null) return "";
            string tmpString = strXML;
            // &amp; is replaced first, so an already-escaped entity is unescaped twice. For
            // example, "&amp;lt;" becomes "&lt;" and then "<". Any other entity, numeric
            // references included, is left as it is, and null comes back as an empty string.
            tmpString = tmpString.Replace("&amp;", "&");
            tmpString = tmpString.Replace("&lt;", "<");
            tmpString = tmpString.Replace("&gt;", ">");
            tmpString = tmpString.Replace("&quot;", "\"");
            tmpString = tmpString.Replace("&#xA;", "\n");
            return (tmpString);
        }
	} // End the class
}

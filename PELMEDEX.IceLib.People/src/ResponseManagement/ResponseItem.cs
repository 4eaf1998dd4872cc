using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Collections.ObjectModel;
using PELMEDEX.IceLib;

namespace PELMEDEX.IceLib.People.ResponseManagement
{
	/// <summary>
	/// Represents a response item in the library tree.
	/// </summary>
	public class ResponseItem
	{

		#region Internals

		internal ResponseItemType _Type;
		internal string _Value = String.Empty;
		internal string _Name = String.Empty;
		internal string _Shortcut = String.Empty;
		internal List<string> _Keywords = new List<string>();
		internal Guid _Guid;

		/// <summary>
		/// A renderer per item; it is only used under SyncRoot, in PlainTextValue.
		/// </summary>
		internal readonly IceLib.Internal.PlainTextRenderer _PlainTextRenderer;

		/// <summary>
		/// The object to lock this class for modifications.
		/// </summary>
		private readonly object _SyncRoot = new object();
		/// <summary>
		/// Scalar fields are guarded by this lock, but the node's lists are guarded by the lists
		/// themselves, so the two are never held together here.
		/// </summary>
		internal object SyncRoot
		{
			get { return _SyncRoot; }
		}

		internal ResponseItem()
		{
			_PlainTextRenderer = new IceLib.Internal.PlainTextRenderer();
			_PlainTextRenderer.RemoveTrailingNewlines = true;
		}

		internal ResponseItem(ResponseItemType type, string name, string val, string shortcut, List<String> keywords)
			: this()
		{
			// Items created locally get a new Guid, so a merge adds them as local-only entries
			// until data with that Guid arrives.
			_Guid = Guid.NewGuid();
			_Type = type;
			_Name = name;
			_Value = val;
			_Shortcut = shortcut;
			// The caller's list is kept, not copied, so later changes the caller makes to it show
			// in Keywords and in ToXmlRxItem.
			_Keywords = keywords;

		}

		/// <summary>
		/// Creates an editable ResponseItem object.
		/// </summary>
		/// <param name="src">The XMLRx to build the ResponseItem from.</param>
		internal ResponseItem(IceLib.Internal.XMLRxItem src)
			: this()
		{
			if (src == null)
			{
				// A null source gives an item with a new Guid, type 0 and empty strings.
				_Guid = Guid.NewGuid();
				return;
			}
			LoadFromRxItem(src);
		}

		/// <summary>
		/// Creates an editable ResponseItem object based on a Legacy Item.
		/// </summary>
		/// <param name="type">The <see cref="ResponseItemType" /> of the legacy item.
		/// Different legacy items have different types so we need to know the type when
		/// creating this.</param>
		/// <param name="src">Source Legacy Item.</param>
		internal ResponseItem(ResponseItemType type, IceLib.Internal.XMLRxLegacyItem src)
			: this()
		{
			// A legacy item gets no Guid, so its Id stays Guid.Empty; it also keeps an empty
			// shortcut and keyword list.
			_Name = src.Title;
			_Type = type;
			_Value = src.Text;
		}

		/// <summary>
		/// Loads a <see cref="ResponseItem" /> from a <see cref="IceLib.Internal.XMLRxItem" />.  
		/// </summary>
		/// <param name="src">The source item to load the item with.</param>
		internal void LoadFromRxItem(IceLib.Internal.XMLRxItem src)
		{
			// This runs with no lock on SyncRoot, so a reader on another thread may see some
			// fields from the old data and some from the new.
			_Guid = XmlConvert.ToGuid(src.Guid);
			// An unknown or null type string becomes ResponseItemType.None, and None writes back
			// as "", so such a type does not survive a round trip.
			_Type = ResponseItemTypeResolver.Resolve(src.Type);
			_Name = src.Title;
			_Value = src.Text;
			_Shortcut = src.Shortcut;
			// Keywords from the data are copied into a new list, so later changes to the source
			// array do not reach this item.
			_Keywords = src.Keywords != null ? new List<string>(src.Keywords) : new List<string>();
		}

		/// <summary>
		/// Converts an XMLRxItem from the given ResponseItem.
		/// </summary>
		internal IceLib.Internal.XMLRxItem ToXmlRxItem()
		{
			IceLib.Internal.XMLRxItem xmlItem = new IceLib.Internal.XMLRxItem();
			lock (SyncRoot)
			{
				xmlItem.Title = _Name;
				xmlItem.Guid = _Guid.ToString("B");
				xmlItem.Type = ResponseItemTypeResolver.Resolve(_Type);
				xmlItem.Text = _Value;
				xmlItem.Shortcut = _Shortcut;
				// ToArray copies the keywords, so the returned data does not change with later
				// edits to the list.
				xmlItem.Keywords = _Keywords.ToArray();
			}

			return xmlItem;
		}

		/// <summary>
		/// Updates the value of the item.
		/// </summary>
		/// <param name="val">The new value of the item.</param>
		internal void Update(string val)
		{
			lock (SyncRoot)
			{
				_Value = val;
			}
		}

		/// <summary>
		/// Updates the value, shortcut, and keywords of the item.
		/// </summary>
		/// <param name="val">The new value of the item.</param>
		/// <param name="shortcut">The new shortcut of the item.</param>
		/// <param name="keywords">The new keywords of the item.</param>
		internal void Update(string val, string shortcut, List<string> keywords)
		{
			lock (SyncRoot)
			{
				_Value = val;
				_Shortcut = shortcut;
				// As in the constructor, the list itself is kept, not copied.
				_Keywords = keywords;
			}
		}

		#endregion

		#region Externals

		/// <summary>
		/// Gets the type of the <see cref="ResponseItem" />
		/// </summary>
		/// <value>
		/// The type of the ResponseItem.
		/// </value>
		public ResponseItemType ResponseItemType
		{
			get
			{
				ResponseItemType type;
				lock(SyncRoot)
				{
					type = _Type;
				}
				return type;
			}
		}

		/// <summary>
		/// Gets the value of the <see cref="ResponseItem" />
		/// </summary>
		/// <value>
		/// The value of the ResponseItem.
		/// </value>
		public string Value
		{
			get
			{
				string val;
				lock(SyncRoot)
				{
					val = _Value;
				}
				return val;
			}
		}

		/// <summary>
		/// Gets the name of the <see cref="ResponseItem" />
		/// </summary>
		/// <value>
		/// The name of the ResponseItem.
		/// </value>
		public string Name
		{
			get
			{
				string name;
				lock(SyncRoot)
				{
					name = _Name;
				}
				return name;
			}
		}

		/// <summary>
		/// The <see cref="Guid" /> representing the <see cref="ResponseItem" />.
		/// </summary>
		/// <value>
		/// the Guid representing the ResponseItems.
		/// </value>
		public Guid Id
		{
			get
			{
				Guid guid;
				lock(SyncRoot)
				{
					guid = _Guid;
				}
				return guid;
			}
		}

		/// <summary>
		/// Gets the shortcut for the item.
		/// </summary>
		public string Shortcut
		{
			get
			{
				string shortcut;
				lock(SyncRoot)
				{
					shortcut = _Shortcut;
				}
				return shortcut;
			}
		}

		/// <summary>
		/// Gets the item value as plain text.
		/// </summary>
		public string PlainTextValue
		{
			get
			{
				string value;
				lock(SyncRoot)
				{
					// Trailing newlines are removed because the renderer was set up that way in
					// the constructor.
					value = _PlainTextRenderer.Render(_Value).ToString();
				}
				return value;
			}
		}

		/// <summary>
		/// Gets the collection of keywords for the item.
		/// </summary>
		public ReadOnlyCollection<string> Keywords
		{
			get
			{
				ReadOnlyCollection<string> keywords;
				lock(SyncRoot)
				{
					// The wrapper views the current list only; after a Keywords assignment or
					// reload it still shows the old list.
					keywords = _Keywords.AsReadOnly();
				}
				return keywords;
			}
		}

		#endregion
	}

	/// <summary>
	/// Represents an editable <see cref="ResponseItem" />.
	/// </summary>
	public class EditableResponseItem : ResponseItem
	{
		#region Externals
		
		/// <summary>
		/// Gets or sets the value of the <see cref="EditableResponseItem" />.
		/// </summary>
		/// <value>
		/// The value of the EditableResponseItem.
		/// </value>
		public new string Value
		{
			get
			{
				string value;
				lock(SyncRoot)
				{
					value = _Value;
				}
				return value;
			}
            set
            {
                lock(SyncRoot)
                {
                    _Value = value;
                }
            }
		}

		/// <summary>
		/// Gets or sets the name of the <see cref="EditableResponseItem" />.
		/// </summary>
		/// <value>
		/// The name of the EditableResponseItem.
		/// </value>
		public new string Name
		{
			get
			{
				string name;
				lock(SyncRoot)
				{
					name = _Name;
				}
				return name;
			}
            set
            {
                lock(SyncRoot)
                {
                    _Name = value;
                }
            }
		}

		/// <summary>
		/// Gets or sets the shortcut for the item.
		/// </summary>
		public new string Shortcut
		{
			get
			{
				string shortcut;
				lock(SyncRoot)
				{
					shortcut = _Shortcut;
				}
				return shortcut;
			}
			set
			{
				lock(SyncRoot)
				{
					_Shortcut = value;
				}
			}
		}

		/// <summary>
		/// Gets or sets the collection of keywords for the item.
		/// </summary>
		public new List<string> Keywords
		{
			get
			{
				List<string> keywords;
				lock(SyncRoot)
				{
					// The real list is returned, so changes made to it skip SyncRoot.
					keywords = _Keywords;
				}
				return keywords;
			}
			set
			{
				lock(SyncRoot)
				{
					_Keywords = value;
				}
			}
		}

		/// <summary>
		/// Creates an <see cref="EditableResponseItem" />.
		/// </summary>
		/// <param name="type">The <see cref="ResponseItemType" /> of the EditableResponseItem.</param>
		/// <param name="name">The name of the EditableResponseItem.</param>
		/// <param name="itemValue">The value of the EditableResponseItem.</param>
		[Obsolete("Please use the constructor that takes a Shortcut and Keywords.", false)]
		public EditableResponseItem(ResponseItemType type, string name, string itemValue)
			: base(type, name, itemValue, String.Empty, new List<String>())
		{
		}

		/// <summary>
		/// Creates an <see cref="EditableResponseItem" />.
		/// </summary>
		/// <param name="type">The <see cref="ResponseItemType" /> of the EditableResponseItem.</param>
		/// <param name="name">The name of the EditableResponseItem.</param>
		/// <param name="itemValue">The value of the EditableResponseItem.</param>
		/// <param name="shortcut">The shortcut for trigerring item insertion.</param>
		/// <param name="keywords">A collection of keywords for searching the ResponseLibrary for this item.</param>
		public EditableResponseItem(ResponseItemType type, string name, string itemValue, string shortcut, List<String> keywords)
			: base(type, name, itemValue, shortcut, keywords)
		{
		}

		#endregion

		#region Internals

		/// <summary>
		/// Creates an editable ResponseItem object.
		/// </summary>
		/// <param name="src">The XMLRxItem to build the ResponseItem from.</param>
		internal EditableResponseItem(IceLib.Internal.XMLRxItem src)
			: base(src)
		{
		}

		#endregion
	}
}

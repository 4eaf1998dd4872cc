/*
 * Mutable holder for a title's id, name, admin-editable value and version, all nullable; Reset
 * puts every field back to null.
 */
using System;

namespace PELMEDEX.IceLib.Tracker {
	public class Title {

		private long? _Id;
		private string _Name;
		private long? _AdminEditable;
		private long? _Version;

		public void Reset() {
			this._Id = null;
			this._Name = null;
			this._AdminEditable = null;
			this._Version = null;
		}

		public long? Id {
			get {
				return _Id;
			} set {
				this._Id = value;
			}
		}

		public string Name {
			get {
				return _Name;
			} set {
				this._Name = value;
			}
		}

		public long? AdminEditable {
			get {
				return _AdminEditable;
			} set {
				this._AdminEditable = value;
			}
		}

		public long? Version {
			get {
				return _Version;
			} internal set {
				this._Version = value;
			}
		}
	}
}

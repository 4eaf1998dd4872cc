namespace PELMEDEX.ThinBridge
{
	/// <summary>
	/// Server and port structure.
	/// </summary>
	internal struct EndpointInfo
	{
		private readonly int _Port;
		private readonly string _Address;

		/// <summary>
		/// Values are stored as given, with no check of the address or the port range.
		/// </summary>
		public EndpointInfo(string address, int port)
		{
			_Address = address;
			_Port = port;
		}

		public string Address
		{
			get
			{
				return _Address;
			}
		}

		public int Port
		{
			get
			{
				return _Port;
			}
		}

		/// <summary>
		/// String representation of the data.
		/// </summary>
		public override string ToString()
		{
			// For example, "host" and 80 give "[EndpointInfo: host, 80]".
			return string.Format("[EndpointInfo: {0}, {1}]", _Address, _Port);
		}
	}
}

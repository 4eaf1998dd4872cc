using System;

namespace PELMEDEX.IceLib.Internal
{
	/// <summary>
	/// Provides data for the <see cref="IncomingChannel.MessageReceived"/> event.
	/// </summary>
	internal class MessageReceivedEventArgs : EventArgs
	{
		/// <summary>
		/// Stores the reference passed in, so every listener sees the same message instance.
		/// </summary>
		private readonly ThinBridge.Message _Message;

		/// <summary>
		/// Initializes a new <see cref="MessageReceivedEventArgs"/>.
		/// </summary>
		/// <param name="message">The message.</param>
		public MessageReceivedEventArgs(ThinBridge.Message message)
		{
			_Message = message;
		}

		/// <summary>
		/// Gets the message.
		/// </summary>
		public ThinBridge.Message Message
		{
			get
			{
				return _Message;
			}
		}
	}
}

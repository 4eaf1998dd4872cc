using System;

namespace PELMEDEX.IceLib.Connection
{
    /// <summary>
    /// The media a station takes interactions for.
    /// </summary>
    [Flags]
    public enum SupportedMedia
    {
        /// <summary>No media.</summary>
        None = 0,
        /// <summary>Calls.</summary>
        Call = 0x01,
        /// <summary>Chats.</summary>
        Chat = 0x02,
        /// <summary>E-mails.</summary>
        Email = 0x04,
        /// <summary>Generic objects.</summary>
        Generic = 0x08,
        /// <summary>Browser synchronization.</summary>
        BrowserSync = 0x10,
        /// <summary>Callbacks.</summary>
        Callback = 0x20,
        /// <summary>Dual forms.</summary>
        DualForm = 0x40,
        /// <summary>SMS messages.</summary>
        SmsMessage = 0x80,
        /// <summary>Work items.</summary>
        WorkItem = 0x100
    }
}

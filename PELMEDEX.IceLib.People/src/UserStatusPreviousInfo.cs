/*
 * Holds a status id that is fixed when the object is built, plus notes and a forwarding number
 * that start empty and can only be set from inside the assembly.
 */
namespace PELMEDEX.IceLib.People
{
    public class UserStatusPreviousInfo
    {
        readonly string _StatusId;
        string _Notes = string.Empty;
        string _ForwardNumber = string.Empty;

        UserStatusPreviousInfo() {}

        internal UserStatusPreviousInfo(string statusId)
        {
            _StatusId = statusId;
        }

        public string StatusId
        {
            get { return _StatusId; }
        }

        public string Notes
        {
            get { return _Notes; }
            internal set { _Notes = value; }
        }

        public string ForwardNumber
        {
            get { return _ForwardNumber; }
            internal set { _ForwardNumber = value; }
        }
    }
}

/*
 * Pairs an organization id with a name in a small mutable holder. Reset sets both to null so the
 * instance can be refilled.
 */
using PELMEDEX.Diagnostics;

namespace PELMEDEX.IceLib.Tracker
{
    public class OrganizationName
    {
        private string _Name;
        private string _OrganizationId;

        public void Reset()
        {
            _Name = null;
            _OrganizationId = null;
        }

        public string Name
        {
            get { return _Name; }
            set { _Name = value; }
        }

        public string OrganizationId
        {
            get { return _OrganizationId; }
            set { _OrganizationId = value; }
        }


    }
}

/*
 * A plain search-result row with six string fields, each behind a get/set property that stores
 * exactly what it is given. It has no validation or logic, and any field may be null.
 */
namespace PELMEDEX.IceLib.Tracker
{
    /// <summary>
    /// Flat row of an organization search: id, name, type name and the city, state and country
    /// of its address.
    /// </summary>
    public class OrganizationView
    {
        private string _Id;
        private string _Name;
        private string _Type;
        private string _City;
        private string _State;
        private string _Country;

        /// <summary>
        /// Leaves all six fields null until assigned.
        /// </summary>
        public OrganizationView() { }

        public string Id
        {
            get { return _Id; }
            set { _Id = value; }
        }

        public string Name
        {
            get { return _Name; }
            set { _Name = value; }
        }

        /// <summary>
        /// Holds the organization's type as free text, not as an id or an enum.
        /// </summary>
        public string Type
        {
            get { return _Type; }
            set { _Type = value; }
        }

        public string City
        {
            get { return _City; }
            set { _City = value; }
        }

        public string State
        {
            get { return _State; }
            set { _State = value; }
        }

        public string Country
        {
            get { return _Country; }
            set { _Country = value; }
        }
    }
}

namespace PELMEDEX.IceLib.Tracker
{
    /// <summary>
    /// Flat row of a location search: id, name and the city, state and country of its address.
    /// </summary>
    public class LocationView
    {
        private string _Id;
        private string _Name;
        private string _City;
        private string _State;
        private string _Country;

        public LocationView() { }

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

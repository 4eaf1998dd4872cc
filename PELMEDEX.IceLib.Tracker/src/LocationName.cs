/*
 * Plain mutable pair of a location's name and its string id; both read null until set.
 */
namespace PELMEDEX.IceLib.Tracker
{
    /// <summary>
    /// Pairs a location's name with its id.
    /// </summary>
    public class LocationName
    {
        private string _Name;
        private string _LocationId;

        public LocationName() { }

        public string Name
        {
            get { return _Name; }
            set { _Name = value; }
        }

        public string LocationId
        {
            get { return _LocationId; }
            set { _LocationId = value; }
        }
    }
}

/*
 * Holds three optional strings, an external id, an external source and remarks, for
 * reverse-whitepages data. It only stores them; there is no validation and no reset.
 */
namespace PELMEDEX.IceLib.Tracker
{
    public class ReverseWhitepagesCommonInfo
    {
        private string _ExternalId; 
        private string _ExternalSource; 
        private string _Remarks;

        public string ExternalId
        {
            get { return _ExternalId; }
            set { _ExternalId = value; }
        }

        public string ExternalSource
        {
            get { return _ExternalSource; }
            set { _ExternalSource = value; }
        }

        public string Remarks
        {
            get { return _Remarks; }
            set { _Remarks = value; }
        }



    }

}

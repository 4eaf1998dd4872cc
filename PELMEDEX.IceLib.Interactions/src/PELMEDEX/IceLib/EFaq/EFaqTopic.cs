using PELMEDEX.IceLib.Interactions;
using PELMEDEX.IceLib.Internal;

namespace PELMEDEX.IceLib.EFaq
{
    /// <summary>
    /// Represents an e-FAQ server topic and all its properties.
    /// </summary>
    /// <remarks>This class is immutable.</remarks>
    public class EFaqTopic
    {
        /// <summary>
        /// Owning server's cache; the public EFaqServer wrapper is fetched from it lazily on first
        /// access.
        /// </summary>
        private readonly EFaqServerCache _EFaqServerCache = null;
        private EFaqServer _EFaqServer = null;
        private string _Name = null;
        private string _Description = null;
        private string _ResultsStyleSheet = null;
        private string _InsertResultsStyleSheet = null;
        private InstanceId _InstanceId = new InstanceId();

        internal EFaqTopic(EFaqServerCache eFaqServerCache)
        {
            _EFaqServerCache = eFaqServerCache;
        }

        /// <summary>
        /// Gets the <see cref="EFaqServer"/> for this topic.
        /// </summary>
        public EFaqServer EFaqServer
        {
            get 
            {
                if (_EFaqServer == null)
                {
                    // Not locked, so concurrent first reads may each fetch a wrapper; later reads
                    // reuse the stored one.
                    _EFaqServer = _EFaqServerCache.GetWrapperObject();
                }
                return _EFaqServer;
            }
        }

        public string Name
        {
            get { return _Name; }
            internal set { _Name = value; }
        }

        public string Description
        {
            get { return _Description; }
            internal set { _Description = value; }
        }
        
        public string ResultsStyleSheet
        {
            get { return _ResultsStyleSheet; }
            internal set { _ResultsStyleSheet = value; }
        }
        
        public string InsertResultsStyleSheet
        {
            get { return _InsertResultsStyleSheet; }
            internal set { _InsertResultsStyleSheet = value; }
        }

        /// <summary>
        /// Gets whether or not the specified object is equal to the <see cref="EFaqTopic"/>.
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public override bool Equals(object obj)
        {
            if (obj == null)
            {
                return false;
            }

            EFaqTopic otherServer = obj as EFaqTopic;
            if (otherServer == null)
            {
                return false;
            }

            // All four text fields take part, so topics with the same name but different
            // descriptions are not equal.
            return (this.Name == otherServer.Name
                && this.InsertResultsStyleSheet == otherServer.InsertResultsStyleSheet
                && this.Description == otherServer.Description
                && this.ResultsStyleSheet == otherServer.ResultsStyleSheet);
        }
        /// <summary>
        /// Gets the current hash code.
        /// </summary>
        /// <returns>A int containing the current hash code.</returns>
        public override int GetHashCode()
        {
            // Uses Name alone, which stays consistent with Equals since equal topics share a name;
            // a null Name throws here.
            return _Name.GetHashCode();
        }
    }
}

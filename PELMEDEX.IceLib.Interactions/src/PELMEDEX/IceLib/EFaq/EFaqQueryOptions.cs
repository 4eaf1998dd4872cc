using System;
using PELMEDEX.IceLib.Internal;

namespace PELMEDEX.IceLib.EFaq
{
    /// <summary>
    /// Represents the set of options to be used when the Query 
    /// operation is invoked.  Includes parameters common to
    /// the two styles of queries, AutoDetect and Boolean, as
    /// well as properties specific to the Boolean style query.
    /// </summary>
    public class EFaqQueryOptions
    {
        /// <summary>
        /// Version tag kept with the options; EFaqServer writes its own version field first in
        /// every query message.
        /// </summary>
        internal readonly ushort StreamingVersion = 1;

        InstanceId _InstanceId = new InstanceId();
        /// <summary>
        /// Defaults must stay inside the setter ranges: grade in [1.0, 10.0], threshold at least
        /// 0.0, results at least 0.
        /// </summary>
        double _MinimumGrade = 2.5;
        double _ScoreThreshold = 1.0;
        EFaqQueryMode _QueryMode = EFaqQueryMode.AutoDetect;
        int _MaximumResults = 50;

        /// <summary>
        /// Initializes an instance of the EFaqQueryOptions class.
        /// </summary>
        public EFaqQueryOptions() { }

        /// <summary>
        /// Initializes an instance of the EFaqQueryOptions class.
        /// </summary>
        /// <param name="maximumResults">The maximum number of results to be 
        /// returned by the query.</param>
        /// <param name="minimumGrade">The minimum grade for each entry in 
        /// the results.</param>
        /// <param name="scoreThreshold">(AutoDetect mode only) A threshold
        /// for the relevance score in of the returned results_  Results 
        /// whose score fall below this threshold will be ignored.</param>
        public EFaqQueryOptions(int maximumResults, double minimumGrade,
            double scoreThreshold)
        {
            MaximumResults = maximumResults;
            MinimumGrade = minimumGrade;
            // This constructor always selects AutoDetect, because QueryMode is internal and
            // callers cannot choose another mode.
            QueryMode = EFaqQueryMode.AutoDetect;
            ScoreThreshold = scoreThreshold;
        }

        /// <summary>
        /// Gets/sets the minimum grade for entries to be returned.  Allowed
        /// range is [1.0, 10.0].
        /// </summary>
        public double MinimumGrade
        {
            get { return _MinimumGrade; }
            set
            {
                // Both ends are inclusive, so 1.0 and 10.0 are accepted and 0.99 or 10.01 throws.
                if (value < 1.0 || value > 10.0)
                {
                    throw new ArgumentOutOfRangeException("value");
                }
                _MinimumGrade = value;
            }
        }
        
        /// <summary>
        /// Gets/sets the minimum relevancy score for an entry to be returned.  Minimum value is 0.0
        /// Allowed for AutoDetect mode only.
        /// </summary>
        public double ScoreThreshold 
        {
            get { return _ScoreThreshold; }
            set
            {
                // There is no upper bound; any non-negative value, zero included, is accepted.
                if (value < 0.0)
                {
                    throw new ArgumentOutOfRangeException("value");
                }
                _ScoreThreshold = value;
            }
        }

        internal EFaqQueryMode QueryMode
        {
            get { return _QueryMode; }
            set
            {
                // Enum.IsDefined rejects integer casts that name no EFaqQueryMode member, so
                // QueryImpl never falls into its default case from a value set here.
                if (!Enum.IsDefined(typeof(EFaqQueryMode), value))
                {
                    throw new ArgumentOutOfRangeException(
                        CommonResourceStrings.InvalidEnumArgument());
                }
                _QueryMode = value;
            }
        }
        
        /// <summary>
        /// The maximum number of entries to return.
        /// </summary>
        public int MaximumResults 
        {
            get { return _MaximumResults; }
            set
            {
                // Zero passes this check and is sent to the server unchanged.
                if (value < 0)
                {
                    throw new ArgumentOutOfRangeException("value");
                }
                _MaximumResults = value;
            }
        }

        /// <summary>
        /// Returns a text representation of the query options.
        /// </summary>
        /// <returns>A text representation of the query options.</returns>
        /// <remarks>For internal use only.</remarks>
        public override string ToString()
        {
            // Used by the status trace in EFaqServer.Query and QueryAsync to log the options as
            // one line.
            return string.Format(
                "[MaximumResults={0}, MinimumGrade={1}, QueryMode={2}, ScoreThreshold={3}]",
                     _MaximumResults, _MinimumGrade, _QueryMode, _ScoreThreshold);
        }
    }
}

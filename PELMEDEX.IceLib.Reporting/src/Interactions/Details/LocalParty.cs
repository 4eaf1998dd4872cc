using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace PELMEDEX.IceLib.Reporting.Interactions.Details
{
    /// <summary>
    /// A local participant in an interaction.
    /// </summary>
    public class LocalParty
    {
        /// <summary>
        /// Name of the local party.
        /// </summary>
        public string Name { get; private set; }

        /// <summary>
        /// Interaction object in which this local party belongs.
        /// </summary>
        public Interaction Interaction { get; private set; }

        /// <summary>
        /// Splits on the quote-space-quote separator between names, trims the outer quotes, strips
        /// the user queue prefix, and drops entries left empty. Example: "a" "user queue:b" gives a
        /// and b.
        /// </summary>
        internal static IEnumerable<LocalParty> ParseFromString(Interaction interaction, string localParty)
        {
            return from name in
                       (from l in localParty.Split(new[] { "\" \"" }, System.StringSplitOptions.RemoveEmptyEntries)
                        select l.Trim(new[] { '"' })
                            into l
                            select l.Replace("user queue:", string.Empty)).Where(l => !string.IsNullOrEmpty(l))
                   select new LocalParty { Name = name, Interaction = interaction };
        }

        /// <summary>
        /// Read-only collection of interaction segments this local party was present for.
        /// </summary>
        public ReadOnlyCollection<InteractionSegment> Segments
        {
            // Matches by name against local parties, or against the user ID of internal conference
            // parties; it is rebuilt on every read.
            get
            {
                var segments = from s in Interaction.Segments
                               where s.LocalParties.Any(lp => lp.Name == Name) || s.ConferenceParties.Any(cp => cp.UserId == Name && !cp.IsExternal)
                               select s;
                return new ReadOnlyCollection<InteractionSegment>(new List<InteractionSegment>(segments));
            }
        }
    }
}

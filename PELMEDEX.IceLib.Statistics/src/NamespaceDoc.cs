using System;
using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("StandInServer")]
[assembly: InternalsVisibleTo("PELMEDEX.Tests")]

namespace PELMEDEX.IceLib.Statistics
{
    /// <summary>
    /// PELMEDEX.IceLib.Statistics contains a number of classes that can be used to integrate the Statistic Provider back-end
    /// statistics into applications. 
    ///
    /// Statistics can be queried at a one time or aggregate point and also have the ability to be subscribed to. In order
    /// to use statistics a definition of some sort will be needed. This is the job of a
    /// <see cref="PELMEDEX.IceLib.Statistics.StatisticCategory"/> and a <see cref="PELMEDEX.IceLib.Statistics.StatisticDefinition"/>.
    ///
    /// Each <see cref="PELMEDEX.IceLib.Statistics.StatisticCategory"/> contains a collection of
    /// <see cref="PELMEDEX.IceLib.Statistics.StatisticDefinition"/>s. The statistic definitions define a unit of measure,
    /// that is to be measured, that has the ability to be subscribed to or queried. In order for a
    /// <see cref="PELMEDEX.IceLib.Statistics.StatisticDefinition"/> to be found by the statistics system, it must be defined
    /// by a <see cref="PELMEDEX.IceLib.Statistics.StatisticCategory"/> and then added to
    /// <see cref="PELMEDEX.IceLib.Statistics.StatisticCatalog"/>. </summary>
    ///
    /// <remarks>
    /// The metadata defined in parameters and parameter types is optional and work in conjunction to provide additional
    /// metadata. A parameter's value will be determined based on the parameter types that are associated, and the
    /// direction of the arrow, when a parameter is created or used in a request, such as <see cref="ParameterQuery"/> or
    /// <see cref="StatisticSubscription"/>.
    ///
    /// Thus in order for a parameter to be created, a parameter type must be defined, any allowed values for that
    /// parameter type are also defined, and finally a parameter is defined or one will be created dynamically based on
    /// the defined allowed values.
    ///
    /// A <see cref="PELMEDEX.IceLib.Statistics.StatisticDefinition"/> must define what type of
    /// <see cref="PELMEDEX.IceLib.Statistics.StatisticValue"/> it produces and what parameter types it accepts. 
    /// Note: While <see cref="PELMEDEX.IceLib.Statistics.ParameterValue"/>s are not currently used as part of
    /// <see cref="PELMEDEX.IceLib.Statistics.StatisticSubscription"/>s they are part of the overall design and will be used
    /// in the future.</remarks>
    ///
    /// <example>
    /// This sample uses the PELMEDEX.IceLib.Statistics.ParameterQuery to print the current state of all agent queues.
    /// <code>
    /// using System;
    ///
    /// using PELMEDEX.IceLib.Connection;
    /// using PELMEDEX.IceLib.Statistics;
    ///
    /// class Sample {
    ///    public static void Main() {
    ///        Session session = new Session();
    ///        session.Connect();
    ///        StatisticCatalog catalog = new StatisticCatalog(session);
    ///        StatisticCategory category = catalog.GetCategory(StatisticTypes.AgentActivityByQueue);
    ///        StatisticDefinition definition = category.Definitions[StatisticTypes.AgentStateByQueue];
    ///        ParameterQuery query = new ParameterQuery(definition.RequiredParameters, definition);
    ///        query.PerformQuery();
    ///        foreach (DetailedParameterValue value in query.Values) {
    ///            AgentStateByQueueStatisticValue state = (AgentStateByQueueStatisticValue)definition.ConvertToValue(value);
    ///            // Account for null values that mean no agent is logged in
    ///            if ((state as NullStatisticValue) != null) {
    ///                Console.WriteLine("Queue: {0}:", value.Parameters[0].Value.DisplayText);
    ///                Console.WriteLine("\tThere are no agents logged in for this queue.");
    ///                continue;
    ///            }
    ///            Console.WriteLine("Queue: {0}:", value.Parameters[0].Value.DisplayText);
    ///            Console.WriteLine("\tAvailable: {0}", state.NumberAvailable);
    ///            Console.WriteLine("\tBusy: {0}", state.NumberBusy);
    ///            Console.WriteLine("\tAfter Call Work: {0}", state.NumberACW);
    ///            Console.WriteLine("\tInteracting: {0}", state.NumberInteracting);
    ///            Console.WriteLine("\tNot Responding: {0}", state.NumberNotResponding);
    ///            Console.WriteLine("\tOffline: {0}", state.NumberLoggedIn - state.NumberInterruptible);
    ///            Console.WriteLine("\tLogged In: {0}", state.NumberLoggedIn);
    ///        }
    ///    }
    /// }
    /// </code>
    /// </example>
    sealed class NamespaceDoc
    {
    }
}

namespace PELMEDEX.Diagnostics
{
   /// <summary>
   /// Implementation of <see cref="ITopicTracerFactoryImplementation"/> for creating the 
   /// debug topic trace implementation of <see cref="ITopicTracer"/>.
   /// </summary>
   public class DebugTopicTracerFactoryImplementation : ITopicTracerFactoryImplementation
   {
      #region Methods

      /// <summary>
      /// Creates an implementation of <see cref="ITopicTracer"/> identified by <paramref name="traceTopicName"/>.
      /// </summary>
      public ITopicTracer CreateTopicTracer(string traceTopicName)
      {
         // Each call creates a new tracer, so two requests for the same topic name give separate
         // instances.
         return new DebugTopicTracer(traceTopicName);
      }
      #endregion
   }
}

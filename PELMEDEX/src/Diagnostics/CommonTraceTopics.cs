namespace PELMEDEX.Diagnostics
{
   /// <summary>
   /// One shared tracer for this topic, created once when the class is first used.
   /// </summary>
   internal static class CommonTraceTopics
   {
 
      /// <summary>
      /// Topic tracer for Common component "PELMEDEX.CI.Common".
      /// </summary>
      public static readonly ITopicTracer Common = TopicTracerFactory.CreateTopicTracer("PELMEDEX_Common");

   }

}

using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Runtime.Remoting.Messaging;

namespace PELMEDEX.IceLib.Internal
{
    /// <summary>
    /// Private static class that encapsulates the functionality required to safely raise a CLR event.
    /// </summary>
    internal static class EventHelper
    {
        #region SafeRaise(EventHandler eventHandler, Object sender, TopicTracer topicTracer, params Object[] scopingInformation)

        /// <summary>
        /// Notifies all subscribers in the multicast delegate and catches and traces (but does not re-throw) any exceptions.
        /// </summary>
        /// <param name="eventHandler">An instance of <see cref="EventHandler" />, which must not be a null reference (Nothing in Visual Basic).</param>
        /// <param name="sender">A source <see cref="Object" />, which must not be a <see langword="null" /> reference (<see langword="Nothing" /> in Visual Basic).</param>
        /// <param name="topicTracer">An instance of <see cref="TopicTracer" />, which must not be a <see langword="null" /> reference (<see langword="Nothing" /> in Visual Basic).</param>
        /// <param name="scopingInformation">An array of <see cref="Object" />, which must not be <see langword="null" /> reference (<see langword="Nothing" /> in Visual Basic) and may be empty.</param>
        public static void SafeRaise(this EventHandler eventHandler, Object sender, TopicTracer topicTracer, params Object[] scopingInformation)
        {
            Guard.ArgumentNotNull(topicTracer, "topicTracer");
            // Take a snapshot of the stack.  Currently used by this method to trace which event is being raised.
            StackFrame stackFrame = null;

            // Flag to determine whether or not to capture line and file.
            String traceMsg = null;
            // The frame is captured whenever handlers will be noted or verbose tracing is on, so
            // the per-handler notes and the scoping text below have a frame to refer to. Skipping
            // capture when neither applies avoids the cost of walking the stack on every raise.
            if ( topicTracer.should_trace(I3Trace.TraceLevel_Note) && (eventHandler != null) ||
                 topicTracer.should_trace(I3Trace.TraceLevel_VerboseNote) )
            {
                // Skipping one frame makes the trace point at the method that raised the event
                // rather than at this helper.
                stackFrame = new StackFrame( 1, true );
            }
            if (topicTracer.should_trace(I3Trace.TraceLevel_VerboseNote))
            {
                // Verbose tracing always takes the branch above first, so stackFrame is set here
                // and its method name gives the raising member. Example: a raise from
                // OnStateChanged with scoping values 5 and "x" produces a message built from
                // "OnStateChanged" and those values joined by ",".
                traceMsg = StreamHelpers.TraceArray(stackFrame.GetMethod().Name, scopingInformation, ","); 
            }

            // The scope wraps every handler call, so the trace output of any handler is nested
            // under this raise.
            using (topicTracer.scope("SafeRaise Executed [{}]", traceMsg))
            {
                if (eventHandler != null)
                {
                    // Walking the invocation list by hand, instead of invoking the multicast
                    // delegate once, lets each subscriber run inside its own try block. A throwing
                    // subscriber is then traced and the remaining subscribers are still called.
                    Delegate[] delList = eventHandler.GetInvocationList();
                    foreach (Delegate del in delList)
                    {
                        EventHandler handler = (EventHandler) del;
                        try
                        {
                            if (topicTracer.should_trace(I3Trace.TraceLevel_Note))
                            {
                                topicTracer.note(stackFrame, "Calling event handler '{}.{}'", handler.Method.DeclaringType.FullName, handler.Method.Name);
                            }
                            // EventArgs.Empty is passed because this overload carries no event
                            // data.
                            handler(sender, EventArgs.Empty);
                        }
                        catch (Exception e)
                        {
                            // The frame may not have been captured when only exception tracing is
                            // enabled, so it is created lazily on the first failure and reused for
                            // any later failures in the same raise.
                            if ( stackFrame == null )
                                stackFrame = new StackFrame(1, true);
                            // The exception is traced and then swallowed, so the caller never sees
                            // a subscriber's failure.
                            topicTracer.exception(stackFrame, e, "Ignoring exception in event handler.");
                        }
                    }
                }
                else if (topicTracer.should_trace(I3Trace.TraceLevel_VerboseNote))
                {
                    // With verbose tracing on, stackFrame was captured above, so this note points
                    // at the raising method.
                    topicTracer.verbose(stackFrame, "Event handler is not set by the client");
                }
            }
        }
        #endregion

        #region SafeRaise(EventHandler eventHandler, Object sender, TopicTracer topicTracer, InstanceId instanceId, params Object[] scopingInformation)

        /// <summary>
        /// Notifies all subscribers in the multicast delegate and catches and traces (but does not re-throw) any exceptions.
        /// </summary>
        /// <param name="eventHandler">An instance of <see cref="EventHandler" />, which must not be a null reference (Nothing in Visual Basic).</param>
        /// <param name="sender">A source <see cref="Object" />, which must not be a <see langword="null" /> reference (<see langword="Nothing" /> in Visual Basic).</param>
        /// <param name="topicTracer">An instance of <see cref="TopicTracer" />, which must not be a <see langword="null" /> reference (<see langword="Nothing" /> in Visual Basic).</param>
        /// <param name="instanceId">An instance of <see cref="InstanceId" />, which must not be a <see langword="null" /> reference (<see langword="Nothing" /> in Visual Basic).</param>
        /// <param name="scopingInformation">An array of <see cref="Object" />, which must not be <see langword="null" /> reference (<see langword="Nothing" /> in Visual Basic) and may be empty.</param>
        public static void SafeRaise(this EventHandler eventHandler, Object sender, TopicTracer topicTracer, InstanceId instanceId, params Object[] scopingInformation)
        {
            Guard.ArgumentNotNull(topicTracer, "topicTracer");
            // Take a snapshot of the stack.  Currently used by this method to trace which event is being raised.
            StackFrame stackFrame = null;

            // Flag to determine whether or not to capture line and file.
            String traceMsg = null;
            if (topicTracer.should_trace(I3Trace.TraceLevel_Note) && (eventHandler != null) ||
                 topicTracer.should_trace(I3Trace.TraceLevel_VerboseNote))
            {
                stackFrame = new StackFrame(1, true);
            }
            if (topicTracer.should_trace(I3Trace.TraceLevel_VerboseNote))
            {
                // Verbose tracing guarantees the frame was captured by the condition above.
                traceMsg = StreamHelpers.TraceArray(stackFrame.GetMethod().Name, scopingInformation, ",");
            }

            using (topicTracer.scope("SafeRaise Executed [{}]", traceMsg))
            {
                if (eventHandler != null)
                {
                    // Each subscriber is invoked separately so that one failure does not stop the
                    // rest, and every trace line carries the instance id.
                    Delegate[] delList = eventHandler.GetInvocationList();
                    foreach (Delegate del in delList)
                    {
                        EventHandler handler = (EventHandler) del;
                        try
                        {
                            if (topicTracer.should_trace(I3Trace.TraceLevel_Note))
                            {
                                topicTracer.note(stackFrame, "Calling event handler '{}.{}'\nInstanceId={}", handler.Method.DeclaringType.FullName, handler.Method.Name, instanceId);
                            }
                            handler(sender, EventArgs.Empty);
                        }
                        catch (Exception e)
                        {
                            if (stackFrame == null)
                                stackFrame = new StackFrame(1, true);
                            // The instance id lets a swallowed failure be tied back to the object
                            // that raised the event.
                            topicTracer.exception(stackFrame, e, "Ignoring exception in event handler\nInstanceId={}", instanceId);
                        }
                    }
                }
                else if (topicTracer.should_trace(I3Trace.TraceLevel_VerboseNote))
                {
                    // A fresh frame is taken here even though one already exists; it refers to the
                    // same caller, because the depth is still one.
                    stackFrame = new StackFrame(1, true);
                    topicTracer.verbose(stackFrame, "Event handler is not set by the client\nInstanceId={}", instanceId);
                }
            }
        }
        #endregion

        #region SafeRaise(EventHandler eventHandler, Object sender, EventArgs e, TopicTracer topicTracer, InstanceId instanceId, params Object[] scopingInformation)

        /// <summary>
        /// Notifies all subscribers in the multicast delegate and catches and traces (but does not re-throw) any exceptions.
        /// </summary>
        /// <param name="eventHandler">An instance of <see cref="EventHandler" />, which must not be a null reference (Nothing in Visual Basic).</param>
        /// <param name="sender">A source <see cref="Object" />, which must not be a <see langword="null" /> reference (<see langword="Nothing" /> in Visual Basic).</param>
        /// <param name="e">An instance of <see cref="EventArgs" />, which must not be a null reference (Nothing in Visual Basic).</param>
        /// <param name="topicTracer">An instance of <see cref="TopicTracer" />, which must not be a <see langword="null" /> reference (<see langword="Nothing" /> in Visual Basic).</param>
        /// <param name="instanceId">An instance of <see cref="InstanceId" />, which must not be a <see langword="null" /> reference (<see langword="Nothing" /> in Visual Basic).</param>
        /// <param name="scopingInformation">An array of <see cref="Object" />, which must not be <see langword="null" /> reference (<see langword="Nothing" /> in Visual Basic) and may be empty.</param>
        public static void SafeRaise(this EventHandler eventHandler, Object sender, EventArgs e, TopicTracer topicTracer, InstanceId instanceId, params Object[] scopingInformation)
        {
            Guard.ArgumentNotNull(topicTracer, "topicTracer");
            // Take a snapshot of the stack.  Currently used by this method to trace which event is being raised.
            StackFrame stackFrame = null;

            // Flag to determine whether or not to capture line and file.
            String traceMsg = null;
            if ( topicTracer.should_trace(I3Trace.TraceLevel_Note) && (eventHandler != null) ||
                 topicTracer.should_trace(I3Trace.TraceLevel_VerboseNote) )
            {
                stackFrame = new StackFrame( 1, true );
            }
            if (topicTracer.should_trace(I3Trace.TraceLevel_VerboseNote))
            {
                traceMsg = StreamHelpers.TraceArray(stackFrame.GetMethod().Name, scopingInformation, ","); 
            }

            using (topicTracer.scope("SafeRaise Executed [{}]", traceMsg))
            {
                if (eventHandler != null)
                {
                    // The handlers share the caller's EventArgs instance, so a change one
                    // subscriber makes to it is seen by the subscribers that run after it.
                    Delegate[] delList = eventHandler.GetInvocationList();
                    foreach (Delegate del in delList)
                    {
                        EventHandler handler = (EventHandler) del;
                        try
                        {
                            if (topicTracer.should_trace(I3Trace.TraceLevel_Note))
                            {
                                topicTracer.note(stackFrame, "Calling event handler '{}.{}'\nInstanceId={}", handler.Method.DeclaringType.FullName, handler.Method.Name, instanceId);
                            }
                            handler(sender, e);
                        }
                        catch (Exception exception)
                        {
                            if ( stackFrame == null )
                                stackFrame = new StackFrame(1, true);
                            topicTracer.exception(stackFrame, exception, "Ignoring exception in event handler\nInstanceId={}", instanceId);
                        }
                    }
                }
                else if (topicTracer.should_trace(I3Trace.TraceLevel_VerboseNote))
                {
                    topicTracer.verbose(stackFrame, "Event handler is not set by the client\nInstanceId={}", instanceId);
                }
            }
        }
        #endregion

        #region SafeRaise(EventHandler eventHandler, Object sender, EventArgs e, TopicTracer topicTracer, params Object[] scopingInformation)

        /// <summary>
        /// Notifies all subscribers in the multicast delegate and catches and traces (but does not re-throw) any exceptions.
        /// </summary>
        /// <param name="eventHandler">An instance of <see cref="EventHandler" />, which must not be a null reference (Nothing in Visual Basic).</param>
        /// <param name="sender">A source <see cref="Object" />, which must not be a <see langword="null" /> reference (<see langword="Nothing" /> in Visual Basic).</param>
        /// <param name="e">An instance of <see cref="EventArgs" />, which must not be a null reference (Nothing in Visual Basic).</param>
        /// <param name="topicTracer">An instance of <see cref="TopicTracer" />, which must not be a <see langword="null" /> reference (<see langword="Nothing" /> in Visual Basic).</param>
        /// <param name="scopingInformation">An array of <see cref="Object" />, which must not be <see langword="null" /> reference (<see langword="Nothing" /> in Visual Basic) and may be empty.</param>
        public static void SafeRaise(this EventHandler eventHandler, Object sender, EventArgs e, TopicTracer topicTracer, params Object[] scopingInformation)
        {
            Guard.ArgumentNotNull(topicTracer, "topicTracer");
            // Take a snapshot of the stack.  Currently used by this method to trace which event is being raised.
            StackFrame stackFrame = null;

            // Flag to determine whether or not to capture line and file.
            String traceMsg = null;
            if ( topicTracer.should_trace(I3Trace.TraceLevel_Note) && (eventHandler != null) ||
                 topicTracer.should_trace(I3Trace.TraceLevel_VerboseNote) )
            {
                stackFrame = new StackFrame( 1, true );
            }
            if (topicTracer.should_trace(I3Trace.TraceLevel_VerboseNote))
            {
                traceMsg = StreamHelpers.TraceArray(stackFrame.GetMethod().Name, scopingInformation, ","); 
            }

            using (topicTracer.scope("SafeRaise Executed [{}]", traceMsg))
            {
                if (eventHandler != null)
                {
                    // Subscribers are run one at a time in invocation order, and their exceptions
                    // are isolated from one another.
                    Delegate[] delList = eventHandler.GetInvocationList();
                    foreach (Delegate del in delList)
                    {
                        EventHandler handler = (EventHandler) del;
                        try
                        {
                            if (topicTracer.should_trace(I3Trace.TraceLevel_Note))
                            {
                                topicTracer.note(stackFrame, "Calling event handler '{}.{}'", handler.Method.DeclaringType.FullName, handler.Method.Name);
                            }
                            handler(sender, e);
                        }
                        catch (Exception exception)
                        {
                            if ( stackFrame == null )
                                stackFrame = new StackFrame(1, true);
                            topicTracer.exception(stackFrame, exception, "Ignoring exception in event handler");
                        }
                    }
                }
                else if (topicTracer.should_trace(I3Trace.TraceLevel_VerboseNote))
                {
                    topicTracer.verbose(stackFrame, "Event handler is not set by the client");
                }
            }
        }
        #endregion

        #region SafeRaise(AsyncCompletedEventHandler eventHandler, Object sender, AsyncCompletedEventArgs e, TopicTracer topicTracer, InstanceId instanceId, params Object[] scopingInformation)

        /// <summary>
        /// Notifies all subscribers in the multicast delegate and catches and traces (but does not re-throw) any exceptions.
        /// </summary>
        /// <param name="eventHandler">An instance of <see cref="AsyncCompletedEventHandler" />, which must not be a null reference (Nothing in Visual Basic).</param>
        /// <param name="sender">A source <see cref="Object" />, which must not be a <see langword="null" /> reference (<see langword="Nothing" /> in Visual Basic).</param>
        /// <param name="e">An instance of <see cref="AsyncCompletedEventArgs" />, which must not be a null reference (Nothing in Visual Basic).</param>
        /// <param name="topicTracer">An instance of <see cref="TopicTracer" />, which must not be a <see langword="null" /> reference (<see langword="Nothing" /> in Visual Basic).</param>
        /// <param name="instanceId">An instance of <see cref="InstanceId" />, which must not be a <see langword="null" /> reference (<see langword="Nothing" /> in Visual Basic).</param>
        /// <param name="scopingInformation">An array of <see cref="Object" />, which must not be <see langword="null" /> reference (<see langword="Nothing" /> in Visual Basic) and may be empty.</param>
        public static void SafeRaise(this AsyncCompletedEventHandler eventHandler, Object sender, AsyncCompletedEventArgs e, TopicTracer topicTracer, InstanceId instanceId, params Object[] scopingInformation)
        {
            Guard.ArgumentNotNull(topicTracer, "topicTracer");
            // Take a snapshot of the stack.  Currently used by this method to trace which event is being raised.
            StackFrame stackFrame = null;

            // Flag to determine whether or not to capture line and file.
            String traceMsg = null;
            if ( topicTracer.should_trace(I3Trace.TraceLevel_Note) && (eventHandler != null) ||
                 topicTracer.should_trace(I3Trace.TraceLevel_VerboseNote) )
            {
                stackFrame = new StackFrame( 1, true );
            }
            if (topicTracer.should_trace(I3Trace.TraceLevel_VerboseNote))
            {
                traceMsg = StreamHelpers.TraceArray(stackFrame.GetMethod().Name, scopingInformation, ","); 
            }

            using (topicTracer.scope("SafeRaise Executed [{}]", traceMsg))
            {
                if (eventHandler != null)
                {
                    // Each subscriber receives the same AsyncCompletedEventArgs instance, and
                    // exceptions are traced together with the instance id.
                    Delegate[] delList = eventHandler.GetInvocationList();
                    foreach (Delegate del in delList)
                    {
                        AsyncCompletedEventHandler handler = (AsyncCompletedEventHandler) del;
                        try
                        {
                            if (topicTracer.should_trace(I3Trace.TraceLevel_Note))
                            {
                                topicTracer.note(stackFrame, "Calling event handler '{}.{}'\nInstanceId={}", handler.Method.DeclaringType.FullName, handler.Method.Name, instanceId);
                            }
                            handler(sender, e);
                        }
                        catch (Exception exception)
                        {
                            if ( stackFrame == null )
                                stackFrame = new StackFrame(1, true);
                            topicTracer.exception(stackFrame, exception, "Ignoring exception in event handler\nInstanceId={}", instanceId);
                        }
                    }
                }
                else if (topicTracer.should_trace(I3Trace.TraceLevel_VerboseNote))
                {
                    topicTracer.verbose(stackFrame, "Event handler is not set by the client\nInstanceId={}", instanceId);
                }
            }
        }
        #endregion

        #region SafeRaise(AsyncCompletedEventHandler eventHandler, Object sender, AsyncCompletedEventArgs e, TopicTracer topicTracer, params Object[] scopingInformation)

        /// <summary>
        /// Notifies all subscribers in the multicast delegate and catches and traces (but does not re-throw) any exceptions.
        /// </summary>
        /// <param name="eventHandler">An instance of <see cref="AsyncCompletedEventHandler" />, which must not be a null reference (Nothing in Visual Basic).</param>
        /// <param name="sender">A source <see cref="Object" />, which must not be a <see langword="null" /> reference (<see langword="Nothing" /> in Visual Basic).</param>
        /// <param name="e">An instance of <see cref="AsyncCompletedEventArgs" />, which must not be a null reference (Nothing in Visual Basic).</param>
        /// <param name="topicTracer">An instance of <see cref="TopicTracer" />, which must not be a <see langword="null" /> reference (<see langword="Nothing" /> in Visual Basic).</param>
        /// <param name="scopingInformation">An array of <see cref="Object" />, which must not be <see langword="null" /> reference (<see langword="Nothing" /> in Visual Basic) and may be empty.</param>
        public static void SafeRaise(this AsyncCompletedEventHandler eventHandler, Object sender, AsyncCompletedEventArgs e, TopicTracer topicTracer, params Object[] scopingInformation)
        {
            Guard.ArgumentNotNull(topicTracer, "topicTracer");
            // Take a snapshot of the stack.  Currently used by this method to trace which event is being raised.
            StackFrame stackFrame = null;

            // Flag to determine whether or not to capture line and file.
            String traceMsg = null;
            if ( topicTracer.should_trace(I3Trace.TraceLevel_Note) && (eventHandler != null) ||
                 topicTracer.should_trace(I3Trace.TraceLevel_VerboseNote) )
            {
                stackFrame = new StackFrame( 1, true );
            }
            if (topicTracer.should_trace(I3Trace.TraceLevel_VerboseNote))
            {
                traceMsg = StreamHelpers.TraceArray(stackFrame.GetMethod().Name, scopingInformation, ","); 
            }

            using (topicTracer.scope("SafeRaise Executed [{}]", traceMsg))
            {
                if (eventHandler != null)
                {
                    // Invocation is done one subscriber at a time so that one failing handler
                    // cannot block the others.
                    Delegate[] delList = eventHandler.GetInvocationList();
                    foreach (Delegate del in delList)
                    {
                        AsyncCompletedEventHandler handler = (AsyncCompletedEventHandler) del;
                        try
                        {
                            if (topicTracer.should_trace(I3Trace.TraceLevel_Note))
                            {
                                topicTracer.note(stackFrame, "Calling event handler '{}.{}'", handler.Method.DeclaringType.FullName, handler.Method.Name);
                            }
                            handler(sender, e);
                        }
                        catch (Exception exception)
                        {
                            if ( stackFrame == null )
                                stackFrame = new StackFrame(1, true);
                            topicTracer.exception(stackFrame, exception, "Ignoring exception in event handler");
                        }
                    }
                }
                else if (topicTracer.should_trace(I3Trace.TraceLevel_VerboseNote))
                {
                    topicTracer.verbose(stackFrame, "Event handler is not set by the client");
                }
            }        
        }
        #endregion

        #region SafeRaise<TEventArgs>(EventHandler<TEventArgs> eventHandler, Object sender, TEventArgs e, TopicTracer topicTracer, params Object[] scopingInformation)

        /// <summary>
        /// Notifies all subscribers in the multicast delegate and catches and traces (but does not re-throw) any exceptions.  The event args type is inferred from the type parameter passed as the second parameter.
        /// </summary>
        /// <param name="eventHandler">An instance of <see cref="EventHandler{TEventArgs}" />, which must not be a null reference (Nothing in Visual Basic).</param>
        /// <param name="sender">A source <see cref="Object" />, which must not be a <see langword="null" /> reference (<see langword="Nothing" /> in Visual Basic).</param>
        /// <param name="e">An instance of <see cref="EventArgs" />, which must not be a null reference (Nothing in Visual Basic).</param>
        /// <param name="topicTracer">An instance of <see cref="TopicTracer" />, which must not be a <see langword="null" /> reference (<see langword="Nothing" /> in Visual Basic).</param>
        /// <param name="scopingInformation">An array of <see cref="Object" />, which must not be <see langword="null" /> reference (<see langword="Nothing" /> in Visual Basic) and may be empty.</param>
        public static void SafeRaise<TEventArgs>(this EventHandler<TEventArgs> eventHandler, Object sender, TEventArgs e, TopicTracer topicTracer, params Object[] scopingInformation) where TEventArgs : EventArgs
        {
            Guard.ArgumentNotNull(topicTracer, "topicTracer");
            // Take a snapshot of the stack.  Currently used by this method to trace which event is being raised.
            StackFrame stackFrame = null;

            // Flag to determine whether or not to capture line and file.
            String traceMsg = null;
            if ( topicTracer.should_trace(I3Trace.TraceLevel_Note) && (eventHandler != null) ||
                 topicTracer.should_trace(I3Trace.TraceLevel_VerboseNote) )
            {
                stackFrame = new StackFrame( 1, true );
            }
            if (topicTracer.should_trace(I3Trace.TraceLevel_VerboseNote))
            {
                traceMsg = StreamHelpers.TraceArray(stackFrame.GetMethod().Name, scopingInformation, ","); 
            }

            using (topicTracer.scope("SafeRaise Executed [{}]", traceMsg))
            {
                if (eventHandler != null)
                {
                    // The cast cannot fail, because every entry in the invocation list of an
                    // EventHandler<TEventArgs> has that same delegate type.
                    Delegate[] delList = eventHandler.GetInvocationList();
                    foreach (Delegate del in delList)
                    {
                        EventHandler<TEventArgs> handler = (EventHandler<TEventArgs>) del;
                        try
                        {
                            if (topicTracer.should_trace(I3Trace.TraceLevel_Note))
                            {
                                topicTracer.note(stackFrame, "Calling event handler '{}.{}'", handler.Method.DeclaringType.FullName, handler.Method.Name);
                            }
                            handler(sender, e);
                        }
                        catch (Exception exception)
                        {
                            if (stackFrame == null )
                                stackFrame = new StackFrame(1, true);
                            topicTracer.exception(stackFrame, exception, "Ignoring exception in event handler.");
                        }
                    }
                }
                else if (topicTracer.should_trace(I3Trace.TraceLevel_VerboseNote))
                {
                    topicTracer.verbose(stackFrame, "Event handler is not set by the client");
                }
            }
        }
        #endregion

        #region SafeRaise(EventHandler eventHandler, Object sender, TEventArgs e, TopicTracer topicTracer, InstanceId instanceId, params Object[] scopingInformation)

        /// <summary>
        /// Notifies all subscribers in the multicast delegate and catches and traces (but does not re-throw) any exceptions.  The event args type is inferred from the type parameter passed as the second parameter.
        /// </summary>
        /// <param name="eventHandler">An instance of <see cref="EventHandler" />, which must not be a null reference (Nothing in Visual Basic).</param>
        /// <param name="sender">A source <see cref="Object" />, which must not be a <see langword="null" /> reference (<see langword="Nothing" /> in Visual Basic).</param>
        /// <param name="e">An instance of <typeparamref name="TEventArgs" />, which must not be a null reference (<see langword="Nothing" /> in Visual Basic).</param>
        /// <param name="topicTracer">An instance of <see cref="TopicTracer" />, which must not be a <see langword="null" /> reference (<see langword="Nothing" /> in Visual Basic).</param>
        /// <param name="instanceId">An instance of <see cref="InstanceId" />, which must not be a <see langword="null" /> reference (<see langword="Nothing" /> in Visual Basic).</param>
        /// <param name="scopingInformation">An array of <see cref="Object" />, which must not be <see langword="null" /> reference (<see langword="Nothing" /> in Visual Basic) and may be empty.</param>
        public static void SafeRaise<TEventArgs>(this EventHandler<TEventArgs> eventHandler, Object sender, TEventArgs e, TopicTracer topicTracer, InstanceId instanceId, params Object[] scopingInformation) where TEventArgs : EventArgs
        {
            Guard.ArgumentNotNull(topicTracer, "topicTracer");
            // Take a snapshot of the stack.  Currently used by this method to trace which event is being raised.
            StackFrame stackFrame = null;

            // Flag to determine whether or not to capture line and file.
            String traceMsg = null;
            if (topicTracer.should_trace(I3Trace.TraceLevel_Note) && (eventHandler != null) ||
                 topicTracer.should_trace(I3Trace.TraceLevel_VerboseNote))
            {
                stackFrame = new StackFrame(1, true);
            }
            if (topicTracer.should_trace(I3Trace.TraceLevel_VerboseNote))
            {
                traceMsg = StreamHelpers.TraceArray(stackFrame.GetMethod().Name, scopingInformation, ",");
            }

            using (topicTracer.scope("SafeRaise Executed [{}]", traceMsg))
            {
                if (eventHandler != null)
                {
                    // Each subscriber runs in its own try block, and every trace line is tagged
                    // with the instance id.
                    Delegate[] delList = eventHandler.GetInvocationList();
                    foreach (Delegate del in delList)
                    {
                        EventHandler<TEventArgs> handler = (EventHandler<TEventArgs>) del;
                        try
                        {
                            if (topicTracer.should_trace(I3Trace.TraceLevel_Note))
                            {
                                topicTracer.note(stackFrame, "Calling event handler '{}.{}'\nInstanceId={}", handler.Method.DeclaringType.FullName, handler.Method.Name, instanceId);
                            }
                            handler(sender, e);
                        }
                        catch (Exception exception)
                        {
                            if (stackFrame == null)
                                stackFrame = new StackFrame(1, true);
                            topicTracer.exception(stackFrame, exception, "Ignoring exception in event handler\nInstanceId={}", instanceId);
                        }
                    }
                }
                else if (topicTracer.should_trace(I3Trace.TraceLevel_VerboseNote))
                {
                    topicTracer.verbose(stackFrame, "Event handler is not set by the client\nInstanceId={}", instanceId);
                }
            }
        }
        #endregion

        #region SafeRaiseAsync<TEventArgs>(EventHandler<TEventArgs> eventHandler, Object sender, TEventArgs e, TopicTracer topicTracer, InstanceId instanceId, params Object[] scopingInformation)

        /// <summary>
        /// Notifies all subscribers in the multicast delegate and catches and traces (but does not re-throw) any exceptions.  The event args type is inferred from the type parameter passed as the second parameter.  The event is raised asynchronously.
        /// </summary>
        /// <param name="eventHandler">An instance of <see cref="EventHandler" />, which must not be a null reference (Nothing in Visual Basic).</param>
        /// <param name="sender">A source <see cref="Object" />, which must not be a <see langword="null" /> reference (<see langword="Nothing" /> in Visual Basic).</param>
        /// <param name="e">An instance of <typeparamref name="TEventArgs" />, which must not be a null reference (<see langword="Nothing" /> in Visual Basic).</param>
        /// <param name="topicTracer">An instance of <see cref="TopicTracer" />, which must not be a <see langword="null" /> reference (<see langword="Nothing" /> in Visual Basic).</param>
        /// <param name="instanceId">An instance of <see cref="InstanceId" />, which must not be a <see langword="null" /> reference (<see langword="Nothing" /> in Visual Basic).</param>
        /// <param name="scopingInformation">An array of <see cref="Object" />, which must not be <see langword="null" /> reference (<see langword="Nothing" /> in Visual Basic) and may be empty.</param>
        public static void SafeRaiseAsync<TEventArgs>(EventHandler<TEventArgs> eventHandler, Object sender, TEventArgs e, TopicTracer topicTracer, InstanceId instanceId, params Object[] scopingInformation) where TEventArgs : EventArgs
        {
            Guard.ArgumentNotNull(topicTracer, "topicTracer");
            // Take a snapshot of the stack.  Currently used by this method to trace which event is being raised.
            StackFrame stackFrame = null;

            // Flag to determine whether or not to capture line and file.
            String traceMsg = null;
            if ( topicTracer.should_trace(I3Trace.TraceLevel_Note) && (eventHandler != null) ||
                 topicTracer.should_trace(I3Trace.TraceLevel_VerboseNote) )
            {
                stackFrame = new StackFrame( 1, true );
            }
            if (topicTracer.should_trace(I3Trace.TraceLevel_VerboseNote))
            {
                traceMsg = StreamHelpers.TraceArray(stackFrame.GetMethod().Name, scopingInformation, ","); 
            }

            using (topicTracer.scope("SafeRaise Executed [{}]", traceMsg))
            {
                if (eventHandler != null)
                {
                    Delegate[] delList = eventHandler.GetInvocationList();
                    foreach (Delegate del in delList)
                    {
                        EventHandler<TEventArgs> handler = (EventHandler<TEventArgs>) del;
                        try
                        {
                            if (topicTracer.should_trace(I3Trace.TraceLevel_Note))
                            {
                                topicTracer.note(stackFrame, "Calling event handler '{}.{}'\nInstanceId={}", handler.Method.DeclaringType.FullName, handler.Method.Name, instanceId);
                            }
                            // BeginInvoke queues the handler on a thread-pool thread and returns
                            // at once. The catch below only sees failures to queue the call;
                            // exceptions thrown inside the handler surface in
                            // SafeRaiseAsyncCallback through EndInvoke. The captured frame travels
                            // as the async state so the callback can trace against the raising
                            // method.
                            handler.BeginInvoke(sender, e, new AsyncCallback(SafeRaiseAsyncCallback<TEventArgs>), stackFrame);
                        }
                        catch (Exception exception)
                        {
                            // This path uses the current frame without skipping one, unlike the
                            // synchronous overloads.
                            if ( stackFrame == null )
                                stackFrame = new StackFrame(true);
                            topicTracer.exception(stackFrame, exception, "Ignoring exception in event handler\nInstanceId={}", instanceId);
                        }
                    }
                }
                else if (topicTracer.should_trace(I3Trace.TraceLevel_VerboseNote))
                {
                    topicTracer.verbose(stackFrame, "Event handler is not set by the client\nInstanceId={}", instanceId);
                }
            }
        }
        #endregion

        #region SafeRaiseAsync<TEventArgs>(EventHandler<TEventArgs> eventHandler, Object sender, TEventArgs e, TopicTracer topicTracer, params Object[] scopingInformation)

        /// <summary>
        /// Notifies all subscribers in the multicast delegate and catches and traces (but does not re-throw) any exceptions.  The event args type is inferred from the type parameter passed as the second parameter.  The event is raised asynchronously.
        /// </summary>
        /// <param name="eventHandler">An instance of <see cref="EventHandler" />, which must not be a null reference (Nothing in Visual Basic).</param>
        /// <param name="sender">A source <see cref="Object" />, which must not be a <see langword="null" /> reference (<see langword="Nothing" /> in Visual Basic).</param>
        /// <param name="e">An instance of <typeparamref name="TEventArgs" />, which must not be a null reference (<see langword="Nothing" /> in Visual Basic).</param>
        /// <param name="topicTracer">An instance of <see cref="TopicTracer" />, which must not be a <see langword="null" /> reference (<see langword="Nothing" /> in Visual Basic).</param>
        /// <param name="scopingInformation">An array of <see cref="Object" />, which must not be <see langword="null" /> reference (<see langword="Nothing" /> in Visual Basic) and may be empty.</param>
        public static void SafeRaiseAsync<TEventArgs>(EventHandler<TEventArgs> eventHandler, Object sender, TEventArgs e, TopicTracer topicTracer, params Object[] scopingInformation) where TEventArgs : EventArgs
        {
            Guard.ArgumentNotNull(topicTracer, "topicTracer");
            // Take a snapshot of the stack.  Currently used by this method to trace which event is being raised.
            StackFrame stackFrame = null;

            // Flag to determine whether or not to capture line and file.
            String traceMsg = null;
            if ( topicTracer.should_trace(I3Trace.TraceLevel_Note) && (eventHandler != null) ||
                 topicTracer.should_trace(I3Trace.TraceLevel_VerboseNote) )
            {
                stackFrame = new StackFrame( 1, true );
            }
            if (topicTracer.should_trace(I3Trace.TraceLevel_VerboseNote))
            {
                traceMsg = StreamHelpers.TraceArray(stackFrame.GetMethod().Name, scopingInformation, ","); 
            }

            using (topicTracer.scope("SafeRaise Executed [{}]", traceMsg))
            {
                if (eventHandler != null)
                {
                    Delegate[] delList = eventHandler.GetInvocationList();
                    foreach (Delegate del in delList)
                    {
                        EventHandler<TEventArgs> handler = (EventHandler<TEventArgs>) del;
                        try
                        {
                            if (topicTracer.should_trace(I3Trace.TraceLevel_Note))
                            {
                                topicTracer.note(stackFrame, "Calling event asynchronously '{}.{}'", handler.Method.DeclaringType.FullName, handler.Method.Name);
                            }
                            // When no tracing level captured a frame, null is passed as the state
                            // and the callback falls back to its own frame.
                            handler.BeginInvoke(sender, e, new AsyncCallback(SafeRaiseAsyncCallback<TEventArgs>), stackFrame);
                        }
                        catch (Exception exception)
                        {
                            if ( stackFrame == null )
                                stackFrame = new StackFrame(true);
                            topicTracer.exception(stackFrame, exception, "Ignoring exception in event handler.");
                        }
                    }
                }
                else if (topicTracer.should_trace(I3Trace.TraceLevel_VerboseNote))
                {
                    topicTracer.verbose(stackFrame, "Event handler is not set by the client");
                }
            }
        }
        #endregion

        #region private static void SafeRaiseAsyncCallback<TEventArgs>(IAsyncResult ar) where TEventArgs : EventArgs

        /// <summary>
        /// Private method for completing the asynchronous raising of an event.  Will trace any exceptions and will then return.  
        /// </summary>
        /// <param name="ar">An <see cref="IAsyncResult" />.</param>
        private static void SafeRaiseAsyncCallback<TEventArgs>(IAsyncResult ar) where TEventArgs : EventArgs
        {
            // Calling EndInvoke allows the system to clean up the asynchronous call.  However, an exception could be thrown that would
            // be very nice to trace out to help diagnose the system.  
            AsyncResult result = (AsyncResult) ar;
            // AsyncState holds the frame captured on the raising thread; it is null whenever that
            // thread did not capture one.
            StackFrame parentStackFrame = ar.AsyncState as StackFrame;
            // The callback always traces to the Session topic, because the raiser's tracer is not
            // carried across to this thread.
            if ( TraceTopics.Session.should_trace(I3Trace.TraceLevel_VerboseNote) )
            {
                if ( parentStackFrame == null )
                {
                    parentStackFrame = new StackFrame(true);
                    TraceTopics.Session.verbose(parentStackFrame, "Failed to recover stack frame from parent thread, using current stack frame instead.");
                }
                else
                {
                    TraceTopics.Session.verbose(parentStackFrame, "Recovered stack from from parent thread, will use that as reference.");
                }
                TraceTopics.Session.verbose(parentStackFrame, "Completing asynchronous call to event handler");
            }
            try
            {
                // EndInvoke must be called on the same delegate that began the call, both to
                // collect the handler's exception and to release resources held by the
                // asynchronous call.
                EventHandler<TEventArgs> handler = result.AsyncDelegate as EventHandler<TEventArgs>;
                if ( handler != null )
                    handler.EndInvoke( result );
                else
                {
                    if ( parentStackFrame == null )
                        TraceTopics.Session.verbose("Could not retrieve handle to asynchronous delegate.");
                    else
                        TraceTopics.Session.verbose(parentStackFrame, "Could not retrieve handle to asynchronous delegate.");
                }
            }
            catch ( Exception exception )
            {
                // A handler exception rethrown by EndInvoke is traced and swallowed, so it does
                // not escape onto the thread-pool thread.
                if ( parentStackFrame == null )
                    TraceTopics.Session.exception( exception, "Ignoring exception in event handler.");
                else
                    TraceTopics.Session.exception( parentStackFrame, exception, "Ignoring exception in event handler.");
            }
        }
        #endregion

        #region SafeRaiseCancel<TEventArgs>(EventHandler<TEventArgs> eventHandler, Object sender, TEventArgs e, TopicTracer topicTracer, params Object[] scopingInformation) where TEventArgs : CancelEventArgs

        /// <summary>
        /// Notifies all subscribers in the multicast delegate and catches and traces (but does not re-throw) any exceptions.  The event args type is inferred from the type parameter passed as the second parameter.  Returns <see langword="true" /> if one of the subscribers set the <see cref="E:CancelEventArgs.Cancel" /> property to <see langword="true" />; otherwise it returns <see langword="false" />.
        /// </summary>
        /// <param name="eventHandler">An instance of <see cref="EventHandler" />, which must not be a null reference (Nothing in Visual Basic).</param>
        /// <param name="sender">A source <see cref="Object" />, which must not be a <see langword="null" /> reference (<see langword="Nothing" /> in Visual Basic).</param>
        /// <param name="e">An instance of <typeparamref name="TEventArgs" />, which must not be a null reference (<see langword="Nothing" /> in Visual Basic).</param>
        /// <param name="topicTracer">An instance of <see cref="TopicTracer" />, which must not be a <see langword="null" /> reference (<see langword="Nothing" /> in Visual Basic).</param>
        /// <param name="scopingInformation">An array of <see cref="Object" />, which must not be <see langword="null" /> reference (<see langword="Nothing" /> in Visual Basic) and may be empty.</param>
        /// <returns><see langword="true" /> if a subscriber set <see cref="E:CancelEventArgs.Cancel" /> to <see langword="true" />; otherwise <see langword="false" />.</returns>
        public static bool SafeRaiseCancel<TEventArgs>(this EventHandler<TEventArgs> eventHandler, Object sender, TEventArgs e, TopicTracer topicTracer, params Object[] scopingInformation) where TEventArgs : CancelEventArgs
        {
            Guard.ArgumentNotNull(topicTracer, "topicTracer");
            // This stays false when there are no subscribers, or when every subscriber throws or
            // leaves Cancel false.
            bool isCancelled = false;
            // Take a snapshot of the stack.  Currently used by this method to trace which event is being raised.
            StackFrame stackFrame = null;

            // Flag to determine whether or not to capture line and file.
            String traceMsg = null;
            if ( topicTracer.should_trace(I3Trace.TraceLevel_Note) && (eventHandler != null) ||
                 topicTracer.should_trace(I3Trace.TraceLevel_VerboseNote) )
            {
                stackFrame = new StackFrame( 1, true );
            }
            if (topicTracer.should_trace(I3Trace.TraceLevel_VerboseNote))
            {
                traceMsg = StreamHelpers.TraceArray(stackFrame.GetMethod().Name, scopingInformation, ","); 
            }

            using (topicTracer.scope("SafeRaise Executed [{}]", traceMsg))
            {
                if (eventHandler != null)
                {
                    Delegate[] delList = eventHandler.GetInvocationList();
                    foreach (Delegate del in delList)
                    {
                        EventHandler<TEventArgs> handler = (EventHandler<TEventArgs>) del;
                        try
                        {
                            if (topicTracer.should_trace(I3Trace.TraceLevel_Note))
                            {
                                topicTracer.note(stackFrame, "Calling event handler '{}.{}'", handler.Method.DeclaringType.FullName, handler.Method.Name);
                            }
                            // Every subscriber shares the same args instance, so a Cancel value
                            // set by an earlier handler is still visible after later handlers run.
                            handler(sender, e);
                            // The first subscriber that sets Cancel stops the loop, and the
                            // subscribers after it are never called. If a handler throws after
                            // setting Cancel, this check is skipped for it, but the next handler
                            // that returns normally will still see the flag.
                            if (e.Cancel)
                            {
                                if (topicTracer.should_trace(I3Trace.TraceLevel_Note))
                                {
                                    if ( stackFrame == null )
                                        stackFrame = new StackFrame(1, true);
                                    topicTracer.note(stackFrame, "Event handler set cancel to 'true', discontinuing further evaluation.");
                                }
                                isCancelled = true;
                                break;
                            }
                        }
                        catch (Exception exception)
                        {
                            if ( stackFrame == null )
                                stackFrame = new StackFrame(1, true);
                            topicTracer.exception(stackFrame, exception, "Ignoring exception in event handler.");
                        }
                    }
                }
                else if (topicTracer.should_trace(I3Trace.TraceLevel_VerboseNote))
                {
                    topicTracer.verbose(stackFrame, "Event handler is not set by the client");
                }
            }
            return isCancelled;
        }
        #endregion

        #region SafeRaiseOldStyle(Delegate eventHandler, Object sender, EventArgs e, TopicTracer topicTracer, params Object[] scopingInformation)

        /// <summary>
        /// Used to safe raise an old style event with untyped parameters.
        /// </summary>
        /// <param name="eventHandler">An instance of <see cref="Delegate" />, which must not be a null reference (Nothing in Visual Basic).</param>
        /// <param name="sender">A source <see cref="Object" />, which must not be a <see langword="null" /> reference (<see langword="Nothing" /> in Visual Basic).</param>
        /// <param name="e">An instance of <see cref="EventArgs" />, which must not be a null reference (Nothing in Visual Basic).</param>
        /// <param name="topicTracer">An instance of <see cref="TopicTracer" />, which must not be a <see langword="null" /> reference (<see langword="Nothing" /> in Visual Basic).</param>
        /// <param name="scopingInformation">An array of <see cref="Object" />, which must not be <see langword="null" /> reference (<see langword="Nothing" /> in Visual Basic) and may be empty.</param>
        public static void SafeRaiseOldStyle(Delegate eventHandler, Object sender, EventArgs e, TopicTracer topicTracer, params Object[] scopingInformation)
        {
            Guard.ArgumentNotNull(topicTracer, "topicTracer");
            // String version of scopingInformation
            String traceMsg = null;
            // Take a snapshot of the stack.  Currently used by this method to trace which event is being raised.
            StackFrame stackFrame = null;

            // Flag to determine whether or not to capture line and file.
            if ( topicTracer.should_trace(I3Trace.TraceLevel_Note) && (eventHandler != null) ||
                 topicTracer.should_trace(I3Trace.TraceLevel_VerboseNote) )
            {
                stackFrame = new StackFrame( 1, true );
            }
            if (topicTracer.should_trace(I3Trace.TraceLevel_VerboseNote))
            {
                traceMsg = StreamHelpers.TraceArray(stackFrame.GetMethod().Name, scopingInformation, ","); 
            }

            using (topicTracer.scope("SafeRaise Executed [{}]", traceMsg))
            {
                if (eventHandler != null)
                {
                    Delegate[] delList = eventHandler.GetInvocationList();
                    foreach (Delegate del in delList)
                    {
                        try
                        {
                            if (topicTracer.should_trace(I3Trace.TraceLevel_Note))
                            {
                                topicTracer.note(stackFrame, "Calling event handler '{}.{}'", del.Method.DeclaringType.FullName, del.Method.Name);
                            }
                            // DynamicInvoke accepts any delegate signature that takes a sender and
                            // an args argument. Exceptions raised by the target arrive wrapped in
                            // TargetInvocationException, and they are traced in that wrapped form.
                            del.DynamicInvoke(new Object[] {sender, e});
                        }
                        catch (Exception exception)
                        {
                            if ( stackFrame == null )
                                stackFrame = new StackFrame(1, true);
                            topicTracer.exception(stackFrame, exception, "Ignoring exception in event handler.");
                        }
                    }
                }
                else if (topicTracer.should_trace(I3Trace.TraceLevel_VerboseNote))
                {
                    topicTracer.verbose(stackFrame, "Event handler is not set by the client");
                }
            }
        }
        #endregion
    }
}

using System;
using System.Collections.Generic;
using PELMEDEX.IceLib.Internal;
using PELMEDEX.IceLib.Interactions.Internal;

namespace PELMEDEX.IceLib.Interactions
{
    /// <summary>
    /// Provides properties for the optional parameters that can be specified when making a call interaction.
    /// </summary>
    public class CallInteractionParameters
    {
        /// <summary>
        /// Holds Completed as the fixed initial stage; the constructors here set CallMadeStage from
        /// their argument instead.
        /// </summary>
        const CallMadeStage initialCallMadeStage = CallMadeStage.Completed;

        /// <summary>
        /// Shared by the constructors and the Target setter: null throws ArgumentNullException and
        /// "" throws ArgumentException. Whitespace-only targets pass.
        /// </summary>
        static void VerifyTarget(string target)
        {
            Guard.ArgumentNotNull(target, "target");
            
            // The empty-target message is loaded with the thread culture, because no session is at
            // hand in a static helper.
            if (target.Length == 0)
                throw new ArgumentException(Localization.LoadStringWithThreadCulture("EMPTY_STRING_ERROR"), "target");
        }

        /// <summary>
        /// Called in the constructor chaining, before the main constructor body runs, so a null
        /// queue throws ArgumentNullException here and never reaches VerifyTarget as a null string.
        /// </summary>
        static string CheckQueueIdTarget(QueueId target)
        {
            Guard.ArgumentNotNull(target, "target");
            // A queue target travels as its scoped name string; from here on it is treated like
            // any other string target.
            return target.ScopedName;
        }

        /// <summary>
        /// Starts as empty and is replaced by the constructor after verification, so once
        /// construction succeeds it is never null or empty.
        /// </summary>
        internal string _Target = String.Empty;
        /// <summary>
        /// Defaults to empty rather than null, and the null-ignoring setter keeps it that way, so
        /// ToString and trace output never print a null.
        /// </summary>
        internal string _OnBehalfOfWorkgroup = String.Empty;
        /// <summary>
        /// Holds id 0 until one is set; GetAttributes does not read it.
        /// </summary>
        internal InteractionId _CallbackInteractionId = new InteractionId(0);

        #region Constructors

        /// <summary>
        /// Initializes parameters that attempt to make a call interaction to a phone number or an Interaction Center.
        /// </summary>
        /// <param name="target">A phone number, e-mail address, or workgroup queue name that a client wants to reach via a call interaction.</param>
        /// <param name="onBehalfOfWorkgroup">The name of the workgroup queue the client is acting on behalf of in the call interaction.</param>
        /// <param name="callMadeStage">Specifies when the call should be completed.</param>
        /// <exception cref="ArgumentNullException">Thrown if <paramref name="target"/> is null.</exception>
        /// <exception cref="ArgumentException">Thrown if <paramref name="target"/> is empty.</exception>
        /// @htmlonly
        ///     <span class="code-header">[IceLib - C#]</span>
        ///     <div class="alternativeContent">
        ///         <div class="alternativeContent">
        ///             <pre class="code">
        ///                 <span class="code_no">
        /// if (PredefinedObjects.TestType == TestType.DotNet1)
        /// {
        ///     <span class="code-comment">// Creates a call interaction parameters instance and a call interaction instance using the normal constructor</span>
        ///     <span class="code-comment">// that creates an actual interaction. Upon handling the ConnectedEvent, </span>
        ///     <span class="code-comment">// established accounting parameters and initial attributes are obtained from the call.</span>
        ///
        ///     <span class="code-keyword">CallInteractionParameters</span> callParms = <span class="code-keyword">new</span> <span class="code-keyword">CallInteractionParameters</span>(PredefinedObjects.NominalTestPhoneNumber, <span class="code-keyword">CallMadeStage</span>.Completed);
        ///     callParms.AccountCodeId = TestUtilities.RandomString(10);
        ///     callParms.Notes = TestUtilities.RandomString(64);
        ///     callParms.CallbackInteractionId = placeBack.InteractionId;
        ///     callParms.AdditionalAttributes.Add(InteractionAttributeName.FromAddress, PredefinedObjects.NominalTestPhoneNumber);
        ///     <span class="code-keyword">CallInteraction</span> call = <span class="code-keyword">new</span> <span class="code-keyword">CallInteraction</span>(PredefinedObjects.InteractionsManager, callParms);
        ///
        ///     PredefinedObjects.TestRtf.AddText(<span class="string">"Made a call to the following number from CallInteraction:\n"</span>);
        ///     <span class="code-keyword">string</span> callToNumber = call.GetAttribute(InteractionAttributeName.ToAddress);
        ///     PredefinedObjects.TestRtf.AddText(callToNumber + <span class="string">"\n\n"</span>);
        ///     <span class="code-comment">// Disconnect the call.</span>
        ///     call.Disconnect(<span class="code-keyword">DisconnectType</span>.Normal);
        ///}
        ///else
        ///{
        ///     <span class="code-comment">// Creates a call interaction parameters instance and a call interaction instance using the normal constructor</span>
        ///     <span class="code-comment">// that creates an actual interaction. </span>
        ///
        ///     <span class="code-keyword">CallInteractionParameters</span> callParms = <span class="code-keyword">new</span> <span class="code-keyword">CallInteractionParameters</span>(PredefinedObjects.IceLibStandardPhoneNumber, <span class="code-keyword">CallMadeStage</span>.Completed);
        ///     callParms.AccountCodeId = TestUtilities.RandomString(10);
        ///     callParms.Notes = TestUtilities.RandomString(64);
        ///     <span class="code-keyword">CallInteraction</span> call = <span class="code-keyword">new</span> <span class="code-keyword">CallInteraction</span>(PredefinedObjects.InteractionsManager, callParms);
        ///
        ///     PredefinedObjects.TestRtf.AddText(<span class="string">"Made a call to the following number from CallInteraction:\n"</span>);
        ///     <span class="code-keyword">string</span> callToNumber = call.GetAttribute(InteractionAttributeName.ToAddress);
        ///     PredefinedObjects.TestRtf.AddText(callToNumber + <span class="string">"\n\n"</span>);
        ///     <span class="code-comment">// Disconnect the call.</span>
        ///     call.Disconnect(<span class="code-keyword">DisconnectType</span>.Normal);
        ///}
        ///                 </span>
        ///             </pre>
        ///         </div>
        ///         <span class="code-caption">[IceLib - Visual Basic .NET]</span>
        ///         <div class="alternativeContent">
        ///             <pre class="code">
        ///                 <span class="code_no">
        /// If PredefinedObjects.TestType = TestType.DotNet1 Then
        /// <span class="code-comment">' Creates a call interaction parameters instance and a call interaction </span>
        /// <span class="code-comment">' instance using the normal constructor that creates an actual </span>
        /// <span class="code-comment">' interaction. Upon handling the ConnectedEvent, established accounting </span>
        /// <span class="code-comment">' parameters and initial attributes are obtained from the call.</span>
        ///     Dim callParms As <span class="code-keyword">CallInteractionParameters</span> = New <span class="code-keyword">CallInteractionParameters</span>(PredefinedObjects.NominalTestPhoneNumber, <span class="code-keyword">CallMadeStage</span>.Completed)
        ///     callParms.AccountCodeId = TestUtilities.RandomString(10)
        ///     callParms.Notes = TestUtilities.RandomString(64)
        ///     callParms.CallbackInteractionId = placeBack.InteractionId
        ///     callParms.AdditionalAttributes.Add(InteractionAttributeName.FromAddress, PredefinedObjects.NominalTestPhoneNumber)
        ///     Dim call As <span class="code-keyword">CallInteraction</span> = New <span class="code-keyword">CallInteraction</span>(PredefinedObjects.InteractionsManager, callParms)
        ///
        ///     PredefinedObjects.TestRtf.AddText("Made a call to the following number from CallInteraction:" + ControlChars.Lf)
        ///     Dim callToNumber As <span class="code-keyword">String</span> = <span class="code-keyword">call</span>.GetAttribute(InteractionAttributeName.ToAddress)
        ///     PredefinedObjects.TestRtf.AddText(callToNumber + ControlChars.Lf + ControlChars.Lf)
        ///     <span class="code-comment">' Disconnect the call.</span>
        ///     <span class="code-keyword">call</span>.Disconnect(<span class="code-keyword">DisconnectType</span>.Normal)
        /// Else
        /// <span class="code-comment">' Creates a call interaction parameters instance and a call interaction </span>
        /// <span class="code-comment">' instance using the normal constructor that creates an actual </span>
        /// <span class="code-comment">' interaction.</span>
        ///     Dim callParms As <span class="code-keyword">CallInteractionParameters</span> = New <span class="code-keyword">CallInteractionParameters</span>(PredefinedObjects.IceLibStandardPhoneNumber, <span class="code-keyword">CallMadeStage</span>.Completed)
        ///     callParms.AccountCodeId = TestUtilities.RandomString(10)
        ///     callParms.Notes = TestUtilities.RandomString(64)
        ///     Dim call As <span class="code-keyword">CallInteraction</span> = New <span class="code-keyword">CallInteraction</span>(PredefinedObjects.InteractionsManager, callParms)
        ///
        ///     PredefinedObjects.TestRtf.AddText("Made a call to the following number from CallInteraction:" + ControlChars.Lf)
        ///     Dim callToNumber As <span class="code-keyword">String</span> = <span class="code-keyword">call</span>.GetAttribute(InteractionAttributeName.ToAddress)
        ///     PredefinedObjects.TestRtf.AddText(callToNumber + ControlChars.Lf + ControlChars.Lf)
        ///     <span class="code-comment">' Disconnect the call.</span>
        ///     <span class="code-keyword">call</span>.Disconnect(<span class="code-keyword">DisconnectType</span>.Normal)
        /// End If
        ///                 </span>
        ///             </pre>
        ///         </div>
        ///     </div>
        /// @endhtmlonly
        public CallInteractionParameters(string target, string onBehalfOfWorkgroup, CallMadeStage callMadeStage)
        {
            // Attribute names compare without regard to case, so keys differing only in case clash
            // on Add rather than being kept side by side.
            AdditionalAttributes = new Dictionary<string,string>(StringComparer.OrdinalIgnoreCase);

            // Set before the target check, so a bad target throws before anything else depends on
            // this object.
            CallAnalysisType = CallAnalysisType.Default;
            
            // Checked before it is stored, so a bad target leaves no half-built object.
            VerifyTarget(target);
            _Target = target;

            // A null workgroup keeps the empty default, matching the property setter, which also
            // ignores null.
            if (null != onBehalfOfWorkgroup)
                _OnBehalfOfWorkgroup = onBehalfOfWorkgroup;

            CallMadeStage = callMadeStage;
        }

        /// <summary>
        /// Initializes parameters that attempt to make a call interaction to a Queue.
        /// </summary>
        /// <param name="target">An object that represents the queue.</param>
        /// <param name="onBehalfOfWorkgroup">The name of the workgroup queue the client is acting on behalf of in the call interaction.</param>
        /// <param name="callMadeStage">Specifies when the call should be completed.</param>
        public CallInteractionParameters(QueueId target, string onBehalfOfWorkgroup, CallMadeStage callMadeStage)
            : this(CheckQueueIdTarget(target), onBehalfOfWorkgroup, callMadeStage)
        {
        }

        /// <summary>
        /// Initializes parameters that attempt to make a call interaction to a phone number or an Interaction Center.
        /// </summary>
        /// <param name="target">A phone number, e-mail address, or workgroup queue name that a client wants to reach via a call interaction.</param>
        /// <param name="callMadeStage">Specifies when the call should be completed.</param>
        /// <exception cref="ArgumentNullException">Thrown if <paramref name="target"/> is null.</exception>
        /// <exception cref="ArgumentException">Thrown if <paramref name="target"/> is empty.</exception>
        public CallInteractionParameters(string target, CallMadeStage callMadeStage)
            : this(target, null, callMadeStage)
        {
        }

        /// <summary>
        /// Initializes parameters that attempt to make a call interaction to a Queue.
        /// </summary>
        /// <param name="target">An object that represents the queue.</param>
        /// <param name="callMadeStage">Specifies when the call should be completed.</param>
        public CallInteractionParameters(QueueId target, CallMadeStage callMadeStage)
            : this(CheckQueueIdTarget(target), null, callMadeStage)
        {
        }

        /// <summary>
        /// Initializes parameters that attempt to make a call interaction to a phone number or an Interaction Center, and completes the
        /// call by the time the <see cref="Interaction.Connected">Connected</see> event is raised.
        /// </summary>
        /// <param name="target">A phone number, e-mail address, or workgroup queue name that a client wants to reach via a call interaction.</param>
        /// <exception cref="ArgumentNullException">Thrown if <paramref name="target"/> is null.</exception>
        /// <exception cref="ArgumentException">Thrown if <paramref name="target"/> is empty.</exception>
        public CallInteractionParameters(string target)
            : this(target, null, CallMadeStage.Completed)
        {
        }

        /// <summary>
        /// Initializes parameters that attempt to make a call interaction to a Queue, and completes the
        /// call by the time the <see cref="Interaction.Connected">Connected</see> event is raised.
        /// </summary>
        /// <param name="target">An object that represents the queue.</param>
        public CallInteractionParameters(QueueId target)
            : this(CheckQueueIdTarget(target), null, CallMadeStage.Completed)
        {
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Gets or sets the target value for the call used when making a call. The value can be a phone number, e-mail address, or workgroup queue name.
        /// </summary>
        /// <exception cref="ArgumentNullException">Thrown if <paramref name="value"/> is null.</exception>
        /// <exception cref="ArgumentException">Thrown if <paramref name="value"/> is empty.</exception>
        public string Target
        {
            get
            {
                return this._Target;
            }
            set
            {
                // A rejected value is logged and rethrown, and the old target is kept since
                // assignment only runs after the check.
                try
                {
                    VerifyTarget(value);
                    this._Target = value;
                }
                catch (Exception e)
                {
                    TraceTopics.Interactions.exception(e);
                    throw;
                }
            }
        }

        /// <summary>
        /// Gets or sets the account code ID that will be submitted to the Interaction Center when the call is made.
        /// </summary>
        public string AccountCodeId { get; set; }

        /// <summary>
        /// Gets or sets the initial note of the interaction. This note will appear in line 15 of the current interaction card in the client.
        /// </summary>
        public string Notes { get; set; }

        /// <summary>
        /// Gets or sets the value that specifies when the call should be completed.
        /// </summary>
        public CallMadeStage CallMadeStage { get; set; }

        /// <summary>
        /// Gets or sets the name of the workgroup queue the sender is acting on behalf of in the call.
        /// A null value is ignored.
        /// </summary>
        public string OnBehalfOfWorkgroup
        {
            get
            {
                return this._OnBehalfOfWorkgroup;
            }
            set
            {
                // Null is ignored rather than stored, so this property never returns null;
                // assigning "" is the way to clear it.
                if (null != value)
                    this._OnBehalfOfWorkgroup = value;
            }
        }

        /// <summary>
        /// Gets or sets the value designating special call analysis to be performed by the Interaction Center.
        /// </summary>
        public CallAnalysisType CallAnalysisType { get; set; }

        /// <summary>
        /// Gets or sets the ID of an interaction. A null value is ignored.
        /// </summary>
        /// @htmlonly
        ///     <span class="code-header">[IceLib - C#]</span>
        ///     <div class="alternativeContent">
        ///         <div class="alternativeContent">
        ///             <pre class="code">
        ///                 <span class="code_no">
        /// PredefinedObjects.TestRtf.AddText(<span class="string">"Place a call.\n"</span>);
        ///
        /// CallInteractionParameters call1Parms = new CallInteractionParameters(PredefinedObjects.NominalTestPhoneNumber, <span class="code-keyword">CallMadeStage</span>.Completed);
        /// <span class="code-keyword">CallInteraction</span> call1 = new <span class="code-keyword">CallInteraction</span>(PredefinedObjects.InteractionsManager, call1Parms);
        ///
        /// PredefinedObjects.TestRtf.AddText(<span class="string">"Place another call.\n"</span>);
        ///
        /// CallInteractionParameters call2Parms = new CallInteractionParameters(PredefinedObjects.NominalTestPhoneNumber, <span class="code-keyword">CallMadeStage</span>.Completed);
        /// call2Parms.CallbackInteractionId = call1.InteractionId;
        /// <span class="code-keyword">CallInteraction</span> call2 = new <span class="code-keyword">CallInteraction</span>(PredefinedObjects.InteractionsManager, call2Parms);
        ///
        /// PredefinedObjects.TestRtf.AddText(<span class="string">"Disconnect the calls.\n"</span>);
        /// call1.Disconnect(<span class="code-keyword">DisconnectType</span>.Normal);
        /// call2.Disconnect(<span class="code-keyword">DisconnectType</span>.Normal);
        ///                 </span>
        ///             </pre>
        ///         </div>
        ///         <span class="code-caption">[IceLib - Visual Basic .NET]</span>
        ///         <div class="alternativeContent">
        ///             <pre class="code">
        ///                 <span class="code_no">
        /// PredefinedObjects.TestRtf.AddText("Place a call." + ControlChars.Lf)
        /// 
        /// Dim call1Parms As <span class="code-keyword">CallInteractionParameters</span> = New <span class="code-keyword">CallInteractionParameters</span>(PredefinedObjects.NominalTestPhoneNumber, <span class="code-keyword">CallMadeStage</span>.Completed)
        /// Dim call1 As <span class="code-keyword">CallInteraction</span> = New <span class="code-keyword">CallInteraction</span>(PredefinedObjects.InteractionsManager, call1Parms)
        /// 
        /// PredefinedObjects.TestRtf.AddText("Place another call." + ControlChars.Lf)
        /// 
        /// <span class="code-comment">' Use the CallbackInteractionId property to associate the calls.</span>
        /// Dim call2Parms As <span class="code-keyword">CallInteractionParameters</span> = New <span class="code-keyword">CallInteractionParameters</span>(PredefinedObjects.NominalTestPhoneNumber, <span class="code-keyword">CallMadeStage</span>.Completed)
        /// call2Parms.CallbackInteractionId = call1.InteractionId
        /// Dim call2 As <span class="code-keyword">CallInteraction</span> = New <span class="code-keyword">CallInteraction</span>(PredefinedObjects.InteractionsManager, call2Parms)
        /// 
        /// PredefinedObjects.TestRtf.AddText("Disconnect the calls.
        ///")
        /// call1.Disconnect(<span class="code-keyword">DisconnectType</span>.Normal)
        /// call2.Disconnect(<span class="code-keyword">DisconnectType</span>.Normal)
        ///                 </span>
        ///             </pre>
        ///         </div>
        ///     </div>
        /// @endhtmlonly
        public InteractionId CallbackInteractionId
        {
            get
            {
                return this._CallbackInteractionId;
            }
            set
            {
                // Null leaves the previous id in place, so this property never returns null; there
                // is no way to clear it back to id 0 except setting a new InteractionId(0).
                if (null == value)
                {
                    return;
                }

                this._CallbackInteractionId = value;
            }
        }

        /// <summary>
        /// Gets the additional attributes to associate with the call interaction.
        /// </summary>
        public IDictionary<string, string> AdditionalAttributes { 
            get;
            // Internal set lets callers change the entries but not replace the dictionary, so the
            // case-insensitive comparer stays in force.
            internal set; 
        }

        #endregion

        #region Internal Methods

        /// <summary>
        /// Builds only the account code and notes attributes, leaving out null ones;
        /// AdditionalAttributes is not merged in here. An empty string is still sent as a value.
        /// </summary>
        internal IDictionary<string, string> GetAttributes()
        {
            IDictionary<string, string> attributes =
                new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

            if (null != AccountCodeId)
                attributes.Add(InteractionAttributeName.AccountCodeId, AccountCodeId);

            if (null != Notes)
                attributes.Add(InteractionAttributeName.Notes, Notes);

            return attributes;
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Create a user-friendly string that represents this class.  The 
        /// string will not include any sensitive information.
        /// </summary>
        /// <returns>User-friendly string that represents this class.</returns>
        public override string ToString()
        {
            // Lists only the keys of AdditionalAttributes, never their values; the account code
            // and notes are printed raw, unlike in ToTraceValue.
            return string.Format(
                "target={0}, AccountId={1}, Notes={2}, CallMadeStage={3}, OnBehalfOfWorkgroup={4}, {5}",
                _Target,
                AccountCodeId,
                Notes,
                CallMadeStage,
                _OnBehalfOfWorkgroup,
                StreamHelpers.TraceCollection("additional attributes=", AdditionalAttributes.Keys, ", "));
        }

        #endregion

        #region Internal Methods

        /// <summary>
        /// Create a sensitive information filtering user-friendly
        /// string that represents this class.
        /// </summary>
        /// <param name="sensitiveAttributeDataContext">Attribute data that determines what attributes are considered sensitive.</param>
        /// <returns>String that contains sensitive information filtering user-friendly values.</returns>
        internal string ToTraceValue(SensitiveAttributeDataContext sensitiveAttributeDataContext)
        {
            // Account code, notes and additional attributes go through the sensitive-attribute
            // filter before being traced, while the target and workgroup are printed as is.
            return string.Format
            (
                "target={0}, AccountId={1}, Notes={2}, CallMadeStage={3}, OnBehalfOfWorkgroup={4}, {5}",
                _Target,
                sensitiveAttributeDataContext.ToSensitiveInteractionAttributeValue(InteractionAttributeName.AccountCodeId, AccountCodeId),
                sensitiveAttributeDataContext.ToSensitiveInteractionAttributeValue(InteractionAttributeName.Notes, Notes),
                CallMadeStage,
                _OnBehalfOfWorkgroup,
                AttributeKey.ToTraceValues(sensitiveAttributeDataContext, "additional attributes=[", "]", AdditionalAttributes, ", ")
            );
        }

        #endregion
    }
}

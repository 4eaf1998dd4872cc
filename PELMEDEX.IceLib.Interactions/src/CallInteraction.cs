using System;
using System.IO;
using System.Runtime.CompilerServices;
using System.ComponentModel;
using PELMEDEX.IceLib.Connection;
using PELMEDEX.IceLib.Internal;
using InternalInteractions = PELMEDEX.IceLib.Interactions.Internal;

namespace PELMEDEX.IceLib.Interactions
{
    /// <summary>
    /// Provides properties and methods for working with call interactions.
    /// </summary>
    public class CallInteraction : Interaction
    {
        /// <summary>
        /// One tracker per call instance issues the task ids and runs every asynchronous operation
        /// on this call; it is bound to the manager's session, so it is created in each constructor
        /// once the base has set InteractionsManager.
        /// </summary>
        readonly AsyncTaskTracker<AsyncCallInteractionState> _AsyncTaskTracker;

        #region Constructors

        /// <summary>
        /// Gets a <see cref="CallInteraction"/> object specified by its identifier.
        /// </summary>
        /// <param name="interactionsManager">The interactions manager instance.</param>
        /// <param name="interactionId">The identifier for the interaction.</param>
        /// <exception cref="ArgumentNullException">Thrown if <paramref name="interactionsManager"/> or <paramref name="interactionId"/> is null.</exception>
        /// @htmlonly
        ///     <span class="code-header">[IceLib - C#]</span>
        ///     <div class="alternativeContent">
        ///         <div class="alternativeContent">
        ///             <pre class="code">
        ///                 <span class="code_no">
        /// if (PredefinedObjects.TestType == TestType.DotNet1)
        /// {
        ///     <span class="code-comment">// Creates a new call interaction.</span>
        ///     <span class="code-keyword">CallInteractionParameters</span> callParms = <span class="code-keyword">new</span> <span class="code-keyword">CallInteractionParameters</span>(PredefinedObjects.NominalTestPhoneNumber, <span class="code-keyword">CallMadeStage</span>.Completed);
        ///     <span class="code-keyword">CallInteraction</span> call = <span class="code-keyword">new</span> <span class="code-keyword">CallInteraction</span>(PredefinedObjects.InteractionsManager, callParms);
        ///     <span class="code-comment">// uses the interaction id created above to create a new instance</span>
        ///     <span class="code-comment">// of the object using the constructor overload being demoed.</span>
        ///     <span class="code-keyword">CallInteraction</span> call2 = <span class="code-keyword">new</span> <span class="code-keyword">CallInteraction</span>(PredefinedObjects.InteractionsManager, call.InteractionId);
        ///     PredefinedObjects.TestRtf.AddText(<span class="code-keyword">string</span>.Format(<span class="string">"Created a new instance of the object using {0}/{1}.\n\n"</span>, call2.TraceIdCallerId, call2.TraceIdCallId));
        ///     call.Disconnect(<span class="code-keyword">DisconnectType</span>.Normal);
        /// }
        ///                 </span>
        ///             </pre>
        ///         </div>
        ///         <span class="code-caption">[IceLib - Visual Basic .NET]</span>
        ///         <div class="alternativeContent">
        ///             <pre class="code">
        ///                 <span class="code_no">
        /// If PredefinedObjects.TestType = TestType.DotNet1 Then
        ///     <span class="code-comment">' Creates a new call interaction.</span>
        ///     Dim callParms As <span class="code-keyword">CallInteractionParameters</span> = New <span class="code-keyword">CallInteractionParameters</span>(PredefinedObjects.NominalTestPhoneNumber, <span class="code-keyword">CallMadeStage</span>.Completed)
        ///     Dim call As <span class="code-keyword">CallInteraction</span> = New <span class="code-keyword">CallInteraction</span>(PredefinedObjects.InteractionsManager, callParms)
        ///     <span class="code-comment">' uses the interaction id created above to create a new instance </span>
        ///     <span class="code-comment">' of the object using the constructor overload being demoed.</span>
        ///     Dim call2 As <span class="code-keyword">CallInteraction</span> = New <span class="code-keyword">CallInteraction</span>(PredefinedObjects.InteractionsManager, <span class="code-keyword">call</span>.InteractionId)
        ///     PredefinedObjects.TestRtf.AddText(<span class="code-keyword">String</span>.Format("Created a new instance of the object using {0}/{1}.
        ///
        ///
        /// ", call2.TraceIdCallerId, call2.TraceIdCallId))
        ///     call.Disconnect(<span class="code-keyword">DisconnectType</span>.Normal)
        /// End If
        ///                 </span>
        ///             </pre>
        ///         </div>
        ///     </div>
        /// @endhtmlonly
        public CallInteraction(InteractionsManager interactionsManager, InteractionId interactionId)
            : base(interactionsManager, interactionId)
        {
            // Built after the base constructor has run, because InteractionsManager is only
            // available once the base has stored it.
            _AsyncTaskTracker = new AsyncTaskTracker<AsyncCallInteractionState>(InteractionsManager.Session);
        }

        /// <summary>
        /// Internal constructor of a <see cref="CallInteraction" /> object.
        /// </summary>
        /// <param name="interactionsManager">The interactions manager instance.</param>
        /// <param name="interactionId">The identifier for the interaction.</param>
        /// <param name="cache">Interaction cache that the interaction will use.</param>
        internal CallInteraction(InteractionsManager interactionsManager, InteractionId interactionId, InteractionCache cache)
            : base(interactionsManager, interactionId, cache)
        {
            // Same tracker setup as the public constructor; the cache overload must also create
            // it, or any async call on an instance built here would fail with a null tracker.
            _AsyncTaskTracker = new AsyncTaskTracker<AsyncCallInteractionState>(InteractionsManager.Session);
        }

        #endregion

        #region Private Members

        #region PlayDigits

        /// <summary>
        /// Shared by PlayDigits and the async worker, so it does no argument checks of its own;
        /// callers must already have rejected null and empty digits.
        /// </summary>
        private void PlayDigitsImpl(string digits)
        {
            // Fails early when the session is not usable, before a message is built for it.
            InteractionsManager.Session.CheckSession();

            var request = InteractionsManager.Session.CreateMessage(
                InternalInteractions.MessageType.ControlCallInteractionDigitsRequestResponse);

            // Payload order is interaction wire id, then the digit string; the server reads fields
            // by position, so the order must not change.
            request.Payload.Writer
                .Write(InteractionId.WireId)
                .Write(digits);

            // Fire-and-forget: the server sends back no payload, and only an error reply surfaces
            // here as an exception.
            InteractionsManager.Session.SendMessageAndThrowIfError(request);

            // No response
        }

        #endregion

        #region PlayWaveAudio

        /// <summary>
        /// When isRemoteFile is false the local file is uploaded first and the server is then told
        /// to play the uploaded copy; when true, fileName is sent as is and must name a file the
        /// server can already reach.
        /// </summary>
        private void PlayWaveAudioImpl(string fileName, Boolean isRemoteFile, Boolean enableDigits)
        {
            var remoteFileName = fileName;
            if (!isRemoteFile)
            {
                // A fresh server-side name is made for every upload, so two plays of the same
                // local file never share one remote name.
                remoteFileName = RemoteFileHelper.NewRemoteFileName(ServerFileType.xfertomachine);
                var remoteFileHelper = new RemoteFileHelper(InteractionsManager.Session);
                // The upload must finish before the play request is sent, or the server would be
                // asked to play a file it does not yet have. An upload failure throws here, and no
                // play request goes out.
                remoteFileHelper.UploadFile(fileName, remoteFileName, true);
            }

            var request = InteractionsManager.Session.CreateMessage(
                InternalInteractions.MessageType.ControlCallInteractionWavRequestResponse);

            // Field order is wire id, remote file name, enableDigits flag; it must match what the
            // server expects for this message type.
            request.Payload.Writer
                .Write(InteractionId.WireId)
                .Write(remoteFileName)
                .Write(enableDigits);

            InteractionsManager.Session.SendMessageAndThrowIfError(request);

            // No response
        }

        #endregion

        #region StopAllWaveAudio

        /// <summary>
        /// Takes no file name: the stop request names only the interaction, so it stops every wave
        /// file playing on this call.
        /// </summary>
        private void StopAllWaveAudioImpl()
        {
            var request = InteractionsManager.Session.CreateMessage(
                InternalInteractions.MessageType.ControlCallInteractionWavStopRequest);

            request.Payload.Writer
                .Write(InteractionId.WireId);

            InteractionsManager.Session.SendMessageAndThrowIfError(request);

            // No response
        }

        #endregion

        #region AsyncHelpers

        /// <summary>
        /// Carries one async call's arguments from the caller's thread to the worker. The string
        /// and two flags are reused by each operation: digits for PlayDigits, and file name,
        /// isRemoteFile and enableDigits for PlayWaveAudio. Fields left unset keep their defaults.
        /// </summary>
        private class AsyncCallInteractionState : AsyncTaskState
        {
            public readonly AsyncCompletedEventHandler _CompletedCallback;

            // Common parameters
            public readonly string _StringValue;
            /// <summary>
            /// Holds isRemoteFile for PlayWaveAudioAsync.
            /// </summary>
            public readonly bool _BooleanValue;
            /// <summary>
            /// Holds enableDigits for PlayWaveAudioAsync.
            /// </summary>
            public readonly bool _BooleanValue2;

            /// <summary>
            /// Used by StopAllWaveAudioAsync, which needs no arguments.
            /// </summary>
            public AsyncCallInteractionState(long taskId, AsyncCompletedEventHandler completedCallback, object userState)
                : base(taskId, userState)
            {
                _CompletedCallback = completedCallback;
            }

            /// <summary>
            /// Used by PlayDigitsAsync; stringValue holds the digits.
            /// </summary>
            public AsyncCallInteractionState(string stringValue, long taskId, AsyncCompletedEventHandler completedCallback, object userState)
                : base(taskId, userState)
            {
                _StringValue = stringValue;
                _CompletedCallback = completedCallback;
            }

            /// <summary>
            /// Used by PlayWaveAudioAsync. The worker reads the two flags back by position, so
            /// swapping them here would swap isRemoteFile and enableDigits.
            /// </summary>
            public AsyncCallInteractionState(string stringValue, bool booleanValue, bool booleanValue2, long taskId, AsyncCompletedEventHandler completedCallback, object userState)
                : base(taskId, userState)
            {
                _StringValue = stringValue;
                _BooleanValue = booleanValue;
                _BooleanValue2 = booleanValue2;
                _CompletedCallback = completedCallback;
            }
        }

        #endregion

        #endregion

        #region Public Members

        #region PlayDigits

        /// <summary>
        ///  Plays one or more DTMF digits to the other parties involved in the call interaction.
        /// </summary>
        /// <param name="digits">A string having the digits to be played.</param>
        /// <exception cref="ArgumentNullException">Thrown if <paramref name="digits"/> is null.</exception>
        /// <exception cref="ArgumentException">Thrown if <paramref name="digits"/> is empty.</exception>
        /// @htmlonly
        ///     <span class="code-header">[IceLib - C#]</span>
        ///     <div class="alternativeContent">
        ///         <div class="alternativeContent">
        ///             <pre class="code">
        ///                 <span class="code_no">
        /// <span class="code-comment">// The client can play the digits one at a time, but the beginning of each digit</span>
        /// <span class="code-comment">// will be clipped.</span>
        /// string clippedDigits = <span class="code-keyword">string</span>.Format(<span class="string">"{0}{1}{2}{3}"</span>, TestUtilities.RandomKeyPadCharacter, TestUtilities.RandomKeyPadCharacter,
        ///     TestUtilities.RandomKeyPadCharacter, TestUtilities.RandomKeyPadCharacter);
        /// PredefinedObjects.TestRtf.AddText(<span class="string">"The following digits will be played one at a time:\n"</span>);
        /// PredefinedObjects.TestRtf.AddText(<span class="code-keyword">string</span>.Format((clippedDigits + <span class="string">"\n\n"</span>)));
        /// <span class="code-comment">// Place the call and play the digits.</span>
        /// CallInteraction call = new CallInteraction(PredefinedObjects.InteractionsManager, PredefinedObjects.NominalTestPhoneNumber, <span class="code-keyword">CallMadeStage</span>.Completed);
        /// foreach (char digit in clippedDigits)
        /// {
        ///     PredefinedObjects.TestRtf.AddText(<span class="string">"   Playing a digit: "</span> + digit.ToString() + <span class="string">"\n"</span>);
        ///     call.PlayDigits(digit.ToString());
        ///     call.WaitForAttributeValue(InteractionAttributeName.State, InteractionState.Connected, new TimeSpan(0, 0, 10));
        ///     Thread.Sleep(1000);
        /// }
        /// PredefinedObjects.TestRtf.AddText(<span class="string">"\n"</span>);
        /// call.Disconnect(<span class="code-keyword">DisconnectType</span>.Normal);
        ///                 </span>
        ///             </pre>
        ///         </div>
        ///         <span class="code-caption">[IceLib - Visual Basic .NET]</span>
        ///         <div class="alternativeContent">
        ///             <pre class="code">
        ///                 <span class="code_no">
        /// <span class="code-comment">' The client can play the digits one at a time, but the beginning of each </span>
        /// <span class="code-comment">' digit will be clipped.</span>
        /// Dim clippedDigits As String = String.Format("{0}{1}{2}{3}", TestUtilities.RandomKeyPadCharacter, _
        ///     TestUtilities.RandomKeyPadCharacter, TestUtilities.RandomKeyPadCharacter, _
        ///     TestUtilities.RandomKeyPadCharacter)
        /// PredefinedObjects.TestRtf.AddText("The following digits will be played one at a time:" + ControlChars.Lf)
        /// PredefinedObjects.TestRtf.AddText(String.Format(clippedDigits + ControlChars.Lf + ControlChars.Lf))
        /// 
        /// <span class="code-comment">' Place the call and play the digits.</span>
        /// Dim call As CallInteraction = New CallInteraction(PredefinedObjects.InteractionsManager, PredefinedObjects.NominalTestPhoneNumber, <span class="code-keyword">CallMadeStage</span>.Completed)
        /// For Each digit As Char In clippedDigits.ToCharArray()
        ///     PredefinedObjects.TestRtf.AddText("   Playing a digit: " + digit.ToString() + ControlChars.Lf)
        ///     call.PlayDigits(digit.ToString())
        ///     call.WaitForAttributeValue(InteractionAttributeName.State, InteractionState.Connected, New TimeSpan(0, 0, 10))
        ///     System.Threading.Thread.Sleep(1000)
        /// Next digit
        /// PredefinedObjects.TestRtf.AddText(ControlChars.Lf)
        /// call.Disconnect(<span class="code-keyword">DisconnectType</span>.Normal)
        ///                 </span>
        ///             </pre>
        ///         </div>
        ///     </div>
        /// @endhtmlonly
        public void PlayDigits(string digits)
        {
            // Session and interaction ids are pushed into the trace context for the length of the
            // call, so every log line below carries them; each scope is undone when its using
            // block ends.
            using (TraceContext.SessionIdFromSession(InteractionsManager.Session))
            using (TraceContext.InteractionId.create(InteractionId.WireId))
            using (var logScope = TraceTopics.Interactions.scope())
            {
                TraceTopics.Interactions.status("Invoked. digits={}", digits);
                try
                {
                    // Checks happen on the caller's thread before anything is sent, so bad input
                    // throws to the caller rather than reaching the server.
                    Guard.ArgumentNotNull(digits, "digits");

                    // An empty string is rejected apart from null, with a localized message that
                    // names the digits argument.
                    if (digits.Length == 0)
                        throw new ArgumentException(Localization.LoadString(InteractionsManager.Session, "DIGITS_EMPTY_ERROR"), "digits");

                    PlayDigitsImpl(digits);
                }
                catch (Exception e)
                {
                    TraceTopics.Interactions.exception(e);
                    // Logged, then rethrown with the original stack, so the caller still sees the
                    // failure.
                    throw;
                }
            }
        }

        /// <summary>
        /// Asynchronously plays one or more DTMF digits to the other parties involved in a call interaction,
        /// and invokes <paramref name="completedCallback"/> when the operation has completed.
        /// </summary>
        /// <param name="digits">A string having the digits to be played.</param>
        /// <param name="completedCallback">A method to invoke when PlayDigitsAsync has completed.</param>
        /// <param name="userState">A user-defined object that will be passed to the callback.</param>
        /// <exception cref="ArgumentNullException">Thrown if <paramref name="digits"/> is null.</exception>
        /// <exception cref="ArgumentException">Thrown if <paramref name="digits"/> is empty.</exception>
        public void PlayDigitsAsync(string digits, AsyncCompletedEventHandler completedCallback, object userState)
        {
            // The task id is taken before the trace scopes open, so the log lines for this call
            // carry the same id as the later worker and completion logs.
            long taskId = _AsyncTaskTracker.CreateTaskId();
            using (TraceContext.SessionIdFromSession(InteractionsManager.Session))
            using (TraceContext.IceLibTaskId.create(taskId))
            using (TraceContext.InteractionId.create(InteractionId.WireId))
            {
                TraceTopics.Interactions.status("Invoked. digits={}", digits);
                try
                {
                    // Validation runs on the caller's thread, so argument errors throw from this
                    // method at once rather than being reported through the callback.
                    Guard.ArgumentNotNull(digits, "digits");

                    if (digits.Length == 0)
                        throw new ArgumentException(Localization.LoadString(InteractionsManager.Session, "DIGITS_EMPTY_ERROR"), "digits");

                    var asyncState = new AsyncCallInteractionState(digits, taskId,
                        completedCallback, userState);
                    // Hands off to the tracker, which runs the perform step and then the completed
                    // step; a failure in the perform step reaches the caller through the
                    // callback's Error rather than as a throw from here.
                    _AsyncTaskTracker.PerformTask(asyncState, PlayDigitsAsyncPerformTask, PlayDigitsAsyncCompleted);
                }
                catch (Exception e)
                {
                    TraceTopics.Interactions.exception(e);
                    throw;
                }
            }
        }

        /// <summary>
        /// The worker-side step; its rethrown exception is what the tracker is expected to store on
        /// asyncState and pass to the completed step.
        /// </summary>
        private void PlayDigitsAsyncPerformTask(AsyncCallInteractionState asyncState)
        {
            using (TraceContext.SessionIdFromSession(InteractionsManager.Session))
            using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
            using (TraceContext.InteractionId.create(InteractionId.WireId))
            using (var logScope = TraceTopics.Interactions.scope())
            {
                TraceTopics.Interactions.status("Invoked.");
                try
                {
                    PlayDigitsImpl(asyncState._StringValue);
                }
                catch (Exception e)
                {
                    TraceTopics.Interactions.exception(e);
                    throw;
                }
            }
        }

        /// <summary>
        /// Builds the completion args from the tracker's result: the error from the perform step,
        /// the cancelled flag, and the caller's userState.
        /// </summary>
        private void PlayDigitsAsyncCompleted(AsyncCallInteractionState asyncState)
        {
            using (TraceContext.SessionIdFromSession(InteractionsManager.Session))
            using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
            using (TraceContext.InteractionId.create(InteractionId.WireId))
            {
                var e = new AsyncCompletedEventArgs(asyncState.Exception, asyncState.Cancelled,
                    asyncState.UserState);
                // Raised through SafeRaise with the interactions trace topic, so a throwing or
                // null callback is left to that helper rather than raised straight from here.
                EventHelper.SafeRaise(asyncState._CompletedCallback, this, e, TraceTopics.Interactions);
            }
        }

        #endregion

        #region PlayWaveAudio

        /// <summary>
        /// Plays wave files (.wav) to the various parties involved in a call.
        /// </summary>
        /// <param name="fileName">Wave file to be played.</param>
        /// <param name="isRemoteFile">If the wave file is on the server machine, set this to <b>true</b>, else set it to <b>false</b> to upload the file.</param>
        /// <param name="enableDigits">To enable DTMF digit input while playing the wave file, set to <b>true</b>, else set to <b>false</b>.</param>
        /// <exception cref="ArgumentNullException">Thrown if <paramref name="fileName"/> is null.</exception>
        /// <exception cref="ArgumentException">Thrown if <paramref name="fileName"/> is empty, or if <paramref name="isRemoteFile"/> is set to
        /// <b>false</b> and <paramref name="fileName"/> could not be found on the local machine.</exception>
        public void PlayWaveAudio(String fileName, Boolean isRemoteFile, Boolean enableDigits)
        {
            // Same trace context and log scope as the other synchronous calls on this interaction.
            using (TraceContext.SessionIdFromSession(InteractionsManager.Session))
            using (TraceContext.InteractionId.create(InteractionId.WireId))
            using (var logScope = TraceTopics.Interactions.scope())
            {
                TraceTopics.Interactions.status("Invoked. fileName={}, isRemoteFile={}, enableDigits={}",
                    fileName, isRemoteFile, enableDigits);

                try
                {
                    Guard.ArgumentNotNull(fileName, "fileName");

                    if (fileName.Length == 0)
                        throw new ArgumentException(Localization.LoadString(InteractionsManager.Session, "FILENAME_NOT_SPECIFIED_ERROR"), "fileName");

                    // The local-file check runs only when an upload will happen; remote names are
                    // not checked here, since only the server can resolve them.
                    if (!isRemoteFile && !File.Exists(fileName))
                        throw new ArgumentException(Localization.LoadString(InteractionsManager.Session, "LOCAL_FILE_NOT_FOUND_ERROR"), "fileName");

                    // The upload, when one is needed, runs on the calling thread inside this call,
                    // so it blocks for as long as the file takes to send.
                    PlayWaveAudioImpl(fileName, isRemoteFile, enableDigits);
                }
                catch (Exception e)
                {
                    TraceTopics.Interactions.exception(e);
                    throw;
                }
            }
        }

        /// <summary>
        /// Asynchronously plays wave files (.wav) to the various parties involved in a call, and invokes
        /// <paramref name="completedCallback"/> when the operation has completed.
        /// </summary>
        /// <param name="fileName">Wave file to be played.</param>
        /// <param name="isRemoteFile">If the wave file is on the server machine, set this to <b>true</b>, else set it to <b>false</b> to upload the file.</param>
        /// <param name="enableDigits">To enable DTMF digit input while playing the wave file, set to <b>true</b>, else set to <b>false</b>.</param>
        /// <param name="completedCallback">A method to invoke when PlayWaveAudioAsync has completed.</param>
        /// <param name="userState">A user-defined object that will be passed to the callback.</param>
        /// <exception cref="ArgumentNullException">Thrown if <paramref name="fileName"/> is null.</exception>
        /// <exception cref="ArgumentException">Thrown if <paramref name="fileName"/> is empty, or if <paramref name="isRemoteFile"/> is set to
        /// <b>false</b> and <paramref name="fileName"/> could not be found on the local machine.</exception>
        public void PlayWaveAudioAsync(String fileName, Boolean isRemoteFile, Boolean enableDigits,
            AsyncCompletedEventHandler completedCallback, object userState)
        {
            // Task id is created first so the validation logs below already carry it.
            long taskId = _AsyncTaskTracker.CreateTaskId();
            using (TraceContext.SessionIdFromSession(InteractionsManager.Session))
            using (TraceContext.IceLibTaskId.create(taskId))
            using (TraceContext.InteractionId.create(InteractionId.WireId))
            {
                TraceTopics.Interactions.status("Invoked. fileName={}, isRemoteFile={}, enableDigits={}",
                    fileName, isRemoteFile, enableDigits);

                try
                {
                    Guard.ArgumentNotNull(fileName, "fileName");

                    if (fileName.Length == 0)
                        throw new ArgumentException(Localization.LoadString(InteractionsManager.Session, "FILENAME_NOT_SPECIFIED_ERROR"), "fileName");

                    // The file's existence is checked now on the caller's thread; the upload
                    // itself runs later on the worker, so a file removed in between fails there
                    // and is reported through the callback.
                    if (!isRemoteFile && !File.Exists(fileName))
                        throw new ArgumentException(Localization.LoadString(InteractionsManager.Session, "LOCAL_FILE_NOT_FOUND_ERROR"), "fileName");

                    // Argument order here matches the fields PlayWaveAudioAsyncPerformTask reads
                    // back: string, then isRemoteFile, then enableDigits.
                    var asyncState = new AsyncCallInteractionState(fileName, isRemoteFile, enableDigits, taskId,
                        completedCallback, userState);
                    _AsyncTaskTracker.PerformTask(asyncState, PlayWaveAudioAsyncPerformTask, PlayWaveAudioAsyncCompleted);
                }
                catch (Exception e)
                {
                    TraceTopics.Interactions.exception(e);
                    throw;
                }
            }
        }

        private void PlayWaveAudioAsyncPerformTask(AsyncCallInteractionState asyncState)
        {
            using (TraceContext.SessionIdFromSession(InteractionsManager.Session))
            using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
            using (TraceContext.InteractionId.create(InteractionId.WireId))
            using (var logScope = TraceTopics.Interactions.scope())
            {
                TraceTopics.Interactions.status("Invoked.");
                try
                {
                    // _BooleanValue is isRemoteFile and _BooleanValue2 is enableDigits, in the
                    // order the Impl method takes them.
                    PlayWaveAudioImpl(asyncState._StringValue, asyncState._BooleanValue, asyncState._BooleanValue2);
                }
                catch (Exception e)
                {
                    TraceTopics.Interactions.exception(e);
                    throw;
                }
            }
        }

        /// <summary>
        /// Same completion pattern as the other async operations.
        /// </summary>
        private void PlayWaveAudioAsyncCompleted(AsyncCallInteractionState asyncState)
        {
            using (TraceContext.SessionIdFromSession(InteractionsManager.Session))
            using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
            using (TraceContext.InteractionId.create(InteractionId.WireId))
            {
                var e = new AsyncCompletedEventArgs(asyncState.Exception, asyncState.Cancelled,
                    asyncState.UserState);
                EventHelper.SafeRaise(asyncState._CompletedCallback, this, e, TraceTopics.Interactions);
            }
        }

        #endregion

        #region StopAllWaveAudio

        /// <summary>
        /// Stops all playing wave files (.wav) in the call interaction.
        /// </summary>
        /// @htmlonly
        ///     <span class="code-header">[IceLib - C#]</span>
        ///     <div class="alternativeContent">
        ///         <div class="alternativeContent">
        ///             <pre class="code">
        ///                 <span class="code_no">
        /// <span class="code-comment">// Place the call and start playing a wav file.</span>
        /// string wavefile = @<span class="string">"c:\path\something\"</span> + TestUtilities.RandomPhrase + <span class="string">".wav"</span>;
        /// TestUtilities.CreateWaveFile(wavefile);
        ///
        /// PredefinedObjects.TestRtf.AddText(<span class="code-keyword">string</span>.Format(<span class="string">"Beginning playing the file: {0}\n"</span>, wavefile));
        /// CallInteractionParameters parms = new CallInteractionParameters(PredefinedObjects.NominalTestPhoneNumber, <span class="code-keyword">CallMadeStage</span>.Completed);
        /// CallInteraction call = new CallInteraction(PredefinedObjects.InteractionsManager, parms);
        /// call.PlayWaveAudio(wavefile, false, false);
        /// <span class="code-comment">// Wait a little bit to play some of the file.</span>
        /// Thread.Sleep(1000);
        /// PredefinedObjects.TestRtf.AddText(<span class="code-keyword">string</span>.Format(<span class="string">"Stopping playing the file: {0}\n"</span>, wavefile));
        /// <span class="code-comment">// Stop playing the wav file.</span>
        /// call.StopAllWaveAudio();
        /// call.Disconnect(<span class="code-keyword">DisconnectType</span>.Normal);
        ///                 </span>
        ///             </pre>
        ///         </div>
        ///         <span class="code-caption">[IceLib - Visual Basic .NET]</span>
        ///         <div class="alternativeContent">
        ///             <pre class="code">
        ///                 <span class="code_no">
        /// <span class="code-comment">' Place the call and start playing a wav file.</span>
        /// Dim wavefile As String = "c:\path\something\" + TestUtilities.RandomPhrase + ".wav"
        /// TestUtilities.CreateWaveFile(wavefile)
        /// PredefinedObjects.TestRtf.AddText(String.Format("Beginning playing the file: {0}" + _
        ///     ControlChars.Lf, wavefile))
        /// Dim parms As CallInteractionParameters = New CallInteractionParameters(PredefinedObjects.NominalTestPhoneNumber, <span class="code-keyword">CallMadeStage</span>.Completed)
        /// Dim call As CallInteraction = New CallInteraction(PredefinedObjects.InteractionsManager, parms)
        /// call.PlayWaveAudio(wavefile, False, False)
        /// <span class="code-comment">' Wait a little bit to play some of the file.</span>
        /// System.Threading.Thread.Sleep(1000)
        /// PredefinedObjects.TestRtf.AddText(String.Format("Stopping playing the file: {0}" + ControlChars.Lf, wavefile))
        /// <span class="code-comment">' Stop playing the wav file.</span>
        /// call.StopAllWaveAudio()
        /// call.Disconnect(<span class="code-keyword">DisconnectType</span>.Normal)
        ///                 </span>
        ///             </pre>
        ///         </div>
        ///     </div>
        /// @endhtmlonly
        public void StopAllWaveAudio()
        {
            using (TraceContext.SessionIdFromSession(InteractionsManager.Session))
            using (TraceContext.InteractionId.create(InteractionId.WireId))
            using (var logScope = TraceTopics.Interactions.scope())
            {
                TraceTopics.Interactions.status("Invoked.");
                try
                {
                    // No argument checks are needed; the request carries only this interaction's
                    // id.
                    StopAllWaveAudioImpl();
                }
                catch (Exception e)
                {
                    TraceTopics.Interactions.exception(e);
                    throw;
                }
            }
        }

        /// <summary>
        /// Asynchronously stops all playing wave files (.wav).
        /// </summary>
        /// <param name="completedCallback">A method to invoke when StopAllWaveAudioAsync has completed.</param>
        /// <param name="userState">A user-defined object that will be passed to the callback.</param>
        public void StopAllWaveAudioAsync(AsyncCompletedEventHandler completedCallback, object userState)
        {
            // Same async pattern as the other operations, with nothing to validate before the
            // hand-off.
            long taskId = _AsyncTaskTracker.CreateTaskId();
            using (TraceContext.SessionIdFromSession(InteractionsManager.Session))
            using (TraceContext.IceLibTaskId.create(taskId))
            using (TraceContext.InteractionId.create(InteractionId.WireId))
            {
                TraceTopics.Interactions.status("Invoked.");
                try
                {
                    // Create state for the asynchronous call.
                    var asyncState = new AsyncCallInteractionState(taskId, completedCallback, userState);
                    _AsyncTaskTracker.PerformTask(asyncState, StopAllWaveAudioAsyncPerformTask, StopAllWaveAudioAsyncCompleted);
                }
                catch (Exception e)
                {
                    TraceTopics.Interactions.exception(e);
                    throw;
                }
            }
        }

        private void StopAllWaveAudioAsyncPerformTask(AsyncCallInteractionState asyncState)
        {
            using (TraceContext.SessionIdFromSession(InteractionsManager.Session))
            using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
            using (TraceContext.InteractionId.create(InteractionId.WireId))
            using (var logScope = TraceTopics.Interactions.scope())
            {
                TraceTopics.Interactions.status("Invoked.");
                try
                {
                    StopAllWaveAudioImpl();
                }
                catch (Exception e)
                {
                    TraceTopics.Interactions.exception(e);
                    throw;
                }
            }
        }

        private void StopAllWaveAudioAsyncCompleted(AsyncCallInteractionState asyncState)
        {
            using (TraceContext.SessionIdFromSession(InteractionsManager.Session))
            using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
            using (TraceContext.InteractionId.create(InteractionId.WireId))
            {
                var e = new AsyncCompletedEventArgs(asyncState.Exception, asyncState.Cancelled,
                    asyncState.UserState);
                EventHelper.SafeRaise(asyncState._CompletedCallback, this, e, TraceTopics.Interactions);
            }
        }

        #endregion

        /// <summary>
        /// Backing delegate for PlayWaveAudioComplete; it is changed only inside the synchronized
        /// add and remove accessors.
        /// </summary>
        private EventHandler _PlayWaveAudioComplete;

        /// <summary>
        /// Occurs when the playing of all wave audio completes.
        /// </summary>
        /// @htmlonly
        ///     <span class="code-header">[IceLib - C#]</span>
        ///     <div class="alternativeContent">
        ///         <div class="alternativeContent">
        ///             <pre class="code">
        ///                 <span class="code_no">
        /// PredefinedObjects.TestRtf.AddText(<span class="string">"Create a call interaction with the test's extension.\n"</span>);
        /// CallInteractionParameters parms = new CallInteractionParameters(PredefinedObjects.NominalTestPhoneNumber, <span class="code-keyword">CallMadeStage</span>.Completed);
        /// CallInteraction call = new CallInteraction(PredefinedObjects.InteractionsManager, parms);
        /// <span class="code-comment">// First signup for the event.</span>
        /// call.PlayWaveAudioComplete += new EventHandler(this.PlayWaveAudioComplete);
        /// PredefinedObjects.TestRtf.AddText(<span class="string">"Play a random wav file.\n"</span>);
        /// string wavefile = @<span class="string">"c:\path\something\"</span> + TestUtilities.RandomPhrase + <span class="string">".wav"</span>;
        /// TestUtilities.CreateWaveFile(wavefile);
        /// call.PlayWaveAudio(wavefile, false, false);
        /// <span class="code-comment">// Wait for the event.</span>
        /// PredefinedObjects.TestRtf.AddText(<span class="string">"Waiting for the event to happen...\n"</span>);
        /// if (false == _PlayWaveAudioAttributeChanged.WaitOne(TestUtilities.TestStepTimeout, false))
        /// {
        ///     PredefinedObjects.TestRtf.AddText(<span class="string">"Timeout occurred waiting to be notified of the event being set.\n\n"</span>);
        /// }
        /// call.Disconnect(<span class="code-keyword">DisconnectType</span>.Normal);
        ///                 </span>
        ///             </pre>
        ///         </div>
        ///         <span class="code-caption">[IceLib - Visual Basic .NET]</span>
        ///         <div class="alternativeContent">
        ///             <pre class="code">
        ///                 <span class="code_no">
        /// PredefinedObjects.TestRtf.AddText("Create a call interaction with the test's extension." + _
        ///     ControlChars.Lf)
        /// Dim parms As CallInteractionParameters = New CallInteractionParameters (PredefinedObjects.NominalTestPhoneNumber, <span class="code-keyword">CallMadeStage</span>.Completed)
        /// Dim call As CallInteraction = New CallInteraction(PredefinedObjects.InteractionsManager, parms)
        /// <span class="code-comment">' First signup for the event.</span>
        /// call.PlayWaveAudioComplete += New EventHandler(Me.PlayWaveAudioComplete)
        /// PredefinedObjects.TestRtf.AddText("Play a random wav file." + ControlChars.Lf)
        /// Dim wavefile As String = "c:\path\something\" + TestUtilities.RandomPhrase + ".wav"
        /// TestUtilities.CreateWaveFile(wavefile)
        /// call.PlayWaveAudio(wavefile, False, False)
        /// <span class="code-comment">' Wait for the event.</span>
        /// PredefinedObjects.TestRtf.AddText("Waiting for the event to happen...")
        /// If False = _PlayWaveAudioAttributeChanged.WaitOne(TestUtilities.TestStepTimeout, False) Then
        ///     PredefinedObjects.TestRtf.AddText("Timeout occurred waiting to be notified of the event being set.
        ///
        ///")
        /// End If
        /// call.Disconnect(<span class="code-keyword">DisconnectType</span>.Normal)
        ///                 </span>
        ///             </pre>
        ///         </div>
        ///     </div>
        /// @endhtmlonly
		public event EventHandler PlayWaveAudioComplete
		{
			// Synchronized locks this instance, so adds and removes from several threads cannot
			// lose a handler; raising the event reads the field without that lock.
			[MethodImpl(MethodImplOptions.Synchronized)]
			add { _PlayWaveAudioComplete += value; }
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove { _PlayWaveAudioComplete -= value; }
		}

        /// <summary>
        /// Raised for a playback-complete notice on this call; remoteFileName is not used, so
        /// handlers cannot tell which file finished.
        /// </summary>
        internal void OnPlayWaveAudioComplete(String remoteFileName)
        {
            using (TraceContext.SessionIdFromSession(InteractionsManager.Session))
            using (TraceContext.InteractionId.create(InteractionId.WireId))
            using (var logScope = TraceTopics.Interactions.scope())
            {
                try
                {
                    // Null check keeps a raise with no subscribers from throwing. The field is
                    // read twice, so a handler removed between the check and the call could still
                    // leave it null.
                    if (_PlayWaveAudioComplete != null)
                        _PlayWaveAudioComplete(this, EventArgs.Empty);
                }
                catch (Exception e)
                {
                    // Handler exceptions are logged and swallowed, unlike the public methods, so
                    // one failing subscriber cannot break whoever raised this notification.
                    TraceTopics.Interactions.exception(e);
                }
            }
        }
        #endregion
    }
}

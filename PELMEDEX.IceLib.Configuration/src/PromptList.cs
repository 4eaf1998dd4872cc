/*
 * Holds the prompts of one prompt type, keyed by id. They are loaded from a server message whose
 * payload starts with a count followed by each prompt's fields. Create makes prompts without
 * adding them here. Delete asks the server to remove a prompt, while RemovePrompt drops one
 * locally. Watching registers the list with the configuration manager for its type, and
 * OnListContentsChanged raises ListContentsChanged to subscribers.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Runtime.CompilerServices;
using PELMEDEX.IceLib.Connection;
using PELMEDEX.IceLib.Internal;
using PELMEDEX.ThinBridge;

namespace PELMEDEX.IceLib.Configuration
{
    internal class PromptList
    {
        #region Private Data

        /// <summary>
        /// Passed along when raising ListContentsChanged and written into the trace entries for
        /// watch failures.
        /// </summary>
        internal InstanceId _InstanceId = new InstanceId();
        /// <summary>
        /// Keyed by prompt id; a later entry with the same id replaces the earlier one.
        /// </summary>
        private readonly Dictionary<string, Prompt> _Prompts = new Dictionary<string, Prompt>();

        private ConfigurationManager _ConfigurationManager;
        private PromptType _PromptType;

        #endregion

        private PromptList()
        {
        }

        /// <summary>
        /// Reads the count, then builds each prompt from the same message, so each Prompt
        /// constructor consumes the next four strings. The type is set afterward because the
        /// message does not carry it. Example: a count of 2 reads eight strings after the count.
        /// </summary>
        internal PromptList(ConfigurationManager configurationManager, PromptType promptType, Message msg)
        {
            ConfigurationManager = configurationManager;
            PromptType = promptType;

            NotifierReader reader = msg.Payload.Reader;
            {
                int size = reader.ReadInt32();
                for (int i = 0; i < size; ++i)
                {
                    var item = new Prompt(configurationManager, msg);
                    item.PromptType = promptType;
                    this[item.Id] = item;
                }
            }
        }

        #region Public Properties

        public ConfigurationManager ConfigurationManager
        {
            get { return _ConfigurationManager; }
            internal set { _ConfigurationManager = value; }
        }

        public PromptType PromptType
        {
            get { return (_PromptType); }
            internal set { _PromptType = value; }
        }

        /// <summary>
        /// Returns a read-only snapshot copied from the dictionary, so later changes to the list do
        /// not appear in it.
        /// </summary>
        public ReadOnlyCollection<Prompt> GetList()
        {
            var list = new List<Prompt>(_Prompts.Values);
            return (list.AsReadOnly());
        }

        public Prompt this[string id]
        {
            get
            {
                Guard.ArgumentNotNullOrEmptyString(id, "id");
                // An id that is not present throws KeyNotFoundException from the dictionary.
                return (_Prompts[id]);
            }

            internal set
            {
                Guard.ArgumentNotNullOrEmptyString(id, "id");
                // Adds a new entry or replaces the existing one.
                _Prompts[id] = value;
            }
        }

        /// <summary>
        /// Drops a prompt that the server reports deleted.
        /// </summary>
        internal void RemovePrompt(string id)
        {
            _Prompts.Remove(id);
        }
        #endregion

        #region Create / Delete

        /// <summary>
        /// Builds an unsaved prompt with a generated id, this list's type and Modified set. It is
        /// not stored in this list.
        /// </summary>
        public Prompt Create(string displayName, string description)
        {
            return new Prompt(ConfigurationManager)
                   {
                       DisplayName = displayName,
                       Description = description,
                       PromptType = PromptType,
                       Modified = true
                   };
        }

        /// <summary>
        /// Sends a Delete-mode request for promptId and throws on a non-zero error. It does not
        /// remove the entry from this list; RemovePrompt does that. The reply's trailing string is
        /// read and discarded.
        /// </summary>
        public void Delete(string promptId)
        {
            using (TraceContext.SessionIdFromSession(_ConfigurationManager.Session))
            {
                using (TraceTopics.Configuration.scope())
                {
                    try
                    {
                        TraceTopics.Configuration.status("Deleting Prompt. ID={}.", promptId);
                        _ConfigurationManager.Session.CheckSession();

                        // Send a message to the session manager to delete this prompt.

                        Message msg = _ConfigurationManager.Session.CreateMessage(Constants.kRecordPromptAudio);
                        msg.Payload.Writer.Write(Prompt.ToInternalPromptType(PromptType))
#pragma warning disable 618
                                          .Write((uint)PromptRecordMode.Delete)
#pragma warning restore 618
                                          .Write((int)AcdDbService.Change)
                                          .Write(promptId);

                        Message replyMsg = _ConfigurationManager.Session.SendMessageAndThrowIfError(msg);
                        int resultsCount = replyMsg.Payload.Reader.ReadInt32();
                        if (resultsCount != 1)
                        {
                            TraceTopics.Configuration.warning("Session Manager returned an unexpected number of prompts!");
                        }

                        int error;
                        string errorMsg;
                        StreamErrorInformation.ReadLastError(replyMsg.Payload.Reader, out error, out errorMsg, false);
                        if (error != 0)
                        {
                            throw (new IceLibException(errorMsg));
                        }

                        replyMsg.Payload.Reader.ReadString();
                    }
                    catch (Exception e)
                    {
                        TraceTopics.Configuration.exception(e);
                        throw;
                    }
                }
            }
        }
        #endregion


        #region Event Handling

        public event EventHandler ListContentsChanged;
        internal void OnListContentsChanged()
        {
            EventHelper.SafeRaise(ListContentsChanged, this, TraceTopics.Configuration, _InstanceId);
        }
        #endregion

        #region Watching

        public bool IsWatching { get; internal set; }

        /// <summary>
        /// Throws if already watching, and sets the flag only after the manager accepts the
        /// registration. Unlike the prompt-level watch methods, failures are rethrown after
        /// tracing.
        /// </summary>
        public void StartWatching()
        {
            using (TraceContext.SessionIdFromSession(ConfigurationManager.Session))
            {
                try
                {
                    if (IsWatching)
                    {
                        throw (new InvalidOperationException(CommonResourceStrings.ObjectAlreadyWatched()));
                    }

                    ConfigurationManager.Session.CheckSession();

                    // Start watching the prompt list for this query type

                    ConfigurationManager.StartWatchingPromptList(this, PromptType);
                    IsWatching = true;
                }
                catch (Exception e)
                {
                    TraceTopics.Configuration.exception(e, "InstanceId={}.", _InstanceId);
                    throw;
                }
            }
        }

        /// <summary>
        /// Stopping when not watching throws InvalidOperationException. The flag clears only after
        /// the manager call returns.
        /// </summary>
        public void StopWatching()
        {
            using (TraceContext.SessionIdFromSession(ConfigurationManager.Session))
            {
                try
                {
                    if (IsWatching == false)
                    {
                        throw (new InvalidOperationException(CommonResourceStrings.ObjectNotWatched()));
                    }

                    // Stop watching the query type

                    ConfigurationManager.StopWatchingPromptList(this, PromptType);
                    IsWatching = false;
                }
                catch (Exception e)
                {
                    TraceTopics.Configuration.exception(e, "InstanceId={}.", _InstanceId);
                    throw;
                }
            }
        }
        #endregion
    }
}

using System;
using System.Collections.Generic;
using System.Collections;
using PELMEDEX.IceLib.Connection;
using PELMEDEX.IceLib.Internal;
using PELMEDEX.ThinBridge;
using System.Collections.ObjectModel;

namespace PELMEDEX.IceLib.People
{
	/// <summary>
	/// Provides access to a user's business unit/workgroup activation.
	/// </summary>
	public class UserWorkgroupActivation
	{
		private readonly UserWorkgroupActivationCache _UserWorkgroupActivationCache;

		/// <summary>
		/// Private, so instances only come from a cache entry through GetWrapperObject.
		/// </summary>
		private UserWorkgroupActivation()
		{
			// Not permitted to use this constructor.
		}

		internal UserWorkgroupActivation(UserWorkgroupActivationCache userWorkgroupActivationCache)
		{
			_UserWorkgroupActivationCache = userWorkgroupActivationCache;
		}

		/// <summary>
		/// The wrapper has no state of its own; every property reads the live cache entry, so
		/// merges show through existing wrappers.
		/// </summary>
		internal UserWorkgroupActivationCache UserWorkgroupActivationCache { get { return _UserWorkgroupActivationCache; } }

		/// <summary>
		/// Gets the user ID of the user.
		/// </summary>
		public string UserId { get { return _UserWorkgroupActivationCache.UserId; } }

		/// <summary>
		/// Gets the workgroup name.
		/// </summary>
		public string Workgroup { get { return _UserWorkgroupActivationCache.Workgroup; } }

		/// <summary>
		/// Gets a value indicating if the workgroup is active for the user.
		/// </summary>
		public bool IsActive { get { return _UserWorkgroupActivationCache.IsActive; } }

		/// <summary>
		/// Retrieves the list of workgroups from the server.
		/// </summary>
		/// <param name="peopleManager">The <see cref="PeopleManager"/> used to retrieve the workgroups.</param>
		/// <returns>The list of workgroups.</returns>
		public static ReadOnlyCollection<string> GetUserWorkgroups(PeopleManager peopleManager)
		{

			using (TraceTopics.People.scope())
			{
				try
				{
					peopleManager.Session.CheckSession();
					Message requestMessage = peopleManager.Session.CreateMessage(InternalThinManagerEventIds.eThinManagerReq_GetUserSettings);
					requestMessage.Payload.Writer.Write(new string[] { "Workgroups" });
					Message responseMessage = peopleManager.Session.SendMessageAndThrowIfError(requestMessage);
					NotifierReader reader = responseMessage.Payload.Reader;
					// Reads past a leading number and a string in the reply to get to the
					// workgroup name list. For the single requested "Workgroups" key, only that
					// list is returned.
					reader.ReadUInt32();
					reader.ReadString();
					return Array.AsReadOnly(reader.ReadStrings());
				}
				catch (Exception exception)
				{
					TraceTopics.People.exception(exception);
					throw;
				}
			}
		}

		/// <summary>
		/// Gets the <see cref="UserWorkgroupActivation"/>s based on the <paramref name="workgroups"/>.
		/// </summary>
		/// <param name="peopleManager">The people manager being used.</param>
		/// <param name="workgroups">The collection of workgroups <see cref="ICollection"/>.</param>
		/// <returns>The collection of <see cref="bool"/>s as activation values.</returns>
		/// <remarks>This method returns values from the cache and not via a request to the server.</remarks>
		public static ReadOnlyCollection<bool> GetUserWorkgroupActivations(PeopleManager peopleManager, ICollection<string> workgroups)
		{
			using (TraceTopics.People.scope())
			{
				try
				{
					// The result is in the same order as the workgroups passed in, with one
					// activation per workgroup. It is read from the cache without asking the
					// server.
					var workgroupArray = new string[workgroups.Count];
					workgroups.CopyTo(workgroupArray, 0);
					bool[] activations;
					peopleManager.UserWorkgroupActivationListCache.GetUserWorkgroupActivations(workgroupArray, out activations);
					return Array.AsReadOnly(activations);
				}
				catch (Exception exception)
				{
					TraceTopics.People.exception(exception);
					throw;
				}
			}
		}

		/// <summary>
		/// Gets all the activations for a user.
		/// </summary>
		/// <param name="peopleManager"><see cref="PeopleManager"/> instance.</param>
		/// <param name="userId">The ID of the user.</param>
		/// <returns>Activated and non activated workgroups.</returns>
		public static ReadOnlyCollection<UserWorkgroupActivation> GetActivationsForUser(PeopleManager peopleManager, string userId)
		{
			using (TraceTopics.People.scope())
			{
				try
				{
					Guard.ArgumentNotNullOrEmptyString(userId, "userId");
					Guard.ArgumentNotNull(peopleManager, "peopleManager");

					// Active entries come first, then inactive ones, matching the order of the two
					// counted lists in the reply.
					List<UserWorkgroupActivation> user = new List<UserWorkgroupActivation>();

					// Build message
					peopleManager.Session.CheckSession();
					Message requestMessage = peopleManager.Session.CreateMessage(InternalThinManagerEventIds.eThinManagerReq_QueryUserWorkgroupsActivation);
					requestMessage.Payload.Writer.Write(userId);

					// Send, wait for response, and grab payload.
					Message responseMessage = peopleManager.Session.SendMessageAndThrowIfError(requestMessage);
					NotifierReader reader = responseMessage.Payload.Reader;

					// Active workgroups
					int activeCount = reader.ReadInt32();
					for (int index = 0; index < activeCount; index++)
					{
						UserWorkgroupActivationCache cache= new UserWorkgroupActivationCache();
						cache.UserId = userId;
						cache.Workgroup = reader.ReadString();
						cache.IsActive = true;
						user.Add(cache.GetWrapperObject());
					}

					// Non-active workgroups.
					activeCount = reader.ReadInt32();
					for (int index = 0; index < activeCount; index++)
					{
						UserWorkgroupActivationCache cache = new UserWorkgroupActivationCache();
						cache.UserId = userId;
						cache.Workgroup = reader.ReadString();
						cache.IsActive = false;
						user.Add(cache.GetWrapperObject());
					}

					// Convert to read-only
					return user.AsReadOnly();
				}
				catch (Exception exception)
				{
					TraceTopics.People.exception(exception);
					throw;
				}
			}
		}
	}

	/// <summary>
	/// One cache entry per user and workgroup. The workgroup name serves as its identity, and the
	/// other fields can be merged.
	/// </summary>
	internal class UserWorkgroupActivationCache : IWatchedObjectHelper<UserWorkgroupActivation, UserWorkgroupActivationProperty>
	{
		/// <summary>
		/// Gets or sets the user ID.
		/// </summary>
		public string UserId
		{
			get;set;
		}
		/// <summary>
		/// Gets or sets the workgroup name.
		/// </summary>
		public string Workgroup
		{
			get;
			set;
		}
		/// <summary>
		/// Gets or sets a value indicating whether the workgroup is active for the user.
		/// </summary>
		public bool IsActive
		{
			get;
			set;
		}

		/// <summary>
		/// Gets the wrapper object for the user activation.
		/// </summary>
		/// <returns>The user activation wrapper object</returns>
		public UserWorkgroupActivation GetWrapperObject()
		{
			return new UserWorkgroupActivation(this);
		}

		/// <summary>
		/// Helper merge function.
		/// This function should merge the collection over what ever is being merged
		/// over and determine what values are different and hence what events need to fire.
		/// </summary>
		/// <param name="newObject">The new object whose values are to be merged.</param>
		/// <returns>A list of what has changed to indicate what events should fire or null.</returns>
		public List<UserWorkgroupActivationProperty> HelperMergeDiff(object newObject)
		{
			using (TraceTopics.People.scope())
			{
				try
				{
					UserWorkgroupActivationCache userWorkgroup = (UserWorkgroupActivationCache)newObject;

					//Make sure the workgroup name is the same
					if (string.Compare(userWorkgroup.Workgroup, Workgroup, true) != 0)
					{
						TraceTopics.People.status("Workgroup names do not line up!  Expected '{0}', but got '{1}'.", Workgroup, userWorkgroup.Workgroup);
						return null;
					}

					// Workgroup is never reported as changed, because a match on it is required
					// above.
					List<UserWorkgroupActivationProperty> diff = new List<UserWorkgroupActivationProperty>(4);

					//Check each value and merge onto current values

					//UserId
					if (UserId != userWorkgroup.UserId)
					{
						diff.Add(UserWorkgroupActivationProperty.UserId);
						UserId = userWorkgroup.UserId;
					}

					//IsActive
					if (IsActive != userWorkgroup.IsActive)
					{
						diff.Add(UserWorkgroupActivationProperty.IsActive);
						IsActive = userWorkgroup.IsActive;
					}

					return diff;
				}
				catch (Exception exception)
				{
					TraceTopics.People.exception(exception);
					throw;
				}
			}
		}
	}
}

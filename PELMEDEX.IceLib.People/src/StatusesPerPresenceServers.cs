/*
 * Indexes user status caches first by presence server name and then by user ID, both ignoring
 * case. This lets every status from one server be flagged together. StatusesPerPresenceServers
 * creates a server's container on the first AddStatus for it, and each container guards its
 * dictionary with its own lock.
 */
using System;
using System.Collections.Generic;

namespace PELMEDEX.IceLib.People
{
	internal class StatusesPerPresenceServer
	{
		private readonly Dictionary<string, UserStatusCache> _Statuses = new Dictionary<string, UserStatusCache>(StringComparer.OrdinalIgnoreCase);

		public void RemoveStatus(string userId)
		{
			lock (_Statuses) {
				_Statuses.Remove(userId);
			}
		}

		/// <summary>
		/// The first cache added for a user ID stays; later adds with the same ID are ignored
		/// rather than replacing it.
		/// </summary>
		public void AddStatus(string userId, UserStatusCache cache)
		{
			lock (_Statuses) {
				if (!_Statuses.ContainsKey(userId)) {
					_Statuses.Add(userId, cache);
				}
			}
		}

		/// <summary>
		/// Every cache on this server gets the same IsStale value.
		/// </summary>
		public void UpdatePresenceState(bool up)
		{
			lock (_Statuses) {
				foreach (KeyValuePair<string, UserStatusCache> statusCache in _Statuses) {
					statusCache.Value.IsStale = up;
				}
			}
		}

		public bool Contains(string userId)
		{
			bool result;
			lock (_Statuses) {
				result = _Statuses.ContainsKey(userId);
			}
			return result;
		}
	}

	internal class StatusesPerPresenceServers
	{
		private readonly Dictionary<string, StatusesPerPresenceServer> _Servers = new Dictionary<string, StatusesPerPresenceServer>(StringComparer.OrdinalIgnoreCase);

		/// <summary>
		/// An unknown server name does nothing, and a server's container remains even after its
		/// last user is removed.
		/// </summary>
		public void RemoveStatus(string serverName, string userId)
		{
			StatusesPerPresenceServer container;
			lock (_Servers) {
				if (_Servers.TryGetValue(serverName, out container)) {
					container.RemoveStatus(userId);
				}
			}
		}

		/// <summary>
		/// Returns null for a server that has never had a status added.
		/// </summary>
		public StatusesPerPresenceServer GetStatusesPerServer(string serverName)
		{
			lock (_Servers) {
				StatusesPerPresenceServer statusesPerServer;
				if (_Servers.TryGetValue(serverName, out statusesPerServer)) {
					return statusesPerServer;
				}
				return null;
			}
		}

		public void AddStatus(string serverName, UserStatusCache cache)
		{
			lock (_Servers) {
				StatusesPerPresenceServer container;
				if (_Servers.TryGetValue(serverName, out container)) {
					container.AddStatus(cache.UserId, cache);
				} else {
					container = new StatusesPerPresenceServer();
					container.AddStatus(cache.UserId, cache);
					_Servers.Add(serverName, container);
				}
			}
		}
	}
}

using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Threading;
using System.Transactions;
using PELMEDEX.Properties;

namespace PELMEDEX.Data
{
	/// <summary>
	/// Allows you to create a scope for the current ambient DbConnection for a particular unit
	/// of work. This allows your DAL code to remove all instances of holding onto DbConnections
	/// in class variables and passing around a single DbConnection object. This cannot only help to reduce coding
	/// in your DAL code, but it can also increase the performance of distributed transactions by using the same DbConnection
	/// for all of the DAL operations within a scope. This greatly reduces the chances for distributed transactions to be promoted which
	/// is a highly undesired effect.
	/// </summary>
	public sealed class DbConnectionScope : IDisposable
	{
		/// <summary>
		/// Thread level accessor to the current DbConnectionScope object (if there is one).
		/// </summary>
		[ThreadStatic()]
		private static DbConnectionScope _currentScope = null;

		/// <summary>
		/// Our "null" key used to maintain a collection of DbConnections
		/// </summary>
		private static object _nullKey = new object();

		/// <summary>
		/// A static access to the current DbConnectionScope. This returns null if no ambient DbConnectionScope is present.
		/// </summary>
		public static DbConnectionScope Current
		{
			get { return _currentScope; }
		}

		/// <summary>
		/// Creates a new Required instance of DbConnectionScope
		/// </summary>
		public DbConnectionScope()
			: this(DbConnectionScopeOption.Required)
		{
		}

		/// <summary>
		/// Creates a new DbConnectionScope with the specified level of DbConnectionScopeOption
		/// </summary>
		/// <param name="option">The level of scope to start.</param>
		public DbConnectionScope(DbConnectionScopeOption option)
		{
			// The scope starts out as disposed, so a Required scope nested inside an existing one
			// is a no-op. Its methods throw ObjectDisposedException, and Dispose does nothing.
			_isDisposed = true; // Default the Disposed state and only set it to false when we successfully create a new scope

			bool doNewScope;
			bool suppressActiveScopes;

			// See what level of scope we should start.
			switch (option)
			{
				case DbConnectionScopeOption.Required:
					// If there is no ambient DbConnectionScope, create a new one. Otherwise,
					//    do nothing.
					if (_currentScope == null)
					{
						doNewScope = true;
						suppressActiveScopes = false;
					}
					else
					{
						doNewScope = false;
						suppressActiveScopes = false;
					}
					break;
				case DbConnectionScopeOption.RequiresNew:
					// Create a new ambient DbConnectionScope in either case
					doNewScope = true;
					suppressActiveScopes = false;
					break;
				case DbConnectionScopeOption.Suppress:
					// Create a new scope after which, there will be no ambient DbConnectionScopes and
					//    new connections will be created on the fly as needed
					doNewScope = true;
					suppressActiveScopes = true;
					break;
				default:
					// Only the three defined options are accepted.
					throw new ArgumentOutOfRangeException("option");
			}

			// Create a new scope if appropriate (see the switch above)
			if (doNewScope)
			{
				// The prior scope is kept even for Suppress, which lets searchPriorScopes lookups
				// and Dispose reach the outer scope again.
				_connections = new Dictionary<object, DbConnection>();
				_priorScope = _currentScope;
				_isDisposed = false;

				if (suppressActiveScopes)
				{
					// Under Suppress, Current reads null until this scope is disposed, while this
					// instance still works as its own scope.
					_currentScope = null;
					_suppressesActiveScopes = true;
				}
				else
				{
					_currentScope = this;
				}
			}

		}

		/// <summary>
		/// Creates a new DbConnectionScope and adds the specified DbConnection to the new scope.
		/// </summary>
		/// <param name="key">The key to identify the DbConnection by.</param>
		/// <param name="connection">The DbConnection to use.</param>
		public DbConnectionScope(object key, DbConnection connection): this()
		{
			// The connection is added to whichever scope this() started. If an ambient scope
			// already exists, that scope is a no-op, so this call throws ObjectDisposedException.
			AddConnection(key, connection);
		}

		/// <summary>
		/// Adds a given DbConnection to the scope
		/// </summary>
		/// <param name="key">The key for the connection to access it later</param>
		/// <param name="connection">The connection to add to the scope</param>
		public void AddConnection(object key, DbConnection connection)
		{
			CheckDisposed();

			// A null key maps to one shared sentinel object, because Dictionary does not accept
			// null keys.
			if (key == null) key = _nullKey;

			_connections[key] = connection;
		}

		/// <summary>
		/// Whether or not our scope contains a specific key.
		/// </summary>
		/// <param name="key">The key to check for</param>
		/// <returns>True if the key exists in our collection.</returns>
		public bool ContainsKey(object key)
		{
			CheckDisposed();

			if (key == null) key = _nullKey;

			return _connections.ContainsKey(key);
		}

		/// <summary>
		/// Unwinds the scope and any internal DbConnection objects
		/// </summary>
		public void Dispose()
		{
			// Whether or not we are in a Disposed state governs whether or not we need to
			//   do any more work.
			if (!IsDisposed)
			{
				// Only the active scope restores the ambient scope. A suppressing scope is not
				// Current, but restores it while the ambient scope is still suppressed.
				if (_currentScope == this || (_suppressesActiveScopes && _currentScope == null))
				{
					// This is the active scope, get the prior scope and clean up our DbConnection objects

					// The current scope could be suppressed, we need to get back an
					//   undisposed scope to return to as the current ambient scope
					DbConnectionScope scopeToMakeCurrent = _priorScope;
					// Prior scopes that are already disposed are skipped, so disposing out of
					// order never makes a dead scope ambient.
					while (scopeToMakeCurrent != null && scopeToMakeCurrent.IsDisposed == true)
					{
						scopeToMakeCurrent = scopeToMakeCurrent._priorScope;
					}
					_currentScope = scopeToMakeCurrent;
				}

				IDictionary<object, DbConnection> connections = _connections;
				_connections = null;

				// Unwind the DbConnection stuff
				// Without the ContextSensitive attribute or any automatic "enlistment" code,
				//   these connections are going to have to be cleaned up completely as opposed to checkin something with a
				//   DbConnectionProvider or some other type of manager.
				if (connections != null)
				{
					// Every connection held by this scope is closed and disposed, including those
					// passed in through AddConnection. Callers must not keep using them
					// afterwards.
					foreach (DbConnection connection in connections.Values)
					{
						connection.Close();
						connection.Dispose();
					}
				}

				// No more work for us to do in the future
				_isDisposed = true;
			}
		}

		/// <summary>
		/// Gets a DbConnection from the scope by key and optionally search prior scopes
		/// </summary>
		/// <param name="key">The key to lookup</param>
		/// <param name="searchPriorScopes">Whether or not to search actively suppressed scopes</param>
		/// <returns>The DbConnection object</returns>
		public DbConnection GetConnection(object key, bool searchPriorScopes)
		{
			CheckDisposed();

			DbConnection connection = null; // Initialize to be safe (even though this is not really needed)

			// Grab a reference to our "null" object if they pass a null key
			if (key == null) key = _nullKey;

			// Return the connection in the current scope first
			if (_connections.TryGetValue(key, out connection) == false)
			{
				// The search recurses through the prior scopes; a prior scope that is already
				// disposed throws ObjectDisposedException.
				if (searchPriorScopes == true && _priorScope != null)
				{
					// Search prior scopes if they chose to do so
					connection = _priorScope.GetConnection(key, searchPriorScopes);
				}
				else
				{
					// Otherwise this will throw a KeyNotFoundException
					connection = _connections[key];
				}
			}

			return connection;
		}

		/// <summary>
		/// Gets a DbConnection from the scope by key. This will not check prior scopes.
		/// </summary>
		/// <param name="key">The key to lookup</param>
		/// <returns>The DbConnection object</returns>
		public DbConnection GetConnection(object key)
		{
			return GetConnection(key, false);
		}

		/// <summary>
		/// Gets a DbConnection from the scope by creating a new DbConnection with the specified DbProviderFactory and connection string
		/// if there is not a connection in the current scope with the specified connection string as the key or optionally any in a prior
		/// suppressed scope. This will search prior scopes by default.
		/// </summary>
		/// <param name="factory">The DbProviderFactory to use to create a new DbConnection</param>
		/// <param name="connectionString">The connection string to use with the DbConnection and also the key to lookup any existing connection.</param>
		/// <returns>A DbConnection object from the current scope</returns>
		public DbConnection GetOpenConnection(DbProviderFactory factory, string connectionString)
		{
			return GetOpenConnection(factory, connectionString, true);
		}

		/// <summary>
		/// Gets a DbConnection from the scope by searching for a connection by the connection string as the key before building a new
		/// DbConnection object from the DbProviderFactory.
		/// </summary>
		/// <param name="factory">The DbProviderFactory to build a new DbConnection with if the connection does not already exist</param>
		/// <param name="connectionString">The connection string to both use to create the DbConnection and the connection key to lookup the DbConnection</param>
		/// <param name="searchPriorScopes">Whether or not to search prior scopes that may be actively suppressed</param>
		/// <returns>A DbConnection object from the current scope</returns>
		public DbConnection GetOpenConnection(DbProviderFactory factory, string connectionString, bool searchPriorScopes)
		{
			CheckDisposed();

			object key;
			// The connection string itself is the lookup key, so connections are reused only when
			// the strings match exactly, character for character.
			if (connectionString.Length > 0)
			{
				key = connectionString;
			}
			else
			{
				key = _nullKey;
			}

			DbConnection connection;
			if (!TryGetConnection(key, searchPriorScopes, out connection))
			{
				connection = factory.CreateConnection();
				// The connection string from the argument is applied only if the factory's
				// connection has none.
				if (connection.ConnectionString.Length <= 0)
				{
					connection.ConnectionString = connectionString;
				}
				// A new connection is always stored in this scope, even when searchPriorScopes is
				// true, so this scope owns it and disposes it.
				_connections[key] = connection;
			}

			// A connection found in a prior scope is reopened here if it was closed. Connections
			// in other states, such as Broken, are returned as they are.
			if (connection.State == ConnectionState.Closed)
			{
				connection.Open();
			}

			return connection;
		}

		/// <summary>
		/// Tries to fetch a DbConnection object from the scope
		/// </summary>
		/// <param name="key">The key to lookup the DbConnection by</param>
		/// <param name="searchPriorScopes">Whether or not to search scopes that are actively suppressed.</param>
		/// <param name="connection">The DbConnection object that is returned</param>
		/// <returns>True if the connection was found in the current scope</returns>
		public bool TryGetConnection(object key, bool searchPriorScopes, out DbConnection connection)
		{
			CheckDisposed();

			connection = null; // Initialize to be safe (even though this is not really needed)

			// Grab a reference to our "null" object if they pass a null key
			if (key == null) key = _nullKey;

			// Return the connection in the current scope first
			bool found = _connections.TryGetValue(key, out connection);
			if (!found)
			{
				if (searchPriorScopes == true && _priorScope != null)
				{
					// Search prior scopes if they chose to do so
					found = _priorScope.TryGetConnection(key, searchPriorScopes, out connection);
				}
			}

			return found;
		}

		/// <summary>
		/// Tries to fetch a DbConnection object from the scope without searching prior scopes
		/// </summary>
		/// <param name="key">The key to lookup the DbConnection by</param>
		/// <param name="connection">The DbConnection object that is returned</param>
		/// <returns>True if the connection was found in the current scope</returns>
		public bool TryGetConnection(object key, out DbConnection connection)
		{
			return TryGetConnection(key, false, out connection);
		}

		/// <summary>
		/// Keep track of the last deactivated DbConnectionScope.
		/// </summary>
		private DbConnectionScope _priorScope;

		/// <summary>
		/// Whether this scope suppresses the ambient scope.
		/// </summary>
		private bool _suppressesActiveScopes;

		/// <summary>
		/// Hold a collection of live DbConnection objects.
		/// </summary>
		private IDictionary<object, DbConnection> _connections;

		/// <summary>
		/// Keep track of our Disposed state.
		/// </summary>
		private bool _isDisposed;

		/// <summary>
		/// Gets whether or not we have already unwound the scope to dispose of resources.
		/// </summary>
		private bool IsDisposed
		{
			get { return _isDisposed; }
		}

		/// <summary>
		/// Throws an ObjectDisposedException when having a method called on us if
		///   we created a DbConnectionScope that was suppressed internally.
		/// </summary>
		private void CheckDisposed()
		{
			if (IsDisposed) throw new ObjectDisposedException("DbConnectionScope");
		}
	}
}

/*
 * Connects the statistics parameter-value API to the session. Each public method checks the
 * session, builds a typed request, sends it and turns the response items into
 * DetailedParameterValue or result objects; watch changes instead go out as a raw message whose
 * payload is written by hand. Query execution also makes sure a shared StatisticCatalog is
 * watching, so that the query's parameter type can be looked up, and a connection-state handler
 * stops that watching when the connection goes down; both sides lock the catalog. The watcher
 * cache supplies the session and receives the decoded change events passed on by the static
 * handler.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PELMEDEX.IceLib.Connection;
using PELMEDEX.IceLib.Internal;
using PELMEDEX.IceLib.Statistics.Internal.Messages;


namespace PELMEDEX.IceLib.Statistics {
	internal class ParameterValuesDepotProvider : IParameterValuesDepotProvider {
		/// <summary>
		/// Source of the StatisticsManager, and through it of the Session that every request is
		/// sent on.
		/// </summary>
		private readonly ParameterValuesDepotWatcherCache _Watcher;
		/// <summary>
		/// Looks up a ParameterType by id in ExecuteQuery and is also the lock object, so the lazy
		/// start there and the stop in the connection handler cannot interleave.
		/// </summary>
		private readonly StatisticCatalog _StatCatalog;

		public ParameterValuesDepotProvider (ParameterValuesDepotWatcherCache watcher) {
			_Watcher = watcher;
			_StatCatalog = new StatisticCatalog(watcher.StatisticsManager);
			// The handler stops catalog watching on disconnect, so the next ExecuteQuery starts it
			// again.
			watcher.StatisticsManager.Session.RegisterInternalConnectionStateChangedHandler(new EventHandler<ConnectionStateChangedEventArgs>(SessionInternalConnectionStateChanged));
		}

		/// <summary>
		/// Read through the watcher on each access rather than stored, so it follows the manager's
		/// current session.
		/// </summary>
		internal Session Session {
			get { return _Watcher.StatisticsManager.Session; }
		}

		/// <summary>
		/// Returns the result that UnpackExecuteQueryResponse fills in place, or a new
		/// QueryNotSupported result with an empty list when the catalog has no ParameterType for
		/// the query's type id; in that case the request has already been sent and its response is
		/// dropped.
		/// </summary>
		public ParameterQueryResult ExecuteQuery (ParameterQuery query) {
			using (TraceTopics.Statistics.scope("ParameterValuesDepotProvider.ExecuteQuery: {}", query)) {
				try {
					Session.CheckSession();
					StatisticParameterValuesRequest request = new StatisticParameterValuesRequest();
					ParameterQueryResult result = new ParameterQueryResult(query);
					// PackExecuteQueryRequest returns true whenever it does not throw, so the
					// request is sent once packing succeeds.
					if (PackExecuteQueryRequest(request, query)) {
						StatisticParameterValuesResponse response = Session.SendMessageAndThrowIfError<StatisticParameterValuesRequest, StatisticParameterValuesResponse>(request);
						ParameterType parameterType;
						// Start and lookup share one lock so a disconnect handled at the same
						// moment cannot stop watching between them.
						lock (_StatCatalog) {
							if (!_StatCatalog.IsWatching()) {
								_StatCatalog.StartWatchingInternal();
							}
							parameterType = _StatCatalog.GetParameterType(result.Query.ParameterType);
						}
						if (parameterType == null) {
							return new ParameterQueryResult(query, ParameterQueryResultStatus.QueryNotSupported, new List<DetailedParameterValue>());
						}
						UnpackExecuteQueryResponse(response, result, parameterType);
					}
					return result;
				} catch (Exception ex) {
					TraceTopics.Statistics.exception(ex);
					throw;
				}
			}
		}

		/// <summary>
		/// Sends one ParameterValueItem per type id in QueryDefinition order, each with the value
		/// the query holds for that type, and wraps each validated response entry with its validity
		/// flag, matching values and echoed value details.
		/// </summary>
		public ValidatedAssociatedParameterSetValue ValidateAssociatedParameterSet (AssociatedParameterSetQuery query) {
			using (TraceTopics.Statistics.scope("ParameterValuesDepotProvider.ValidateAssociatedParameterSet: {}", query)) {
				try {
					Session.CheckSession();
					AssociatedParameterQuery associatedQuery = new AssociatedParameterQuery();
					foreach (ParameterTypeId typeId in query.QueryDefinition) {
						ParameterValueItem item = new ParameterValueItem();
						item.Type = typeId.Id;
						item.Value = query.GetValueForParameterType(typeId);
						associatedQuery.ParameterValues.Add(item);
					}
					StatisticParameterValuesValidateRequest request = new StatisticParameterValuesValidateRequest();
					request.Query = associatedQuery;
					StatisticParameterValuesValidateResponse response = Session.SendMessageAndThrowIfError<StatisticParameterValuesValidateRequest, StatisticParameterValuesValidateResponse>(request);
					List<ValidatedDetailedParameterValue> validatedValues = new List<ValidatedDetailedParameterValue>();
					foreach (ValidatedParameterValue validated in response.ValidatedValues) {
						ValidatedDetailedParameterValue detailed = new ValidatedDetailedParameterValue(validated.ValueIsValid, validated.MatchingValues, new DetailedParameterValue(new ParameterTypeId(validated.ValidatedValue.Type), validated.ValidatedValue.Value, validated.ValidatedValue.DisplayText, validated.ValidatedValue.Description));
						validatedValues.Add(detailed);
					}
					// The returned object pairs the original definition with the validated list,
					// whose length follows the response, not the definition.
					return new ValidatedAssociatedParameterSetValue(query.QueryDefinition, validatedValues);
				} catch (Exception ex) {
					TraceTopics.Statistics.exception(ex);
					throw;
				}
			}
		}

		/// <summary>
		/// Resolves bare type/value pairs to values with display text and description in one round
		/// trip; the count and order of the returned list come from the response items, not from
		/// the input.
		/// </summary>
		public IEnumerable<DetailedParameterValue> GetDetailedParameterValues (IEnumerable<ParameterValue> parameterValues) {
			using (TraceTopics.Statistics.scope("ParameterValuesDepotProvider.GetDetailedParameterValues: {}", StreamHelpers.TraceCollection<ParameterValue>(string.Empty, parameterValues, ","))) {
				try {
					Session.CheckSession();
					List<ParameterValueItem> items = new List<ParameterValueItem>();
					foreach (ParameterValue parameterValue in parameterValues) {
						ParameterValueItem item = new ParameterValueItem();
						item.Type = parameterValue.Type.Id;
						item.Value = parameterValue.Value;
						items.Add(item);
					}
					ParameterValuesRequest request = new ParameterValuesRequest();
					request.Parameters = items;
					ParameterValuesResponse response = Session.SendMessageAndThrowIfError<ParameterValuesRequest, ParameterValuesResponse>(request);
					List<DetailedParameterValue> detailedValues = new List<DetailedParameterValue>();
					foreach (ParameterValueQueryItem queryItem in response.ParameterValues) {
						DetailedParameterValue detailed = new DetailedParameterValue(new ParameterTypeId(queryItem.Type), queryItem.Value, queryItem.DisplayText, queryItem.Description);
						detailedValues.Add(detailed);
					}
					return detailedValues;
				} catch (Exception ex) {
					TraceTopics.Statistics.exception(ex);
					throw;
				}
			}
		}

		/// <summary>
		/// A FilteredParameterQuery contributes its filter text (null becomes an empty string), its
		/// maximum count and its associated values; any other query gets the fixed filter "[[*]]",
		/// -1 as the maximum and no associated values.
		/// </summary>
		internal static bool PackExecuteQueryRequest (StatisticParameterValuesRequest request, ParameterQuery parameterQuery) {
			using (TraceTopics.Statistics.scope("ParameterValuesDepotProvider.PackExecuteQueryRequest")) {
				try {
					request.Type = parameterQuery.ParameterType.Id;
					// Created before the branch so the request never goes out with a null
					// associated-values list.
					request.AssociatedParameterValues = new List<ParameterValueItem>();
					FilteredParameterQuery filteredQuery = parameterQuery as FilteredParameterQuery;
					if (filteredQuery != null) {
						request.Filter = filteredQuery.FilterText ?? string.Empty;
						request.MaximumValuesToReturn = filteredQuery.MaxNumberToReturn;
						foreach (ParameterValue associated in filteredQuery.AssociatedParameterValues) {
							request.AssociatedParameterValues.Add(new ParameterValueItem { Type = associated.Type.Id, Value = associated.Value });
						}
						TraceTopics.Statistics.note("Pack: query={}", filteredQuery);
					} else {
						request.Filter = "[[*]]";
						request.MaximumValuesToReturn = -1;
						TraceTopics.Statistics.note("Pack: query={}", parameterQuery);
					}
				} catch (Exception ex) {
					TraceTopics.Statistics.exception(ex);
					throw;
				}
			}
			return true;
		}

		/// <summary>
		/// Converts every response item into a DetailedParameterValue and hands them to
		/// result.SetResult together with the mapped status and the server's total available count.
		/// The last argument is the negation of PreserveOrder, so a type whose PreserveOrder is
		/// true passes false.
		/// </summary>
		internal static void UnpackExecuteQueryResponse (StatisticParameterValuesResponse response, ParameterQueryResult result, ParameterType paramType) {
			using (TraceTopics.Statistics.scope("ParameterValuesDepotProvider.UnpackExecuteQueryResponse")) {
				try {
					TraceTopics.Statistics.note("Got parameter value response: resultCode={}, count={}", response.ResultStatus, response.QueryResults.Count);
					List<DetailedParameterValue> values = new List<DetailedParameterValue>();
					foreach (ParameterValueQueryItem queryItem in response.QueryResults) {
						DetailedParameterValue detailed = new DetailedParameterValue(new ParameterTypeId(queryItem.Type), queryItem.Value, queryItem.DisplayText, queryItem.Description);
						TraceTopics.Statistics.verbose("Got parameter value: {}", detailed);
						values.Add(detailed);
					}
					result.SetResult(ConvertToParameterQueryResultStatus(response.ResultStatus), response.TotalResultsAvailable, values, !paramType.PreserveOrder);
				} catch (Exception ex) {
					TraceTopics.Statistics.exception(ex);
					throw;
				}
			}
		}

		/// <summary>
		/// Adds and removes watched parameter values in one raw ThinBridge message. When stopping
		/// is true and the connection is not Up, the method returns before checking the session or
		/// sending anything, so tearing down watches on a dead connection does not throw.
		/// </summary>
		public void SendWatchRequest (List<ParameterValuesDepotWatcherCache.ValueItem> itemsToWatch, List<ParameterValuesDepotWatcherCache.ValueItem> itemsToNotWatch, bool stopping) {
			using (TraceTopics.Statistics.scope("ParameterValuesDepotProvider.QueryParameterValuesWatch: Stopping={}", stopping)) {
				try {
					if (stopping && Session.ConnectionState != ConnectionState.Up) {
						TraceTopics.Statistics.status("Stopping Watch: Skipping stop watch since session is disconnected.");
						return;
					}
					Session.CheckSession();
					PELMEDEX.ThinBridge.Message request = Session.CreateMessage(InternalThinManagerEventIds.eThinManagerReq_StatisticParameterValuesWatchReq);
					// False means both lists were empty and nothing was written, so no message is
					// sent.
					if (PackWatchRequest(request, itemsToWatch, itemsToNotWatch)) {
						PELMEDEX.ThinBridge.Message response = Session.SendMessage(request);
						// The response payload holds only error information, which is read and
						// raised as an exception if present.
						StreamErrorInformation.ReadAndThrowIfError(Session.CultureInfo, response.Payload.Reader);
					}
				} catch (Exception ex) {
					TraceTopics.Statistics.exception(ex);
					throw;
				}
			}
		}

		/// <summary>
		/// The payload is the count of items to watch followed by each item's type id and value,
		/// then the same for items to remove. For example, two to watch and none to remove writes
		/// 2, id1, value1, id2, value2, 0. Null lists count as empty, and if both are empty nothing
		/// is written and false is returned.
		/// </summary>
		internal static bool PackWatchRequest (PELMEDEX.ThinBridge.Message request, List<ParameterValuesDepotWatcherCache.ValueItem> itemsToWatch, List<ParameterValuesDepotWatcherCache.ValueItem> itemsToNotWatch) {
			using (TraceTopics.Statistics.scope("ParameterValuesDepotProvider.PackWatchRequest")) {
				try {
					if (itemsToWatch == null) {
						itemsToWatch = new List<ParameterValuesDepotWatcherCache.ValueItem>();
					}
					if (itemsToNotWatch == null) {
						itemsToNotWatch = new List<ParameterValuesDepotWatcherCache.ValueItem>();
					}
					if (itemsToWatch.Count == 0 && itemsToNotWatch.Count == 0) {
						TraceTopics.Statistics.status("Request is empty - nothing to add to or remove from watch.");
						return false;
					}
					TraceTopics.Statistics.note("Parameter value watch request: itemsToWatch={}, itemsToNotWatch={}", itemsToWatch.Count, itemsToNotWatch.Count);
					PELMEDEX.ThinBridge.NotifierWriter writer = request.Payload.Writer;
					writer.Write(itemsToWatch.Count);
					foreach (ParameterValuesDepotWatcherCache.ValueItem item in itemsToWatch) {
						writer.Write(item.WatchedValue.Type.Id);
						writer.Write(item.WatchedValue.Value);
						TraceTopics.Statistics.verbose("Packed: value to watch: {}", item.WatchedValue);
					}
					writer.Write(itemsToNotWatch.Count);
					foreach (ParameterValuesDepotWatcherCache.ValueItem item in itemsToNotWatch) {
						writer.Write(item.WatchedValue.Type.Id);
						writer.Write(item.WatchedValue.Value);
						TraceTopics.Statistics.verbose("Packed: value to remove: {}", item.WatchedValue);
					}
					return true;
				} catch (Exception ex) {
					TraceTopics.Statistics.exception(ex);
					throw;
				}
			}
		}

		/// <summary>
		/// Registers a server-side watch for the associated parameter set, with one item per type
		/// id in QueryDefinition order, and returns the server's list of matching paths as
		/// received.
		/// </summary>
		public List<AssociatedParameterValuePath> StartWatchingQuery (AssociatedParameterSetQuery query) {
			using (TraceTopics.Statistics.scope("ParameterValuesDepotProvider.StartWatchingQuery")) {
				try {
					Session.CheckSession();
					ParameterQueryStartWatchRequest request = new ParameterQueryStartWatchRequest();
					AssociatedParameterQuery associatedQuery = new AssociatedParameterQuery();
					associatedQuery.ParameterValues = new List<ParameterValueItem>();
					foreach (ParameterTypeId typeId in query.QueryDefinition) {
						associatedQuery.ParameterValues.Add(new ParameterValueItem { Type = typeId.Id, Value = query.GetValueForParameterType(typeId) });
					}
					request.Query = associatedQuery;
					ParameterQueryStartWatchResponse response = Session.SendMessageAndThrowIfError<ParameterQueryStartWatchRequest, ParameterQueryStartWatchResponse>(request);
					return response.QueryResults;
				} catch (Exception ex) {
					TraceTopics.Statistics.exception(ex);
					throw;
				}
			}
		}

		/// <summary>
		/// Returns without sending when the connection is not Up, and unlike the other senders it
		/// does not call CheckSession first; each item's Type here comes from typeId.ToString().
		/// </summary>
		public void StopWatchingQuery (AssociatedParameterSetQuery query) {
			using (TraceTopics.Statistics.scope("ParameterValuesDepotProvider.StopWatchingQuery")) {
				try {
					if (Session.ConnectionState != ConnectionState.Up) {
						TraceTopics.Statistics.status("Stopping Watch: Skipping stop watch since session is disconnected.");
						return;
					}
					ParameterQueryStopWatchRequest request = new ParameterQueryStopWatchRequest();
					AssociatedParameterQuery associatedQuery = new AssociatedParameterQuery();
					associatedQuery.ParameterValues = new List<ParameterValueItem>();
					foreach (ParameterTypeId typeId in query.QueryDefinition) {
						associatedQuery.ParameterValues.Add(new ParameterValueItem { Type = typeId.ToString(), Value = query.GetValueForParameterType(typeId) });
					}
					request.Query = associatedQuery;
					// The response is only checked for an error, since there is nothing to return.
					Session.SendMessageAndThrowIfError<ParameterQueryStopWatchRequest, ParameterQueryStopWatchResponse>(request);
				} catch (Exception ex) {
					TraceTopics.Statistics.exception(ex);
					throw;
				}
			}
		}

		/// <summary>
		/// Maps the server's numeric status: 0 gives Success, 1 gives QueryNotSupported, and any
		/// other value, such as 2, is traced as a warning and gives None.
		/// </summary>
		internal static ParameterQueryResultStatus ConvertToParameterQueryResultStatus (int status) {
			switch (status) {
			case 0:
				return ParameterQueryResultStatus.Success;
			case 1:
				return ParameterQueryResultStatus.QueryNotSupported;
			default:
				TraceTopics.Statistics.warning("Unexpected InternalParameterValuesQueryResult: {}", status);
				return ParameterQueryResultStatus.None;
			}
		}

		/// <summary>
		/// Decodes a query-results change message and forwards the query and its added, changed and
		/// removed paths to the manager's watcher cache, which holds the watch state.
		/// </summary>
		internal static void HandleParameterQueryResultsChanged (StatisticsManager manager, PELMEDEX.ThinBridge.Message message) {
			using (TraceTopics.Statistics.scope("ParameterValuesDepotProvider.HandleParameterQueryResultsChanged")) {
				try {
					ParameterQueryResultsChangeEvent changeEvent = new ParameterQueryResultsChangeEvent();
					changeEvent.ReadFrom(manager.Session, message.Payload.Reader);
					// The three path lists are formatted only when note-level tracing is enabled,
					// because building those strings walks every path and value.
					if (TraceTopics.Statistics.should_trace(I3Trace.TraceLevel_Note)) {
						TraceTopics.Statistics.note("Got parameter query change message: Query={}, PathsAdded={}; PathsChanged={}, PathsRemoved={}", changeEvent.Query, AssociatedParameterValuePathListToString(changeEvent.PathsAdded), AssociatedParameterValuePathListToString(changeEvent.PathsChanged), AssociatedParameterValuePathListToString(changeEvent.PathsRemoved));
					}
					manager.ParameterValuesDepotWatcherCache.HandleQueryResultsChanged(changeEvent.Query, changeEvent.PathsAdded, changeEvent.PathsChanged, changeEvent.PathsRemoved);
				} catch (Exception ex) {
					TraceTopics.Statistics.exception(ex);
					throw;
				}
			}
		}

		/// <summary>
		/// Joins the values of each path into one string, with a space before each path.
		/// </summary>
		private static string AssociatedParameterValuePathListToString (IEnumerable<AssociatedParameterValuePath> input) {
			return input.Aggregate(string.Empty, (str, val) => str + " " + ParameterValueQueryItemListToString(val.AssociatedParameterValues));
		}

		/// <summary>
		/// A null list yields an empty string and null items are skipped, so a partly filled path
		/// still produces trace text.
		/// </summary>
		private static string ParameterValueQueryItemListToString (IEnumerable<ParameterValueQueryItem> input) {
			if (input == null) {
				return string.Empty;
			}
			return input.Aggregate(string.Empty, (str, val) => {
				if (val != null) {
					return str + " Type:" + val.Type + " Value:" + val.Value + " Display: " + val.DisplayText + " Description:" + val.Description;
				}
				return str;
			});
		}

		/// <summary>
		/// Watching stops only on a Down state and only if it was running; ExecuteQuery restarts it
		/// on its next call.
		/// </summary>
		private void SessionInternalConnectionStateChanged (object sender, ConnectionStateChangedEventArgs e) {
			lock (_StatCatalog) {
				if (e.State == ConnectionState.Down && _StatCatalog.IsWatching()) {
					_StatCatalog.StopWatching();
				}
			}
		}
	}

}

/*
 * Runs a read-only stored-procedure transaction that fetches one interaction's details for a given
 * interaction id and individual id, and turns the returned tables into an InteractionDetails
 * object. Two input parameters and twenty-two output parameters are registered in a fixed order.
 * After execution, rows 2 to 23 of table 0 are read in that same order to fill the
 * InteractionSegment. The later tables fill the participant, annotation and tracker attribute
 * collections in that order, and before each of those sections one single-column table holding the
 * row-count marker is stepped over. The shared transaction scope on TransactionClient is adjusted
 * before the call and reset before the method returns or throws its own IceLibException; every
 * format error it detects also records detail text in TransactionClient.LastError.
 */
using System;
using System.Collections.ObjectModel;
using System.Globalization;

using PELMEDEX.Diagnostics;
using PELMEDEX.IceLib;
using PELMEDEX.IceLib.Connection;
using PELMEDEX.IceLib.Data.TransactionBuilder;
using PELMEDEX.IceLib.Interactions;
using PELMEDEX.IceLib.Internal;
using PELMEDEX.IceLib.People;

namespace PELMEDEX.IceLib.Tracker
{
	public partial class TrackerUser
	{
		/// <summary>
		/// Returns an InteractionDetails built from one execution of the transaction. Either id may
		/// be null; the matching in parameter is then left without an assigned value instead of
		/// failing. Throws IceLibException when Execute reports failure, or when an expected table,
		/// row or column is missing. A cell whose text cannot be parsed raises the parse method's
		/// own exception, and that exception does not pass through the scope reset.
		/// </summary>
		private InteractionDetails
		GetInteractionDetailsImpl(string interactionId, string individualId)
		{
			// One TransactionData carries everything for this call: the names, the ordered
			// parameter list and, after Execute, the returned ResultSet and any WarningMessage.
			TransactionData transactionData = new TransactionData();
			transactionData.ProcedureName = "GetInteractionDetails";
			// Both names are set before any parameter is added. The verbose trace just before
			// Execute logs TransactionName, not ProcedureName.
			transactionData.TransactionName = "spintx_get_IntxDetails";
			// Each scope setting is overwritten only while it still equals its value in
			// TransactionSettingDefaults, so a value a caller already placed on the shared scope
			// is kept. For example, a Provider that still holds its default becomes the provider
			// string here, while a Provider already changed away from the default stays as the
			// caller set it.
			if (TransactionSettingDefaults.Provider == TransactionClient.TransactionSettingsTransactionScope.Provider)
				TransactionClient.TransactionSettingsTransactionScope.Provider = "PELMEDEX.I3DBTranSPProvider.1";
			// ReadOnly follows the same default-only rule: it becomes true only if it had not
			// already been changed away from its default.
			if (TransactionSettingDefaults.ReadOnly == TransactionClient.TransactionSettingsTransactionScope.ReadOnly)
				TransactionClient.TransactionSettingsTransactionScope.ReadOnly = true;
			// RequestType becomes Requires under the same rule. All three overrides remain on the
			// shared scope until one of the Reset calls further down runs.
			if (TransactionSettingDefaults.RequestType == TransactionClient.TransactionSettingsTransactionScope.RequestType)
				TransactionClient.TransactionSettingsTransactionScope.RequestType = TransactionRequestType.Requires;

			// The two in parameters occupy positions 0 and 1 of Parameters, so they line up with
			// rows 0 and 1 of table 0. This method never reads those two rows back.
			TransactionParameter sIntxId = new TransactionParameter();
			sIntxId.Type = ParameterType.In;
			// A null interactionId skips the assignment, so Value keeps whatever a new
			// TransactionParameter starts with and nothing is raised here. The ToString call
			// leaves a non-null string unchanged.
			if (interactionId != null)
				sIntxId.Value = interactionId.ToString();
			sIntxId.DataType = ParameterDataType.String;
			transactionData.Parameters.Add(sIntxId);

			// Second in parameter, at position 1. Its position must stay directly after the
			// interaction id, because every out parameter's position fixes the row of table 0 that
			// is read for it later.
			TransactionParameter sIndividualId = new TransactionParameter();
			sIndividualId.Type = ParameterType.In;
			// Same null rule as for the interaction id: a null individualId leaves Value
			// unassigned.
			if (individualId != null)
				sIndividualId.Value = individualId.ToString();
			sIndividualId.DataType = ParameterDataType.String;
			transactionData.Parameters.Add(sIndividualId);

			// Each out parameter from here on gets only a direction and a data type. Its position
			// in Parameters matches the row of table 0 that is read for it: this third parameter
			// (index 2) is read from Rows[2], where column 2 is compared with the StringNull
			// marker and column 3 holds the text.
			TransactionParameter sSegmentId = new TransactionParameter();
			sSegmentId.Type = ParameterType.Out;
			sSegmentId.DataType = ParameterDataType.String;
			transactionData.Parameters.Add(sSegmentId);

			// Index 3, read from Rows[3] into the segment's TypeId as a long. An integer
			// parameter's null is detected through the IntegerNull marker.
			TransactionParameter nTypeId = new TransactionParameter();
			nTypeId.Type = ParameterType.Out;
			nTypeId.DataType = ParameterDataType.Integer;
			transactionData.Parameters.Add(nTypeId);

			// Index 4, read from Rows[4] into PreviousInteractionId as text.
			TransactionParameter sPrevIntxId = new TransactionParameter();
			sPrevIntxId.Type = ParameterType.Out;
			sPrevIntxId.DataType = ParameterDataType.String;
			transactionData.Parameters.Add(sPrevIntxId);

			// Index 5, read from Rows[5] into NextInteractionId. Inserting a parameter anywhere
			// above this point would move every later row by one.
			TransactionParameter sNextIntxId = new TransactionParameter();
			sNextIntxId.Type = ParameterType.Out;
			sNextIntxId.DataType = ParameterDataType.String;
			transactionData.Parameters.Add(sNextIntxId);

			// Index 6, read from Rows[6] into ConferenceId as a long.
			TransactionParameter nConfId = new TransactionParameter();
			nConfId.Type = ParameterType.Out;
			nConfId.DataType = ParameterDataType.Integer;
			transactionData.Parameters.Add(nConfId);

			// Index 7, declared Boolean. It is read from Rows[7] into IsPrivate, where the null
			// check uses the IntegerNull marker and only the text "1" yields true.
			TransactionParameter nIsPrivate = new TransactionParameter();
			nIsPrivate.Type = ParameterType.Out;
			nIsPrivate.DataType = ParameterDataType.Boolean;
			transactionData.Parameters.Add(nIsPrivate);

			// Index 8, read from Rows[8] into SegmentLog as text.
			TransactionParameter sSegmentLog = new TransactionParameter();
			sSegmentLog.Type = ParameterType.Out;
			sSegmentLog.DataType = ParameterDataType.String;
			transactionData.Parameters.Add(sSegmentLog);

			// Index 9, read from Rows[9] as an integer, cast to InternalSegmentTypes and then
			// mapped through TrackerSearch.ToSegmentTypes.
			TransactionParameter nSegmentTypes = new TransactionParameter();
			nSegmentTypes.Type = ParameterType.Out;
			nSegmentTypes.DataType = ParameterDataType.Integer;
			transactionData.Parameters.Add(nSegmentTypes);

			// Index 10, read from Rows[10] into InteractionInstantiatedDateTime and parsed with
			// the invariant culture's date format.
			TransactionParameter nInteractionInstantiatedDateTime = new TransactionParameter();
			nInteractionInstantiatedDateTime.Type = ParameterType.Out;
			nInteractionInstantiatedDateTime.DataType = ParameterDataType.DateTime;
			transactionData.Parameters.Add(nInteractionInstantiatedDateTime);

			// Index 11, read from Rows[11] into the segment's StartDateTime in the same way as
			// index 10.
			TransactionParameter nStartDateTime = new TransactionParameter();
			nStartDateTime.Type = ParameterType.Out;
			nStartDateTime.DataType = ParameterDataType.DateTime;
			transactionData.Parameters.Add(nStartDateTime);

			// Index 12, read from Rows[12] into Duration as a long.
			TransactionParameter nDuration = new TransactionParameter();
			nDuration.Type = ParameterType.Out;
			nDuration.DataType = ParameterDataType.Integer;
			transactionData.Parameters.Add(nDuration);

			// Index 13, read from Rows[13] into Direction. The number is stored as a plain long,
			// with no enum mapping.
			TransactionParameter nDirection = new TransactionParameter();
			nDirection.Type = ParameterType.Out;
			nDirection.DataType = ParameterDataType.Integer;
			transactionData.Parameters.Add(nDirection);

			// Index 14, read from Rows[14] into Workgroup as text.
			TransactionParameter sWorkgroup = new TransactionParameter();
			sWorkgroup.Type = ParameterType.Out;
			sWorkgroup.DataType = ParameterDataType.String;
			transactionData.Parameters.Add(sWorkgroup);

			// Index 15, read from Rows[15] into EmailSubject as text.
			TransactionParameter sEmailSubject = new TransactionParameter();
			sEmailSubject.Type = ParameterType.Out;
			sEmailSubject.DataType = ParameterDataType.String;
			transactionData.Parameters.Add(sEmailSubject);

			// Index 16, read from Rows[16] into EmailPriority as a long.
			TransactionParameter nEmailPriority = new TransactionParameter();
			nEmailPriority.Type = ParameterType.Out;
			nEmailPriority.DataType = ParameterDataType.Integer;
			transactionData.Parameters.Add(nEmailPriority);

			// Index 17, read from Rows[17] into EmailCc as text.
			TransactionParameter sEmailCc = new TransactionParameter();
			sEmailCc.Type = ParameterType.Out;
			sEmailCc.DataType = ParameterDataType.String;
			transactionData.Parameters.Add(sEmailCc);

			// Index 18, read from Rows[18] into AccountCode as text.
			TransactionParameter sAccountCode = new TransactionParameter();
			sAccountCode.Type = ParameterType.Out;
			sAccountCode.DataType = ParameterDataType.String;
			transactionData.Parameters.Add(sAccountCode);

			// Index 19, read from Rows[19] into the segment's DateOffset as a long.
			TransactionParameter nDateOffset = new TransactionParameter();
			nDateOffset.Type = ParameterType.Out;
			nDateOffset.DataType = ParameterDataType.Integer;
			transactionData.Parameters.Add(nDateOffset);

			// Index 20, read from Rows[20] into SiteId as a long.
			TransactionParameter nSiteId = new TransactionParameter();
			nSiteId.Type = ParameterType.Out;
			nSiteId.DataType = ParameterDataType.Integer;
			transactionData.Parameters.Add(nSiteId);

			// Index 21, read from Rows[21] into ApplicationIncidentId as text.
			TransactionParameter sApplicationIncidentId = new TransactionParameter();
			sApplicationIncidentId.Type = ParameterType.Out;
			sApplicationIncidentId.DataType = ParameterDataType.String;
			transactionData.Parameters.Add(sApplicationIncidentId);

			// Index 22, read from Rows[22] into ModifyDateTime with the invariant date format.
			TransactionParameter modifyDateTime = new TransactionParameter();
			modifyDateTime.Type = ParameterType.Out;
			modifyDateTime.DataType = ParameterDataType.DateTime;
			transactionData.Parameters.Add(modifyDateTime);

			// Index 23 is the last parameter. Because its value is read from Rows[23], table 0
			// must hold at least 24 rows, or the final row check throws.
			TransactionParameter version = new TransactionParameter();
			version.Type = ParameterType.Out;
			version.DataType = ParameterDataType.Integer;
			transactionData.Parameters.Add(version);

			// The {} placeholders are filled in order: first the transaction name, then the full
			// text form of the TransactionData with its parameters, split by a line break.
			TraceTopics.Tracker.verbose("Executing Transaction {} with transaction data: \r\n{}", transactionData.TransactionName, transactionData.ToString());
			// Execute takes the data by ref and reports success as a bool. Every read after it
			// goes through the transactionData variable, so it sees whatever the call left there,
			// including ResultSet. False leads straight to the error branch at the end.
			if (TransactionClient.Execute(ref transactionData))
			{
				// On this path the result sets are traced field by field at note level while they
				// are being parsed.
				TraceTopics.Tracker.note("Result Sets: ");

				// Declare the interaction segment
				InteractionSegment interactionSegment = new InteractionSegment();
				// curResultSet indexes ResultSet.Tables. It starts at 0, the table holding the
				// output parameters, and each section increments it before use, so the participant
				// section first looks at table 1.
				int curResultSet = 0;

				// Declare the participants
				Collection<InteractionParticipantView> participantViews = new Collection<InteractionParticipantView>();

				// Declare the annotations
				Collection<AnnotationView> annotationViews = new Collection<AnnotationView>();

				// Declare the tracker attributes
				Collection<TrackerAttributeView> trackerAttributeViews = new Collection<TrackerAttributeView>();

				// Participants come first. Example: with tables 0 (parameters), 1 (participants),
				// 2 (annotations) and 3 (attributes), the three sections read tables 1, 2 and 3.
				// If a row-count table sits before one section, that section and every later one
				// read one table further on.
				curResultSet++;
				// Participants
				if ((transactionData.ResultSet.Tables[curResultSet].Rows.Count >= 1 &&
					transactionData.ResultSet.Tables[curResultSet].Columns.Count == 1 &&
					long.Parse(transactionData.ResultSet.Tables[curResultSet].Rows[0][0].ToString()) == (long)ResultSetTypes.RowCount))
				{
					// The trace reports the index of the table being stepped over, before the
					// index moves on.
					TraceTopics.Tracker.note("Result set {} is a row count result set.  Skipping.", curResultSet);
					// A table counts as a row-count table only when it has at least one row,
					// exactly one column, and a first cell that parses to the RowCount marker. The
					// && chain stops early, so long.Parse runs only on such single-column tables
					// and throws if that cell is not integer text. At most one such table is
					// skipped per section.
					curResultSet++;
				}

				// The skip can step past the last table. Example: with two tables where table 1 is
				// a row-count table, curResultSet becomes 2, which equals Count, so this throws.
				// The message reports Count - 1, here 1, as the highest index present.
				if (curResultSet >= transactionData.ResultSet.Tables.Count)
				{
					// The scope is reset before throwing, so the overrides applied at the top do
					// not stay on the shared TransactionClient scope after this method leaves.
					TransactionClient.TransactionSettingsTransactionScope.Reset();
					TraceTopics.Tracker.error("The result set format contained an error.  Throwing IceLibException.");
					TraceTopics.Tracker.note("Error Details:  The current result set index ({}) is out of range for the number of result sets ({}) contained in transactionData.ResultSet.Tables[].", curResultSet, transactionData.ResultSet.Tables.Count - 1);
					// LastError receives the detailed index text, while the exception carries only
					// the generic DataFormatErrorString. A caller that needs the details has to
					// read LastError.
					TransactionClient.LastError = "The current result set index (" + curResultSet + ") is out of range for the number of result sets (" + (transactionData.ResultSet.Tables.Count - 1) + ") contained in transactionData.ResultSet.Tables[].";
					throw new IceLibException(TransactionClient.DataFormatErrorString);
				}

				// Rows are read from index 1, so row 0 of this table never becomes a participant.
				// A table with zero or one row gives an empty participant collection and none of
				// the column checks below ever run.
				for (int curRecord = 1; curRecord < transactionData.ResultSet.Tables[curResultSet].Rows.Count; curRecord++)
				{
					// A fresh view is created per row and added only after all twenty columns have
					// been read, so a row that fails part way never reaches the collection.
					InteractionParticipantView participantView = new InteractionParticipantView();

					// Every field checks the column count before indexing, so a table that is too
					// narrow ends in IceLibException rather than an index error. The count is the
					// same for every row, so the first data row decides. Example: a table with 19
					// columns fills columns 0 to 18, then throws at the WrapUpCode check.
					if (transactionData.ResultSet.Tables[curResultSet].Columns.Count > 0)
					{
						// ToString on a cell turns a database null into an empty string, so a null
						// last name arrives here as "" rather than null.
						participantView.LastName = transactionData.ResultSet.Tables[curResultSet].Rows[curRecord][0].ToString();
						// The trace index is the table row, so the first participant is logged as
						// index 1, while it sits at position 0 in participantViews.
						TraceTopics.Tracker.note("participantViews[{}].LastName = {}", curRecord, participantView.LastName);
					}
					else
					{
						// Each column failure resets the scope, traces, sets LastError and throws,
						// in that order, so LastError is already set when the exception reaches
						// the caller.
						TransactionClient.TransactionSettingsTransactionScope.Reset();
						TraceTopics.Tracker.error("The result set format contained an error.  Throwing exception.");
						TraceTopics.Tracker.note("Error Details:  Column index (0) out of range for transactionData.ResultSet.Tables[curResultSet].Columns.Count.  Column count is {}.", transactionData.ResultSet.Tables[curResultSet].Columns.Count);
						// Column messages name the missing index (0 to 19 here), and that index is
						// the only part that differs between them. The exception text is the same
						// for all.
						TransactionClient.LastError = "Column index (0) out of range for transactionData.ResultSet.Tables[curResultSet].Columns.Count.  Column count is " + transactionData.ResultSet.Tables[curResultSet].Columns.Count + ".";
						throw new IceLibException(TransactionClient.DataFormatErrorString);
					}

					if (transactionData.ResultSet.Tables[curResultSet].Columns.Count > 1)
					{
						// Column 1 holds the first name, copied as text. An empty cell gives "",
						// not null.
						participantView.FirstName = transactionData.ResultSet.Tables[curResultSet].Rows[curRecord][1].ToString();
						TraceTopics.Tracker.note("participantViews[{}].FirstName = {}", curRecord, participantView.FirstName);
					}
					else
					{
						TransactionClient.TransactionSettingsTransactionScope.Reset();
						TraceTopics.Tracker.error("The result set format contained an error.  Throwing exception.");
						TraceTopics.Tracker.note("Error Details:  Column index (1) out of range for transactionData.ResultSet.Tables[curResultSet].Columns.Count.  Column count is {}.", transactionData.ResultSet.Tables[curResultSet].Columns.Count);
						TransactionClient.LastError = "Column index (1) out of range for transactionData.ResultSet.Tables[curResultSet].Columns.Count.  Column count is " + transactionData.ResultSet.Tables[curResultSet].Columns.Count + ".";
						throw new IceLibException(TransactionClient.DataFormatErrorString);
					}

					if (transactionData.ResultSet.Tables[curResultSet].Columns.Count > 2)
					{
						// Column 2, the middle name, is copied the same way as the other text
						// columns.
						participantView.MiddleName = transactionData.ResultSet.Tables[curResultSet].Rows[curRecord][2].ToString();
						TraceTopics.Tracker.note("participantViews[{}].MiddleName = {}", curRecord, participantView.MiddleName);
					}
					else
					{
						TransactionClient.TransactionSettingsTransactionScope.Reset();
						TraceTopics.Tracker.error("The result set format contained an error.  Throwing exception.");
						TraceTopics.Tracker.note("Error Details:  Column index (2) out of range for transactionData.ResultSet.Tables[curResultSet].Columns.Count.  Column count is {}.", transactionData.ResultSet.Tables[curResultSet].Columns.Count);
						TransactionClient.LastError = "Column index (2) out of range for transactionData.ResultSet.Tables[curResultSet].Columns.Count.  Column count is " + transactionData.ResultSet.Tables[curResultSet].Columns.Count + ".";
						throw new IceLibException(TransactionClient.DataFormatErrorString);
					}

					if (transactionData.ResultSet.Tables[curResultSet].Columns.Count > 3)
					{
						// Column 3 is copied as text. The trace label spells the field in lower
						// case, which affects only the log line.
						participantView.OrganizationName = transactionData.ResultSet.Tables[curResultSet].Rows[curRecord][3].ToString();
						TraceTopics.Tracker.note("participantViews[{}].organizationName = {}", curRecord, participantView.OrganizationName);
					}
					else
					{
						TransactionClient.TransactionSettingsTransactionScope.Reset();
						TraceTopics.Tracker.error("The result set format contained an error.  Throwing exception.");
						TraceTopics.Tracker.note("Error Details:  Column index (3) out of range for transactionData.ResultSet.Tables[curResultSet].Columns.Count.  Column count is {}.", transactionData.ResultSet.Tables[curResultSet].Columns.Count);
						TransactionClient.LastError = "Column index (3) out of range for transactionData.ResultSet.Tables[curResultSet].Columns.Count.  Column count is " + transactionData.ResultSet.Tables[curResultSet].Columns.Count + ".";
						throw new IceLibException(TransactionClient.DataFormatErrorString);
					}

					if (transactionData.ResultSet.Tables[curResultSet].Columns.Count > 4)
					{
						// Column 4 keeps the organization id as text; it is not parsed as a
						// number.
						participantView.OrganizationId = transactionData.ResultSet.Tables[curResultSet].Rows[curRecord][4].ToString();
						TraceTopics.Tracker.note("participantViews[{}].OrganizationId = {}", curRecord, participantView.OrganizationId);
					}
					else
					{
						TransactionClient.TransactionSettingsTransactionScope.Reset();
						TraceTopics.Tracker.error("The result set format contained an error.  Throwing exception.");
						TraceTopics.Tracker.note("Error Details:  Column index (4) out of range for transactionData.ResultSet.Tables[curResultSet].Columns.Count.  Column count is {}.", transactionData.ResultSet.Tables[curResultSet].Columns.Count);
						TransactionClient.LastError = "Column index (4) out of range for transactionData.ResultSet.Tables[curResultSet].Columns.Count.  Column count is " + transactionData.ResultSet.Tables[curResultSet].Columns.Count + ".";
						throw new IceLibException(TransactionClient.DataFormatErrorString);
					}

					if (transactionData.ResultSet.Tables[curResultSet].Columns.Count > 5)
					{
						// Column 5 keeps the participant id as text as well.
						participantView.InteractionParticipantId = transactionData.ResultSet.Tables[curResultSet].Rows[curRecord][5].ToString();
						TraceTopics.Tracker.note("participantViews[{}].InteractionParticipantId = {}", curRecord, participantView.InteractionParticipantId);
					}
					else
					{
						TransactionClient.TransactionSettingsTransactionScope.Reset();
						TraceTopics.Tracker.error("The result set format contained an error.  Throwing exception.");
						TraceTopics.Tracker.note("Error Details:  Column index (5) out of range for transactionData.ResultSet.Tables[curResultSet].Columns.Count.  Column count is {}.", transactionData.ResultSet.Tables[curResultSet].Columns.Count);
						TransactionClient.LastError = "Column index (5) out of range for transactionData.ResultSet.Tables[curResultSet].Columns.Count.  Column count is " + transactionData.ResultSet.Tables[curResultSet].Columns.Count + ".";
						throw new IceLibException(TransactionClient.DataFormatErrorString);
					}

					if (transactionData.ResultSet.Tables[curResultSet].Columns.Count > 6)
					{
						// Column 6 is the individual id as text. It is not compared with the
						// individualId argument anywhere here.
						participantView.IndividualId = transactionData.ResultSet.Tables[curResultSet].Rows[curRecord][6].ToString();
						TraceTopics.Tracker.note("participantViews[{}].IndividualId = {}", curRecord, participantView.IndividualId);
					}
					else
					{
						TransactionClient.TransactionSettingsTransactionScope.Reset();
						TraceTopics.Tracker.error("The result set format contained an error.  Throwing exception.");
						TraceTopics.Tracker.note("Error Details:  Column index (6) out of range for transactionData.ResultSet.Tables[curResultSet].Columns.Count.  Column count is {}.", transactionData.ResultSet.Tables[curResultSet].Columns.Count);
						TransactionClient.LastError = "Column index (6) out of range for transactionData.ResultSet.Tables[curResultSet].Columns.Count.  Column count is " + transactionData.ResultSet.Tables[curResultSet].Columns.Count + ".";
						throw new IceLibException(TransactionClient.DataFormatErrorString);
					}

					if (transactionData.ResultSet.Tables[curResultSet].Columns.Count > 7)
					{
						// Empty text gives a null Role; any other text goes through long.Parse,
						// which throws FormatException for non-integer text and OverflowException
						// outside the long range. Example: "3" gives 3, and "" gives null.
						string tempRole = transactionData.ResultSet.Tables[curResultSet].Rows[curRecord][7].ToString();
						participantView.Role = (string.IsNullOrEmpty(tempRole)) ? new long?() : long.Parse(tempRole);
						TraceTopics.Tracker.note("participantViews[{}].Role = {}", curRecord, participantView.Role);
					}
					else
					{
						TransactionClient.TransactionSettingsTransactionScope.Reset();
						TraceTopics.Tracker.error("The result set format contained an error.  Throwing exception.");
						TraceTopics.Tracker.note("Error Details:  Column index (7) out of range for transactionData.ResultSet.Tables[curResultSet].Columns.Count.  Column count is {}.", transactionData.ResultSet.Tables[curResultSet].Columns.Count);
						TransactionClient.LastError = "Column index (7) out of range for transactionData.ResultSet.Tables[curResultSet].Columns.Count.  Column count is " + transactionData.ResultSet.Tables[curResultSet].Columns.Count + ".";
						throw new IceLibException(TransactionClient.DataFormatErrorString);
					}

					if (transactionData.ResultSet.Tables[curResultSet].Columns.Count > 8)
					{
						// Column 8 is the participant's start time as text.
						string tempStartdatetime = transactionData.ResultSet.Tables[curResultSet].Rows[curRecord][8].ToString();
						// Empty text gives null. Other text is parsed with the invariant culture's
						// date format, so the result does not depend on the machine's culture
						// settings, and text that is not a date throws FormatException.
						participantView.StartDateTime = (string.IsNullOrEmpty(tempStartdatetime)) ? new DateTime?() : DateTime.Parse(tempStartdatetime, CultureInfo.InvariantCulture.DateTimeFormat);
						TraceTopics.Tracker.note("participantViews[{}].StartDateTime = {}", curRecord, participantView.StartDateTime);
					}
					else
					{
						TransactionClient.TransactionSettingsTransactionScope.Reset();
						TraceTopics.Tracker.error("The result set format contained an error.  Throwing exception.");
						TraceTopics.Tracker.note("Error Details:  Column index (8) out of range for transactionData.ResultSet.Tables[curResultSet].Columns.Count.  Column count is {}.", transactionData.ResultSet.Tables[curResultSet].Columns.Count);
						TransactionClient.LastError = "Column index (8) out of range for transactionData.ResultSet.Tables[curResultSet].Columns.Count.  Column count is " + transactionData.ResultSet.Tables[curResultSet].Columns.Count + ".";
						throw new IceLibException(TransactionClient.DataFormatErrorString);
					}

					if (transactionData.ResultSet.Tables[curResultSet].Columns.Count > 9)
					{
						// Column 9 uses the same empty-to-null rule as Role, so a missing duration
						// is null rather than 0.
						string tempDuration = transactionData.ResultSet.Tables[curResultSet].Rows[curRecord][9].ToString();
						participantView.Duration = (string.IsNullOrEmpty(tempDuration)) ? new long?() : long.Parse(tempDuration);
						TraceTopics.Tracker.note("participantViews[{}].Duration = {}", curRecord, participantView.Duration);
					}
					else
					{
						TransactionClient.TransactionSettingsTransactionScope.Reset();
						TraceTopics.Tracker.error("The result set format contained an error.  Throwing exception.");
						TraceTopics.Tracker.note("Error Details:  Column index (9) out of range for transactionData.ResultSet.Tables[curResultSet].Columns.Count.  Column count is {}.", transactionData.ResultSet.Tables[curResultSet].Columns.Count);
						TransactionClient.LastError = "Column index (9) out of range for transactionData.ResultSet.Tables[curResultSet].Columns.Count.  Column count is " + transactionData.ResultSet.Tables[curResultSet].Columns.Count + ".";
						throw new IceLibException(TransactionClient.DataFormatErrorString);
					}

					if (transactionData.ResultSet.Tables[curResultSet].Columns.Count > 10)
					{
						// Column 10 is copied as text into CallIdKey.
						participantView.CallIdKey = transactionData.ResultSet.Tables[curResultSet].Rows[curRecord][10].ToString();
						TraceTopics.Tracker.note("participantViews[{}].CallIdKey = {}", curRecord, participantView.CallIdKey);
					}
					else
					{
						TransactionClient.TransactionSettingsTransactionScope.Reset();
						TraceTopics.Tracker.error("The result set format contained an error.  Throwing exception.");
						TraceTopics.Tracker.note("Error Details:  Column index (10) out of range for transactionData.ResultSet.Tables[curResultSet].Columns.Count.  Column count is {}.", transactionData.ResultSet.Tables[curResultSet].Columns.Count);
						TransactionClient.LastError = "Column index (10) out of range for transactionData.ResultSet.Tables[curResultSet].Columns.Count.  Column count is " + transactionData.ResultSet.Tables[curResultSet].Columns.Count + ".";
						throw new IceLibException(TransactionClient.DataFormatErrorString);
					}

					if (transactionData.ResultSet.Tables[curResultSet].Columns.Count > 11)
					{
						// Only the exact text "1" counts as recorded. "0", "", "True" or " 1" all
						// give false, and unlike the numeric columns this one never becomes null.
						participantView.IsRecorded = (transactionData.ResultSet.Tables[curResultSet].Rows[curRecord][11].ToString() == "1");
						TraceTopics.Tracker.note("participantViews[{}].IsRecorded = {}", curRecord, participantView.IsRecorded);
					}
					else
					{
						TransactionClient.TransactionSettingsTransactionScope.Reset();
						TraceTopics.Tracker.error("The result set format contained an error.  Throwing exception.");
						TraceTopics.Tracker.note("Error Details:  Column index (11) out of range for transactionData.ResultSet.Tables[curResultSet].Columns.Count.  Column count is {}.", transactionData.ResultSet.Tables[curResultSet].Columns.Count);
						TransactionClient.LastError = "Column index (11) out of range for transactionData.ResultSet.Tables[curResultSet].Columns.Count.  Column count is " + transactionData.ResultSet.Tables[curResultSet].Columns.Count + ".";
						throw new IceLibException(TransactionClient.DataFormatErrorString);
					}

					if (transactionData.ResultSet.Tables[curResultSet].Columns.Count > 12)
					{
						// Column 12 is the recording start offset.
						string tempStartOffset = transactionData.ResultSet.Tables[curResultSet].Rows[curRecord][12].ToString();
						// Same empty-to-null rule with long.Parse. Example: "1500" gives 1500, and
						// "" gives null.
						participantView.RecordingStartOffset = (string.IsNullOrEmpty(tempStartOffset)) ? new long?() : long.Parse(tempStartOffset);
						TraceTopics.Tracker.note("participantViews[{}].RecordingStartOffset = {}", curRecord, participantView.RecordingStartOffset);
					}
					else
					{
						TransactionClient.TransactionSettingsTransactionScope.Reset();
						TraceTopics.Tracker.error("The result set format contained an error.  Throwing exception.");
						TraceTopics.Tracker.note("Error Details:  Column index (12) out of range for transactionData.ResultSet.Tables[curResultSet].Columns.Count.  Column count is {}.", transactionData.ResultSet.Tables[curResultSet].Columns.Count);
						TransactionClient.LastError = "Column index (12) out of range for transactionData.ResultSet.Tables[curResultSet].Columns.Count.  Column count is " + transactionData.ResultSet.Tables[curResultSet].Columns.Count + ".";
						throw new IceLibException(TransactionClient.DataFormatErrorString);
					}

					if (transactionData.ResultSet.Tables[curResultSet].Columns.Count > 13)
					{
						// Column 13 is the recording stop offset.
						string tempStopOffset = transactionData.ResultSet.Tables[curResultSet].Rows[curRecord][13].ToString();
						// The start and stop offsets are parsed independently, so either can be
						// null while the other holds a value, and their order is not checked here.
						participantView.RecordingStopOffset = (string.IsNullOrEmpty(tempStopOffset)) ? new long?() : long.Parse(tempStopOffset);
						TraceTopics.Tracker.note("participantViews[{}].RecordingStopOffset = {}", curRecord, participantView.RecordingStopOffset);
					}
					else
					{
						TransactionClient.TransactionSettingsTransactionScope.Reset();
						TraceTopics.Tracker.error("The result set format contained an error.  Throwing exception.");
						TraceTopics.Tracker.note("Error Details:  Column index (13) out of range for transactionData.ResultSet.Tables[curResultSet].Columns.Count.  Column count is {}.", transactionData.ResultSet.Tables[curResultSet].Columns.Count);
						TransactionClient.LastError = "Column index (13) out of range for transactionData.ResultSet.Tables[curResultSet].Columns.Count.  Column count is " + transactionData.ResultSet.Tables[curResultSet].Columns.Count + ".";
						throw new IceLibException(TransactionClient.DataFormatErrorString);
					}

					if (transactionData.ResultSet.Tables[curResultSet].Columns.Count > 14)
					{
						// Column 14 is copied as text into InteractionAddressValue.
						participantView.InteractionAddressValue = transactionData.ResultSet.Tables[curResultSet].Rows[curRecord][14].ToString();
						TraceTopics.Tracker.note("participantViews[{}].InteractionAddressValue = {}", curRecord, participantView.InteractionAddressValue);
					}
					else
					{
						TransactionClient.TransactionSettingsTransactionScope.Reset();
						TraceTopics.Tracker.error("The result set format contained an error.  Throwing exception.");
						TraceTopics.Tracker.note("Error Details:  Column index (14) out of range for transactionData.ResultSet.Tables[curResultSet].Columns.Count.  Column count is {}.", transactionData.ResultSet.Tables[curResultSet].Columns.Count);
						TransactionClient.LastError = "Column index (14) out of range for transactionData.ResultSet.Tables[curResultSet].Columns.Count.  Column count is " + transactionData.ResultSet.Tables[curResultSet].Columns.Count + ".";
						throw new IceLibException(TransactionClient.DataFormatErrorString);
					}

					if (transactionData.ResultSet.Tables[curResultSet].Columns.Count > 15)
					{
						// Column 15 is copied as text into DisplayName.
						participantView.DisplayName = transactionData.ResultSet.Tables[curResultSet].Rows[curRecord][15].ToString();
						TraceTopics.Tracker.note("participantViews[{}].DisplayName = {}", curRecord, participantView.DisplayName);
					}
					else
					{
						TransactionClient.TransactionSettingsTransactionScope.Reset();
						TraceTopics.Tracker.error("The result set format contained an error.  Throwing exception.");
						TraceTopics.Tracker.note("Error Details:  Column index (15) out of range for transactionData.ResultSet.Tables[curResultSet].Columns.Count.  Column count is {}.", transactionData.ResultSet.Tables[curResultSet].Columns.Count);
						TransactionClient.LastError = "Column index (15) out of range for transactionData.ResultSet.Tables[curResultSet].Columns.Count.  Column count is " + transactionData.ResultSet.Tables[curResultSet].Columns.Count + ".";
						throw new IceLibException(TransactionClient.DataFormatErrorString);
					}

					if (transactionData.ResultSet.Tables[curResultSet].Columns.Count > 16)
					{
						// Column 16 is copied as text into StationName.
						participantView.StationName = transactionData.ResultSet.Tables[curResultSet].Rows[curRecord][16].ToString();
						TraceTopics.Tracker.note("participantViews[{}].StationName = {}", curRecord, participantView.StationName);
					}
					else
					{
						TransactionClient.TransactionSettingsTransactionScope.Reset();
						TraceTopics.Tracker.error("The result set format contained an error.  Throwing exception.");
						TraceTopics.Tracker.note("Error Details:  Column index (16) out of range for transactionData.ResultSet.Tables[curResultSet].Columns.Count.  Column count is {}.", transactionData.ResultSet.Tables[curResultSet].Columns.Count);
						TransactionClient.LastError = "Column index (16) out of range for transactionData.ResultSet.Tables[curResultSet].Columns.Count.  Column count is " + transactionData.ResultSet.Tables[curResultSet].Columns.Count + ".";
						throw new IceLibException(TransactionClient.DataFormatErrorString);
					}

					if (transactionData.ResultSet.Tables[curResultSet].Columns.Count > 17)
					{
						// Column 17 is the participant's date offset.
						string tempDateOffset = transactionData.ResultSet.Tables[curResultSet].Rows[curRecord][17].ToString();
						// Same empty-to-null rule as the other nullable longs.
						participantView.DateOffset = (string.IsNullOrEmpty(tempDateOffset)) ? new long?() : long.Parse(tempDateOffset);
						TraceTopics.Tracker.note("participantViews[{}].DateOffset = {}", curRecord, participantView.DateOffset);
					}
					else
					{
						TransactionClient.TransactionSettingsTransactionScope.Reset();
						TraceTopics.Tracker.error("The result set format contained an error.  Throwing exception.");
						TraceTopics.Tracker.note("Error Details:  Column index (17) out of range for transactionData.ResultSet.Tables[curResultSet].Columns.Count.  Column count is {}.", transactionData.ResultSet.Tables[curResultSet].Columns.Count);
						TransactionClient.LastError = "Column index (17) out of range for transactionData.ResultSet.Tables[curResultSet].Columns.Count.  Column count is " + transactionData.ResultSet.Tables[curResultSet].Columns.Count + ".";
						throw new IceLibException(TransactionClient.DataFormatErrorString);
					}

					if (transactionData.ResultSet.Tables[curResultSet].Columns.Count > 18)
					{
						// This column has no empty-text branch, so the cell must hold integer text
						// or long.Parse throws. The number is cast to InternalHowEnded without any
						// range check, since an enum cast accepts any value.
						InternalHowEnded internalHowEnded = (InternalHowEnded) long.Parse(transactionData.ResultSet.Tables[curResultSet].Rows[curRecord][18].ToString());
						// TrackerSearch.ToHowEnded turns the internal value into the HowEnded
						// value stored on the view.
						participantView.HowEnded = TrackerSearch.ToHowEnded(internalHowEnded);
						TraceTopics.Tracker.note("participantViews[{}].HowEnded = {}", curRecord, participantView.HowEnded);
					}
					else
					{
						TransactionClient.TransactionSettingsTransactionScope.Reset();
						TraceTopics.Tracker.error("The result set format contained an error.  Throwing exception.");
						TraceTopics.Tracker.note("Error Details:  Column index (18) out of range for transactionData.ResultSet.Tables[curResultSet].Columns.Count.  Column count is {}.", transactionData.ResultSet.Tables[curResultSet].Columns.Count);
						TransactionClient.LastError = "Column index (18) out of range for transactionData.ResultSet.Tables[curResultSet].Columns.Count.  Column count is " + transactionData.ResultSet.Tables[curResultSet].Columns.Count + ".";
						throw new IceLibException(TransactionClient.DataFormatErrorString);
					}

					if (transactionData.ResultSet.Tables[curResultSet].Columns.Count > 19)
					{
						// Column 19 is the last one read, so the participant table needs at least
						// 20 columns; any extra columns are ignored.
						participantView.WrapUpCode = transactionData.ResultSet.Tables[curResultSet].Rows[curRecord][19].ToString();
						TraceTopics.Tracker.note("participantViews[{}].WrapUpCode = {}", curRecord, participantView.WrapUpCode);
					}
					else
					{
						TransactionClient.TransactionSettingsTransactionScope.Reset();
						TraceTopics.Tracker.error("The result set format contained an error.  Throwing exception.");
						TraceTopics.Tracker.note("Error Details:  Column index (19) out of range for transactionData.ResultSet.Tables[curResultSet].Columns.Count.  Column count is {}.", transactionData.ResultSet.Tables[curResultSet].Columns.Count);
						TransactionClient.LastError = "Column index (19) out of range for transactionData.ResultSet.Tables[curResultSet].Columns.Count.  Column count is " + transactionData.ResultSet.Tables[curResultSet].Columns.Count + ".";
						throw new IceLibException(TransactionClient.DataFormatErrorString);
					}



					// Add this participant to the participant collection
					participantViews.Add(participantView);
				}

				// Second section, annotations. It repeats the skip check and bounds check on the
				// table right after the participants, so a row-count table between the two
				// sections is stepped over here.
				curResultSet++;
				if ((transactionData.ResultSet.Tables[curResultSet].Rows.Count >= 1 &&
					transactionData.ResultSet.Tables[curResultSet].Columns.Count == 1 &&
					long.Parse(transactionData.ResultSet.Tables[curResultSet].Rows[0][0].ToString()) == (long)ResultSetTypes.RowCount))
				{
					// The same single-column row-count rule as before is applied to the annotation
					// table.
					TraceTopics.Tracker.note("Result set {} is a row count result set.  Skipping.", curResultSet);
					// Only one row-count table is stepped over; a second one in a row would be
					// read as the annotation table.
					curResultSet++;
				}

				// Without this check, a row-count table that happens to be the final table would
				// leave curResultSet equal to Count.
				if (curResultSet >= transactionData.ResultSet.Tables.Count)
				{
					// The scope is reset here too before the exception, keeping the rule that
					// every IceLibException path in this method resets first.
					TransactionClient.TransactionSettingsTransactionScope.Reset();
					TraceTopics.Tracker.error("The result set format contained an error.  Throwing IceLibException.");
					TraceTopics.Tracker.note("Error Details:  The current result set index ({}) is out of range for the number of result sets ({}) contained in transactionData.ResultSet.Tables[].", curResultSet, transactionData.ResultSet.Tables.Count - 1);
					TransactionClient.LastError = "The current result set index (" + curResultSet + ") is out of range for the number of result sets (" + (transactionData.ResultSet.Tables.Count - 1) + ") contained in transactionData.ResultSet.Tables[].";
					throw new IceLibException(TransactionClient.DataFormatErrorString);
				}

				// As with participants, rows start at index 1. An annotation table with only row 0
				// gives an empty annotationViews collection.
				for (int curRecord = 1; curRecord < transactionData.ResultSet.Tables[curResultSet].Rows.Count; curRecord++)
				{
					AnnotationView annView = new AnnotationView();

					if (transactionData.ResultSet.Tables[curResultSet].Columns.Count > 0)
					{
						// Column 0 is the annotation id as text.
						string tempAnnID = transactionData.ResultSet.Tables[curResultSet].Rows[curRecord][0].ToString();
						// Empty text gives a null AnnotationId; other text must parse as a long.
						annView.AnnotationId = (string.IsNullOrEmpty(tempAnnID)) ? new long?() : long.Parse(tempAnnID);
						TraceTopics.Tracker.note("annotationViews[{}].AnnotationId = {}", curRecord, annView.AnnotationId);
					}
					else
					{
						TransactionClient.TransactionSettingsTransactionScope.Reset();
						TraceTopics.Tracker.error("The result set format contained an error.  Throwing exception.");
						TraceTopics.Tracker.note("Error Details:  Column index (0) out of range for transactionData.ResultSet.Tables[curResultSet].Columns.Count.  Column count is {}.", transactionData.ResultSet.Tables[curResultSet].Columns.Count);
						TransactionClient.LastError = "Column index (0) out of range for transactionData.ResultSet.Tables[curResultSet].Columns.Count.  Column count is " + transactionData.ResultSet.Tables[curResultSet].Columns.Count + ".";
						throw new IceLibException(TransactionClient.DataFormatErrorString);
					}

					if (transactionData.ResultSet.Tables[curResultSet].Columns.Count > 1)
					{
						// Column 1 keeps the individual id as text.
						annView.IndividualId = transactionData.ResultSet.Tables[curResultSet].Rows[curRecord][1].ToString();
						TraceTopics.Tracker.note("annotationViews[{}].IndividualId = {}", curRecord, annView.IndividualId);
					}
					else
					{
						TransactionClient.TransactionSettingsTransactionScope.Reset();
						TraceTopics.Tracker.error("The result set format contained an error.  Throwing exception.");
						TraceTopics.Tracker.note("Error Details:  Column index (1) out of range for transactionData.ResultSet.Tables[curResultSet].Columns.Count.  Column count is {}.", transactionData.ResultSet.Tables[curResultSet].Columns.Count);
						TransactionClient.LastError = "Column index (1) out of range for transactionData.ResultSet.Tables[curResultSet].Columns.Count.  Column count is " + transactionData.ResultSet.Tables[curResultSet].Columns.Count + ".";
						throw new IceLibException(TransactionClient.DataFormatErrorString);
					}

					if (transactionData.ResultSet.Tables[curResultSet].Columns.Count > 2)
					{
						// Column 2 is the annotation text. The trace labels it "Annotation", while
						// the view property is Text.
						annView.Text = transactionData.ResultSet.Tables[curResultSet].Rows[curRecord][2].ToString();
						TraceTopics.Tracker.note("annotationViews[{}].Annotation = {}", curRecord, annView.Text);
					}
					else
					{
						TransactionClient.TransactionSettingsTransactionScope.Reset();
						TraceTopics.Tracker.error("The result set format contained an error.  Throwing exception.");
						TraceTopics.Tracker.note("Error Details:  Column index (2) out of range for transactionData.ResultSet.Tables[curResultSet].Columns.Count.  Column count is {}.", transactionData.ResultSet.Tables[curResultSet].Columns.Count);
						TransactionClient.LastError = "Column index (2) out of range for transactionData.ResultSet.Tables[curResultSet].Columns.Count.  Column count is " + transactionData.ResultSet.Tables[curResultSet].Columns.Count + ".";
						throw new IceLibException(TransactionClient.DataFormatErrorString);
					}

					if (transactionData.ResultSet.Tables[curResultSet].Columns.Count > 3)
					{
						// Only the exact text "1" marks the annotation private; anything else,
						// including an empty cell, gives false.
						annView.IsPrivate = (transactionData.ResultSet.Tables[curResultSet].Rows[curRecord][3].ToString() == "1");
						TraceTopics.Tracker.note("annotationViews[{}].IsPrivate = {}", curRecord, annView.IsPrivate);
					}
					else
					{
						TransactionClient.TransactionSettingsTransactionScope.Reset();
						TraceTopics.Tracker.error("The result set format contained an error.  Throwing exception.");
						TraceTopics.Tracker.note("Error Details:  Column index (3) out of range for transactionData.ResultSet.Tables[curResultSet].Columns.Count.  Column count is {}.", transactionData.ResultSet.Tables[curResultSet].Columns.Count);
						TransactionClient.LastError = "Column index (3) out of range for transactionData.ResultSet.Tables[curResultSet].Columns.Count.  Column count is " + transactionData.ResultSet.Tables[curResultSet].Columns.Count + ".";
						throw new IceLibException(TransactionClient.DataFormatErrorString);
					}

					if (transactionData.ResultSet.Tables[curResultSet].Columns.Count > 4)
					{
						// Column 4 is copied as text into ICUserId.
						annView.ICUserId = transactionData.ResultSet.Tables[curResultSet].Rows[curRecord][4].ToString();
						TraceTopics.Tracker.note("annotationViews[{}].ICUserId = {}", curRecord, annView.ICUserId);
					}
					else
					{
						TransactionClient.TransactionSettingsTransactionScope.Reset();
						TraceTopics.Tracker.error("The result set format contained an error.  Throwing exception.");
						TraceTopics.Tracker.note("Error Details:  Column index (4) out of range for transactionData.ResultSet.Tables[curResultSet].Columns.Count.  Column count is {}.", transactionData.ResultSet.Tables[curResultSet].Columns.Count);
						TransactionClient.LastError = "Column index (4) out of range for transactionData.ResultSet.Tables[curResultSet].Columns.Count.  Column count is " + transactionData.ResultSet.Tables[curResultSet].Columns.Count + ".";
						throw new IceLibException(TransactionClient.DataFormatErrorString);
					}

					if (transactionData.ResultSet.Tables[curResultSet].Columns.Count > 5)
					{
						// Column 5 is the annotation version.
						string tempVersion = transactionData.ResultSet.Tables[curResultSet].Rows[curRecord][5].ToString();
						// Empty text gives null. The annotation table therefore needs at least 6
						// columns, or the first data row throws at one of these checks.
						annView.Version = (string.IsNullOrEmpty(tempVersion)) ? new long?() : long.Parse(tempVersion);
						TraceTopics.Tracker.note("annotationViews[{}].Version = {}", curRecord, annView.Version);
					}
					else
					{
						TransactionClient.TransactionSettingsTransactionScope.Reset();
						TraceTopics.Tracker.error("The result set format contained an error.  Throwing exception.");
						TraceTopics.Tracker.note("Error Details:  Column index (5) out of range for transactionData.ResultSet.Tables[curResultSet].Columns.Count.  Column count is {}.", transactionData.ResultSet.Tables[curResultSet].Columns.Count);
						TransactionClient.LastError = "Column index (5) out of range for transactionData.ResultSet.Tables[curResultSet].Columns.Count.  Column count is " + transactionData.ResultSet.Tables[curResultSet].Columns.Count + ".";
						throw new IceLibException(TransactionClient.DataFormatErrorString);
					}

					//Add this annotation view to the collection
					annotationViews.Add(annView);
				}

				// Third section, tracker attributes, with the same skip and bounds sequence. After
				// it, curResultSet is not used again, so tables after this one are ignored.
				curResultSet++;
				if ((transactionData.ResultSet.Tables[curResultSet].Rows.Count >= 1 &&
					transactionData.ResultSet.Tables[curResultSet].Columns.Count == 1 &&
					long.Parse(transactionData.ResultSet.Tables[curResultSet].Rows[0][0].ToString()) == (long)ResultSetTypes.RowCount))
				{
					TraceTopics.Tracker.note("Result set {} is a row count result set.  Skipping.", curResultSet);
					curResultSet++;
				}

				// As in the earlier sections, this only checks that an attribute table exists; an
				// empty one is accepted.
				if (curResultSet >= transactionData.ResultSet.Tables.Count)
				{
					TransactionClient.TransactionSettingsTransactionScope.Reset();
					TraceTopics.Tracker.error("The result set format contained an error.  Throwing IceLibException.");
					TraceTopics.Tracker.note("Error Details:  The current result set index ({}) is out of range for the number of result sets ({}) contained in transactionData.ResultSet.Tables[].", curResultSet, transactionData.ResultSet.Tables.Count - 1);
					TransactionClient.LastError = "The current result set index (" + curResultSet + ") is out of range for the number of result sets (" + (transactionData.ResultSet.Tables.Count - 1) + ") contained in transactionData.ResultSet.Tables[].";
					throw new IceLibException(TransactionClient.DataFormatErrorString);
				}

				// Attribute rows also start at index 1, leaving row 0 out.
				for (int curRecord = 1; curRecord < transactionData.ResultSet.Tables[curResultSet].Rows.Count; curRecord++)
				{
					TrackerAttributeView trackerAttView = new TrackerAttributeView();

					if (transactionData.ResultSet.Tables[curResultSet].Columns.Count > 0)
					{
						// Column 0 is the attribute name as text.
						trackerAttView.Name = transactionData.ResultSet.Tables[curResultSet].Rows[curRecord][0].ToString();
						TraceTopics.Tracker.note("trackerAttributeViews[{}].Name = {}", curRecord, trackerAttView.Name);
					}
					else
					{
						TransactionClient.TransactionSettingsTransactionScope.Reset();
						TraceTopics.Tracker.error("The result set format contained an error.  Throwing exception.");
						TraceTopics.Tracker.note("Error Details:  Column index (0) out of range for transactionData.ResultSet.Tables[curResultSet].Columns.Count.  Column count is {}.", transactionData.ResultSet.Tables[curResultSet].Columns.Count);
						TransactionClient.LastError = "Column index (0) out of range for transactionData.ResultSet.Tables[curResultSet].Columns.Count.  Column count is " + transactionData.ResultSet.Tables[curResultSet].Columns.Count + ".";
						throw new IceLibException(TransactionClient.DataFormatErrorString);
					}

					if (transactionData.ResultSet.Tables[curResultSet].Columns.Count > 1)
					{
						// Column 1 is the attribute type id.
						string tempTAIDC = transactionData.ResultSet.Tables[curResultSet].Rows[curRecord][1].ToString();
						// Empty text gives null; other text must parse as a long.
						trackerAttView.TrackerAttributeTypeId = (string.IsNullOrEmpty(tempTAIDC)) ? new long?() : long.Parse(tempTAIDC);
						TraceTopics.Tracker.note("trackerAttributeViews[{}].TrackerAttributeTypeId = {}", curRecord, trackerAttView.TrackerAttributeTypeId);
					}
					else
					{
						TransactionClient.TransactionSettingsTransactionScope.Reset();
						TraceTopics.Tracker.error("The result set format contained an error.  Throwing exception.");
						TraceTopics.Tracker.note("Error Details:  Column index (1) out of range for transactionData.ResultSet.Tables[curResultSet].Columns.Count.  Column count is {}.", transactionData.ResultSet.Tables[curResultSet].Columns.Count);
						TransactionClient.LastError = "Column index (1) out of range for transactionData.ResultSet.Tables[curResultSet].Columns.Count.  Column count is " + transactionData.ResultSet.Tables[curResultSet].Columns.Count + ".";
						throw new IceLibException(TransactionClient.DataFormatErrorString);
					}

					if (transactionData.ResultSet.Tables[curResultSet].Columns.Count > 2)
					{
						// Column 2 keeps the attribute value as text, without conversion based on
						// the type id.
						trackerAttView.Value = transactionData.ResultSet.Tables[curResultSet].Rows[curRecord][2].ToString();
						TraceTopics.Tracker.note("trackerAttributeViews[{}].Value = {}", curRecord, trackerAttView.Value);
					}
					else
					{
						TransactionClient.TransactionSettingsTransactionScope.Reset();
						TraceTopics.Tracker.error("The result set format contained an error.  Throwing exception.");
						TraceTopics.Tracker.note("Error Details:  Column index (2) out of range for transactionData.ResultSet.Tables[curResultSet].Columns.Count.  Column count is {}.", transactionData.ResultSet.Tables[curResultSet].Columns.Count);
						TransactionClient.LastError = "Column index (2) out of range for transactionData.ResultSet.Tables[curResultSet].Columns.Count.  Column count is " + transactionData.ResultSet.Tables[curResultSet].Columns.Count + ".";
						throw new IceLibException(TransactionClient.DataFormatErrorString);
					}

					if (transactionData.ResultSet.Tables[curResultSet].Columns.Count > 3)
					{
						// Column 3 is the attribute version.
						string tempVersion = transactionData.ResultSet.Tables[curResultSet].Rows[curRecord][3].ToString();
						// The attribute table needs at least 4 columns; empty text gives a null
						// Version.
						trackerAttView.Version = (string.IsNullOrEmpty(tempVersion)) ? new long?() : long.Parse(tempVersion);
						TraceTopics.Tracker.note("trackerAttributeViews[{}].Version = {}", curRecord, trackerAttView.Version);
					}
					else
					{
						TransactionClient.TransactionSettingsTransactionScope.Reset();
						TraceTopics.Tracker.error("The result set format contained an error.  Throwing exception.");
						TraceTopics.Tracker.note("Error Details:  Column index (3) out of range for transactionData.ResultSet.Tables[curResultSet].Columns.Count.  Column count is {}.", transactionData.ResultSet.Tables[curResultSet].Columns.Count);
						TransactionClient.LastError = "Column index (3) out of range for transactionData.ResultSet.Tables[curResultSet].Columns.Count.  Column count is " + transactionData.ResultSet.Tables[curResultSet].Columns.Count + ".";
						throw new IceLibException(TransactionClient.DataFormatErrorString);
					}

					// Add this tracker attribute view to the collection
					trackerAttributeViews.Add(trackerAttView);
				}

				// Parse the interactionSegment (Output Parameters)
				if (transactionData.ResultSet.Tables[0].Rows.Count > 2)
				{
					// Each segment field follows the same three steps: clear it, convert column 2
					// of its row to a long and compare it with the null marker for its data type,
					// and only when the row is not null and column 3 is non-empty copy the value.
					// Both a null marker and an empty value therefore leave the field null.
					interactionSegment.Id = null;
					// String parameters are checked against StringNull. Convert.ToInt64 on column
					// 2's text throws if that text is not an integer.
					if (Convert.ToInt64(transactionData.ResultSet.Tables[0].Rows[2][2].ToString()) == (long)ParameterDataType.StringNull)
					{
						TraceTopics.Tracker.note("interactionSegment.Id:  transactionData.ResultSet.Tables[0].Rows[2][3] = NULL");
					}
					else
					{
						// A row with a non-null marker but empty text only logs "no value"; the
						// field stays null, just as in the marker case.
						if (transactionData.ResultSet.Tables[0].Rows[2][3].ToString().Length > 0)
						{
							interactionSegment.Id = transactionData.ResultSet.Tables[0].Rows[2][3].ToString();
							TraceTopics.Tracker.note("interactionSegment.Id:  transactionData.ResultSet.Tables[0].Rows[2][3] = {}", interactionSegment.Id);
						}
						else
						{
							TraceTopics.Tracker.note("No Value Returned for interactionSegment.Id (transactionData.ResultSet.Tables[0].Rows[2][3])");
						}
					}
				}
				else
				{
					// Table 0 needs more than 2 rows to reach row 2, so a shorter table throws
					// before any segment field is set. Each later field repeats the check for its
					// own row, so the first missing row decides the LastError text. Example: a
					// 10-row table fails at the row 10 check.
					TransactionClient.TransactionSettingsTransactionScope.Reset();
					TraceTopics.Tracker.error("The result set format contained an error.  Throwing exception.");
					TraceTopics.Tracker.note("Error Details:  Row index (2) out of range for transactionData.ResultSet.Tables[0].Rows.Count.  Row count is {}.", transactionData.ResultSet.Tables[0].Rows.Count);
					// The row message names the row index and the actual row count. Example: "Row
					// index (2) ... Row count is 2."
					TransactionClient.LastError = "Row index (2) out of range for transactionData.ResultSet.Tables[0].Rows.Count.  Row count is " + transactionData.ResultSet.Tables[0].Rows.Count + ".";
					throw new IceLibException(TransactionClient.DataFormatErrorString);
				}

				// Parse the interactionSegment (Output Parameters)
				if (transactionData.ResultSet.Tables[0].Rows.Count > 3)
				{
					// Integer fields are cleared to an empty nullable long and compared with the
					// IntegerNull marker.
					interactionSegment.TypeId = new long?();
					if (Convert.ToInt64(transactionData.ResultSet.Tables[0].Rows[3][2].ToString()) == (long)ParameterDataType.IntegerNull)
					{
						TraceTopics.Tracker.note("interactionSegment.TypeId:  transactionData.ResultSet.Tables[0].Rows[3][3] = NULL");
					}
					else
					{
						if (transactionData.ResultSet.Tables[0].Rows[3][3].ToString().Length > 0)
						{
							// Convert.ToInt64 is given the cell object itself, not its string.
							// Example: a cell holding "42" gives 42, and non-numeric text throws.
							interactionSegment.TypeId = Convert.ToInt64(transactionData.ResultSet.Tables[0].Rows[3][3]);
							TraceTopics.Tracker.note("interactionSegment.TypeId:  transactionData.ResultSet.Tables[0].Rows[3][3] = {}", interactionSegment.TypeId);
						}
						else
						{
							TraceTopics.Tracker.note("No Value Returned for interactionSegment.TypeId (transactionData.ResultSet.Tables[0].Rows[3][3])");
						}
					}
				}
				else
				{
					TransactionClient.TransactionSettingsTransactionScope.Reset();
					TraceTopics.Tracker.error("The result set format contained an error.  Throwing exception.");
					TraceTopics.Tracker.note("Error Details:  Row index (3) out of range for transactionData.ResultSet.Tables[0].Rows.Count.  Row count is {}.", transactionData.ResultSet.Tables[0].Rows.Count);
					TransactionClient.LastError = "Row index (3) out of range for transactionData.ResultSet.Tables[0].Rows.Count.  Row count is " + transactionData.ResultSet.Tables[0].Rows.Count + ".";
					throw new IceLibException(TransactionClient.DataFormatErrorString);
				}

				// Parse the interactionSegment (Output Parameters)
				if (transactionData.ResultSet.Tables[0].Rows.Count > 4)
				{
					// Previous and next interaction ids are plain strings and follow the
					// StringNull rule.
					interactionSegment.PreviousInteractionId = null;
					if (Convert.ToInt64(transactionData.ResultSet.Tables[0].Rows[4][2].ToString()) == (long)ParameterDataType.StringNull)
					{
						TraceTopics.Tracker.note("interactionSegment.sPrevIntxId:  transactionData.ResultSet.Tables[0].Rows[4][3] = NULL");
					}
					else
					{
						if (transactionData.ResultSet.Tables[0].Rows[4][3].ToString().Length > 0)
						{
							// The id text is stored as it is, without trimming or validation.
							interactionSegment.PreviousInteractionId = transactionData.ResultSet.Tables[0].Rows[4][3].ToString();
							TraceTopics.Tracker.note("interactionSegment.sPrevIntxId:  transactionData.ResultSet.Tables[0].Rows[4][3] = {}", interactionSegment.PreviousInteractionId);
						}
						else
						{
							TraceTopics.Tracker.note("No Value Returned for interactionSegment.sPrevIntxId (transactionData.ResultSet.Tables[0].Rows[4][3])");
						}
					}
				}
				else
				{
					TransactionClient.TransactionSettingsTransactionScope.Reset();
					TraceTopics.Tracker.error("The result set format contained an error.  Throwing exception.");
					TraceTopics.Tracker.note("Error Details:  Row index (4) out of range for transactionData.ResultSet.Tables[0].Rows.Count.  Row count is {}.", transactionData.ResultSet.Tables[0].Rows.Count);
					TransactionClient.LastError = "Row index (4) out of range for transactionData.ResultSet.Tables[0].Rows.Count.  Row count is " + transactionData.ResultSet.Tables[0].Rows.Count + ".";
					throw new IceLibException(TransactionClient.DataFormatErrorString);
				}

				// Parse the interactionSegment (Output Parameters)
				if (transactionData.ResultSet.Tables[0].Rows.Count > 5)
				{
					// Next interaction id, from row 5, read in the same way as the previous id.
					interactionSegment.NextInteractionId = null;
					if (Convert.ToInt64(transactionData.ResultSet.Tables[0].Rows[5][2].ToString()) == (long)ParameterDataType.StringNull)
					{
						TraceTopics.Tracker.note("interactionSegment.sNextIntxId:  transactionData.ResultSet.Tables[0].Rows[5][3] = NULL");
					}
					else
					{
						if (transactionData.ResultSet.Tables[0].Rows[5][3].ToString().Length > 0)
						{
							interactionSegment.NextInteractionId = transactionData.ResultSet.Tables[0].Rows[5][3].ToString();
							TraceTopics.Tracker.note("interactionSegment.NextInteractionId:  transactionData.ResultSet.Tables[0].Rows[5][3] = {}", interactionSegment.NextInteractionId);
						}
						else
						{
							TraceTopics.Tracker.note("No Value Returned for interactionSegment.sNextIntxId (transactionData.ResultSet.Tables[0].Rows[5][3])");
						}
					}
				}
				else
				{
					TransactionClient.TransactionSettingsTransactionScope.Reset();
					TraceTopics.Tracker.error("The result set format contained an error.  Throwing exception.");
					TraceTopics.Tracker.note("Error Details:  Row index (5) out of range for transactionData.ResultSet.Tables[0].Rows.Count.  Row count is {}.", transactionData.ResultSet.Tables[0].Rows.Count);
					TransactionClient.LastError = "Row index (5) out of range for transactionData.ResultSet.Tables[0].Rows.Count.  Row count is " + transactionData.ResultSet.Tables[0].Rows.Count + ".";
					throw new IceLibException(TransactionClient.DataFormatErrorString);
				}

				// Parse the interactionSegment (Output Parameters)
				if (transactionData.ResultSet.Tables[0].Rows.Count > 6)
				{
					// Conference id, from row 6, is a nullable long under the IntegerNull rule.
					interactionSegment.ConferenceId = new long?();
					if (Convert.ToInt64(transactionData.ResultSet.Tables[0].Rows[6][2].ToString()) == (long)ParameterDataType.IntegerNull)
					{
						TraceTopics.Tracker.note("interactionSegment.ConferenceId:  transactionData.ResultSet.Tables[0].Rows[6][3] = NULL");
					}
					else
					{
						if (transactionData.ResultSet.Tables[0].Rows[6][3].ToString().Length > 0)
						{
							interactionSegment.ConferenceId = Convert.ToInt64(transactionData.ResultSet.Tables[0].Rows[6][3]);
							TraceTopics.Tracker.note("interactionSegment.ConferenceId:  transactionData.ResultSet.Tables[0].Rows[6][3] = {}", interactionSegment.ConferenceId);
						}
						else
						{
							TraceTopics.Tracker.note("No Value Returned for interactionSegment.ConferenceId (transactionData.ResultSet.Tables[0].Rows[6][3])");
						}
					}
				}
				else
				{
					TransactionClient.TransactionSettingsTransactionScope.Reset();
					TraceTopics.Tracker.error("The result set format contained an error.  Throwing exception.");
					TraceTopics.Tracker.note("Error Details:  Row index (6) out of range for transactionData.ResultSet.Tables[0].Rows.Count.  Row count is {}.", transactionData.ResultSet.Tables[0].Rows.Count);
					TransactionClient.LastError = "Row index (6) out of range for transactionData.ResultSet.Tables[0].Rows.Count.  Row count is " + transactionData.ResultSet.Tables[0].Rows.Count + ".";
					throw new IceLibException(TransactionClient.DataFormatErrorString);
				}

				// Parse the interactionSegment (Output Parameters)
				if (transactionData.ResultSet.Tables[0].Rows.Count > 7)
				{
					// IsPrivate is cleared to an empty nullable bool, so a null marker or empty
					// text leaves it null rather than false.
					interactionSegment.IsPrivate = new bool?();
					if (Convert.ToInt64(transactionData.ResultSet.Tables[0].Rows[7][2].ToString()) == (long)ParameterDataType.IntegerNull)
					{
						TraceTopics.Tracker.note("interactionSegment.IsPrivate:  transactionData.ResultSet.Tables[0].Rows[7][3] = NULL");
					}
					else
					{
						if (transactionData.ResultSet.Tables[0].Rows[7][3].ToString().Length > 0)
						{
							// Only the text "1" gives true. Any other non-empty text, such as "0"
							// or "True", gives false.
							interactionSegment.IsPrivate = (transactionData.ResultSet.Tables[0].Rows[7][3].ToString() == "1");
							TraceTopics.Tracker.note("interactionSegment.IsPrivate:  transactionData.ResultSet.Tables[0].Rows[7][3] = {}", interactionSegment.IsPrivate);
						}
						else
						{
							TraceTopics.Tracker.note("No Value Returned for interactionSegment.IsPrivate (transactionData.ResultSet.Tables[0].Rows[7][3])");
						}
					}
				}
				else
				{
					TransactionClient.TransactionSettingsTransactionScope.Reset();
					TraceTopics.Tracker.error("The result set format contained an error.  Throwing exception.");
					TraceTopics.Tracker.note("Error Details:  Row index (7) out of range for transactionData.ResultSet.Tables[0].Rows.Count.  Row count is {}.", transactionData.ResultSet.Tables[0].Rows.Count);
					TransactionClient.LastError = "Row index (7) out of range for transactionData.ResultSet.Tables[0].Rows.Count.  Row count is " + transactionData.ResultSet.Tables[0].Rows.Count + ".";
					throw new IceLibException(TransactionClient.DataFormatErrorString);
				}

				// Parse the interactionSegment (Output Parameters)
				if (transactionData.ResultSet.Tables[0].Rows.Count > 8)
				{
					// Segment log, from row 8, is text under the StringNull rule.
					interactionSegment.SegmentLog = null;
					if (Convert.ToInt64(transactionData.ResultSet.Tables[0].Rows[8][2].ToString()) == (long)ParameterDataType.StringNull)
					{
						TraceTopics.Tracker.note("interactionSegment.SegmentLog:  transactionData.ResultSet.Tables[0].Rows[8][3] = NULL");
					}
					else
					{
						if (transactionData.ResultSet.Tables[0].Rows[8][3].ToString().Length > 0)
						{
							interactionSegment.SegmentLog = transactionData.ResultSet.Tables[0].Rows[8][3].ToString();
							TraceTopics.Tracker.note("interactionSegment.SegmentLog:  transactionData.ResultSet.Tables[0].Rows[8][3] = {}", interactionSegment.SegmentLog);
						}
						else
						{
							TraceTopics.Tracker.note("No Value Returned for interactionSegment.SegmentLog (transactionData.ResultSet.Tables[0].Rows[8][3])");
						}
					}
				}
				else
				{
					TransactionClient.TransactionSettingsTransactionScope.Reset();
					TraceTopics.Tracker.error("The result set format contained an error.  Throwing exception.");
					TraceTopics.Tracker.note("Error Details:  Row index (8) out of range for transactionData.ResultSet.Tables[0].Rows.Count.  Row count is {}.", transactionData.ResultSet.Tables[0].Rows.Count);
					TransactionClient.LastError = "Row index (8) out of range for transactionData.ResultSet.Tables[0].Rows.Count.  Row count is " + transactionData.ResultSet.Tables[0].Rows.Count + ".";
					throw new IceLibException(TransactionClient.DataFormatErrorString);
				}

				// Parse the interactionSegment (Output Parameters)
				if (transactionData.ResultSet.Tables[0].Rows.Count > 9)
				{
					// SegmentTypes is cleared to an empty nullable, so no segment type is set when
					// row 9 is null or empty.
					interactionSegment.SegmentTypes = new SegmentTypes?();
					if (Convert.ToInt64(transactionData.ResultSet.Tables[0].Rows[9][2].ToString()) == (long)ParameterDataType.IntegerNull)
					{
						TraceTopics.Tracker.note("interactionSegment.SegmentTypes:  transactionData.ResultSet.Tables[0].Rows[9][3] = NULL");
					}
					else
					{
						if (transactionData.ResultSet.Tables[0].Rows[9][3].ToString().Length > 0)
						{
							// The integer is cast to InternalSegmentTypes without a range check,
							// so any value that converts is accepted.
							InternalSegmentTypes internalSegmentTypes = (InternalSegmentTypes)Convert.ToInt64(transactionData.ResultSet.Tables[0].Rows[9][3]);
							// TrackerSearch.ToSegmentTypes converts the internal value into the
							// public SegmentTypes value stored on the segment.
							interactionSegment.SegmentTypes = TrackerSearch.ToSegmentTypes(internalSegmentTypes);
							TraceTopics.Tracker.note("interactionSegment.SegmentTypes:  transactionData.ResultSet.Tables[0].Rows[9][3] = {}", interactionSegment.SegmentTypes);
						}
						else
						{
							TraceTopics.Tracker.note("No Value Returned for interactionSegment.SegmentTypes (transactionData.ResultSet.Tables[0].Rows[9][3])");
						}
					}
				}
				else
				{
					TransactionClient.TransactionSettingsTransactionScope.Reset();
					TraceTopics.Tracker.error("The result set format contained an error.  Throwing exception.");
					TraceTopics.Tracker.note("Error Details:  Row index (9) out of range for transactionData.ResultSet.Tables[0].Rows.Count.  Row count is {}.", transactionData.ResultSet.Tables[0].Rows.Count);
					TransactionClient.LastError = "Row index (9) out of range for transactionData.ResultSet.Tables[0].Rows.Count.  Row count is " + transactionData.ResultSet.Tables[0].Rows.Count + ".";
					throw new IceLibException(TransactionClient.DataFormatErrorString);
				}

				// Parse the interactionSegment (Output Parameters)
				if (transactionData.ResultSet.Tables[0].Rows.Count > 10)
				{
					// Date fields use the DateTimeNull marker and are cleared to an empty nullable
					// DateTime first.
					interactionSegment.InteractionInstantiatedDateTime = new DateTime?();
					if (Convert.ToInt64(transactionData.ResultSet.Tables[0].Rows[10][2].ToString()) == (long)ParameterDataType.DateTimeNull)
					{
						TraceTopics.Tracker.note("interactionSegment.InteractionInstantiatedDateTime:  transactionData.ResultSet.Tables[0].Rows[10][3] = NULL");
					}
					else
					{
						if (transactionData.ResultSet.Tables[0].Rows[10][3].ToString().Length > 0)
						{
							string tempInstDate = transactionData.ResultSet.Tables[0].Rows[10][3].ToString();
							// The text is parsed with the invariant culture's date format, so the
							// same text gives the same value on any machine; text that is not a
							// date throws FormatException.
							interactionSegment.InteractionInstantiatedDateTime = (string.IsNullOrEmpty(tempInstDate)) ? new DateTime?() : DateTime.Parse(tempInstDate, CultureInfo.InvariantCulture.DateTimeFormat);
							TraceTopics.Tracker.note("interactionSegment.InteractionInstantiatedDateTime:  transactionData.ResultSet.Tables[0].Rows[10][3] = {}", interactionSegment.InteractionInstantiatedDateTime);
						}
						else
						{
							TraceTopics.Tracker.note("No Value Returned for interactionSegment.InteractionInstantiatedDateTime (transactionData.ResultSet.Tables[0].Rows[10][3])");
						}
					}
				}
				else
				{
					TransactionClient.TransactionSettingsTransactionScope.Reset();
					TraceTopics.Tracker.error("The result set format contained an error.  Throwing exception.");
					TraceTopics.Tracker.note("Error Details:  Row index (10) out of range for transactionData.ResultSet.Tables[0].Rows.Count.  Row count is {}.", transactionData.ResultSet.Tables[0].Rows.Count);
					TransactionClient.LastError = "Row index (10) out of range for transactionData.ResultSet.Tables[0].Rows.Count.  Row count is " + transactionData.ResultSet.Tables[0].Rows.Count + ".";
					throw new IceLibException(TransactionClient.DataFormatErrorString);
				}

				// Parse the interactionSegment (Output Parameters)
				if (transactionData.ResultSet.Tables[0].Rows.Count > 11)
				{
					// The segment's start time, from row 11, follows the same date rules as the
					// instantiated time.
					interactionSegment.StartDateTime = new DateTime?();
					if (Convert.ToInt64(transactionData.ResultSet.Tables[0].Rows[11][2].ToString()) == (long)ParameterDataType.DateTimeNull)
					{
						TraceTopics.Tracker.note("interactionSegment.StartDateTime:  transactionData.ResultSet.Tables[0].Rows[11][3] = NULL");
					}
					else
					{
						if (transactionData.ResultSet.Tables[0].Rows[11][3].ToString().Length > 0)
						{
							string tempSDate = transactionData.ResultSet.Tables[0].Rows[11][3].ToString();
							// Parsed with the same invariant format, so a format change in the
							// returned text affects both date fields alike.
							interactionSegment.StartDateTime = (string.IsNullOrEmpty(tempSDate)) ? new DateTime?() : DateTime.Parse(tempSDate, CultureInfo.InvariantCulture.DateTimeFormat);
							TraceTopics.Tracker.note("interactionSegment.StartDateTime:  transactionData.ResultSet.Tables[0].Rows[11][3] = {}", interactionSegment.StartDateTime);
						}
						else
						{
							TraceTopics.Tracker.note("No Value Returned for interactionSegment.StartDateTime (transactionData.ResultSet.Tables[0].Rows[11][3])");
						}
					}
				}
				else
				{
					TransactionClient.TransactionSettingsTransactionScope.Reset();
					TraceTopics.Tracker.error("The result set format contained an error.  Throwing exception.");
					TraceTopics.Tracker.note("Error Details:  Row index (11) out of range for transactionData.ResultSet.Tables[0].Rows.Count.  Row count is {}.", transactionData.ResultSet.Tables[0].Rows.Count);
					TransactionClient.LastError = "Row index (11) out of range for transactionData.ResultSet.Tables[0].Rows.Count.  Row count is " + transactionData.ResultSet.Tables[0].Rows.Count + ".";
					throw new IceLibException(TransactionClient.DataFormatErrorString);
				}

				// Parse the interactionSegment (Output Parameters)
				if (transactionData.ResultSet.Tables[0].Rows.Count > 12)
				{
					// Duration, from row 12, is a nullable long; a null marker leaves it null
					// rather than 0.
					interactionSegment.Duration = new long?();
					if (Convert.ToInt64(transactionData.ResultSet.Tables[0].Rows[12][2].ToString()) == (long)ParameterDataType.IntegerNull)
					{
						TraceTopics.Tracker.note("interactionSegment.Duration:  transactionData.ResultSet.Tables[0].Rows[12][3] = NULL");
					}
					else
					{
						if (transactionData.ResultSet.Tables[0].Rows[12][3].ToString().Length > 0)
						{
							// The duration is stored as returned, with no unit conversion.
							interactionSegment.Duration = Convert.ToInt64(transactionData.ResultSet.Tables[0].Rows[12][3]);
							TraceTopics.Tracker.note("interactionSegment.Duration:  transactionData.ResultSet.Tables[0].Rows[12][3] = {}", interactionSegment.Duration);
						}
						else
						{
							TraceTopics.Tracker.note("No Value Returned for interactionSegment.Duration (transactionData.ResultSet.Tables[0].Rows[12][3])");
						}
					}
				}
				else
				{
					TransactionClient.TransactionSettingsTransactionScope.Reset();
					TraceTopics.Tracker.error("The result set format contained an error.  Throwing exception.");
					TraceTopics.Tracker.note("Error Details:  Row index (12) out of range for transactionData.ResultSet.Tables[0].Rows.Count.  Row count is {}.", transactionData.ResultSet.Tables[0].Rows.Count);
					TransactionClient.LastError = "Row index (12) out of range for transactionData.ResultSet.Tables[0].Rows.Count.  Row count is " + transactionData.ResultSet.Tables[0].Rows.Count + ".";
					throw new IceLibException(TransactionClient.DataFormatErrorString);
				}

				// Parse the interactionSegment (Output Parameters)
				if (transactionData.ResultSet.Tables[0].Rows.Count > 13)
				{
					// Direction, from row 13, is kept as the raw number, unlike SegmentTypes,
					// which is mapped through TrackerSearch.
					interactionSegment.Direction = new long?();
					if (Convert.ToInt64(transactionData.ResultSet.Tables[0].Rows[13][2].ToString()) == (long)ParameterDataType.IntegerNull)
					{
						TraceTopics.Tracker.note("interactionSegment.Direction:  transactionData.ResultSet.Tables[0].Rows[13][3] = NULL");
					}
					else
					{
						if (transactionData.ResultSet.Tables[0].Rows[13][3].ToString().Length > 0)
						{
							interactionSegment.Direction = Convert.ToInt64(transactionData.ResultSet.Tables[0].Rows[13][3]);
							TraceTopics.Tracker.note("interactionSegment.Direction:  transactionData.ResultSet.Tables[0].Rows[13][3] = {}", interactionSegment.Direction);
						}
						else
						{
							TraceTopics.Tracker.note("No Value Returned for interactionSegment.nDirection (transactionData.ResultSet.Tables[0].Rows[13][3])");
						}
					}
				}
				else
				{
					TransactionClient.TransactionSettingsTransactionScope.Reset();
					TraceTopics.Tracker.error("The result set format contained an error.  Throwing exception.");
					TraceTopics.Tracker.note("Error Details:  Row index (13) out of range for transactionData.ResultSet.Tables[0].Rows.Count.  Row count is {}.", transactionData.ResultSet.Tables[0].Rows.Count);
					TransactionClient.LastError = "Row index (13) out of range for transactionData.ResultSet.Tables[0].Rows.Count.  Row count is " + transactionData.ResultSet.Tables[0].Rows.Count + ".";
					throw new IceLibException(TransactionClient.DataFormatErrorString);
				}

				// Parse the interactionSegment (Output Parameters)
				if (transactionData.ResultSet.Tables[0].Rows.Count > 14)
				{
					// Workgroup, from row 14, is text under the StringNull rule.
					interactionSegment.Workgroup = null;
					if (Convert.ToInt64(transactionData.ResultSet.Tables[0].Rows[14][2].ToString()) == (long)ParameterDataType.StringNull)
					{
						TraceTopics.Tracker.note("interactionSegment.Workgroup:  transactionData.ResultSet.Tables[0].Rows[14][3] = NULL");
					}
					else
					{
						if (transactionData.ResultSet.Tables[0].Rows[14][3].ToString().Length > 0)
						{
							interactionSegment.Workgroup = transactionData.ResultSet.Tables[0].Rows[14][3].ToString();
							TraceTopics.Tracker.note("interactionSegment.Workgroup:  transactionData.ResultSet.Tables[0].Rows[14][3] = {}", interactionSegment.Workgroup);
						}
						else
						{
							TraceTopics.Tracker.note("No Value Returned for interactionSegment.Workgroup (transactionData.ResultSet.Tables[0].Rows[14][3])");
						}
					}
				}
				else
				{
					TransactionClient.TransactionSettingsTransactionScope.Reset();
					TraceTopics.Tracker.error("The result set format contained an error.  Throwing exception.");
					TraceTopics.Tracker.note("Error Details:  Row index (14) out of range for transactionData.ResultSet.Tables[0].Rows.Count.  Row count is {}.", transactionData.ResultSet.Tables[0].Rows.Count);
					TransactionClient.LastError = "Row index (14) out of range for transactionData.ResultSet.Tables[0].Rows.Count.  Row count is " + transactionData.ResultSet.Tables[0].Rows.Count + ".";
					throw new IceLibException(TransactionClient.DataFormatErrorString);
				}
				// Parse the interactionSegment (Output Parameters)
				if (transactionData.ResultSet.Tables[0].Rows.Count > 15)
				{
					// Email subject, from row 15; empty text leaves it null.
					interactionSegment.EmailSubject = null;
					if (Convert.ToInt64(transactionData.ResultSet.Tables[0].Rows[15][2].ToString()) == (long)ParameterDataType.StringNull)
					{
						TraceTopics.Tracker.note("interactionSegment.EmailSubject:  transactionData.ResultSet.Tables[0].Rows[15][3] = NULL");
					}
					else
					{
						if (transactionData.ResultSet.Tables[0].Rows[15][3].ToString().Length > 0)
						{
							interactionSegment.EmailSubject = transactionData.ResultSet.Tables[0].Rows[15][3].ToString();
							TraceTopics.Tracker.note("interactionSegment.EmailSubject:  transactionData.ResultSet.Tables[0].Rows[15][3] = {}", interactionSegment.EmailSubject);
						}
						else
						{
							TraceTopics.Tracker.note("No Value Returned for interactionSegment.EmailSubject (transactionData.ResultSet.Tables[0].Rows[15][3])");
						}
					}
				}
				else
				{
					TransactionClient.TransactionSettingsTransactionScope.Reset();
					TraceTopics.Tracker.error("The result set format contained an error.  Throwing exception.");
					TraceTopics.Tracker.note("Error Details:  Row index (15) out of range for transactionData.ResultSet.Tables[0].Rows.Count.  Row count is {}.", transactionData.ResultSet.Tables[0].Rows.Count);
					TransactionClient.LastError = "Row index (15) out of range for transactionData.ResultSet.Tables[0].Rows.Count.  Row count is " + transactionData.ResultSet.Tables[0].Rows.Count + ".";
					throw new IceLibException(TransactionClient.DataFormatErrorString);
				}
				// Parse the interactionSegment (Output Parameters)
				if (transactionData.ResultSet.Tables[0].Rows.Count > 16)
				{
					// Email priority, from row 16, is a nullable long under the IntegerNull rule.
					interactionSegment.EmailPriority = new long?();
					if (Convert.ToInt64(transactionData.ResultSet.Tables[0].Rows[16][2].ToString()) == (long)ParameterDataType.IntegerNull)
					{
						TraceTopics.Tracker.note("interactionSegment.EmailPriority:  transactionData.ResultSet.Tables[0].Rows[16][3] = NULL");
					}
					else
					{
						if (transactionData.ResultSet.Tables[0].Rows[16][3].ToString().Length > 0)
						{
							interactionSegment.EmailPriority = Convert.ToInt64(transactionData.ResultSet.Tables[0].Rows[16][3]);
							TraceTopics.Tracker.note("interactionSegment.EmailPriority:  transactionData.ResultSet.Tables[0].Rows[16][3] = {}", interactionSegment.EmailPriority);
						}
						else
						{
							TraceTopics.Tracker.note("No Value Returned for interactionSegment.EmailPriority (transactionData.ResultSet.Tables[0].Rows[16][3])");
						}
					}
				}
				else
				{
					TransactionClient.TransactionSettingsTransactionScope.Reset();
					TraceTopics.Tracker.error("The result set format contained an error.  Throwing exception.");
					TraceTopics.Tracker.note("Error Details:  Row index (16) out of range for transactionData.ResultSet.Tables[0].Rows.Count.  Row count is {}.", transactionData.ResultSet.Tables[0].Rows.Count);
					TransactionClient.LastError = "Row index (16) out of range for transactionData.ResultSet.Tables[0].Rows.Count.  Row count is " + transactionData.ResultSet.Tables[0].Rows.Count + ".";
					throw new IceLibException(TransactionClient.DataFormatErrorString);
				}
				// Parse the interactionSegment (Output Parameters)
				if (transactionData.ResultSet.Tables[0].Rows.Count > 17)
				{
					// Email cc, from row 17, is kept as one string and is not split here.
					interactionSegment.EmailCc = null;
					if (Convert.ToInt64(transactionData.ResultSet.Tables[0].Rows[17][2].ToString()) == (long)ParameterDataType.StringNull)
					{
						TraceTopics.Tracker.note("interactionSegment.EmailCc:  transactionData.ResultSet.Tables[0].Rows[17][3] = NULL");
					}
					else
					{
						if (transactionData.ResultSet.Tables[0].Rows[17][3].ToString().Length > 0)
						{
							interactionSegment.EmailCc = transactionData.ResultSet.Tables[0].Rows[17][3].ToString();
							TraceTopics.Tracker.note("interactionSegment.EmailCc:  transactionData.ResultSet.Tables[0].Rows[17][3] = {}", interactionSegment.EmailCc);
						}
						else
						{
							TraceTopics.Tracker.note("No Value Returned for interactionSegment.EmailCc (transactionData.ResultSet.Tables[0].Rows[17][3])");
						}
					}
				}
				else
				{
					TransactionClient.TransactionSettingsTransactionScope.Reset();
					TraceTopics.Tracker.error("The result set format contained an error.  Throwing exception.");
					TraceTopics.Tracker.note("Error Details:  Row index (17) out of range for transactionData.ResultSet.Tables[0].Rows.Count.  Row count is {}.", transactionData.ResultSet.Tables[0].Rows.Count);
					TransactionClient.LastError = "Row index (17) out of range for transactionData.ResultSet.Tables[0].Rows.Count.  Row count is " + transactionData.ResultSet.Tables[0].Rows.Count + ".";
					throw new IceLibException(TransactionClient.DataFormatErrorString);
				}
				// Parse the interactionSegment (Output Parameters)
				if (transactionData.ResultSet.Tables[0].Rows.Count > 18)
				{
					// Account code, from row 18, is text under the StringNull rule.
					interactionSegment.AccountCode = null;
					if (Convert.ToInt64(transactionData.ResultSet.Tables[0].Rows[18][2].ToString()) == (long)ParameterDataType.StringNull)
					{
						TraceTopics.Tracker.note("interactionSegment.AccountCode:  transactionData.ResultSet.Tables[0].Rows[18][3] = NULL");
					}
					else
					{
						if (transactionData.ResultSet.Tables[0].Rows[18][3].ToString().Length > 0)
						{
							interactionSegment.AccountCode = transactionData.ResultSet.Tables[0].Rows[18][3].ToString();
							TraceTopics.Tracker.note("interactionSegment.AccountCode:  transactionData.ResultSet.Tables[0].Rows[18][3] = {}", interactionSegment.AccountCode);
						}
						else
						{
							TraceTopics.Tracker.note("No Value Returned for interactionSegment.AccountCode (transactionData.ResultSet.Tables[0].Rows[18][3])");
						}
					}
				}
				else
				{
					TransactionClient.TransactionSettingsTransactionScope.Reset();
					TraceTopics.Tracker.error("The result set format contained an error.  Throwing exception.");
					TraceTopics.Tracker.note("Error Details:  Row index (18) out of range for transactionData.ResultSet.Tables[0].Rows.Count.  Row count is {}.", transactionData.ResultSet.Tables[0].Rows.Count);
					TransactionClient.LastError = "Row index (18) out of range for transactionData.ResultSet.Tables[0].Rows.Count.  Row count is " + transactionData.ResultSet.Tables[0].Rows.Count + ".";
					throw new IceLibException(TransactionClient.DataFormatErrorString);
				}
				// Parse the interactionSegment (Output Parameters)
				if (transactionData.ResultSet.Tables[0].Rows.Count > 19)
				{
					// The segment's date offset, from row 19, is a nullable long and separate from
					// each participant's DateOffset.
					interactionSegment.DateOffset = new long?();
					if (Convert.ToInt64(transactionData.ResultSet.Tables[0].Rows[19][2].ToString()) == (long)ParameterDataType.IntegerNull)
					{
						TraceTopics.Tracker.note("interactionSegment.DateOffset:  transactionData.ResultSet.Tables[0].Rows[19][3] = NULL");
					}
					else
					{
						if (transactionData.ResultSet.Tables[0].Rows[19][3].ToString().Length > 0)
						{
							interactionSegment.DateOffset = Convert.ToInt64(transactionData.ResultSet.Tables[0].Rows[19][3]);
							TraceTopics.Tracker.note("interactionSegment.DateOffset:  transactionData.ResultSet.Tables[0].Rows[19][3] = {}", interactionSegment.DateOffset);
						}
						else
						{
							TraceTopics.Tracker.note("No Value Returned for interactionSegment.DateOffset (transactionData.ResultSet.Tables[0].Rows[19][3])");
						}
					}
				}
				else
				{
					TransactionClient.TransactionSettingsTransactionScope.Reset();
					TraceTopics.Tracker.error("The result set format contained an error.  Throwing exception.");
					TraceTopics.Tracker.note("Error Details:  Row index (19) out of range for transactionData.ResultSet.Tables[0].Rows.Count.  Row count is {}.", transactionData.ResultSet.Tables[0].Rows.Count);
					TransactionClient.LastError = "Row index (19) out of range for transactionData.ResultSet.Tables[0].Rows.Count.  Row count is " + transactionData.ResultSet.Tables[0].Rows.Count + ".";
					throw new IceLibException(TransactionClient.DataFormatErrorString);
				}

				// Parse the interactionSegment (Output Parameters)
				if (transactionData.ResultSet.Tables[0].Rows.Count > 20)
				{
					// Site id, from row 20, is a nullable long.
					interactionSegment.SiteId = new long?();
					if (Convert.ToInt64(transactionData.ResultSet.Tables[0].Rows[20][2].ToString()) == (long)ParameterDataType.IntegerNull)
					{
						TraceTopics.Tracker.note("interactionSegment.SiteId:  transactionData.ResultSet.Tables[0].Rows[20][3] = NULL");
					}
					else
					{
						if (transactionData.ResultSet.Tables[0].Rows[20][3].ToString().Length > 0)
						{
							interactionSegment.SiteId = Convert.ToInt64(transactionData.ResultSet.Tables[0].Rows[20][3]);
							TraceTopics.Tracker.note("interactionSegment.SiteId:  transactionData.ResultSet.Tables[0].Rows[20][3] = {}", interactionSegment.SiteId);
						}
						else
						{
							TraceTopics.Tracker.note("No Value Returned for interactionSegment.SiteId (transactionData.ResultSet.Tables[0].Rows[20][3])");
						}
					}
				}
				else
				{
					TransactionClient.TransactionSettingsTransactionScope.Reset();
					TraceTopics.Tracker.error("The result set format contained an error.  Throwing exception.");
					TraceTopics.Tracker.note("Error Details:  Row index (20) out of range for transactionData.ResultSet.Tables[0].Rows.Count.  Row count is {}.", transactionData.ResultSet.Tables[0].Rows.Count);
					TransactionClient.LastError = "Row index (20) out of range for transactionData.ResultSet.Tables[0].Rows.Count.  Row count is " + transactionData.ResultSet.Tables[0].Rows.Count + ".";
					throw new IceLibException(TransactionClient.DataFormatErrorString);
				}
				// Parse the interactionSegment (Output Parameters)
				if (transactionData.ResultSet.Tables[0].Rows.Count > 21)
				{
					// Application incident id, from row 21, is text under the StringNull rule.
					interactionSegment.ApplicationIncidentId = null;
					if (Convert.ToInt64(transactionData.ResultSet.Tables[0].Rows[21][2].ToString()) == (long)ParameterDataType.StringNull)
					{
						TraceTopics.Tracker.note("interactionSegment.ApplicationIncidentId:  transactionData.ResultSet.Tables[0].Rows[21][3] = NULL");
					}
					else
					{
						if (transactionData.ResultSet.Tables[0].Rows[21][3].ToString().Length > 0)
						{
							interactionSegment.ApplicationIncidentId = transactionData.ResultSet.Tables[0].Rows[21][3].ToString();
							TraceTopics.Tracker.note("interactionSegment.ApplicationIncidentId:  transactionData.ResultSet.Tables[0].Rows[21][3] = {}", interactionSegment.ApplicationIncidentId);
						}
						else
						{
							TraceTopics.Tracker.note("No Value Returned for interactionSegment.ApplicationIncidentId (transactionData.ResultSet.Tables[0].Rows[21][3])");
						}
					}
				}
				else
				{
					TransactionClient.TransactionSettingsTransactionScope.Reset();
					TraceTopics.Tracker.error("The result set format contained an error.  Throwing exception.");
					TraceTopics.Tracker.note("Error Details:  Row index (21) out of range for transactionData.ResultSet.Tables[0].Rows.Count.  Row count is {}.", transactionData.ResultSet.Tables[0].Rows.Count);
					TransactionClient.LastError = "Row index (21) out of range for transactionData.ResultSet.Tables[0].Rows.Count.  Row count is " + transactionData.ResultSet.Tables[0].Rows.Count + ".";
					throw new IceLibException(TransactionClient.DataFormatErrorString);
				}

				// Parse the interactionSegment (Output Parameters)
				if (transactionData.ResultSet.Tables[0].Rows.Count > 22)
				{
					// Modify time, from row 22, uses the DateTimeNull marker and the invariant
					// date format.
					interactionSegment.ModifyDateTime = new DateTime?();
					if (Convert.ToInt64(transactionData.ResultSet.Tables[0].Rows[22][2].ToString()) == (long)ParameterDataType.DateTimeNull)
					{
						TraceTopics.Tracker.note("interactionSegment.ModifyDateTime:  transactionData.ResultSet.Tables[0].Rows[22][3] = NULL");
					}
					else
					{
						if (transactionData.ResultSet.Tables[0].Rows[22][3].ToString().Length > 0)
						{
							string tempMDate = transactionData.ResultSet.Tables[0].Rows[22][3].ToString();
							interactionSegment.ModifyDateTime = (string.IsNullOrEmpty(tempMDate)) ? new DateTime?() : DateTime.Parse(tempMDate, CultureInfo.InvariantCulture.DateTimeFormat);
							TraceTopics.Tracker.note("interactionSegment.ModifyDateTime:  transactionData.ResultSet.Tables[0].Rows[22][3] = {}", interactionSegment.ModifyDateTime);
						}
						else
						{
							TraceTopics.Tracker.note("No Value Returned for interactionSegment.ModifyDateTime (transactionData.ResultSet.Tables[0].Rows[22][3])");
						}
					}
				}
				else
				{
					TransactionClient.TransactionSettingsTransactionScope.Reset();
					TraceTopics.Tracker.error("The result set format contained an error.  Throwing exception.");
					TraceTopics.Tracker.note("Error Details:  Row index (22) out of range for transactionData.ResultSet.Tables[0].Rows.Count.  Row count is {}.", transactionData.ResultSet.Tables[0].Rows.Count);
					TransactionClient.LastError = "Row index (22) out of range for transactionData.ResultSet.Tables[0].Rows.Count.  Row count is " + transactionData.ResultSet.Tables[0].Rows.Count + ".";
					throw new IceLibException(TransactionClient.DataFormatErrorString);
				}

				// Parse the interactionSegment (Output Parameters)
				if (transactionData.ResultSet.Tables[0].Rows.Count > 23)
				{
					// Version, from row 23, is the last row read. Because of the preceding check,
					// table 0 must have at least 24 rows for the method to return normally.
					interactionSegment.Version = new long?();
					if (Convert.ToInt64(transactionData.ResultSet.Tables[0].Rows[23][2].ToString()) == (long)ParameterDataType.IntegerNull)
					{
						TraceTopics.Tracker.note("interactionSegment.Version:  transactionData.ResultSet.Tables[0].Rows[23][3] = NULL");
					}
					else
					{
						if (transactionData.ResultSet.Tables[0].Rows[23][3].ToString().Length > 0)
						{
							// Version is converted from the cell object like the other integer
							// fields.
							interactionSegment.Version = Convert.ToInt64(transactionData.ResultSet.Tables[0].Rows[23][3]);
							TraceTopics.Tracker.note("interactionSegment.Version:  transactionData.ResultSet.Tables[0].Rows[23][3] = {}", interactionSegment.Version);
						}
						else
						{
							TraceTopics.Tracker.note("No Value Returned for interactionSegment.Version (transactionData.ResultSet.Tables[0].Rows[23][3])");
						}
					}
				}
				else
				{
					TransactionClient.TransactionSettingsTransactionScope.Reset();
					TraceTopics.Tracker.error("The result set format contained an error.  Throwing exception.");
					TraceTopics.Tracker.note("Error Details:  Row index (23) out of range for transactionData.ResultSet.Tables[0].Rows.Count.  Row count is {}.", transactionData.ResultSet.Tables[0].Rows.Count);
					TransactionClient.LastError = "Row index (23) out of range for transactionData.ResultSet.Tables[0].Rows.Count.  Row count is " + transactionData.ResultSet.Tables[0].Rows.Count + ".";
					throw new IceLibException(TransactionClient.DataFormatErrorString);
				}

				// Reset runs only after all three sections and every segment row have been read.
				// The segment and the three collections are then handed to InteractionDetails; a
				// section with no data rows passes an empty collection, never null.
				TransactionClient.TransactionSettingsTransactionScope.Reset();
				return new InteractionDetails(interactionSegment, participantViews, annotationViews, trackerAttributeViews);
			}
			else // Error executing the transaction
			{
				// The failure branch also resets the scope first, so every IceLibException in this
				// method leaves the shared settings restored.
				TransactionClient.TransactionSettingsTransactionScope.Reset();
				// The exception is built with the generic execution error text; the transaction's
				// warning is not part of its message.
				IceLibException icelibException = new IceLibException(TransactionClient.TransactionExecutionErrorString);

				// The warning returned with the failed transaction is written to the trace at
				// error level.
				TraceTopics.Tracker.error("Error executing transaction.  Throwing IceLibException.  Message:  {}", transactionData.WarningMessage);
				// LastError takes the transaction's WarningMessage, which is the only place the
				// failure reason is kept for the caller, before the exception is thrown.
				TransactionClient.LastError = transactionData.WarningMessage;
				throw icelibException;
			}
		}

	}
}

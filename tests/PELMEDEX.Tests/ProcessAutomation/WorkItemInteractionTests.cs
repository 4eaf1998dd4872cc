/*
 * Checks that a user queue yields a work item interaction carrying its process attributes, using a
 * session from the shared StandInFixture. It then checks that the same item, built again from its
 * interaction id, reads those attributes too, and that cancelling the process removes the item
 * from the queue. The queue is watched with the attribute list before its contents are read. Its
 * removal event is recorded into a list that the final waits poll.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PELMEDEX.IceLib;
using PELMEDEX.IceLib.Interactions;
using PELMEDEX.IceLib.ProcessAutomation;
using PELMEDEX.Tests.Session;
using Xunit;

namespace PELMEDEX.Tests.ProcessAutomation
{
    /// <summary>Work items: the "Work Item" interactions of process instances in the stand-in's interaction store.</summary>
    public class WorkItemInteractionTests : IClassFixture<StandInFixture>
    {
        /// <summary>
        /// Passed to StartWatching so that the queue reads these attributes; the assertions below
        /// read one work item property per name here.
        /// </summary>
        private static readonly string[] WorkItemAttributes =
        {
            WorkItemInteractionAttributeName.ProcessDefinitionId, WorkItemInteractionAttributeName.ProcessInstanceId,
            WorkItemInteractionAttributeName.ProcessNumericId, WorkItemInteractionAttributeName.WorkItemCategory,
            WorkItemInteractionAttributeName.WorkItemDescription, WorkItemInteractionAttributeName.WorkItemDueDate,
            WorkItemInteractionAttributeName.WorkItemInitiationTime, WorkItemInteractionAttributeName.WorkItemIsTransferable,
            WorkItemInteractionAttributeName.WorkItemError
        };

        private readonly StandInFixture _Fixture;

        /// <summary>
        /// xUnit gives every test of this class the same StandInFixture instance.
        /// </summary>
        public WorkItemInteractionTests(StandInFixture fixture)
        {
            _Fixture = fixture;
        }

        [Fact]
        public void WorkItemsComeFromTheQueueAndEndWithTheirProcess()
        {
            using (var session = _Fixture.Connect("carol", "carol-secret1"))
            {
                // The process manager registers the work item provider that the queue creates them with.
                var manager = ProcessManager.GetInstance(session);
                var queue = new InteractionQueue(InteractionsManager.GetInstance(session), new QueueId(QueueType.User, "carol"));
                // Filled from the InteractionRemoved handler, which may run on another thread, so
                // the handler and the polled count lock the list.
                var removed = new List<Interaction>();
                queue.InteractionRemoved += (s, e) => { lock (removed) removed.Add(e.Interaction); };
                // Watching starts before the contents are read and before the cancel, so the later
                // removal reaches the handler.
                queue.StartWatching(WorkItemAttributes);

                // OfType skips other kinds of interaction in the queue, and Single fails unless
                // exactly one work item is present.
                var item = queue.GetContents().OfType<WorkItemInteraction>().Single();
                Assert.Equal("4f1c2a60-0002-4c2e-9a51-000000000002", item.ProcessDefinitionId);
                Assert.Equal("9b7e1d20-0001-47a8-8d3e-000000000001", item.ProcessInstanceId);
                Assert.Equal("1001", item.ProcessNumericId);
                Assert.Equal("Onboarding", item.WorkItemCategory);
                Assert.Equal("Order a laptop for the new hire", item.WorkItemDescription);
                // Due and initiation times are compared in UTC with a one-minute tolerance, so the
                // time zone of the test machine does not matter.
                Assert.Equal(new DateTime(2026, 12, 20, 17, 0, 0, DateTimeKind.Utc), item.WorkItemDueDate.ToUniversalTime(), TimeSpan.FromMinutes(1));
                Assert.Equal(new DateTime(2026, 12, 1, 9, 0, 0, DateTimeKind.Utc), item.WorkItemInitiationTime.ToUniversalTime(), TimeSpan.FromMinutes(1));
                Assert.True(item.WorkItemIsTransferable);
                Assert.Equal("", item.WorkItemError);

                // A work item made from its id reads the same attributes; an unknown id is refused.
                var byId = new WorkItemInteraction(manager, item.InteractionId);
                // Only the category is watched on this copy, so only that property is asserted for
                // it.
                byId.StartWatching(new[] { WorkItemInteractionAttributeName.WorkItemCategory });
                Assert.Equal("Onboarding", byId.WorkItemCategory);
                // An interaction id the server does not know makes StartWatching throw; ThrowsAny
                // also accepts any subclass of IceLibException.
                Assert.ThrowsAny<IceLibException>(() => new WorkItemInteraction(manager, new InteractionId(424242)).StartWatching(WorkItemAttributes));

                // Cancelling its process ends the work item, which leaves the queue.
                Assert.True(manager.CancelProcessInstances(new[] { new ProcessInstanceCancelData(item.ProcessInstanceId, "hire withdrawn") }).Single().Success);
                // The removal arrives asynchronously, so the test polls under the lock until
                // exactly one removal has been recorded.
                Assert.True(StandInFixture.WaitFor(() => { lock (removed) return removed.Count == 1; }));
                // Same checks reference identity: the handler must receive the very object that
                // GetContents returned.
                Assert.Same(item, removed[0]);
                // The queue contents are polled on their own until no work item remains, because
                // the event alone does not show that the contents were updated.
                Assert.True(StandInFixture.WaitFor(() => !queue.GetContents().OfType<WorkItemInteraction>().Any()));
            }
        }
    }
}

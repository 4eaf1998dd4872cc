/*
 * Exercises pattern helpers: composable specifications over ints, a predicate builder that applies
 * a condition only when its flag is selected, a type-keyed singleton store, a presenter that
 * raises ViewSet when it is given a view, and a state machine driven by named triggers.
 * SingletonManager is static, so its test calls Clear at the end to leave no stored instances
 * behind.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PELMEDEX.Machines;
using PELMEDEX.Patterns;
using PELMEDEX.Patterns.Mvp;
using PELMEDEX.Patterns.Specification;
using Xunit;

namespace PELMEDEX.Tests.Common
{
    public class PatternsTests
    {
        [Fact]
        public void SpecificationsCombineWithAndOrAndNot()
        {
            ISpecification<int> teen = new RangeInclusiveSpecification<int>(13, 19);
            // This reads as (13 to 19 and not 15) or greater than 99. Traced: 12 and 20 fail the
            // range, 15 is removed by Not, 13 and 19 pass, and 100 passes through Or.
            ISpecification<int> spec = teen.And(new EqualsSpecification<int>(15).Not()).Or(new GreaterThanSpecification<int>(99));

            Assert.Equal(new[] { 13, 19, 100 }, new[] { 12, 13, 15, 19, 20, 100 }.Where(spec.IsSatisfiedBy).ToArray());
            // Through the non-generic interface, a value of another type is reported as not
            // satisfied instead of throwing.
            Assert.False(((ISpecification)spec).IsSatisfiedBy("not a number"));
        }

        [Flags]
        public enum Filters { None = 0, Even = 1, Big = 2 }

        [Fact]
        public void PredicateBuilderUsesOnlyTheSelectedFlags()
        {
            Predicate<int> even = n => n % 2 == 0;
            Predicate<int> big = Predicates.GreaterThan(10);

            // AndIf adds its predicate only when its flag is among the flags given to
            // BuildFromFlags. With only Even selected, 4 passes even though it is not above 10.
            // With both selected, 4 fails and 12 passes.
            Predicate<int> onlyEven = Predicates<int>.BuildFromFlags(Filters.Even, true).AndIf(Filters.Even, even).AndIf(Filters.Big, big).ToPredicate();
            Predicate<int> both = Predicates<int>.BuildFromFlags(Filters.Even | Filters.Big, true).AndIf(Filters.Even, even).AndIf(Filters.Big, big).ToPredicate();

            Assert.True(onlyEven(4));
            Assert.False(both(4));
            Assert.True(both(12));
            // InRangeExclusive(1, 5) admits 4 but not the bound 5. Not(EqualsAny(1, 2)) admits 3.
            Assert.True(Predicates.InRangeExclusive(1, 5)(4));
            Assert.False(Predicates.InRangeExclusive(1, 5)(5));
            Assert.True(Predicates<int>.Not(Predicates.EqualsAny(1, 2))(3));
        }

        /// <summary>
        /// Service has only a private constructor, so GetInstance must create it without any public
        /// constructor.
        /// </summary>
        public class Service { private Service() { } }

        [Fact]
        public void SingletonManagerCreatesOnceAndKeepsWhatIsSet()
        {
            var created = SingletonManager.GetInstance<Service>();
            Assert.Same(created, SingletonManager.GetInstance<Service>());

            var given = new List<int> { 7 };
            // SetInstance stores the given object under its type, List<int>, and GetInstance then
            // returns that object.
            SingletonManager.SetInstance(given);
            Assert.Same(given, SingletonManager.GetInstance<List<int>>());
            SingletonManager.Clear();
        }

        public interface IView { string Title { get; set; } }
        public class View : IView { public string Title { get; set; } }
        public class TitlePresenter : Presenter<IView>
        {
            /// <summary>
            /// The handler runs when View is assigned, so Title is already "ready" before the using
            /// block disposes the presenter.
            /// </summary>
            public TitlePresenter() { ViewSet += (s, e) => View.Title = "ready"; }
        }

        [Fact]
        public void PresenterTellsWhenItsViewIsSet()
        {
            var view = new View();
            using (var presenter = new TitlePresenter())
            {
                presenter.View = view;
            }

            Assert.Equal("ready", view.Title);
        }

        [Fact]
        public void StateMachineFollowsTransitionsConditionsAndDefaults()
        {
            var machine = new StateMachine<string>();
            var log = new List<string>();
            bool paid = false;
            Action idle = () => log.Add("idle"), running = () => log.Add("running"), stopped = () => log.Add("stopped");
            // Each state is an Action that runs on entry and appends to log. A transition is keyed
            // by the current state and a trigger, and the conditional one is taken only while its
            // condition returns true.
            machine.AddConditionalTransition(idle, "start", () => paid, running);
            machine.AddTransition(running, "pause", idle);
            machine.AddDefaultTransition("halt", stopped);

            // Traced: TransitionTo runs idle. The first "start" does nothing because paid is
            // false. The second "start" moves to running. "halt" has no transition from running,
            // so the default transition moves to stopped.
            machine.TransitionTo(idle);
            machine.Raise("start");
            paid = true;
            machine.Raise("start");
            machine.Raise("halt");

            Assert.Equal(new[] { "idle", "running", "stopped" }, log);
            Assert.Same(stopped, machine.CurrentState);
        }
    }
}

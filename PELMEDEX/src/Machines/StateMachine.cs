/*
 * Runs a state machine in which each state is an Action delegate and events of type TEvent move it
 * between states. Transitions are registered per start state, each with an optional condition,
 * along with default transitions that apply in any state. Raise looks up the current state's table
 * first and falls back to the defaults. TransitionTo must run once to set a starting state before
 * Raise, since a null CurrentState cannot be used as a dictionary key.
 */
using System;
using System.Collections.Generic;

namespace PELMEDEX.Machines
{
    /// <summary>
    /// A state machine whose states are actions and whose transitions are
    /// triggered by events. Usage requires synchronization.
    /// </summary>
    public class StateMachine<TEvent>
    {
        #region Constants and Fields

        /// <summary>
        /// Pairs an optional guard with the state to enter; a null Condition means the transition
        /// always fires.
        /// </summary>
        internal class ConditionalTransition
        {
            #region Constants and Fields

            public readonly Func<bool> Condition;
            public readonly Action TargetAction;

            #endregion

            #region Constructors and Destructors

            public ConditionalTransition(Func<bool> condition, Action targetAction)
            {
                this.Condition = condition;
                this.TargetAction = targetAction;
            }

            #endregion
        }

        /// <summary>
        /// Keyed by the state delegate, so lookups rely on delegate equality: the same method on
        /// the same target finds the same table.
        /// </summary>
        private readonly Dictionary<Action, Dictionary<TEvent, ConditionalTransition>> _Transitions =
            new Dictionary<Action, Dictionary<TEvent, ConditionalTransition>>();

        private readonly Dictionary<TEvent, ConditionalTransition> _UnhandledTransitions =
            new Dictionary<TEvent, ConditionalTransition>();

        #endregion

        #region Public Properties

        public Action CurrentState { get; protected set; }

        #endregion

        #region Public Methods

        public void AddTransition(Action startState, TEvent triggerEvent, Action endState)
        {
            AddConditionalTransition(startState, triggerEvent, null, endState);
        }

        public void AddConditionalTransition(Action startState, TEvent triggerEvent, Func<bool> condition, Action endState)
        {
            Dictionary<TEvent, ConditionalTransition> transitions;
            if (!this._Transitions.TryGetValue(startState, out transitions))
            {
                transitions = new Dictionary<TEvent, ConditionalTransition>();
                this._Transitions[startState] = transitions;
            }

            // Registering the same start state and event again replaces the earlier transition.
            transitions[triggerEvent] = new ConditionalTransition(condition, endState);
        }

        public void AddDefaultTransition(TEvent triggerEvent, Action endState)
        {
            AddDefaultConditionalTransition(triggerEvent, null, endState);
        }

        public void AddDefaultConditionalTransition(TEvent triggerEvent, Func<bool> condition, Action endState)
        {
            this._UnhandledTransitions[triggerEvent] = new ConditionalTransition(condition, endState);
        }

        public void TransitionTo(Action nextState)
        {
            // CurrentState is set before the action runs, so an event raised from inside the
            // action is dispatched from the new state.
            CurrentState = nextState;
            nextState();
        }

        private bool InnerRaise(IDictionary<TEvent, ConditionalTransition> stateActions, TEvent raisedEvent)
        {
            ConditionalTransition transition;
            if (stateActions.TryGetValue(raisedEvent, out transition))
            {
                if (transition.Condition == null || transition.Condition())
                {
                    TransitionTo(transition.TargetAction);
                    return true;
                }
            }

            return false;
        }

        public void Raise(TEvent raisedEvent)
        {
            Dictionary<TEvent, ConditionalTransition> stateActions;
            if (this._Transitions.TryGetValue(CurrentState, out stateActions))
            {
                if (InnerRaise(stateActions, raisedEvent))
                {
                    return;
                }
            }

            // Reached when the current state has no entry for the event or its condition returned
            // false; if no default transition matches either, the event is ignored.
            InnerRaise(this._UnhandledTransitions, raisedEvent);
        }

        #endregion
    }
}

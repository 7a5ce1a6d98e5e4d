/*
 * Stand-in for the C# runtime of the SMC state-machine compiler, which no registry serves here:
 * the base classes that the generated GameFSMContext and TournamentFSMContext derive from.
 */
using System;

namespace statemap
{
    public abstract class State
    {
        protected State(string name, int id)
        {
            Name = name;
            Id = id;
        }

        public string Name { get; private set; }
        public int Id { get; private set; }

        public override string ToString() { return Name; }
    }

    public abstract class FSMContext
    {
        [NonSerialized] protected State state_;
        [NonSerialized] protected string transition_ = string.Empty;

        protected FSMContext(State initialState) { state_ = initialState; }

        public abstract void EnterStartState();

        public void SetState(State state) { state_ = state; }

        public void ClearState() { state_ = null; }

        public string GetTransition() { return transition_; }
    }

    public class StateUndefinedException : Exception
    {
        public StateUndefinedException() : base("the state machine has no state: a transition is running") { }
    }

    public class TransitionUndefinedException : Exception
    {
        public TransitionUndefinedException(string reason) : base(reason) { }
    }
}

/*
 * Runs enter and exit callbacks for states keyed by T. SetState exits the current state, then
 * enters the new one with an optional parameter. Add replaces a state's callbacks, but the state
 * already current keeps its old onExit.
 */
using System;
using System.Collections.Generic;

namespace Framework.Common
{
    public class StateMachine<T>
    {
        private class State
        {
            public Action<object> onEnter;
            public Action onExit;
        }

        private readonly Dictionary<T, State> _states = new Dictionary<T, State>();
        private State _current;

        public void Add(T state, Action<object> onEnter = null, Action onExit = null)
        {
            _states[state] = new State { onEnter = onEnter, onExit = onExit };
        }

        public void SetState(T state, object param = null)
        {
            // The lookup comes first, so an unknown state throws KeyNotFoundException before the
            // current state is exited.
            State next = _states[state];
            Exit();
            _current = next;
            if (next.onEnter != null)
                next.onEnter(param);
        }

        // Removes every state; the current state's onExit is called when exitCurrentState is set.
        public void Clear(bool exitCurrentState)
        {
            if (exitCurrentState)
                Exit();
            _current = null;
            _states.Clear();
        }

        private void Exit()
        {
            State current = _current;
            // _current is cleared before onExit runs. A SetState called from onExit therefore
            // exits nothing, and when the outer call resumes, it makes its own state current over
            // the one just set.
            _current = null;
            if (current != null && current.onExit != null)
                current.onExit();
        }
    }
}

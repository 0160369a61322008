/*
 * Holds one current IState at a time; UpdateMachine passes each call on to it and does nothing
 * while no state is set.
 */
namespace StateMachines
{
    public class StateMachine
    {
        private IState _State;
        public IState State
        {
            get
            {
                return _State;
            }

            set
            {
                // The old state's Exit runs before the new value is stored. Assigning null only
                // exits the old state and leaves the machine idle.
                if (_State != null)
                    _State.Exit();

                _State = value;

                if (_State != null)
                {
                    _State.Owner = this;
                    _State.Enter();
                }
            }
        }

        public void UpdateMachine()
        {
            if (State != null)
                State.UpdateState();
        }
    }
}

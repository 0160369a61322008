/*
 * State contract: owner machine, Enter, UpdateState, and an int-returning Exit.
 */
namespace StateMachines
{
    public interface IState
    {
        StateMachine Owner { get; set; }
        void Enter();
        void UpdateState();
        int Exit();
    }
}

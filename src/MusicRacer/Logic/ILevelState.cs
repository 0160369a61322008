using System.Collections.Generic;
using StateMachines;

namespace MusicRacer.Logic
{
    /// <summary>
    /// A state that starts a level from the arguments the menu gathered.
    /// </summary>
    public interface ILevelState : IState
    {
        Dictionary<string, object> LevelArgs { get; set; }
    }
}

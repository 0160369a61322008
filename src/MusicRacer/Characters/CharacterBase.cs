/*
 * Abstract base component that holds an overridable reference to the level's logic.
 */
using MusicRacer.Logic;

using UnityEngine;

namespace MusicRacer.Characters
{
    public abstract class CharacterBase : MonoBehaviour
    {
        public virtual MusicalLevelLogic LevelLogic { get; set; }
    }
}

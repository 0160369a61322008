/*
 * Holds the level's content objects in a set and gives each added object a back-reference to this
 * manager.
 */
using System.Collections.Generic;
using MusicRacer.LevelModules.LevelContents;
using SoundUtils;
using UnityEngine;

namespace MusicRacer.LevelModules
{
    /// <summary>
    /// Keeps the level's live content objects.
    /// </summary>
    public class LevelContentManager : MonoBehaviour
    {
        public AudioTrackInfo audioTrackInfo;

        private readonly HashSet<LevelContentObj> objects = new HashSet<LevelContentObj>();

        public void AddObj(LevelContentObj obj)
        {
            objects.Add(obj);
            // Assigned on every call, including for an object the set already holds.
            obj.ContentManager = this;
        }

        public bool TryRemoveObj(LevelContentObj obj)
        {
            // Returns false when the object was not held. The object's ContentManager is left
            // unchanged.
            return objects.Remove(obj);
        }
    }
}

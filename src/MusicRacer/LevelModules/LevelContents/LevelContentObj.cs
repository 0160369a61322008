/*
 * Base for level content placed through a coordinates anchor. When destroyed, it calls
 * TryRemoveObj on its ContentManager if one is set.
 */
using UnityEngine;

namespace MusicRacer.LevelModules.LevelContents
{
	public class LevelContentObj : MonoBehaviour 
	{	
        public float radius;

        /// <summary>
        /// Subclasses write this anchor directly when they hide content.
        /// </summary>
        [SerializeField] protected CoordinatesAnchor.CoordsTr coordsGoComponent;
        public virtual CoordinatesAnchor.CoordsTr CoordsGoComponent { get { return coordsGoComponent; } }
        public virtual LevelContentManager ContentManager { get; set; }

        protected virtual void OnDestroy()
        {
            if (ContentManager != null)
            {
                ContentManager.TryRemoveObj(this);
            }
        }
    }
}

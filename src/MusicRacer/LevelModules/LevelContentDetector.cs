/*
 * Base component that holds a content manager reference and lets subclasses raise OnDetectEvent
 * for level content objects they find; its Awake and Update do nothing.
 */
using System;
using MusicRacer.LevelModules.LevelContents;
using UnityEngine;

namespace MusicRacer.LevelModules
{
	public class LevelContentDetector : MonoBehaviour
	{
        public LevelContentManager ContentManager { get; set; }

        public event Action<LevelContentObj> OnDetectEvent;
        protected void Invoke_OnDetect(LevelContentObj obj)
        {
            OnDetectEvent?.Invoke(obj);
        }

        protected virtual void Awake()
		{

		}
        protected virtual void Update()
		{

		}
    }
}

/*
 * Keeps the current quality setting and notifies registered observers when it changes. The static
 * constructor reads the saved name from PlayerPrefs, defaulting to "QualityMedium". SetQuality
 * saves the name in two places, applies a Unity quality level and calls every observer in the
 * order added. Observers keep the node from AddObserver and pass it back to RemoveObserver.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace MusicRacer.Managers
{
    public static class QualityManager
    {
        private static LinkedList<IQualityObserver> observers;
        private static string _currQuality;

        public static string CurrQuality { get { return _currQuality; } }

        static QualityManager()
        {
            observers = new LinkedList<IQualityObserver>();
            _currQuality = PlayerPrefs.GetString("QualityCurrent", "QualityMedium");
        }

        public static void SetQuality(string qualityName, int index)
        {
            SaveState saveState = new SaveState();
            saveState.SavestateString("QualityCurrent", qualityName);
            PlayerPrefs.SetString("QualityCurrent", qualityName);
            PlayerPrefs.Save();
            _currQuality = qualityName;
            // The index is reversed: index 0 selects level 3 and index 3 selects level 0; true
            // also applies the costly changes.
            QualitySettings.SetQualityLevel(3 - index, true);
            UpdateSetters();
        }

        public static LinkedListNode<IQualityObserver> AddObserver(IQualityObserver obs)
        {
            // The returned node is the only handle RemoveObserver accepts.
            return observers.AddLast(obs);
        }

        public static bool RemoveObserver(LinkedListNode<IQualityObserver> node)
        {
            try
            {
                // A null node throws ArgumentNullException, and a node that is already removed or
                // from another list throws InvalidOperationException; both give false.
                observers.Remove(node);
            }
            catch (ArgumentNullException)
            {
                return false;
            }
            catch (InvalidOperationException)
            {
                return false;
            }
            return true;
        }

        private static void UpdateSetters()
        {
            // An observer must not add or remove observers inside OnQualityChange, because
            // changing the list during this foreach throws.
            foreach (IQualityObserver observer in observers)
                observer.OnQualityChange();
        }
    }
}

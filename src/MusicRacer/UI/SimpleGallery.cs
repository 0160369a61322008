/*
 * Declares an empty singleton gallery component and the abstract base for gallery items. Each item
 * must supply Show and Hide, and may carry any object as Data.
 */
using System;
using UnityEngine;

namespace MusicRacer.UI
{
    public class SimpleGallery : SingletonMonoBeh<SimpleGallery>
    {

    }

    [System.Serializable]
    public abstract class SimpleGalleryItemBase
    {
        public virtual object Data
        {
            get;
            set;
        }
        public abstract void Show();
        public abstract void Hide();

    }
}

/*
 * Keeps two snapshots of this RectTransform, one for portrait and one for landscape: local
 * position, rotation, size, scale and an optional RectAspectScaler coefficient. It applies one of
 * them based on the PlayerPrefs key "Orientation", where 1 or a missing key means portrait and any
 * other value means landscape. Awake can record the layout as authored as the landscape snapshot.
 * The portrait snapshot comes from WriteToPortrait or from serialized Inspector data, and nothing
 * is applied until both exist. The choice is applied again on enable, whenever the static
 * OnOrientationChanged action is invoked, and on every Update. The static Orientation property
 * reads or writes the real screen orientation on mobile and a stored field elsewhere.
 */
using System;
using UnityEngine;

namespace UIUtils
{
    [RequireComponent(typeof(RectTransform))]
    public class CanvasPositionByOrientation : MonoBehaviour
    {
        public RectTransformClass lanscapeTransform = new RectTransformClass();
        public RectTransformClass portraitTransform = new RectTransformClass();
        public bool useWriteLandscape = true;
        public bool useAspectScaler;
        public RectAspectScaler rectAspectScaler;

        private RectTransform _rectTransform;
        /// <summary>
        /// Orientation used off mobile in place of Screen.orientation. It is static, so every
        /// instance shares it.
        /// </summary>
        private static ScreenOrientation fakeOrientation;

        [Header("Используйте ТОЛЬКО если знаете, что делаете!")]
        public bool useHardChanges;
        /// <summary>
        /// Returns null while the object is inactive in the hierarchy, so callers check
        /// activeInHierarchy first. The component is cached on the first active access.
        /// </summary>
        public RectTransform rectTransform
        {
            get {
                if(!gameObject.activeInHierarchy)
                {
                    return null;
                }
                if (_rectTransform == null)
                {
                    _rectTransform = GetComponent<RectTransform>();
                }
                return _rectTransform;
            }
        }


        public static ScreenOrientation Orientation
        {
            get
            {
                if (Application.isMobilePlatform)
                { 
                    return Screen.orientation;
                }
                else
                {
                    return fakeOrientation;
                }
            }
            set
            {
                if (Application.isMobilePlatform)
                {
                    Screen.orientation = value;
                }
                else
                {
                    fakeOrientation = value;
                }
            }
        }

        /// <summary>
        /// событие после изменения ориентации
        /// </summary>
        public static System.Action OnOrientationChanged = () => { };
        /// <summary>
        /// Both actions start as empty lambdas, so they can be invoked without a null check. Being
        /// static, they are shared by every instance.
        /// </summary>
        public static System.Action<bool> OnChangeOrientation = (bool a) => { };

        void Awake()
        {
            if (useWriteLandscape)
            {
                // Captures the scene-authored layout as the landscape snapshot and overwrites any
                // serialized one. WriteToLandscape does nothing if the object starts inactive.
                WriteToLandscape(); 
            }
        }

        void Start()
        {
            // The handler is added in Start and removed only in OnDestroy, so a disabled instance
            // is still called. The activeInHierarchy checks in the Set methods make that call a
            // no-op.
            OnOrientationChanged += OrientationChanged;
        }

        void OnEnable()
        {
            OrientationChanged();
        }

        void OnDestroy()
        {
            OnOrientationChanged -= OrientationChanged;
        }

        public void OrientationChanged()
        {
            // Unity's overloaded == makes this true for a destroyed component that a static
            // delegate still references.
            if (this == null)
            {
                return;
            }
            // A missing key defaults to 1, which means portrait.
            if (PlayerPrefs.GetInt("Orientation", 1) == 1)
            {
                SetPortrait();
            }
            else
            {
                SetLandscape();
            }
        }

        public void WriteToPortrait()
        {
            if(!gameObject.activeInHierarchy)
            {
                return;
            }
            portraitTransform.position = rectTransform.localPosition;
            // Stores the world rotation, while position and scale are stored as local values.
            portraitTransform.rotation = rectTransform.rotation;
            portraitTransform.size = rectTransform.sizeDelta;
            portraitTransform.scale = rectTransform.localScale;
            // SetPortrait and SetLandscape apply nothing until both snapshots carry this flag.
            portraitTransform.isDataWrited = true;
            if (useAspectScaler && rectAspectScaler != null)
            {
                // The coefficient is captured only when useAspectScaler is on and a scaler is set.
                // Otherwise the snapshot keeps its earlier value, 1 by default.
                portraitTransform.aspectCoeff = rectAspectScaler.aspectCoeff;
            }

        }

        public void WriteToLandscape()
        {
            if (!gameObject.activeInHierarchy)
            {
                return;
            }
            lanscapeTransform.position = rectTransform.localPosition;
            lanscapeTransform.rotation = rectTransform.rotation;
            lanscapeTransform.size = rectTransform.sizeDelta;
            lanscapeTransform.scale = rectTransform.localScale;
            lanscapeTransform.isDataWrited = true;
            if (useAspectScaler && rectAspectScaler != null)
            {
                lanscapeTransform.aspectCoeff = rectAspectScaler.aspectCoeff;
            }
        }
        public void SetPortrait()
        {
            if(this == null)
            {
                return;
            }
            // Requires both snapshots, so a component set up for only one orientation never
            // switches layout.
            if (!portraitTransform.isDataWrited || !lanscapeTransform.isDataWrited || !gameObject.activeInHierarchy)
                return;

            rectTransform.localPosition = portraitTransform.position;
            rectTransform.rotation = portraitTransform.rotation;
            rectTransform.sizeDelta = portraitTransform.size;
            rectTransform.localScale = portraitTransform.scale;
            if (useAspectScaler && rectAspectScaler != null)
            {
                // RectAspectScaler uses this coefficient to recompute the width from the height on
                // its own next Update.
                rectAspectScaler.aspectCoeff = portraitTransform.aspectCoeff;
            }
        }

        public void SetLandscape()
        {
            if (this == null)
            {
                return;
            }
            if (!lanscapeTransform.isDataWrited || !portraitTransform.isDataWrited || !gameObject.activeInHierarchy)
                return;
            rectTransform.localPosition = lanscapeTransform.position;
            rectTransform.rotation = lanscapeTransform.rotation;
            rectTransform.sizeDelta = lanscapeTransform.size;
            rectTransform.localScale = lanscapeTransform.scale;
            if(useAspectScaler && rectAspectScaler!=null)
            {
                rectAspectScaler.aspectCoeff = lanscapeTransform.aspectCoeff;
            }
        }

        private void Update()
        {
            // Polled every frame, so a PlayerPrefs change takes effect even without
            // OnOrientationChanged. Any other change to this transform is overwritten by the
            // snapshot on each frame.
            if (PlayerPrefs.GetInt("Orientation", 1) == 1)
            {
                SetPortrait();
            }
            else
            {
                SetLandscape();
            }
        }

        /// <summary>
        /// Serializable, so both snapshots are saved with the scene and can be edited in the
        /// Inspector. aspectCoeff defaults to 1, which leaves the width unscaled.
        /// </summary>
        [System.Serializable]
        public class RectTransformClass
        {
            public Vector3 position;
            public Quaternion rotation;
            public Vector2 size;
            public Vector3 scale;
            public bool isDataWrited;
            public float aspectCoeff = 1;
        }
    }

}

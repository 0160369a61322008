/*
 * Turns touches on a drag panel into cinematic camera control. One pointer rotates
 * CinematicState's Euler angles by the smoothed drag delta. Two pointers pinch to change the
 * distance passed to SplineCarUIModule.SetCameraDistance, kept between 1 and 3. Start and
 * OnDestroy subscribe and unsubscribe the pointer-down handler that resets the pinch baseline.
 */
using MusicRacer.UI.Modules.SplineCarModules;
using UnityEngine;
using UnityEngine.EventSystems;

namespace MusicRacer.UI.Modules.SplineCarModules {
    public class OrbitalCameraUI : MonoBehaviour {
        Vector2 smoothDelta;
        Vector2 smoothDeltaCurr;
        float lastPointerDistance = 0;
        float currCamDist;
        public Cinematic CinematicState;
        public SplineCarUIModule Module;
        public UIUtils.DragPanel DragPanel;

    

        // Start is called before the first frame update
        void Start()
        {
            DragPanel.OnPointerDownEvent += OnPointerDown;
        }
        private void OnDestroy()
        {
            DragPanel.OnPointerDownEvent -= OnPointerDown;
        }

        private void OnPointerDown(PointerEventData data)
        {
            // Clearing the baseline makes the first two-finger frame after a new touch produce no
            // zoom change, so the distance doesn't jump.
            lastPointerDistance = 0;
        }


        // Update is called once per frame
        public void Update()
        {
            if (CinematicState != null && DragPanel.Pointers.Count != 0)
            {
                if (DragPanel.Pointers.Count == 1)
                {
                    Vector3 eulerAngles = CinematicState.EulerAngles;

                    PointerEventData pointerEventData = DragPanel.Pointers[0];
                    // SmoothDamp with 0.3 s eases the raw pixel delta. smoothDelta only updates
                    // while one pointer is down, so it keeps its last value between drags;
                    // Mathf.Repeat keeps both angles in [0, 360).
                    smoothDelta = Vector2.SmoothDamp(smoothDelta, pointerEventData.delta, ref smoothDeltaCurr, 0.3f);
                    eulerAngles.x = Mathf.Repeat(eulerAngles.x - smoothDelta.y, 360f);
                    eulerAngles.y = Mathf.Repeat(eulerAngles.y - smoothDelta.x, 360f);
                    CinematicState.EulerAngles = eulerAngles;
                }
                else if(DragPanel.Pointers.Count == 2)
                {
                    var p1 = DragPanel.Pointers[0];
                    var p2 = DragPanel.Pointers[1];
                    Vector3 p1mod = Module.Cam.ScreenToViewportPoint(p1.position);
                    Vector3 p2mod = Module.Cam.ScreenToViewportPoint(p2.position);

                    float currPointerDistance = Vector2.Distance(p1mod, p2mod );
                    float dif = 0;
                    if (lastPointerDistance != 0)
                    {
                       // Distances are in viewport units. For example, fingers moving from 0.4 to
                       // 0.5 apart give dif 0.2, taking a distance of 2 to 1.8, so spreading the
                       // fingers brings the camera closer.
                       dif = (currPointerDistance - lastPointerDistance) * 2;
                    }

                    lastPointerDistance = currPointerDistance;


                    // currCamDist starts at 0, so the first pinch is clamped up to at least 1.
                    currCamDist = Mathf.Clamp(currCamDist - dif, 1, 3);

                    Module.SetCameraDistance(currCamDist);
                }
            }
        }
    }
}

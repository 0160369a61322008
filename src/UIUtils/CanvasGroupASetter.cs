/*
 * Eases a CanvasGroup's alpha toward min or max each frame, as chosen by the state flag. Update
 * sets the target from state on every frame, so a ToMin or ToMax call from outside lasts only
 * until the next Update. SetState is the call that keeps its effect. ToMinNow and ToMaxNow also
 * snap alpha at once.
 */
using UnityEngine;
using UnityEngine.UI;

namespace UIUtils
{
    public class CanvasGroupASetter : MonoBehaviour
    {
        public bool toMinNowOnEnable;
        public float lerpSpeed;
        public float min, max;
        public CanvasGroup group;
        public bool state;

        private float targ;

        public void SetState(bool s)
        {
            state = s;
        }

        public void ToMinNow()
        {
            group.alpha = min;
            targ = min;
        }

        public void ToMaxNow()
        {
            group.alpha = max;
            targ = max;
        }

        public void ToMin()
        {
            targ = min;
        }
        public void ToMax()
        {
            targ = max;
        }


        void Awake()
        {
            // Replaces any CanvasGroup assigned in the Inspector with the one on this object.
            group = GetComponent<CanvasGroup>();
        }

        void OnEnable()
        {
            if (toMinNowOnEnable)
            {
                ToMinNow();
            }

        }

        private void Update()
        {

            if (state)
            {
                ToMax();
            }
            else
            {
                ToMin();
            }
            // Each frame closes a fixed fraction of the remaining gap. For example, lerpSpeed 5 at
            // 0.02 s per frame closes 10%. Mathf.Lerp clamps t, so a t of 1 or more jumps straight
            // to the target.
            group.alpha = Mathf.Lerp(group.alpha, targ, lerpSpeed * Time.deltaTime);

        }
    }

}

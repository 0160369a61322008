/*
 * Like CanvasGroupASetter, but it eases a hidden parameter curr toward min or max and sets alpha
 * to curve.Evaluate(curr). Here min and max are positions on the curve's time axis, not alphas.
 * State picks the target on every frame. The curve shapes the fade, so the alpha can follow an
 * S-shape or overshoot while curr itself eases smoothly.
 */
using UnityEngine;
using UnityEngine.UI;

namespace UIUtils
{
    public class CanvasGroupASetterCurve : MonoBehaviour
    {
        public bool toMinNowOnEnable;
        public float lerpSpeed;
        public float min, max;
        public CanvasGroup group;
        public bool state;
        public AnimationCurve curve;


        private float targ;

        /// <summary>
        /// Starts at 0 and is changed only by Update. ToMinNow and ToMaxNow do not move it, so the
        /// next Update replaces their alpha with curve.Evaluate(curr).
        /// </summary>
        private float curr;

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
            curr = Mathf.Lerp(curr, targ, lerpSpeed * Time.deltaTime);
            // For example, min 0, max 1 and a curve from 0 to 1 fade alpha along the curve's shape
            // as curr approaches 1.
            group.alpha = curve.Evaluate(curr);

        }
    }

}

/*
 * Eases an Image's color toward the min or max color each frame, with the state flag choosing
 * which. Update sets the target from state on every frame, so state decides the end color.
 * ToMinNow and ToMaxNow set the color at once.
 */
using UnityEngine;
using UnityEngine.UI;

namespace UIUtils
{
    public class ImageColorSetter : MonoBehaviour
    {
        public bool toMinNowOnEnable;
        public float lerpSpeed;
        public Color min, max;
        public Image image;
        public bool state;

        private Color targCol;

        public void ToMinNow()
        {
            image.color = min;
            targCol = min;
        }

        public void ToMaxNow()
        {
            image.color = max;
            targCol = max;
        }

        public void ToMin()
        {
            targCol = min;
        }
        public void ToMax()
        {
            targCol = max;
        }


        void Awake()
        {
            // Replaces any Image assigned in the Inspector with the one on this object.
            image = GetComponent<Image>();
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
            // Color.Lerp clamps t to 0..1, so if lerpSpeed × deltaTime is 1 or more the color
            // jumps to the target in one frame.
            image.color = Color.Lerp(image.color, targCol, lerpSpeed * Time.deltaTime);

        }
    }

}

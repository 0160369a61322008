// Stand-in for UnityEngine's Canvas and CanvasGroup: they keep what is set on them and draw nothing.
namespace UnityEngine
{
    public class Canvas : Behaviour
    {
        public Camera worldCamera;
        public float planeDistance = 100f;
    }

    public class CanvasGroup : Behaviour
    {
        [SerializeField] private float alphaValue = 1f;
        public bool interactable = true;
        public bool blocksRaycasts = true;

        public float alpha { get => alphaValue; set => alphaValue = Mathf.Clamp01(value); }
    }
}

/*
 * Pages a horizontal strip of menus by drag. LateUpdate records a press to start a drag. Update
 * slides uiContainer toward the current page's slot plus the drag offset; on release, a drag past
 * pixToAutoMove pages left or right, saves the index under "LastMenu" and raises
 * OnMenuSwipedEvent. SwitchOff and SwitchOn let other objects block swiping.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using System;

public class SwipeMenu : MonoBehaviour
{
    private static SwipeMenu _instance;

    [SerializeField]
    private float unitsStep = 5.0f;

    [SerializeField]
    private int menusCount = 2;

    [SerializeField]
    private float uiMoveSpeedInUnits = -0.001f;

    [SerializeField]
    private Transform uiContainer;

    [SerializeField]
    private float pixToAutoMove = 100;

    [SerializeField]
    private float autoMoveLerp = 10;

    private int currentViewMenu;
    private Vector3 inputDownMousePosition = Vector3.zero;
    private bool isSwiping;
    public Action<int> OnMenuSwipedEvent = new Action<int>((int a) => { });

    public static SwipeMenu instance
    {
        get {
            if (_instance == null)
            {
                _instance = FindObjectOfType<SwipeMenu>();
            }
            return _instance; }
    }
    private bool isActive = true;

    public bool IsActive
    {
        get {
            return isActive; }
    }

    void Start()
    {
    }

    void LateUpdate()
    {
        // Checked in LateUpdate, after every Update, so a SwipeBlocker that switches the menu off
        // on the same press stops the drag from starting.
        if (isActive && Input.GetMouseButtonDown(0) && !isSwiping)
        {
            inputDownMousePosition = Input.mousePosition;
            isSwiping = true;
        }
    }

    void Update()
    {
        var movingDistance = 0.0f;

        if (isSwiping)
        {
            movingDistance = (inputDownMousePosition - Input.mousePosition).x;
        }

        Vector3 targetUIPosition = uiContainer.localPosition;
        if (isSwiping)
        {
            // The slot x is -unitsStep times the page, plus the drag (press minus current x) times
            // uiMoveSpeedInUnits: page 1, step 5 and a 200-pixel leftward drag give -5.2, so the
            // strip follows the finger.
            targetUIPosition = new Vector3((Vector3.left * unitsStep * currentViewMenu).x + movingDistance * uiMoveSpeedInUnits, 0.0f, 0.0f);
        }
        else
        {
            targetUIPosition = Vector3.left * unitsStep * currentViewMenu;
        }
        // Covers about a sixth of the gap per frame at 60 fps with the default autoMoveLerp of 10.
        uiContainer.localPosition = Vector3.Lerp(uiContainer.localPosition, targetUIPosition, autoMoveLerp * Time.deltaTime);

        if (isActive && Input.GetMouseButtonUp(0))
        {
            isSwiping = false;
            // A leftward drag of at least pixToAutoMove pixels goes to the next page unless
            // already on the last; the rightward check below mirrors it down to page 0.
            if ((inputDownMousePosition - Input.mousePosition).x >= pixToAutoMove && currentViewMenu < (menusCount - 1))
            {
                currentViewMenu++;

                SaveState stateInt = new SaveState();
                stateInt.SavestateInt("LastMenu", currentViewMenu);

                PlayerPrefs.SetInt("LastMenu", currentViewMenu);
                PlayerPrefs.Save();

                OnMenuSwipedEvent.Invoke(currentViewMenu);
            }

            if ((Input.mousePosition - inputDownMousePosition).x >= pixToAutoMove && currentViewMenu > 0)
            {
                currentViewMenu--;

                SaveState stateInt = new SaveState();
                stateInt.SavestateInt("LastMenu", currentViewMenu);

                PlayerPrefs.SetInt("LastMenu", currentViewMenu);
                PlayerPrefs.Save();

                OnMenuSwipedEvent.Invoke(currentViewMenu);
            }
        }
    }

    public void SwitchOn()
    {
        if (!isActive)
        {
            // Resetting the press point on re-enable keeps a release right after SwitchOn from
            // measuring against a stale press and paging.
            inputDownMousePosition = Input.mousePosition;
        }
        isActive = true;
    }

    public void SwitchOff()
    {
        isSwiping = false;
        isActive = false;
    }

    public void MoveTo(int index)
    {
        // Clamped to 0..menusCount-1, so with two menus 5 becomes 1 and -3 becomes 0; unlike a
        // swipe, this does not save "LastMenu".
        index = Mathf.Clamp(index, 0, Mathf.Max(menusCount - 1, 0));
        currentViewMenu = index;
        OnMenuSwipedEvent.Invoke(currentViewMenu);
    }
}

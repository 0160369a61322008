/*
 * Builds one row per cloud track in the main menu and keeps each row in step with the library. It
 * subscribes to the CloudMusicLibrary callbacks and sends each index to the matching row's state
 * method. It also polls download percentages every frame and shows the not-enough-coins panel when
 * that client event arrives. Rows and library entries share indices because Init creates the rows
 * in GetElements order.
 */
using System.Collections.Generic;
using MusicRacer.UI;
using UnityEngine;
using UnityEngine.EventSystems;

public class MainMenuUI : SingletonMonoBeh<MainMenuUI>,IClientEventListener,IEndDragHandler, IBeginDragHandler, IDragHandler
{
    [SerializeField] StartMenuUIModule uiModule;
    [SerializeField] CloudMusicLibrary cloudMusicLibrary;

    [SerializeField] RectTransform elementsTransformParent;
    [SerializeField] GameObject elementInstance;

    [SerializeField] GameObject tipText;

    [SerializeField] GameObject tipPrefab;

    [SerializeField] GameObject CodeNotEnough;

    [SerializeField] UnityEngine.UI.ScrollRect scroll;

    private List<IMenuElement> libraryElements = new List<IMenuElement>();

    /// <summary>
    /// Init runs before the handlers are attached, so the rows exist when the library's callbacks
    /// start firing.
    /// </summary>
    private void Awake()
    {
        Init();

        cloudMusicLibrary.OnCloudMusicLoadingError += OnCloundMusicLoadingError;
        cloudMusicLibrary.OnCloundMusicLoaded += OnCloundMusicLoaded;
        cloudMusicLibrary.OnBeginLoadingCloudMusic += OnBeginLoadingCloudMusic;
        cloudMusicLibrary.OnCloundMusicComplete += OnCloundMusicComplet;
        cloudMusicLibrary.OnCloundMusicHotIcon += OnCloundMusicHotIcon;
        cloudMusicLibrary.OnCloundMusicBuy += OnCloundMusicBuy;
        EventManager.Instance.RegisterClientEventListener(ClientEventType.ShowCoinNotEnouthyTip, this);
        scroll.onValueChanged.AddListener(OnChange);
    }
    /// <summary>
    /// Shows the tip text when the list is scrolled to within 2% of the bottom, where normalized y
    /// is 0.
    /// </summary>
    private void OnChange(Vector2 normalizedPosition)
    {
        if (normalizedPosition.y <= 0.02f)
        {
            tipText.SetActive(true);
        }
        else
        {
            tipText.SetActive(false);
        }
    }
    /// <summary>
    /// Every handler uses the library index directly as a row index, which relies on the one-to-one
    /// order set up in Init.
    /// </summary>
    void OnCloundMusicLoadingError(int id)
    {
        libraryElements[id].SwitchToLoadingUI();
    }

    void OnCloundMusicComplet(int id)
    {
        libraryElements[id].SwitchToBuyUI();
    }

    void OnCloundMusicBuy(int id, int glodNum)
    {
        libraryElements[id].SetBuySongPrice(glodNum);
    }

    void OnCloundMusicHotIcon(int id)
    {
        libraryElements[id].SwitchToHotIcon();
    }

    void OnBeginLoadingCloudMusic(int id)
    {
        libraryElements[id].SwitchToLoadingProgressUI();
    }

    void OnCloundMusicLoaded(int id)
    {
        libraryElements[id].SwitchToPlayUI();
    }

    /// <summary>
    /// Row i is bound to entry i, and a tip object is added after the last row.
    /// </summary>
    public void Init()
    {
        CodeNotEnough.SetActive(false);
        tipText.SetActive(false);
        List<string> elements = cloudMusicLibrary.GetElements;

        if (libraryElements.Count != 0)
        {
            for (int i = 0; i < libraryElements.Count; i++)
            {
                libraryElements[i].Destroy();
            }
        }

        for (int i = 0; i < elements.Count; i++)
        {
            GameObject obj = Instantiate(elementInstance, elementsTransformParent);
            IMenuElement element = obj.GetComponent<IMenuElement>();
            element.Init(i, cloudMusicLibrary);
            element.SetTitle(elements[i]);
            libraryElements.Add(element);
        }

        Instantiate(tipPrefab, elementsTransformParent);
    }

    /// <summary>
    /// Only entries that are loading get their text refreshed; for example, a loadingProgress of 42
    /// shows "42%".
    /// </summary>
    void Update()
    {
        for (int i = 0; i < cloudMusicLibrary.cloudMusicLibrary.Count; i++)
        {
            if (cloudMusicLibrary.cloudMusicLibrary[i].isLoadingInProgress)
                libraryElements[i].SetLoadingProgress(cloudMusicLibrary.cloudMusicLibrary[i].loadingProgress+"%");
        }
    }

    /// <summary>
    /// Removes the listener that Awake registered.
    /// </summary>
    void OnDestroy()
    {
        EventManager.Instance.UnRegisterClientEventListener(ClientEventType.ShowCoinNotEnouthyTip, this);
    }

    public void OnClientEventHandler(ClientEventType type, params object[] param)
    {
        if (type == ClientEventType.ShowCoinNotEnouthyTip)
        {
            CodeNotEnough.SetActive(true);
        }
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        Debug.Log("拖拽结束");
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        Debug.Log("拖拽开始");
    }

    public void OnDrag(PointerEventData eventData)
    {
        Debug.Log("拖拽。。。。");
    }
}

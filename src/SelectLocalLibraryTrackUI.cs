/*
 * Lists the tracks from localMusicLibrary as buttons and forwards track choices and back
 * navigation to the StartMenuUIModule. Awake wires the back button and builds the list, and Init
 * can be called again to rebuild it.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using MusicRacer.UI;

public class SelectLocalLibraryTrackUI : MonoBehaviour
{
    [SerializeField]
    public StartMenuUIModule uiModule;
    [SerializeField]
    private LocalMusicLibrary localMusicLibrary;
    [SerializeField]
    private RectTransform elementsTransformParent;
    [SerializeField]
    private Button elementInstance;
    [SerializeField]
    private Button backBtn;

    public Canvas canvas;

    private List<Button> libraryElements = new List<Button>();
    private void Awake()
    {
        if (backBtn != null)
            backBtn.onClick.AddListener(Back);
        Init();
    }
    public void Init()
    {
        List<string> elements = localMusicLibrary.GetElements;
        // Destroys the buttons from an earlier Init so that rebuilding does not duplicate rows.
        if (libraryElements.Count != 0)
        {
            for (int i = 0; i < libraryElements.Count; i++)
                Destroy(libraryElements[i].gameObject);
            libraryElements.Clear();
        }
        for (int i = 0; i < elements.Count; i++)
        {
            Button element = Instantiate(elementInstance, elementsTransformParent);
            // Each button's LibraryElement receives its index in the library list.
            element.GetComponent<LibraryElement>().Init(i, localMusicLibrary);
            // The label is the Text on the button's first child.
            element.transform.GetChild(0).GetComponent<Text>().text = elements[i];
            libraryElements.Add(element);
        }
    }
    public void SelectTrack(string title, string artist, string path, string soundLength)
    {
        // The constructor takes path first, then title, artist and length, which differs from this
        // method's parameter order.
        SoundUtils.AudioTrackInfo newAudioInfo = new SoundUtils.AudioTrackInfo(path, title, artist, soundLength);
        uiModule.SelectTrack(newAudioInfo);
    }
    public void Back()
    {
        canvas.gameObject.SetActive(false);
        uiModule.MoveCameraToTracksMenu();
    }
}

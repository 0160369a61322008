/*
 * Lists the tracks found by TrackFinder in a paged view, lets the player filter them by
 * favourites, shuffle them or search them, and hands the chosen track to the start menu.
 * SelectLocalTrackUI holds currentList, the array the page view draws from, and a state machine.
 * Its states (FavTrackList, SearchTrackList, ShuffledTrackList) replace currentList with their own
 * array and restore TrackFinder.TracksData in Exit. Each state updates ItemsCount where the list
 * length can change, then calls MoveTo so the visible rows are rebuilt from the new array.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DebugOnScreen;
using SoundUtils;
using StateMachines;
using UIUtils;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;


namespace MusicRacer.UI
{
    /// <summary>
    /// Shows only tracks whose path is a key in the stored favourites, in TracksData order. The
    /// list is built on Enter, so a favourite toggled while it is shown takes effect only when the
    /// list is entered again.
    /// </summary>
    public class FavTrackList : IState
    {
        private SelectLocalTrackUI trackUI;
        private PageView pageView;
        private ImageColorSetter favImage;

        public StateMachine Owner { get; set; }


        public FavTrackList(SelectLocalTrackUI trackUI, PageView pageView, ImageColorSetter favImage)
        {
            this.trackUI = trackUI;
            this.pageView = pageView;
            this.favImage = favImage;
        }


        public void Enter()
        {
            favImage.state = true;
            List<AudioTrackInfo> favList = new List<AudioTrackInfo>();
            AudioTrackInfo[] allTracks = TrackFinder.TracksData;
            PlayerInfo.PlayerData.Dict_string favDict = PlayerInfo.PlayerStorage.CurrData.favTracks;
            for (int i = 0; i < allTracks.Length; i++)
            {
                if (favDict.ContainsKey(allTracks[i].path))
                {
                    favList.Add(allTracks[i]);
                }
            }

            trackUI.currentList = favList.ToArray();
            pageView.ItemsCount = trackUI.currentList.Length;
            // The page view gets the new count first, then rebuilds its rows at the current
            // position from the new array.
            pageView.MoveTo(pageView.CurrItemIndex);
        }


        public void UpdateState()
        {

        }


        /// <summary>
        /// Restores the full list and resets ItemsCount, since the favourites list may be shorter.
        /// </summary>
        public int Exit()
        {
            favImage.state = false;
            trackUI.currentList = TrackFinder.TracksData;
            pageView.ItemsCount = trackUI.currentList.Length;
            pageView.MoveTo(pageView.CurrItemIndex);
            return 0;
        }
    }


    public class SearchTrackList : IState
    {
        private SelectLocalTrackUI trackUI;
        private PageView pageView;

        public StateMachine Owner { get; set; }


        public SearchTrackList(SelectLocalTrackUI trackUI, PageView pageView)
        {
            this.trackUI = trackUI;
            this.pageView = pageView;
        }


        public void Enter()
        {

        }


        public void UpdateState()
        {

        }


        public int Exit()
        {
            trackUI.currentList = TrackFinder.TracksData;
            pageView.ItemsCount = trackUI.currentList.Length;
            pageView.MoveTo(pageView.CurrItemIndex);
            return 0;
        }


        /// <summary>
        /// Case-insensitive substring match on title or artist; searching love keeps a track titled
        /// Lovely Day. Results start from item 0.
        /// </summary>
        public void UpdateSearch(string str)
        {
            List<AudioTrackInfo> foundList = new List<AudioTrackInfo>();
            for (int i = 0; i < TrackFinder.TracksData.Length; i++)
            {
                if (TrackFinder.TracksData[i].title.IndexOf(str, StringComparison.OrdinalIgnoreCase) >= 0 ||
                    TrackFinder.TracksData[i].artist.IndexOf(str, StringComparison.OrdinalIgnoreCase) >= 0)
                {
                    foundList.Add(TrackFinder.TracksData[i]);
                }
            }

            trackUI.currentList = foundList.ToArray();
            pageView.ItemsCount = trackUI.currentList.Length;
            pageView.MoveTo(0);
        }
    }


    public class SelectLocalTrackUI : MonoBehaviour
    {
        public event System.Action<TrackListElem> OnSelectElemEvent;
        public event System.Action<AudioTrackInfo> OnSelectInfoEvent;

        [SerializeField]
        private StartMenuUIModule uiModule;
        [SerializeField]
        private TrackListElem trackListElem_prefab;
        [SerializeField]
        private PageView pageView;
        [SerializeField]
        private ImageColorSetter shuffleImage;
        [SerializeField]
        private ImageColorSetter favImage;
        [SerializeField]
        private InputField searchField;
        [SerializeField]
        private GameObject emptyLabel;

        /// <summary>
        /// The array that ElemInitializer fills PageView rows from; each state points it at its own
        /// array.
        /// </summary>
        [HideInInspector]
        public AudioTrackInfo[] currentList;

        
        private StateMachine pageViewMachine;


        /// <summary>
        /// Pressing the toggle while shuffle is active clears the state. Otherwise a new
        /// ShuffledTrackList replaces whatever state is active, so each activation draws a fresh
        /// order.
        /// </summary>
        public void ShuffleToggle()
        {

            if (pageViewMachine.State != null && pageViewMachine.State.GetType() == typeof(ShuffledTrackList))
            {
                pageViewMachine.State = null;
                return;
            }

            pageViewMachine.State = new ShuffledTrackList(this, pageView, shuffleImage);
        }


        public void FavToggle()
        {

            if (pageViewMachine.State != null && pageViewMachine.State.GetType() == typeof(FavTrackList))
            {
                pageViewMachine.State = null;
                return;
            }

            pageViewMachine.State = new FavTrackList(this, pageView, favImage);
        }


        /// <summary>
        /// Bound to the search field's onValueChanged. An empty string leaves search mode only when
        /// search is active. A non-empty string reuses the active SearchTrackList, or replaces any
        /// other state with a new one before filtering.
        /// </summary>
        private void SearchUpdate(string str)
        {

            if (str == "" && pageViewMachine.State != null && pageViewMachine.State.GetType() == typeof(SearchTrackList))
            {
                pageViewMachine.State = null;
                return;
            }


            if (str != "")
            {
                if (pageViewMachine.State == null || pageViewMachine.State.GetType() != typeof(SearchTrackList))
                {
                    var searchTrackList = new SearchTrackList(this, pageView);
                    pageViewMachine.State = searchTrackList;
                    searchTrackList.UpdateSearch(str);
                    return;
                }
                else
                {
                    (pageViewMachine.State as SearchTrackList).UpdateSearch(str);
                    return;
                }
            }
        }



        public void Enable()
        {
            TrackFinder.FindTracks();
            gameObject.SetActive(true);
        }


        /// <summary>
        /// TrackFinder.FindTracks runs on every enable, but the state machine, the search listener
        /// and the page view are set up only once; a later enable clears the search, leaves the
        /// active view and shows the tracks found again.
        /// </summary>
        private void OnEnable()
        {
            Enable();
            if (!pageView.IsInitiliazed)
            {
                pageViewMachine = new StateMachine(); 
                
                searchField.onValueChanged.AddListener(SearchUpdate);
                currentList = TrackFinder.TracksData;
                pageView.Init(trackListElem_prefab, currentList.Length, ElemConstrustor, ElemInitializer);
            }
            else
            {
                searchField.text = "";
                pageViewMachine.State = null;
                currentList = TrackFinder.TracksData;
                pageView.ItemsCount = currentList.Length;
            }
            // The empty label follows TracksData, not currentList, so it shows whether any track
            // was found rather than whether a filter matched.
            emptyLabel.SetActive(TrackFinder.TracksData.Length == 0);
        }


        /// <summary>
        /// Called once from Start with a 0.5 s delay; steps the page view back after the wait.
        /// </summary>
        private IEnumerator LoadTrackListDelayed(float delay)
        {
            yield return new WaitForSeconds(delay);

            pageView.MoveBack();
        }


        private TrackListElem ElemConstrustor()
        {
            return Instantiate(trackListElem_prefab);
        }


        /// <summary>
        /// A row can be initialized again with another index, so old click listeners are removed
        /// first. Each row keeps one handler that passes the row itself, whose Data is current at
        /// click time.
        /// </summary>
        private void ElemInitializer(UnityEngine.MonoBehaviour obj, int index)
        {
            var elem = (TrackListElem)obj;
            elem.Data = currentList[index];
            elem.button.onClick.RemoveAllListeners();
            elem.button.onClick.AddListener(() => OnSelectTrackHandler(elem));
        }


        /// <summary>
        /// Raises both events before the module is told, then hides this list and opens the first
        /// child of the mode-selection UI.
        /// </summary>
        private void OnSelectTrackHandler(TrackListElem elem)
        {
            OnSelectElemEvent?.Invoke(elem);
            OnSelectInfoEvent?.Invoke(elem.Data);
            uiModule.SelectTrack(elem.Data);
            uiModule.MoveCameraToModeMenu();
            gameObject.SetActive(false);
            uiModule.selectModeUI.GetChild(0).gameObject.SetActive(true);
            Debuger.Log(elem.Data.path);
        }

        private void Start()
        {
            StartCoroutine(LoadTrackListDelayed(0.5f));
        }
    }



    public class ShuffledTrackList : IState
    {
        private SelectLocalTrackUI trackUI;
        private PageView pageView;
        private ImageColorSetter shuffleImage;

        private AudioTrackInfo[] shuffledTracks;

        public StateMachine Owner { get; set; }


        public ShuffledTrackList(SelectLocalTrackUI trackUI, PageView pageView, ImageColorSetter shuffleImage)
        {
            this.trackUI = trackUI;
            this.pageView = pageView;
            this.shuffleImage = shuffleImage;
            // Copies the array so shuffling doesn't reorder TracksData, which Exit and the other
            // states restore as the full list. The track objects themselves are shared.
            shuffledTracks = (AudioTrackInfo[])TrackFinder.TracksData.Clone();
        }

        /// <summary>
        /// Each Enter reshuffles the copy. ItemsCount isn't set because the copy has the length
        /// TracksData had when the state was constructed.
        /// </summary>
        public void Enter()
        {
            shuffleImage.state = true;
            new System.Random().Shuffle(shuffledTracks);
            trackUI.currentList = shuffledTracks;
            pageView.MoveTo(pageView.CurrItemIndex);
        }


        public void UpdateState()
        {

        }


        public int Exit()
        {
            shuffleImage.state = false;
            trackUI.currentList = TrackFinder.TracksData;
            pageView.MoveTo(pageView.CurrItemIndex);
            return 0;
        }
    }
}

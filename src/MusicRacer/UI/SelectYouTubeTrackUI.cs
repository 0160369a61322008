/*
 * Controls the screen for picking a YouTube track, switching between a popular page and a search
 * page through a small StateMachine whose states show their page on Enter and hide it on Exit.
 * Enable activates the screen and always opens on the search page, and search requests switch to
 * the search page before starting the search in YouTubeUI. ClickBack moves the camera back to the
 * tracks menu and hides the selection objects.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

namespace MusicRacer.UI
{
    public class SelectYouTubeTrackUI : MonoBehaviour
    {
        private static SelectYouTubeTrackUI _instance;
        /// <summary>
        /// Returns the cached instance, searching the scene for one on first use.
        /// </summary>
        public static SelectYouTubeTrackUI instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = FindObjectOfType<SelectYouTubeTrackUI>();
                }
                return _instance;
            }
        }
 
        public StartMenuUIModule UIModule;

        [SerializeField]
        private YouTubePopularPage popularPage;
        [SerializeField]
        private YouTubeSearchPage searchPage;
        [SerializeField]
        private GameObject loadingWindow;
        [SerializeField]
        private InputField inputField;

        private StateMachines.StateMachine stateMachine;

        /// <summary>
        /// Each Show*Page call builds a fresh state object around the same shared page.
        /// </summary>
        private class PopularPageState : StateMachines.IState
        {
            public StateMachines.StateMachine Owner { get; set; }
            public YouTubePopularPage PopularPage { get; set; }

            public PopularPageState(YouTubePopularPage popularPage)
            {
                PopularPage = popularPage;
            }
            public void Enter()
            {
                PopularPage.Show();
            }
            public int Exit()
            {
                PopularPage.Hide();
                return 0;
            }
            public void UpdateState()
            {

            }
        }
        private class SearchPageState : StateMachines.IState
        {
            public StateMachines.StateMachine Owner { get; set; }
            public YouTubeSearchPage SearchPage { get; set; }
            public SearchPageState(YouTubeSearchPage searchPage)
            {
                SearchPage = searchPage;
            }
            public void Enter()
            {
                SearchPage.Show();
            }
            public int Exit()
            {
                SearchPage.Hide();
                return (0);
            }
            public void UpdateState()
            {
            }
        }


        public GameObject selectYoutubeObjects;

        public void Enable()
        {
            gameObject.SetActive(true);
            selectYoutubeObjects.SetActive(true);
            Init();
        }

        public void ClickBack()
        {
            UIModule.MoveCameraToTracksMenu();

            
            // Only selectYoutubeObjects is hidden; this object stays active.
            selectYoutubeObjects.SetActive(false);
        }

        public void SubmitSearchRequest(string request)
        {
            // Null or empty requests are ignored and leave the current page as it is.
            if (string.IsNullOrEmpty(request))
            {
                return;
            }           
            ShowSearchPage();
            // The request is copied into inputField before Search is started.
            inputField.text = request;
            GalsaLor.Modules.YouTube.YouTubeUI.Instance.Search();
        }

        public void SubmitSearchRequest()
        {
            if (string.IsNullOrEmpty(inputField.text))
            {
                return;
            }
         
            ShowSearchPage();
            GalsaLor.Modules.YouTube.YouTubeUI.Instance.Search();
        }

        public void ShowPopularPage()
        {
          
            // Pages change only by assigning State; ShowSearchPage does the same with the search
            // page.
            PopularPageState state = new SelectYouTubeTrackUI.PopularPageState(popularPage);
            stateMachine.State = state;
        }

        public void ShowSearchPage()
        {
            SearchPageState state = new SelectYouTubeTrackUI.SearchPageState(searchPage);
            stateMachine.State = state;
        }

        public void ShowLoadingScreen()
        {
            loadingWindow.SetActive(true);
        }

        public void HideLoadingScreen()
        {
            loadingWindow.SetActive(false);
        }

        void Awake()
        {
            stateMachine = new StateMachines.StateMachine();
        }
        void Init()
        {
            // Covers a call made before Awake has created the state machine.
            if (stateMachine == null)
            {
                stateMachine = new StateMachines.StateMachine();
            }
            ShowSearchPage();
        }
    }
}

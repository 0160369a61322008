/*
 * Shows one remote-configured announcement panel. Init fills in the text and picks which of two
 * prefab button slots the confirm and cancel buttons use. It wires confirm clicks to store the
 * page's "Open" flag, report a click, and then run each configured action. Init then starts the
 * image download, and the panel is shown and an impression reported only once that download ends.
 * The cancel button appears after a delay, and Close plays the closing animation and destroys the
 * object 0.3 seconds later.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace Updates
{
    public class Page : MonoBehaviour
    {
        /// <summary>
        /// Root of the visible panel, kept inactive until Show turns it on after the image has
        /// loaded.
        /// </summary>
        [SerializeField] private GameObject field;
        [SerializeField] private Text       title;
        [SerializeField] private Text       description;
        [SerializeField] private Image      image;
        
        [SerializeField] private Button confirmTopBtn;
        [SerializeField] private Button confirmBottomBtn;
        [SerializeField] private Button cancelTopBtn;
        [SerializeField] private Button cancelBottmBtn;

        /// <summary>
        /// Driven through its "Open" and "Close" bool parameters by Show and Close.
        /// </summary>
        [SerializeField] private Animator fieldAnimator;
        
        private PageClass data;
        /// <summary>
        /// Cancel button chosen in Init, kept here because it is activated and wired only later,
        /// when ShowCancelBtn runs after the delay.
        /// </summary>
        private Button cancelBtn;
        
        public void Init(PageClass pageData)
        {
            data               = pageData;
            title.text         = data.title;
            description.text   = data.description;

            // Slot 0 holds the confirm button and slot 1 the cancel button; a position that is
            // neither Top nor Bottom leaves its slot null.
            Button[] buttons = new Button[2];
            switch (data.confirmButtonPosition)
            {
                case ButtonPositionEnum.Top:
                {
                    buttons[0] = confirmTopBtn;
                    break;
                }
                case ButtonPositionEnum.Bottom:
                {
                    buttons[0] = confirmBottomBtn;
                    break;
                }
            }

            switch (data.cancelButtonPosition)
            {
                case ButtonPositionEnum.Top:
                {
                    buttons[1] = cancelTopBtn;
                    break;
                }
                case ButtonPositionEnum.Bottom:
                {
                    buttons[1] = cancelBottmBtn;
                    break;
                }
            }
            
            buttons[0].gameObject.SetActive(true);
            // The label is read from the button's first child, so each button prefab needs a Text
            // there.
            buttons[0].transform.GetChild(0).GetComponent<Text>().text = data.confirmButtonText;
            // Listeners run in the order added, so the "Open" flag is saved before the click is
            // reported and before any action runs; once the flag is 1, DisplayAllowed in
            // UpdatesController never offers this page again.
            buttons[0].onClick.AddListener(delegate
            {
                PlayerPrefs.SetInt(data.uniqueCode + "Open", 1);
                PlayerPrefs.Save();
                var pref = new SaveState();
                pref.SavestateInt(data.uniqueCode + "Open", 1);
            });
            buttons[0].onClick.AddListener(delegate
            {
                OnConfirm();
            });
            // Each listed action adds one more listener, in list order; with the default {OpenUrl,
            // ClosePage} the URL opens first and then the close animation starts.
            foreach (var btnActionEnum in data.confirmButtonAction)
            {
                switch (btnActionEnum)
                {
                    case ButtonActionEnum.ClosePage:
                    {
                        buttons[0].onClick.AddListener(delegate
                        {
                            Close();
                        });
                        break;
                    }
                    case ButtonActionEnum.OpenUrl:
                    {
                        buttons[0].onClick.AddListener(delegate
                        {
                            Application.OpenURL(data.confirmButtonActionUrl);
                        });
                        break;
                    }
                }
            }
            
            cancelBtn = buttons[1];
            // Nothing is shown until this coroutine finishes, so a slow image delays the whole
            // panel.
            StartCoroutine(LoadImage(data.imageUrl));
        }

        /// <summary>
        /// Waits for the WWW download, then builds a sprite from the whole texture with a centred
        /// pivot; a 512x256 texture gives Rect(0, 0, 512, 256) and pivot (0.5, 0.5).
        /// </summary>
        private IEnumerator LoadImage(string url)
        {
            var www = new WWW(url);
            yield return www;

            image.sprite = Sprite.Create(www.texture, new Rect(0, 0, www.texture.width, www.texture.height), new Vector2(0.5f, 0.5f));
            www.Dispose();
            
            // Invoke finds the method by its string name, so it must match ShowCancelBtn exactly;
            // the delay is in seconds, 3 by default.
            Invoke("ShowCancelBtn", data.showCancelButtonDelay);
            Show();
        }

        /// <summary>
        /// Mirrors the confirm wiring in Init: shows the button, sets its label from the first
        /// child Text, and adds one listener per cancel action in list order.
        /// </summary>
        public void ShowCancelBtn()
        {
            cancelBtn.gameObject.SetActive(true);
            cancelBtn.transform.GetChild(0).GetComponent<Text>().text = data.cancelButtonText;
            foreach (var btnActionEnum in data.cancelButtonAction)
            {
                switch (btnActionEnum)
                {
                    case ButtonActionEnum.ClosePage:
                    {
                        cancelBtn.onClick.AddListener(delegate
                        {
                            Close();
                        });
                        break;
                    }
                    case ButtonActionEnum.OpenUrl:
                    {
                        cancelBtn.onClick.AddListener(delegate
                        {
                            Application.OpenURL(data.cancelButtonActionUrl);
                        });
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Reports the impression under uniqueCode, then activates the panel and sets the "Open"
        /// parameter.
        /// </summary>
        private void Show()
        {
            SendData.Impression(data.uniqueCode);
            field.SetActive(true);
            fieldAnimator.SetBool("Open", true);
        }

        public void OnConfirm()
        {
            SendData.Click(data.uniqueCode);
        }
        
        /// <summary>
        /// "Destroy" is invoked by name 0.3 seconds after the "Close" parameter is set, which gives
        /// the animation that long to play.
        /// </summary>
        public void Close()
        {
            fieldAnimator.SetBool("Close", true);
            Invoke("Destroy", 0.3f);
        }

        public void Destroy()
        {
            // The parameterless Destroy here takes no argument, so this call resolves to
            // UnityEngine.Object.Destroy and removes the whole page object.
            Destroy(gameObject);
        }
    }
}

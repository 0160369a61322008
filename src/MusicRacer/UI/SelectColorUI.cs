/*
 * Lets the player recolour the body and wheel disks of the car currently centred in the character
 * gallery. Two labels point from screen anchors at the car's first body and first disk and are
 * repositioned every frame. Showing the labels hides the parameters panel, and ShowPickerForBody
 * and ShowPickerForDisks open one picker at a time. Each picker change paints the car at once,
 * stores both colours as RGBA hex under keys built from the car's item name, and saves local
 * storage. Moving the gallery reloads both pickers from storage for the new car and closes open
 * labels.
 */
using System.Collections;
using MusicRacer.Effects;
using UnityEngine;
using UnityEngine.UI;
using UIUtils;
using static MusicRacer.PlayerInfo.PlayerData;
using MusicRacer.PlayerInfo;

namespace MusicRacer.UI
{
    public class SelectColorUI : MonoBehaviour
    {
        [SerializeField]
        private StartMenuUIModule uiModule;
        [SerializeField]
        private ColoredPartLabel bodyLabel;
        [SerializeField]
        private ColoredPartLabel disksLabel;
        [SerializeField]
        private Transform bodyAnchorTarget;
        [SerializeField]
        private Transform disksAnchorTarget;
        [SerializeField]
        private ColorPickerSimple bodyColorPicker;
        [SerializeField]
        private ColorPickerSimple diskColorPicker;
        [SerializeField]
        private GameObject parametersUI;
        /// <summary>
        /// True between ShowLabels and HideLabels; ToggleLabels and OnGalleryMoved branch on it.
        /// </summary>
        private bool isShown;


        public SelectCharacterUI selectCharacterUI;


        public void ShowLabels()
        {
            parametersUI.SetActive(false);
            bodyLabel.Show();
            disksLabel.Show();
            isShown = true;

        }


        /// <summary>
        /// Reverse of ShowLabels. It also closes the camera control and both pickers, so no picker
        /// stays open once the labels are gone.
        /// </summary>
        public void HideLabels()
        {
            parametersUI.SetActive(true);
            bodyLabel.Hide();
            disksLabel.Hide();
            UI1_CameraControl.instance.Hide();
            HideAllPickers();
            isShown = false;
        }


        /// <summary>
        /// Only the show branch opens the camera control and sends the analytics event. The hide
        /// path goes through HideLabels, which closes the camera control itself.
        /// </summary>
        public void ToggleLabels()
        {
            if (isShown)
            {
                HideLabels();
            }
            else
            {
                ShowLabels();
                UI1_CameraControl.instance.Show();
                MarReceive.instance.UmCustomEvent("CardecorationUI_show");
     
            }
           
        }


        /// <summary>
        /// The disk picker is closed first so at most one picker is visible. The body picker is
        /// filled from storage right away while its Show waits 0.1 s in the coroutine, so it
        /// appears already holding the saved colour.
        /// </summary>
        public void ShowPickerForBody()
        {
            diskColorPicker.Hide();
            StartCoroutine(ShowPickerForBodyDelayed());
            UpdateBodyPicker();
        }


        public void ShowPickerForDisks()
        {
            bodyColorPicker.Hide();
            StartCoroutine(ShowPickerForDisksDelayed());
            UpdateDisksPicker();
        }


        public void HideAllPickers()
        {
            bodyColorPicker.Hide();
            diskColorPicker.Hide();
        }


        /// <summary>
        /// Upserts both colours, not only the one that changed, under keys of the form itemName +
        /// _bodyColor and itemName + _diskColor; for an item named X the body key is X_bodyColor.
        /// Colours are written as RGBA hex through ColorUtility, the form UpdateBodyPicker and
        /// UpdateDisksPicker read back with SetColorFromHex.
        /// </summary>
        void SaveColors()
        {
            var galleryItem = CharactersGallery.Instance.items[CharactersGallery.Instance.CurrentIndex];
            Dict_string charsData = PlayerStorage.CurrData.charactersInfo;

            string bodyColorKey = galleryItem.PriceItemObj.itemName + "_bodyColor";
            string diskColorKey = galleryItem.PriceItemObj.itemName + "_diskColor";

            if (charsData.ContainsKey(bodyColorKey))
            {
                charsData[bodyColorKey] = ColorUtility.ToHtmlStringRGBA(bodyColorPicker.Color);
            }
            else
            {
                charsData.Add(bodyColorKey, ColorUtility.ToHtmlStringRGBA(bodyColorPicker.Color));
            }

            if (charsData.ContainsKey(diskColorKey))
            {
                charsData[diskColorKey] = ColorUtility.ToHtmlStringRGBA(diskColorPicker.Color);
            }
            else
            {
                charsData.Add(diskColorKey, ColorUtility.ToHtmlStringRGBA(diskColorPicker.Color));
            }

            // Written to storage on every picker change, since both change handlers end here.
            PlayerStorage.SaveLocal();
        }


        private IEnumerator ShowPickerForBodyDelayed()
        {
            yield return new WaitForSeconds(0.1f);
            bodyColorPicker.Show();
        }


        private IEnumerator ShowPickerForDisksDelayed()
        {
            yield return new WaitForSeconds(0.1f);
            diskColorPicker.Show();
        }


        /// <summary>
        /// When storage has no entry for the current car, the picker keeps whatever colour it last
        /// showed.
        /// </summary>
        private void UpdateBodyPicker()
        {
            string key = CharactersGallery.Instance.items[CharactersGallery.Instance.CurrentIndex].PriceItemObj.itemName + "_bodyColor";
            if (PlayerStorage.CurrData.charactersInfo.TryGetValue(key, out var colorValueString))
            {
                bodyColorPicker.SetColorFromHex(colorValueString);
            }
        }


        private void UpdateDisksPicker()
        {
            string key = CharactersGallery.Instance.items[CharactersGallery.Instance.CurrentIndex].PriceItemObj.itemName + "_diskColor";
            if (PlayerStorage.CurrData.charactersInfo.TryGetValue(key, out var colorValueString))
            {
                diskColorPicker.SetColorFromHex(colorValueString);
            }
        }


        /// <summary>
        /// Wires the gallery, both pickers and the character selection to this component, then
        /// loads the saved colours of the car shown at start. Selecting a character closes the
        /// labels.
        /// </summary>
        void Start()
        {
            CharactersGallery.Instance.OnGalleryMovedEvent += OnGalleryMoved;
            bodyColorPicker.OnColorChanged += OnBodyColorChanged;
            diskColorPicker.OnColorChanged += OnDiskColorChanged;
            selectCharacterUI.OnCharacterSelected += () => HideLabels();
            UpdateBodyPicker();
            UpdateDisksPicker();
        }


        private void Update()
        {
            MoveColorLabels();
        }


        /// <summary>
        /// Applies the colour to the CarColorSetter on the current gallery item's active character,
        /// then persists both colours.
        /// </summary>
        private void OnBodyColorChanged(Color color)
        {
            int index = CharactersGallery.Instance.CurrentIndex;
            CharactersGallery.Instance.items[index].Character_current.GetComponent<CarColorSetter>().SetBodyColor(color);
            SaveColors();
        }


        private void OnDiskColorChanged(Color color)
        {
            int index = CharactersGallery.Instance.CurrentIndex;
            CharactersGallery.Instance.items[index].Character_current.GetComponent<CarColorSetter>().SetDisksColor(color);
            SaveColors();
        }


        /// <summary>
        /// Reloads the new car's saved colours into both pickers whether or not the labels are
        /// open, so the pickers always hold the centred car's colours.
        /// </summary>
        private void OnGalleryMoved()
        {
            UpdateBodyPicker();
            UpdateDisksPicker();
            if (isShown)
            {
                HideLabels();
            }
        }


        /// <summary>
        /// Runs every frame from Update. Nothing moves until the car's CarColorSetter reports
        /// IsInitialized. A car without a setter, or with no bodies or no disks, hides the matching
        /// label. The body label uses a fixed anchor, while the disk anchor is recomputed each
        /// frame around the first disk.
        /// </summary>
        private void MoveColorLabels()
        {
            int index = CharactersGallery.Instance.CurrentIndex;
            CharacterGalleryItem item = CharactersGallery.Instance.items[index];
            if (item != null)
            {
                var colorSetter = item.Character_current.GetComponent<CarColorSetter>();
                if (colorSetter != null)
                {
                    if (!colorSetter.IsInitialized)
                    {
                        return;
                    }
                    if (colorSetter.Bodies != null && colorSetter.Bodies.Length > 0)
                    {
                        var body = colorSetter.Bodies[0];
                        if (body != null)
                        {
                            bodyLabel.AnchorTarget = bodyAnchorTarget;
                            bodyLabel.ArrowTarget = body.transform;
                        }
                    }
                    else
                    {
                        bodyLabel.Hide();
                    }

                    if (colorSetter.Disks != null && colorSetter.Disks.Length > 0)
                    {
                        var disk = colorSetter.Disks[0];
                        if (disk != null)
                        {
                            // The disk's position in model space shows which side (x) and which
                            // end (z) of the car it sits on. Mathf.Sign returns 1 for 0, so a disk
                            // on the centre line counts as right and front.
                            Vector3 localPosFromModelTransform = item.Character_current.modelContainer.transform.InverseTransformPoint(disk.transform.position);
                            // Anchor = disk + 1 unit toward the disk's side + 1 unit up - 1 unit
                            // toward the disk's end. Example: a disk at local x = -0.8, z = 1.2
                            // gives signs -1 and 1, so the anchor sits 1 unit left, 1 up and 1
                            // back from the disk, all along the model's axes.
                            disksAnchorTarget.position = disk.transform.position;
                            disksAnchorTarget.position += item.Character_current.modelContainer.transform.right * Mathf.Sign(localPosFromModelTransform.x) * 1f;
                            disksAnchorTarget.position += item.Character_current.modelContainer.up * 1f;
                            disksAnchorTarget.position -= item.Character_current.modelContainer.transform.forward * Mathf.Sign(localPosFromModelTransform.z) * 1f;
                            disksLabel.AnchorTarget = disksAnchorTarget;
                            disksLabel.ArrowTarget = colorSetter.Disks[0].transform;
                        }
                    }
                    else
                    {
                        disksLabel.Hide();
                    }
                }
                else
                {
                    bodyLabel.Hide();
                    disksLabel.Hide();
                }
            }
        }
    }
}

/*
 * One car in the character gallery, holding its prefab, price and optional donation data. Show
 * spawns a display copy on CharactersGallery.podium at zero local position and rotation. It starts
 * the copy fully dissolved, with the dissolve turned off after showDelay, and switches off its
 * engine particles. Hide clears the current reference before dissolving the old copy and
 * destroying it after destroyDelay, so Character_current is already null while that car fades out.
 */
using UnityEngine;

using MusicRacer.PlayerInfo;
using MusicRacer.Characters;
using MusicRacer.Effects;

namespace MusicRacer.UI
{
    [System.Serializable]
    public class CharacterGalleryItem : SimpleGalleryItemBase
    {
        [SerializeField]
        private SplineRacer character_prefab;
        /// <summary>
        /// Null until Show runs, and null again as soon as Hide runs.
        /// </summary>
        public SplineRacer Character_current
        {
            get
            {
                return _character_current;
            }
        }
        public SplineRacer Character_prefab
        {
            get
            {
                return character_prefab;
            }
        }

        [SerializeField]
        float showDelay;
        [SerializeField]
        PriceItem priceItem;
        public PriceItem PriceItemObj
        {
            get
            {
                return priceItem;
            }
        }
        [SerializeField]
        float destroyDelay;
        [SerializeField]
        bool isOnlyDonationItem;
        public bool IsDonationItem
        {
            get
            {
                return isOnlyDonationItem;
            }
        }
        [SerializeField]
        DonationItem dontationItem;
        public DonationItem DonationItem
        {
            get
            {
                return dontationItem;
            }
        }
        SplineRacer _character_current;
        public override void Show()
        {
            _character_current = GameObject.Instantiate(character_prefab);

            var displacer = _character_current.DisplaceEffectObj;

            displacer.DetachTriangles = true;
            displacer.dissolveCurr = displacer.dissolveMin;

            displacer.SetDissolveState(true);
            displacer.SetDissolveState(false, showDelay);

            displacer.useDissolve = 1f;

            // Passing false keeps the local values rather than the world pose, so the next two
            // lines put the car exactly on the podium's origin.
            _character_current.transform.SetParent(SingletonMonoBeh<CharactersGallery>.Instance.podium, false);
            _character_current.transform.localPosition = Vector3.zero;
            _character_current.transform.localRotation = Quaternion.identity;

         
            //disable particels
            var particles = _character_current.GetComponentsInChildren<EngineParticle>();
            foreach (var item in particles)
            {
                item.gameObject.SetActive(false);
            }    
          
        }

        public override void Hide()
        {
            // Clearing the field before acting makes a second Hide call do nothing, because it
            // then finds null.
            var temp = _character_current;
            _character_current = null;
            if (temp != null)
            {
                temp.DisplaceEffectObj.SetDissolveState(true);
                GameObject.Destroy(temp.gameObject, destroyDelay);
            }

        }
    }
}

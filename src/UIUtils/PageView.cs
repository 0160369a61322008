/*
 * Shows a long list one page at a time with a fixed set of reused item objects. Init creates as
 * many items as fit in viewRect's height, at Height + Spacing each, through the caller's
 * constructor. LoadPage then activates them and fills them through the caller's initializer, for
 * item indices from a clamped start index. Every navigation method shifts that start index and
 * reloads. Update keeps three labels showing the current page number and the pages the large jumps
 * lead to. Init must run before any navigation or ItemsCount set, since those use the item array.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace UIUtils
{
    public class PageView : MonoBehaviour
    {
        public bool IsInitiliazed { get; private set; }
        public MonoBehaviour Prefab { get; private set; }
        public int CurrItemIndex { 
            get { 
                return _currItemIndex; 
            } 
        }
        public int ItemsCount { 
            get { 
                return _itemsCount; 
            }
            set {
                _itemsCount = value;
                // Setting the count jumps back to the first item and reloads the page.
                MoveTo(0);
            }
        }

        public float Height;
        public float Spacing;
        public RectTransform viewRect;
        public Text currPageIndexText;
        public Text page_minusOffsetText;
        public Text page_plusOffsetText;
        public int pageOffset = 20;

        private System.Action<MonoBehaviour, int> ElemInitializer;
        private System.Func<MonoBehaviour> ElemConstructor;
        private int pageItemsCount;
        private MonoBehaviour[] pageItems;
        private int _itemsCount;
        private int _currItemIndex;

        public void Init(MonoBehaviour prefab, int itemsCount, System.Func<MonoBehaviour> elemConstructor, System.Action<MonoBehaviour, int> elemInitializer)
        {
            Prefab = prefab;
            _itemsCount = itemsCount;
            ElemInitializer = elemInitializer;
            ElemConstructor = elemConstructor;

            // Truncates: a 500-unit view with Height 90 and Spacing 10 holds 5 items. At least one
            // item must fit, since Update divides by this count.
            pageItemsCount = (int)(viewRect.rect.height / (Height + Spacing));
            pageItems = new MonoBehaviour[pageItemsCount];
            for (int i = 0; i < pageItems.Length; i++)
            {
                pageItems[i] = ElemConstructor();
                // Items are only parented here; nothing in this class positions them within
                // viewRect.
                pageItems[i].transform.SetParent(viewRect, false);
            }

            IsInitiliazed = true;
            LoadPage(0);

        }
        public void MoveBack()
        {
            // Moves the start index back a whole page; LoadPage clamps it at 0.
            int index = _currItemIndex - pageItemsCount;
            LoadPage(index);
        }
        public void MoveTo(int index)
        {
            LoadPage(index);
        }
        public void MoveTo_minusOffset()
        {
            // Jumps pageOffset pages at once; 20 pages of 5 items moves the start by 100.
            LoadPage(_currItemIndex - pageOffset * pageItemsCount);
        }
        public void MoveTo_plusOffset()
        {
            LoadPage(_currItemIndex + pageOffset * pageItemsCount);
        }

        public void MoveToRelative(float t)
        {
            // Scales t in 0..1 to an item index. With 1000 items, t 0.5 starts at item 500, and
            // LoadPage clamps the start to the last full page.
            var index = (int)(t * _itemsCount);
            LoadPage(index);
        }

        public void MoveNext()
        {
            int index = _currItemIndex + pageItemsCount;
            LoadPage(index);
        }

        private void Update()
        {
            if(!IsInitiliazed)
            {
                return;
            }
            // The page number is the start index divided by the page size; a start of 10 with 5
            // per page shows page 2.
            currPageIndexText.text = (_currItemIndex / pageItemsCount).ToString();
            // Index of the page that holds the last item. With 23 items at 5 per page, this is
            // 22/5 = 4.
            int maxPageIndex = (_itemsCount - 1) / pageItemsCount;
            page_minusOffsetText.text = Mathf.Clamp((_currItemIndex - pageOffset * pageItemsCount) / pageItemsCount, 0, maxPageIndex).ToString();
            page_plusOffsetText.text = Mathf.Clamp((_currItemIndex + pageOffset * pageItemsCount) / pageItemsCount, 0, maxPageIndex).ToString();
        }

        private void HideAllItems()
        {
            for (int i = 0; i < pageItems.Length; i++)
            {
                pageItems[i].gameObject.SetActive(false);
            }
        }

        private void LoadPage(int startIndex)
        {
            // Keeps the page as full as possible: the start never passes itemsCount -
            // pageItemsCount. With 23 items at 5 per page, the start is capped at 18, showing
            // items 18..22. With fewer items than slots, the start is 0.
            startIndex = Mathf.Clamp(startIndex, 0, Mathf.Max(0, _itemsCount - pageItemsCount));
            _currItemIndex = startIndex;

            // Hides every slot first, so slots past the last item stay hidden.
            HideAllItems();

            for (int i = 0; i < pageItemsCount; i++)
            {
                int index = startIndex + i;
                // Only reached when there are fewer items than slots, since the clamp otherwise
                // keeps the page full.
                if (index > _itemsCount - 1)
                {
                    break;
                }
                pageItems[i].gameObject.SetActive(true);
                ElemInitializer(pageItems[i], index);
            }
        }
    }
}

/*
 * Virtualizes a vertical ScrollRect. The content is sized for all Count rows, but only rows near
 * the viewport exist as active objects. Each frame, CompareSets works out the wanted index range
 * from the content's position and keeps the objects already showing those indices. It places
 * pooled or newly built objects for the rest and fills them through the caller's initializer. It
 * then deactivates the rows that left the range and pools them. currSet maps each row index to its
 * object and is rebuilt every frame. Init must be called once before Update does anything.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace UIUtils
{
    public class ScrollViewVerticalOptimized : MonoBehaviour
    {
        public bool IsInitiliazed { get; private set; }
        public MonoBehaviour Prefab { get; private set; }
        /// <summary>
        /// Changing Count after Init does not resize the content, which is sized only in Init.
        /// </summary>
        public int Count { get; set; }

        public float Height;
        public float Spacing;
        public float PaddingLeft, PaddingRight;

        private System.Func<MonoBehaviour> ElemConstructor;
        private System.Action<MonoBehaviour, int> ElemInitializer;
        private ScrollRect scroll;
        private RectTransform scrollRectTransform;
        private Stack<MonoBehaviour> pool;
        private Dictionary<int, MonoBehaviour> currSet;


        public void Init(MonoBehaviour prefab, int count, System.Func<MonoBehaviour> elemConstructor, System.Action<MonoBehaviour, int> elemInitializer)
        {
            Prefab = prefab;
            Count = count;
            ElemConstructor = elemConstructor;
            ElemInitializer = elemInitializer;

            scroll = GetComponent<ScrollRect>();
            scrollRectTransform = GetComponent<RectTransform>();
            pool = new Stack<MonoBehaviour>();
            currSet = new Dictionary<int, MonoBehaviour>();

            // Adds to the existing height instead of setting it; 100 rows of 40 + 10 add 5000
            // units.
            scroll.content.sizeDelta += new Vector2(0, Count * (Height + Spacing));

            IsInitiliazed = true;
        }

        private void Update()
        {
            if (!IsInitiliazed)
            {
                return;
            }
            CompareSets();
        }

        private void CompareSets()
        {
            Dictionary<int, MonoBehaviour> newSet = new Dictionary<int, MonoBehaviour>();
            var bounds = CalcDesiredSetBounds();
            int min = bounds[0], max = bounds[1];
            for (int i = min; i <= max; i++)
            {
                MonoBehaviour elem = null;
                // An index not yet shown leaves elem null, and that is how new rows are found.
                currSet.TryGetValue(i, out elem);
                if (elem == null)
                {
                    elem = ShowNewElem(i);
                }
                newSet.Add(i, elem);
            }

            // Rows outside the new range go back to the pool. Iterating the old dictionary is
            // fine, because newSet is a separate object.
            foreach (var index in currSet.Keys)
            {
                if (!newSet.ContainsKey(index))
                {
                    HideElem(currSet[index]);
                }
            }
            currSet = newSet;
        }

        private int[] CalcDesiredSetBounds()
        {
            Vector3 scrollPos = scroll.content.localPosition;
            // Treats content y as the distance scrolled from the first row and keeps two spare
            // rows on each side. For example, y 1000, row pitch 50 and view height 400 give rows
            // 20 - 2 = 18 through 28 + 2 = 30, clamped to Count - 1.
            int min = (int)(scrollPos.y / (Height + Spacing)) - 2;
            min = Mathf.Clamp(min, 0, Count - 1);
            int max = (int)((scrollPos.y + scrollRectTransform.rect.height) / (Height + Spacing)) + 2;
            max = Mathf.Clamp(max, 0, Count - 1);
            return new int[] { min, max };
        }

        private MonoBehaviour ShowNewElem(int index)
        {
            MonoBehaviour obj = null;
            if (pool.Count > 0)
            {
                obj = pool.Pop();
            }
            else
            {
                obj = ElemConstructor();
            }
            obj.gameObject.SetActive(true);
            obj.transform.SetParent(scroll.content, false);
            obj.transform.localPosition = CalcElemLocalPos(index);
            // The width fills the viewport minus both paddings; the height is fixed to Height.
            obj.GetComponent<RectTransform>().sizeDelta = new Vector2(scrollRectTransform.rect.width - (PaddingLeft + PaddingRight), Height);
            ElemInitializer(obj, index);
            return obj;
        }

        private Vector3 CalcElemLocalPos(int index)
        {
            // Rows run downward from the content's origin, one Height + Spacing apart; row 3 with
            // pitch 50 sits at y -150.
            return new Vector3(PaddingLeft, -index * (Height + Spacing), 0);
        }

        private void HideElem(MonoBehaviour obj)
        {
            obj.gameObject.SetActive(false);
            // Pooled objects stay inactive under the content; ShowNewElem parents and positions
            // them again when they are reused.
            pool.Push(obj);
        }
    }

}

/*
 * Root of the downloaded JSON: the page list, checked first to last when choosing one to show.
 */
using System;
using System.Collections.Generic;

namespace Updates
{
    [Serializable]
    public class PagesDataClass
    {
        public List<PageClass> pages = new List<PageClass>();
    }
}

// Stand-in for YouTubeSearch's VideoSearch: finds the videos of the local catalogue (VideoLibrary.YouTube.CatalogueFolder) whose title holds the query.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using VideoLibrary;

namespace YouTubeSearch
{
    public class VideoSearch
    {
        private const int PageSize = 20;

        public Task<List<VideoSearchComponents>> GetVideosPaged(string query, int pages)
        {
            return Task.Run(() => YouTube.Catalogue()
                .Where(e => e.title.IndexOf(query, StringComparison.OrdinalIgnoreCase) >= 0)
                .Take(pages * PageSize)
                .Select(e => new VideoSearchComponents(e))
                .ToList());
        }
    }

    public class VideoSearchComponents
    {
        private readonly YouTube.Entry entry;

        internal VideoSearchComponents(YouTube.Entry entry)
        {
            this.entry = entry;
        }

        public string getTitle()
        {
            return entry.title;
        }

        public string getDuration()
        {
            return entry.duration;
        }

        public string getUrl()
        {
            return "http://www.youtube.com/watch?v=" + entry.id;
        }

        public string getThumbnail()
        {
            return new Uri(Path.GetFullPath(Path.Combine(YouTube.CatalogueFolder, entry.id + ".png"))).AbsoluteUri;
        }
    }
}

/*
 * Plain holder for one search result. The constructor copies four strings into public fields, with
 * the url argument stored as ID, and ToString joins the title, ID and length.
 */
namespace YouTubeData
{
    public class YouTubeSearchItem
    {
        public string ID;
        public string Title;
        public string ImageURL;
        public string Length;
        public YouTubeSearchItem(string url, string title,string imageURL, string length)
        {
            ID = url;
            Title = title;
            ImageURL = imageURL;
            Length = length;
        }
        public override string ToString()
        {
            // No separators are added between the values, so with title "A" the result reads
            // "Title: AURL: ...", one field running into the next label.
            return ("Title: " + Title + "URL: " + ID + "Len: " + Length);
        }
    }
}

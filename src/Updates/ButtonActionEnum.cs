/*
 * Button actions: open a URL or close the page.
 */
namespace Updates
{
    public enum ButtonActionEnum
    {
        OpenUrl,
        ClosePage
    }
}

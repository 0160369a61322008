/*
 * Item kinds: a character or a level.
 */
namespace MusicRacer.PlayerInfo
{
    public enum ItemType
    {
        Character,
        Level
    }
}

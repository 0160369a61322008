/*
 * Ad kinds by reward: none, coins, revive or multi coins.
 */
namespace MusicRacer.Managers
{
    public enum AdTypeEnum
    {
        no_reward,
        coins_reward,
        revive_reward,
        multi_coins_reward
    }
}

/*
 * Base component for receiving a reward-video callback with a code string.
 */
using UnityEngine;

public abstract class ADListener : MonoBehaviour
{
	public abstract void RewardVideo(string code);
}

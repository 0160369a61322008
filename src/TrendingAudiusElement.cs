/*
 * Holds the UI references and data for one track entry; Init does nothing.
 */
using UnityEngine;
using UnityEngine.UI;

public class TrendingAudiusElement : MonoBehaviour
{
	public string Id;
	public Image TrackTumbnail;
	public AudioClip AudioClip;
	public Button Play;
	public Text Text;
	public int Duration;
	public Text durationText;
	public void Init()
	{
	}
}

/*
 * Fetches track lists and audio from the Audius API with coroutines and hands the results to
 * AudiusUIManager. Trending and genre requests fill AudiusData and call TrendsCallback, while
 * search fills SearchData and calls SearchCallback. Playing a track is a chain: GetDuration
 * fetches the track's metadata, then starts GetAudio, which downloads the stream to a local mp3
 * and calls PlayCallback. Failed downloads retry until StopTryingLoadAudio sets the StopTrying
 * flag, and errors elsewhere are only logged.
 */
using BayatGames.SaveGameFree;
using Newtonsoft.Json;
using System.Collections;
using System.Net;
using System.IO;
using System.Net.Http;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;
using System;

public class WebRequestAudius : MonoBehaviour
{
	public AudiusDataModel AudiusData;
	public AudiusDataModel SearchData;
	[SerializeField] AudiusUIManager audiusUIManager;

	/// <summary>
	/// This is set in Start, so it stays null until this component's Start has run.
	/// </summary>
	public static WebRequestAudius instance;
	public string trendingServer = "https://discoveryprovider.audius.co";
	public string tracksServer = "https://discoveryprovider3.audius.co";

	/// <summary>
	/// Kept in a field so that each new GetAudio can dispose the request left by the previous one
	/// before starting its own.
	/// </summary>
	public UnityWebRequest loadingRequest;
	private bool StopTrying;

	void Start()
	{
		StopTrying = false;
		instance = this;
	}
	public void StarterTrendsAll()
	{
		StartCoroutine(GetTrends());
	}
	public IEnumerator GetTrends()
	{
		UnityWebRequest www = UnityWebRequest.Get(trendingServer + "/v1/tracks/trending");
		yield return www.SendWebRequest();
		if (www.isNetworkError || www.isHttpError)
		{
			Debug.Log(www.error);
		}
		else
		{
			Debug.Log("audius get");
			Debug.Log(www.downloadHandler.text);
			var loadText = www.downloadHandler.text;

			var trendData = JsonConvert.DeserializeObject<AudiusDataModel>(loadText);
			AudiusData = trendData;
			Debug.Log(trendData.Data.Count);
			// The data is assigned before TrendsCallback so the callback reads the new list; on
			// error neither step happens and the old data stays.
			audiusUIManager.AudiusTrendingData = trendData;
			audiusUIManager.TrendsCallback();
		}
		www.Dispose();
	}
	public void RequestGenre(string genre)
	{
		StartCoroutine(GetTrendsWithGenre(genre));
	}
	public IEnumerator GetTrendsWithGenre(string genre)
	{
		Debug.Log(genre);
		UnityWebRequest www = UnityWebRequest.Get(trendingServer + "/v1/tracks/trending?genre=" + genre + "&app_name=YOUR_APP_NAME");
		yield return www.SendWebRequest();
		Debug.Log(genre);
		if (www.isNetworkError || www.isHttpError)
		{
			Debug.Log(www.error);
		}
		else
		{
			Debug.Log("audius get");
			Debug.Log(www.downloadHandler.text);
			var loadText = www.downloadHandler.text;

			var trendData = JsonConvert.DeserializeObject<AudiusDataModel>(loadText);
			AudiusData = trendData;
			Debug.Log(trendData.Data.Count);
			audiusUIManager.AudiusTrendingData = trendData;
			audiusUIManager.TrendsCallback();
		}
		www.Dispose();
	}
	public void GetDuration(string name)
	{
		StartCoroutine(TrackInfo(name));
	}
	IEnumerator TrackInfo(string name)
	{
		UnityWebRequest www = UnityWebRequest.Get(tracksServer + "/v1/tracks/" + name + "?app_name=YOUR_APP_NAME");
		yield return www.SendWebRequest();
		if (www.isNetworkError || www.isHttpError)
		{
			Debug.Log(www.error);
		}
		else
		{
			// Metadata is fetched first because its duration, title and artist name are passed on
			// to GetAudio and from there to PlayCallback.
			var trackInfo = JsonConvert.DeserializeObject<AudiusTrackModel>(www.downloadHandler.text);
			var duration = trackInfo.Data.Duration;
			var nameTrack = trackInfo.Data.Title;
			var nameArtist = trackInfo.Data.User.Name;
			Debug.Log(duration);
			Debug.Log(nameTrack + "___" + nameArtist);
			StartCoroutine(GetAudio(name, duration, nameTrack, nameArtist));
		}
		www.Dispose();
	}
	public IEnumerator GetAudio(string name, int duration, string nameTrack, string nameArtist)
	{
		// The file is named after the track id, so fetching the same track again overwrites it.
		var path = Application.persistentDataPath + "/" + name + ".mp3";

		loadingRequest?.Dispose();
		loadingRequest = UnityWebRequest.Get(tracksServer + "/v1/tracks/" + name + "/stream?app_name=YOUR_APP_NAME");
		yield return loadingRequest.SendWebRequest();
		if (loadingRequest.isNetworkError || loadingRequest.isHttpError)
		{
			Debug.Log(loadingRequest.error);
			// A failed download restarts itself until StopTryingLoadAudio sets the flag; that stop
			// clears the flag, as a success does, so the next download retries again.
			if (StopTrying)
			{
				StopTrying = false;
				yield break;
			}
			StartCoroutine(GetAudio(name, duration, nameTrack, nameArtist));
		}
		else
		{
			StopTrying = false;
			File.WriteAllBytes(path, loadingRequest.downloadHandler.data);
			// duration is scaled by 1000 before the callback, so 215 becomes 215000.
			audiusUIManager.PlayCallback(path, nameTrack, nameArtist, duration * 1000);
		}
	}
	public void StopTryingLoadAudio()
	{
		// The flag is read only after a failed download, so a download in progress still finishes
		// and, if it succeeds, plays.
		StopTrying = true;
		LoadScreen.SetActive(false);
	}
	public GameObject LoadScreen;
	public void RetryDownload(string name, int duration, string nameTrack, string nameArtist)
	{
		StartCoroutine(GetAudio(name, duration, nameTrack, nameArtist));
	}
	/// <summary>
	/// Blocking download that reads the response in 32768-byte chunks into memory and writes it all
	/// to path; it plays nothing.
	/// </summary>
	public static void PlayMp3FromUrl(string url, string path)
	{
		using (MemoryStream ms = new MemoryStream())
		{
			using (Stream stream = WebRequest.Create(url)
				.GetResponse().GetResponseStream())
			{
				byte[] buffer = new byte[32768];
				int read;
				while ((read = stream.Read(buffer, 0, buffer.Length)) > 0)
				{
					ms.Write(buffer, 0, read);
				}
				File.WriteAllBytes(path, ms.ToArray());
			}
		}
	}
	public void SearchResults(string name)
	{
		Debug.Log("search results...");
		StartCoroutine(GetSearchResults(name));
	}
	/// <summary>
	/// Sends the same request as SearchResults.
	/// </summary>
	public void SearchTrack(string name)
	{
		Debug.Log("search results...");
		StartCoroutine(GetSearchResults(name));
	}
	IEnumerator GetSearchResults(string name)
	{
		// The query is escaped, so "lo fi" is sent as "lo%20fi".
		UnityWebRequest www = UnityWebRequest.Get(tracksServer + "/v1/tracks/search?query=" + Uri.EscapeDataString(name) + "&app_name=YOUR_APP_NAME");
		yield return www.SendWebRequest();
		if (www.isNetworkError || www.isHttpError)
		{
			Debug.Log(www.error);
			// Exiting early leaves SearchData as it was and skips SearchCallback.
			www.Dispose();
			yield break;
		}
		else
		{
			Debug.Log("audius get search");
			Debug.Log(www.downloadHandler.text);
		}
		var searchResults = JsonConvert.DeserializeObject<AudiusDataModel>(www.downloadHandler.text);
		www.Dispose();
		SearchData = searchResults;
		Debug.Log(searchResults.Data.Count);
		audiusUIManager.SearchCallback(searchResults);
	}
}

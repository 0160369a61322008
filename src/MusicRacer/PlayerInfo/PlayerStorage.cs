/*
 * Holds the single in-memory PlayerData and moves it to and from a file. CurrData loads lazily on
 * first read. Saving turns the data into JSON, encrypts it with Crypto.EncryptStringAES and writes
 * it to SaveFullPath. Loading reverses this and falls back to a fresh PlayerData when no file can
 * be read or decoded.
 */
using UnityEngine;

using System.IO;
using System;

namespace MusicRacer.PlayerInfo 
{
	public static class PlayerStorage
	{

		/// <summary>
		/// Builds the path on every read by calling into Java through the current Unity player
		/// activity.
		/// </summary>
		public static string SaveFullPath {
			get {
				using (AndroidJavaClass unityPlayer = new AndroidJavaClass ("com.unity3d.player.UnityPlayer")) {
					using (AndroidJavaObject activity = unityPlayer.GetStatic<AndroidJavaObject> ("currentActivity")) {
						using (AndroidJavaClass audioFinder = new AndroidJavaClass ("com.unityplugins.androidplugins.audiohelper.AudioFinder")) {
							return audioFinder.CallStatic<string> ("getInternalDataPath", activity) + "/playerData.data";
						}
					}
				}
			}
		}



		static PlayerData _currData;
		public static PlayerData CurrData 
		{
			get 
			{
				if (_currData == null) 
				{
					LoadLocal ();					
				}
				return _currData;
			}
			set 
			{
				_currData = value;
			}
		}

		

		public static string GetSerializedData()
		{
			return Crypto.EncryptStringAES(JsonUtility.ToJson(CurrData), "naivemethod");
		}

		public static PlayerData GetDeserializedData(string str)
		{
			return JsonUtility.FromJson<PlayerData>(Crypto.DecryptStringAES(str, "naivemethod"));
		}

		

		/// <summary>
		/// Errors are only logged, so a failed write leaves the in-memory data as it was and the
		/// caller is not told.
		/// </summary>
		public static void SaveLocal()
		{
			try
			{
				File.WriteAllText(SaveFullPath, GetSerializedData());
			}
			catch(System.Exception e)
			{
				Debug.LogError(e);
			}

		}

		
		public static void DeleteData()
		{
			try
			{ 
				if (File.Exists(SaveFullPath))
				{
					File.Delete(SaveFullPath);

					Debug.Log("删除文件成功：" + SaveFullPath);
				}
			}
			catch(System.Exception e)
			{
				Debug.Log(e);
			}
		}

		public static void LoadLocal()
		{
			string result = "";
			try
			{
				result = File.ReadAllText(SaveFullPath);
			}
			catch(System.Exception e)
			{
				Debug.Log(e);
				// If the primary path can't be read, the same file name under persistentDataPath
				// is tried. If that fails too, a blank PlayerData is used and result becomes null
				// so deserialization is skipped.
				try
				{
					result = File.ReadAllText(Application.persistentDataPath + "/playerData.data");
				}
				catch (System.Exception e2)
				{
					Debug.Log(e2);
					_currData = new PlayerData();
					result = null;
				}
			}

			if (result != null)
			{
				try
				{
					_currData = GetDeserializedData(result);
				}
				catch (System.Exception ex)
				{
					// A file that can't be decrypted or parsed also yields a blank PlayerData,
					// which the next SaveLocal writes over the file.
					Debug.LogError(ex);
					_currData = new PlayerData();
				}
					
			}
		}
	}
}

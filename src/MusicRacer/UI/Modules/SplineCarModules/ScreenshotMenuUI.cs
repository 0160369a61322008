using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

namespace  MusicRacer.UI.Modules.SplineCarModules 
{
	public class ScreenshotMenuUI : MonoBehaviour
	{
		[SerializeField] SplineCarUIModule module;
		[SerializeField] Vector2 sens;
		[SerializeField] private float moveSpeed;
		[SerializeField] GameObject shareButton;
		Vector3 camStartPos;
		Quaternion camStartRot;
		Transform camTr;
		float moveF;
		float moveR;

		float speedCorrection = 1.4f;

		public string lastSavedScreenshotPath { get; private set; }

		public void OpenMenu()
		{
			shareButton.SetActive(false);
			module.CanRotate = false;
			module.MainUIObj.gameObject.SetActive(false);
			module.ControlUIObj.gameObject.SetActive(false);
			module.PauseUIObj.gameObject.SetActive(false);
			gameObject.SetActive(true);

			camTr = module.VirtualCamera.transform;
			camStartPos = camTr.position;
			camStartRot = camTr.rotation;
		}

		public void CloseMenu()
		{
			if (module.SplineCarObj.LevelLogic.GameMode != "LevelMode_Cinematic") {
				module.MainUIObj.gameObject.SetActive(true);
				module.ControlUIObj.gameObject.SetActive(true);
			}

			module.PauseUIObj.gameObject.SetActive(true);
			gameObject.SetActive(false);
			module.CanRotate = true;
			camTr.position = camStartPos;
			camTr.rotation = camStartRot;
		}

		public void TakeScreenshot()
		{
			transform.localScale = Vector3.zero;
			StartCoroutine(TakeScreenshotDelayed());
		}

		public void MoveForward(float f)
		{
			moveF = f * speedCorrection;
		}

		public void MoveRight(float f)
		{
			moveR = f * speedCorrection;
		}

		public void OnDrag(BaseEventData eventData)
		{
			Vector2 dragAmount = ((PointerEventData)eventData).delta;
			Vector2 deltaScale = dragAmount * sens;
			Vector3 torque = new Vector3(-deltaScale.y, deltaScale.x, 0);
			camTr.Rotate(torque, Space.Self);
			camTr.LookAt(camTr.position + camTr.forward, Vector3.up);
		}

		public void ShareLastScreenshot()
		{
			if (Application.platform == RuntimePlatform.Android)
			{
				AndroidJavaClass intentClass = new AndroidJavaClass("android.content.Intent");
				AndroidJavaObject intent = new AndroidJavaObject("android.content.Intent", intentClass.GetStatic<string>("ACTION_SEND"));
				intent.Call<AndroidJavaObject>("setType", "image/png");
				AndroidJavaObject uri = new AndroidJavaClass("android.net.Uri").CallStatic<AndroidJavaObject>("parse", "file://" + lastSavedScreenshotPath);
				intent.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_STREAM"), uri);
				AndroidJavaObject chooser = intentClass.CallStatic<AndroidJavaObject>("createChooser", intent, "Share");
				AndroidJavaObject activity = new AndroidJavaClass("com.unity3d.player.UnityPlayer").GetStatic<AndroidJavaObject>("currentActivity");
				activity.Call("startActivity", chooser);
			}
		}

		// Update is called once per frame
		void Update()
		{
			var move = new Vector3(moveR, 0, moveF) * moveSpeed;
			camTr.position += camTr.forward * move.z * Time.unscaledDeltaTime;
			camTr.position += camTr.right * move.x * Time.unscaledDeltaTime;
		}


			IEnumerator TakeScreenshotDelayed()
			{
				yield return new WaitForEndOfFrame();
				bool shot_taken = false;
				string filename = "Music_Racer" + UnityEngine.Random.Range(0, 99999).ToString() + ".png";
        ScreenCapture.CaptureScreenshot(filename, 1);
        shot_taken = true;
				yield return new WaitForSecondsRealtime(1);
				if (shot_taken)
				{
          string save_path = System.IO.Path.Combine(Application.persistentDataPath, filename);


#if UNITY_EDITOR
					shareButton.SetActive(true);
					lastSavedScreenshotPath = save_path;
					ShareLastScreenshot();
#elif UNITY_ANDROID
                    shareButton.SetActive(true);
					lastSavedScreenshotPath = save_path;
					ShareLastScreenshot();
#elif UNITY_IOS
                    shareButton.SetActive(true);
					lastSavedScreenshotPath = save_path;
					ShareLastScreenshot();
#endif
				}
				transform.localScale = Vector3.one;							
			}
	}
}

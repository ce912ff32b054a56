/*
 * Captures the screen to a file, shows that file in a RawImage, and prepares an Android send
 * intent carrying the image, a high-score message and a subject. CaptureScreenShot starts the
 * TakeScreenshot coroutine unless one is already running. The coroutine writes the capture and
 * schedules ShowScreenShot one second later to load it. It then builds the intent and stores it
 * with the current activity. ShareScreenShot relies on that stored pair, so it needs a finished
 * capture first.
 */
using UnityEngine;
using UnityEngine.UI;
using System.IO;
using System.Collections;

public class ShareImage : MonoBehaviour {

	private string shareText = "I Love #Crossy Brakes by #TelneVex. Beat My HighScore of ";
	private string gameLink = "\nDownload now on Play Store at \nhttps://play.google.com/store/apps/details?id=com.TelneVex.CrossyBrakes";
	private string subject  = "Best Game Ever";
	private string imageName  = "ScreenGrabCB.jpg";
	/// <summary>
	/// Set for the whole coroutine, so repeated calls don't start overlapping captures.
	/// </summary>
	private bool isProcessing;
	public RawImage image;
	private string url;
	/// <summary>
	/// Filled only at the end of TakeScreenshot and read by ShareScreenShot.
	/// </summary>
	private AndroidJavaObject obj;
	private AndroidJavaObject intent;
	private Texture2D texture;



	public void CaptureScreenShot(){
		if (!isProcessing) {
			StartCoroutine (TakeScreenshot ());
		}
	}

	IEnumerator TakeScreenshot(){
		isProcessing = true;
		yield return new WaitForEndOfFrame ();
		image.gameObject.SetActive (false);
		ScreenCapture.CaptureScreenshot (imageName);
		// Unity writes a relative screenshot name under persistentDataPath on mobile, so this path
		// points at the same file.
		url = Application.persistentDataPath + "/" + imageName;

		// The delay gives the screenshot time to reach disk before ShowScreenShot reads it.
		Invoke ("ShowScreenShot", 1f);
		image.gameObject.SetActive (true);

		AndroidJavaClass intentClass = new AndroidJavaClass ("android.content.Intent");
		AndroidJavaObject intentObject = new AndroidJavaObject ("android.content.Intent");
		intentObject.Call<AndroidJavaObject> ("setAction", intentClass.GetStatic<string> ("ACTION_SEND"));
		AndroidJavaClass uriClass = new AndroidJavaClass ("android.net.Uri");
		AndroidJavaObject uriObject = uriClass.CallStatic<AndroidJavaObject> ("parse", "file://" + url);
		intentObject.Call<AndroidJavaObject> ("putExtra", intentClass.GetStatic<string> ("EXTRA_STREAM"), uriObject);

		// add text to share
		string highScore = PlayerPrefs.GetInt("longestDist", 0).ToString();
		intentObject.Call<AndroidJavaObject>("putExtra",intentClass.GetStatic<string>("EXTRA_TEXT"), shareText + highScore + gameLink);

		// Add subject
		intentObject.Call<AndroidJavaObject> ("putExtra", intentClass.GetStatic<string> ("EXTRA_SUBJECT"), subject);

		// set type
		intentObject.Call<AndroidJavaObject> ("setType", "image/jpeg");

		AndroidJavaClass unity = new AndroidJavaClass ("com.unity3d.player.UnityPlayer");
		AndroidJavaObject currentActivity = unity.GetStatic<AndroidJavaObject> ("currentActivity");

		// Kept so ShareScreenShot can launch the intent later, for example after the player sees
		// the preview.
		obj = currentActivity;
		intent = intentObject;
		isProcessing = false;
	}
		
	void ShowScreenShot(){
		byte[] bytes = File.ReadAllBytes (url);
		// The last capture's texture is released before the new one takes its place. LoadImage
		// resizes the texture to the image's own size, replacing 500x500.
		if (texture != null) Destroy (texture);
		texture = new Texture2D (500, 500);
		texture.LoadImage (bytes);
		image.texture = texture;
		image.color = Color.white;
		FxManager.fxMan.GlobalAudioPlayer (FxManager.fxMan.shutter);
		image.transform.GetChild (0).gameObject.SetActive (false);
	}	

	public void ShareScreenShot(){
		// Starts the prepared send intent from the stored activity.
		obj.Call ("startActivity", intent);
	}
}

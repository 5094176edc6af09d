using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Single message bar. Each message hides itself two seconds after the latest SetText.
/// </summary>
public class Toast : MonoBehaviour {

	private static Toast mInstance;
	public  Text text_Toast;
	private SpriteRenderer sr_Toast;
	public bool toastVisible = false;

	/// <summary>
	/// Created on first use from the "ToastBar" resource, which must carry a Toast component, and
	/// kept across scene loads.
	/// </summary>
	public static Toast Instance {
		get {
			if(mInstance == null) {
				Vector3 pos = new Vector3(0, -3.6f, 0);
				GameObject go = (GameObject)Instantiate(Resources.Load("ToastBar"), pos, Quaternion.identity);
				mInstance = go.GetComponent<Toast>();
				DontDestroyOnLoad(go);
			}
			return mInstance;
		}
	}

	/// <summary>
	/// Hidden until the first message is set.
	/// </summary>
	void Awake()
	{
		sr_Toast = GetComponent<SpriteRenderer>();
		sr_Toast.enabled = false;
	}

	// The message shown in android toast has string.lenght limit
	// it could be risky to show it
	public void SetText(string message) {
		// cancels any pending close toast, use for repeated gifts
		CancelInvoke("CloseToast");
		toastVisible = true;
		sr_Toast.enabled = true;
		text_Toast.text = message;

		// Each call restarts the timer, so quick repeated messages stay up until 2 s after the
		// last one.
		Invoke("CloseToast", 2.0f);
	}

	private void CloseToast()
	{
		toastVisible = false;
		sr_Toast.enabled = false;
		text_Toast.text = string.Empty;
	}
}

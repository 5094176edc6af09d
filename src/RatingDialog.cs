/*
 * Handles clicks on a rating dialog: on a left-button release it raycasts at the world point under
 * the pointer and, for the Rate, Later or Never collider, stores and saves a RunCount value and
 * hides the dialog, with Rate also opening a store page.
 */
using UnityEngine;

public class RatingDialog : MonoBehaviour {

	[Header("Referenced Colliders")]
	public BoxCollider2D col_Rate;
	public BoxCollider2D col_Later;
	public BoxCollider2D col_Never;

    [Header("Referenced GameObjects")]
    public GameObject gObj_Dialog;

    // Update is called once per frame
    private void Update () {

	    if (Input.GetMouseButtonUp(0)) 
		{   
			Vector2 touchPos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
			// A zero-direction 2D raycast returns the collider overlapping the point itself.
			RaycastHit2D hit = Physics2D.Raycast(touchPos, Vector2.zero);
			if (hit)
			{
				if (hit.collider == col_Rate)
				{
					PlayerPrefs.SetInt("RunCount", 4);
					PlayerPrefs.Save();

					// The Amazon URL wins when both build flags are set.
					if (GameDirector.Instance.amazonBuild)
					{
						Application.OpenURL(GameDirector.Instance.MarketURL_Amazon);
					}
					else if (GameDirector.Instance.samsungBuild)
					{
						Application.OpenURL(GameDirector.Instance.MarketURL_Samsung);
					}
					else {
						Application.OpenURL(GameDirector.Instance.marketURL_Android);
					}
					gObj_Dialog.SetActive(false);
				}
				else if (hit.collider == col_Later)
				{
					PlayerPrefs.SetInt("RunCount", 1);
					PlayerPrefs.Save();
					gObj_Dialog.SetActive(false);
				}
				else if (hit.collider == col_Never)
				{
					PlayerPrefs.SetInt("RunCount", 4);
					PlayerPrefs.Save();
					gObj_Dialog.SetActive(false);
				}
			}
		}
    }
}

/*
 * Reports a tap released on the Yes or No collider by setting the matching GameDirector flag to
 * true and hiding the dialog object; this script never sets either flag back to false.
 */
using UnityEngine;

public class Dialog : MonoBehaviour {

	public BoxCollider2D col_Yes;
	public BoxCollider2D col_No;
	public GameObject gObj_Dialog;
	
	// Update is called once per frame
	void Update () {
		if (Input.GetMouseButtonUp(0))
		{
			Vector2 touchPos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
			// A ray with zero direction only returns the collider lying under the touch point
			// itself.
			RaycastHit2D hit = Physics2D.Raycast(touchPos, Vector2.zero);
			
			if(hit)
			{
				if(hit.collider == col_Yes)
				{
					//Yes Pressed
					GameDirector.Instance.yesPressed = true;
					gObj_Dialog.SetActive(false);
				}
				else if(hit.collider == col_No)
				{
					//No Pressed
					GameDirector.Instance.noPressed = true;
					gObj_Dialog.SetActive(false);
				}
			}
		}
	}

}

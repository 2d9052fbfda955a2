/*
 * Shows a short-lived colored text popup. ShowPopup sets the text and a type color at zero alpha,
 * then schedules StartFading after 0.1 s and DestroySelf after 0.8 s. Once StartFading makes the
 * text opaque, Update moves, shrinks and fades it each frame until the object is destroyed.
 */
using UnityEngine;
using UnityEngine.UI;

public class DamagePopup : MonoBehaviour {

	public Canvas canvas;

	public Text damageText;
	private bool fadeOut = false;

	public enum PopupType
	{
		damage,
		heal,
		message, 
		critical,
		magic
	};

	public void ShowPopup(string text, PopupType type)
	{
		Vector3 randomPosition = new Vector3(0,0,0);

		transform.localPosition+= randomPosition;
		
		//is it a combat message, a heal, or a magic effect? change the color for the type
		damageText.text = text;
		damageText.color = SelectColorForType(type);
		damageText.color = new Color(damageText.color.r,damageText.color.g, damageText.color.b, 0);
		Invoke("DestroySelf",.8f);
		Invoke("StartFading", .1f);

	}

	/*
	 * Set popup transparency to full, then fade to 0
	 */

	void Update()
	{
		if(fadeOut)
		{
			// Moves 3 units per second; Translate defaults to local space, so the camera-derived
			// vector is applied along the popup's own axes.
			transform.Translate(-Camera.main.transform.forward * 3 * Time.deltaTime);
			transform.localScale = Vector3.Lerp (transform.localScale, transform.localScale * .8f, Time.deltaTime);
			// Alpha drops by 1 per second, from 1 at 0.1 s to about 0.3 at 0.8 s, when the popup
			// is destroyed.
			damageText.color = new Color ( damageText.color.r,damageText.color.g, damageText.color.b, damageText.color.a - 1 *  Time.deltaTime) ;
		}
		else
		{

		}
	}

	public void DestroySelf()
	{
		Destroy(this.gameObject);
	}

	public void StartFading()
	{

		damageText.color = new Color ( damageText.color.r,damageText.color.g, damageText.color.b, 1f) ;

		fadeOut = true;
	}

	private Color SelectColorForType(PopupType type)
	{
		switch (type)
		{
		    case PopupType.damage:
		        return Color.red;
		    case PopupType.critical:
		        return Color.magenta;
		    case PopupType.magic:
		        return Color.blue;
		    case PopupType.heal:
		        return Color.green;
		    case PopupType.message:
		        return Color.yellow;
		    default:
		        return Color.white;
		}
	}
}

/*
 * Sets the player's ignoreClick flag while a pointer is held down on this element and clears it on
 * release.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class ClickConsumer : MonoBehaviour, IPointerDownHandler, IPointerUpHandler  {

    public SessionManager sessionManager;


	public void OnPointerDown (PointerEventData eventData) {
        sessionManager.playerCh.ignoreClick = true;
       
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        sessionManager.playerCh.ignoreClick = false;
    }



}

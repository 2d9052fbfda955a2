using UnityEngine;

/// <summary>
/// Switches between the game camera and the map camera, which looks down on the whole dungeon
/// (rooms not yet explored stay hidden under their cover chunks). A HUD map button calls
/// SwitchCamera. While the map shows, SessionManager.IsMenuShowing is true, so world input is
/// ignored.
/// </summary>
public class CameraSwitcher : MonoBehaviour {

	public const int GAME = 0;
	public const int MAP = 1;

	public Camera gameCam;
	public Camera mapCam;
	public int camState = GAME;

	public void SwitchCamera() {
		camState = (camState == MAP) ? GAME : MAP;
		gameCam.enabled = camState == GAME;
		mapCam.enabled = camState == MAP;
	}
}

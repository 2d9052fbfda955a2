/*
 * Lets the user place and remove model instances on a WorldTerrain through a top-down camera.
 * SelectModelPrefab loads a prefab from Resources as a collider-less preview and records its wall
 * offsets. Each frame, unless the pointer is over UI, Update does three things. Left Alt with the
 * scroll wheel turns the preview in 45-degree steps. A left-button release records a placement,
 * and a right click deletes the placed model under the cursor. MoveModelPreview then moves the
 * preview under the cursor. rotationValue is shared by the scroll handling and GetOffsetVector,
 * which turns the stored offsets to match the preview's heading.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class ModelPlacementMode : MonoBehaviour {

	/// <summary>
	/// Preview instance that follows the cursor; it is null until SelectModelPrefab runs, and
	/// rotation, placement, moving and removal all do nothing while it is null.
	/// </summary>
	public GameObject currentModelPreview = null;
	/// <summary>
	/// Holds the selected model name and wall offsets; PlaceModelInRoom copies the name into a new
	/// reference for each placement instead of storing this object.
	/// </summary>
	public ModelReference currentModelReference = new ModelReference();

	/// <summary>
	/// Accumulated preview yaw in degrees, kept inside (-360, 360) by the modulo; C# % keeps the
	/// sign, so one step left from 0 gives -45 rather than 315.
	/// </summary>
	private float rotationValue = 0f;
	private EventSystem eventsystem = null;

	public Camera birdCam = null;
	public WorldTerrain terrain = null;

	void Start() {
		eventsystem = EventSystem.current;
	}

	void Update() {
		// Skips all placement input while the pointer is over a UI element, so clicks on panels
		// neither place nor remove models.
		if (!eventsystem.IsPointerOverGameObject()) {
			// Left Alt without Left Control makes the scroll wheel rotate; Alt also switches
			// MoveModelPreview to unsnapped positioning.
			if (Input.GetKey (KeyCode.LeftAlt) && !Input.GetKey(KeyCode.LeftControl) && currentModelPreview != null) {
				float rotation = Input.GetAxis ("Mouse ScrollWheel");
				if(rotation > 0) { //Roll wheel away from user ( positive direction) = clockwise
					currentModelPreview.transform.RotateAround (currentModelPreview.transform.position, Vector3.up, 45f);
					rotationValue += 45f;
					// Example: at 315, one more step gives 360 % 360 = 0.
					rotationValue %= 360;
				}
				if(rotation < 0) {
					currentModelPreview.transform.RotateAround (currentModelPreview.transform.position, Vector3.up, -45f);
					rotationValue -= 45f;
					rotationValue %= 360;

				}
			}

			// Placement fires on button release, not press.
			if (Input.GetMouseButtonUp (0) && !Input.GetKey(KeyCode.LeftControl) && currentModelPreview != null) {
				PlaceModelInRoom ();
			}
			if (Input.GetMouseButtonDown (1)) {
				RemoveTargetModel ();
			}
			// Runs after placement, so a placed copy takes the position the preview reached in the
			// previous frame.
			MoveModelPreview ();
		}
	}

	/// <summary>
	/// Moves the preview to the surface under the cursor. The hit point is pushed half a unit along
	/// the surface normal before flooring, so the preview snaps to the cell in front of the
	/// surface. Then x and z are floored and centred with +0.5, and y is floored. Example: hit
	/// (3.2, 1.0, 7.9) on an upward face gives pos (3.2, 1.5, 7.9) and a snapped (3.5, 1, 7.5)
	/// before the offset is added.
	/// </summary>
	public void MoveModelPreview () {
		if (currentModelPreview != null) {
			Ray screenRay = birdCam.ScreenPointToRay (Input.mousePosition);
			RaycastHit hit;
			// Sphere cast of radius 0.1 up to 1000 units; the preview's MeshColliders are disabled
			// in SelectModelPrefab, so the cast passes through the preview itself.
			if (Physics.SphereCast (screenRay, 0.1f, out hit, 1000f)) {
				Vector3 pos = hit.point + (hit.normal / 2);

				if (!Input.GetKey (KeyCode.LeftAlt)) {
					currentModelPreview.transform.position = new Vector3 (Mathf.FloorToInt (pos.x) + .5f, Mathf.FloorToInt (pos.y), Mathf.FloorToInt (pos.z) + .5f) + GetOffsetVector (currentModelPreview, currentModelReference);
				} else {
					// With Alt held the raw hit point is used, with no half-normal push and no
					// grid snapping.
					currentModelPreview.transform.position = new Vector3 (hit.point.x, hit.point.y, hit.point.z) + GetOffsetVector (currentModelPreview, currentModelReference);	
				}
		
			} else {
				// When nothing is hit, the preview is parked above the origin at y = 200.
				currentModelPreview.transform.position = new Vector3 (0, 200, 0);
			}
		}
	}

	/// <summary>
	/// Turns the stored wall offset (Z forward, Y up) to the preview's heading. rotationValue is
	/// floored and matched against both the positive angle and its negative equivalent, since the
	/// modulo can leave either sign. Example: -90 matches the 270 case and gives (-wallOffsetZ,
	/// wallOffsetY, 0). Diagonal headings put the unscaled wallOffsetZ on both x and z. Any other
	/// angle is logged and gives zero.
	/// </summary>
	private Vector3 GetOffsetVector( GameObject currentModelPreview, ModelReference currentModelReference ) {
		int round = Mathf.FloorToInt(rotationValue);
		if( round == 0 || round == 360 ) {
			return new Vector3 (0, currentModelReference.wallOffsetY, currentModelReference.wallOffsetZ );
		}
		if( round == 90 || round == -270 ) {
			return new Vector3 (currentModelReference.wallOffsetZ, currentModelReference.wallOffsetY, 0);
		}
		if( round == 180 || round == -180 ) {
			return new Vector3 (0, currentModelReference.wallOffsetY, -currentModelReference.wallOffsetZ);
		}
		if( round == 270 || round == -90 ) {
			return new Vector3 (-currentModelReference.wallOffsetZ, currentModelReference.wallOffsetY, 0);
		}
        if(round == 45 || round == -315) {
            return new Vector3(currentModelReference.wallOffsetZ, currentModelReference.wallOffsetY, currentModelReference.wallOffsetZ);
        }
        if(round == 135 || round == -225) {
            return new Vector3(currentModelReference.wallOffsetZ, currentModelReference.wallOffsetY, -currentModelReference.wallOffsetZ);
        }
        if(round == 225 || round == -135) {
            return new Vector3(-currentModelReference.wallOffsetZ, currentModelReference.wallOffsetY, -currentModelReference.wallOffsetZ);
        }
        if(round == 315 || round == -45) {
            return new Vector3(-currentModelReference.wallOffsetZ, currentModelReference.wallOffsetY, currentModelReference.wallOffsetZ);
        }
        
                                                  
		Debug.Log ("Didnt find match for ("+round+")");
		return Vector3.zero; 
	}

	/// <summary>
	/// Records a placement as a new ModelReference holding the preview's rotation, scale and
	/// position relative to the terrain's transform. The wall offset is already included in that
	/// position. The reference is added to terrain.models and the terrain is asked to generate it.
	/// </summary>
	public void PlaceModelInRoom() {
		Quaternion rot = currentModelPreview.transform.rotation;
		Vector3 pos = currentModelPreview.transform.position - terrain.transform.position;
        ModelReference refer = new ModelReference();
		refer.modelName = currentModelReference.modelName;
        Debug.Log("Added " + currentModelReference.modelName);
        refer.rotation = rot;
		refer.posRelToRoom = pos;
		refer.scale = currentModelPreview.transform.localScale;
        terrain.models.Add(refer);
        
        terrain.GenerateModel(refer);
	}

	public void EnableModelPreview() {
		if(currentModelPreview != null) {
			currentModelPreview.SetActive(true);
		}
	}

	public void DisableModelPreview() {
		if(currentModelPreview != null) {
			currentModelPreview.SetActive(false);
		}
	}

	/// <summary>
	/// Replaces any earlier preview with a new instance of the Resources prefab named modelName,
	/// scaled uniformly. All its MeshColliders, including children's, are disabled so the sphere
	/// casts in MoveModelPreview and RemoveTargetModel go through it.
	/// </summary>
	public void SelectModelPrefab(string modelName, float scale, float wallOffsetZ, float wallOffsetY) {
		if(currentModelPreview != null) {
			Destroy (currentModelPreview);
		}
        currentModelReference.modelName = modelName;
		currentModelPreview = Instantiate(Resources.Load(modelName, typeof(GameObject))) as GameObject;
		MeshCollider[] colliders = currentModelPreview.GetComponentsInChildren<MeshCollider>();
		foreach(MeshCollider mCol in colliders) {
			mCol.enabled = false;
		}
		currentModelPreview.transform.localScale = Vector3.one * scale;
		currentModelReference.wallOffsetZ = wallOffsetZ;
		currentModelReference.wallOffsetY = wallOffsetY;
	}

	/// <summary>
	/// Deletes the placed model under the cursor. The preview's renderers are hidden during the
	/// cast and shown again afterwards. A hit collider is mapped to its direct parent, or to its
	/// own object when it has no parent. Only an object listed in terrain.instantiatedModels is
	/// removed from models and instantiatedModels and then destroyed.
	/// </summary>
	private void RemoveTargetModel () {
		if (currentModelPreview != null) {
			SetRenderersEnabled (currentModelPreview, false);
			Ray screenRay = birdCam.ScreenPointToRay (Input.mousePosition);
			RaycastHit hit;
			if (Physics.SphereCast (screenRay, 0.1f, out hit, 1000f)) {
				GameObject parentGo = (hit.collider.gameObject.transform.parent != null) ? hit.collider.gameObject.transform.parent.gameObject : null;
				GameObject realGo = (parentGo != null) ? parentGo : hit.collider.gameObject;
				if (terrain.instantiatedModels.Contains (realGo)) {
					ModelReference currentRef = null;
					foreach(ModelReference mRef in terrain.models) {
						if(mRef.instantiatedModel == realGo) {
							currentRef = mRef;
							break;
						}
					}
					// An object can be in instantiatedModels without a matching reference; it is
					// still removed and destroyed.
					if (currentRef != null) {
						terrain.models.Remove (currentRef);
					}
					terrain.instantiatedModels.Remove (realGo);
					Destroy (realGo);
				}
			}
			SetRenderersEnabled (currentModelPreview, true);
		}
	}

	private void SetRenderersEnabled( GameObject go, bool enable ) {
		MeshRenderer[] renderers = go.GetComponentsInChildren<MeshRenderer> ();
		foreach (MeshRenderer rend in renderers) {
			rend.enabled = enable;
		}
	}

	/// <summary>
	/// Enables or disables the MeshColliders of every instantiated terrain model, children
	/// included.
	/// </summary>
	public void ToggleModelColliders ( bool enable ) {
		foreach(GameObject go in terrain.instantiatedModels) {
			MeshCollider[] colliders = go.GetComponentsInChildren<MeshCollider> ();
			foreach (MeshCollider collide in colliders) {
				collide.enabled = enable;
			}
		}
	}
}

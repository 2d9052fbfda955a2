/*
 * Holds one model's name, scale and wall offsets and passes them to the model placement mode when
 * SelectModel is called.
 */
using UnityEngine;

public class ModelButton : MonoBehaviour {

	public string modelName;
	public float scale;
	public ModelPlacementMode modelPM;

	public float wallOffsetZ;
	public float wallOffsetY;
	// Use this for initialization
	void Start () {
		GameObject go = (GameObject) Resources.Load ( modelName , typeof(GameObject));
	}
	
	public void SelectModel () {
		modelPM.SelectModelPrefab (modelName, scale,wallOffsetZ,wallOffsetY);
	}

}

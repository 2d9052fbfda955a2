/*
 * Describes a staircase by position and direction and converts it to and from text of the form
 * "x!y!z|UP". Loading also instantiates a ladder or hatch prefab from Resources at that position.
 */
using UnityEngine;
using System;
using System.Text;

public class Stairs {

	public enum stairType{UP, DOWN}

	public Vector3 position;
	public GameObject model;
	public stairType type;
	public Transform parent;
	
	
	/// <summary>
	/// Example: an UP stair at (1, 2.5, 3) gives "1!2.5!3|UP"; the enum is appended by its name.
	/// </summary>
	public override string ToString() {
		
		StringBuilder b = new StringBuilder ();

        b.Append (position.x);
        b.Append ("!");
        b.Append (position.y);
        b.Append ("!");
        b.Append (position.z);
        b.Append ("|");

		b.Append (type);
		
		return b.ToString ();
	}
	
	public void CreateFromString(string createString , Chunk chunkFab){

        string[] stairsInfo = createString.Split ('|');
		
		string[] pos = stairsInfo[0].Split ('!');

        position = new Vector3 (float.Parse(pos[0]) , float.Parse (pos [1]) ,float.Parse (pos [2]) );	
		
		// Any type text other than "UP" is treated as DOWN and gets the hatch prefab.
		if(stairsInfo[1].Equals("UP")){
			
			type = stairType.UP;

			GameObject fab = (GameObject)Resources.Load("ladder" , typeof(GameObject));
			
			model = (GameObject)MonoBehaviour.Instantiate(fab , position , Quaternion.identity);

        } else {
			
			type = stairType.DOWN;
			
			GameObject fab = (GameObject)Resources.Load ("hatch" , typeof(GameObject));
			
			model = (GameObject)MonoBehaviour.Instantiate (fab , position , Quaternion.identity);
		}
	}
}

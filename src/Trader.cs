/*
 * Rebuilds a trader from a ';'-separated save string and writes one back. The string holds
 * position x, y, z, then rotation x, y, z, w, then one field per inventory slot, left empty for a
 * null slot. CreateFromString creates the "trader" resource at that position and rotation, sets
 * currentNode to the floored position and fills the inventory. ToString writes the same layout, so
 * the two methods must change together.
 */
using System;
using System.Text;
using UnityEngine;
using System.Linq;

public class Trader : MonoBehaviour{
	public Node currentNode;
	public static int INVENTORY_SIZE = 70;
	public Item[] inventory = new Item[INVENTORY_SIZE];
	
	// Factory
	public static Trader CreateFromString(string traderString){
		string[] split = traderString.Split(';');
		//Pos of Model
		Vector3 pos = new Vector3(float.Parse(split[0]), 
			float.Parse(split[1]), 
			float.Parse(split[2]));
		Quaternion rot = new Quaternion(float.Parse(split[3]),
			float.Parse(split[4]),
			float.Parse(split[5]),
			float.Parse(split[6]));		
		// Create Trader
		GameObject traderRes = (GameObject)Resources.Load("trader", typeof(GameObject));
		GameObject traderModel = (GameObject) GameObject.Instantiate(traderRes, pos, rot);
		Trader trader = traderModel.GetComponent("Trader") as Trader;
		//add current node
		trader.currentNode = new Node(Mathf.FloorToInt(pos.x),Mathf.FloorToInt(pos.y),Mathf.FloorToInt(pos.z), null, null, 0f);
		// Load Inventory
		trader.inventory = new Item[INVENTORY_SIZE];
		for(int i = 0; i < INVENTORY_SIZE; i++){
			// Slot i is read from field 7+i, so slot 0 is field 7; a field of length 0 or 1 leaves
			// the slot null.
			string itemString = split[7+i];
			if(itemString.Length > 1){
				trader.inventory[i] = new Item();
				trader.inventory[i].CreateFromString(itemString);
			}
		}
		return trader;
	}
	
	public override string ToString(){
		StringBuilder sb = new StringBuilder();
		sb.Append(transform.position.x);		
		sb.Append(";");
		sb.Append(transform.position.y);		
		sb.Append(";");
		sb.Append(transform.position.z);
		sb.Append(";");
		sb.Append(transform.rotation.x);		
		sb.Append(";");
		sb.Append(transform.rotation.y);		
		sb.Append(";");
		sb.Append(transform.rotation.z);
		sb.Append(";");
		sb.Append(transform.rotation.w);
		sb.Append(";");
		for(int i =0; i < inventory.Length; i++){
			if(inventory[i] != null){
				sb.Append(inventory[i].ToString());
			}
			sb.Append(";");
		}
		return sb.ToString();
	}
}

/*
 * Holds a chest's scene data and turns the model name, position, locked flag and id into one
 * '$'-separated string, which fromString splits and parses back in the same order; content, model,
 * parent and open are not written.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class Chest {
	public List<Item> content;
	public GameObject model;
	public Transform parent;
	public bool open;
	public bool locked;
	public string modelName;
	public Vector3 position;
	public int uniqueId;
	
	public String toString() {
		System.Text.StringBuilder sb = new System.Text.StringBuilder(string.Empty);
		sb.Append(modelName);
		sb.Append("$");
		sb.Append(position.x);
		sb.Append("$");
		sb.Append(position.y);
		sb.Append("$");
		sb.Append(position.z);
		sb.Append("$");
		sb.Append(locked);
		sb.Append("$");
		sb.Append(uniqueId);
		return sb.ToString();
	}
	
	public void fromString(string chestString) {
		// Fields are read by position and must match the order toString writes them: name, x, y,
		// z, locked, id.
		string[] split = chestString.Split("$"[0]);
		
		modelName = split[0];
		position = new Vector3(float.Parse(split[1]), float.Parse(split[2]), float.Parse(split[3]));
		locked = bool.Parse(split[4]);
		uniqueId = Int32.Parse(split[5]);
	}
}

/*
 * Describes one model placed in a room: resource name, rotation, position relative to the room,
 * scale, and the instance built from it. It converts to and from an 11-field ";"-separated string.
 */
using UnityEngine;
using System;
using System.Text;

public class ModelReference {

  public Transform parent;

  public String modelName;

  public Quaternion rotation;

  public Vector3 posRelToRoom;

  public Vector3 scale;

  public float wallOffsetZ;

  public float wallOffsetY;

  public GameObject instantiatedModel;

  // Formatting: 
  // Outer split with "|" separates model references
  // All model references will be contained in an AbstractRoom
  // Inner split with ";" separates
  // modelName;rotation.x;rotation.y;rotation.z;rotation.w;posRelToRoom.x;posRelToRoom.y;posRelToRoom.z;scale.x;scale.y;scale.z

  private String INNER_SEPARATOR = ";";

  /// <summary>
  /// Writes the fields in the same order CreateFromString reads them. Floats are formatted with the
  /// current culture, as float.Parse reads them.
  /// </summary>
  public String ToString()
  {
    StringBuilder sb = new StringBuilder();
    sb.Append(modelName).Append(INNER_SEPARATOR);
    sb.Append(rotation.x).Append(INNER_SEPARATOR).Append(rotation.y).Append(INNER_SEPARATOR).Append(rotation.z).Append(INNER_SEPARATOR).Append(rotation.w).Append(INNER_SEPARATOR);
    sb.Append(posRelToRoom.x).Append(INNER_SEPARATOR).Append(posRelToRoom.y).Append(INNER_SEPARATOR).Append(posRelToRoom.z).Append(INNER_SEPARATOR);
    sb.Append(scale.x).Append(INNER_SEPARATOR).Append(scale.y).Append(INNER_SEPARATOR).Append(scale.z);
    return sb.ToString();
  }

  /// <summary>
  /// Any string that does not split into exactly 11 fields leaves the reference unchanged; a field
  /// that is not a number makes float.Parse throw partway through.
  /// </summary>
  public void CreateFromString(String referenceString)
  {
    String[] split = referenceString.Split(INNER_SEPARATOR[0]);
    if (split.Length == 11)
    {
      modelName = split[0];
      rotation.x = float.Parse(split[1]);
      rotation.y = float.Parse(split[2]);
      rotation.z = float.Parse(split[3]);
      rotation.w = float.Parse(split[4]);
      posRelToRoom.x = float.Parse(split[5]);
      posRelToRoom.y = float.Parse(split[6]);
      posRelToRoom.z = float.Parse(split[7]);
      scale.x = float.Parse(split[8]);
      scale.y = float.Parse(split[9]);
      scale.z = float.Parse(split[10]);
    }


  }
}

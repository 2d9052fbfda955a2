/*
 * Rotates cubic byte voxel maps a quarter turn about the y axis and defines the rotation values
 * rooms use.
 */
using UnityEngine;
using UnityEngine.Advertisements;

public class MatrixUtils : MonoBehaviour {

  public enum rotation
  {
    IDENTITY = 1,
    RIGHT_ONE = 2,
    RIGHT_TWO = 3,
    LEFT_ONE = 4,
    LEFT_TWO = 5
  }

	/// <summary>
	/// Takes all three sizes from dimension 0, so the input must be a cube. For width 3,
	/// rotated[0,y,0] takes matrix[2,y,0].
	/// </summary>
	public static byte[,,] rotateMatrixRight(byte[,,] matrix){
		int width = matrix.GetLength (0);
		byte[,,] rotated = new byte[width,width,width];
		for (int y=0; y<width; y++) {
			for(int x=0;x <width;x++){
				for (int z=0; z<width; z++){
					rotated[x,y,z] = matrix[(width - z - 1),y,x];
				}
			}
		}
		return rotated;
	}

	public static byte[,,] rotateMatrixLeft(byte[,,] matrix){
		int width = matrix.GetLength (0);
		byte[,,] rotated = new byte[width,width,width];
		for (int y=0; y<width; y++) {
			for(int x=0;x <width;x++){
				for (int z=0; z<width; z++){
					rotated[x,y,z] = matrix[z,y,width - x -1];
				}
			}
		}
		return rotated;
  }
}

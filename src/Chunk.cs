using UnityEngine;
using System;
using System.Collections.Generic;
using System.Text;

[RequireComponent(typeof(MeshCollider),typeof(MeshFilter))]
public class Chunk : MonoBehaviour {
	public enum doorType {
		TOP_DOOR,BOTTOM_DOOR,LEFT_DOOR,RIGHT_DOOR,NO_DOOR
	}

	/// <summary>
	/// map is always width³; width must change together with map, because every loop and bounds
	/// check uses it.
	/// </summary>
	public int width = 20;//Width of the chunk
	public byte[,,] map;//Contains all blocks in the chunk and the data associated with them
	public Mesh mesh;//The mesh we use for rendering our chunk
	public MeshCollider meshCollider;//Means the players cant walk through it
	/// <summary>
	/// verts, uv and uv2 get four entries per face and tris gets six, so the lists stay parallel.
	/// </summary>
	protected List<Vector3> verts = new List<Vector3>();
	protected List<int> tris = new List<int>();
	protected List<Vector2> uv = new List<Vector2>();
	protected List<Vector2> uv2 = new List<Vector2>();//UV of the ambient Occlusion
	/// <summary>
	/// Set by every initializer so Start and Regenerate do not create a second mesh.
	/// </summary>
	bool initialized = false;//Make sure we arent doing this more than once

	void Start()//Use this for initialization
	{
		// Any Initialize* call made before Start sets initialized, so Start does not replace the
		// mesh it set up.
		if(!initialized)
		{
			Initialize();//Start it off
		}
	}

	public void InitializeTerrain(bool ground)
	{
		initialized = true;
		meshCollider = GetComponent<MeshCollider>();
		
		map = new byte[width,width,width];//Create our map of blocks

		if(ground)
		{
			for(int x = 0;x < width;x++)
			{
				for(int z = 0;z < width;z++) //Fill all of the bottom level blocks
				{
					map[x,0,z] = 1;
				}
			}
	    }

		mesh = new Mesh();//Assign a new mesh to it so its ready to be drawn to
		GetComponent<MeshFilter>().mesh = mesh;//Tell the unity renderer to use it

		Regenerate();
	}
	

	
	public void InitializeRange(int range)
	{
		// The map is only rebuilt when the size changes, so repeated calls with the same range
		// keep existing edits.
		if(map == null || width != range * 4)
		{
			initialized = true;
			meshCollider = GetComponent<MeshCollider>();
			// Example: range 5 gives width 20 and an 11x11 floor in the x=0, z=0 corner.
			width = range * 4;
			map = new byte[width,width,width];//Create our map of blocks
			for(int x = 0;x < ((range * 2) + 1);x++)
			{
				for(int z = 0;z < ((range * 2) + 1);z++)//Fill all of the bottom level blocks
				{
					map[x,0,z] = 1;
				}
			}

			mesh = new Mesh();//Assign a new mesh to it so its ready to be drawn to
			GetComponent<MeshFilter>().mesh = mesh;//Tell the unity renderer to use it

			Regenerate();
		}
	}
	

	public void initializeRoom(int corridorWidth, bool top, bool bottom, bool left, bool right, bool maze, RoomSet set)
	{
		int minRoomSize = 4;//gives the minimum room size
		int minWallSize = 2;//the middle part should be a little bit bigger
		// Example: width 20 and corridorWidth 4 give maxRoomSize 9 and maxWallSize 8. Random.Range
		// excludes its upper bound, so the layers fall in 4..8 for a maze and 2..7 otherwise.
		int maxRoomSize = (width / 2) - (corridorWidth / 2 - 1);//gives max room size
		int maxWallSize = (width / 2) - (corridorWidth / 2);//the middle part
	
		//get specific variables for this chunks layering
		int firstLayer = UnityEngine.Random.Range(maze? minRoomSize:minWallSize, maze? maxRoomSize:maxWallSize);
		int secondLayer = UnityEngine.Random.Range(maze? minRoomSize:minWallSize, maze? maxRoomSize:maxWallSize);
		int thirdLayer = UnityEngine.Random.Range(maze? minRoomSize:minWallSize, maze? maxRoomSize:maxWallSize);
		int fourthLayer = UnityEngine.Random.Range(maze? minRoomSize:minWallSize, maze? maxRoomSize:maxWallSize);

		initialized = true;
		meshCollider = GetComponent<MeshCollider>();

		map = new byte[width,width,width];//Create our map of blocks

		//create the top part of the wall/maze
		if(top)
		{
			// The corridor covers [w/2 - c/2, w/2 + c/2). Width 20 with corridor 4 gives x 8..11,
			// and an odd corridorWidth is rounded down because c/2 is integer division.
			for(int x = (width / 2) - (corridorWidth / 2);x < (width / 2) + (corridorWidth / 2);x++)
			{
				// The top arm stops at z > w/2 and the bottom arm at z < w/2, so row z = w/2 is
				// left to the central rectangle.
				for(int z = (width - 1);z > (width / 2);z--)
				{
					map[x,0,z] = (byte) set.floorBlockType;
				}
			}
		}

		//create the right part of the wall/maze
		if(right)
		{
			for(int z = (width / 2) - (corridorWidth / 2);z < (width / 2) + (corridorWidth / 2);z++)
			{
				for(int x = (width - 1);x > (width / 2);x--)
				{
					map[x,0,z] = (byte) set.floorBlockType;
				}
			}
		}

		//create the bottom part of the wall/maze
		if(bottom)
		{
			for(int x = (width / 2) - (corridorWidth / 2);x < (width / 2) + (corridorWidth / 2);x++)
			{
				for(int z = 0;z < (width / 2);z++)
				{
					map[x,0,z] = (byte) set.floorBlockType;
				}
			}
		}

		//create the left part of the wall/maze
		if(left)
		{
			for(int z = (width / 2) - (corridorWidth / 2);z < (width / 2) + (corridorWidth / 2);z++)
			{
				for(int x = 0;x < (width / 2);x++)
				{
					map[x,0,z] = (byte) set.floorBlockType;
				}
			}
		}

		//create the different layers of the maze pieces
		for(int x = (0 + secondLayer);x < (width - fourthLayer);x++)
		{
			// With every layer at most 8, this rectangle always spans at least 8..11 on both axes,
			// so it covers the centre and joins all the arms.
			for(int z = (0 + thirdLayer);z < (width - firstLayer);z++)
			{
				map[x,0,z] = (byte) set.floorBlockType;
			}
		}

		//get the side values
		Dictionary<Vector3, byte> sides = new Dictionary<Vector3, byte>();
		for(int x = 0;x < width;x++)
		{
			for(int z = 0;z < width;z++)
			{
				//check if it is a wall area
				if(map[x,0,z] == 0)
				{
					// check counts non-empty neighbours among the 8 around (x,z) on layer 0. It
					// reads only y=0, so it comes out the same for each of the three heights
					// written.
					int check = 0;

					//get the height array that we need for each point
					for(int y = 0;y < 3;y++)
					{
						check = 0;//reset the check

						//check the sides of the block
						if(x > 0)
						{
							check += map[x - 1, 0, z] != 0 ? 1 : 0;
						}
						if(z > 0)
						{
						    check += map[x, 0, z - 1] != 0 ? 1 : 0;
						}
						if((x > 0) && (z > 0))
						{
							check += map[x - 1, 0, z - 1] != 0 ? 1 : 0;
						}
					
						//check the forward sides
						if(x < width - 1)
						{
							check += map[x + 1, 0, z] != 0 ? 1 : 0;
						}
						if(z < width - 1)
						{
							check += map[x, 0, z + 1] != 0 ? 1 : 0;
						}
						if((x < width - 1) && (z < width - 1))
						{
							check += map[x + 1, 0, z + 1] != 0 ? 1 : 0;
						}
						//check in the middle of the points
						if((x > 0) && (z < width - 1))
						{
							check += map[x - 1, 0, z + 1] != 0 ? 1 : 0;
						}
						if((x < width - 1) && (z > 0))
						{
							check += map[x + 1, 0, z - 1] != 0 ? 1 : 0;
						}
						
						//create borders
						//fill every block if there was no floor on any side of the block
						if(check == 0)
						{
							// Each (x,y,z) is visited once, so Add never meets a duplicate key.
							// Cells with no floor neighbour get 8, two or more give a wall, and
							// exactly one, which is a diagonal touch, gives a corner.
							sides.Add(new Vector3(x, y, z), (byte) 8);
						}
						//if there is more than one floor block around we want to see a wall block
						else if(check > 1)
						{
							sides.Add(new Vector3(x, y, z), (byte) set.wallBlockType);//Wall
						}
						//if there is only one floor block in the close area we want to see a corner block
						else
						{
							sides.Add(new Vector3(x, y, z), (byte) set.cornerBlockType);//Corner
						}

					}
				}
			}
		}

		//now puzzle in the new blocks
		foreach(var pair in sides)
		{
			// The scan above only collects blocks; writing them here, after it, keeps walls placed
			// at y=0 from being counted as floor by neighbour checks of later cells.
			map[(int) (pair.Key.x), (int) (pair.Key.y), (int) (pair.Key.z)] = pair.Value;
		}

		mesh = new Mesh();//Assign a new mesh to it so its ready to be drawn to
		GetComponent<MeshFilter>().mesh = mesh;//Tell the unity renderer to use it

		Regenerate();
	}

	public void InitializeBorderTerrain(int corridorWidth, bool top, bool bottom, bool left, bool right)
	{
		initialized = true;
		meshCollider = GetComponent<MeshCollider>();
		
		map = new byte[width,width,width];//Create our map of blocks
		for(int x = 0;x < width;x++)
		{
			for(int z = 0;z < width;z++)//Fill all of the bottom level blocks
			{
				if(x == 0 || x == (width - 1) || z == 0 || z == (width - 1))
				{
					bool openPlace = false;
					//check to see if we have an open place on one of the sides
					if(top && z == (width - 1))
					{
						// The opening is [w/2 - c/2, w/2 + c/2): cells 8..11 for width 20 and
						// corridor 4. Only the y=0 ring is filled.
						if(x >= (width / 2) - (corridorWidth / 2) && x < (width / 2) + (corridorWidth / 2))
						    openPlace = true;
					}
					if(bottom && z == 0)
					{
						if(x >= (width / 2) - (corridorWidth / 2) && x < (width / 2) + (corridorWidth / 2))
						    openPlace = true;
					}
					if(left && x == 0)
					{
						if(z >= (width / 2) - (corridorWidth / 2) && z < (width / 2) + (corridorWidth / 2))
						    openPlace = true;
					}
					if(right && x == (width - 1))
					{
						if(z >= (width / 2) - (corridorWidth / 2) && z < (width / 2) + (corridorWidth / 2))
						    openPlace = true;
					}
					
					//create a wall
					if(openPlace)
					{
						// Open cells get 21 and the rest of the ring gets 20; the interior stays
						// empty.
						map[x,0,z] = 21;//the open place is invisible
					}else{
						map[x,0,z] = 20;
					}
				}
			}
		}

		mesh = new Mesh();//Assign a new mesh to it so its ready to be drawn to
		GetComponent<MeshFilter>().mesh = mesh;//Tell the unity renderer to use it

		Regenerate();
	}

	public doorType IsDoor(int x, int yPos, int z, int corridorWidth)
	{
		if(x == 0 || x == (width - 1) || z == 0 || z == (width - 1))
		{
			
			if(z == (width - 1))
			{
				// The door span is one cell wider on each side than the opening cut by
				// InitializeBorderTerrain. For width 20 and corridor 4 it is 7..12 against 8..11.
				// Top is checked before bottom, left and right.
				if(x >= (width / 2) - (corridorWidth / 2) - 1 && x <= (width / 2) + (corridorWidth / 2))
				    return doorType.TOP_DOOR;
			}else if(z == 0)
			{
				if(x >= (width / 2) - (corridorWidth / 2) - 1 && x <= (width / 2) + (corridorWidth / 2))
				    return doorType.BOTTOM_DOOR;
			}else if(x == 0)
			{
				if(z >= (width / 2) - (corridorWidth / 2) - 1 && z <= (width / 2) + (corridorWidth / 2))
				    return doorType.LEFT_DOOR;
			}else if(x == (width - 1))
			{
				if(z >= (width / 2) - (corridorWidth / 2) - 1 && z <= (width / 2) + (corridorWidth / 2))
				    return doorType.RIGHT_DOOR;
			}
		}

		return doorType.NO_DOOR;
	}

	public void Initialize()//Initialize all of our variables if they are empty
	{
		initialized = true;
		meshCollider = GetComponent<MeshCollider>();
		mesh = new Mesh();//Assign a new mesh to it so its ready to be drawn to
		
		GetComponent<MeshFilter>().mesh = mesh;//Tell the unity renderer to use it
	}

	/// <summary>
	/// Uploads the lists filled since CreateMeshTarget and gives the collider the new mesh.
	/// </summary>
	public void CloseMeshTarget()
	{
		mesh.vertices = verts.ToArray();
		mesh.triangles = tris.ToArray();
		mesh.uv = uv.ToArray();
		mesh.uv2 = uv2.ToArray();
		mesh.RecalculateNormals();
		meshCollider.sharedMesh = mesh;//Set the meshCollider to generate its collider again so you can walk on the new faces
	}

	/// <summary>
	/// Starts a fresh mesh and empties the buffers; follow with DrawBrick calls and then
	/// CloseMeshTarget.
	/// </summary>
	public void CreateMeshTarget(bool reset = false)
	{
		meshCollider = GetComponent<MeshCollider>();
		mesh = new Mesh();//Assign a new mesh to it so its ready to be drawn to
		GetComponent<MeshFilter>().mesh = mesh;//Tell the unity renderer to use it

		verts.Clear();//Clear the vertices so we can go again from scratch
		tris.Clear();//Clear our traingles so we can fill it up again
		uv.Clear();
		uv2.Clear();
	}

	public void DrawBrick(int x, int y, int z, byte block)
	{
		// The block id is mapped to an atlas index on every draw, so the randomised walls and
		// floors re-roll their textures on each Regenerate.
		block = ChooseBlockTexture(block, x, z, y);

		// A brick at (x,y,z) spans x..x+1, y..y+1 and z-1..z in local space, which is why the face
		// start points below add Vector3.back.
		Vector3 p = new Vector3(x,y,z);
		Vector3 offset1, offset2;//Normals for the faces

        if(IsTransparent(x,y - 1,z))//Bottom
        {
            offset1 = Vector3.left;
            offset2 = Vector3.back;
            DrawFace(p + Vector3.right, offset1, offset2, block, 15);
        }
        if(IsTransparent(x,y + 1,z))//Top
        {
            offset1 = Vector3.right;
            offset2 = Vector3.back;
            DrawFace(p + Vector3.up, offset1, offset2, block, GetFloorAO(x,y,z));
        }
        if(IsTransparent(x - 1,y,z))//Left
        {
            offset1 = Vector3.back;
            offset2 = Vector3.down;
            DrawFace(p + Vector3.up, offset1, offset2, block, GetLeftWallFaceAO(x,y,z));
        }
        if(IsTransparent(x + 1,y,z))//Right
        {
            offset1 = Vector3.forward;
            offset2 = Vector3.down;
			DrawFace(p + Vector3.right + Vector3.up + Vector3.back, offset1, offset2, block, GetRightWallFaceAO(x,y,z));
        }
        if(IsTransparent(x,y,z - 1))//Front
        {
            offset1 = Vector3.right;
            offset2 = Vector3.down;
            DrawFace(p + Vector3.back + Vector3.up, offset1, offset2, block, GetFrontWallFaceAO(x,y,z));
        }
        if(IsTransparent(x,y,z + 1))//Back
        {
            offset1 = Vector3.left;
            offset2 = Vector3.down;
            DrawFace(p + Vector3.up + Vector3.right, offset1, offset2, block, GetBackWallFaceAO(x,y,z));
        }
	}

	public byte GetFloorAO(int x, int y, int z)
	{
		byte aoBlock = 26;
		bool front = false, frontLeft = false, frontRight = false;
		bool back = false, backLeft = false, backRight = false;
		bool left = false;
		// For y 0 and 1, the neighbours are read one layer higher (y + 1); for y == 2 they are
		// read on the same layer.
		bool right = false;
		
		//position of the block that defines the floor level of the current block
		int yPosition = (y == 2)? 0:1;
		//check left side
		if(!IsTransparent(x - 1, y + yPosition, z))
		    left = true;
		if(!IsTransparent(x - 1, y + yPosition, z + 1))
		    backLeft = true;
		if(!IsTransparent(x - 1, y + yPosition, z - 1))
		    frontLeft = true;	
		//check right side
		if(!IsTransparent(x + 1, y + yPosition, z))
		    right = true;
		if(!IsTransparent(x + 1, y + yPosition, z + 1))
		    backRight = true;
		if(!IsTransparent(x + 1, y + yPosition, z - 1))
		    frontRight = true;
		//check front and back
		if(!IsTransparent(x, y + yPosition, z + 1))
		    back = true;
		if(!IsTransparent(x, y + yPosition, z - 1))
		    front = true;

		//calculate the different AO layouts
		if(y != 2)//can only be closed ground
		{
			
			// Later assignments override earlier ones. Among the single sides, left beats front,
			// front beats right and right beats back; then the diagonals; then the lone outer
			// corners 15 to 18. If nothing matches, 26 stays.
			if(back)
				aoBlock = 1;//Back
			if(right)
				aoBlock = 2;//Right
			if(front)
				aoBlock = 3;//Front
			if(left)
			    aoBlock = 4;//Left
			if(backRight && right && back)
				aoBlock = 5;//Diagonal back
			if(backLeft && left && back)
				aoBlock = 6;//Diagonal back 1
			if(frontRight && right && front)
				aoBlock = 7;//Diagonal back 1
			if(frontLeft && left && front)
				aoBlock = 8;//Diagonal back 1

			if(backRight && !back && !right)
				aoBlock = 15;//Bottom AO Backside right corner
			if(backLeft && !back && !left)
				aoBlock = 16;//Bottom AO Backside left corner
			if(frontRight && !front && !right)
				aoBlock = 17;//Bottom AO Backside right corner
			if(frontLeft && !front && !left)
				aoBlock = 18;//Bottom AO Backside left corner
		}else{//can be open and closed above
			aoBlock = 26;
			
			//look if we are on the left or right border
			if((x == 0) || (x == width - 1))
			{
				// Cells outside the chunk count as transparent, so on a border the outward
				// neighbours always read false.
				if(frontRight && right && backRight && back && backLeft && left && !frontLeft && front)
					aoBlock = 23;
				if(frontRight && right && backRight && back && !backLeft && left && frontLeft && front)
					aoBlock = 23;
				if(frontRight && right && !backRight && back && backLeft && left && frontLeft && front)
					aoBlock = 23;
				if(!frontRight && right && backRight && back && backLeft && left && frontLeft && front)
					aoBlock = 23;
				if(!frontRight && !right && back && backLeft && left && !front)
					aoBlock = 23;
				if(right && backRight && back && !left && !frontLeft && !front)
					aoBlock = 23;
				if(!right && !backRight && !back && left && frontLeft && front)
					aoBlock = 23;
				if(frontRight && right && !back && !backLeft && !left && front)
					aoBlock = 23;
			}else if((z == 0) || (z == width - 1))//check front and back border
			{
				if(frontRight && right && backRight && back && backLeft && left && !frontLeft && front)
					aoBlock = 24;
				if(frontRight && right && backRight && back && !backLeft && left && frontLeft && front)
					aoBlock = 24;
				if(frontRight && right && !backRight && back && backLeft && left && frontLeft && front)
					aoBlock = 24;
				if(!frontRight && right && backRight && back && backLeft && left && frontLeft && front)
					aoBlock = 24;
				if(!frontRight && !right && back && backLeft && left && !front)
					aoBlock = 24;
				if(right && backRight && back && !left && !frontLeft && !front)
					aoBlock = 24;
				if(!right && !backRight && !back && left && frontLeft && front)
					aoBlock = 24;
				if(frontRight && right && !back && !backLeft && !left && front)
					aoBlock = 24;
			}else{//inside of the chunk
				if(frontRight && right && backRight && back && backLeft && left && !frontLeft && front)
					aoBlock = 19;
				if(frontRight && right && backRight && back && !backLeft && left && frontLeft && front)
					aoBlock = 21;
				if(frontRight && right && !backRight && back && backLeft && left && frontLeft && front)
					aoBlock = 22;
				if(!frontRight && right && backRight && back && backLeft && left && frontLeft && front)
					aoBlock = 20;
				if(!frontRight && !right && back && backLeft && left && !front)
					aoBlock = 21;
				if(right && backRight && back && !left && !frontLeft && !front)
					aoBlock = 22;
				if(!right && !backRight && !back && left && frontLeft && front)
					aoBlock = 19;
				if(frontRight && right && !back && !backLeft && !left && front)
					aoBlock = 20;
			}

			//sides for connecting two part blocks and mazes
			if(frontRight && right && backRight && back)
			{
				// These four checks run after the border and inside rules, so they override
				// whatever those chose.
				if(!backLeft || !frontLeft)
				{
					if(!left && front)
					{
						aoBlock = 24;
					}
				}
			}

			if(!right)
			{
				if(!backRight || !frontRight)
				{
					if(back && backLeft && left && frontLeft && front)
					{
						aoBlock = 24;
					}
				}
			}

			if(!frontRight || !frontLeft)
			{
				if(right && backRight && back && backLeft && left && !front)
				{
					aoBlock = 23;
				}
			}

			if(frontRight && right)
			{
				if(!backRight || !backLeft)
				{
					if(!back && left && frontLeft && front)
					{
						aoBlock = 23;
					}
				}
			}
		}

		return aoBlock;
	}

	public byte GetLeftWallFaceAO(int x, int y, int z)
	{
		byte aoBlock = 19;
		bool leftFrontCorner1 = false;
		bool leftFrontCorner2 = false;
		bool topCorner1 = false;

		//look at the top layers
		if(y == 1)
		{
			topCorner1 = true;
		}

		//check for a wall on the left side
		if(!IsTransparent(x - 1, y, z - 1))
		    leftFrontCorner1 = true;
		if(!IsTransparent(x - 1, y, z + 1))
		    leftFrontCorner2 = true;

		
		
		// Both or neither corner gives 9 or 12, and the other two cases give the rest, so the
		// starting 19 is always replaced.
		if(topCorner1)
		{
			if(leftFrontCorner2 && leftFrontCorner1 || !leftFrontCorner2 && !leftFrontCorner1)
				aoBlock = 9;
			else if(leftFrontCorner2 && !leftFrontCorner1)
				aoBlock = 11;
			else if(leftFrontCorner1 && !leftFrontCorner2)
				aoBlock = 10;
		}else{
			if(leftFrontCorner2 && leftFrontCorner1 || !leftFrontCorner2 && !leftFrontCorner1)
				aoBlock = 12;
			else if(leftFrontCorner2 && !leftFrontCorner1)
				aoBlock = 14;
			else if(leftFrontCorner1 && !leftFrontCorner2)
				aoBlock = 13;
		}
		

		
		return aoBlock;
	}

	public byte GetRightWallFaceAO(int x, int y, int z)
	{
		byte aoBlock = 19;
		bool rightFrontCorner1 = false;
		bool rightFrontCorner2 = false;
		bool topCorner1 = false;
		
		//look in the upper height layers
		if(y == 1)
		{
			topCorner1 = true;
		}

		//check if there is an existing wall on the right side
		if(!IsTransparent(x + 1, y, z - 1))
		    rightFrontCorner1 = true;
		if(!IsTransparent(x + 1, y, z + 1))
		    rightFrontCorner2 = true;
		
		
		if(topCorner1)
		{
			// The one-sided cases map to 10 and 11 in the reverse order of GetLeftWallFaceAO.
			if(rightFrontCorner2 && rightFrontCorner1 || !rightFrontCorner2 && !rightFrontCorner1)
				aoBlock = 9;
			else if(rightFrontCorner2 && !rightFrontCorner1)
				aoBlock = 10;
			else if(rightFrontCorner1 && !rightFrontCorner2)
				aoBlock = 11;
		}else{
			if(rightFrontCorner2 && rightFrontCorner1 || !rightFrontCorner2 && !rightFrontCorner1)
				aoBlock = 12;
			else if(rightFrontCorner2 && !rightFrontCorner1)
				aoBlock = 13;
			else if(rightFrontCorner1 && !rightFrontCorner2)
				aoBlock = 14;
		}
		
		return aoBlock;
	}

	public byte GetFrontWallFaceAO(int x, int y, int z)
	{
		byte aoBlock = 19;
		bool leftFrontCorner = false;
		bool rightFrontCorner = false;
		bool topCorner = false;
		
		//look in the upper height layers
		if(y == 1)
		{
			topCorner = true;
		}

		//check if there is an existing wall on the front side
		if(!IsTransparent(x - 1, y, z - 1))
		    leftFrontCorner = true;
		if(!IsTransparent(x + 1, y, z - 1))
		    rightFrontCorner = true;
		
		
		if(topCorner)
		{
			if(rightFrontCorner && leftFrontCorner || !rightFrontCorner && !leftFrontCorner)
				aoBlock = 9;
			else if(rightFrontCorner && !leftFrontCorner)
				aoBlock = 10;
			else if(leftFrontCorner && !rightFrontCorner)
				aoBlock = 11;
		}else{
			if(rightFrontCorner && leftFrontCorner || !rightFrontCorner && !leftFrontCorner)
				aoBlock = 12;
			else if(rightFrontCorner && !leftFrontCorner)
				aoBlock = 13;
			else if(leftFrontCorner && !rightFrontCorner)
				aoBlock = 14;
		}
		
		return aoBlock;
	}

	public byte GetBackWallFaceAO(int x, int y, int z)
	{
		byte aoBlock = 19;
		bool backRightCorner = false;
		bool backLeftCorner = false;
		bool topCorner = false;
		
		//look in the upper height layers
		if(y == 1)
		{
			topCorner = true;
		}

		//check if there is an existing wall on the back side
		if(!IsTransparent(x - 1, y, z + 1))
		    backLeftCorner = true;
		if(!IsTransparent(x + 1, y, z + 1))
		    backRightCorner = true;
		
		
		if(topCorner)
		{
			if(backRightCorner && backLeftCorner || !backRightCorner && !backLeftCorner)
				aoBlock = 9;
			else if(backRightCorner && !backLeftCorner)
				aoBlock = 11;
			else if(backLeftCorner && !backRightCorner)
				aoBlock = 10;
		}else{
			if(backRightCorner && backLeftCorner || !backRightCorner && !backLeftCorner)
				aoBlock = 12;
			else if(backRightCorner && !backLeftCorner)
				aoBlock = 14;
			else if(backLeftCorner && !backRightCorner)
				aoBlock = 13;
		}
		
		return aoBlock;
	}

    public void DrawFace(Vector3 start, Vector3 offset1, Vector3 offset2, byte block, byte aoBlock)//Draw the face at the offsets from the x,y,z we tell it
    {
    	int index = verts.Count;//Get the index of our current position
        verts.Add(start);//Add the position
        verts.Add(start + offset1);//Add the position + the direction offset
        verts.Add(start + offset2);//Add the position + the alternative direction offset
		verts.Add(start + offset1 + offset2);//Add the posiiton + both direction offsets

       	float textureOffset = 1f/64f;//Texture is 64x64, where each block is 4x4
		int x = (block * 4) + 2;//Work out which texture we need the x offset for
		x -= 4;//We want the uv from 2px to 3px (from bottom left) but textures go from top left, so we decrease the x by 4px (the size of the block)
		// Blocks 1 to 16 sit in the first atlas row and 17 to 32 in the second. Example: block 17
		// gives x = 66, wrapped to 2, and the loop below moves y down one row.
		if(x > 64)//If we are past the 16th block
		{
			while(x >= 64)//We dont mind how many times this runs
			{
			 	x -= 64;//When we are past the block size we decrease the main x offset and increase the y offset
			}
		}

		int y = -1;//Y is inversed (Up is positive)
		for(int i = 1;block > (16 * i);i++)//Use a for loop as it is easier to read
		{
			y -= 4;//For each y offset we use
		}

		// Each tile is 4 px and the sampled area is a single pixel inside it. Example: block 20
		// gives x = 82 - 4 = 78, wrapped to 14, and y = -5, so uvOrigin = (13/64, -5/64).
		Vector2 uvOrigin = new Vector2(textureOffset * (x - 1),y * textureOffset);//Generate the uv with what we just calculated
       //16 bytes on the x which is 0.25*16 --> 1 row of blocks
       //16 bytes on the y which is 0.25*16 --> X number of columns


		if(offset1 == Vector3.right && offset2 == Vector3.back)//This face needs to be the other way around
		{
			// Top faces sample the pixel row just below uvOrigin, and every other face samples the
			// row below that. Example: with y = -1, top faces use v from -1/64 to -2/64 and other
			// faces use v from -2/64 to -3/64.
			uv.Add(uvOrigin);
			uv.Add(uvOrigin + new Vector2(textureOffset,0));
			uv.Add(uvOrigin + new Vector2(0,-textureOffset));
			uv.Add(uvOrigin + new Vector2(textureOffset,-textureOffset));
		}else{//Other faces are offset differently
			uv.Add(uvOrigin + new Vector2(0,-textureOffset));
			uv.Add(uvOrigin + new Vector2(textureOffset,-textureOffset));
			uv.Add(uvOrigin + new Vector2(0,-textureOffset * 2));
			uv.Add(uvOrigin + new Vector2(textureOffset,-textureOffset * 2));
		}

		//Ambient Occlusion uv
		float textureOffset2 = 1f/32f;//Texture is 32x32, where each block is 4x4
		int x1 = (aoBlock * 4) + 2;//Work out which texture we need the x offset for
		x1 -= 4;
		if(x1 > 32)//If we are past the 8th block
		{
			while(x1 >= 32)//We dont mind how many times this runs
			{
				x1 -= 32;//When we are past the block size we decrease the main x offset and increase the y offset
			}
		}
		
		int y1 = -1;//Y is inversed (Up is positive)
		for(int i = 1;aoBlock > (8 * i);i++)//Use a for loop as it is easier to read
		{
			y1 -= 4;//For each y offset we use
		}
		
		// The AO atlas holds 8 tiles per row. Example: aoBlock 15 gives x1 = 58, wrapped to 26,
		// and y1 = -5, so uvOrigin2 = (25/32, -5/32).
		Vector2 uvOrigin2 = new Vector2(textureOffset2 * (x1 - 1),y1 * textureOffset2);//Generate the uv with what we just calculated
		//16 bytes on the x which is 0.25*16 --> 1 row of blocks
		//16 bytes on the y which is 0.25*16 --> X number of columns
		
		
		if(offset1 == Vector3.right && offset2 == Vector3.back)//This face needs to be the other way around
		{
			uv2.Add(uvOrigin2);
			uv2.Add(uvOrigin2 + new Vector2(textureOffset2,0));
			uv2.Add(uvOrigin2 + new Vector2(0,-textureOffset2));
			uv2.Add(uvOrigin2 + new Vector2(textureOffset2,-textureOffset2));
		}else{//Other faces are offset differently
			uv2.Add(uvOrigin2 + new Vector2(0,-textureOffset2));
			uv2.Add(uvOrigin2 + new Vector2(textureOffset2,-textureOffset2));
			uv2.Add(uvOrigin2 + new Vector2(0,-textureOffset2 * 2));
			uv2.Add(uvOrigin2 + new Vector2(textureOffset2,-textureOffset2 * 2));
		}

        // The two triangles are (0,1,2) and (3,2,1) over the vertex order start, +offset1,
        // +offset2, +both. Swapping offset1 and offset2 in a caller flips the winding, so the face
        // would show from the other side.
        tris.Add(index + 0);//Add the triangles reading here to find the order required
        tris.Add(index + 1);
        tris.Add(index + 2);
        tris.Add(index + 3);
        tris.Add(index + 2);
        tris.Add(index + 1);
    }

	public bool IsTransparent(int x, int y, int z)
	{
		// Anything outside the chunk counts as empty, so faces on the chunk edge are always drawn.
		if(x < 0 || y < 0 || z < 0 || x >= width || y >= width || z >= width)//If it is outside of our chunk, we want it to return true
			return true;
	  					         		
  		return map[x,y,z] == 0;//or if there is no block in the position we are testing then that is also transparent
	}

	public void Regenerate()//Regenerates the mesh for rendering after we have changed something
	{
		if(!initialized)
			Initialize();

		verts.Clear();
		tris.Clear();
		uv.Clear();
		uv2.Clear();
		// Triangles are emptied before new vertices are assigned, so the old index list never
		// points past a shorter vertex array.
		mesh.triangles = tris.ToArray();
		
		for(int y = 0;y < width;y++)
		{
			for(int x = 0;x < width;x++)
			{
				for(int z = 0;z < width;z++)
				{
					byte block = map[x,y,z];
					if(block == 0)//If there is no block here, we dont need to check it
						continue;
					DrawBrick(x,y,z,block);
				}
			}
		}
		
		mesh.vertices = verts.ToArray();//Tell the mesh to use all our calculated vertices
		mesh.triangles = tris.ToArray();//...and all the triangles required to make the faces viewable
		mesh.uv = uv.ToArray();//Tell it to use all the uv's we calculated
		mesh.uv2 = uv2.ToArray();
		mesh.RecalculateNormals();
		// Setting null first and then assigning the mesh makes the collider rebuild from the new
		// data even though the mesh reference is unchanged.
		meshCollider.sharedMesh = null;//Set the meshCollider to null now as we are changing it
		meshCollider.sharedMesh = mesh;//Set the meshCollider to generate its collider again so you can walk on the new faces

		gameObject.isStatic = true;
	}

	//-------------------------------METHODS---------------------------------------
	//SET BRICK METHOD
	public void SetBrick(int x, int y, int z, byte block)
	{
		// Takes world coordinates and converts them with the rounded chunk position. Out-of-range
		// positions are ignored.
		x -= Mathf.RoundToInt(transform.position.x);//x, y, z minus the position of the chunk
		y -= Mathf.RoundToInt(transform.position.y);//Subtract the position of this chunks position
		z -= Mathf.RoundToInt(transform.position.z);
		
		//Make sure we arent out of bounds
		if(x < 0 || y < 0 || z < 0 || x >= width || y >= width || z >= width)
			return;
		
		// Regenerate rebuilds the whole chunk, so it only runs when the value actually changes.
		if(map[x,y,z] != block)//Set the brick and regenerate it
		{
			map[x,y,z] = block;
			Regenerate();
		}
	}
	
	//-------------------------------METHODS---------------------------------------
	//IsBlockEmpty METHOD
	public bool IsBlockEmpty(int x, int y, int z)
	{
		// Outside the chunk this returns false, the opposite of IsTransparent.
		x -= Mathf.RoundToInt(transform.position.x);//x, y, z minus the position of the chunk
		y -= Mathf.RoundToInt(transform.position.y);//Subtract the position of this chunks position
		z -= Mathf.RoundToInt(transform.position.z);
		
		//Make sure we arent out of bounds
		if(x < 0 || y < 0 || z < 0 || x >= width || y >= width || z >= width)
			return false;
		
		return map[x,y,z] == 0;
	}

	//CHECK IF A CHUNK IS CONNECTED WITH ANOTHER CHUNK
	public bool IsConnectedTo(Chunk preview)
	{
		// The preview is regenerated first so its renderer bounds match its current map.
		preview.Regenerate();
		Bounds previewBounds = preview.GetComponent<Renderer>().bounds;//Get the bounds
		// Bounds.Expand grows the size by 1, half a unit per side, so chunks that only share a
		// face still count as connected.
		previewBounds.Expand(1);

		if(this.GetComponent<Renderer>().bounds.Intersects(previewBounds))
			return true;
		
		return false;
	}

	//CHECK IF A CHUNK IS OVERLAPPING WITH ANOTHER
	public bool IsOverlapping(Chunk preview)
	{
		Bounds previewBounds = preview.GetComponent<Renderer>().bounds;//Get the bounds
		// Shrinking by 1 means chunks that only touch do not count as overlapping.
		previewBounds.Expand(-1);
		
		if(this.GetComponent<Renderer>().bounds.Intersects(previewBounds))
			return true;
		
		return false;
	}

	//COMBINE A CHUNKS MESH WITH ANOTHER CHUNK
	public void CombineWith(Chunk preview)
	{
		//Calculate the new size of the chunk
		Vector3 relativePosition = preview.transform.position - transform.position;
		// Each axis size is the span covering both chunks, and the largest of the three becomes
		// the cube side. Example: this chunk has width 20 at the origin and the preview has width
		// 20 at (10,0,-5). The spans are x 30, y 20 and z 25, so size = 30.
		int xSize = (int) (relativePosition.x > 0 ? (relativePosition.x + preview.width > width ? relativePosition.x + preview.width:width):(Mathf.Abs(relativePosition.x) + width > preview.width ? Mathf.Abs(relativePosition.x) + width:preview.width));
		int ySize = (int) (relativePosition.y > 0 ? (relativePosition.y + preview.width > width ? relativePosition.y + preview.width:width):(Mathf.Abs(relativePosition.y) + width > preview.width ? Mathf.Abs(relativePosition.y) + width:preview.width));
		int zSize = (int) (relativePosition.z > 0 ? (relativePosition.z + preview.width > width ? relativePosition.z + preview.width:width):(Mathf.Abs(relativePosition.z) + width > preview.width ? Mathf.Abs(relativePosition.z) + width:preview.width));
		int size = Mathf.Max(xSize, Mathf.Max(ySize, zSize));
		byte[,,] map = new byte[size,size,size];
		
		//Insert the parent in the new map
		int startXPosition = (int) (relativePosition.x >= 0 ? 0:Mathf.Abs(relativePosition.x));
		// In that example this chunk lands at (0,0,5) in the new map and the preview at (10,0,0).
		// Offsets are cast to int, so both chunks are expected to sit on whole-number positions.
		int startYPosition = (int) (relativePosition.y >= 0 ? 0:Mathf.Abs(relativePosition.y));
		int startZPosition = (int) (relativePosition.z >= 0 ? 0:Mathf.Abs(relativePosition.z));
		
		for(int xP = 0;xP < this.width;xP++)
		{
			for(int yP = 0;yP < this.width;yP++)
			{
				for(int zP = 0;zP < this.width;zP++)
				{
					map[startXPosition + xP, startYPosition + yP, startZPosition + zP] = this.map[xP, yP, zP];
				}
			}
		}
		
		//Insert the preview chunk in the new map
		startXPosition = (int) (relativePosition.x <= 0 ? 0:Mathf.Abs(relativePosition.x));
		startYPosition = (int) (relativePosition.y <= 0 ? 0:Mathf.Abs(relativePosition.y));
		startZPosition = (int) (relativePosition.z <= 0 ? 0:Mathf.Abs(relativePosition.z));

		for(int xP = 0;xP < preview.width;xP++)
		{
			for(int yP = 0;yP < preview.width;yP++)
			{
				for(int zP = 0;zP < preview.width;zP++)
				{
					// Only non-zero preview cells are copied, so this chunk's blocks survive under
					// empty preview cells, and the preview wins where both hold a block.
					if(preview.map[xP, yP, zP] != 0)
						map[startXPosition + xP, startYPosition + yP, startZPosition + zP] = preview.map[xP, yP, zP];
				}
			}
		}
		
		//Set the new chunks properties and apply the new map
		this.width = size;

		this.map = map;
		// The new origin is the minimum corner of the two chunks on each axis; (0,0,-5) in the
		// example above.
		Vector3 newChunkPosition = new Vector3(relativePosition.x >= 0 ? transform.position.x:preview.transform.position.x,
		                                        relativePosition.y >= 0 ? transform.position.y:preview.transform.position.y,
		                                        relativePosition.z >= 0 ? transform.position.z:preview.transform.position.z);
		transform.position = newChunkPosition;

		Regenerate();
	}

	/// <summary>
	/// Stops at the first non-zero cell; this reads width³ cells only when the chunk is empty.
	/// </summary>
	public bool IsEmpty()
	{
		for(int xP = 0;xP < width;xP++)
		{
			for(int yP = 0;yP < width;yP++)
			{
				for(int zP = 0;zP < width;zP++)
				{
					if(map[xP, yP, zP] != 0)
					{
						return false;
					}
				}
			}
		}
		return true;
	}

	public void DeleteFrom(Chunk preview)
	{
		Vector3 relativePosition = preview.transform.position - this.transform.position;
		int startXParent = relativePosition.x > 0? (int) relativePosition.x:0;
		int startYParent = relativePosition.y > 0? (int) relativePosition.y:0;
		int startZParent = relativePosition.z > 0? (int) relativePosition.z:0;
		
		int endXParent = 0;
		if(relativePosition.x >= 0)
		    endXParent = startXParent + preview.width > width? width:(startXParent + preview.width);
		else 
			endXParent = (int) ((preview.width + relativePosition.x) > width? width:(preview.width + relativePosition.x));
			
		int endYParent = 0;
		if(relativePosition.y >= 0)
			endYParent = startYParent + preview.width > width? width:(startYParent + preview.width);
		else
			endYParent = (int) ((preview.width + relativePosition.y) > width? width:(preview.width + relativePosition.y));
			
		int endZParent = 0;
		if(relativePosition.z >= 0)
			endZParent = startZParent + preview.width > width? width:(startZParent + preview.width);
		else
			endZParent = (int) ((preview.width + relativePosition.z) > width? width:(preview.width + relativePosition.z));

		// Example: this chunk has width 20 at the origin and the preview has width 10 at
		// (15,0,-3). Parent x runs 15..19 and z runs 0..6, which pairs with preview z 3..9. When
		// there is no overlap on an axis, that axis's range is empty and nothing changes.
		int startXPreview = relativePosition.x >= 0? 0:(int) Mathf.Abs(relativePosition.x);
		int startYPreview = relativePosition.y >= 0? 0:(int) Mathf.Abs(relativePosition.y);
		int startZPreview = relativePosition.z >= 0? 0:(int) Mathf.Abs(relativePosition.z);

		for(int xP = startXParent;xP < endXParent;xP++)
		{
			for(int yP = startYParent;yP < endYParent;yP++)
			{
				for(int zP = startZParent;zP < endZParent;zP++)
				{
					// Any non-zero preview cell clears the matching parent cell; empty preview
					// cells leave the parent as it was.
					map[xP, yP, zP] = preview.map[startXPreview + xP - startXParent, startYPreview + yP - startYParent, startZPreview + zP - startZParent] != 0? (byte) 0:map[xP, yP, zP];
				}
			}
		}
		Regenerate ();
	}
	
	
	//CHUNK TO STRING GENERATION
	public override string ToString()
	{
		//Get the position of the chunk
		Vector3 position = transform.position;
		// Floats are written with the current culture and parsed back the same way in
		// CreateFromString, so a string must be read under the same culture settings.
		StringBuilder saveString = new StringBuilder(position.x + ";" + position.y + ";" + position.z + ";");
		//Append the actual size of the chunk
		saveString.Append(width + ";");
		
		//Fill in the data
		for(int xP = 0;xP < width;xP++)
		{
			for(int yP = 0;yP < width;yP++)
			{
				for(int zP = 0;zP < width;zP++)
				{
					saveString.Append(map[xP, yP, zP] + ";");
				}
			}
		}
		
		return saveString.ToString();
	}
	
	//CHUNK FROM STRING GENERATION
	public void CreateFromString(string chunkString, bool show = true)
	{
		int xLength = 0;
		int yLength = 0;
		int zLength = 0;
		
		Vector3 position = Vector3.zero;
		// Format: x;y;z;width; followed by width³ block values, with z varying fastest, then y,
		// then x. The trailing ';' yields an empty last entry, which the length check skips.
		string[] blocks = chunkString.Split(';');

		for(int i = 0;i < blocks.Length;i++)
		{
			if(blocks[i].Length > 0)
			{
				if(i == 0)//X
				{
					position.x = float.Parse(blocks[i]);
				}
				else if(i == 1)//Y
				{
					position.y = float.Parse(blocks[i]);
				}
				else if(i == 2)//Z
				{
					position.z = float.Parse(blocks[i]);
					// The position is applied only once z is read. A missing z leaves the
					// transform where it was.
					this.transform.position = position;
				}
				else if(i == 3)//Width
				{
					width = int.Parse(blocks[i]);
					// The map is only allocated here, so block data must follow the width field.
					map = new byte[width, width, width];
				}
				else//Actual Chunkdata
				{
					byte data = 0;
					// Entries that are not a valid byte are skipped without advancing the cursor.
					// Fewer than width³ values leave the rest of the map at 0, and more than
					// width³ values run past the array and throw.
					if(byte.TryParse(blocks[i], out data))
					{
						map[xLength, yLength, zLength] = data;
						
						zLength++;
						if(zLength >= width)
						{
							zLength = 0;
							yLength++;
							if(yLength >= width)
							{
								yLength = 0;
								xLength++;
							}
						}
					}
				}
			}
		}
		if(show)
			Regenerate();
	}

	//CHUNK FROM STRING GENERATION for creating Walls and Doors
	public void CreateFromString(string chunkString, int xOffset, int yOffset, int zOffset, MatrixUtils.rotation rotation, bool show = true)
	{
		int xLength = 0;
		int yLength = 0;
		int zLength = 0;
		
		Vector3 position = Vector3.zero;
		string[] blocks = chunkString.Split(';');
		
		for(int i = 0;i < blocks.Length;i++)
		{
			if(blocks[i].Length > 0)
			{
				if(i == 0)//X
				{
					// The offsets shift only the position; the block data is read exactly as in
					// the other overload.
					position.x = float.Parse(blocks[i]) + xOffset;
				}
				else if(i == 1)//Y
				{
					position.y = float.Parse(blocks[i]) + yOffset;
				}
				else if(i == 2)//Z
				{
					position.z = float.Parse(blocks[i]) + zOffset;
					this.transform.position = position;
				}
				else if(i == 3)//Width
				{
					width = int.Parse(blocks[i]);
					map = new byte[width, width, width];
				}
				else//Actual Chunkdata
				{
					byte data = 0;
					if(byte.TryParse(blocks[i], out data))
					{
						map[xLength, yLength, zLength] = data;
						
						zLength++;
						if(zLength >= width)
						{
							zLength = 0;
							yLength++;
							if(yLength >= width)
							{
								yLength = 0;
								xLength++;
							}
						}
					}
				}
			}
		}
		
		//rotate the matrix if needed
		if(rotation == MatrixUtils.rotation.RIGHT_ONE)
		{
			// Rotation runs after the whole map is loaded and does not move the transform. Any
			// other rotation value leaves the map as read.
			map = MatrixUtils.rotateMatrixRight(map);
		}else if(rotation == MatrixUtils.rotation.RIGHT_TWO)
		{
			map = MatrixUtils.rotateMatrixRight(map);
			map = MatrixUtils.rotateMatrixRight(map);
		}else if(rotation == MatrixUtils.rotation.LEFT_ONE)
		{
			map = MatrixUtils.rotateMatrixLeft(map);
		}else if(rotation == MatrixUtils.rotation.LEFT_TWO)
		{
			map = MatrixUtils.rotateMatrixLeft(map);
			map = MatrixUtils.rotateMatrixLeft(map);
		}

		if(show)
			Regenerate();
	}

	//FUNTION FOR CREATING THE CHECKERPATERN LIKE GROUND
	private byte CheckerPattern(byte startBlock, int xPos, int zPos)
	{
		// Returns startBlock + 1 when x and z have the same parity and startBlock + 2 otherwise.
		// Example: start 0 gives 1 at (0,0) and 2 at (1,0).
		bool oddDiagonal = false;
		
		if(xPos % 2 == 0)
		{
			oddDiagonal = (zPos % 2 == 0)? true:false;
		}else{
			oddDiagonal = (zPos % 2 == 0)? false:true;
		}
		
		return (byte) (startBlock + (oddDiagonal? 1:2));
	}
	
	//FUNTION FOR CREATING RANDOM WALLS
	private byte RandomWallElement(byte block)
	{
		// Range(0, 101) yields 0..100, so "<= 80" holds 81 times in 101. Range(1, 9) adds 1..8;
		// block 5 becomes 5 or 6..13.
		int randomChance = UnityEngine.Random.Range(0, 100 + 1);
		byte randomBlock = 0;
		if(block == 5)
		{
			//80% to get the standart
			if(randomChance <= 80)
				return block;
			randomBlock = (byte) UnityEngine.Random.Range(1, 9);//8
			return (byte) (block + randomBlock);
		}
		else if(block == 33 || block == 54)
		{
			//80% to get the standart
			if(randomChance <= 80)
				return block;
			randomBlock = (byte) UnityEngine.Random.Range(1, 9);//8
			return (byte) (block + randomBlock);
		}
		else
		{
			return block;
		}
	}
	
	//FUNTION FOR CREATING RANDOM FLOORPATTERN LIKE GROUND
	private byte RandomFloorPattern(int startBlock, int xPos, int zPos)
	{
		bool oddDiagonal = false;
		
		if(xPos % 2 == 0)
		{
			oddDiagonal = (zPos % 2 == 0)? true:false;
		}else{
			oddDiagonal = (zPos % 2 == 0)? false:true;
		}
		
		int randomChance = UnityEngine.Random.Range(0, 100 + 1);
		
		// Same-parity cells usually get startBlock and otherwise +1..+4; the other cells always
		// get +5. Example: 48 gives 48 or 49..52, and 53.
		if(randomChance <= 80)
			return (byte) (startBlock + (oddDiagonal? 0:5));
		else
			return (byte) (startBlock + (oddDiagonal? UnityEngine.Random.Range(1, 5) : 5));
	}
	
	//FUNCTION FOR CREATING RANDOM WALLS ON A SPECIFIC HEIGHT FOR THE WALLS OF THE SCHOOL
	private byte RandomSchoolWall(byte block, int yPos)
	{
		int randomChance = UnityEngine.Random.Range(0, 100 + 1);
		//top layer
		if(yPos == 1)
		{
			// Example with 66: y == 1 gives 67 or 68..71, and other heights give 66 or 72..79.
			if(randomChance <= 80)
				return (byte) (block + 1);
			byte randomBlock = (byte) UnityEngine.Random.Range(2, 6);
			return (byte) (block + randomBlock);
		}
		else
		{
			if(randomChance <= 80)
				return block;
			byte randomBlock = (byte) UnityEngine.Random.Range(6, 14);
			return (byte) (block + randomBlock);
		}
	}
	
	//FUNTION TO GET A RANDOM BLOCK TEXTURE FOR THE BLOCK TYPE
	private byte ChooseBlockTexture(byte block, int xPos, int zPos, int yPos)
	{
		// Arguments come in the order x, z, y, matching the DrawBrick call. Ids 1 to 21 are
		// mapped; all others pass through unchanged.
		if(block == 1)
		{
			//Return the black or white ground pattern
			return CheckerPattern(0, xPos, zPos);//Bad-Boy-Tiles
		}else if(block == 2)
		{
			//Return orange pattern
			return 3;//Orange-Pinstripes-Floor
		}else if(block == 3)
		{
			//Return white fancy pattern
			return 4;//White-Fancy-Tiles
		}else if(block == 4)
		{
			//Return orange wall
			return RandomWallElement(5);//Transparent-Pinstripes-Wall
		}else if(block == 5)
		{
			//Return orange corner
			return (byte) (block + 9);//Transparent-Left-Corner
		}else if(block == 6)
		{
			//Return orange corner
			return (byte) (block + 9);//Transparent-Right-Corner
		}else if(block == 7)
		{
			//Return orange corner
			return (byte) (block + 9);//Transparent-Corner
		}else if(block == 8)
		{
			//Return orange transparent floorpattern
			return (byte) (block + 21);//Transparent-Floorpattern-Orange
		}else if(block == 9)
		{
			//Return orange transparent black and white pattern
			return CheckerPattern(29, xPos, zPos);//Bad-Boy-Tiles
		}else if(block == 10)
		{
			//Return white fancy pattern
			return (byte) (block + 22);//Transparent-White-Fancy-Floorpatter
		}else if(block == 11)
		{
			//Return orange wall
			return RandomWallElement(33);//Concrete-Wall-Layer-3
		}else if(block == 12)
		{
			//Return white fancy pattern
			return (byte) (block + 30);//Concrete-Floorpattern
		}else if(block == 13)
		{
			//Return orange transparent black and white pattern
			return CheckerPattern(42, xPos, zPos);//Bad-Boy-Tiles
		}else if(block == 14)
		{
			//Return orange corner
			return (byte) (block + 31);//Transparent-Left-Corner-Layer
		}else if(block == 15)
		{
			//Return orange corner
			return (byte) (block + 31);//Transparent-Right-Corner-Layer
		}else if(block == 16)
		{
			//Return orange corner
			return (byte) (block + 31);//Transparent-Corner-Layer
		}else if(block == 17)
		{
			//Return white fancy pattern
			return RandomFloorPattern(48, xPos, zPos);//Concrete-Floorpattern
		}else if(block == 18)
		{
			//Return orange wall
			return RandomWallElement(54);//Transparent-Wall-Layer-3
		}else if(block == 19)
		{
			//Return orange transparent black and white pattern
			return CheckerPattern(62, xPos, zPos);
		}else if(block == 20)
		{
			return 65;
		}else if(block == 21)
		{
			return RandomSchoolWall(66, yPos);
		}else{
			return block;
		}
	}
}

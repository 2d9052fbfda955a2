/*
 * Lets the player add and remove voxel blocks in terrain.chunk by dragging the mouse in the
 * birdCam view. Update reads the mouse and keys each frame. The left button grows a box in the
 * building preview from the drag start cell and writes it into the terrain on release. The right
 * button grows a box in the delete preview and clears the matching terrain cells on release.
 * previewChunk points at whichever preview is active, and each step rewrites its width and cubic
 * map before calling Regenerate. Holding LeftAlt makes the preview half transparent and turns a
 * release into a cancel, while Shift plus scroll sets buildingHeight, the number of layers every
 * box spans.
 */
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine;
using System;
using System.IO.Compression;
using UnityEngine.EventSystems;
using System.Linq;

public class BuildMode : MonoBehaviour {

    public Camera birdCam;
    /// <summary>
    /// True while a left-button build drag is running; being public static, it can be read from
    /// other code, and Update lets a release over UI through while it is set.
    /// </summary>
    public static bool dragging = false;
    /// <summary>
    /// Snapped cell where the build drag began, taken from the preview's position on the press;
    /// AddBlocks measures the box against it.
    /// </summary>
    Vector3 dragStartPosition;
    /// <summary>
    /// Same role as dragging, for the right-button delete drag.
    /// </summary>
    public static bool deleteDragging = false;
    /// <summary>
    /// Cell under the cursor when the delete drag began, found by pushing the hit point into the
    /// surface rather than out of it.
    /// </summary>
    Vector3 deleteDragStartPosition;

    /// <summary>
    /// Holds either buildingPreviewChunk or deletePreviewChunk; StartRemovingBlocks switches it to
    /// the delete preview, and FinishRemovingBlocks and SwitchToBuildPreview switch it back.
    /// </summary>
    Chunk previewChunk;//preview of the size of the new building we add to our terrain
    public Chunk deletePreviewChunk;//preview of the area of the terrain we delete
    public Chunk buildingPreviewChunk;
    /// <summary>
    /// Filled by LoadPreviewBlocks with the parsed entries whose block type is not 0.
    /// </summary>
    List<Brick> bricks;
    /// <summary>
    /// Text in the form &lt;x,y,z,type;x,y,z,type...&gt; that LoadPreviewBlocks parses; parsing
    /// overwrites it with its inner part.
    /// </summary>
    string loadedBlocks;

    public WorldTerrain terrain;
    public Chunk buildChunkFab;
    private Chunk targetBuildingPrefab;
    public Chunk deletePreviewFab;
    public BuildingTools tools;
    EventSystem eventsystem;
    public BlockSlot activeBlockSlot;

    

    /// <summary>
    /// Number of layers each preview, add and remove spans, kept between 1 and maxBuildingHeight by
    /// the scroll handling in Update.
    /// </summary>
    int buildingHeight = 1;
    public int maxBuildingHeight = 20;
    /// <summary>
    /// Value written into map cells when building; cells equal to 0 are treated as empty
    /// throughout.
    /// </summary>
    public byte activeBlockType = 1;

    /// <summary>
    /// One parsed block: integer cell coordinates plus its type byte, with settable properties so
    /// fields can be filled in after construction.
    /// </summary>
    public struct Brick
    {
        byte type;
        int x_val;
        int y_val;
        int z_val;

        public Brick(int _x, int _y, int _z, byte _blockType)
        {
            type = _blockType;
            x_val = _x;
            y_val = _y;
            z_val = _z;
        }

        public byte blockType { get { return type; } set { type = value; } }
        public int x { get { return x_val; } set { x_val = value;  } }
        public int y { get { return y_val; } set { y_val = value;  } }
        public int z { get { return z_val;} set {  z_val = value; } }
    }

    /// <summary>
    /// Caches the current EventSystem for the UI check in Update and starts in build mode with a
    /// one-block preview.
    /// </summary>
    void Start () {
        eventsystem = EventSystem.current;
        SwitchToBuildPreview();
	}
	
	// Update is called once per frame
	void Update () {
        // Input is ignored while the pointer is over UI, so clicks on block slots don't start a
        // drag. A drag already running still gets its release there.
        if (!eventsystem.IsPointerOverGameObject() || dragging || deleteDragging){
            // Shift plus scroll changes the height by one step in each frame where the wheel
            // moved. The preview is rebuilt as a single column every frame Shift is held, except
            // during a build drag, where a rebuild would erase the dragged box.
            if (Input.GetKey(KeyCode.LeftShift) && !Input.GetKey(KeyCode.LeftAlt))
            {
                float scroll = Input.GetAxis("Mouse ScrollWheel");
                if (scroll > 0 && buildingHeight < maxBuildingHeight)
                {
                    buildingHeight += 1;
                }
                if (scroll < 0&& buildingHeight > 1)
                {
                    buildingHeight -= 1;
                }
                if (!dragging)
                {
                    RefreshPreviewChunk();
                }
            }

            // A drag can start only while birdCam is enabled; the hold and release branches below
            // do not check this.
            if (Input.GetMouseButtonDown(0) && birdCam.enabled)
            {
                StartAddingBlocks();
            }
            if (Input.GetMouseButton(0))
            {
                AddBlocks();
            }

            if (Input.GetMouseButtonUp(0))
            {
                // Releasing with LeftAlt held ends the drag without writing to the terrain; either
                // way the preview then returns to a single column.
                if (!Input.GetKey(KeyCode.LeftAlt))
                {
                    FinishAddingBlocks();
                }
                else
                {
                    dragging = false;
                }
                RefreshPreviewChunk();
            }

            if (Input.GetMouseButtonDown(1))
            {
                StartRemovingBlocks();
            }
            if (Input.GetMouseButton(1))
            {
                RemoveBlocks();
            }
            if (Input.GetMouseButtonUp(1))
            {
                // Removal runs while previewChunk still refers to the delete preview; the refresh
                // afterwards works on the building preview that FinishRemovingBlocks restores.
                FinishRemovingBlocks();
                RefreshPreviewChunk();
            }
            
            // Alpha is rewritten every frame: 0.5 while LeftAlt is held, 1 otherwise, keeping the
            // color channels.
            if (Input.GetKey(KeyCode.LeftAlt))
            {
                Color col = previewChunk.GetComponent<Renderer>().material.color;
                previewChunk.GetComponent<Renderer>().material.color = new Color(col.r, col.g, col.b, 0.5f);

            }
            else
            {
                Color col = previewChunk.GetComponent<Renderer>().material.color;
                previewChunk.GetComponent<Renderer>().material.color = new Color(col.r, col.g, col.b,1);
            }
            // Called last, so a preview rebuilt above is moved under the cursor in the same frame.
            MovePreview();
        }
        
    }

    /// <summary>
    /// Puts the building preview in charge, moves the delete preview to (0,200,0), the spot used
    /// for hidden previews, and loads a one-brick string of the active type. RefreshPreviewChunk
    /// then replaces the loaded map with a column of buildingHeight cells.
    /// </summary>
    private void SwitchToBuildPreview()
    {
        previewChunk = buildingPreviewChunk;
        deletePreviewChunk.transform.position = new Vector3(0, 200, 0);
        loadedBlocks = "<0,0,0," + activeBlockType + ">";
        LoadPreviewBlocks();
        RefreshPreviewChunk();
    }

    /// <summary>
    /// Outside any drag, snaps the preview to the empty cell in front of the surface under the
    /// cursor; during a drag AddBlocks or RemoveBlocks set the position instead. When the cast hits
    /// nothing within 1000 units, the preview goes to (0,200,0).
    /// </summary>
    private void MovePreview()
    {
        if (!dragging && !deleteDragging)
        {

            Ray destination_ray = birdCam.ScreenPointToRay(Input.mousePosition);
            RaycastHit hit = new RaycastHit();

            if (Physics.SphereCast(destination_ray, 0.1f, out hit, 1000.0f))
            {
                // Adding half the normal moves the point off the hit face into the neighbouring
                // cell, so flooring gives the cell a new block would occupy. Example: a hit at
                // (3.0, 2.0, 4.4) on a top face with normal (0,1,0) gives (3.0, 2.5, 4.4), which
                // becomes cell (3,2,5) after the +1 on z.
                Vector3 hitPosition = hit.point + (hit.normal / 2);
                previewChunk.transform.position = new Vector3(
                  Mathf.FloorToInt(hitPosition.x), Mathf.FloorToInt(hitPosition.y)
                  , Mathf.FloorToInt(hitPosition.z) + 1);
            }
            else
            {
                previewChunk.transform.position = new Vector3(0, 200, 0);
            }
        } 
        
    }

    /// <summary>
    /// While a delete drag runs, reshapes the delete preview into a box from
    /// deleteDragStartPosition to the solid cell under the cursor, filled with 255 markers for
    /// buildingHeight layers. It follows the same steps as AddBlocks, except that the hit is pushed
    /// into the surface so the box covers existing blocks.
    /// </summary>
    private void RemoveBlocks()
    {
        if (deleteDragging)
        {
            Ray destination_ray = birdCam.ScreenPointToRay(Input.mousePosition);
            RaycastHit hit = new RaycastHit();
            if (Physics.SphereCast(destination_ray, .2f, out hit, 1000.0f))
            {
                // Subtracting half the normal moves into the block that was hit instead of the
                // empty cell in front of it.
                Vector3 hitPosition = hit.point - (hit.normal/2);
                Vector3 delta = new Vector3(Mathf.FloorToInt(hitPosition.x), 
                    Mathf.FloorToInt(hitPosition.y),
                    Mathf.FloorToInt(hitPosition.z) + 1) 
                    - deleteDragStartPosition;
                int xRange = Mathf.Abs((int) delta.x) + 1;
                int zRange = Mathf.Abs((int) delta.z) + 1;
                // The map is a cube, so its side must fit the wider horizontal span and also the
                // height. Example: spans 3 and 2 with height 5 give a 5x5x5 map.
                int largestSide = (xRange > zRange) ? xRange : zRange;
                largestSide = (largestSide > buildingHeight) ? largestSide : buildingHeight;

                previewChunk.width = largestSide;
                previewChunk.map = new byte[largestSide, largestSide, largestSide];

                // The box is filled from map index 0 upward, so the chunk's origin must be its
                // minimum corner: on each axis where delta is negative, the current cell replaces
                // the start coordinate. Y stays at the start layer in every branch.
                if (delta.x >= 0 && delta.z >= 0)
                {
                    previewChunk.transform.position = deleteDragStartPosition;
                } else if (delta.x < 0 && delta.z >= 0)
                {
                    previewChunk.transform.position = new Vector3(
                        Mathf.FloorToInt(hitPosition.x), 
                        (deleteDragStartPosition.y),
                        deleteDragStartPosition.z);
                } else if (delta.x <0 && delta.z < 0)
                {
                    previewChunk.transform.position = new Vector3(
                        Mathf.FloorToInt(hitPosition.x),
                        (deleteDragStartPosition.y),
                        Mathf.FloorToInt(hitPosition.z) + 1);
                } else if (delta.x >= 0 && delta.z < 0)
                {
                    previewChunk.transform.position = new Vector3(
                        deleteDragStartPosition.x,
                        (deleteDragStartPosition.y),
                        Mathf.FloorToInt(hitPosition.z) + 1);
                }
                // Only the xRange by buildingHeight by zRange corner is filled; the rest of the
                // cube stays 0 and counts as empty.
                for (int x = 0; x < xRange; x++)
                {
                    for (int y = 0; y < buildingHeight; y++)
                    {
                        for (int z = 0; z < zRange; z++)
                        {
                            previewChunk.map[x, y, z] = 255;
                        }
                    }
                }
                

                previewChunk.Regenerate();
            }
        }
    }

    /// <summary>
    /// Same box logic as RemoveBlocks, for a build drag: the cell is taken in front of the hit face
    /// and the box is filled with activeBlockType.
    /// </summary>
    private void AddBlocks()
    {
        if (dragging)
        {
            Ray destination_ray = birdCam.ScreenPointToRay(Input.mousePosition);
            RaycastHit hit = new RaycastHit();
            if (Physics.SphereCast(destination_ray, .2f, out hit, 1000.0f))
            {
                Vector3 hitPosition = hit.point + (hit.normal / 2);
                Vector3 delta = new Vector3(Mathf.FloorToInt(hitPosition.x), 
                    Mathf.FloorToInt(hitPosition.y),
                    Mathf.FloorToInt(hitPosition.z) + 1) 
                    - dragStartPosition;
                // Example: start (2,0,5) and current cell (0,0,7) give delta (-2,0,2), so xRange
                // and zRange are both 3, and the delta.x < 0 branch below places the box at
                // (0,0,5).
                int xRange = Mathf.Abs((int) delta.x) + 1;
                int zRange = Mathf.Abs((int) delta.z) + 1;
                int largestSide = (xRange > zRange) ? xRange : zRange;
                largestSide = (largestSide > buildingHeight) ? largestSide : buildingHeight;

                previewChunk.width = largestSide;
                previewChunk.map = new byte[largestSide, largestSide, largestSide];

                if (delta.x >= 0 && delta.z >= 0)
                {
                    previewChunk.transform.position = dragStartPosition;
                } else if (delta.x < 0 && delta.z >= 0)
                {
                    previewChunk.transform.position = new Vector3(
                        Mathf.FloorToInt(hitPosition.x), 
                        (dragStartPosition.y),
                        dragStartPosition.z);
                } else if (delta.x <0 && delta.z < 0)
                {
                    previewChunk.transform.position = new Vector3(
                        Mathf.FloorToInt(hitPosition.x),
                        (dragStartPosition.y),
                        Mathf.FloorToInt(hitPosition.z) + 1);
                } else if (delta.x >= 0 && delta.z < 0)
                {
                    previewChunk.transform.position = new Vector3(
                        dragStartPosition.x,
                        (dragStartPosition.y),
                        Mathf.FloorToInt(hitPosition.z) + 1);
                }
                for (int x = 0; x < xRange; x++)
                {
                    for (int y = 0; y < buildingHeight; y++)
                    {
                        for (int z = 0; z < zRange; z++)
                        {
                            previewChunk.map[x, y, z] = activeBlockType;
                        }
                    }
                }
                

                previewChunk.Regenerate();
            }
        }
    }

    /// <summary>
    /// Records the start cell from where MovePreview last put the preview; the guard keeps the
    /// first start if the press is seen again while a drag is running.
    /// </summary>
    private void StartAddingBlocks()
    {
        if (!dragging)
        {
            dragStartPosition = previewChunk.transform.position;
        }
            
        
        dragging = true;

    }

    /// <summary>
    /// Finds the solid cell under the cursor, switches previewChunk to the delete preview, moves
    /// the building preview to (0,200,0) and records that cell as the start. If the cast misses,
    /// previewChunk and the start cell are left as they were, but the delete drag still begins.
    /// </summary>
    private void StartRemovingBlocks()
    {
        if (!deleteDragging)
        {
            Ray destination_ray = birdCam.ScreenPointToRay(Input.mousePosition);
            RaycastHit hit = new RaycastHit();
            if (Physics.SphereCast(destination_ray, .2f, out hit, 1000.0f))
            {
                Vector3 hitPosition = hit.point - (hit.normal / 2);
                previewChunk = deletePreviewChunk;
                buildingPreviewChunk.transform.position = new Vector3(0, 200, 0);
                previewChunk.transform.position = new Vector3(
                        Mathf.FloorToInt(hitPosition.x),
                        Mathf.FloorToInt(hitPosition.y),
                        Mathf.FloorToInt(hitPosition.z) + 1);
                deleteDragStartPosition = previewChunk.transform.position;
            }
        }

        deleteDragging = true;

    }

    /// <summary>
    /// Commits the build box only if a drag was running, then ends the drag.
    /// </summary>
    private void FinishAddingBlocks()
    {
        if (dragging)
        {
            PlacePreviewToTerrain();
        }
        dragging = false;
        
    }

    /// <summary>
    /// Clears the terrain cells under the delete box, then switches previewChunk back to the
    /// building preview and hides the delete preview.
    /// </summary>
    private void FinishRemovingBlocks()
    {
        RemoveFromTerrain();
        if (!Input.GetKey(KeyCode.LeftAlt))
        {
            CreateDeletePreview();
        }

        
        previewChunk = buildingPreviewChunk;
        deletePreviewChunk.transform.position = new Vector3(0, 200, 0);
        deleteDragging = false;
        
    }

    /// <summary>
    /// Copies each non-zero cell of the preview's lower buildingHeight layers into terrain.chunk,
    /// turning world cells into terrain indices by subtracting the terrain's rounded position. Zero
    /// cells are skipped, so building never clears existing blocks.
    /// </summary>
    private void PlacePreviewToTerrain()
    {
        int placeX = Mathf.RoundToInt(previewChunk.transform.position.x);
        int placeY = Mathf.RoundToInt(previewChunk.transform.position.y);
        int placeZ = Mathf.RoundToInt(previewChunk.transform.position.z);

        Chunk terrainBlock = terrain.chunk;

        for (int x = 0; x < previewChunk.width; x++)
        {
            for (int y = 0; y < buildingHeight; y++)
            {
                for (int z = 0; z < previewChunk.width; z++)
                {
                    if (terrainBlock != null)
                    {
                        // Example: preview at (10,0,4), terrain at (8,0,0) and preview cell
                        // (1,0,2) map to terrain index (3,0,6).
                        int newX = (placeX + x - Mathf.RoundToInt(terrainBlock.transform.position.x));
                        int newY = (placeY + y - Mathf.RoundToInt(terrainBlock.transform.position.y));
                        int newZ = (placeZ + z - Mathf.RoundToInt(terrainBlock.transform.position.z));
                        if (previewChunk.map[x, y, z] != 0)
                        {
                            // A non-empty cell outside the terrain cube is skipped.
                            if (newX < 0 || newY < 0 || newZ < 0 || newX >= terrainBlock.width || newY >= terrainBlock.width || newZ >= terrainBlock.width){
                                continue;
                            }
                            terrainBlock.map[newX, newY, newZ] = previewChunk.map[x, y, z];
                        }
                        
                    }
                }
            }
        }
        // A single Regenerate after all writes rebuilds the terrain once per placement.
        terrainBlock.Regenerate();
    }

    /// <summary>
    /// Spawns a separate chunk from buildChunkFab at the preview's position and rotation, giving it
    /// the preview's width and map.
    /// </summary>
    private void PlaceBuildPreview()
    {
        Chunk newChunk = (Chunk)Instantiate(buildChunkFab, previewChunk.transform.position, previewChunk.transform.rotation);
        newChunk.width = previewChunk.width;
        newChunk.map = previewChunk.map;
    }

    /// <summary>
    /// Sizes the delete preview like previewChunk, then copies the terrain's value into each cell
    /// where both the terrain and previewChunk are non-zero, over buildingHeight layers. A cell
    /// outside the terrain ends the z loop for that x and y.
    /// </summary>
    private void CreateDeletePreview()
    {
        deletePreviewChunk.width = previewChunk.width;
        deletePreviewChunk.map = new byte[deletePreviewChunk.width, deletePreviewChunk.width, deletePreviewChunk.width];

        int placeX = Mathf.RoundToInt(previewChunk.transform.position.x);
        int placeY = Mathf.RoundToInt(previewChunk.transform.position.y);
        int placeZ = Mathf.RoundToInt(previewChunk.transform.position.z);

        for (int x = 0; x < previewChunk.width; x++)
        {
            for (int y = 0; y < buildingHeight; y++)
            {
                for (int z = 0; z < previewChunk.width; z++)
                {
                   
                        Chunk terrainBlock = terrain.chunk;
                        if (terrainBlock != null)
                        {
                            int newX = (placeX + x - Mathf.RoundToInt(terrainBlock.transform.position.x));
                            int newY = (placeY + y - Mathf.RoundToInt(terrainBlock.transform.position.y));
                            int newZ = (placeZ + z - Mathf.RoundToInt(terrainBlock.transform.position.z));
                            if (newX < 0 || newY < 0 || newZ < 0 || newX >= terrainBlock.width || newY >= terrainBlock.width || newZ >= terrainBlock.width)
                            {
                                break;
                            }
                        if (terrainBlock.map[newX, newY, newZ] != 0 && previewChunk.map[x,y,z] != 0)
                        {
                                deletePreviewChunk.map[x, y, z] = terrainBlock.map[newX, newY, newZ];
                            }
                        }
                        
                    }
            }
        }
        deletePreviewChunk.Regenerate();
    }

    /// <summary>
    /// Sets to 0 each terrain cell covered by a non-zero cell of previewChunk, which is the delete
    /// preview during a delete drag, so the 255 markers from RemoveBlocks select the cells.
    /// Position and width come from the delete preview, and nothing happens while LeftAlt is held.
    /// </summary>
    private void RemoveFromTerrain()
    {
        if (Input.GetKey(KeyCode.LeftAlt))
        {
            return;
        }
        int placeX = Mathf.RoundToInt(deletePreviewChunk.transform.position.x);
        int placeY = Mathf.RoundToInt(deletePreviewChunk.transform.position.y);
        int placeZ = Mathf.RoundToInt(deletePreviewChunk.transform.position.z);

        Chunk terrainBlock = terrain.chunk;

        for (int x = 0; x < deletePreviewChunk.width; x++)
        {
            for (int y = 0; y < buildingHeight; y++)
            {
                for (int z = 0; z < deletePreviewChunk.width; z++)
                {
                    if (terrainBlock != null)
                    {
                        int newX = (placeX + x - Mathf.RoundToInt(terrainBlock.transform.position.x));
                        int newY = (placeY + y - Mathf.RoundToInt(terrainBlock.transform.position.y));
                        int newZ = (placeZ + z - Mathf.RoundToInt(terrainBlock.transform.position.z));
                        if (newX < 0 || newY < 0 || newZ < 0 || newX >= terrainBlock.width || newY >= terrainBlock.width || newZ >= terrainBlock.width)
                        {
                            // An index outside the terrain ends the z loop for this x and y, so
                            // the later cells in that row are not visited.
                            break;
                        }
                        if (previewChunk.map[x, y, z] != 0)
                        {
                            terrainBlock.map[newX, newY, newZ] = 0;
                        }
                    }
                }
            }
        }
        terrainBlock.Regenerate();
    }

    

    /// <summary>
    /// Parses loadedBlocks into bricks, shifts them so the smallest x, y and z become 0, and writes
    /// them into a fresh cubic map on previewChunk whose side is the largest extent plus 1.
    /// </summary>
    public void LoadPreviewBlocks()
    {
        bricks = new List<Brick>();
        // The length argument counts on '<' being the first character: for "<0,0,0,1>" it takes 7
        // characters from index 1, giving "0,0,0,1".
        loadedBlocks = loadedBlocks.Substring(loadedBlocks.IndexOf("<") + 1,
                                              loadedBlocks.IndexOf(">") - 1);
        String[] bricklist = loadedBlocks.Split(";"[0]);

        foreach (String brik in bricklist)
        {
            Brick newBrick = new Brick(0, 0, 0, 0);
            String[] brickdata = brik.Split(","[0]);
            // Fields are read by position as x, y, z and type; empty fields keep 0, fields after
            // the fourth are ignored, and a non-numeric field makes Parse throw a FormatException.
            for (int i = 0; i < brickdata.Length; i++)
            {
                if (brickdata[i] != string.Empty)
                {
                    switch (i)
                    {
                        case 0:
                            newBrick.x = Int32.Parse(brickdata[i]);
                            break;
                        case 1:
                            newBrick.y = Int32.Parse(brickdata[i]);
                            break;
                        case 2:
                            newBrick.z = Int32.Parse(brickdata[i]);
                            break;
                        case 3:
                            newBrick.blockType = Byte.Parse(brickdata[i]);
                            break;
                    }

                }
            }
            // Bricks whose type is 0 are dropped, including those with no type field.
            if (newBrick.blockType != 0)
            {
                bricks.Add(newBrick);
            }
        }
        // Bounds start at the opposite extremes, so the first brick sets both the minimum and the
        // maximum on each axis.
        int maxX = Int32.MinValue;
        int minX = Int32.MaxValue;
        int maxY = Int32.MinValue;
        int minY = Int32.MaxValue;
        int maxZ = Int32.MinValue;
        int minZ = Int32.MaxValue;
        foreach (Brick brick in bricks)
        {
            if (brick.blockType != 0)
            {

                if (brick.x > maxX)
                {
                    maxX = brick.x;
                }
                if (brick.x < minX)
                {
                    minX = brick.x;
                }
                if (brick.y > maxY)
                {
                    maxY = brick.y;
                }
                if (brick.y < minY)
                {
                    minY = brick.y;
                }
                if (brick.z > maxZ)
                {
                    maxZ = brick.z;
                }
                if (brick.z < minZ)
                {
                    minZ = brick.z;
                }
            }
        }

        //now move all blocks starting from 0,0,0

        List<Brick> loaded = new List<Brick>();

        foreach (Brick b in bricks)
        {
            loaded.Add(new Brick(b.x - minX, b.y - minY, b.z - minZ, b.blockType));
        }

        //import from 0,0,0 - size;

        int x_len = (maxX - minX);
        int y_len = (maxY - minY);
        int z_len = (maxZ - minZ);

        // Example: bricks at (2,5,1) and (4,5,1) shift to (0,0,0) and (2,0,0), giving extents 2, 0
        // and 0 and a 3x3x3 map.
        previewChunk.width = (Mathf.Max(Mathf.Max(x_len, y_len), z_len))+1;
        previewChunk.map = new byte[previewChunk.width, previewChunk.width, previewChunk.width];

        foreach (Brick b in loaded)
        {
            previewChunk.map[b.x, b.y, b.z] = b.blockType;
        }
        previewChunk.Regenerate();
    }

    /// <summary>
    /// Changes the type used for building and rebuilds the preview column in that type.
    /// </summary>
    public void setSelectedBlock(byte blockType)
    {
        activeBlockType = blockType;
        RefreshPreviewChunk();
    }

    /// <summary>
    /// Replaces the preview with a cube of side buildingHeight holding one column of
    /// activeBlockType at x 0, z 0 that fills every layer. Example: height 3 gives a 3x3x3 map with
    /// cells [0,0,0], [0,1,0] and [0,2,0] set. Does nothing while previewChunk is unassigned.
    /// </summary>
    public void RefreshPreviewChunk()
    {
        if (previewChunk != null){
            previewChunk.width = buildingHeight;
            previewChunk.map = new byte[previewChunk.width, previewChunk.width, previewChunk.width];
            for (int y = 0; y < previewChunk.width; y++)
            {
                if (y < buildingHeight)
                {
                    previewChunk.map[0, y, 0] = activeBlockType;
                }
                else
                {
                    previewChunk.map[0, y, 0] = 0;
                }
            }

            previewChunk.Regenerate();
        }
        
    }

    
}

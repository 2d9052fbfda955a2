/*
 * Fills a grid with one clickable slot per sprite loaded from the "tilemap_ressource" resources
 * path. Each slot gets its sprite, its index as the block number, and the shared build mode.
 */
using UnityEngine;
using UnityEngine.UI;


public class BlockPopulator : MonoBehaviour {

	//creates BlockSlots from sprites in Resources folder
	public Image blockSlotPrefab;
	public GridLayoutGroup blockGrid;
	public Scrollbar blockScrollBar;
	public BuildMode buildMode;


	// Use this for initialization
	void Start () {
		InitializeInventorySlots ();
	}

	public void InitializeInventorySlots()
	{
		int increment = 0; 
		Sprite[] sprites = Resources.LoadAll <Sprite>("tilemap_ressource");
		for (int i = 0; i < sprites.Length; i++) 
		{
			increment = 0;
			if(!ReferenceEquals (blockSlotPrefab, null) && !ReferenceEquals(sprites[i + increment],null) )
			{
				Image createdBlockSlot = (Image)Instantiate (blockSlotPrefab);
				createdBlockSlot.transform.SetParent (blockGrid.transform);	
				createdBlockSlot.sprite = sprites[i+increment];
				BlockSlot blockSlot = (BlockSlot)createdBlockSlot.gameObject.GetComponent ("BlockSlot"); 
				// The loop index doubles as the block id, so ids follow the order in which the
				// sprites were loaded.
				blockSlot.block = i;
				blockSlot.buildMode = buildMode;
					
			}
		}
		blockScrollBar.value = 1;
		
	}

}

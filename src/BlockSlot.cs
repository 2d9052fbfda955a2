/*
 * Lets a UI slot choose the block type BuildMode uses and highlights the chosen slot.
 */
using UnityEngine;
using UnityEngine.UI;

public class BlockSlot : MonoBehaviour {

    public Image image;
    public BuildMode buildMode;
    public int block;

    public void setBlock()
    {
        // Block types are the slot index plus one, so slot 0 selects type 1; the previous slot
        // turns white and this one turns red.
        buildMode.activeBlockType = (byte)(block + 1);
        buildMode.RefreshPreviewChunk();
        if (!ReferenceEquals(buildMode.activeBlockSlot, null))
        {
            UnMarkBlockSlot(buildMode.activeBlockSlot);
        }
        buildMode.activeBlockSlot = this;
        MarkBlockSlot(this);
    }

    private void MarkBlockSlot(BlockSlot slot)
    {
        Debug.Log("MarkBlockSlot: " + slot.block);
        slot.image.color = Color.red;
    }

    private void UnMarkBlockSlot(BlockSlot slot)
    {
        Debug.Log("UnMarkBlockSlot: " + slot.block);
        slot.image.color = Color.white;
    }
}

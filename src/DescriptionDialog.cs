/*
 * Opens an item detail dialog for an inventory slot, hiding the player model while it is open. The
 * use button is labeled by item type or hidden. The use and drop buttons close the dialog first
 * and then act on the remembered slot.
 */
using UnityEngine;
using UnityEngine.UI;

public class DescriptionDialog : MonoBehaviour {

	public Image mDialog;
	public Text mTitle;
	public Text mDescription;
	public Image mIcon;

	public Button mUseItemButton;
	public Text mUseButtonText ;

	public Button mDropItemButton;
	public Text mDropButtonText;

	private Slot mTargetSlot;

	public GameObject mInventoryPlayerModel;


	public void ShowItem(Slot slot)
	{
		mTargetSlot = slot;
		Item i= slot.observedItem;

		// A slot with no item leaves the dialog unchanged, though mTargetSlot has already been set
		// to it.
		if(i != null)
		{
			mInventoryPlayerModel.SetActive(false);
			mDialog.gameObject.SetActive(true);
			mDescription.text = i!=null ? i.GetDescriptionText() : string.Empty;
			mTitle.text = i!=null ? i.GetTitleText() : string.Empty;
			//hide buttons inside dialog when the item is not consumeable
			mUseItemButton.gameObject.SetActive(true);

			if(i.itemType == Item.CONSUMABLE )
			{
				mUseButtonText.text = "Consume";
			}

			else if(i.itemType == Item.THROWABLE || i.itemType == Item.TRAP)
			{
				mUseButtonText.text = "Throw";
			}

			else if(i.itemType == Item.WAND)
			{
				mUseButtonText.text="Zap";
			}
			else if(i.itemType == Item.VOODOO)
			{
				mUseButtonText.text="Cast";
			}

			else
			{
				// Item types without a label get no use button; the drop button is never hidden
				// here.
				mUseItemButton.gameObject.SetActive(false);
			}
		}
	}

	public void UseButtonPressed()
	{
		CloseDialog();
		mTargetSlot.UseItem();
	}

	public void DropButtonPressed()
	{
		CloseDialog();
		mTargetSlot.DropItem();
	}

	public void CloseDialog()
	{
		mInventoryPlayerModel.SetActive(true);
		mDialog.gameObject.SetActive(false);
	}

}

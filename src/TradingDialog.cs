/*
 * Confirmation dialog for buying or selling an item dragged between a trader slot and a player
 * slot. Opening takes the carried item out of Slot.mDraggedItem and keeps it in mTradeItem;
 * ConfirmTrade moves all or part of the stack to the target slot and settles gold and statistics,
 * while CloseDialog without a successful trade puts the item back into the source slot. Buying
 * costs the item price times Balancing.GetTraderBuyPriceRate(), selling pays the plain price.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class TradingDialog : MonoBehaviour {

    public Image mDialogBackground;
    public Text mTitle;
    public Text mDescription;

    public Text mAmountText;

    public Text mTotal;

    private bool mBying;

    private bool mTradeSuccess;

    private int mAmount;
    private Item mTradeItem;

    private Slot mFromSlot;
    private Slot mToSlot;

    public GameObject mInventoryPlayerModel;

    public SessionManager sessionManager;

    public void ShowBuyDialog(Slot fromSlot, Slot toSlot)
    {
        mTradeItem = Slot.mDraggedItem;
        if (mTradeItem != null)
        {
            // Clearing the carried item hides the cursor while the dialog holds the item.
            Slot.mDraggedItem = null;
            mBying = true;
            ShowDialog(fromSlot, toSlot);
            mTitle.text = "Buy";
            mDescription.text = mTradeItem.itemName + " (" + (mTradeItem.price * Balancing.GetTraderBuyPriceRate()) + " Gold)";
        }
        
    }

    public void ShowSellDialog(Slot fromSlot, Slot toSlot)
    {
        mTradeItem = Slot.mDraggedItem;
        if (mTradeItem != null)
        {
            Slot.mDraggedItem = null;
            mBying = false;
            ShowDialog(fromSlot, toSlot);
            mTitle.text = "Sell";
            mDescription.text = mTradeItem.itemName + " (" + (mTradeItem.price) + " Gold)";
        }
    }

    private void ShowDialog(Slot fromSlot, Slot toSlot)
    {
        mInventoryPlayerModel.SetActive(false);
        
        mFromSlot = fromSlot;
        mToSlot = toSlot;
        mDialogBackground.gameObject.SetActive(true);
        mAmount = 1;
        RefreshAmount();
        mTradeSuccess = false;
        UpdateCursor();
    }

    public void CloseDialog()
    {
        mDialogBackground.gameObject.SetActive(false);
        mInventoryPlayerModel.SetActive(true);

        // Replace on the source returns what it holds, null after the drag emptied it, so the
        // cursor ends hidden.
        if (!mTradeSuccess)
        {
            Slot.mDraggedItem = mFromSlot.Replace(mTradeItem);
        }
        UpdateCursor();
    }

    public void IncreaseAmount()
    {
        // Non-stackable items can only be traded one at a time.
        if (mAmount < ((mTradeItem.stackable == 1) ? mTradeItem.stackCount : 1))
        {
            mAmount++;
        }
        RefreshAmount();
    }

    public void DecreaseAmount()
    {
        if (mAmount > 1)
        {
            --mAmount;
        }
        RefreshAmount();
    }

    public void RefreshAmount()
    {
        mAmountText.text = string.Empty + mAmount;
        mTotal.text = "Total: " + (mAmount * mTradeItem.price * (mBying ? Balancing.GetTraderBuyPriceRate() : 1));
    }

    public void ConfirmTrade()
    {
        Player player = SessionManager.playerCharacter;

        // Selling always succeeds; buying only when gold covers the whole total, otherwise nothing
        // happens and the dialog stays open.
        bool wasSuccess = !mBying;
       
        

        if (mBying && player.gold >= mAmount * mTradeItem.price * Balancing.GetTraderBuyPriceRate())
        {
             wasSuccess = true;
        }

        if (wasSuccess)
        {
            

            if (mAmount == ((mTradeItem.stackable == 1) ? mTradeItem.stackCount : 1))
            {
                // The slots here open the dialog only onto an empty target, so what Replace
                // returns is not needed.
                mToSlot.Replace(mTradeItem);
            }
            else
            {
                // A partial trade splits the stack: the original object keeps the rest and returns
                // to the source, and a copy made through its string form takes the traded amount.
                // Example: 3 from a stack of 10 leaves 7 behind and puts 3 in the target.
                int tempCount = mTradeItem.stackCount - mAmount;
                Item item = mTradeItem;
                item.stackCount = tempCount;
                mFromSlot.Replace(item);
                item = new Item();
                item.CreateFromString(mTradeItem.ToString());
                item.stackCount = mAmount;
                mToSlot.Replace(item);
            }

            if (mBying)
            {
                sessionManager.statistics.itemsBought += mAmount;
                player.gold -= mAmount * Balancing.GetTraderBuyPriceRate() * mTradeItem.price;
                sessionManager.statistics.buyAmount += mAmount * Balancing.GetTraderBuyPriceRate() * mTradeItem.price;
            }
            else
            {
                sessionManager.statistics.itemsSold += mAmount;
                // Selling 3 at price 20 adds 60 gold.
                player.gold += mAmount * mTradeItem.price;
                sessionManager.statistics.sellAmount += mAmount * mTradeItem.price;
            }
            player.RefreshAttributes();
            sessionManager.cursorSprite = null;
            // Set before CloseDialog so that it does not return the item to the source.
            mTradeSuccess = true;
            CloseDialog();
            UpdateCursor();
        }
    }

    public void UpdateCursor()
    {
        if (Slot.mDraggedItem != null)
        {
            sessionManager.cursor.gameObject.SetActive(true);
        }
        else
        {
            sessionManager.cursor.gameObject.SetActive(false);
        }
    }
}

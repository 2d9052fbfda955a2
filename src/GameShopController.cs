/*
 * Drives the in-game shop screen: a fixed list of offers is paired with purchase flags kept in a
 * ShopState that is read from and written to shopState.gd under the persistent data path. Start
 * builds the offers, loads or creates the state, merges them into display entries and hands those
 * to the GameShopItem children in order. Clicking an item focuses it and sets up the buy button;
 * buying marks the focused id, saves and appends a fresh set of entries.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class GameShopController : MonoBehaviour {

    

    private class ListItem
    {
        public string description;
        public string price;
        public int id;
        public bool bougth;

        public ListItem(string description, string price, int id, bool bougth)
        {
            this.description = description;
            this.price = price;
            this.id = id;
            this.bougth = bougth;
        }

    }

    public GameObject shopItemsHolder;

    ShopState shopState;

    List<ListItem> gameShopItemList = new List<ListItem>();
    List<ListItem> predefinedList = new List<ListItem>();

    public Image preview;
    public Button buyButton;
  
    private int currentlyFocusedItem;

    /// <summary>
    /// Order matters: the default state is copied from predefinedList, and the display entries read
    /// their bought flags from shopState.
    /// </summary>
    void Start () {
        FillPredefinedList();

        LoadShopState();

        CreateGameShopItemList();
        InitializeGameShopItemList();

    }

    private void resetList()
    {
        shopState.shopStateItems.Clear();
        FileUtils.WriteStringToFile(shopState.ToString(), Application.persistentDataPath + "/shopState.gd");
    }

    private void LoadShopState()
    {
        string encodedShopStateContents = FileUtils.ReadStringFromFile(Application.persistentDataPath + "/shopState.gd");
        // Empty file content means no saved state, so every offer starts with its predefined flag.
        if (!encodedShopStateContents.Equals(string.Empty))
        {
            shopState = (ShopState)ScriptableObject.CreateInstance("ShopState");
            shopState.CreateFromString(encodedShopStateContents);
        }
        else
        {
            shopState = (ShopState)ScriptableObject.CreateInstance("ShopState");
            for(int i = 0; i < predefinedList.Count; i++)
            {
                Debug.Log("" + i + ". loaded Item: id = " + predefinedList[i].id + " bougth: " + predefinedList[i].bougth);
                shopState.shopStateItems.Add(new ShopState.Item(predefinedList[i].id, predefinedList[i].bougth));
            }
        }
    }

    private void CreateGameShopItemList()
    {
        for(int i = 0; i < predefinedList.Count; i++)
        {
            gameShopItemList.Add(new ListItem(predefinedList[i].description, predefinedList[i].price, predefinedList[i].id, shopState.wasBougth(predefinedList[i].id)));
        }
    }

    private void InitializeGameShopItemList()
    { 
        GameShopItem[] gameShopItemUIs = shopItemsHolder.GetComponentsInChildren<GameShopItem>();

        // UI children are matched to entries by index, so there must be at least as many entries
        // as GameShopItem children.
        for (int i = 0; i < gameShopItemUIs.Length; ++i)
        {
            GameShopItem slot = gameShopItemUIs[i];

            slot.initialize(gameShopItemList[i].description, gameShopItemList[i].price, this, gameShopItemList[i].id);
        }
    }

    public void GameShopItemClicked(Image preview, string price, int id)
    {
        // The preview field is replaced by the clicked item's image; currentlyFocusedItem is the
        // id buyButtonClicked will buy.
        this.preview = preview;
        currentlyFocusedItem = id;
                
        if(shopState.wasBougth(id))
        {
            buyButton.GetComponentInChildren<Text>().text = "Bougth";
            buyButton.interactable = false;
        }
        else
        {
            buyButton.GetComponentInChildren<Text>().text = price;
            buyButton.interactable = true;
        }
    }

    public void buyButtonClicked()
    {
        shopState.buy(currentlyFocusedItem);
        // Saved straight away, so the purchase is kept for the next load of the shop.
        FileUtils.WriteStringToFile(shopState.ToString(), Application.persistentDataPath + "/shopState.gd");
        CreateGameShopItemList();
        InitializeGameShopItemList();
    }

    private void FillPredefinedList()
    {
        // These ids are the keys stored in ShopState.
        predefinedList.Add(new ListItem("A greedy TreasureGoblin appears in the dungeon!", "500 Coins", 1, false));
        predefinedList.Add(new ListItem("A room full of Treasure appears!", "1000 Coins", 2, false));
        predefinedList.Add(new ListItem("Blub Blub Bluub Blob", "1500 Coins", 3, false));
        
    }
}

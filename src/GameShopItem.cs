/*
 * One shop entry's UI: initialize fills its texts and remembers its id and controller, and a click
 * reports the preview, shown price and id back to that controller.
 */
using UnityEngine;
using UnityEngine.UI;

public class GameShopItem : MonoBehaviour {

    public Image preview;
    public Text description;
    public Text price;

    int id;

    GameShopController controller;

    public void GameShopItemClicked()
    {
        controller.GameShopItemClicked(preview, price.text, id);
    }

    public void initialize(string description, string price, GameShopController controller, int id)
    {
        Debug.Log("InitializeItem: " + description + " " + price);
        this.id = id;
        this.controller = controller;
        this.description.text = description;
        this.price.text = price;
    }                    
}

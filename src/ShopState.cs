/*
 * Holds the shop's per-item bought flags and converts them to and from text, entries joined by
 * semicolons and each written as id,flag, such as 1,True;2,False;3,False.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Text;
using System;

public class ShopState: ScriptableObject
{

    public List<Item> shopStateItems = new List<Item>();

    public bool wasBougth(int id)
    {
        // Returns the flag of the last entry with this id, or false when no entry has it.
        bool wasBougth = false;
        for(int i = 0; i < shopStateItems.Count; i++)
        {
            if(shopStateItems[i].id == id)
            {
                Debug.Log("if Was entered!");
                wasBougth = shopStateItems[i].bougth;
                Debug.Log("wasBougth result = " + wasBougth);
            }
        }
        return wasBougth;
    }

    public void buy(int id)
    {
        // Every entry with the id is marked; an unknown id changes nothing.
        for(int i=0; i<shopStateItems.Count; i++)
        {
            if(shopStateItems[i].id == id)
            {
                shopStateItems[i].bougth = true;
            }
        }
    }

     
    public override string ToString()
    {
        StringBuilder sb = new StringBuilder();
        for (int i = 0; i < this.shopStateItems.Count; i++)
        {
            sb.Append(this.shopStateItems[i].ToString());
            if (i < this.shopStateItems.Count - 1)
                sb.Append(";");
        }

        return sb.ToString();
    }

    /** @brief Turns the string into a shopState object */
    public void CreateFromString(string itemString)
    {
        // Appends to the current list; the text must be non-empty, which the shop controller
        // checks before calling.
        string[] items = itemString.Split(";"[0]);
        if (items != null)
        {
            for (int i = 0; i < items.Length; ++i)
            {
                Item item = Item.CreateFromString(items[i]);
                shopStateItems.Add(item);                
            }
        }
    }

    public class Item
    {
        public int id;
        public bool bougth;

        public Item(int id, bool bougth)
        {
            this.bougth = bougth;
            this.id = id;
        }

        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append(this.id);
            sb.Append(",");
            sb.Append(this.bougth);            
            return sb.ToString();
        }

        public static Item CreateFromString(String itemString)
        {
            string[] attribs = itemString.Split(","[0]);
            if (attribs != null)
            {
                bool bougth;
                // Only the exact text True, as bool.ToString writes it, counts as bought; anything
                // else reads false. The id must parse as an integer or Int32.Parse throws.
                if (attribs[1].Equals("True"))
                {
                    bougth = true;
                }
                else
                {
                    bougth = false;
                }

                int id = Int32.Parse(attribs[0]);

                Debug.Log("New Item " + id + " " + bougth);
                return new Item(id, bougth);
            }
                        
            return null;
        }
    }

}

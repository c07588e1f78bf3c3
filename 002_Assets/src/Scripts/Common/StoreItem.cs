/*
 * Serializable store entry holding a name, ID, quantity and price, all taken from the constructor
 * arguments.
 */
using System;
using UnityEngine;

[System.Serializable]
public class StoreItem
{
    public string		Name;
    public string		ID;
    public float		Qty;
    public float		Price;

    public StoreItem(string tName, string tID, float tQty, float tPrice)
    {
        Name = string.Empty;
        ID = string.Empty;
        Name = tName;
        ID = tID;
        Qty = tQty;
        Price = tPrice;
    }
}

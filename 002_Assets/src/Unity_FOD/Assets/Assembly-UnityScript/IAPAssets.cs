/*
 * Supplies the store catalogue to the Soomla store through IStoreAssets: one coin currency, coin
 * packs bought on the market, and lifetime goods priced in coins for gate slots, aircraft levels
 * and airports. The private list builders hold the price tables as StoreItem lists, and GetGoods
 * and GetCurrencyPacks expand them into store objects. Item ids come from loop indices, so the
 * order and length of each list decide which id carries which price.
 */
using System;
using System.Collections.Generic;
using Soomla.Store;

[Serializable]
public class IAPAssets : IStoreAssets
{
	/// <summary>
	/// Every good is priced in this currency, and every pack grants it.
	/// </summary>
	private string COINS_CURRENCY_ITEM_ID = "currency_coins";

	private List<StoreItem> coinStart()
	{
		List<StoreItem> list = new List<StoreItem>();
		list.Clear();
		// GetCurrencyPacks reads Name, ID, Qty and Price back from these entries.
		list.Add(new StoreItem("1000 Coins", "coins_1k", 1000, 1));
		list.Add(new StoreItem("2000 Coins", "coins_2k", 2000, 2));
		list.Add(new StoreItem("5000 Coins", "coins_5k", 5000, 4));
		list.Add(new StoreItem("10000 Coins", "coins_10k", 10000, 8));
		list.Add(new StoreItem("15000 Coins", "coins_15k", 15000, 10));
		list.Add(new StoreItem("25000 Coins", "coins_25k", 25000, 16));
		list.Add(new StoreItem("50000 Coins", "coins_50k", 50000, 28));
		list.Add(new StoreItem("100000 Coins", "coins_100k", 100000, 50));
		return list;
	}

	private List<StoreItem> gateStart()
	{
		List<StoreItem> list = new List<StoreItem>();
		list.Clear();
		// Only Price is read. The entry at position j-1 prices gate slot j at every airport, and a
		// price of 0 makes the slot free.
		list.Add(new StoreItem(string.Empty, string.Empty, 0, 0));
		list.Add(new StoreItem(string.Empty, string.Empty, 0, 0));
		list.Add(new StoreItem(string.Empty, string.Empty, 0, 0));
		list.Add(new StoreItem(string.Empty, string.Empty, 0, 2400));
		list.Add(new StoreItem(string.Empty, string.Empty, 0, 3200));
		list.Add(new StoreItem(string.Empty, string.Empty, 0, 4000));
		list.Add(new StoreItem(string.Empty, string.Empty, 0, 4800));
		list.Add(new StoreItem(string.Empty, string.Empty, 0, 0));
		list.Add(new StoreItem(string.Empty, string.Empty, 0, 2400));
		list.Add(new StoreItem(string.Empty, string.Empty, 0, 3200));
		list.Add(new StoreItem(string.Empty, string.Empty, 0, 4000));
		list.Add(new StoreItem(string.Empty, string.Empty, 0, 4800));
		list.Add(new StoreItem(string.Empty, string.Empty, 0, 5600));
		list.Add(new StoreItem(string.Empty, string.Empty, 0, 6400));
		return list;
	}

	private List<StoreItem> aircraftStart()
	{
		List<StoreItem> list = new List<StoreItem>();
		list.Clear();
		// Name and ID become prefixes for 50 level goods each, and Price is charged for every
		// level above 0.
		list.Add(new StoreItem("B737", "b737_", 0, 600));
		list.Add(new StoreItem("B747", "b747_", 0, 2000));
		list.Add(new StoreItem("B757", "b757_", 0, 800));
		list.Add(new StoreItem("B767", "b767_", 0, 1000));
		list.Add(new StoreItem("B777", "b777_", 0, 1500));
		list.Add(new StoreItem("A320", "a320_", 0, 600));
		list.Add(new StoreItem("A330", "a330_", 0, 1000));
		list.Add(new StoreItem("A340", "a340_", 0, 1500));
		list.Add(new StoreItem("A380", "a380_", 0, 2000));
		list.Add(new StoreItem("MD80", "md80_", 0, 500));
		list.Add(new StoreItem("ATR42", "atr42_", 0, 400));
		list.Add(new StoreItem("F100", "f100_", 0, 500));
		list.Add(new StoreItem("E145", "e145_", 0, 500));
		list.Add(new StoreItem("DC10", "dc10_", 0, 1500));
		list.Add(new StoreItem("MD11", "md11_", 0, 1500));
		return list;
	}

	public virtual int GetVersion()
	{
		return 5;
	}

	public virtual VirtualCurrency[] GetCurrencies()
	{
		VirtualCurrency[] array = new VirtualCurrency[1];
		array[0] = new VirtualCurrency("Coins", string.Empty, COINS_CURRENCY_ITEM_ID);
		return array;
	}

	public virtual VirtualGood[] GetGoods()
	{
		List<StoreItem> gateList = gateStart();
		List<StoreItem> aircraftList = aircraftStart();
		// 14 gates × 20 airports + 15 aircraft × 50 levels + 20 airports = 1050 slots, filled in
		// the order of the loops below. Changing a list resizes the array to match.
		int goodsCount = gateList.Count * 20 + aircraftList.Count * 50 + 20;
		VirtualGood[] goods = new VirtualGood[goodsCount];
		int goodIndex = 0;
		string itemName = string.Empty;
		float itemPrice = 0f;
		string itemId = string.Empty;
		float airportPrice = 5000f;
		for (int i = 1; i <= 20; i++)
		{
			for (int j = 1; j <= gateList.Count; j++)
			{
				// Airport 3, slot 4 gives "gate_3_4", priced at gateList[3].Price = 2400.
				itemId = "gate_" + i.ToString("0") + "_" + j.ToString("0");
				goods[goodIndex] = new LifetimeVG(itemId, itemId, itemId, new PurchaseWithVirtualItem(COINS_CURRENCY_ITEM_ID, (int)gateList[j - 1].Price));
				goodIndex++;
			}
		}
		for (int k = 0; k < aircraftList.Count; k++)
		{
			for (int l = 0; l < 50; l++)
			{
				itemPrice = aircraftList[k].Price;
				itemName = aircraftList[k].Name + "_" + l.ToString("0");
				// For B737 level 3 this gives name "B737_3" and id "b737_3"; level 0 is free.
				itemId = aircraftList[k].ID + l.ToString("0");
				if (l == 0)
				{
					itemPrice = 0f;
				}
				goods[goodIndex] = new LifetimeVG(itemName, itemName, itemId, new PurchaseWithVirtualItem(COINS_CURRENCY_ITEM_ID, (int)itemPrice));
				goodIndex++;
			}
		}
		for (int m = 0; m < 20; m++)
		{
			// Airport 0 is free, airports 1 to 3 cost 10000, 20000 and 40000, and from airport 4
			// on the doubling is capped at 60000.
			itemPrice = airportPrice;
			itemName = "AIRPORT_" + m.ToString("0");
			itemId = "airport_" + m.ToString("0");
			if (m == 0)
			{
				itemPrice = 0f;
			}
			goods[goodIndex] = new LifetimeVG(itemName, itemName, itemId, new PurchaseWithVirtualItem(COINS_CURRENCY_ITEM_ID, (int)itemPrice));
			goodIndex++;
			airportPrice *= 2f;
			if (airportPrice > 60000f)
			{
				airportPrice = 60000f;
			}
		}
		return goods;
	}

	public virtual VirtualCurrencyPack[] GetCurrencyPacks()
	{
		List<StoreItem> coinList = coinStart();
		VirtualCurrencyPack[] packs = new VirtualCurrencyPack[coinList.Count];
		for (int i = 0; i < coinList.Count; i++)
		{
			// Each pack grants Qty coins and is bought through the market product ID at Price.
			packs[i] = new VirtualCurrencyPack(coinList[i].Name, coinList[i].Name, coinList[i].ID, (int)coinList[i].Qty, COINS_CURRENCY_ITEM_ID, new PurchaseWithMarket(coinList[i].ID, coinList[i].Price));
		}
		return packs;
	}

	public virtual VirtualCategory[] GetCategories()
	{
		// An empty array, so the goods belong to no category.
		return new VirtualCategory[0];
	}
}

// Stand-in for the Soomla Store SDK (Soomla.Store): the catalogue comes from the game's IStoreAssets, balances are kept
// in a file in Application.persistentDataPath. A market (billing) purchase answers unpaid and gives nothing;
// only a test's own call (StoreInventory.marketPays) may make it pay, and only a test raises a market refund.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;

namespace Soomla.Store
{
	public interface IStoreAssets
	{
		int GetVersion();
		VirtualCurrency[] GetCurrencies();
		VirtualGood[] GetGoods();
		VirtualCurrencyPack[] GetCurrencyPacks();
		VirtualCategory[] GetCategories();
	}

	public class VirtualItem
	{
		public string ID;
		/// <summary>
		/// Name and description are dropped, while Soomla's VirtualItem keeps them as Name and
		/// Description.
		/// </summary>
		public VirtualItem(string name, string description, string itemId) { ID = itemId; }
	}

	public class VirtualCurrency : VirtualItem
	{
		public VirtualCurrency(string name, string description, string itemId) : base(name, description, itemId) { }
	}

	public class VirtualCategory { }

	public abstract class PurchaseType { }

	public class PurchaseWithVirtualItem : PurchaseType
	{
		public string TargetItemId;
		public int Amount;
		public PurchaseWithVirtualItem(string targetItemId, int amount) { TargetItemId = targetItemId; Amount = amount; }
	}

	public class PurchaseWithMarket : PurchaseType
	{
		/// <summary>
		/// Product id and price are dropped, while Soomla keeps them in a MarketItem.
		/// </summary>
		public PurchaseWithMarket(string productId, double price) { }
	}

	public class PurchasableVirtualItem : VirtualItem
	{
		public PurchaseType PurchaseType;
		public PurchasableVirtualItem(string name, string description, string itemId, PurchaseType purchaseType) : base(name, description, itemId) { PurchaseType = purchaseType; }
	}

	public class VirtualGood : PurchasableVirtualItem
	{
		public VirtualGood(string name, string description, string itemId, PurchaseType purchaseType) : base(name, description, itemId, purchaseType) { }
	}

	/// <summary>Owned once.</summary>
	public class LifetimeVG : VirtualGood
	{
		public LifetimeVG(string name, string description, string itemId, PurchaseType purchaseType) : base(name, description, itemId, purchaseType) { }
	}

	public class VirtualCurrencyPack : PurchasableVirtualItem
	{
		public int CurrencyAmount;
		public string CurrencyItemId;
		public VirtualCurrencyPack(string name, string description, string itemId, int currencyAmount, string currencyItemId, PurchaseType purchaseType)
			: base(name, description, itemId, purchaseType) { CurrencyAmount = currencyAmount; CurrencyItemId = currencyItemId; }
	}

	public class VirtualItemNotFoundException : Exception
	{
		public VirtualItemNotFoundException(string itemId) : base("No virtual item with id " + itemId) { }
	}

	public class InsufficientFundsException : Exception
	{
		public InsufficientFundsException(string itemId) : base("Not enough to buy " + itemId) { }
	}

	public static class SoomlaStore
	{
		public static bool Initialized { get; private set; }
		public static void Initialize(IStoreAssets assets)
		{
			StoreInfo.items.Clear();
			foreach (VirtualItem i in assets.GetCurrencies().Cast<VirtualItem>().Concat(assets.GetGoods()).Concat(assets.GetCurrencyPacks()))
				StoreInfo.items[i.ID] = i;
			Initialized = true;
		}
	}

	public static class StoreInfo
	{
		internal static Dictionary<string, VirtualItem> items = new Dictionary<string, VirtualItem>();
		public static VirtualItem GetItemByItemId(string itemId)
		{
			if (!items.TryGetValue(itemId, out VirtualItem item)) throw new VirtualItemNotFoundException(itemId);
			return item;
		}
	}

	public static class StoreEvents
	{
		public static event Action<PurchasableVirtualItem> OnMarketRefund;
		/// <summary>The market's refund of a purchase; only a test calls it.</summary>
		public static void RefundFromMarket(string itemId)
		{
			if (OnMarketRefund == null) return;
			foreach (Action<PurchasableVirtualItem> h in OnMarketRefund.GetInvocationList())
				if (!(h.Target is UnityEngine.Object o) || o != null) h((PurchasableVirtualItem)StoreInfo.GetItemByItemId(itemId));
		}
	}

	public static class StoreInventory
	{
		/// <summary>Billing: false, so a market purchase stays unpaid; only a test's own call sets it.</summary>
		public static bool marketPays;
		static string loadedFrom;
		static Dictionary<string, int> balances = new Dictionary<string, int>();
		static string file { get { return Path.Combine(Application.persistentDataPath, "store.txt"); } }

		static Dictionary<string, int> Balances()
		{
			if (loadedFrom != file)
			{
				loadedFrom = file;
				balances = File.Exists(file) ? File.ReadAllLines(file).Select(l => l.Split('=')).ToDictionary(p => p[0], p => int.Parse(p[1])) : new Dictionary<string, int>();
			}
			return balances;
		}

		static void Set(string itemId, int value)
		{
			Balances()[itemId] = value;
			File.WriteAllLines(file, balances.Select(b => b.Key + "=" + b.Value));
		}

		public static int GetItemBalance(string itemId)
		{
			StoreInfo.GetItemByItemId(itemId);
			return Balances().TryGetValue(itemId, out int b) ? b : 0;
		}

		public static void GiveItem(string itemId, int amount)
		{
			VirtualItem item = StoreInfo.GetItemByItemId(itemId);
			int balance = GetItemBalance(itemId) + amount;
			Set(itemId, item is LifetimeVG ? Math.Min(1, balance) : balance);
		}

		public static void TakeItem(string itemId, int amount)
		{
			Set(itemId, Math.Max(0, GetItemBalance(itemId) - amount));
		}

		/// <summary>
		/// Changes balances without raising any purchase or balance events, unlike Soomla, which
		/// reports them through StoreEvents.
		/// </summary>
		public static void BuyItem(string itemId)
		{
			PurchasableVirtualItem item = StoreInfo.GetItemByItemId(itemId) as PurchasableVirtualItem;
			if (item == null) throw new VirtualItemNotFoundException(itemId);
			if (item is LifetimeVG && GetItemBalance(itemId) > 0) return;
			if (item.PurchaseType is PurchaseWithVirtualItem p)
			{
				if (GetItemBalance(p.TargetItemId) < p.Amount) throw new InsufficientFundsException(itemId);
				TakeItem(p.TargetItemId, p.Amount);
			}
			else if (!marketPays)
			{
				Debug.Log("Market: " + itemId + " not paid");
				return;
			}
			if (item is VirtualCurrencyPack pack) GiveItem(pack.CurrencyItemId, pack.CurrencyAmount);
			else GiveItem(itemId, 1);
		}
	}
}

// Stand-in for the in-app billing plug-in (Unibill): not the plug-in. It reads the items from the inventory
// resource, answers ready and answers unpaid: a purchase fails; a restore finds only what a test marked bought
// (TestSetBought; nothing in the game or the host calls it) and fails while the network setting is off.
// Each answer prints one line ("billing: ...").
using System;
using System.Collections.Generic;
using System.Linq;
using LitJson;
using UnityEngine;

public enum UnibillState { SUCCESS }

public enum UnibillError { }

public class PurchasableItem
{
	public string Id { get; }
	public string name { get; }
	public PurchasableItem(string id, string name) { Id = id; this.name = name; }
}

public class PurchaseEvent
{
	public PurchasableItem PurchasedItem { get; }
	public string Receipt { get; }
}

public static class Unibiller
{
	public static event Action<UnibillState> onBillerReady;
	public static event Action<bool> onTransactionsRestored;
	public static event Action<PurchasableItem> onPurchaseCancelled;
	public static event Action<PurchasableItem> onPurchaseFailed;
	public static event Action<PurchaseEvent> onPurchaseCompleteEvent;
	public static event Action<PurchasableItem, int> onDownloadProgressedEvent;
	public static event Action<PurchasableItem, string> onDownloadFailedEvent;
	public static event Action<PurchasableItem, string> onDownloadCompletedEventString;

	static PurchasableItem[] items;
	static readonly HashSet<string> bought = new HashSet<string>();

	public static PurchasableItem[] AllPurchasableItems => items ?? (items = Load());
	public static UnibillError[] Errors => new UnibillError[0];

	// Test only: the store account holds exactly these item ids as bought.
	public static void TestSetBought(params string[] ids)
	{
		bought.Clear();
		bought.UnionWith(ids);
	}

	public static void Initialise()
	{
		EngineHost.Print("billing: ready, " + AllPurchasableItems.Length + " items");
		Raise(onBillerReady, UnibillState.SUCCESS);
	}

	public static int GetPurchaseCount(PurchasableItem item) => bought.Contains(item.Id) ? 1 : 0;

	public static void initiatePurchase(PurchasableItem item, string payload)
	{
		EngineHost.Print("billing: " + item.Id + " unpaid, purchase failed");
		Raise(onPurchaseFailed, item);
	}

	public static void clearTransactions() { }

	public static void restoreTransactions()
	{
		bool online = Application.internetReachability != NetworkReachability.NotReachable;
		EngineHost.Print(online ? "billing: restored, " + bought.Count + " bought" : "billing: restore failed, no network");
		Raise(onTransactionsRestored, online);
	}

	static PurchasableItem[] Load()
	{
		JsonData list = JsonMapper.ToObject(((TextAsset)Resources.Load("unibillInventory.json")).text);
		return Enumerable.Range(0, list.Count).Select(i => new PurchasableItem((string)list[i]["id"], (string)list[i]["name"])).ToArray();
	}

	// A handler of a screen destroyed by a restart of the host (not by the game: it unsubscribes) is skipped.
	static void Raise<T>(Action<T> e, T arg)
	{
		if (e == null) return;
		foreach (Action<T> h in e.GetInvocationList())
			if (!(h.Target is UnityEngine.Object o) || o) h(arg);
	}
}

namespace Unibill.Impl
{
	public static class Util
	{
		public static string ReadAllText(string path) => System.IO.File.ReadAllText(path);
	}
}

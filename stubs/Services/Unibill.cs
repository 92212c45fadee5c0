// Stand-in for the Unibill in-app billing plug-in: it comes up by itself and answers unpaid (every purchase is declined).
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Unibill
{
	public enum PurchaseType { Consumable }
	public enum PurchaseFailureReason { CancelledByUser, PaymentDeclined }
}

public enum UnibillState { SUCCESS }
public enum UnibillError { }

public class PurchasableItem
{
	public string Id { get; private set; }
	public string name { get { return Id; } }
	public string localizedPriceString { get { return "$0.99"; } }
	public Unibill.PurchaseType PurchaseType { get { return Unibill.PurchaseType.Consumable; } }
	internal PurchasableItem(string id) { Id = id; }
}

public class PurchaseFailedEvent
{
	public Unibill.PurchaseFailureReason Reason { get; private set; }
	public string Message { get; private set; }
	internal PurchaseFailedEvent(Unibill.PurchaseFailureReason reason, string message) { Reason = reason; Message = message; }
}

public static class Unibiller
{
	static readonly Dictionary<string, PurchasableItem> items = new Dictionary<string, PurchasableItem>();

	// The store service comes up on its own on the first frame after the scripts' Start methods.
	static Unibiller()
	{
		Engine.FrameUpdate += Initialise;
		Engine.SceneReset += () => { Initialised = false; onBillerReady = null; onTransactionsRestored = null; onPurchaseFailed = null; onPurchaseComplete = null; };
	}

	public static event Action<UnibillState> onBillerReady;
	public static event Action<bool> onTransactionsRestored;
	public static event Action<PurchaseFailedEvent> onPurchaseFailed;
	public static event Action<PurchasableItem> onPurchaseComplete;

	public static bool Initialised { get; private set; }
	public static UnibillError[] Errors { get { return new UnibillError[0]; } }

	public static void Initialise()
	{
		if (Initialised) return;
		Initialised = true;
		if (onBillerReady != null) onBillerReady(UnibillState.SUCCESS);
	}

	public static PurchasableItem GetPurchasableItemById(string id)
	{
		if (!items.ContainsKey(id)) items[id] = new PurchasableItem(id);
		return items[id];
	}

	public static int GetPurchaseCount(PurchasableItem item) { return 0; }

	public static void initiatePurchase(PurchasableItem purchasable)
	{
		if (onPurchaseFailed != null) onPurchaseFailed(new PurchaseFailedEvent(Unibill.PurchaseFailureReason.PaymentDeclined, "Payment declined"));
	}

	public static void restoreTransactions()
	{
		if (onTransactionsRestored != null) onTransactionsRestored(false);
	}

	// Test only: completes a purchase as a paid store would. Nothing in the game calls it.
	public static void CompletePurchase(string id)
	{
		if (onPurchaseComplete != null) onPurchaseComplete(GetPurchasableItemById(id));
	}
}

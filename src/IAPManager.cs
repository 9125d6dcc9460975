using System;
using SA.CrossPlatform.InApp;

/// <summary>
/// Gem packs sold in the store; the enum names are the store's product ids.
/// </summary>
public class IAPManager : UM_iTransactionObserver
{
    public enum ITEM { gem1, gem2, gem3, gem4, gem5, gem6 };

    private static IAPManager _instance;
    public static IAPManager instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new IAPManager();
                UM_InAppService.Client.SetTransactionObserver(_instance);
            }
            return _instance;
        }
    }

    public void BuyItem(ITEM item)
    {
        UM_InAppService.Client.AddPayment(item.ToString());
    }

    /// <summary>
    /// Only a purchase grants gems; a deferred one stays open until the store settles it.
    /// </summary>
    public void OnTransactionUpdated(UM_iTransaction transaction)
    {
        if (transaction.State == UM_TransactionState.Purchased)
        {
            int i = (int)Enum.Parse(typeof(ITEM), transaction.ProductId);
            SeedManager.instance.RewardGem(Const.IAP_GET[i] + Const.IAP_BONUS[i]);
        }
        if (transaction.State != UM_TransactionState.Deferred)
        {
            UM_InAppService.Client.FinishTransaction(transaction);
        }
    }
}

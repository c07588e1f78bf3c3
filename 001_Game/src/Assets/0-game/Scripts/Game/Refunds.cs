/*
 * Tracks coins refunded through store refund events, adding each refund to a running total kept in
 * MainVars and in saved player preferences.
 */
using UnityEngine;
using Soomla.Store;

public class Refunds : MonoBehaviour
{
  
  // Use this for initialization
  void Start ()
  {
    StoreEvents.OnMarketRefund += onMarketRefund;
  }
  
  // Update is called once per frame
  void Update ()
  {
    
  }
  
  
  public void onMarketRefund (PurchasableVirtualItem pvi)
  {
    
    float refund = 0;
    float refunds = 0;
    
    if (PlayerPrefs.HasKey ("refund")) {
      refunds = PlayerPrefs.GetFloat ("refund");
    }
    
    // Any item ID not listed leaves refund at 0, so both totals stay unchanged.
    switch (pvi.ID) {
    case "coins_1k":
      refund = 1000;
      break;
    case "coins_2k":
      refund = 2000;
      break;
    case "coins_5k":
      refund = 5000;
      break;
    case "coins_10k":
      refund = 10000;
      break;
    case "coins_15k":
      refund = 15000;
      break;
    case "coins_25k":
      refund = 25000;
      break;
    case "coins_50k":
      refund = 50000;
      break;
    case "coins_100k":
      refund = 100000;
      break;
        
    }
    
    MainVars.refunds += refund;
    // Example: a stored total of 2000 plus a "coins_5k" refund saves 7000; a missing key counts as
    // 0.
    PlayerPrefs.SetFloat ("refund", refund + refunds);
    PlayerPrefs.Save ();
  }
}

// Stand-in for the game's billing wrapper: nothing can be bought here, so every purchase answers
// unpaid through PurchErr and NoAdsPurch is never raised.
using System;
using UnityEngine;

public class IAPManager
{
    public static Action NoAdsPurch;
    public static Action PurchErr;

    public static IAPManager Instance { get; } = new IAPManager();

    public void BuyNoAdds()
    {
        Debug.Log("[Billing] purchase of no_ads not completed: unpaid");
        if (PurchErr != null)
        {
            PurchErr();
        }
    }
}

/*
 * Coin pickup driven by a Spine skeleton. It plays Appearance and then loops Idle. On a
 * ball-tagged hit it disables its collider, adds corrency to the user's soft currency, raises the
 * static coinBuffCollision event, and destroys itself once FlayingAway completes.
 */
using UnityEngine;
using Spine.Unity;

public class CoinsBuff : MonoBehaviour
{
    public delegate void CoinBuffCollision();
    public static CoinBuffCollision coinBuffCollision;
    [SerializeField]private int corrency = 3;
   private SkeletonAnimation skeleton;
   private Collider2D coll;
    
    void Start()
    {
        skeleton = GetComponent<SkeletonAnimation>();
        coll = GetComponent<Collider2D>();
        StartAnimation();
    }

    void Update()
    {
        
    }

   private void StartAnimation()
   {
       skeleton.state.SetAnimation(0, "Appearance", false).Complete +=
           delegate
           {
               skeleton.state.SetAnimation(0,"Idle",true);
           };
   }

   private void OnTriggerEnter2D(Collider2D collision)
   {
       if (collision.CompareTag("Ball"))
       {
           // Disabling the collider first stops the coin from paying out again while the fly-away
           // animation plays.
           coll.enabled = false;
           MainRoot.Instance.userConfig.softCurrency += corrency;
           if (coinBuffCollision != null)
           {
               coinBuffCollision();
           }
           skeleton.state.SetAnimation(0, "FlayingAway", false).Complete +=
               delegate
               {
                   Destroy(gameObject);
               };
       }
   }
}

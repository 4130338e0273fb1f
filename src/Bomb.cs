/*
 * When a ball-tagged collider enters the trigger, it removes nearby layer-10 bots from the
 * manager's list, destroys them, and then destroys the bomb itself.
 */
using System.Linq;
using UnityEngine;

public class Bomb : MonoBehaviour
{
    [SerializeField]private float radius = 2;
    
    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.CompareTag("Ball"))
        {
            var colls = Physics2D.OverlapCircleAll(transform.position,radius);
            if (colls.Length > 0)
            {
                for (int i = 0; i < colls.Length; i++)
                {
                    if (colls[i].gameObject.layer == 10)
                    {
                        // Bots are matched by substring. The first listed bot whose name contains
                        // the hit collider's name is taken, so at most one bot is removed per
                        // collider, and -1 means no bot matched.
                        int ind = GameManagers.instance.listBots.FindIndex(x => x.name.Contains(colls[i].name));
                        if (ind !=-1)
                        {
                            Destroy(GameManagers.instance.listBots[ind]);
                            GameManagers.instance.listBots.RemoveAt(ind);
                        }
                    }
                }

            }
            Destroy(gameObject);
        }
    }
}

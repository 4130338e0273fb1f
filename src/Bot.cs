using System.Collections;
using UnityEngine;
using Spine.Unity;

/// <summary>
/// An enemy bot. A ball that touches a bot which has not yet passed in the current chain counts one
/// collision and is handed to Pass.
/// </summary>
public abstract class Bot : MonoBehaviour
{
    public bool isMoving;

    protected SkeletonAnimation anim;
    protected float scaleBot;
    protected GameObject gatePlayer;

    protected void Start()
    {
        anim = GetComponent<SkeletonAnimation>();
        scaleBot = Mathf.Abs(transform.localScale.x);
        gatePlayer = GameObject.Find("GatePlayer");
    }

    protected abstract void Moving();

    protected abstract IEnumerator Pass(GameObject ball);

    /// <summary>
    /// Play-off pass level: wcStage 3 (1/8) gives 0, up to 7 (third place) giving 4.
    /// </summary>
    protected int levelPass()
    {
        return MainRoot.Instance.userConfig.wcStage - 3;
    }

    protected void LookRotation2D(Transform t, float offset, Vector2 start, Vector2 end)
    {
        var angle = Mathf.Atan2((end - start).y, (end - start).x) * Mathf.Rad2Deg;
        t.rotation = Quaternion.AngleAxis(angle + offset, Vector3.forward);
    }

    protected virtual void OnTriggerEnter2D(Collider2D other)
    {
        if (other.CompareTag("Ball") && !GameManagers.instance.listNamesBotsForPass.Contains(gameObject.name))
        {
            GameManagers.instance.countCollisionBots++;
            GameManagers.instance.IsEnemyBall = true;
            StartCoroutine(Pass(other.gameObject));
        }
    }
}

/*
 * Sets the player's Spine skin from the team saved for the current game mode. It then switches the
 * player's looping animation between Idle and Run whenever the camera's mode event fires.
 */
using UnityEngine;


public class PlayerController : MonoBehaviour
{
    Spine.Unity.SkeletonAnimation anim;

    [SerializeField] Collider2D head;
    [SerializeField] Collider2D body;
    [SerializeField] Collider2D leg;
    [SerializeField] Collider2D bottomLeg;

    void Start()
    {
        anim = GetComponent<Spine.Unity.SkeletonAnimation>();

        // Without MainRoot, or in any other mode, the skin is left as it is. ENDLESS and
        // NEWENDLESS both use currentPlayerTeam.
        if (MainRoot.Instance != null)
        {
            if (MainRoot.Instance.gameMode == GAMEMODE.ENDLESS)
            {
                TeamUniform.ChangePlayerSkin(MainRoot.Instance.userConfig.currentPlayerTeam, anim);
            }
            else
            if (MainRoot.Instance.gameMode == GAMEMODE.WC)
            {
                TeamUniform.ChangePlayerSkin(MainRoot.Instance.userConfig.wcPlayerTeamId, anim);
            }
            else
            if (MainRoot.Instance.gameMode == GAMEMODE.CRAZY)
            {
                TeamUniform.ChangePlayerSkin(MainRoot.Instance.userConfig.ccPlayerTeamId, anim);
            }
            else
            if (MainRoot.Instance.gameMode == GAMEMODE.NEWENDLESS)
            {
                TeamUniform.ChangePlayerSkin(MainRoot.Instance.userConfig.currentPlayerTeam, anim);
            }
        }

        anim.state.SetAnimation(0, "Idle", true);
    }

    void OnEnable()
    {
        // Handlers are added here and removed in OnDisable, so the static events stop calling this
        // player once it is disabled.
        CameraController.SwitchModeCam += SetStateAnimation;
        BallController.ballCollision += BallCollision;        
    }


    void OnDisable()
    {
        CameraController.SwitchModeCam -= SetStateAnimation;
        BallController.ballCollision -= BallCollision;
    }

    void SetStateAnimation(bool isFlag)
    {
        // OnEnable runs before Start, so the event can fire while anim is still unassigned.
        if (anim != null)
        {
            if (isFlag)
            {
                anim.state.SetAnimation(0, "Run", true);
            }
            else
            {
                anim.state.SetAnimation(0, "Idle", true);
            }
        }
    }

    void BallCollision()
    {
    }

    void EnableCollider()
    {
    }
}

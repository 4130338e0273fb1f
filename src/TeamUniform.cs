using Spine.Unity;

/// <summary>
/// Dresses a player or keeper in a team's uniform; each team id is a skin of the skeleton.
/// </summary>
public static class TeamUniform
{
    public static void ChangePlayerSkin(string teamId, SkeletonAnimation anim)
    {
        anim.Skeleton.SetSkin(teamId);
    }

    public static void ChangePlayerSkinKeeperTop(string teamId, SkeletonAnimation anim)
    {
        ChangePlayerSkin(teamId, anim);
    }

    public static void ChangePlayerSkinKeeperBottom(string teamId, SkeletonAnimation anim)
    {
        ChangePlayerSkin(teamId, anim);
    }
}

/// <summary>
/// The game modes. Endless and ENDLESS are the scripts' other names for the classic mode.
/// </summary>
public enum GAMEMODE
{
    CLASSIC,
    WC,
    CRAZY,
    NEWENDLESS,
    Endless = CLASSIC,
    ENDLESS = CLASSIC
}

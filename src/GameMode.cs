/*
 * The normal last-man-standing round, and the tournament of groups and a final.
 */
public enum GameMode
{
    Normal,
    Tournament
}

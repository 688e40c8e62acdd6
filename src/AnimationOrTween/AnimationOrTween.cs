/*
 * Three small tween enums: a signed playback direction, when to disable afterwards, and whether to
 * enable before playing.
 */
namespace AnimationOrTween
{
    public enum Direction
    {
        Reverse = -1,
        Toggle = 0,
        Forward = 1
    }

    public enum DisableCondition
    {
        DisableAfterReverse = -1,
        DoNotDisable = 0,
        DisableAfterForward = 1
    }

    public enum EnableCondition
    {
        DoNothing = 0,
        EnableThenPlay = 1
    }
}

/// <summary>
/// The story's phases, in story order.
/// </summary>
public enum StoryPhase
{
    WarehouseCutscene,
    FreeRoam,
    PostSolitaire,
    TwistedRoam,
    LoopingPuzzleSolved
}

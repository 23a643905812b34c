/// <summary>
/// The game modes; their values also index Controller.chapterNames.
/// </summary>
public enum GameMode
{
    normal,
    hardest,
    challenge,
    halloween,
    christmas
}

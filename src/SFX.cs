/// <summary>
/// medal1, medal2 and medal3 follow each other: ResultPanel counts up from medal1.
/// </summary>
public enum SFX
{
    theme,
    halloweenTheme,
    openGame,
    clickSFX,
    popUpOpen,
    popUpClose,
    button2,
    ghost,
    ghostPassBy,
    suprise,
    hint,
    spring,
    star,
    pop,
    destroy,
    dust,
    blink,
    slice,
    win,
    medal1,
    medal2,
    medal3,
    soundOn
}

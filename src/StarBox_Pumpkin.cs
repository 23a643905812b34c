/*
 * StarBox variant that skips mesh generation and material assignment, keeping its own renderer,
 * and colours its star as the base does.
 */
using UnityEngine;

public class StarBox_Pumpkin : StarBox
{
    public override void Initialize()
    {
    }

    public override void SetUp(LevelMap levelMap, Color c)
    {
        this.selectedLevelMap = levelMap;
        if (this.type != BlockType.normal)
        {
            c = Controller.Instance.themeMaterials[(int)this.type - 1].color;
        }
        this.starSR.color = c;
    }
}

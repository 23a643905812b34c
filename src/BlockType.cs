/// <summary>
/// None and normal are the level's own theme colour; any other value k picks themeMaterials[k-1].
/// </summary>
public enum BlockType
{
    None = 0,
    normal = 0,
    color1 = 1,
    color2,
    color3,
    color4
}

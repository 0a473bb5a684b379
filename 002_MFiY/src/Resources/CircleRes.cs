/*
 * Color IDs for circle and tower textures. The two orders differ: White is 0 here but 3 in
 * TowerColor, so never cast between them.
 */
namespace MFiY.Resources
{
    /// <summary>
    /// 魔法陣テクスチャの色IDを指定します
    /// </summary>
    public enum CircleColor
    {
        White,
        Red,
        Green,
        Blue,
        Yellow
    }
    /// <summary>
    /// タワーテクスチャのの色IDを指定します
    /// </summary>
    public enum TowerColor
    {
        Green,
        Red,
        Blue,
        White,
        Yellow
    }
}

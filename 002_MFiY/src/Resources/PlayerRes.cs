/*
 * IDs for the eight playable characters (Ida = 0 through Sen = 7) and for the three player
 * actions, Stand, Walk and CharaGra.
 */
namespace MFiY.Resources
{
    /// <summary>
    /// プレイヤーのキャラIDを指定します
    /// </summary>
    public enum PlayerChara
    {
        Ida,
        Juno,
        Kaya,
        Litte,
        Maya,
        Nelly,
        Oryza,
        Sen
    }
    /// <summary>
    /// プレイヤーの動作IDを指定します
    /// </summary>
    public enum PlayerAction
    {
        Stand,
        Walk,
        CharaGra
    }
}

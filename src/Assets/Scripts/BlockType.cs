/// <summary>
/// Block types of the board (BlockManager._BlockType), as the level data numbers them.
/// Color, Colorless and the Donut Drop blocks (biscuit, donut, box, wrapper) are not in this game's levels: they get numbers of their own.
/// </summary>
public static class BlockType
{
    /// <summary>
    /// NONE (0) and EMPTY (1) are separate values, so a test for one does not catch the other.
    /// </summary>
    public const int NONE = 0;
    public const int EMPTY = 1;

    /// <summary>
    /// Stone and jelly mixes take 9 to 14, stepping down from two stones with two jellies to a
    /// single stone alone.
    /// </summary>
    public const int DoubleStoneDoubleJelly = 9;
    public const int DoubleStoneSingleJelly = 10;
    public const int DoubleStone = 11;
    public const int SingleStoneDoubleJelly = 12;
    public const int SingleStoneSingleJelly = 13;
    public const int SingleStone = 14;

    public const int JellyAndWiredCandyType = 15;
    public const int NormalJellyAndWiredCandyType = 16;
    public const int WiredCandyType = 17;

    /// <summary>
    /// The same six stone and jelly mixes with a special candy, each 18 above its plain form:
    /// DoubleStone 11 pairs with DoubleStoneSpecialCandy 29.
    /// </summary>
    public const int DoubleStoneDoubleJellySpecialCandy = 27;
    public const int DoubleStoneSingleJellySpecialCandy = 28;
    public const int DoubleStoneSpecialCandy = 29;
    public const int SingleStoneDoubleJellySpecialCandy = 30;
    public const int SingleStoneSingleJellySpecialCandy = 31;
    public const int SingleStoneSpecialCandy = 32;

    /// <summary>
    /// Numbers between the groups, such as 2 to 8, 18 to 26 or 33 to 38, have no constant here.
    /// </summary>
    public const int RockCandy = 39;
    public const int JellyAndNormalCandyType = 42;
    public const int NormalJellyAndNormalCandyType = 43;
    public const int JellyAndSpecialCandyType = 44;
    public const int NormalJellyAndSpecialCandyType = 45;
    public const int Normal = 46;
    public const int Chocolates = 48;

    /// <summary>
    /// The layer count falls as the value rises: layers = 58 minus the value, so 52 is six layers
    /// and 57 is one.
    /// </summary>
    public const int SixLayers = 52;
    public const int FiveLayers = 53;
    public const int FourLayers = 54;
    public const int ThreeLayers = 55;
    public const int TwoLayers = 56;
    public const int SingleLayer = 57;

    public const int BossLayer1 = 91;
    public const int BossLayer2 = 92;

    public const int Color = 101;
    public const int Colorless = 102;

    /// <summary>
    /// From 201 come biscuits, candies, boxes and wrappers by direction, then the six-layer pieces
    /// from 218 to 221.
    /// </summary>
    public const int BUSCUIT_DOWN = 201;
    public const int BUSCUIT_LEFT = 202;
    public const int BUSCUIT_RIGHT = 203;
    public const int BUSCUIT_DROP_DOWN = 204;
    public const int BUSCUIT_DROP_LEFT = 205;
    public const int BUSCUIT_DROP_RIGHT = 206;
    public const int CANDY_HORIZONTAL_DOWN = 207;
    public const int CANDY_HORIZONTAL_LEFT = 208;
    public const int CANDY_HORIZONTAL_RIGHT = 209;
    public const int CANDY_VERTICALLY_DOWN = 210;
    public const int CANDY_VERTICALLY_LEFT = 211;
    public const int CANDY_VERTICALLY_RIGHT = 212;
    public const int BOX_LEFT = 213;
    public const int BOX_TOP = 214;
    public const int WRAPPER_DOWN = 215;
    public const int WRAPPER_LEFT = 216;
    public const int WRAPPER_RIGHT = 217;
    public const int BUSCUIT_SIX_LAYER = 218;
    public const int CANDY_SIX_LAYER = 219;
    public const int MARISHMALLOW_SIX_LAYER = 220;
    public const int BUSCUIT_SIX_LAYER_TOP = 221;
}

/// <summary>
/// Candy kinds by the number a candy's tag holds, and block bounds by BlockManager._BlockType (see BlockType).
/// This game has six power candies (tags 1, 2, 3, 4, 37, 38); the two names with no candy of their own here take the bomb's.
/// </summary>
public enum eCandy
{
    CandyStripedLR = 1,
    CandyStripedUD = 2,
    CandyWrapper = 3,
    CandyColorBurst = 4,
    CandyAnglefish = 37,
    CandyColorCane = 38,
    CandyWrapprIngredient = CandyWrapper,
    CandyWrappedstripeded = CandyWrapper
}

public enum eBlockBound
{
    eClear = BlockType.NONE,
    eUnbreakable = BlockType.EMPTY,
    eFixedBlock = 41
}

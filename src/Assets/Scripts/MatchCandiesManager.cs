public static class MatchCandiesManager
{
    // Block types (BlockManager._BlockType) that the help steps look for: Hero1 is a plain block holding a candy.
    public enum ItemTypes
    {
        /// <summary>
        /// Keep 46 equal to the matching BlockManager._BlockType value.
        /// </summary>
        Hero1 = 46
    }
}

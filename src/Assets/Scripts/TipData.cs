/// <summary>
/// The loading tip shown for a level.
/// </summary>
public class TipData
{
    public int HintId;
    public int LevelNo;

    /// <summary>
    /// Plain pair; neither number is range-checked here.
    /// </summary>
    public TipData(int _hintId, int _levelNo)
    {
        HintId = _hintId;
        LevelNo = _levelNo;
    }
}

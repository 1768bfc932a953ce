// Power ids of the profile's power counts, as ints for UserProfile.GetPowerCount.
public static class PowerUpType
{
    /// <summary>
    /// Each id is the PowerType value cast to int, so these ids always match the enum's numbers and
    /// follow it if PowerType is renumbered.
    /// </summary>
    public const int RemoveACandyPower = (int)PowerType.Hammer;
    public const int TwoWayCandySwapPower = (int)PowerType.Swap;
    public const int VerticleStripe = (int)PowerType.Vertical_Stripe;
    public const int HorizontalStripe = (int)PowerType.Horizontal_Stripe;
    public const int RainbowCandy = (int)PowerType.Rainbow;
    public const int Bomb = (int)PowerType.Bomb;
    public const int HotCandy = (int)PowerType.OnFire;
    public const int MovesPlus = (int)PowerType.MovesPlus;
}

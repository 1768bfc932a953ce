/// <summary>
/// Level objective; the value is the objective id of the level data and of the "Level-Objective-NN" screens.
/// </summary>
public enum ObjectiveMode
{
    Regular = 0,
    Gumball = 1,
    Mold = 2,
    Bird = 3,
    Rabbit = 4,
    Boss1 = 5,
    Boss2 = 6,
    Boss3 = 7,
    Cat = 8,
    Jelly = 9,
    Stone = 10,
    RokCandy = 11,
    Caramel = 12,
    GummyRabbit = 13,
    QuestMode = 14,
    WobbleToy = 15
}

/// <summary>
/// Reward ids of the reward data; the powers keep their power ids (BombGameplay is the wrapped power, 6).
/// </summary>
public enum GameRewardType
{
    Coin = 0,
    Hammer = 1,
    Swap = 2,
    Vertical_Stripe = 3,
    Horizontal_Stripe = 4,
    Gems = 5,
    BombGameplay = 6,
    Rainbow = 7,
    InfiniteLife = 8,
    Bomb = 9,
    OnFire = 11,
    MovesPlus = 12
}

/// <summary>
/// Power ids of the profile's power counts.
/// </summary>
public enum PowerType
{
    Hammer = 1,
    Swap = 2,
    Vertical_Stripe = 3,
    Horizontal_Stripe = 4,
    Rainbow = 7,
    Bomb = 9,
    OnFire = 11,
    MovesPlus = 12
}

/// <summary>
/// Level difficulty, in the order of the level file suffixes ("", _EM, _M, _MP, _H, _SPL); -1, an id the data lacks, is NotDefined.
/// </summary>
public enum LevelDifficulty
{
    NotDefined = -1,
    Easy = 0,
    EasyMedium = 1,
    Medium = 2,
    MediumPlus = 3,
    Hard = 4,
    Special = 5
}

public enum treasureType
{
    wood,
    silver,
    gold
}

public enum QuestStatus
{
    Deactive,
    Active,
    Complete,
    Claimed,
    Finished
}

/// <summary>
/// Reward kinds of the purchase reward text ("kind-id-value").
/// </summary>
public enum RewardType
{
    NONE,
    Coin,
    Gold,
    Gems,
    Power
}

public enum LevelSymbol
{
    Boss
}

public enum LogLevel
{
    COMMOM,
    SUCCESS,
    FAILURE
}

public enum XMLLocation
{
    LocalXML,
    PersistantLocation
}

/// <summary>
/// Button look, for the tap sound and animation.
/// </summary>
public enum ButtonTypes
{
    None,
    close_button,
    Green_button_type_1,
    green_button_type_2,
    blue_button_type_1,
    blue_button_type_fconnect,
    orange_button,
    purple_button,
    Pink_button_type_1,
    Circlebutton_orange,
    Circlebutton_blue,
    Circlebutton_green
}

/// <summary>
/// Flow of one run, set through StageItem.gameState.
/// </summary>
public enum GameState
{
    None,
    Wait,
    Ready,
    Fly,
    Finish,
    PuaseFly,
    ResumeFly,
}

/// <summary>
/// Ids of the item table rows.
/// </summary>
public enum ItemId
{
    Gold = 1,
    Diamond = 2,
}

/// <summary>
/// What an upgrade button does when clicked.
/// </summary>
public enum UpType
{
    buy,
    ads,
    none,
    max,
}

public enum ButtonSoundType
{
    Click,
}

/// <summary>
/// Rewarded ad placement of each upgrade button, cast to int for RewardAD.
/// </summary>
public enum AdID
{
    Speed = 60002,
    Plane = 60003,
    Income = 60004,
    FlyTime = 60006,
}

/// <summary>
/// The four upgrades, indexed 0..3 by BuffDataManager's lists. Begin (the loop start), Rocket and
/// Speed all name the slingshot (0); ToString of 0 gives "Begin", the save key for it.
/// </summary>
public enum BuffType
{
    Begin = 0,
    Rocket = 0,
    Speed = 0,
    Plane = 1,
    Income = 2,
    FlyTime = 3,
}

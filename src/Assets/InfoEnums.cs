/// <summary>
/// Enumerations for game info: bingo variants, booster kinds, currencies, tracked actions and their
/// states, app rating status, Android stores and skins. All of them use default zero-based values.
/// </summary>
public enum BingoType
{
    Bingo75,
    Bingo90,
    BingoFast60,
    silver
}

public enum BoosterType
{
    XPBoost,
    CoinsBoost,
    TicketsBoost,
    ChestsBoost,
    EnergyBoost,
    KeysBoost,
    MarkCellsBoost,
    BingoBoost
}

public enum CurrencyType
{
    XP,
    Coins,
    Tickets,
    Chests,
    Energy,
    Keys
}

public enum ActionType
{
    PlayGames,
    LoginFacebook,
    LikeFacebookPage,
    InviteFacebookFriends,
    ShareGameFacebook,
    CallLines,
    CallDoubleLines,
    CallBingos,
    CompleteCollections,
    ChatMessages,
    PrivateChatMessages,
    VideoAd
}

public enum ActionState
{
    Todo,
    Done,
    Collected,
    Available = Todo
}

public enum AppRated
{
    NotYet,
    Done,
    DontAskMore,
    Contact
}

public enum AndroidMarket
{
    GooglePlay,
    AmazonUnderground,
    Amazon,
    SamsungApps
}

public enum BingoSkin
{
    LuaBingo,
    ZodiacBingo
}

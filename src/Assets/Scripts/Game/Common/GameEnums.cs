/// <summary>
/// Enumerations for round flow and messages. Each prize in GameState has a To… state before it, and
/// CardGUI treats ToLine and Line alike, and likewise for double line and bingo.
/// </summary>
public enum GameState
{
    JoiningRoom,
    WaitingNextGame,
    Waiting,
    ToLine,
    Line,
    ToDoubleLine,
    DoubleLine,
    ToBingo,
    Bingo,
    EndGame,
    RoomFull,
    ServerError,
    ConnectionLost,
    LeavingRoom,
    ExitRoom
}

public enum GameCallType
{
    Line,
    DoubleLine,
    Bingo,
    InstantBingo,
    Jackpot
}

public enum ChatMessageType
{
    Normal,
    Sticker,
    Line,
    DoubleLine,
    Bingo,
    UserEnterRoom,
    UserLeaveRoom,
    PrivateChatRequest,
    PrivateChatResponseOK,
    PrivateChatResponseKO,
    UserLeavePrivateChat
}

public enum CurrentGameInfoType
{
    PlayersCards,
    SecondsLeft,
    BallsLeft,
    BallsLeftJackpot
}

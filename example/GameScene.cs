// The Game scene builder: the room screens, cards and end-of-game panels (see Scenes.cs).
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static partial class Scenes
{
    /// <summary>
    /// Card slots per room. The buy buttons, padlocks, lock flags and costs and each room's cards
    /// all use this size, so slot i has the same index in every one of these arrays.
    /// </summary>
    const int MaxCards = 4;

    /// <summary>
    /// Builds GameGUI and its screens, then the RoomBroadcaster that joins it to the game info,
    /// chat, ball slider, ranking, auto player and rewards components, then Economic, Sound,
    /// Privacy and one EventSystem at the scene root. The order matters: Notifications and
    /// ReportPlayer parent their objects to GameGUI, and TutorialAndSocial needs the SocialChatGUI
    /// built inside the broadcaster's initializer.
    /// </summary>
    static void Game()
    {
        GameGUI game = Build.Add<GameGUI>("GameGUI");
        Transform t = game.transform;
        GameObject buyPanel = Build.Obj("buyCardsPanel", t, false);
        GameObject lockedPopup = Build.Obj("lockedPopup", t, false);
        // The buy panel gets MaxCards buttons, hidden padlocks, cost texts and lock flags, all of
        // one size; isLocked starts all false, and the locked popup with its level text is a
        // hidden sibling of the panel.
        game.m_BuyCardsGUI = new GameGUI.BuyCardsGUI
        {
            panel = buyPanel,
            cardsButtons = Build.Many<Button>("cardsButton", MaxCards, buyPanel.transform),
            isLocked = new bool[MaxCards],
            padlocks = Build.Objs("padlock", MaxCards, buyPanel.transform),
            cardsCost = Build.Many<Text>("cardsCost", MaxCards, buyPanel.transform),
            lockedPopup = lockedPopup,
            lockedPopupLevelText = Build.Add<Text>("lockedPopupLevelText", lockedPopup.transform)
        };
        GameObject common = Build.Obj("roomCommonPanel", t, false);
        // prizesGUI and the hidden gameInfoWaitingNextGame object are parented to GameGUI, not to
        // the common panel, although RoomCommonGUI holds them.
        game.m_RoomCommonGUI = new GameGUI.RoomCommonGUI
        {
            panel = common,
            boostersGUI = Build.Add<BoostersGUI>("BoostersGUI", common.transform),
            prizesGUI = Build.Add<PrizesGUI>("PrizesGUI", t),
            gameInfoWaitingNextGame = Build.Obj("gameInfoWaitingNextGame", t, false)
        };
        // The row component is added to the prefab held by prizesGUI, so prizeItemPrefab must be
        // set first.
        game.m_RoomCommonGUI.prizesGUI.prizeItemPrefab = Build.Prefab("PrizeItem");
        game.m_RoomCommonGUI.prizesGUI.prizeItemPrefab.AddComponent<PrizesItemGUI>();
        // Cells per card for each room kind: Room builds that many cell texts per card, so Room75
        // gets 4 cards of 25 cells, 100 cell texts, each with a called mark, a daubed mark and a
        // boost text.
        game.m_Room75 = Room(game, "Room75", 25);
        game.m_Room90 = Room(game, "Room90", 27);
        game.m_RoomFast60 = Room(game, "RoomFast60", 16);
        GameObject wait = Build.Obj("gameWaitPanel", t, false);
        // The countdown texts are added as GO!, READY?, 2, 3, so texts[0] is GO! and texts[3] is
        // 3. They are active children of the hidden wait panel.
        game.m_GameWaitGUI = new GameGUI.GameWaitGUI
        {
            panel = wait,
            texts = new[] { Build.Label("go", "GO!", wait.transform), Build.Label("ready", "READY?", wait.transform), Build.Label("two", "2", wait.transform), Build.Label("seconds", "3", wait.transform) }
        };
        GameObject call = Build.Obj("gameCallPanel", t, false);
        game.m_GameCallGUI = new GameGUI.GameCallGUI
        {
            panel = call,
            callText = Build.Add<Text>("callText", call.transform),
            playerRawImage = Build.Add<RawImage>("playerRawImage", call.transform)
        };
        // GameEnd builds the end panel and the chests popup, both hidden under GameGUI.
        game.m_GameEndGUI = GameEnd(t);
        Notifications(game);
        ReportPlayer(game);

        RoomBroadcaster broadcaster = Build.Add<RoomBroadcaster>("RoomBroadcaster");
        // The waiting block sits under the hidden gameInfoWaitingNextGame object and gets the
        // m_IsWaintingnextGame flag and a hidden play-now object; the main block sits at the scene
        // root.
        GameInfoGUI waitingNextGame = Info("GameInfoWaitingNextGameGUI", game.m_RoomCommonGUI.gameInfoWaitingNextGame.transform);
        waitingNextGame.m_IsWaintingnextGame = true;
        waitingNextGame.m_PlayNowButton = Build.Obj("m_PlayNowButton", waitingNextGame.transform, false);
        GameInfoGUI info = Info("GameInfoGUI", null);
        // The main block gets no play-now object of its own; it shares the waiting block's, so
        // both fields refer to one object.
        info.m_PlayNowButton = waitingNextGame.m_PlayNowButton;
        broadcaster.m_ElementsBrodcastGUI = new RoomBroadcaster.ElementsBrodcastGUI
        {
            gameGUI = game,
            gameInfoGUI = info,
            gameInfoWaitingNextGameGUI = waitingNextGame,
            socialChatGUI = Social(),
            bingoBallsSlider = Balls(),
            rankingGUI = Build.Add<RankingGUI>("RankingGUI"),
            playerAuto = Build.Add<PlayerAuto>("PlayerAuto"),
            infoRewardsGUI = Build.Add<InfoRewardsGUI>("InfoRewardsGUI")
        };
        // The ranking row prefab is set after the broadcaster's struct exists and is reached
        // through it.
        broadcaster.m_ElementsBrodcastGUI.rankingGUI.rankingItemPrefab = Build.Prefab("RankingItem");
        broadcaster.m_ElementsBrodcastGUI.rankingGUI.rankingItemPrefab.AddComponent<RankingItemGUI>();
        // This must follow the initializer, since it looks for the PlayersGUI that Social added
        // there.
        TutorialAndSocial(game, broadcaster.m_ElementsBrodcastGUI.socialChatGUI);
        Economic();
        Sound();
        Privacy();
        Build.Add<EventSystem>("EventSystem");
    }

    /// <summary>
    /// Builds one hidden room panel with MaxCards cards named from the room, e.g. Room90Card0 to
    /// Room90Card3, plus a called-numbers table and bingo info. The called, daubed and boost arrays
    /// are indexed like cellTexts, so cell k's objects are calledMarks[k], daubMarks[k] and
    /// boostTexts[k], each hidden under cell text k.
    /// </summary>
    static GameGUI.RoomGUI Room(GameGUI game, string name, int cells)
    {
        GameObject panel = Build.Obj(name, game.transform, false);
        var room = new GameGUI.RoomGUI
        {
            panel = panel,
            cards = Build.Many<CardGUI>(name + "Card", MaxCards, panel.transform),
            calledNumbersTable = Build.Add<CalledNumbersTable>("CalledNumbersTable", panel.transform),
            bingosInfo = Build.Add<BingosInfo>("BingosInfo", panel.transform)
        };
        for (int i = 0; i < MaxCards; i++)
        {
            CardGUI card = room.cards[i];
            card.numCard = i;
            // Cell texts are named Cell0 onward; with 27 cells the last one is Cell26.
            card.cellTexts = Build.Many<Text>("Cell", cells, card.transform);
            card.calledMarks = new GameObject[cells];
            card.daubMarks = new GameObject[cells];
            card.boostTexts = new Text[cells];
            for (int cell = 0; cell < cells; cell++)
            {
                card.calledMarks[cell] = Build.Obj("called", card.cellTexts[cell].transform, false);
                card.daubMarks[cell] = Build.Obj("daubed", card.cellTexts[cell].transform, false);
                card.boostTexts[cell] = Build.Add<Text>("boost", card.cellTexts[cell].transform, false);
            }
        }
        return room;
    }

    /// <summary>
    /// The end panel holds a hidden resume part with three winners blocks, a hidden result part
    /// with a plain and a WT text panel (only WT has a tickets text) and a hidden round-over label.
    /// The open-chests popup is a sibling of the end panel, with an active chests parent, a hidden
    /// close button and a prefab that carries ChestButtonGUI.
    /// </summary>
    static GameGUI.GameEndGUI GameEnd(Transform parent)
    {
        GameObject panel = Build.Obj("gameEndPanel", parent, false);
        GameObject resume = Build.Obj("resume", panel.transform, false);
        ResumeGUI resumeGUI = Build.Add<ResumeGUI>("ResumeGUI", resume.transform);
        resumeGUI.bingoWinners = Winners("bingoWinners", resumeGUI.transform);
        resumeGUI.doubleWinners = Winners("doubleWinners", resumeGUI.transform);
        resumeGUI.lineWinners = Winners("lineWinners", resumeGUI.transform);
        GameObject result = Build.Obj("result", panel.transform, false);
        GameObject resultPanel = Build.Obj("resultPanel", result.transform, false);
        GameObject resultWTPanel = Build.Obj("resultWTPanel", result.transform, false);
        GameObject chests = Build.Obj("openChestsPopup", parent, false);
        GameObject chestPrefab = Build.Prefab("ChestButton");
        chestPrefab.AddComponent<ChestButtonGUI>();
        return new GameGUI.GameEndGUI
        {
            panel = panel,
            roundOvertext = Build.Label("roundOvertext", "Round over", panel.transform, false).gameObject,
            result = result,
            resume = resume,
            resumeGUI = resumeGUI,
            resultPanel = resultPanel,
            resultWTPanel = resultWTPanel,
            xpText = Build.Add<Text>("xpText", resultPanel.transform),
            coinsText = Build.Add<Text>("coinsText", resultPanel.transform),
            keysText = Build.Add<Text>("keysText", resultPanel.transform),
            chestsText = Build.Add<Text>("chestsText", resultPanel.transform),
            xpWTText = Build.Add<Text>("xpWTText", resultWTPanel.transform),
            coinsWTText = Build.Add<Text>("coinsWTText", resultWTPanel.transform),
            keysWTText = Build.Add<Text>("keysWTText", resultWTPanel.transform),
            chestsWTText = Build.Add<Text>("chestsWTText", resultWTPanel.transform),
            ticketsWTText = Build.Add<Text>("ticketsWTText", resultWTPanel.transform),
            openChestsPopup = chests,
            openChestsParent = Build.Obj("openChestsParent", chests.transform),
            openChestsCloseButton = Build.Obj("openChestsCloseButton", chests.transform, false),
            chestButtonPrefab = chestPrefab
        };
    }

    /// <summary>
    /// Builds four hidden groups holding 1, 2, 3 and 4 winner rows, so resumeWinnersNGUIs has N
    /// entries; rows are named winner0 onward in each group and are active inside their hidden
    /// group.
    /// </summary>
    static ResumeWinnersGUI Winners(string name, Transform parent)
    {
        ResumeWinnersGUI winners = Build.Add<ResumeWinnersGUI>(name, parent);
        winners.winners1GameObject = Build.Obj("winners1", winners.transform, false);
        winners.winners2GameObject = Build.Obj("winners2", winners.transform, false);
        winners.winners3GameObject = Build.Obj("winners3", winners.transform, false);
        winners.winners4GameObject = Build.Obj("winners4", winners.transform, false);
        winners.resumeWinners1GUIs = Build.Many<ResumeWinnerGUI>("winner", 1, winners.winners1GameObject.transform);
        winners.resumeWinners2GUIs = Build.Many<ResumeWinnerGUI>("winner", 2, winners.winners2GameObject.transform);
        winners.resumeWinners3GUIs = Build.Many<ResumeWinnerGUI>("winner", 3, winners.winners3GameObject.transform);
        winners.resumeWinners4GUIs = Build.Many<ResumeWinnerGUI>("winner", 4, winners.winners4GameObject.transform);
        return winners;
    }

    /// <summary>
    /// Each count, timer and balls-left value is a hidden object with an active text child, so
    /// showing the object shows its text; READY and GO! are hidden labels with fixed text. A null
    /// parent puts the block at the scene root.
    /// </summary>
    static GameInfoGUI Info(string name, Transform parent)
    {
        GameInfoGUI info = Build.Add<GameInfoGUI>(name, parent);
        Transform t = info.transform;
        info.m_NumPlayers = Build.Obj("m_NumPlayers", t, false);
        info.m_NumPlayersText = Build.Add<Text>("m_NumPlayersText", info.m_NumPlayers.transform);
        info.m_NumCards = Build.Obj("m_NumCards", t, false);
        info.m_NumCardsText = Build.Add<Text>("m_NumCardsText", info.m_NumCards.transform);
        info.m_Seconds2Start = Build.Obj("m_Seconds2Start", t, false);
        info.m_Seconds2StartText = Build.Add<Text>("m_Seconds2StartText", info.m_Seconds2Start.transform);
        info.m_Ready = Build.Label("m_Ready", "READY", t, false).gameObject;
        info.m_Go = Build.Label("m_Go", "GO!", t, false).gameObject;
        info.m_BallsLeft = Build.Obj("m_BallsLeft", t, false);
        info.m_BallsLeftText = Build.Add<Text>("m_BallsLeftText", info.m_BallsLeft.transform);
        info.m_BallsLeftJackpot = Build.Obj("m_BallsLeftJackpot", t, false);
        info.m_BallsLeftJackpotText = Build.Add<Text>("m_BallsLeftJackpotText", info.m_BallsLeftJackpot.transform);
        return info;
    }

    /// <summary>
    /// The chat and the players list are hidden children of SocialChatGUI. The chat content is
    /// active under the scroll object, and the sticker textures and the size flags are both 8 long.
    /// </summary>
    static SocialChatGUI Social()
    {
        SocialChatGUI social = Build.Add<SocialChatGUI>("SocialChatGUI");
        ChatGUI chat = Build.Add<ChatGUI>("ChatGUI", social.transform, false);
        chat.m_ChatScroll = Build.Add<ScrollRect>("m_ChatScroll", chat.transform).gameObject;
        chat.m_ChatContent = Build.Obj("m_ChatContent", chat.m_ChatScroll.transform);
        chat.m_ChatMessagePrefab = ChatPrefab("ChatMessage");
        chat.m_ChatStickerPrefab = ChatPrefab("ChatSticker");
        chat.m_ChatCallPrefab = ChatPrefab("ChatCall");
        chat.m_ChatStickers = Build.Assets<Texture2D>("sticker", 8);
        chat.m_ChatStickersSize = new bool[8];
        PlayersGUI players = Build.Add<PlayersGUI>("PlayersGUI", social.transform, false);
        players.m_PlayerItemPrefab = Build.Prefab("PlayerItem");
        players.m_PlayerItemPrefab.AddComponent<PlayerItemGUI>();
        players.m_PlayerNotificationsPrefab = Build.Prefab("PlayerNotifications");
        players.m_PlayerNotificationsPrefab.AddComponent<PlayerNotificationsGUI>();
        // Players adds the players list's report popup after its prefabs are set.
        Players(players);
        return social;
    }

    /// <summary>
    /// Every chat prefab gets a ChatMessageGUI, whether it is for messages, stickers or calls.
    /// </summary>
    static GameObject ChatPrefab(string name)
    {
        GameObject prefab = Build.Prefab(name);
        prefab.AddComponent<ChatMessageGUI>();
        return prefab;
    }

    /// <summary>
    /// Builds five hidden balls, each with ten hidden children named colour0 to colour9.
    /// </summary>
    static BingoBallsSlider Balls()
    {
        BingoBallsSlider slider = Build.Add<BingoBallsSlider>("BingoBallsSlider");
        slider.balls = Build.Many<BingoBall>("Ball", 5, slider.transform, false);
        foreach (BingoBall ball in slider.balls)
        {
            ball.BgColours = Build.Objs("colour", 10, ball.transform);
        }
        return slider;
    }
}

using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One room entry in the main menu: lock state, online/offline label and, for online rooms,
/// players, jackpot and game state refreshed every second.
/// </summary>
public class ScrollRoom : MonoBehaviour
{
    private MainMenu m_MainMenu; //MainMenu de la escena
    public int room; //Identificador de la sala
    public string roomName; //Nombre de la sala

    /* Componentes */
    public Text roomNameText; //Texto con el nombre de la sala
    public Button locked; //Boton de la sala en modo bloqueada
    public Button unlocked; //Boton de la sala en modo desbloqueada
    public Text bingoTypeText; //Tipo de bingo
    public Text onlineText; //Texto de sala online
    public GameObject onlyOnline; //Objeto de sala solo online
    public Text onlinePlayersText; //Texto con el numero de usuarios conectados a la sala
    public Text jackpotText; //Texto con el numero de jackpot de la sala
    public Text gameStateText; //Texto con el estado actual del juego de la sala
    public GameObject roomFull; //Imagen de sala llena
    public GameObject outline; //Outline de la sala. True si esta seleccionada, false si no

    //Si la sala esta desbloqueada
    private bool roomUnlocked;

    /* MonoBehaviour functions */
    void Start()
    {
        // First call after 1 s, then every 1 s; the method is looked up by name, so renaming
        // CheckFullRooms stops the refresh.
        InvokeRepeating("CheckFullRooms", 1, 1);
    }

    /* Another functions */
    //Called every 1s from Start()
    private void CheckFullRooms()
    {
        // Hidden first on every tick; they are shown again only while connected, with the room
        // unlocked and online.
        onlinePlayersText.gameObject.SetActive(false);
        jackpotText.gameObject.SetActive(false);
        gameStateText.gameObject.SetActive(false);

        // room is set by Init, which has to run before the first tick.
        if (Singleton<MultiplayerController>.Instance.IsConnected() && roomUnlocked && Singleton<InfoController>.Instance.GameInfo.Rooms[room].online)
        {
            onlinePlayersText.gameObject.SetActive(true);
            jackpotText.gameObject.SetActive(true);
            gameStateText.gameObject.SetActive(true);

            string online = "";
            string jackpot = "";
            string gameState = "";

            //comprueba si la sala esta llena
            roomFull.SetActive(false);
            // The full state is cleared on each tick, so the room becomes joinable again once a
            // seat frees; this also re-enables a button that Init disabled while offline.
            unlocked.interactable = true;

            MultiplayerController.RoomInfo roomInfo = Singleton<MultiplayerController>.Instance.GetRoomInfo(roomName);

            // Without room info all three texts are cleared to empty strings.
            if (roomInfo != null)
            {
                //Setea el numero de jugadores; con mas de 10 plazas se muestra como jugadores/maximo
                if (roomInfo.MaxPlayers <= 10) { online = (roomInfo.PlayerCount).ToString(); }
                else
                { online = (roomInfo.PlayerCount).ToString() + "/" + roomInfo.MaxPlayers.ToString(); }

                //setea el jackpot (recompensa acumulada)
                string strJackpot = I2.Loc.LocalizationManager.GetTermTranslation("jackpot.capital");
                // Shown value is the room jackpot times the room's reward factor, e.g. 200 * 0.5 =
                // 100; nothing is shown while the jackpot is 0.
                float totaljackpot = roomInfo.Jackpot * Singleton<InfoController>.Instance.GameInfo.Rooms[room].jackpotreward;
                if (roomInfo.Jackpot > 0) { jackpot = strJackpot + " " + totaljackpot; }
                

                //Setea el estado de juego
                switch (roomInfo.GameState)
                {
                    // A state not listed here leaves the state text empty.
                    case GameState.Waiting:
                        gameState = I2.Loc.LocalizationManager.GetTermTranslation("gamestate.waiting");
                        break;

                    case GameState.ToLine:
                        gameState = I2.Loc.LocalizationManager.GetTermTranslation("gamestate.toline");
                        break;

                    case GameState.Line:
                        gameState = I2.Loc.LocalizationManager.GetTermTranslation("gamestate.line");
                        break;

                    case GameState.ToDoubleLine:
                        gameState = I2.Loc.LocalizationManager.GetTermTranslation("gamestate.todouble");
                        break;

                    case GameState.DoubleLine:
                        gameState = I2.Loc.LocalizationManager.GetTermTranslation("gamestate.double");
                        break;

                    case GameState.ToBingo:
                        gameState = I2.Loc.LocalizationManager.GetTermTranslation("gamestate.tobingo");
                        break;

                    case GameState.Bingo:
                        gameState = I2.Loc.LocalizationManager.GetTermTranslation("gamestate.bingo");
                        break;

                    case GameState.EndGame:
                        gameState = I2.Loc.LocalizationManager.GetTermTranslation("gamestate.endgame");
                        break;
                }

                // Rooms with 10 or fewer seats are never marked full here, matching the count-only
                // display above.
                if (roomInfo.MaxPlayers > 10 && roomInfo.PlayerCount >= roomInfo.MaxPlayers)
                {
                    roomFull.SetActive(true);
                    unlocked.interactable = false;
                }

            }

            onlinePlayersText.text = online;
            jackpotText.text = jackpot;
            gameStateText.text = gameState;
        }
    }

    //Called from MainMenu when start
    public void Init(int _room)
    {
        // Takes the first MainMenu in the scene; OnLockedRoom and OnRoom use it, so Init must run
        // before either button is pressed.
        m_MainMenu = FindObjectOfType<MainMenu>();

        room = _room;

        roomName = Singleton<InfoController>.Instance.GameInfo.Rooms[room].roomName;

        locked.gameObject.GetComponent<Image>().sprite = Singleton<InfoController>.Instance.getRoomSprite(room, true);
        unlocked.gameObject.GetComponent<Image>().sprite = Singleton<InfoController>.Instance.getRoomSprite(room, true);

        switch (Singleton<InfoController>.Instance.GameInfo.Rooms[room].type)
        {
            case BingoType.Bingo75:
                bingoTypeText.text = "Bingo 75";
                break;
            case BingoType.Bingo90:
                bingoTypeText.text = "Bingo 90";
                break;
            case BingoType.BingoFast60:
                bingoTypeText.text = "Fast 60";
                break;
        }

        onlinePlayersText.gameObject.SetActive(false);
        jackpotText.gameObject.SetActive(false);
        gameStateText.gameObject.SetActive(false);

        bool online = Singleton<InfoController>.Instance.GameInfo.Rooms[room].online;
        // Unlocked when the player's level is at least the room's level, e.g. level 5 opens a room
        // that needs level 5.
        roomUnlocked = Singleton<PlayerController>.Instance.Player.level >= Singleton<InfoController>.Instance.GameInfo.Rooms[room].level ? true : false;

        unlocked.gameObject.SetActive(roomUnlocked);
        locked.gameObject.SetActive(!roomUnlocked);

        if (!online)
        {
            onlineText.text = I2.Loc.LocalizationManager.GetTermTranslation("room.onffline");
        }
        else
        {
            onlineText.text = I2.Loc.LocalizationManager.GetTermTranslation("room.online");

            // An unlocked online room with the player offline shows the online-only badge and
            // cannot be entered.
            if (roomUnlocked && !PlayerController.online)
            {
                //Sala descargada y en modo offline
                onlyOnline.SetActive(true);
                unlocked.GetComponent<Button>().interactable = false;
            }
        }


        if (BingoSkin.LuaBingo.Equals(BingoSkin.LuaBingo))
        {
            //Oculta la descripcion de la sala
            roomNameText.gameObject.SetActive(false);
        }

        if (BingoSkin.LuaBingo.Equals(BingoSkin.ZodiacBingo))
        {
            string strRoomName = I2.Loc.LocalizationManager.GetTermTranslation("roomname." + _room);
            roomNameText.text = strRoomName;
        }
    }

    //Called when press the locked button
    public void OnLockedRoom()
    {
        // Locked rooms only report their index to MainMenu.
        m_MainMenu.OnLockedOpen(room);
    }

    //Called when press the unlocked button
    public void OnRoom()
    {
        m_MainMenu.onGame(room);
    }

    //Used in MainMenu to highlight a room
    public void HighlightRoom(bool isHaghlighted)
    {
        // Shows the outline while the room is highlighted and hides it otherwise.
        outline.SetActive(isHaghlighted);
    }
}

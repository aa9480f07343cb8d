using I2.Loc;
using MyExtensions;
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Profile panel: edits name, avatar and birthday, shows the zodiac sign and player stats, and on
/// TV drives the avatar strip and birthday dropdowns with left/right keys.
/// </summary>
public class ProfileGUI : MonoBehaviour
{
    public GameObject panel; //Panel del Profile
    public Text dialogPlayerNamePlaceholder; //Nombre de jugador en el campo de edicion
    public InputField dialogPlayerNameInputField; //Nombre de jugador al hacer click en el campo de edicion
    public AvatarToggle[] avatars; //Avatars disponibles
    public ToggleGroup _ToggleGroup; //Grupo de avatars //El grupo se puede solucionar afectando a todos los objetos de tipo AvatarToggle, ya que estos todos pertenecen al mismo grupo
    public GameObject avatarTogglePrefab; //Prefab del avatar
    public GameObject avatarsContent; //Avatars
    //MOD: En tv es complicado manejar el scroll de los avatares asi que se le cambia el estilo y se elimina sus botones de izquierda y derecha para pasar los avatares
    public Scrollbar avatarsScrollbar; //Objeto que controla el scroll
    public ScrollRect avatarsScrollrect; //Objeto que controla el scroll
    //FIN MOD
    public Dropdown birthdayDay; //Dia de nacimiento
    public Dropdown birthdayMonth; //Mes de nacimiento
    public RawImage signRawImage; //Signo del zodiaco
    public Texture[] signs; //Imagenes de signos del zodiaco disponibles
    public Button dialogSignupButton; //Boton cerrar popup profile configuracion
    public RawImage playerImage; //Imagen del jugador
    public Text playerNameText; //Texto con el nombre del jugador
    public Text playerLevelText; //Texto con el numero del nivel del jugador
    public Text dialogPlayerNameText; //Nombre de jugador
    public RawImage dialogPlayerImage; //Imagen de jugador
    public Text dialogPlayerLevelText; //Nivel de jugador
    public Slider dialogPlayerXpSlider; //Slider de experiencia
    public Text dialogPlayerXpText; //Texto de la experiancia
    public Text dialogTotalGamesText; //Texto de las partidas totales jugadas
    public Text dialogBingosText; //Texto de bingos totales
    public Text dialogDoubleLinesText; //Texto de lineas dobles totales
    public Text dialogLinesText; //Texto de lineas totales
    public Text dialogPeriodBingosText; //Texto de bingos de la semana
    public Text dialogPeriodDoubleLinesText; //Texto de lincas dobles de la semana
    public Text dialogPeriodLinesText; //Texto de lineas de la semana
    public Text dialogPeriodCoinsText; //Texto de monedas de la semana
    public Text dialogPlayerIdText; //Texto de ID
    public GameObject resetDialog; //Ventana para resetar el usuario
    public GameObject resetDefaultSelected; //Objeto por defecto en la ventan del reset
    //MOD: Objeto seleccionado por defecto
    public GameObject m_DefaultSelected; //Objeto por defecto
    public Selectable m_Button; //Boton de tipo Selectable

    public RawImage selectableMark;
    public RawImage selectableMarkBirthadayDay;
    public RawImage selectableMarkBirthadayMonth;

    public GameObject deleteAccountButton; //Boton para borrar la cuenta de usuario

    private int selectedAvatar;

    private GameObject m_SelectedOnClose; //Elemento seleccionado cuando se cierra el panel de profile

    private bool IsNameChange; //Comprueba si se ha modificado el nombre

    /// <summary>
    /// Avatar strip layout in content units: the first toggle sits 10 in, each next one 125
    /// further, and the strip is 110 high.
    /// </summary>
    private float firstpos = 10f;
    private float swift = 125f;
    private float height = 110f;
    private float scrollrectwith = 550f;

    /* Auto called functions */
    void Awake()
    {
        // Always rebuilt with exactly 33 toggles, indexed 0..32; the limits in Update (32) and
        // CalcCenterAvatarScroll (1 and 31) depend on this count.
        avatars = new AvatarToggle[33];
        for (int i = 0; i < 33; i++)
        {
            AddAvatar(i);
        }

        // The delete account button is always hidden when the panel wakes.
        if (deleteAccountButton)
        {
            deleteAccountButton.SetActive(false);
        }
    }

    void Update()
    {
        // Left/right handling and the selection marks only run on TV; matching is by GameObject
        // name, so the scene objects must keep the names "Avatars", "BirthdayDay" and
        // "BirthdayMonth".
        if (UtilsBingo.IsTV())
        {
            GameObject currentSelectedOption = EventSystem.current.currentSelectedGameObject;

            if (currentSelectedOption != null && currentSelectedOption.name.Equals("Avatars"))
            {
                if (!selectableMark.gameObject.activeInHierarchy)
                {
                    selectableMark.gameObject.SetActive(true);
                }

                if (UtilsBingo.IsKeyDownRight())
                {
                    // Keeps the index within 0..32, so a key press at either end does nothing.
                    if(selectedAvatar < 32)
                    {
                        selectedAvatar++;
                        OnAvatarChangeByKeys(selectedAvatar);
                    }
                }

                if (UtilsBingo.IsKeyDownLeft())
                {
                    if(selectedAvatar > 0)
                    {
                        selectedAvatar--;
                        OnAvatarChangeByKeys(selectedAvatar);
                    }
                }

                // Only the mark of the focused control stays visible; the other two are hidden.
                if (selectableMarkBirthadayDay.gameObject.activeInHierarchy)
                {
                    selectableMarkBirthadayDay.gameObject.SetActive(false);
                }

                if (selectableMarkBirthadayMonth.gameObject.activeInHierarchy)
                {
                    selectableMarkBirthadayMonth.gameObject.SetActive(false);
                }
            }
            else if (currentSelectedOption != null && currentSelectedOption.name.Equals("BirthdayDay"))
            {
                if (!selectableMarkBirthadayDay.gameObject.activeInHierarchy)
                {
                    selectableMarkBirthadayDay.gameObject.SetActive(true);
                }

                if (UtilsBingo.IsKeyDownRight())
                {
                    Debug.Log("selectableMarkBirthadayDay Right");
                    // Each key press steps the dropdown by one option.
                    birthdayDay.value++;
                }

                if (UtilsBingo.IsKeyDownLeft())
                {
                    Debug.Log("selectableMarkBirthadayDay Left");
                    birthdayDay.value--;
                }

                if (selectableMark.gameObject.activeInHierarchy)
                {
                    selectableMark.gameObject.SetActive(false);
                }
                if (selectableMarkBirthadayMonth.gameObject.activeInHierarchy)
                {
                    selectableMarkBirthadayMonth.gameObject.SetActive(false);
                }
            }
            else if (currentSelectedOption != null && currentSelectedOption.name.Equals("BirthdayMonth"))
            {
                if (!selectableMarkBirthadayMonth.gameObject.activeInHierarchy)
                {
                    selectableMarkBirthadayMonth.gameObject.SetActive(true);
                }

                if (UtilsBingo.IsKeyDownRight())
                {
                    Debug.Log("selectableMarkBirthadayMonth Right");
                    birthdayMonth.value++;
                }

                if (UtilsBingo.IsKeyDownLeft())
                {
                    Debug.Log("selectableMarkBirthadayMonth Left");
                    birthdayMonth.value--;
                }

                if (selectableMark.gameObject.activeInHierarchy)
                {
                    selectableMark.gameObject.SetActive(false);
                }
                if (selectableMarkBirthadayDay.gameObject.activeInHierarchy)
                {
                    selectableMarkBirthadayDay.gameObject.SetActive(false);
                }
            }
            else
            {
                // Focus is elsewhere or nothing is selected, so all three marks are hidden.
                if (selectableMark.gameObject.activeInHierarchy)
                {
                    selectableMark.gameObject.SetActive(false);
                }
                if (selectableMarkBirthadayDay.gameObject.activeInHierarchy)
                {
                    selectableMarkBirthadayDay.gameObject.SetActive(false);
                }
                if (selectableMarkBirthadayMonth.gameObject.activeInHierarchy)
                {
                    selectableMarkBirthadayMonth.gameObject.SetActive(false);
                }
            }
        }
    }

    /* Open and De-Open panel profile in your profile panel*/
    public void OpenPanel()
    {
        // Fills the panel before moving focus, and remembers the previous selection so
        // ClosePanelProfile can give it back.
        Debug.Log("OpenPanelProfile");
        panel.SetActive(true);
        SetPopupProfileInfo();

        if (dialogSignupButton)
        {
            // Sign-up can only be pressed when a non-empty name is stored.
            dialogSignupButton.interactable = (Singleton<PlayerController>.Instance.GetPlayerName().Length > 0);
        }

        //Se guarda el elemento seleccionado
        m_SelectedOnClose = EventSystem.current.currentSelectedGameObject;
        //Se selecciona el elemento de por defecto
        EventSystem.current.SetSelectedGameObject(m_DefaultSelected);
    }

    public void OnCloseProfileButtonWithAnim()
    {
        ClosePanelProfile();
    }

    public void ClosePanelProfile()
    {
        Debug.Log("ClosePanelProfile");
        // The display name goes to the backend only if OnPlayerNameChange accepted a non-empty
        // name.
        if (IsNameChange)
            BackendController.UpdateUserDisplayName(null);

        panel.SetActive(false);

        // Gives focus back to the selection saved in OpenPanel 0.1 s after the panel is hidden;
        // Invoke looks the method up by name, so renaming ClosePanelProfileSetSelected stops this
        // without a compile error.
        Invoke("ClosePanelProfileSetSelected", 0.1f);
    }

    private void ClosePanelProfileSetSelected()
    {
        EventSystem.current.SetSelectedGameObject(m_SelectedOnClose);
    }

    /* Set the profile info */
    //Called in another scenes
    public void SetProfileInfo()
    {
        // Each target is optional and is skipped when not assigned.
        if (playerImage)
        {
            playerImage.texture = Singleton<InfoController>.Instance.GetPlayerSprite(Singleton<PlayerController>.Instance.GetPlayerId());
        }  
        if (dialogPlayerImage)
        {
            dialogPlayerImage.texture = Singleton<InfoController>.Instance.GetPlayerSprite(Singleton<PlayerController>.Instance.GetPlayerId());
        }
        if (playerNameText)
        {
            playerNameText.text = Singleton<PlayerController>.Instance.GetPlayerName();
        }
        if (playerLevelText)
        {
            playerLevelText.text = Singleton<PlayerController>.Instance.GetLevel().ToString();
        }
        if (dialogPlayerNamePlaceholder)
        {
            dialogPlayerNamePlaceholder.text = Singleton<PlayerController>.Instance.GetPlayerName();
        }
        if (dialogPlayerNameText)
        {
            dialogPlayerNameText.text = Singleton<PlayerController>.Instance.GetPlayerName();
        }
    }

    private void SetPopupProfileInfo()
    {
        //set player name
        dialogPlayerNameInputField.text = Singleton<PlayerController>.Instance.Player.playerName;
        //set avatar
        for (int i = 0; i < avatars.Length; i++)
        {
            // Only the toggle matching the stored avatar is turned on; if the stored value is
            // outside 0..32, none is, and selectedAvatar keeps its previous value.
            if (Singleton<PlayerController>.Instance.Player.avatar == i)
            {
                avatars[i].SetIsOn(true);
                selectedAvatar = i;
            }
        }
        // Jumps straight to the stored avatar when opening; key navigation uses the animated
        // version.
        CenterAvatarScroll(false);
        //set birthday
        birthdayDay.value = Singleton<PlayerController>.Instance.Player.birthDay;
        birthdayMonth.value = Singleton<PlayerController>.Instance.Player.birthMonth;
        // A stored day or month of 0 means "not set" and hides the sign.
        SetZodiacSign(Singleton<PlayerController>.Instance.Player.birthDay, Singleton<PlayerController>.Instance.Player.birthMonth);
        //set all data
        if (dialogPlayerNameText)
        {
            dialogPlayerNameText.text = Singleton<PlayerController>.Instance.GetPlayerName();
        }
        if (dialogPlayerImage)
        {
            dialogPlayerImage.texture = Singleton<InfoController>.Instance.GetPlayerSprite(Singleton<PlayerController>.Instance.GetPlayerId());
        }
        if (dialogPlayerLevelText)
        {
            dialogPlayerLevelText.text = Singleton<PlayerController>.Instance.GetLevel().ToString();
        }
        if (dialogPlayerXpSlider)
        {
            // Fraction of the current level's XP, e.g. 150 of 600 fills the slider to 0.25.
            dialogPlayerXpSlider.value = ((float)Singleton<PlayerController>.Instance.GetXP() / (float)Singleton<PlayerController>.Instance.GetLevelXP());
        }
        if (dialogPlayerXpText)
        {
            dialogPlayerXpText.text = Singleton<PlayerController>.Instance.GetXP().ToString() + "/" + Singleton<PlayerController>.Instance.GetLevelXP().ToString();
        }
        if (dialogPlayerNamePlaceholder)
        {
            dialogPlayerNamePlaceholder.text = Singleton<PlayerController>.Instance.GetPlayerName();
        }

        if (dialogTotalGamesText)
        {
            dialogTotalGamesText.text = Singleton<PlayerController>.Instance.GetTotalGames();
        }
        if (dialogBingosText)
        {
            dialogBingosText.text = Singleton<PlayerController>.Instance.GetTotalBingos();
        }
        if (dialogDoubleLinesText)
        {
            dialogDoubleLinesText.text = Singleton<PlayerController>.Instance.GetTotalDoubleLines();
        }
        if (dialogLinesText)
        {
            dialogLinesText.text = Singleton<PlayerController>.Instance.GetTotalLines();
        }
        if (dialogPeriodBingosText)
        {
            dialogPeriodBingosText.text = Singleton<PlayerController>.Instance.GetPeriodBingos().ToString();
        }
        if (dialogPeriodDoubleLinesText)
        {
            dialogPeriodDoubleLinesText.text = Singleton<PlayerController>.Instance.GetPeriodDoubleLines().ToString();
        }
        if (dialogPeriodLinesText)
        {
            dialogPeriodLinesText.text = Singleton<PlayerController>.Instance.GetPeriodLines().ToString();
        }
        if (dialogPeriodCoinsText)
        {
            dialogPeriodCoinsText.text = Singleton<PlayerController>.Instance.GetPeriodCoins().ToString();
        }
 
        if (dialogPlayerIdText)
        {
            dialogPlayerIdText.text = Singleton<PlayerController>.Instance.GetPlayerId();
        }
    }

    /// <summary>
    /// Creates one avatar toggle at index navatar, places it on the strip and registers it in
    /// avatars.
    /// </summary>
    private void AddAvatar(int navatar)
    {
        // Content width is 125 * 33 = 4125, wide enough for all toggles; each call sets the same
        // size.
        RectTransformExtensions.SetSize(avatarsContent.GetComponent<RectTransform>(), new Vector2(swift * 33, height));
        GameObject newAvatar = Instantiate(avatarTogglePrefab);
        newAvatar.transform.SetParent(avatarsContent.transform);
        // x = index * 125 + 10, e.g. avatar 3 is placed at 385.
        RectTransformExtensions.SetPositionOfPivot(newAvatar.GetComponent<RectTransform>(), new Vector2(navatar * swift + firstpos, 0f));
        RectTransformExtensions.SetDefaultScale(newAvatar.GetComponent<RectTransform>());
        AvatarToggle avatarToggle = newAvatar.GetComponent<AvatarToggle>();
        // Gives the toggle its index, the shared ToggleGroup and this panel.
        avatarToggle.Init(navatar, _ToggleGroup, this);
        avatars[navatar] = avatarToggle;
    }

    /* Events */
    //Called when change the player description in the input
    public void OnPlayerNameChange()
    {
        // The field is rewritten with the moderated, trimmed text, so the user sees what will be
        // stored.
        string newPlayerName = UtilsBingo.ModerateString(dialogPlayerNameInputField.text);
        newPlayerName = newPlayerName.Trim();
        dialogPlayerNameInputField.text = newPlayerName;

        // A name that is empty after trimming is not stored and disables sign-up.
        if (newPlayerName.Length > 0)
        {
            Singleton<PlayerController>.Instance.SetNewPlayerName(newPlayerName);
            // Makes ClosePanelProfile push the name to the backend.
            IsNameChange = true;
            SetProfileInfo();

            if (dialogSignupButton)
            {
                dialogSignupButton.interactable = true;
            }            
        }
        else
        {
            if (dialogSignupButton)
            {
                dialogSignupButton.interactable = false;
            }           
        }
    }

    //Called when change the player avatar in the Toggle
    public void OnAvatarChange(int value)
    {
        // The parameter is only logged; the avatar comes from scanning the toggles, so with
        // several on the last one wins and with none on the stored avatar is unchanged.
        print("OnAvatarChange " + value);
        //Se selecciona el nuevo avatar
        for (int i = 0; i < avatars.Length; i++)
        {
            if (avatars[i].IsOn())
            {
                Singleton<PlayerController>.Instance.SetAvatar(i);
            }
        }
        //Se comprueba si es necesario cambiar el avatar
        if (playerImage)
        {
            playerImage.texture = Singleton<InfoController>.Instance.GetPlayerSprite(Singleton<PlayerController>.Instance.GetPlayerId());
        }
        if (dialogPlayerImage)
        {
            dialogPlayerImage.texture = Singleton<InfoController>.Instance.GetPlayerSprite(Singleton<PlayerController>.Instance.GetPlayerId());
        }
    }

    /// <summary>
    /// Key path: stores the avatar first, then turns on the matching toggle so the UI follows the
    /// stored value, and scrolls to it with animation.
    /// </summary>
    private void OnAvatarChangeByKeys(int value)
    {
        print("OnAvatarChange " + value);
        //Se selecciona el nuevo avatar
        Singleton<PlayerController>.Instance.SetAvatar(value);
        for (int i = 0; i < avatars.Length; i++)
        {
            if (Singleton<PlayerController>.Instance.Player.avatar == i)
            {
                avatars[i].SetIsOn(true);
                selectedAvatar = i;
            }
        }
        //Se comprueba si es necesario cambiar el avatar
        if (playerImage)
        {
            playerImage.texture = Singleton<InfoController>.Instance.GetPlayerSprite(Singleton<PlayerController>.Instance.GetPlayerId());
        }
        if (dialogPlayerImage)
        {
            dialogPlayerImage.texture = Singleton<InfoController>.Instance.GetPlayerSprite(Singleton<PlayerController>.Instance.GetPlayerId());
        }

        CenterAvatarScroll(true);
    }

    //Called when change birthday of player
    public void OnBirthdayChange()
    {
        print("OnBirthdayChange " + birthdayDay.value + "/" + birthdayMonth.value);
        //Se selecciona la fecha de cumpleaños
        SetZodiacSign(birthdayDay.value, birthdayMonth.value);
        //Comprueba si se han seleccionado el dia y mes correctamente
        if (birthdayDay.value != 0 && birthdayMonth.value != 0)
        {
            Singleton<PlayerController>.Instance.SetBirthday(birthdayDay.value, birthdayMonth.value);
        }
    }

    //Display the sign zn in profile if it's selected birthday
    private void SetZodiacSign(int day, int month)
    {
        // A missing day or month hides the sign image instead of looking one up.
        if (day == 0 || month == 0)
        {
            signRawImage.gameObject.SetActive(false);
            return;
        }
        int signIndex = UtilsBingo.GetSignByDate(day, month);
        // The index from GetSignByDate must be within the signs array.
        signRawImage.texture = signs[signIndex];
        signRawImage.gameObject.SetActive(true);
    }

    //MOD:
    private void CenterAvatarScroll(bool withAnim)
    {
        if (withAnim)
        {
            StartCoroutine(AnimeElementAvatarScroll(CalcCenterAvatarScroll()));
            return;
        }
        avatarsScrollbar.value = CalcCenterAvatarScroll();
    }

    /// <summary>
    /// Scroll position that keeps the stored avatar in view: avatars 0-1 give 0 and 31-32 give 1.
    /// </summary>
    private float CalcCenterAvatarScroll()
    {
        float svalue = 0;

        if (Singleton<PlayerController>.Instance.Player.avatar <= 1)
        {
            svalue = 0;
        }
        else if (Singleton<PlayerController>.Instance.Player.avatar >= 31)
        {
            svalue = 1;
        }
        else
        {
            // The 125 spacing cancels out, leaving (avatar - 2) / 28 + 0.006; e.g. avatar 16 gives
            // 14 / 28 + 0.006 = 0.506.
            svalue = ((Singleton<PlayerController>.Instance.Player.avatar - 2) * swift) / (28f * swift) + 0.006f;
        }

        return svalue;
    }
    //FIN MOD

    //MOD: Animacion del scroll para centrar el avatar.
    private IEnumerator AnimeElementAvatarScroll(float newPosition)
    {
        // Moves the scrollbar to newPosition over 0.2 s, scaled by frame time, so the duration
        // does not depend on frame rate.
        float animTime = 0.2f;
        for (float y = avatarsScrollbar.value, t = 0f; t < 1; t += Time.deltaTime / animTime)
        {
            avatarsScrollbar.value = Mathf.Lerp(y, newPosition, t);
            yield return null;
        }

        // The loop stops before t reaches 1, so the exact target is set at the end.
        avatarsScrollbar.value = newPosition;
    }
    //FIN MOD
}

/*
 * Drives one row of the objectives list. Init shows the description, progress and reward, and uses
 * the action state and type to choose which of the do-it button, collect button and done image are
 * visible. OnDoIt starts the action; its callbacks either enable collecting directly or query the
 * controller again and enable it only once the action reports Done. OnCollect passes the reward to
 * the controller. Rows form a doubly linked list through prev and next. Whenever a row changes its
 * visible control, it relinks explicit navigation for itself and its neighbours, because each link
 * targets whatever GetActiveSelectable returns at that moment.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

using UnityEngine.UI;
using System.Linq;

using CodeStage.AntiCheat.ObscuredTypes;
using BestHTTP;



public class ObjectiveGUI : MonoBehaviour
{
    /// <summary>
    /// The action code identifies this row in every controller call.
    /// </summary>
    string code;
    ActionType actionType;
    int coins;
    int tickets;

    public Text descriptionText;
    public GameObject coinsGameObject;
    public Text coinsText;
    public GameObject ticketGameObject;
    public Text ticketsText;

    public Text progressText;

    public Button collectButton;

    public GameObject doneImage;

    public Button doitButton;

    /// <summary>
    /// Neighbouring rows in list order; prev is null for the first row and next is null for the
    /// last.
    /// </summary>
    ObjectiveGUI prev;
    ObjectiveGUI next;
    Selectable closeButton;
    /// <summary>
    /// The target for left navigation from this row; ObjectiveContent passes its scrollbar here.
    /// </summary>
    Selectable left;

    public void Init(string _code, ActionType _actionType, string _description, string _progress, int _coins, int _tickets, ActionState _ActionState)
    {
        code = _code;
        actionType = _actionType;
        descriptionText.text = _description;
        progressText.text = _progress;

        coinsText.text = _coins.ToString();
        coins = _coins;

        ticketsText.text = _tickets.ToString();
        tickets = _tickets;

        // Only one reward is shown: tickets when there are more than zero, otherwise coins.
        coinsGameObject.SetActive(tickets <= 0);
        ticketGameObject.SetActive(tickets > 0);
        
        switch (_ActionState)
        {
            case ActionState.Todo:
                doneImage.SetActive(false);
                collectButton.gameObject.SetActive(true);
                // These four types need the player to act, so a do-it button replaces the collect
                // button.
                if (actionType == ActionType.VideoAd || 
                    actionType == ActionType.ShareGameFacebook ||
                    actionType == ActionType.InviteFacebookFriends|| 
                    actionType == ActionType.LikeFacebookPage)
                {
                    doitButton.gameObject.SetActive(true);
                    collectButton.gameObject.SetActive(false);
                    Debug.Log("ActionState IsLoggedIn: " + FacebookController.IsLoggedIn()
                        + " actionType:" + actionType);
                    // Share and invite cannot run without a login, so the button stays visible but
                    // disabled.
                    if (!FacebookController.IsLoggedIn() 
                        && (actionType == ActionType.ShareGameFacebook 
                            || actionType == ActionType.InviteFacebookFriends))
                    {
                        doitButton.interactable = false;                         
                    }
                }
                else
                {
                    // Other pending actions show a disabled collect button until the action is
                    // done.
                    doitButton.gameObject.SetActive(false);
                    collectButton.gameObject.SetActive(true);
                    collectButton.interactable = false; 
                }
                break;
            // The action is finished but its reward has not been taken, so collecting is enabled.
            case ActionState.Done:
                doitButton.gameObject.SetActive(false);
                doneImage.SetActive(false);
                collectButton.gameObject.SetActive(true);
                collectButton.interactable = true;
                break;
            case ActionState.Collected:
                doitButton.gameObject.SetActive(false);
                doneImage.SetActive(true);
                collectButton.gameObject.SetActive(false);
                break;
        }
    }
    public void OnDoIt()
    {
        switch (actionType)
        {
            // Loads the Loading scene; nothing on this row changes.
            case ActionType.LoginFacebook:
                SceneManager.LoadScene("Loading");

                break;
            case ActionType.ShareGameFacebook:
                FacebookController.FeedShareGame(FeedShareGameCallback);
                break;
            case ActionType.InviteFacebookFriends:
                FacebookController.FriendsAppRequest(FriendsAppRequestCallback);
                break;
            case ActionType.LikeFacebookPage:
                // The action is marked done straight away. After 5 seconds FeedShareGameCallback
                // enables collecting without checking again. Invoke finds the method by its string
                // name, so renaming that method silently stops this call.
                Singleton<RewardedActionsController>.Instance.SetActionDone(code);
                Invoke("FeedShareGameCallback",5);
                UtilsBingo.OpenURL("https://www.facebook.com/samplegamespage/");
                break;
            case ActionType.VideoAd:
                AdsController.ShowRewardedVideo();
                // After 5 seconds the action state is checked again. If the video has not yet
                // counted as done, only the progress text is refreshed and the do-it button stays.
                Invoke("FriendsAppRequestCallback", 5);
                break;
        }
    }

    /// <summary>
    /// Switches the row to its collectable state and moves focus to the collect button. Relinking
    /// is needed because neighbours still point at the hidden do-it button.
    /// </summary>
    public void FeedShareGameCallback()
    {
        doitButton.gameObject.SetActive(false);
        doneImage.SetActive(false);
        collectButton.gameObject.SetActive(true);
        collectButton.interactable = true;
        collectButton.Select();
        RelinkNavigationElements();

    }
    /// <summary>
    /// Asks the controller to re-evaluate actions and refreshes the progress text. Focus moves to
    /// the collect button only if the state is now Done.
    /// </summary>
    public void FriendsAppRequestCallback()
    {
        Singleton<RewardedActionsController>.Instance.CheckRewardedActions();
        progressText.text = Singleton<RewardedActionsController>.Instance.GetActionProgress(code);
        if (Singleton<RewardedActionsController>.Instance.GetActionState(code)==ActionState.Done) { 
            doitButton.gameObject.SetActive(false);
            doneImage.SetActive(false);
            collectButton.gameObject.SetActive(true);
            collectButton.interactable = true;
            collectButton.Select();
            RelinkNavigationElements();
        }
    }
    public void OnCollect()
    {
        collectButton.gameObject.SetActive(false);
        doneImage.SetActive(true);
        // Focus moves to the done image before relinking, so neither focus nor neighbour links
        // stay on the hidden collect button.
        doneImage.GetComponent<Selectable>().Select();
        RelinkNavigationElements();
        Singleton<RewardedActionsController>.Instance.CollectActionReward(code,coins,tickets);
    }

    /// <summary>
    /// Called once when the row is created. It links this row upward, then has the previous row
    /// point its down link here.
    /// </summary>
    public void SetPrevNavigationElements(
        ObjectiveGUI _prev, Selectable _closeButton, Selectable _left
        )
    {
        prev = _prev;
        closeButton = _closeButton;
        left = _left;
        LinkNavigationElements();
        if (prev != null)
        {
            prev.SetNextNavigationElement(this);
        }
    }
    protected void SetNextNavigationElement(ObjectiveGUI _next)
    {
        next = _next;
        LinkNavigationElements();
    }

    /// <summary>
    /// Rewrites only this row's active control: up goes to the previous row or the close button,
    /// down goes to the next row, and left goes to left.
    /// </summary>
    protected void LinkNavigationElements()
    {
        Selectable current = GetActiveSelectable();
        Navigation fromUp =  current.navigation;
        if (prev == null)
        {
            fromUp.selectOnUp = closeButton;
            Navigation closeButtonNavigation = closeButton.navigation;
            // For the first row, the close button's down link is also pointed at this row.
            closeButtonNavigation.selectOnDown = current;
            closeButton.navigation = closeButtonNavigation;
        }
        else
        {
            fromUp.selectOnUp = prev.GetActiveSelectable();
        }
        if (next == null)
        {
            // The last row's down link points to itself, so pressing down keeps focus in place.
            fromUp.selectOnDown = current;
        }
        else
        {
            fromUp.selectOnDown = next.GetActiveSelectable();
        }
        fromUp.selectOnLeft = left;
        current.navigation = fromUp;
    }
    /// <summary>
    /// Neighbours must be relinked as well, because their up or down links still target this row's
    /// old active control.
    /// </summary>
    protected void RelinkNavigationElements()
    {
        LinkNavigationElements();
        if(prev != null)
        {
            prev.LinkNavigationElements();
        }
        if (next != null)
        {
            next.LinkNavigationElements();
        }
    }
    /// <summary>
    /// Order of preference: the do-it button if shown, then the collect button, otherwise the done
    /// image's Selectable.
    /// </summary>
    Selectable GetActiveSelectable()
    {
        if (doitButton.gameObject.activeSelf)
        {
            return doitButton;
        }
        if (collectButton.gameObject.activeSelf)
        {
            return collectButton;
        }
        return doneImage.GetComponent<Selectable>();
    }
}

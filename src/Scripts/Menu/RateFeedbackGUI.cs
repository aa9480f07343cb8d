using UnityEngine;
using UnityEngine.UI;

public class RateFeedbackGUI : MonoBehaviour
{
    public GameObject m_EnjoyPopup; //Popup Enjoy bingo
    public GameObject m_RatePopup; //Popup inform rate
    public GameObject m_AskForFeedbackPopup; //Popup inform feedback
    public GameObject m_FinalMessagePopup; //Popup inform final message
    public GameObject m_FinalMessageRated; //Popup final message rated
    public GameObject m_FinalMessageNotRated; //Popup final message not rated
    public GameObject m_FinalMessageFeedback; //Popup final message feedback
    public GameObject m_FeedbackPopup; //Prefab contact panel

    private int selectedRate; //Las estrellas seleccionadas

    void Start()
    {
        if (!Singleton<PlayerController>.Instance.Player.tutorial && Singleton<PlayerController>.Instance.AskForRateApp())
        {
            m_EnjoyPopup.SetActive(true);
        }
    }

    /* Inform Popup rate */
    public void OnEnjoyYes()
    {
        m_EnjoyPopup.SetActive(false);
        m_RatePopup.SetActive(true);
        SoundController.Instance.Play_SoundClick();
    }

    public void OnEnjoyNo()
    {
        m_EnjoyPopup.SetActive(false);
        m_AskForFeedbackPopup.SetActive(true);
        SoundController.Instance.Play_SoundClick();
    }

    /* Rate Popup */
    //Called when press the button to yes to rate the bingo in the first popup
    public void OnRateYes()
    {
        this.m_RatePopup.SetActive(false);
        this.m_FinalMessagePopup.SetActive(true);
        this.m_FinalMessageRated.SetActive(true);
        this.m_FinalMessageNotRated.SetActive(false);
        this.m_FinalMessageFeedback.SetActive(false);
        this.RateApp();
        SoundController.Instance.Play_SoundClick();
    }
    //Called when press the button to no to rate the bingo in the first popup
    public void OnRateNo()
    {
        this.m_RatePopup.SetActive(false);
        this.m_FinalMessagePopup.SetActive(true);
        this.m_FinalMessageRated.SetActive(false);
        this.m_FinalMessageNotRated.SetActive(true);
        this.m_FinalMessageFeedback.SetActive(false);
        SoundController.Instance.Play_SoundClick();
    }

    /* Ask for feedback Popup */
    //Called when press the button to yes to give feedback
    public void OnFeedbackYes()
    {
        this.m_AskForFeedbackPopup.SetActive(false);
        this.m_FeedbackPopup.SetActive(true);
        Singleton<PlayerController>.Instance.ChangeAppRated(AppRated.Contact);
        SoundController.Instance.Play_SoundClick();
    }
    //Called when press the button to no to give feedback
    public void OnFeedbackNo()
    {
        this.m_AskForFeedbackPopup.SetActive(false);
        this.m_FinalMessagePopup.SetActive(true);
        Singleton<PlayerController>.Instance.ChangeAppRated(AppRated.DontAskMore);
        this.m_FinalMessageRated.SetActive(false);
        this.m_FinalMessageNotRated.SetActive(false);
        this.m_FinalMessageFeedback.SetActive(true);
        SoundController.Instance.Play_SoundClick();
    }

    /* final popup */
    void RateApp()
    {
        Singleton<PlayerController>.Instance.ChangeAppRated(AppRated.Done);

        Application.OpenURL("market://details?id=com.example.app");

        SoundController.Instance.Play_SoundClick();
        BingoAnalytics.TrackEventRated();
    }
}

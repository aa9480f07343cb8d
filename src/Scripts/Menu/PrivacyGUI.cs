/*
 * Consent popup: OpenPopup copies the player's saved ads and analytics consent into the toggles,
 * shows the popup and focuses the default control; OnAccept saves both toggle values through
 * PlayerController, hides the popup, then runs the stored callback if one was given.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class PrivacyGUI : MonoBehaviour
{
    public GameObject popup;
    public GameObject defaultSelected;
    public Toggle adsConsentToggle;
    public Toggle analyticsConsentToggle;

    private Action callback;

    public void OpenPopup(Action _callback)
    {
        // Only the latest callback is kept, so opening the popup again replaces the earlier one.
        callback = _callback;
        adsConsentToggle.isOn = Singleton<PlayerController>.Instance.Player.gdprAdsConsent;
        analyticsConsentToggle.isOn = Singleton<PlayerController>.Instance.Player.gdprAnalyticsConsent;
        popup.SetActive(true);
        EventSystem.current.SetSelectedGameObject(defaultSelected);
    }

    public void OnAccept()
    {
        Singleton<PlayerController>.Instance.SetGDPRConsents(adsConsentToggle.isOn, analyticsConsentToggle.isOn);
        popup.SetActive(false);
        if (callback != null)
        {
            callback();
        }
    }

    public void OnPrivacyPolicy()
    {
        UtilsBingo.OpenURL(UtilsBingo.GetPrivacyPolicyLink());
    }
}

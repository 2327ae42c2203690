/*
 * Shows the cookie consent notice, opens the privacy policy on request, and records acceptance in
 * PlayerPrefs and on the GameController.
 */
using UnityEngine;
using UnityEngine.UI;

public class CookiesConsentDialogController : GenericDialogController
{
    public const string COOKIES_CONSENT_ACCEPTED = "CCA";
    
    public Text title;
    public Text text;
    public Text buttonAccept;
    public Text buttonMore;

    public DialogsController dc;

    public override void Init()
    {
        base.Init();

        title.text = Texts.CookieConsentTitle;
        text.text = Texts.CookieConsentText;
        buttonAccept.text = Texts.CookieConsentAccept;
        buttonMore.text = Texts.CookieConsentInfo;

        // Esc and outside clicks don't hide this dialog; AcceptAndClose hides it after storing
        // consent.
        IsCloseOnEsc = false;
        IsCloseOnOutsideClick = false;
    }

    public void ShowMoreInfo()
    {
        Application.OpenURL("http://www.dravodex.com/legal/privacy_policy.xhtml");
    }

    public void AcceptAndClose()
    {
        // Saved at once so the flag, value 1 under CCA, survives a quit.
        PlayerPrefs.SetInt(COOKIES_CONSENT_ACCEPTED, 1);
        PlayerPrefs.Save();

        GameObject.FindGameObjectWithTag("GameController").GetComponent<GameController>().IsCookiesConsentAccepted = true;
        dc.HideDialog();
    }
}

using UnityEngine;

/// <summary>
/// Tracks one dialog at a time. Showing another dialog replaces visibleDialog without closing the
/// previous one.
/// </summary>
public class DialogsController : MonoBehaviour
{
    public GenericDialogController dcDialog;
    public GenericDialogController missionDialog;
    public GenericDialogController inGamePauseDialog;
    public GenericDialogController storeDialog;
    public GenericDialogController infoDialog;
    public GenericDialogController continueGameDialog;
    public GenericDialogController gameOverDialog;
    public GenericDialogController exitDialog;
    public GenericDialogController cookiesConsentDialog;
    public GenericDialogController houseAdsInterstitialDialog;

    private GenericDialogController visibleDialog;

    //to workaround the double event with the mouseclick
    private bool isNotJustShown = true;

    public bool IsDialogVisible
    {
        get { return null != visibleDialog; }
    }

    public void Update()
    {
        if (IsDialogVisible)
        { 
            //esc
            if (visibleDialog.IsCloseOnEsc && isNotJustShown && Input.GetKeyDown(KeyCode.Escape))
            {
                HideDialog();
            }
            //mouse click outside the dialog
            else if (visibleDialog.IsCloseOnOutsideClick && isNotJustShown && Input.GetMouseButtonDown(0) && Utils.isNotTouchedOverGUI())
            {
                HideDialog();
            }

            // Cleared on the first Update after ShowDialog, so Esc and an outside click are ignored
            // during that single frame.
            isNotJustShown = true;
        }
    }

    public void ShowDCDialog()
    {
        visibleDialog = dcDialog;
        ShowDialog();
    }

    public void ShowInGamePauseDialog()
    {
        visibleDialog = inGamePauseDialog;
        ShowDialog();
    }

    public void ShowMissionDialog()
    {
        visibleDialog = missionDialog;
        ShowDialog();
    }

    public void ShowStoreDialog()
    {
        visibleDialog = storeDialog;
        ShowDialog();
    }

    public void ShowInfoDialog()
    {
        visibleDialog = infoDialog;
        ShowDialog();
    }

    public void ShowContinueGameDialog()
    {
        visibleDialog = continueGameDialog;
        ShowDialog();
    }

    public void ShowGameOverDialog()
    {
        visibleDialog = gameOverDialog;
        ShowDialog();
    }

    public void ShowExitDialog()
    {
        visibleDialog = exitDialog;
        ShowDialog();
    }

    public void ShowCookiesConsentDialog()
    {
        visibleDialog = cookiesConsentDialog;
        ShowDialog();
    }

    public void ShowHouseAdsInterstitialDialog()
    {
        visibleDialog = houseAdsInterstitialDialog;
        ShowDialog();
    }

    public bool IsHouseAdsInterstitialDialogVisible()
    {
        // Checks the object's active flag rather than visibleDialog, so it can be true even when
        // another dialog is tracked.
        return houseAdsInterstitialDialog.gameObject.activeSelf;
    }

    private void ShowDialog()
    {
        // Init runs before activation, so the texts are filled before the dialog first renders.
        visibleDialog.Init();
        visibleDialog.gameObject.SetActive(true);
        isNotJustShown = false;
    }

    public void HideDialog()
    {
        //for safty
        if (null != visibleDialog)
        {
            GenericDialogController currentlyShowingDialog = visibleDialog;

            visibleDialog.Close();
            
            //this is just if in the close somebody calls ShowSomeDialog(), without this the
            //visible dialog will be set to null and the newly shown one will be hidden
            if (currentlyShowingDialog == visibleDialog)
            {
                visibleDialog = null;
            }
        }
    }
}

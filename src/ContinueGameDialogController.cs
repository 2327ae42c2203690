/*
 * Offers a way to continue a lost run, paid with gems or with a rewarded video, and otherwise
 * sends the game to game over. Init picks the layout from video availability and the gem balance.
 * ContinueWithGems, or a finished ad noticed in Update, leads to ContinueGame, which sets
 * shouldContinueGame before hiding the dialog. Hiding calls Close, which checks that flag to
 * choose between resuming and game over.
 */
using UnityEngine;
using UnityEngine.UI;


public class ContinueGameDialogController : GenericDialogController
{
    public GameObject continueWithBoth;
    public GameObject continueWithGems;
    public GameObject continueWithVideo;
    public Text titeText;
    public Text descriptionTexT;
    public Text gemsCountText1;
    public Text gemsCountText2;

    private GameController gc;
    private CurrencyController cc;
    private RewardedVideoAdsController rvac;

    /// <summary>
    /// Set only by ContinueGame, just before the dialog is hidden; Init resets it each time the
    /// dialog opens.
    /// </summary>
    private bool shouldContinueGame = false;
    /// <summary>
    /// True while an ad started by ContinueWithVideo is awaited; Update polls the ads controller
    /// only then.
    /// </summary>
    private bool isInVideoPlaying = false;

    public void ContinueWithGems()
    {
        ContinueGame(true);
    }

    public void ContinueWithVideo()
    {
        rvac.PlayVideoAd();
        isInVideoPlaying = true;
    }

    private void ContinueGame(bool withGems)
    {
        // A watched video continues for free. With gems, the gems are logged as spent and the run
        // resumes only when the debit succeeds. Otherwise the dialog just closes, and Close goes to
        // game over because shouldContinueGame is still false.
        if (!withGems || cc.DebitAmmount(DebitableItem.DebitalbeItemType.GEMS, gc.GetGemsToContinue()))
        {
            if (withGems)
            {
                gc.GetTrackingEngine().GemsSpend(gc.GetGemsToContinue());
            }

            // Must be set before HideDialog, since HideDialog calls Close, and Close would
            // otherwise go to game over.
            shouldContinueGame = true;

            gc.dialogsController.HideDialog();

            gc.ContinueGame();
        }
        else
        {
            gc.dialogsController.HideDialog();
        }
    }

    public void Update()
    {
        if (isInVideoPlaying && !rvac.IsVideoPlaying())
        {
            // A fully watched ad continues the game without gems. A skipped ad closes the dialog,
            // which leads to game over.
            if (rvac.IsVideoFullyWatched())
            {
                ContinueGame(false);
            }
            else
            {
                Close();
            }
        }
    }

    public override void Init()
    {
        base.Init();

        shouldContinueGame = false;

        isInVideoPlaying = false;

        // The lookups run on the first Init only and are reused on later shows.
        if (null == gc)
        {
            gc = GameObject.FindGameObjectWithTag("GameController").GetComponent<GameController>();
            cc = gc.GetCurrencyController();
            rvac = GameObject.FindGameObjectWithTag("GameController").GetComponent<RewardedVideoAdsController>();
        }

        titeText.text = Texts.ContinueGameTitle;

        int balance = cc.Balance(DebitableItem.DebitalbeItemType.GEMS);
        gemsCountText1.text = gc.GetGemsToContinue().ToString();
        gemsCountText2.text = gc.GetGemsToContinue().ToString();

        // With video available, the gems-only layout is hidden. For example, cost 5 and balance 3
        // show the video-only layout with the video text, while a balance of 5 or more shows the
        // layout offering both. Without video, only the gems layout shows.
        if (gc.CanContinueWithVideo())
        {
            continueWithGems.SetActive(false);
            if (gc.GetGemsToContinue() > balance)
            {
                descriptionTexT.text = Texts.ContinueGameVideo;
            }
            else
            {
                descriptionTexT.text = Texts.ContinueGameBoth;
            }
            continueWithVideo.SetActive(gc.GetGemsToContinue() > balance);
            continueWithBoth.SetActive(gc.GetGemsToContinue() <= balance);
        }
        else
        {
            descriptionTexT.text = Texts.ContinueGameGems;
            continueWithBoth.SetActive(false);
            continueWithGems.SetActive(true);
            continueWithVideo.SetActive(false);
        }
    }

    public override void Close()
    {
        base.Close();

        if (!shouldContinueGame)
        {
            gc.GoToInGameOver();
        }
    }
}

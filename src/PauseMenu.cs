/*
 * Draws a bar of round icon buttons along the bottom of the screen with OnGUI, and slides it out
 * of view whenever the game leaves the main menu or cookie consent is pending. Init sizes
 * everything from the screen height, either once or on every OnGUI call when isScalable is set.
 * Each OnGUI call moves the bar toward its shown or hidden position, then lays the buttons out
 * left to right by a fixed step. Leaderboard, store and info buttons are added only while the
 * score is zero. The buttons open dialogs or toggle audio through components on the same
 * GameObject.
 */
using UnityEngine;

public class PauseMenu : MonoBehaviour {

    /// <summary>
    /// When true, layout and connectivity are recomputed on every OnGUI call, so screen size
    /// changes are picked up; otherwise they are computed once.
    /// </summary>
    public bool isScalable = false;
	public DialogsController dialogsController;
    public Texture bg;
    public Texture distorsion;

    public Texture soundIcon;
    public Texture soundOffIcon;

    public Texture musicIcon;
    public Texture musicOffIcon;

    public Texture leaderboardIcon;
    public Texture infoIcon;
    public Texture fbIcon;
    public Texture storeIcon;
    public Texture dailyChallengeIcon;
    public Texture missionIcon;

    bool isNotInit = true;
    public Texture circle;

    Rect bgRect;
    Rect distUVRect;
    Rect buttonRect;
    Rect circleRect = new Rect();
    float fx;
    float lbx;
    float dx;

    /// <summary>
    /// The fraction of the slide distance moved per second; 3 makes a full slide take a third of a
    /// second.
    /// </summary>
    private float hideSpeed = 3f;
    private bool hasInternetConnection = true;
    
    // For bg hiding/showing
    private bool isHiding = false;
    /// <summary>
    /// Hidden and shown y positions of the background and of the buttons. Out minus in is one bar
    /// height for both pairs, so the same delta moves them together.
    /// </summary>
    private float outyr;
    private float outyb;
    private float inyr;
    private float inyb;

    GameController gc;
    AudioManager am;
	LeaderboardController lc;
	
	/// <summary>
	/// gc, am and lc come from this GameObject, and OnGUI dereferences gc on every call.
	/// </summary>
	public void Start () {
		gc = GetComponent<GameController>();
	    am = GetComponent<AudioManager>();
		lc = GetComponent<LeaderboardController>();
	}
	
	public void OnGUI () {
        if (isNotInit || isScalable)
        {
            isNotInit = false;
            Init();
        }

        UpdateHiding();

        // The slide distance equals one bar height: on a 1000-pixel screen it is 100, so each
        // repaint moves deltaTime * 300 pixels.
        float d = outyr - inyr;

        float yr = bgRect.y;
        float yb = buttonRect.y;
        // OnGUI runs for several events a frame; the slide moves only at the repaint.
        float delta = Event.current.type == EventType.Repaint ? Time.deltaTime * hideSpeed * d : 0f;

        if (isHiding)
        {
            yr += delta;
            yb += delta;

            // Clamping stops the bar at its hidden or shown position instead of overshooting it.
            if (yr > outyr) yr = outyr;
            if (yb > outyb) yb = outyb;
        }
        else
        {
            yr -= delta;
            yb -= delta;

            if (yr < inyr) yr = inyr;
            if (yb < inyb) yb = inyb;
        }

        bgRect.y = yr;
		GUI.DrawTexture(bgRect,bg);
        GUI.DrawTextureWithTexCoords(bgRect, distorsion, distUVRect);

        // Every button shares this y, so the whole row slides with the background.
        buttonRect.y = yb;

        // Set up the left icon button
        buttonRect.x = fx;
		SoundButton(buttonRect);

        // Set up the second icon button
        buttonRect.x += dx;
		MusicButton(buttonRect);

        // Set up the third icon button
        buttonRect.x += dx;
        DailyChallengeButton(buttonRect);

        // Set up the fourth icon button
        buttonRect.x += dx;
		MissionButton(buttonRect);

        // Extra buttons appear only while the score is zero. Without internet at the last Init,
        // the store button takes the leaderboard's slot.
        if (0 == gc.GetScore())
        {
            buttonRect.x += dx;

            if (hasInternetConnection)
            {
                LeaderboardButton(buttonRect);
                buttonRect.x += dx;
            }
            StoreButton(buttonRect);

            // The info button is pinned to the right edge rather than continuing the row.
            buttonRect.x = lbx;
            InfoButton(buttonRect);
        }
	}

    /// <summary>
    /// Returns the bar height, which stays 0 until the first OnGUI call has run Init.
    /// </summary>
    public float MenuHeight()
    {
        return bgRect.height;
    }

    void UpdateHiding()
    {
        // Re-evaluated on every OnGUI call: the bar hides outside the main menu or while cookie
        // consent is not accepted.
        isHiding = (gc.State != GameController.GameState.InMainMenu || !gc.IsCookiesConsentAccepted);
    }

    void DrawCircle(Rect rect)
    {
        // The circle extends 10% of the button width on each side, so a 60-pixel button gets a
        // 72-pixel circle offset by 6.
        float m = rect.width * 0.1f;
        circleRect.x = rect.x - m;
        circleRect.y = rect.y - m;
        circleRect.width = rect.width + m + m;
        circleRect.height = rect.height + m + m;
        
        GUI.DrawTexture(circleRect,circle);
    }

    void SoundButton(Rect r)
    {
        DrawCircle(r);
        if (gc.Settings.IsSoundOn)
        {
            GUI.DrawTexture(r, soundIcon);
        }
        else
        {
            GUI.DrawTexture(r, soundOffIcon);
        }
        // An unstyled button over the icon gives an invisible click area; the icon drawn above
        // shows the setting as it was before this click.
        if (GUI.Button(r, "", GUIStyle.none))
        {
            am.TurnSoundOn(!gc.Settings.IsSoundOn);
            am.PlayButtonPressed();
        }
    }
	
	void MusicButton(Rect r)
	{
        DrawCircle(r);
		if (gc.Settings.IsMusicOn)
		{
            GUI.DrawTexture(r, musicIcon);
		}
		else
		{
            GUI.DrawTexture(r, musicOffIcon);
		}
        if (GUI.Button(r, "", GUIStyle.none))
        {
            am.TurnMusicOn(!gc.Settings.IsMusicOn);
            am.PlayButtonPressed();
        }
	}

    void DailyChallengeButton(Rect r)
    {
        DrawCircle(r);
        GUI.DrawTexture(r, dailyChallengeIcon);
        if (GUI.Button(r, "", GUIStyle.none))
        {
            dialogsController.ShowDCDialog();
			am.PlayButtonPressed();
        }
    }

    void MissionButton(Rect r)
    {
        DrawCircle(r);
        GUI.DrawTexture(r, missionIcon);
        if (GUI.Button(r, "", GUIStyle.none))
        {
            dialogsController.ShowMissionDialog();
            am.PlayButtonPressed();
        }
    }

    void LeaderboardButton(Rect r)
	{
        DrawCircle(r);
        GUI.DrawTexture(r, leaderboardIcon);
        if (GUI.Button(r, "", GUIStyle.none))
		{
			lc.ShowTheLeaderboard();
            am.PlayButtonPressed();
        }
	}
	
	void StoreButton(Rect r)
	{
        DrawCircle(r);
        GUI.DrawTexture(r, storeIcon);
        if (GUI.Button(r, "", GUIStyle.none))
        {
			dialogsController.ShowStoreDialog();
            am.PlayButtonPressed();
        }
	}

	void FBButton(Rect r)
	{
	    GUI.DrawTexture(r,fbIcon);
        if (GUI.Button(r, "", GUIStyle.none))
       {
           print("fb button");
           am.PlayButtonPressed();
       }
	}

	void InfoButton(Rect r)
	{
        DrawCircle(r);
        GUI.DrawTexture(r,infoIcon);
        if (GUI.Button(r, "", GUIStyle.none))
        {
			dialogsController.ShowInfoDialog();
            am.PlayButtonPressed();
        }
	}

    void Init()
    {
        // How far the bar has slid from its shown place; 0 at the first Init.
        float slid = bgRect.y - inyr;

        // Connectivity is sampled only here, so without isScalable it is read once for the whole
        // session.
        hasInternetConnection = Utils.IsInternetReachable();

        // On a 1000-pixel screen: bar 100, button 60, margin 20, right margin 15; the shown bar
        // sits at 900, the buttons at 920, and the step dx is 76.
        float bH = (float)Screen.height / 10;
        float b = bH * 0.6f;
        float m = bH * 0.2f;
        float ym = bH * 0.15f;
        float y = Screen.height - bH;

        // init stuff for slidings
        outyr = Screen.height;
        outyb = Screen.height + m;

        inyr = Screen.height - bH;
        inyb = (Screen.height -bH) + m;
        
        // Adding slid keeps the current slide progress when Init reruns mid-animation.
        bgRect = new Rect(0, y + slid, Screen.width, bH);
        // The u range is width/height, so one texture width spans one bar height along the bar.
        distUVRect = new Rect(0, 0, (bgRect.width / bgRect.height), 1);
        buttonRect = new Rect(m, inyb + slid, b, b);
        dx = b + m * 0.8f;
        fx = buttonRect.x;
        // Right-aligned x for the info button: a margin plus the button width in from the right
        // edge.
        lbx = Screen.width - ym - b;
    }
}

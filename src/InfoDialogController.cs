using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Credits screen, filled from Texts each time it is shown.
/// </summary>
public class InfoDialogController : GenericDialogController
{
    public Text titleText;
    public Text copyrightText;
    public Text graphicDesignText;
    public Text musicByText;
    public Text soundByText;

    public override void Init()
    {
        base.Init();

        titleText.text = Texts.InfoTitle;
        copyrightText.text = Texts.Copyright;
        graphicDesignText.text = Texts.GraphicsBy;
        musicByText.text = Texts.MusicBy;
        soundByText.text = Texts.SoundBy;
    }
}

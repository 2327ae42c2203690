using System;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// One launch of the game through play's scene and commands, with its own data folder unless a
/// later launch reuses an earlier one's.
/// </summary>
public class Launch
{
    public readonly string DataDir;
    public readonly GameController gc;
    private StringWriter output;

    public Launch(string dataDir = null, bool accept = true, int seed = 3)
    {
        DataDir = dataDir ?? Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
        Environment.SetEnvironmentVariable("GAME_DATA_DIR", DataDir);
        // Statics outlive a scene in one test process; a real launch starts them fresh.
        BoxLineController.emptyBox = null;
        typeof(BoxController).GetField("cache", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
        UnityEngine.Random.InitState(seed);
        output = new StringWriter();
        Console.SetOut(output);
        gc = Scene.Build();
        Host.Frame();
        if (accept)
        {
            Run("click AcceptAndClose", "wait 0.5");
        }
    }

    /// <summary>
    /// What the game printed since the last call.
    /// </summary>
    public string Output()
    {
        string s = output.ToString();
        output.GetStringBuilder().Clear();
        return s;
    }

    public void Run(params string[] commands)
    {
        foreach (string c in commands)
        {
            Commands.Run(c);
        }
    }

    public static T Private<T>(object o, string name)
    {
        return (T)o.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(o);
    }

    public T Get<T>() where T : class
    {
        return Host.Objects.Select(o => o.GetComponent<T>()).First(c => null != c);
    }

    public GameObject Obj(string name)
    {
        return Host.Objects.First(o => o.name == name);
    }

    /// <summary>
    /// The text of the active Text object of that name.
    /// </summary>
    public string Text(string name)
    {
        return Host.Objects.Where(o => o.name == name && o.activeInHierarchy).Select(o => o.GetComponent<Text>().text).FirstOrDefault();
    }

    public LinesController Lines
    {
        get { return Private<LinesController>(gc, "lc"); }
    }

    public CurrencyController Currency
    {
        get { return gc.GetCurrencyController(); }
    }

    /// <summary>
    /// The box that a jump to the right from the player's box lands on.
    /// </summary>
    public BoxController RightTarget()
    {
        BoxLineController line = Lines.GetLineAt(Lines.PlayerOnLine);
        return Lines.GetLineAt(Lines.PlayerOnLine + 1).GetBoxAt(line.IsEven ? Lines.PlayerOnPos : Lines.PlayerOnPos + 1);
    }

    public BoxController LeftTarget()
    {
        BoxLineController line = Lines.GetLineAt(Lines.PlayerOnLine);
        return Lines.GetLineAt(Lines.PlayerOnLine + 1).GetBoxAt(line.IsEven ? Lines.PlayerOnPos - 1 : Lines.PlayerOnPos);
    }

    public GameObject Take(string tag)
    {
        return gc.GetCache().GetObject(tag);
    }

    /// <summary>
    /// Runs frames until the condition holds, giving the background requests real time.
    /// </summary>
    public void WaitFor(Func<bool> condition)
    {
        for (int i = 0; i < 300 && !condition(); i++)
        {
            Run("wait 0.05");
            System.Threading.Thread.Sleep(10);
        }
        Assert.True(condition());
    }

    /// <summary>
    /// Jumps right, then waits until the jump has landed.
    /// </summary>
    public void JumpRight()
    {
        Run("right", "wait 0.25");
    }

    /// <summary>
    /// Jumps right onto a letter of the day's word.
    /// </summary>
    public void CollectLetter()
    {
        GameObject letter = Take("CHAR");
        letter.GetComponent<InGameCharController>().SetChar(gc.GetCharsController().GetNextChar());
        RightTarget().Collectable = letter;
        JumpRight();
    }

    /// <summary>
    /// Stays idle until the crumbling bottom row takes the player and the dying time is over.
    /// </summary>
    public void DieByWaiting()
    {
        JumpRight();
        Run("wait 6");
    }
}

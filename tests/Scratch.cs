using System;
using System.Reflection;
using UnityEngine;
using Xunit;
public class Scratch
{
    [Fact]
    public void Bot()
    {
        Environment.SetEnvironmentVariable("GAME_DATA_DIR", "/tmp/scratch/data" + DateTime.Now.Ticks);
        UnityEngine.Random.InitState(7);
        BoxLineController.emptyBox = null;
        typeof(BoxController).GetField("cache", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
        GameController gc = Scene.Build();
        Host.Frame();
        Commands.Run("click AcceptAndClose");
        Commands.Run("key c"); Commands.Run("key c");
        var lcf = typeof(GameController).GetField("lc", BindingFlags.NonPublic | BindingFlags.Instance);
        int runs = 0, maxPos = 0;
        for (int step = 0; step < 20000 && runs < 6; step++)
        {
            if (gc.State == GameController.GameState.InMainMenu || gc.State == GameController.GameState.InGame)
            {
                var lc = (LinesController)lcf.GetValue(gc);
                var line = lc.GetLineAt(lc.PlayerOnLine);
                int p = lc.PlayerOnPos;
                int l = line.IsEven ? p - 1 : p, r = line.IsEven ? p : p + 1;
                var next = lc.GetLineAt(lc.PlayerOnLine + 1);
                bool okL = l >= 0 && l < next.BoxCount() && !next.GetBoxAt(l).isFallTrough && !next.GetBoxAt(l).HasStaticEnemy();
                bool okR = r >= 0 && r < next.BoxCount() && !next.GetBoxAt(r).isFallTrough && !next.GetBoxAt(r).HasStaticEnemy();
                Commands.Run(okL && (!okR || UnityEngine.Random.value < 0.5f) ? "left" : "right");
                Commands.Wait(0.25f);
                maxPos = Math.Max(maxPos, gc.GetCurrentJumpPos());
            }
            else if (gc.State == GameController.GameState.InContinueGame)
            {
                Commands.Run(runs % 2 == 0 ? "click ContinueWithGems" : "click Close");
                if (gc.State == GameController.GameState.InContinueGame) Commands.Run("click Close");
                runs++;
            }
            else if (gc.State == GameController.GameState.InGameOver)
            {
                Commands.Run("wait 0.1");
                Commands.Run("click PlayAgain");
            }
            else Commands.Run("wait 0.1");
        }
        Console.WriteLine("runs " + runs + " max " + maxPos + " errors " + Host.Errors.Count); foreach (var e in Host.Errors) Console.WriteLine("ERR " + e.GetType().Name + " " + e.Message + " " + e.StackTrace.Split((char)10)[1]);
    }
}

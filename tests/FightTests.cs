/*
 * Drives the fight controls and the results screen and checks the statistics, stored preferences,
 * leaderboard scores and scene requests they produce. The constructor wipes PlayerPrefs and
 * LevelManager's static fields and lays out the fight scene again, so no test sees another test's
 * results. Results() sets the sound preference and the winner before opening the results screen,
 * so its start-up logic reads them. Time-driven behaviour such as the staged stats and the
 * countdown is advanced with Program.Frames.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>The fight's controls and the results screen with its buttons, in the example's layout of both scenes.</summary>
public class FightTests
{
    readonly MovementInterfaz controls;

    public FightTests()
    {
        PlayerPrefs.DeleteAll();
        // Each field is set with a null target, so all of them are static. Strings become null,
        // and every other type gets a fresh instance, which is zero for numbers.
        foreach (var field in typeof(LevelManager).GetFields())
            field.SetValue(null, field.FieldType == typeof(string) ? null : Activator.CreateInstance(field.FieldType));
        SceneManager.requested = null;
        controls = Program.LayOutFight();
    }

    static GUIResult1 Results(string winner, int sonido = 0)
    {
        PlayerPrefs.SetInt("Sonido", sonido);
        LevelManager.winner = winner;
        return Program.OpenResults();
    }

    /// <summary>
    /// Reads coins, the continue cost (10 when unset) and the requested scene in one tuple.
    /// </summary>
    static (int, int, string) CoinsCostScene() => (PlayerPrefs.GetInt("Dinero"), PlayerPrefs.GetInt("Continues", 10), SceneManager.requested);

    [Fact]
    public void ControlsMoveThePlayerAndCountTheHits()
    {
        controls.derecha();
        // A straight punch counts a hit but not a successful one.
        Assert.Equal((1, 0), (LevelManager.playerTotalHits, LevelManager.playerSuccessfulHits));
        controls.JoystickMove(new Vector2(0f, 1f));
        Program.Frames(0.5f);
        controls.JoystickMoveEnd();
        Program.Frames(0.5f);
        // After half a second of pushing up and half a second released, z sits at 1 to 3 decimals,
        // so the player stops when the stick is let go.
        Assert.Equal(1f, controls.pm.transform.position.z, 3);
        controls.ganchoderecha();
        controls.bloqueo();
        controls.izquierda();
        controls.desbloqueo();
        controls.ganchoizquierda();
        // Effectivity is a whole percentage: 2 of 3 hits gives 66.
        Assert.Equal((3, 2, 66), (LevelManager.playerTotalHits, LevelManager.playerSuccessfulHits, LevelManager.playerEffectivity));
    }

    [Fact]
    public void WinPaysScoresAndShowsTheStatsOneByOne()
    {
        LevelManager.isKnockOut = true;
        LevelManager.playerTotalHits = 4;
        var result = Results("Player");
        Assert.True(GameObject.Find("Music").GetComponent<AudioSource>().isPlaying);
        Assert.Null(GameObject.Find("Player"));
        Assert.Equal(("YOU WIN", Color.green), (result.winner.text, result.winner.GetComponent<Outline>().effectColor));
        // A win sets the level to 1 and pays 10 coins, and the leaderboard's last score is 2.
        Assert.Equal((1, 10), (PlayerPrefs.GetInt("level"), PlayerPrefs.GetInt("Dinero")));
        Assert.Equal(2, Social.scores["levels"].Last());
        Assert.True(result.panelReward.activeSelf);

        // After 0.55 s only the first stat line has appeared. The seventh line and the next button
        // need 3.5 s more.
        Program.Frames(0.55f);
        Assert.Equal(("Player Total Hits: 4", ""), (result.txt1.text, result.txt2.text));
        Program.Frames(3.5f);
        Assert.Equal("WINNER: Kid Dynamo by Knockout!", result.txt7.text);
        Assert.True(result.botnext.activeSelf);
    }

    [Fact]
    public void LossCountsDownWithSpokenNumbersToGameOver()
    {
        PlayerPrefs.SetInt("Continues", 40);
        PlayerPrefs.SetInt("level", 3);
        var result = Results("PC AI");
        Assert.Equal(("YOU LOSE", "CONTINUE 40"), (result.winner.text, result.txtCosteContinue.text));
        Assert.True(result.panelContinue.activeSelf);
        var spoken = new List<string>();
        // Records each clip name once, when it starts playing, so the list holds the countdown
        // order.
        Program.Frames(12f, () =>
        {
            if (result.audio.isPlaying && spoken.LastOrDefault() != result.audio.clip.name)
                spoken.Add(result.audio.clip.name);
        });
        // The numbers from 10 down to 0 are spoken over 12 seconds.
        Assert.Equal(Enumerable.Range(0, 11).Reverse().Select(n => "number_" + n), spoken);
        Assert.Equal(("GAME OVER", "WINNER: Iron Mike by Points!"), (result.txtCountContinue.text, result.txt7.text));
        // Game over resets the level to 0 and the continue cost to 10.
        Assert.Equal((0, 10), (PlayerPrefs.GetInt("level"), PlayerPrefs.GetInt("Continues")));
        Assert.False(result.botContinue.activeSelf);
    }

    [Fact]
    public void SonidoTurnsTheMusicAndTheCountdownOff()
    {
        var result = Results("PC AI", sonido: 1);
        Assert.False(GameObject.Find("Music").GetComponent<AudioSource>().enabled);
        Program.Frames(1f);
        // With Sonido set to 1 the countdown text still shows 10 after one second, but nothing is
        // played.
        Assert.Equal("10", result.txtCountContinue.text);
        Assert.False(result.audio.isPlaying);
    }

    [Fact]
    public void RewardRaisesOneOfTheFourStatsEachPress()
    {
        var result = Results("Player");
        // A fixed seed makes the sequence of stats that the presses raise repeatable.
        UnityEngine.Random.InitState(7);
        for (int press = 1; press <= 10; press++)
        {
            result.Premio();
            // Each press adds 20 life, 2 stamina, 10 strength or 10 speed, so the stats divided by
            // those steps add up to the press count.
            Assert.Equal(press, PlayerPrefs.GetInt("lifePlayer") / 20 + (int)PlayerPrefs.GetFloat("staminaPlayer") / 2
                + (int)PlayerPrefs.GetFloat("fuerzaPlayer") / 10 + (int)PlayerPrefs.GetFloat("velocidadPlayer") / 10);
        }
        Assert.Contains(result.imgPremio.sprite, result.skillsImgs);
        Assert.True(result.txtPremio.gameObject.activeSelf);
        Assert.False(result.botReward.activeSelf);
    }

    [Fact]
    public void ContinuePaysAndDoublesTheCostOnlyWhenCoinsSuffice()
    {
        PlayerPrefs.SetInt("Dinero", 5);
        var result = Results("PC AI");
        // Five coins do not cover a cost of 10, so coins, cost, scene and panel are left
        // unchanged.
        result.Continue();
        Assert.Equal((5, 10, null), CoinsCostScene());
        Assert.True(result.panelContinue.activeSelf);

        PlayerPrefs.SetInt("Dinero", 35);
        result.Continue();
        // With 35 coins, 10 are paid, the cost doubles to 20 and the loading scene is requested.
        Assert.Equal((25, 20, "LoadingScene"), CoinsCostScene());
        Assert.Equal("MiBoxer", PlayerPrefs.GetString("NextScene"));
        Assert.False(result.panelContinue.activeSelf);
    }

    [Fact]
    public void NavigationGoesToTheMenuOrTheNextFight()
    {
        var result = Results("Player");
        Program.Escape();
        // Escape after a win keeps the level and goes to the menu.
        Assert.Equal((1, "PanInicio"), (PlayerPrefs.GetInt("level"), SceneManager.requested));
        foreach (var button in new Action[] { result.Siguiente, result.nextBoton })
        {
            // Clearing NextScene first shows that each button sets it again.
            PlayerPrefs.SetString("NextScene", "");
            button();
            Assert.Equal(("LoadingScene", "MiBoxer"), (SceneManager.requested, PlayerPrefs.GetString("NextScene")));
        }

        Program.LayOutFight();
        PlayerPrefs.SetInt("Continues", 20);
        Results("PC AI").menuBoton();
        // Going to the menu after a loss resets the level to 0 and the continue cost to 10.
        Assert.Equal((0, 10, "PanInicio"), (PlayerPrefs.GetInt("level"), PlayerPrefs.GetInt("Continues"), SceneManager.requested));
    }
}

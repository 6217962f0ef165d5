/*
 * Plays whole games through Scene commands and frames and checks the texts, button flags, timers
 * and time scale that result. xUnit builds a new GameTests for each test, so every test starts
 * from a fresh, already started Scene. Most tests begin with "pause" because a new game is
 * expected to start paused. Grain and other counts are read back from the UI texts, and waits are
 * sized in whole 0.1 s frames around each timer's deadline.
 */
using System;
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// Time.timeScale is static, so scenes must not run side by side.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class GameTests
{
    private readonly Scene _scene = new Scene();

    public GameTests()
    {
        _scene.Start();
    }

    private GameEngine Engine => _scene.GameEngine;

    private float Grain => Count(Engine.WithCountText);

    private static float Count(Text text)
    {
        // Keeps the part before any '/', so '4/50' reads as 4 and a plain count such as '-1' as
        // itself.
        return float.Parse(text.text.Split('/')[0], CultureInfo.InvariantCulture);
    }

    private void Run(params string[] commands)
    {
        foreach (string command in commands)
        {
            _scene.Command(command);
        }
    }

    /// <summary>
    /// Runs at least one frame and stops as soon as done holds; after 3000 frames, 300 s at full
    /// speed, the assertion fails instead of looping on.
    /// </summary>
    private void FrameUntil(Func<bool> done)
    {
        int frame = 0;
        do
        {
            _scene.Frame();
        } while (!done() && ++frame < 3000);
        Assert.True(done());
    }

    /// <summary>
    /// Returns only the grain change across the frame in which timer.Tick turns true, so changes
    /// from earlier frames do not count.
    /// </summary>
    private float GrainChangeAt(ImageTimer timer)
    {
        float before;
        do
        {
            before = Grain;
            _scene.Frame();
        } while (!timer.Tick);
        return Grain - before;
    }

    // Leaves one farmer, one warrior and 2 grain at about 36 s.
    private void HireOneWarrior()
    {
        // 'pause' sets time running and 30.5 s is 305 frames; the 5.5 s wait outlasts the 5 s hire
        // that the warrior test checks.
        Run("pause", "wait 30.5", "warrior", "wait 5.5");
        Assert.Equal("1", Engine.WarriorsCountText.text);
    }

    private void Lose()
    {
        HireOneWarrior();
        FrameUntil(() => Engine.EndGamePanel.activeSelf);
    }

    [Fact]
    public void HiringAFarmerSpendsGrainAtTheClickAndTheFarmerArrivesAfterThreeSeconds()
    {
        Run("pause", "wait 10.5", "farmer");
        Assert.Equal("4/50", Engine.WithCountText.text);
        Assert.False(Engine.FarmerButton.interactable);
        Run("wait 10");
        Assert.True(Engine.FarmerButton.interactable);
        Run("farmer");
        Assert.Equal("3/50", Engine.WithCountText.text);
        Assert.False(Engine.FarmerButton.interactable);
        // The click command already ran one frame, so after 2.8 s more the hire is 2.9 s old and
        // after 0.3 s more 3.2 s: the farmer must arrive in between.
        Run("wait 2.8");
        Assert.Equal("2", Engine.FarmersCountText.text);
        Run("wait 0.3");
        Assert.Equal("3", Engine.FarmersCountText.text);
        Assert.False(Engine.FarmerButton.interactable);
    }

    [Fact]
    public void HiringAWarriorSpendsGrainAndAFarmerAndNeedsTwoFarmers()
    {
        Run("pause", "wait 30.5");
        Assert.True(Engine.WarriorButton.interactable);
        Run("warrior");
        Assert.Equal("2/50", Engine.WithCountText.text);
        Assert.Equal("1", Engine.FarmersCountText.text);
        Assert.False(Engine.WarriorButton.interactable);
        // Same framing as the farmer test: 4.9 s after the click no warrior yet, 5.2 s one.
        Run("wait 4.8");
        Assert.Equal("0", Engine.WarriorsCountText.text);
        Run("wait 0.3");
        Assert.Equal("1", Engine.WarriorsCountText.text);
        // One farmer is left, so the button must stay off even with 10 grain in store.
        FrameUntil(() => Grain >= 10);
        Assert.False(Engine.WarriorButton.interactable);
    }

    [Fact]
    public void HarvestAddsTwoGrainPerFarmerAndEatingTakesOnePerWarrior()
    {
        Run("pause");
        // Two farmers at the start: 4 grain per harvest, and nothing eaten without warriors.
        Assert.Equal(4f, GrainChangeAt(_scene.HarvestTimer));
        Assert.Equal(0f, GrainChangeAt(_scene.EatingTimer));
        Run("wait 15.5", "warrior", "wait 5.5");
        // With one farmer and one warrior: +2 at harvest, -1 at eating.
        Assert.Equal(2f, GrainChangeAt(_scene.HarvestTimer));
        Assert.Equal(-1f, GrainChangeAt(_scene.EatingTimer));
    }

    [Fact]
    public void RaidsFightFromTheThirdWaveAndTheEnemiesGrowAfterEachBattle()
    {
        HireOneWarrior();
        for (int wave = 1; wave <= 4; wave++)
        {
            float warriors = Count(Engine.WarriorsCountText);
            float enemies = Count(Engine.EnemiesCountText);
            FrameUntil(() => _scene.WaveTimer.Tick);
            // Counts are taken before the wave ticks; from wave 3 warriors lose one per enemy and
            // enemies grow by 1 or 2, while earlier waves change neither.
            bool battle = wave >= 3;
            Assert.Equal(wave.ToString(), Engine.CurrentWave.text);
            Assert.Equal(battle ? warriors - enemies : warriors, Count(Engine.WarriorsCountText));
            Assert.InRange(Count(Engine.EnemiesCountText) - enemies, battle ? 1 : 0, battle ? 2 : 0);
        }
    }

    [Fact]
    public void EnoughGrainAtAHarvestWinsShowsTheStatisticsAndPauses()
    {
        Run("pause", "wait 20.5", "farmer");
        FrameUntil(() => Engine.EndGamePanel.activeSelf);
        Assert.Equal("ВЫ ВЫИГРАЛИ!", Engine.ResultTextGame.text);
        Assert.True(Grain >= 50);
        Assert.Contains("Собрали 56 зерна\nНаняли 3 фермеров\nНаняли 0 воинов", Engine.StatisticText.text);
        Assert.Equal(0f, Time.timeScale);
    }

    [Fact]
    public void AWinningHarvestAndABattleInOneFrameEndTheGameOnce()
    {
        Scene scene = new Scene();
        // Settings are changed between construction and Start; the 70 s wait must cover the 60 s
        // harvest while the wave text still reads 1.
        scene.HarvestTimer.MaxTimeRound = 60f;
        scene.GameEngine.SkipCycle = 1;
        scene.GameEngine.VictoryCondition = 4f;
        scene.Start();
        scene.Command("pause");
        scene.Command("wait 70");
        Assert.Equal("1", scene.GameEngine.CurrentWave.text);
        Assert.Equal("ВЫ ВЫИГРАЛИ!", scene.GameEngine.ResultTextGame.text);
        Assert.Equal(0f, Time.timeScale);
    }

    [Fact]
    public void WarriorsBelowZeroAfterABattleLose()
    {
        Lose();
        Assert.Equal("ВЫ ПРОИГРАЛИ!", Engine.ResultTextGame.text);
        Assert.True(Count(Engine.WarriorsCountText) < 0);
    }

    [Fact]
    public void RestartBeginsWithOneFarmerAndRunsTheGame()
    {
        Lose();
        Run("restart");
        Assert.Equal("1", Engine.FarmersCountText.text);
        Assert.Equal("0/50", Engine.WithCountText.text);
        Assert.Equal("0", Engine.WarriorsCountText.text);
        Assert.Equal("0", Engine.EnemiesCountText.text);
        Assert.Equal("0", Engine.CurrentWave.text);
        Assert.False(Engine.EndGamePanel.activeSelf);
        // A restart is expected to leave time running, unlike a finished game.
        Assert.Equal(1f, Time.timeScale);
    }

    [Fact]
    public void TheGameStartsPausedAndPauseTogglesTimeAndMusic()
    {
        // Without 'pause' first, 20 s of frames bring no grain and no music, since a new game
        // starts paused.
        Run("wait 20");
        Assert.Equal("0/50", Engine.WithCountText.text);
        Assert.False(_scene.Music.isPlaying);
        Run("pause", "wait 10.5");
        Assert.Equal("4/50", Engine.WithCountText.text);
        Assert.True(_scene.Music.isPlaying);
        Run("pause");
        Assert.Equal(0f, Time.timeScale);
        Assert.False(_scene.Music.isPlaying);
    }

    [Fact]
    public void MuteFlipsTheMusicAndTheSpriteAndClicksOnlyWhenUnmuting()
    {
        MuteButton mute = _scene.MuteButton;
        Run("mute");
        Assert.True(mute.Music.mute);
        Assert.Equal("AudioOFF", mute.ImageObject.sprite.name);
        Assert.False(mute.ClickSound.isPlaying);
        Run("mute");
        Assert.False(mute.Music.mute);
        Assert.Equal("AudioON", mute.ImageObject.sprite.name);
        Assert.True(mute.ClickSound.isPlaying);
    }

    [Fact]
    public void ChangingTheScreenHidesTheCurrentOneAndShowsTheNew()
    {
        // The argument must be lowercase, as Command compares it with lowercased screen names.
        Run("screen game");
        Assert.False(_scene.Menu.activeSelf);
        Assert.True(_scene.Game.activeSelf);
        Run("screen settings");
        Assert.False(_scene.Game.activeSelf);
        Assert.True(_scene.Settings.activeSelf);
    }
}

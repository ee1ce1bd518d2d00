/*
 * Checks whether the bootstrap loads the GUI scene or stays put, going by the start counter that a
 * limited game keeps in PlayerPrefs under LimitedLoadsCountKey.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class StartTests
{
    [Fact]
    public void BootstrapSceneLoadsTheGuiScene()
    {
        TestWorld.Fresh();
        Player.Program.Boot();
        Assert.Equal("GUI", SceneManager.GetActiveScene().name);
        Assert.NotNull(Object.FindObjectOfType<GUIStarter>());
    }

    [Fact]
    public void UsedUpRunLimitKeepsTheGameOnTheBootstrapScene()
    {
        TestWorld.Fresh();
        // A counter already at the limit of 2 keeps the game on Bootstrap and is not raised
        // further.
        PlayerPrefs.SetInt("LimitedLoadsCountKey", 2);
        Player.Program.Boot(limitedGame: true, loadsTimes: 2);
        Assert.Equal("Bootstrap", SceneManager.GetActiveScene().name);
        Assert.Equal(2, PlayerPrefs.GetInt("LimitedLoadsCountKey"));
    }

    [Fact]
    public void RunLimitCountsEachStartUntilUsedUp()
    {
        TestWorld.Fresh();
        // From a fresh world, the first limited start loads GUI and counts itself, so the counter
        // reads 1.
        Player.Program.Boot(limitedGame: true, loadsTimes: 2);
        Assert.Equal("GUI", SceneManager.GetActiveScene().name);
        Assert.Equal(1, PlayerPrefs.GetInt("LimitedLoadsCountKey"));
    }
}

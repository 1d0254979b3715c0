using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class RaceTests
{
    [Fact]
    public void LevelStartShowsTheMenuAndTheSavedLevel()
    {
        new Game();
        GameManager gm = Game.Manager;
        Assert.True(gm.mainMenu.activeSelf);
        Assert.False(gm.settings.activeSelf || gm.carSelector.activeSelf || gm.gameOverUI.activeSelf || gm.gameCompleteUI.activeSelf);
        Assert.Equal(1, PlayerPrefs.GetInt("Current Level"));
        Assert.True(gm.levels[0].activeSelf);
        Assert.False(gm.levels.Skip(1).Any(l => l.activeSelf));
        Assert.Equal("1", gm.currentLevelText.text);
        Assert.Equal("+120", gm.awardCount.text);
        Assert.All(GameObject.FindGameObjectsWithTag("Ground"), g => Assert.NotNull(g.GetComponent<GroundScript>()));
    }
}

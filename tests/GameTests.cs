using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class GameTests {
    [Fact]
    public void ProgressStartsAtChapterOneLevelOneAndOnlyMovesForward () {
        PlayerPrefs.DeleteAll();
        GameManager gameManager = new GameObject("GameManager").AddComponent<GameManager>();
        Engine.Frame();
        Assert.Equal((1, 1), (gameManager.chapter, gameManager.level));
        gameManager.SaveStatusOnPrefs(1, 3);
        gameManager.SaveStatusOnPrefs(1, 2);
        gameManager.LoadPrefs();
        Assert.Equal((1, 3), (gameManager.chapter, gameManager.level));
        gameManager.SaveStatusOnPrefs(2, 3);
        gameManager.LoadPrefs();
        Assert.Equal((2, 1), (gameManager.chapter, gameManager.level));
    }
}

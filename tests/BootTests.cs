/*
 * Starts from saved coins and game count and checks that the Main scene opens with skin 201
 * unlocked, 202 locked, 345 coins shown and no exceptions.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class BootTests : GameTest
{
    [Fact]
    public void Boot_reads_tables_restores_progress_and_opens_the_lobby()
    {
        Saved(("ZScore", 345), ("GameCount", 5));
        Start();
        Assert.Equal("Main", SceneManager.activeScene);
        Assert.True(SkinManager.getInstance().checkIsUnlock(201) && !SkinManager.getInstance().checkIsUnlock(202));
        Assert.Equal("345", Text("coin"));
        Assert.Equal(0, Engine.exceptions);
    }
}

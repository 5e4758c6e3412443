/*
 * Launches the game, starts a round, and then checks three things directly: the configurator's
 * level goals and spawn times, that every queued colour keeps a portal, and the order in which the
 * pool hands out cubes.
 */
using System.Collections.Generic;
using System.Linq;
using Xunit;

public class RuleTests : GameTest
{
    [Fact]
    public void LevelGoalsAddUpAndSpawnTimesComeFromTheConfigurationByMode()
    {
        Launch();
        Program.Run("play");
        LevelConfigurator configurator = Game.Configurator;

        Assert.Equal(10, configurator.GetTotalCubesToLevelGoal(0));
        // The goals are cumulative, so reaching level 2 takes 10 + 15 + 20 = 45 cubes.
        Assert.Equal(10 + 15 + 20, configurator.GetTotalCubesToLevelGoal(2));
        Assert.Equal(1.8f, configurator.GetSpawnTimeForDifficultyLevel(GameManager.GameMode.Normal, 1));
        Assert.Equal(1.0f, configurator.GetSpawnTimeForDifficultyLevel(GameManager.GameMode.Insane, 1));
    }

    [Fact]
    public void EveryQueuedColourKeepsAPortalWhenNewColoursComeToFullSides()
    {
        Launch();
        Program.Run("play");
        HashSet<ColorAssetManager.ColorType> portalColours = new HashSet<ColorAssetManager.ColorType>();
        bool bothSidesFull = false;
        // Each pass makes one match and continues until level 3 is reached and six distinct portal
        // colours have been seen.
        while (Game.CurrentLevel < 3 || portalColours.Count < 6)
        {
            Match();
            List<Portal> left = Portals("_portalsLeftList");
            List<Portal> right = Portals("_portalsRightList");
            // This records whether both sides ever held two portals at once.
            bothSidesFull |= left.Count == 2 && right.Count == 2;
            foreach (Portal portal in left.Concat(right)) portalColours.Add(portal.PortalColor);
            foreach (ColorAssetManager.ColorType colour in Program.Get<List<ColorAssetManager.ColorType>>(Game, "_colorQueue"))
            {
                Assert.True(left.Exists(portal => portal.PortalColor == colour) || right.Exists(portal => portal.PortalColor == colour));
            }
        }
        Assert.True(bothSidesFull);
    }

    [Fact]
    public void ThePoolHandsOutReturnedObjectsAgainAfterTheOthersAndInitializesOnce()
    {
        Launch();
        Program.Run("play");
        PoolManager pool = PoolManager.Instance;
        Cube first = pool.GetCubeFromPool();
        // A second Initialize call must not reset the pool or take the cube back.
        pool.Initialize();
        pool.ReturnCubeToPool(first);
        Assert.False(first.gameObject.activeSelf);

        // The returned cube is handed out again only after nine others.
        for (int i = 0; i < 9; i++)
        {
            Assert.NotSame(first, pool.GetCubeFromPool());
        }
        Assert.Same(first, pool.GetCubeFromPool());
    }
}

using Xunit;

namespace Game.Tests
{
    /// <summary>J1: the splash screen leads a new player to the Game scene and one who has played to the Map.</summary>
    public class StartTests : GameTest
    {
        [Fact]
        public void NewPlayerGoesFromSplashToTheGameWithItsHud()
        {
            Program.Start();
            Assert.Equal("Splash", Run("scene").Trim());

            // One second of waiting carries the splash on to the first scene.
            Run("wait 1");

            Assert.Equal("Game", Run("scene").Trim());
            Assert.Contains("_backpackButton [tap]", Run("screen"));
        }

        [Fact]
        public void PlayerWhoHasPlayedGoesToTheMap()
        {
            StartIn("Game");
            // After a session in the Game scene, the relaunch must open the Map instead.
            Restart();

            StartIn("Map");
        }
    }
}

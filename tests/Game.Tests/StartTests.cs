using Xunit;

namespace Game.Tests
{
    public class StartTests : GameTest
    {
        [Fact]
        public void StartLoadsTheSplashScene()
        {
            Program.Start();

            Assert.Equal("Splash", Run("scene").Trim());
        }
    }
}

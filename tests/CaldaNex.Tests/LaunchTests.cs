using Xunit;

namespace CaldaNex.Tests
{
    public class LaunchTests
    {
        [Fact]
        public void StartOpensTheAuthenticationView()
        {
            var game = new Game();

            Assert.True(game.WaitFor(States.Authentication, 30));
        }
    }
}

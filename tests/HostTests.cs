using UnityEngine;
using Xunit;

// The start (job 1-3): the host's scene boots to the main menu, and each main-menu button opens its menu
// whose back button returns.
public class HostTests
{
    [Fact]
    public void BootsToTheMainMenuAndEachMenuReturns()
    {
        Commands.Session(_ =>
        {
            GameHost.Run("wait 400");
            string menu = GameHost.Screen();
            foreach (string button in new[] { "NewGameButton \"New game\"", "LoadGameButton", "SettingsButton", "CreditsButton", "QuitButton" })
                Assert.Contains(button, menu);
            Assert.DoesNotContain("CloseIntroVideoButton", menu);

            string[,] menus =
            {
                { "NewGameButton", "RacesNextButton", "RacesBackButton" },
                { "MultiplayerButton", "SetSeedButton", "MultiplayerBackButton" },
                { "LoadGameButton", "LoadGameBackButton", "LoadGameBackButton" },
                { "SettingsButton", "LanguageButton", "SettingsBackButton" },
                { "CreditsButton", "CreditsBackButton", "CreditsBackButton" },
            };
            for (int i = 0; i < menus.GetLength(0); i++)
            {
                GameHost.Run("click " + menus[i, 0]);
                string opened = GameHost.Screen();
                Assert.Contains(menus[i, 1], opened);
                Assert.DoesNotContain("NewGameButton", opened);
                GameHost.Run("click " + menus[i, 2]);
                GameHost.Run("wait 10"); // the click's sound ends
                Assert.Equal(menu, GameHost.Screen());
            }
        });
    }
}

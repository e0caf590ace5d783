using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.Networking;
using Xunit;

// Network multiplayer (job 41): the multiplayer menu shows the NetworkManagerHUD's "LAN Host"; hosting spawns
// PlayerNet as the server's local player, which joins, sends the settings and starts the match through Net.
public class NetworkTests
{
    [Fact]
    public void HostingFromTheMultiplayerMenuStartsAMatchWithItsSeedAndMapSize()
    {
        Commands.Session(_ =>
        {
            GameHost.Run("wait 400");
            Assert.DoesNotContain("LANHostButton", GameHost.Screen());
            GameHost.Run("click MultiplayerButton");
            Assert.Contains("LANHostButton \"LAN Host\"", GameHost.Screen());
            GameHost.Run("click MultiplayerBackButton");
            Assert.DoesNotContain("LANHostButton", GameHost.Screen());
            GameHost.Run("click MultiplayerButton");
            GameHost.Run("click MultiMapSizeLButton");
            GameHost.Run("type SetSeedField 4242");
            GameHost.Run("click SetSeedButton");
            GameHost.Run("click LANHostButton");
            GameHost.Run("wait 10");

            General general = GameObject.Find("Manager").GetComponent<General>();
            Net net = general.net;
            PlayerNet player = Assert.Single(net.playerNets);
            Assert.True(player.isServer && player.isLocalPlayer);
            Assert.Equal(1u, player.netId.Value);
            Assert.Equal(1, net.myPlayerNetid);

            string log = net.netLog.text;
            Assert.Contains("PlayerNet joined! (Server. Netid: 1) islocalplayer: True", log);
            Assert.Contains("PlayerNet 1 sending settings update", log);
            Assert.Contains("A: Server 1: Sending settings synced update to all clients", log);
            Assert.Contains("B: Client 1: Received new settings from playerNet 1", log);
            Assert.Single(Regex.Matches(log, "Net: Starting the game"));

            Assert.Equal(1, net.netGameHasStarted);
            Assert.Equal(general.mapSizeSizes[3], general.mapSize);
            Assert.Equal(4242u, general.seed);
            Assert.True(general.manageUI.inGameUI.activeSelf);
            Assert.NotEmpty(general.circles);
            Assert.False(general.manageUI.introText.activeSelf);
            Assert.Equal(0, general.isPaused);
            Assert.DoesNotContain("LANHostButton", GameHost.Screen());
        });
    }
}

/*
 * Coordinates a lock-step network game: it keeps per-player ready, settings-synced and confirmed
 * flags in arrays indexed by net id minus one, starts the game through General once every player
 * is ready and synced, and advances the lock step only after all players confirm the current one.
 * Incoming orders become Order objects scheduled one lock step ahead, after the sender's checksum
 * for an earlier game step is compared with the local one; a mismatch pauses the game and saves
 * the log. It also writes a capped on-screen log and hides or shows the log view and network HUD
 * by moving them.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;

public class Net : NetworkBehaviour
{
    public int[] netPlayerIsReadyToStart;
    public int[] netPlayerSettingsSynced;

    public int maxNumberOfSimulationSteps; //lock step protocol for testing loadsaves, a variant of lock step
    public int myPlayerNetid;
    public int loggingLevel; //verbosity of the debug messages
    public GameObject logScrollView;
    public int[] netPlayerIsConfirmed;
    public General general;

    public int nrOfNetPlayers;
    public int netGameHasStarted;
    public NetworkManagerHUD networkManagerHud; //contains functions for starting network games

    public List<PlayerNet> playerNets = new List<PlayerNet>(); //all players
    public Text netLog;
    public int nrOfTimesAddedToLog;
    public int autoHideLog;
    private int hasAutoStartedGame;
    private float autoStartTimer;
    private Vector3 logScrollViewInitialPos;

    private int networkManagerHudOffsetY0;

    void Awake()
    {
        autoHideLog = 1;

        general = GetComponent<General>();
        netLog = GameObject.Find("NetLog").GetComponent<Text>();
        networkManagerHud = GetComponent<NetworkManagerHUD>();

        // At -1 the end-of-simulation branch in LockStepTurn is never taken, since it needs a
        // positive value.
        maxNumberOfSimulationSteps = -1;

        loggingLevel = 0;

        logScrollView = GameObject.Find("LogScrollView");
        if (general.isNetworkGame <= 0)
        {
            logScrollView.SetActive(false);
        }

        nrOfNetPlayers = general.activePlayersNr;

        general.currentLockStepId = 0;
        netGameHasStarted = 0;

        myPlayerNetid = -1; //because dedicated server will never get call from onGameStart so its a way to check if its clients

        netPlayerIsReadyToStart = new int[nrOfNetPlayers];
        netPlayerSettingsSynced = new int[nrOfNetPlayers];
        // Everyone starts not ready, and only slot 0, the host's, starts as settings-synced.
        SetEveryoneNotReadyToStartGame();
        SetEveryoneBesidesHostNotSettingsSynced();

        netPlayerIsConfirmed = new int[nrOfNetPlayers];

        nrOfTimesAddedToLog = 0;

        hasAutoStartedGame = 0;
        autoStartTimer = 0f;

        // The initial positions are saved before hiding, because the Show methods restore these
        // saved values; hiding first would save the off-screen position instead.
        logScrollViewInitialPos = logScrollView.transform.position;
        networkManagerHudOffsetY0 = networkManagerHud.offsetY;
        HideLogScrollView();
        HideNetworkManagerHud();
    }

    //bunch of functions to safely check and set...

    public void AddLog(string str)
    {
        // The counter keeps rising past the cap, so after 199 entries every later message is
        // dropped.
        nrOfTimesAddedToLog++;
        if (nrOfTimesAddedToLog < 200)
        {
            netLog.text += "\n" + str;
        }
    }

    void SetEveryoneNotReadyToStartGame()
    {
        for (int i = 0; i < nrOfNetPlayers; i++)
        {
            netPlayerIsReadyToStart[i] = 0;
        }

        if (loggingLevel >= 2)
        {
            AddLog("Net: Setting everyone not ready to start game");
        }
    }

    public void SetEveryoneBesidesHostNotSettingsSynced()
    {
        for (int i = 0; i < nrOfNetPlayers; i++)
        {
            netPlayerSettingsSynced[i] = 0;
        }
        // Slot 0 is set after the loop so it ends up synced even though the loop cleared it.
        netPlayerSettingsSynced[0] = 1;

        AddLog("Net: Setting everyone besides the host to not settings synced");
    }

    public int IsPlayerReadyToStart(NetworkInstanceId tnetid)
    {
        int id = NetidToPlayerId(tnetid);
        if (netPlayerIsReadyToStart[id] <= 0)
        {
            return 0;
        }
        else
        {
            return 1;
        }
    }

    public int IsPlayerSettingsSynced(NetworkInstanceId tnetid)
    {
        int id = NetidToPlayerId(tnetid);
        if (netPlayerSettingsSynced[id] <= 0)
        {
            return 0;
        }
        else
        {
            return 1;
        }
    }

    public void SetPlayerReadyToStart(NetworkInstanceId tnetid)
    {
        int id = NetidToPlayerId(tnetid);
        netPlayerIsReadyToStart[id] = 1;
        AddLog("Net: Setting playerNet : " + tnetid + " ready to start");
        // Each ready or synced change re-runs the start check, so whichever flag is set last
        // triggers the start.
        CheckToStartGame();
    }

    public void SetPlayerSettingsSynced(NetworkInstanceId tnetid)
    {
        int id = NetidToPlayerId(tnetid);
        netPlayerSettingsSynced[id] = 1;
        AddLog("Net: playerNet : " + tnetid + " settings Synced");
        CheckToStartGame();
    }

    void CheckToStartGame()
    {
        // netGameHasStarted makes the start happen once; later calls only warn.
        if (netGameHasStarted > 0)
        {
            Debug.LogWarning("Check to start game: Game has already started");
            return;
        }

        // With one player or none the flag loop is skipped and the game starts at once.
        if (nrOfNetPlayers > 1)
        {
            for (int i = 0; i < nrOfNetPlayers; i++)
            {
                if (netPlayerIsReadyToStart[i] <= 0)
                {
                    AddLog("Net: NOT Everyone is ready to start game. At least netplayer: " + (i + 1));
                    return;
                }
                else
                {
                    if (netPlayerSettingsSynced[i] <= 0)
                    {
                        AddLog("Net: NOT Everyone is setting synced. At least netplayer: " + (i + 1));
                        return;
                    }
                }
            }
        }
        else
        {
            Debug.LogWarning("Net with singleplayer");
        }
        if (loggingLevel >= 2)
        {
            AddLog("Net: Everyone is ready to start game");
        }
        netGameHasStarted = 1;
        Debug.Log("Removed reseting active players nr from here, mb was needed");

        if (autoHideLog > 0)
        {
            HideLogScrollView();
        }
        HideNetworkManagerHud();
        general.StartGame(1);
        if (general.manageUI.introText != null)
        {
            general.manageUI.introTextComponent.Click();
        }

        AddLog("--------------------------------     Net: Starting the game");
        UnConfirmEveryone();
    }

    // Use this to don't move forward until confirmed
    void UnConfirmEveryone()
    {
        for (int i = 0; i < nrOfNetPlayers; i++)
        {
            netPlayerIsConfirmed[i] = 0;
        }
        if (loggingLevel >= 2)
        {
            AddLog("Net: Unconfirmed everyone");
        }
    }

    public void ConfirmPlayer(NetworkInstanceId tnetid)
    {
        int id = NetidToPlayerId(tnetid);
        netPlayerIsConfirmed[id] = 1;
        if (loggingLevel >= 2)
        {
            AddLog("Net: Confirmed playerNet: " + tnetid);
        }
    }

    public int IsPlayerConfirmed(NetworkInstanceId tnetid)
    {
        int id = NetidToPlayerId(tnetid);
        if (netPlayerIsConfirmed[id] <= 0)
        {
            return 0;
        }
        else
        {return 1;}
    }

    public int LockStepTurn()
    {
        // Step 0 and non-network games skip the wait, so the first step runs without any
        // confirmations.
        if (general.isNetworkGame > 0 && general.currentLockStepId != 0) // not when first game has started
        {
            for (int i = 0; i < nrOfNetPlayers; i++)
            {
                if (netPlayerIsConfirmed[i] <= 0)
                {
                    if (loggingLevel >= 2)
                    {
                        AddLog("General playerNet " + i + " is not confirmed for step " + general.currentLockStepId + " yet.");
                    }
                    return 0;
                }
            }
        }
        if (loggingLevel >= 2)
        {
            AddLog("Net: Everyone is confirmed");
        }
        // At the configured last step nothing is applied or advanced, yet 1 is still returned.
        if (general.currentLockStepId == maxNumberOfSimulationSteps && maxNumberOfSimulationSteps > 0)
        {
            if (loggingLevel >= 2)
            {
                AddLog("---------------- Net: End of simulation.");
            }
        }
        else
        {
            // Orders for the current step are applied before the counter moves on, and
            // confirmations are then cleared so the next call waits for every player to confirm
            // the new step.
            general.ApplyTurnsOrders(general.currentLockStepId);
            general.currentLockStepId++;
            if (loggingLevel >= 2)
            {
                AddLog("##################### Net: New step: " + general.currentLockStepId + ": " + System.DateTime.Now);
            }
            UnConfirmEveryone();
        }
        // Returns 1 when the step went ahead or the simulation end was reached, 0 while still
        // waiting on a player.
        return 1;
    }

    public void SendLocalPlayersOrders()
    {
        for (int i = 0; i < playerNets.Count; i++)
        {
            if (playerNets[i] != null)
            {
                playerNets[i].SendOurOrdersForThisTurn();
            }
        }
    }

    public void ReceivePlayersOrders(NetworkInstanceId tnetid, int stepId, byte orderType, int i1, int i2, byte b, int xTimesK, int yTimesK, int[] ids, CheckSum[] checkSums)
    {
        int checksumMissMatch = 0;

        // Check checksum
        if (general.currentLockStepId > 2) // After 2 steps, it's guaranteed that a new valid check sum in in the lockstep order
        {
            // What was the checksum that we should have received
            int checkLockStepId = stepId - 2;
            // The sender's sums are checked at the game step just before lock step stepId - 2
            // begins. With stepId 10, 4 game steps per lock step and a history length of 10,
            // currentGameStepId is 32, the local array spans game steps 22 to 32 and index min(31,
            // 9) = 9 points at game step 31; with currentGameStepId 4 the array spans 0 to 4 and
            // index 3 is game step 3.
            int currentGameStepId = checkLockStepId * general.gameStepsPerLockstep;
            // Local sums come from this client's own player, looked up by myPlayerNetid.
            CheckSum[] currentChecksums = general.PlayerWithNetId(myPlayerNetid).CheckSumsUpToGameStep(currentGameStepId);
            int checksumIndex = Mathf.Min(currentGameStepId - 1, general.checkSumHistoryLength - 1);
            if (checkSums != null)
            {
                if (checkSums.Length > 0)
                {
                    // Out-of-range and null cases are only logged; the order below is still
                    // accepted.
                    if (checksumIndex < 0 || checksumIndex >= checkSums.Length || currentChecksums == null || checksumIndex >= currentChecksums.Length)
                    {
                        AddLog("Checksum index " + checksumIndex + " out of range. Player netid: " + tnetid + " sums cout: " + checkSums.Length);
                    }
                    else if (checkSums[checksumIndex] == null || currentChecksums[checksumIndex] == null)
                    {
                        AddLog("Checksum at index " + checksumIndex + " is null. Player netid: " + tnetid);
                    }
                    else
                    {
                        int receivedChecksum = checkSums[checksumIndex].sum;
                        int localChecksum = currentChecksums[checksumIndex].sum;

                        if (receivedChecksum != localChecksum)
                        {
                            AddLog("Checksum missmatch. Player netid: " + tnetid + " checkLockStepId: " + checkLockStepId + ". Our checksum: " + localChecksum + "Their checksum: " + receivedChecksum + " sums cout: " + checkSums.Length);
                            // A mismatch is counted, pauses the game and plays a click; the log is
                            // saved and the log view brought back on screen only after the order
                            // is stored.
                            general.checkSumMissMatches++;
                            general.Pause();
                            checksumMissMatch = 1;
                            string str = string.Empty;
                            foreach (CheckSum cs in currentChecksums)
                            {
                                str += cs.str;
                            }

                            str = string.Empty;
                            foreach (CheckSum cs in checkSums)
                            {
                                str += cs.str;
                            }

                            general.manageSound.PlaySound(general.manageSound.clickSound);
                        }
                    }
                }
                else
                {
                    AddLog("Checksums length 0");
                }
            }
            else
            {
                AddLog("checksums is null");
            }
        }

        // An i1 of -1 marks a turn with no order; nothing is queued, but the checksum has already
        // been checked.
        if (i1 != -1)
        {
            // The order is scheduled for the lock step after the one it was sent for, and takes
            // the sender's net id as its player id.
            Order order = new Order(stepId + 1, Mathf.RoundToInt(tnetid.Value), orderType, i1, i2, b, xTimesK, yTimesK, ids);
            order.gamestepItWasReceived = general.currentGameStepId;
            if (order.orderType == (byte)OrderType.move)
            {
                general.hasReceivedTheMoveOrderTesting++;
            }
            // While General has the order list locked, new orders go to the backlog instead.
            if (general.ordersListIsLockedForAMoment <= 0)
            {
                general.orders.Add(order);
            }
            else
            {
                general.ordersBacklog.Add(order);
            }
            if (loggingLevel >= 2)
            {
                AddLog("Net: Received general.orders from playerNet: " + tnetid + " for turn " + stepId + ": " + order.ToStringCustom());
            }
        }
        else
        {
            if (loggingLevel >= 2)
            {
                AddLog("Net: Received null order from playerNet: " + tnetid + " for turn " + stepId);
            }
        }

        if (checksumMissMatch > 0)
        {
            general.SaveLocalLog();
            logScrollView.transform.position = logScrollViewInitialPos;
        }
    }

    public int NetidToPlayerId(NetworkInstanceId tnetid)
    {
        // Expects a net id from 1 to nrOfNetPlayers, as the value minus one indexes the flag
        // arrays; net id 1 maps to slot 0.
        return Mathf.RoundToInt(tnetid.Value - 1);
    }

    public void CheckToStartGameAsServer()
    {
        // Only the instance with net id 1 auto-starts, and only once the second player is ready;
        // the timer builds up only over calls where these hold and is never reset, so the host
        // marks itself ready once after more than 2 seconds of such calls.
        if (hasAutoStartedGame == 0 && netGameHasStarted <= 0 && playerNets.Count > 1 && myPlayerNetid == 1 && IsPlayerReadyToStart(playerNets[1].networkIndentity.netId) > 0)
        {
            autoStartTimer += Time.deltaTime;
            if (autoStartTimer > 2)
            {
                hasAutoStartedGame = 1;
                playerNets[0].SetMeReady();
            }
        }
    }

    public void SendNewSettingsToEveryone()
    {
        if (playerNets.Count > 0)
        {
            Debug.Log("Net: Sending new settings to everyone");
            // Settings go out through the first PlayerNet only.
            playerNets[0].SendNewSettingsToEveryone();
        }
        else
        {
            Debug.Log("Net: Sending new settings to everyone but there are no players yet");
        }
    }

    public void HideNetworkManagerHud()
    {
        // The HUD is pushed far off screen rather than disabled; ShowNetworkManagerHud puts back
        // the offset saved in Awake.
        networkManagerHud.offsetY = -9999;
    }
    public void ShowNetworkManagerHud()
    {
        networkManagerHud.offsetY = networkManagerHudOffsetY0;
    }

    public void HideLogScrollView()
    {
        if (logScrollView != null)
        {
            // The log view is moved far off screen instead of deactivated, so ShowLogScrollView
            // can bring it back to the position saved in Awake.
            logScrollView.transform.position = new Vector3(999999, 0, 0);
        }
    }

    public void ShowLogScrollView()
    {
        if (logScrollView != null)
        {
            logScrollView.transform.position = logScrollViewInitialPos;
        }
    }
}

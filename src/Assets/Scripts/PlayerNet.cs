/*
 * Per-player network object that relays three kinds of game state between host and client:
 * readiness to start, match settings, and each lockstep's orders with checksums. Each flow runs
 * the same way: the owning player calls a Command on the server, the server rebroadcasts it
 * through a ClientRpc, and every copy records it in the shared Net. A non-host client then sends a
 * confirmation Command, which the server only logs. Settings and the order queue live in General,
 * and readiness, sync and confirmation flags live in Net.
 */
using UnityEngine.Networking;
using UnityEngine;
using UnityEngine.UI;

public class PlayerNet : NetworkBehaviour
{
	General general;
	public NetworkIdentity networkIndentity;
	/// <summary>
	/// Starts at -1 so the first lockstep id passes the less-than check in
	/// SendOurOrdersForThisTurn; afterwards it holds the last lockstep already sent, so orders go
	/// out at most once per lockstep.
	/// </summary>
	public int lastStepWhereWeSentOurOrders;
	public PlayerNet playerNet;
	public Net net;

	void Awake()
	{
		// Awake needs a scene object named "Manager" carrying General; without it Find returns
		// null and the next line throws.
		general = GameObject.Find ("Manager").GetComponent<General> ();
		net = general.net;
		networkIndentity = GetComponent<NetworkIdentity> ();
		lastStepWhereWeSentOurOrders = -1;
		playerNet = GetComponent<PlayerNet> ();
		// Every spawned copy registers itself here, the host's and remote players' alike, so
		// net.playerNets holds all PlayerNets known on this machine.
		net.playerNets.Add (playerNet);
	}

	// Use this for initialization
	void Start () {
		// The id depends only on whether this machine is the server, so every copy on a machine
		// writes the same value: 1 on the host, 2 on a client.
		if (isServer) {
			net.myPlayerNetid = 1;
			net.AddLog ("PlayerNet joined! (Server. Netid: " + networkIndentity.netId + ") islocalplayer: " + isLocalPlayer);
			SendNewSettingsToEveryone ();
		} else {
			net.myPlayerNetid = 2;
			net.AddLog ("PlayerNet joined! (Client. Netid: " + networkIndentity.netId + ") islocalplayer: " + isLocalPlayer);
		}
	}
	
	// Update is called once per frame
	void Update () {
		// Only the copy this machine controls drives per-frame logic; remote players' copies just
		// receive Rpcs.
		if(!isLocalPlayer)	{
			return;
		}

		GameStartUpdate();
	}

	/// <summary>
	/// Until netGameHasStarted turns positive, a client calls SetMeReady every frame, while the
	/// host does nothing here.
	/// </summary>
	void GameStartUpdate() {
		if (net.netGameHasStarted > 0)
			return;

		if (isServer) {
			
		} else {
			SetMeReady();
		}
	}

	public void SetMeReady() {
		if (net.loggingLevel >= 2) {
			net.AddLog ("PlayerNet " + networkIndentity.netId + " pressed space");
		}

		//only if server has no received our update yet
		if (net.IsPlayerReadyToStart (networkIndentity.netId) <= 0) {
			CmdSetPlayerReadyToStart (networkIndentity.netId);
		} else {
			if (net.loggingLevel >= 2) {
				net.AddLog ("PlayerNet " + networkIndentity.netId + " is supposed to be ready already");
			}
		}
	}

	public void SendNewSettingsToEveryone() {
		// All non-host players are marked unsynced and the sender synced before the broadcast;
		// each receiver's Rpc then marks the sender synced on its side.
		net.SetEveryoneBesidesHostNotSettingsSynced ();
		net.SetPlayerSettingsSynced (networkIndentity.netId);
		net.AddLog ("PlayerNet " + networkIndentity.netId + " sending settings update");
		CmdSendNewSettings (networkIndentity.netId, general.mapSize, general.difficulty, general.multiplayerSeedIsFixed, general.multiplayerSeed);
	}

	[Command]
	void CmdSetPlayerReadyToStart(NetworkInstanceId tnetid) {
		// The incoming id is replaced by this object's own netId, so the recorded id is always
		// that of the object the command ran on, whatever the caller passed.
		tnetid = networkIndentity.netId;
		if (net.loggingLevel >= 2) {
			net.AddLog ("A: Server " + networkIndentity.netId + ": received update that playerNet " + tnetid + " is ready to start.");
			net.AddLog ("A: Server " + networkIndentity.netId + ": Sending update to all clients");
		}
		RpcSetPlayerReadyToStart (tnetid);
	}

	[Command]
	void CmdSendNewSettings(NetworkInstanceId tnetid, int mapSize, int difficulty, int multiplayerSeedIsFixed, uint multiplayerSeed) {
		tnetid = networkIndentity.netId;
		net.AddLog ("A: Server " + networkIndentity.netId + ": Sending settings synced update to all clients");
		RpcSendNewSettings (tnetid, mapSize, difficulty, multiplayerSeedIsFixed, multiplayerSeed);
	}

	[ClientRpc]
	void RpcSetPlayerReadyToStart(NetworkInstanceId tnetid) {
		if (net.loggingLevel >= 2) {
			net.AddLog ("B: Client " + networkIndentity.netId + ": Received update that playerNet " + tnetid + " is ready to start.");
			net.AddLog ("B: Client " + networkIndentity.netId + ": Marking playerNet " + tnetid + " ready to start on our side.");
		}
		net.SetPlayerReadyToStart (tnetid);
		if (isServer) {
			if (net.loggingLevel >= 2) {
				net.AddLog ("B: Client " + networkIndentity.netId + ": We are server, no need to send confirmation, we already know.");
			}
		} else {
			if (net.loggingLevel >= 2) {
				net.AddLog ("B: Client " + networkIndentity.netId + ": Sending confirmation to server that we received playerNet " + tnetid + " ready to start game state.");
			}
			if (isLocalPlayer) {
				CmdSendReadyToStartConfirmation (tnetid, networkIndentity.netId);
			}
		}
	}

	[ClientRpc]
	void RpcSendNewSettings(NetworkInstanceId tnetid, int mapSize, int difficulty, int multiplayerSeedIsFixed, uint multiplayerSeed) {
		net.AddLog ("B: Client " + networkIndentity.netId + ": Received new settings from playerNet " + tnetid + " is settings synced.");
		net.AddLog ("B: Client " + networkIndentity.netId + ": Marking playerNet " + tnetid + " setting synced on our side.");

		net.SetPlayerSettingsSynced(tnetid);
		if (isServer) {
			if (net.loggingLevel >= 2) {
				net.AddLog ("B: Client " + networkIndentity.netId + ": We are server, no need to send confirmation, we already know that settings synced.");
			}
		} else {
			net.AddLog ("B: Client " + networkIndentity.netId + ": Sending confirmation to server that we received new settings from playerNet " + tnetid);
			if (isLocalPlayer) {
				CmdSendNewSettingsConfirmation (tnetid, networkIndentity.netId);
			}

			//start settings
			general.mapSize = mapSize;
			general.difficulty = difficulty;
			general.multiplayerSeedIsFixed = multiplayerSeedIsFixed;
			general.multiplayerSeed = multiplayerSeed;
		}

	}

	[Command]
	void CmdSendReadyToStartConfirmation(NetworkInstanceId tnetid, NetworkInstanceId confirmer) {
		if (net.loggingLevel >= 2) {
			net.AddLog ("C: Server " + networkIndentity.netId + ": received confirmation from playerNet " + networkIndentity.netId + " = " + confirmer + " that he received update of playerNet " + tnetid + " of being ready to start game");
		}
	}

	[Command]
	void CmdSendNewSettingsConfirmation(NetworkInstanceId tnetid, NetworkInstanceId confirmer) {
		net.AddLog ("C: Server " + networkIndentity.netId + ": received confirmation from playerNet " + networkIndentity.netId + " = " + confirmer + " that he received update of playerNet " + tnetid + " of new settings synced");
	}

	/// <summary>
	/// Builds and sends this player's single order for the current lockstep, along with checksums
	/// that let other peers compare game state. It does nothing unless this is the local player, it
	/// is not yet confirmed in Net, and it has not already sent for this lockstep.
	/// </summary>
	public void SendOurOrdersForThisTurn()	{
		if (!isLocalPlayer) {
			return;
		}
		if (net.IsPlayerConfirmed (networkIndentity.netId) <= 0) {
			if (lastStepWhereWeSentOurOrders < general.currentLockStepId) {
				int currentLockStepId = general.currentLockStepId;
				// Checksums cover game steps two locksteps back: with lockstep 5 and 4 game steps
				// per lockstep, they run up to game step 12. From lockstep 2 down, the empty array
				// is sent.
				int lockStepToFinish = currentLockStepId - 2;
				int gameStepIdToFinish = lockStepToFinish * general.gameStepsPerLockstep;
				// These defaults (type 0, i1 -1, no ids) are sent when the order queue is empty,
				// so every lockstep carries a message even with nothing to do.
				byte orderType = 0;
				int i1 = -1;
				int i2 = 0;
				byte b = 0;
				int xTimesK = 0;
				int yTimesK = 0;
				int[] ids = null;
				Player me = general.PlayerWithNetId (net.myPlayerNetid);
				CheckSum[] cs = new CheckSum[0];

				if (currentLockStepId > 2) {
					cs = me.CheckSumsUpToGameStep (gameStepIdToFinish);
				} else {
				
				}

				//assign real values to order if there is an order
				if (general.myListOfOrders.Count > 0) {
					if (general.myListOfOrders [0] != null) {
						orderType = general.myListOfOrders [0].orderType;
						i1 = general.myListOfOrders [0].i1;
						i2 = general.myListOfOrders [0].i2;
						b = general.myListOfOrders [0].b;
						xTimesK = general.myListOfOrders [0].xTimesK;
						yTimesK = general.myListOfOrders [0].yTimesK;
						ids = general.myListOfOrders [0].ids;
					} else {
						if (general.net.loggingLevel >= 2) {
							general.net.AddLog ("My orders[0] is null");
						}
					}
					// The front entry is removed even when it is null, so a null entry is consumed
					// and sent as the default order.
					general.myListOfOrders.RemoveAt (0);

				}

				if (cs == null) {
					Debug.LogError("Playernet Sendorders  Checksums null!");
				}
				CmdSetPlayerReady (networkIndentity.netId, currentLockStepId, orderType, i1, i2, b, xTimesK, yTimesK, ids, cs);
				// Recording the lockstep here stops repeat calls within the same lockstep from
				// popping and sending another order.
				lastStepWhereWeSentOurOrders = general.currentLockStepId;
			}
		}



	}



	[Command]
	public void CmdSetPlayerReady(NetworkInstanceId tnetid, int stepid, byte orderType, int i1, int i2, byte b, int xTimesK, int yTimesK, int[] ids, CheckSum[] checkSums) {
		tnetid = networkIndentity.netId;
		if (net.loggingLevel >= 2) {
			net.AddLog ("A: Server " + networkIndentity.netId + ": received update that playerNet " + tnetid + " is ready with orders.");
			net.AddLog ("A: Server " + networkIndentity.netId + ": Sending to all clients. Orders. ");
		}
		if (checkSums == null) {
			Debug.LogError ("Playernet setready  Checksums null!");
		}
		RpcSetPlayerReady (tnetid, stepid, orderType, i1, i2, b, xTimesK, yTimesK, ids, checkSums);
	}

	[ClientRpc]
	void RpcSetPlayerReady(NetworkInstanceId tnetid, int stepid, byte orderType, int i1, int i2, byte b, int xTimesK, int yTimesK, int[] ids, CheckSum[] checkSums) {
		if (net.loggingLevel >= 2) {
			net.AddLog ("B: Client " + networkIndentity.netId + ": Received update that playerNet " + tnetid + " is ready. Orders: " + i1 + "; " + i2 + " etc ");
			net.AddLog ("B: Client " + networkIndentity.netId + ": Marking playerNet " + tnetid + " ready on our side.");
		}
		net.ConfirmPlayer (tnetid);
		net.ReceivePlayersOrders (tnetid, stepid, orderType, i1, i2, b, xTimesK, yTimesK, ids, checkSums);
		if (isServer) {
			if (net.loggingLevel >= 2) {
				net.AddLog ("B: Client " + networkIndentity.netId + ": We are server. No need to send confirmation, we already know.");
			}
		} else {
			if (net.loggingLevel >= 2) {
				net.AddLog ("B: Client " + networkIndentity.netId + ": Sending confirmation to server that we received playerNet " + tnetid + " state. Orders: " + i1 + "; " + i2 + " etc");
			}
			if (isLocalPlayer) {
				CmdSendConfirmation (tnetid, networkIndentity.netId);
			}
		}
	}
	
	[Command]
	void CmdSendConfirmation(NetworkInstanceId tnetid, NetworkInstanceId confirmer) {
		if (net.loggingLevel >= 2) {
			net.AddLog ("C: Server " + networkIndentity.netId + ": received confirmation from playerNet " + networkIndentity.netId + " = " + confirmer + " that he received update of playerNet " + tnetid);
		}
	}
}

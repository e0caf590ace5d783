// Part of the stand-in for the Unity engine (not Unity itself): the UNet high-level API, written from the
// calls the game scripts make. No transport: [Command] and [ClientRpc] methods are plain method calls,
// which is what a single-process host does.
using System;
using System.Globalization;
using System.IO;

namespace UnityEngine.Networking
{
    [AttributeUsage(AttributeTargets.Method)]
    public class CommandAttribute : Attribute { }

    [AttributeUsage(AttributeTargets.Method)]
    public class ClientRpcAttribute : Attribute { }

    public struct NetworkInstanceId
    {
        public NetworkInstanceId(uint value) { Value = value; }

        public uint Value { get; }

        // Like UNet: the bare number.
        public override string ToString() => Value.ToString(CultureInfo.InvariantCulture);
    }

    public class NetworkIdentity : MonoBehaviour
    {
        // 0 until the object is spawned; the server numbers what it spawns from 1 (NetworkManager.StartHost).
        public NetworkInstanceId netId { get; set; }

        // Set by whoever plays the network (UNet sets them when spawning); the stand-in lets the host set them.
        public bool isServer { get; set; }
        public bool isLocalPlayer { get; set; }
    }

    public class NetworkBehaviour : MonoBehaviour
    {
        private NetworkIdentity Identity => GetComponent<NetworkIdentity>();

        public bool isServer => Identity != null && Identity.isServer;
        public bool isLocalPlayer => Identity != null && Identity.isLocalPlayer;
        public NetworkInstanceId netId => Identity != null ? Identity.netId : new NetworkInstanceId(0);
    }

    public class NetworkManager : MonoBehaviour
    {
        public GameObject playerPrefab;
        public bool isNetworkActive;

        // A host: the server and its own client in this process, no transport. The client's player object is
        // spawned from playerPrefab as the local player of a server (the first object it spawns: netId 1). Its [Command] calls
        // then run on the server and its [ClientRpc] calls on the clients, which here are the same object.
        // Unity returns the host's NetworkClient; nothing here uses it.
        public void StartHost()
        {
            isNetworkActive = true;
            GameObject player = Instantiate(playerPrefab);
            NetworkIdentity identity = player.GetComponent<NetworkIdentity>();
            identity.netId = new NetworkInstanceId(1);
            identity.isServer = true;
            identity.isLocalPlayer = true;
        }
    }

    public class NetworkManagerHUD : MonoBehaviour
    {
        public NetworkManager manager;
        public bool showGUI = true;
        public int offsetX;
        public int offsetY;

        // Not Unity API: the "LAN Host" button Unity's HUD draws with OnGUI while no network is active, 200 x 20
        // at (10 + offsetX, 40 + offsetY) from the top left. The host creates it (wired to manager.StartHost);
        // the HUD places it each frame and shows it only where Unity would draw it on the screen.
        public RectTransform lanHostButton;

        private void Awake() { manager = GetComponent<NetworkManager>(); }

        private void Update()
        {
            if (lanHostButton == null) return;
            float left = 10 + offsetX, top = 40 + offsetY;
            lanHostButton.position = new Vector3(left + 100, Screen.height - top - 10, 0);
            bool onScreen = left + 200 > 0 && left < Screen.width && top + 20 > 0 && top < Screen.height;
            bool show = showGUI && !manager.isNetworkActive && onScreen;
            if (lanHostButton.gameObject.activeSelf != show) lanHostButton.gameObject.SetActive(show);
        }
    }

    // The members GeneratedNetworkCode calls, over BinaryWriter and BinaryReader: a packed uint is a 7-bit
    // encoded int, a string is length-prefixed UTF-8 (null written as "").
    public class NetworkWriter
    {
        private readonly BinaryWriter writer = new BinaryWriter(new MemoryStream());

        public void Write(ushort value) => writer.Write(value);
        public void Write(string value) => writer.Write(value ?? "");
        public void WritePackedUInt32(uint value) => writer.Write7BitEncodedInt((int)value);
    }

    public class NetworkReader
    {
        private readonly BinaryReader reader;

        public NetworkReader(byte[] buffer) { reader = new BinaryReader(new MemoryStream(buffer)); }

        public ushort ReadUInt16() => reader.ReadUInt16();
        public string ReadString() => reader.ReadString();
        public uint ReadPackedUInt32() => (uint)reader.Read7BitEncodedInt();
    }
}

namespace UnityEngine.Networking.Types
{
    // Placeholder: the scripts only write `using UnityEngine.Networking.Types;`.
    internal class NetworkTypesPlaceholder { }
}

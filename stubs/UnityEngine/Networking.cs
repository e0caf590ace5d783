// Part of the stand-in for the Unity engine (not Unity itself): the UNet high-level API, written from the
// calls the game scripts make. No transport: [Command] and [ClientRpc] methods are plain method calls,
// which is what a single-process host does. NetworkWriter/NetworkReader use UNet's byte format.
using System;
using System.Globalization;
using System.Text;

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

    public class NetworkWriter
    {
        private byte[] buffer = new byte[64];
        private int position;

        public void Write(byte value)
        {
            if (position == buffer.Length) Array.Resize(ref buffer, buffer.Length * 2);
            buffer[position++] = value;
        }

        public void Write(ushort value) { WriteLittleEndian(value, 2); }

        // A ushort byte count, then the UTF-8 bytes; null is written like "".
        public void Write(string value)
        {
            if (value == null) { Write((ushort)0); return; }
            byte[] bytes = Encoding.UTF8.GetBytes(value);
            if (bytes.Length >= 32768) throw new IndexOutOfRangeException("Serialize(string) too long: " + bytes.Length);
            Write((ushort)bytes.Length);
            foreach (byte b in bytes) Write(b);
        }

        // UNet's variable-length encoding: 1 byte up to 240, 2 up to 2287, 3 up to 67823, then 4 or 5.
        public void WritePackedUInt32(uint value)
        {
            if (value <= 240) { Write((byte)value); return; }
            if (value <= 2287)
            {
                Write((byte)((value - 240) / 256 + 241));
                Write((byte)((value - 240) % 256));
                return;
            }
            if (value <= 67823)
            {
                Write((byte)249);
                Write((byte)((value - 2288) / 256));
                Write((byte)((value - 2288) % 256));
                return;
            }
            if (value <= 16777215)
            {
                Write((byte)250);
                WriteLittleEndian(value, 3);
                return;
            }
            Write((byte)251);
            WriteLittleEndian(value, 4);
        }

        private void WriteLittleEndian(ulong value, int byteCount)
        {
            for (int i = 0; i < byteCount; i++) Write((byte)(value >> (8 * i)));
        }
    }

    public class NetworkReader
    {
        private readonly byte[] buffer;
        private int position;

        public NetworkReader(byte[] buffer) { this.buffer = buffer; }

        public byte ReadByte()
        {
            if (position >= buffer.Length) throw new IndexOutOfRangeException("NetworkReader:ReadByte out of range");
            return buffer[position++];
        }

        public ushort ReadUInt16() => (ushort)ReadLittleEndian(2);

        public string ReadString()
        {
            ushort count = ReadUInt16();
            if (count == 0) return "";
            if (position + count > buffer.Length) throw new IndexOutOfRangeException("NetworkReader:ReadString out of range");
            string s = Encoding.UTF8.GetString(buffer, position, count);
            position += count;
            return s;
        }

        public uint ReadPackedUInt32()
        {
            byte a0 = ReadByte();
            if (a0 < 241) return a0;
            byte a1 = ReadByte();
            if (a0 <= 248) return (uint)(240 + 256 * (a0 - 241) + a1);
            byte a2 = ReadByte();
            if (a0 == 249) return (uint)(2288 + 256 * a1 + a2);
            byte a3 = ReadByte();
            if (a0 == 250) return (uint)(a1 | (a2 << 8) | (a3 << 16));
            byte a4 = ReadByte();
            if (a0 == 251) return (uint)(a1 | (a2 << 8) | (a3 << 16) | (a4 << 24));
            throw new IndexOutOfRangeException("ReadPackedUInt32() failure: " + a0);
        }

        private ulong ReadLittleEndian(int byteCount)
        {
            ulong value = 0;
            for (int i = 0; i < byteCount; i++) value |= (ulong)ReadByte() << (8 * i);
            return value;
        }
    }
}

namespace UnityEngine.Networking.Types
{
    // Placeholder: the scripts only write `using UnityEngine.Networking.Types;`.
    internal class NetworkTypesPlaceholder { }
}

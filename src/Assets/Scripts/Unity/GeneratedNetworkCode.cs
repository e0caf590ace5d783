/*
 * Serialises int arrays and CheckSum values for UNET messages through NetworkReader and
 * NetworkWriter. An array is a ushort count followed by its elements. Ints are written as packed
 * uint32 and cast back on read, so a negative int round-trips through its unsigned bit pattern. A
 * null array is written as count 0 and read back as an empty array rather than null. WriteIntArray
 * and WriteCheckSumArray write the same bytes as the underscore-prefixed array writers.
 */
using UnityEngine;
using UnityEngine.Networking;

namespace Unity
{
    public class GeneratedNetworkCode
    {
        public static int[] _ReadArrayInt32_None(NetworkReader reader)
        {
            // Reads exactly count elements, so the count must come from one of the matching
            // writers or the rest of the stream falls out of step.
            ushort count = reader.ReadUInt16();
            if (count == 0)
            {
                return new int[0];
            }
            int[] value = new int[count];
            for (ushort i = 0; i < count; i++)
            {
                value[i] = (int)(reader.ReadPackedUInt32());
            }
            return value;
        }
        
        public static CheckSum _ReadCheckSum_None(NetworkReader reader)
        {
            // Fields are read in the order sum, str, gameStepId; _WriteCheckSum_None writes them
            // in the same order, so the two must change together.
            return new CheckSum {sum = (int)(reader.ReadPackedUInt32()), str = reader.ReadString(), gameStepId = (int)(reader.ReadPackedUInt32())};
        }
        
        public static CheckSum[] _ReadArrayCheckSum_None(NetworkReader reader)
        {
            ushort count = reader.ReadUInt16();
            if (count == 0)
            {
                return new CheckSum[0];
            }
            CheckSum[] value = new CheckSum[count];
            for (ushort i = 0; i < count; i++)
            {
                value[i] = _ReadCheckSum_None(reader);
            }
            return value;
        }
        
        public static void _WriteArrayInt32_None(NetworkWriter writer, int[] value)
        {
            if (value == null)
            {
                writer.Write((ushort)0);
                return;
            }
            ushort count = (ushort)value.Length;
            writer.Write(count);
            ushort i = 0;
            while (i < value.Length)
            {
                writer.WritePackedUInt32((uint)value[i]);
                i = (ushort)(i + 1);
            }
        }
        
        /// <summary>
        /// Each int is cast to uint before packing, and the reader casts it back.
        /// </summary>
        public static void _WriteCheckSum_None(NetworkWriter writer, CheckSum value)
        {
            writer.WritePackedUInt32((uint)value.sum);
            writer.Write(value.str);
            writer.WritePackedUInt32((uint)value.gameStepId);
        }
        
        public static void _WriteArrayCheckSum_None(NetworkWriter writer, CheckSum[] value)
        {
            if (value == null)
            {
                writer.Write((ushort)0);
                return;
            }
            ushort count = (ushort)value.Length;
            writer.Write(count);
            ushort i = 0;
            while (i < value.Length)
            {
                _WriteCheckSum_None(writer, value[i]);
                i = (ushort)(i + 1);
            }
        }
        
        public static void WriteIntArray(NetworkWriter writer, int[] value)
        {
            if (value == null)
            {
                writer.Write((ushort)0);
                return;
            }
            ushort count = (ushort)value.Length;
            writer.Write(count);
            ushort i = 0;
            while (i < value.Length)
            {
                writer.WritePackedUInt32((uint)value[i]);
                i = (ushort)(i + 1);
            }
        }
        
        public static void WriteCheckSumArray(NetworkWriter writer, CheckSum[] value)
        {
            if (value == null)
            {
                writer.Write((ushort)0);
                return;
            }
            ushort count = (ushort)value.Length;
            writer.Write(count);
            ushort i = 0;
            while (i < value.Length)
            {
                _WriteCheckSum_None(writer, value[i]);
                i = (ushort)(i + 1);
            }
        }
        
    }
}

// Stand-in for the Photon client library (ExitGames.Client.Photon), see README.
// The wire framing, shared by PhotonPeer and the server stand-in (stubs/HopServer).
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace ExitGames.Client.Photon
{
	// One frame: int32 length of the rest (little-endian), kind byte, code byte,
	// int16 return code, parameter count byte, then per parameter: key byte, type byte, value.
	// Values: byte[] (int32 length + bytes), string (BinaryWriter: 7-bit length + UTF-8).
	public class PhotonFrame
	{
		public const byte KindConnect = 1;
		public const byte KindOpRequest = 2;
		public const byte KindOpResponse = 3;
		public const byte KindEvent = 4;

		// the connect frame carries the application name under this key
		public const byte AppNameKey = 0;

		public const int MaxLength = 64 * 1024 * 1024;

		private const byte TypeBytes = 1;
		private const byte TypeString = 2;

		public byte kind;
		public byte code;
		public short returnCode;
		public Dictionary<byte, object> parameters = new Dictionary<byte, object>();

		public PhotonFrame()
		{
		}

		public PhotonFrame(byte kind, byte code, Dictionary<byte, object> parameters, short returnCode = 0)
		{
			this.kind = kind;
			this.code = code;
			this.returnCode = returnCode;
			if (parameters != null)
			{
				this.parameters = new Dictionary<byte, object>(parameters);
			}
		}

		public byte[] ToBytes()
		{
			var body = new MemoryStream();
			var writer = new BinaryWriter(body, Encoding.UTF8);
			writer.Write(kind);
			writer.Write(code);
			writer.Write(returnCode);
			if (parameters.Count > 255)
			{
				throw new ArgumentException("too many parameters");
			}
			writer.Write((byte) parameters.Count);
			foreach (var pair in parameters)
			{
				writer.Write(pair.Key);
				WriteValue(writer, pair.Value);
			}
			writer.Flush();

			var result = new byte[4 + body.Length];
			BitConverter.GetBytes((int) body.Length).CopyTo(result, 0);
			if (!BitConverter.IsLittleEndian)
			{
				Array.Reverse(result, 0, 4);
			}
			Array.Copy(body.GetBuffer(), 0, result, 4, body.Length);
			return result;
		}

		public void WriteTo(Stream stream)
		{
			byte[] bytes = ToBytes();
			stream.Write(bytes, 0, bytes.Length);
			stream.Flush();
		}

		// Reads one frame; null at the end of the stream.
		public static PhotonFrame ReadFrom(Stream stream)
		{
			byte[] header = ReadExactly(stream, 4);
			if (header == null)
			{
				return null;
			}
			if (!BitConverter.IsLittleEndian)
			{
				Array.Reverse(header);
			}
			int length = BitConverter.ToInt32(header, 0);
			if (length < 5 || length > MaxLength)
			{
				throw new IOException("bad frame length " + length);
			}
			byte[] body = ReadExactly(stream, length);
			if (body == null)
			{
				throw new EndOfStreamException();
			}

			var reader = new BinaryReader(new MemoryStream(body), Encoding.UTF8);
			var frame = new PhotonFrame();
			frame.kind = reader.ReadByte();
			frame.code = reader.ReadByte();
			frame.returnCode = reader.ReadInt16();
			int count = reader.ReadByte();
			for (int i = 0; i < count; i++)
			{
				byte key = reader.ReadByte();
				frame.parameters[key] = ReadValue(reader);
			}
			return frame;
		}

		private static byte[] ReadExactly(Stream stream, int count)
		{
			var buffer = new byte[count];
			int offset = 0;
			while (offset < count)
			{
				int read = stream.Read(buffer, offset, count - offset);
				if (read <= 0)
				{
					if (offset == 0)
					{
						return null;
					}
					throw new EndOfStreamException();
				}
				offset += read;
			}
			return buffer;
		}

		private static void WriteValue(BinaryWriter writer, object value)
		{
			switch (value)
			{
				case byte[] bytes:
					writer.Write(TypeBytes);
					writer.Write(bytes.Length);
					writer.Write(bytes);
					break;
				case string text:
					writer.Write(TypeString);
					writer.Write(text);
					break;
				// Only byte[] and string parameter values can be written here, and any other type
				// throws ArgumentException, whereas Photon's own serialization also carries
				// numbers, booleans, arrays and dictionaries.
				default:
					throw new ArgumentException("unsupported parameter type " + value.GetType());
			}
		}

		private static object ReadValue(BinaryReader reader)
		{
			byte type = reader.ReadByte();
			switch (type)
			{
				case TypeBytes:
					int length = reader.ReadInt32();
					if (length < 0 || length > MaxLength)
					{
						throw new IOException("bad byte[] length " + length);
					}
					return reader.ReadBytes(length);
				case TypeString:
					return reader.ReadString();
				default:
					throw new IOException("unknown parameter type " + type);
			}
		}

		public static string ParametersToString(Dictionary<byte, object> parameters)
		{
			if (parameters == null)
			{
				return "null";
			}
			var sb = new StringBuilder("{");
			foreach (var pair in parameters)
			{
				if (sb.Length > 1)
				{
					sb.Append(", ");
				}
				sb.Append(pair.Key).Append('=');
				if (pair.Value is byte[])
				{
					sb.Append("byte[").Append(((byte[]) pair.Value).Length).Append(']');
				}
				else
				{
					sb.Append(pair.Value == null ? "null" : pair.Value.ToString());
				}
			}
			return sb.Append('}').ToString();
		}
	}
}

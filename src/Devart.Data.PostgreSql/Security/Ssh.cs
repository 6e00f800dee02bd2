using System;
using System.IO;
using System.Security.Cryptography;

namespace Devart.Security.Ssh
{
    internal enum SshVersion
    {
        Ssh1,
        Ssh2
    }

    internal class SshProtocolException : Exception
    {
        public SshProtocolException(string message) : base(message)
        {
        }
    }

    // The MAC of the packets in one direction (an HMAC with its key).
    internal class PacketCipher
    {
        private readonly KeyedHashAlgorithm mac;

        public PacketCipher(KeyedHashAlgorithm mac)
        {
            this.mac = mac;
        }

        public byte[] ComputeHash(byte[] data)
        {
            return mac.ComputeHash(data);
        }

        public int GetHashLength()
        {
            return mac.HashSize / 8;
        }
    }

    // How the packets of one direction are protected once keys are exchanged.
    internal class EncryptionOptions
    {
        public EncryptionOptions(PacketCipher mac, bool encryptThenMac)
        {
            Mac = mac;
            EncryptThenMac = encryptThenMac;
        }

        public PacketCipher Mac { get; private set; }
        public bool EncryptThenMac { get; private set; }
    }

    // Writes packets to the connection's stream.
    internal class SshWriter
    {
        private readonly Stream stream;

        public SshWriter(Stream stream)
        {
            this.stream = stream;
        }

        public void Write(byte[] buffer, int offset, int count)
        {
            stream.Write(buffer, offset, count);
        }

        public void Flush()
        {
            stream.Flush();
        }
    }

    // A growing buffer of SSH data (big-endian numbers).
    internal class OutputBuffer
    {
        private readonly MemoryStream stream = new MemoryStream();

        public void WriteInt(int value)
        {
            SshBinary.WriteInt32ToStream(stream, value);
        }

        public void WriteBytes(byte[] bytes)
        {
            stream.Write(bytes, 0, bytes.Length);
        }

        public byte[] ToByteArray()
        {
            return stream.ToArray();
        }
    }

    // The transport of an SSH connection: the error it last met.
    internal class SshConnection
    {
        public Exception LastError { get; private set; }
        public string LastErrorMessage { get; private set; }

        public void SetError(Exception exception, string message)
        {
            LastError = exception;
            LastErrorMessage = message;
        }

        public void ClearError()
        {
            LastError = null;
            LastErrorMessage = null;
        }
    }

    // One SSH session: sends packets on its writer, encrypted and MACed once the keys are set, numbering them.
    internal class SshSession
    {
        internal readonly SshConnection sshConn = new SshConnection();
        private readonly SshWriter writer;
        private ICryptoTransform encryptor;
        private EncryptionOptions options;
        private int sequence;

        public SshSession(SshWriter writer)
        {
            this.writer = writer;
        }

        public Exception LastError { get; private set; }

        public void SetEncryption(ICryptoTransform encryptor, EncryptionOptions options)
        {
            this.encryptor = encryptor;
            this.options = options;
        }

        public void SendPacket(SshPacket packet)
        {
            packet.WritePacket(writer, encryptor, options, sequence++);
        }

        public void SetError(Exception exception, string message)
        {
            LastError = exception;
        }
    }

    internal interface IPacketBase
    {
        void SendPacket(SshPacket packet);
        void LogError(Exception exception, string message);
        void Flush();
    }

    internal abstract class PacketWriterBase
    {
        internal SshSession session;
    }
}

namespace Devart.Common
{
    internal static class BufferUtils
    {
        // 0 when count bytes agree, else the difference of the first bytes that differ.
        public static int MemCompare(byte[] a, int aOffset, byte[] b, int bOffset, int count)
        {
            for (int i = 0; i < count; i++)
            {
                int difference = a[aOffset + i] - b[bOffset + i];
                if (difference != 0)
                    return difference;
            }
            return 0;
        }
    }
}

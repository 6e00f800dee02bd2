/*
 * Models one SSH binary packet as its length, payload and random padding. CreatePacket builds
 * outgoing packets padded to the cipher block size. WritePacket writes the length, the
 * padding-length byte, the payload and the padding; when an encryptor is given it encrypts and
 * appends a MAC, in encrypt-then-MAC or MAC-then-encrypt order. FromPlainBuffer parses a packet
 * body already in memory, and ReadEncryptedPacket joins a decrypted first block with the decrypted
 * rest and checks the MAC that follows.
 */
using System;
using System.Security.Cryptography;
using Devart.Common;
using Devart.Cryptography;

namespace Devart.Security.Ssh
{
	internal class SshPacket 
	{
		private const int MINIMUM_PADDING = 4;
		
		private const int WITHOUT_IV	= 1;
		private const int WITH_IV		= 4;

		/// <summary>
		/// The packet length as on the wire: the padding-length byte plus the payload plus the
		/// padding, without the 4-byte length field itself.
		/// </summary>
		private int	      length;
		private byte[]    data;
		private byte[]    padding;

		private const int MAX_PACKET_LEN = 512*1024;

		public const int MaxBufferSize = 32*1024;

		/// <summary>
		/// Payload data
		/// </summary>
		public byte[] GetPayload() 
		{
			return data;
		}

		private byte[] ComputeMac(byte[] packet, int counter, PacketCipher mac)
		{
			// 8 + length equals 4 counter bytes plus the whole packet, because the packet holds 4
			// + length bytes.
			byte[] macData = new byte[8 + length];
			SshBinary.WriteInt32(macData, 0, counter);
			Buffer.BlockCopy(packet, 0, macData, 4, packet.Length);
			return mac.ComputeHash(macData);
		}

		/// <summary>
		/// Packet creation
		/// </summary>
		public void WritePacket(SshWriter stream, ICryptoTransform encryptor, EncryptionOptions info, int counter) 
		{
			byte[] PreBytes	= new byte[5];

			SshBinary.WriteInt32(PreBytes, 0, length);
			PreBytes[PreBytes.Length - 1] = (byte)padding.Length;

			if (encryptor == null) 
			{
				stream.Write(PreBytes, 0, PreBytes.Length);
				stream.Write(data, 0, data.Length);
				stream.Write(padding, 0, padding.Length);
			}
			else 
			{
				byte[] AllBytes = new byte[PreBytes.Length + data.Length + padding.Length];

				Buffer.BlockCopy(PreBytes,		0, AllBytes, 0,											PreBytes.Length);
				Buffer.BlockCopy(data,			0, AllBytes, PreBytes.Length,							data.Length);
				Buffer.BlockCopy(padding,		0, AllBytes, PreBytes.Length + data.Length,				padding.Length);

				byte[] mac = null;

				if (info.EncryptThenMac)
				{
					// In encrypt-then-MAC mode the length field stays in clear, and the MAC covers
					// the ciphertext.
					encryptor.TransformBlock(AllBytes, 4, AllBytes.Length - 4, AllBytes, 4);
					mac = ComputeMac(AllBytes, counter, info.Mac);
				}
				else
				{
					// Otherwise the MAC is taken over the plaintext, and then the whole packet is
					// encrypted in place.
					mac = ComputeMac(AllBytes, counter, info.Mac);
					encryptor.TransformBlock(AllBytes, 0, AllBytes.Length, AllBytes, 0);
				}

				stream.Write(AllBytes, 0, AllBytes.Length);
				stream.Write(mac, 0, mac.Length);
			}

			stream.Flush();
		}

		/// <summary>
		/// New packet containing payload that will need padding and MAC
		/// </summary>
		public static SshPacket CreatePacket(byte[] payload, int start, int length, int blocksize, Random random, EncryptionOptions mac) 
		{
			SshPacket repl = new SshPacket();

			// In encrypt-then-MAC mode the 4 clear length bytes don't count toward block
			// alignment.
			int enlen		= mac != null && mac.EncryptThenMac ? 4 : 0;
			// Example with block size 16 and no encrypt-then-MAC: a 20-byte payload gives 25 % 16
			// = 9 and 7 bytes of padding. A 25-byte payload leaves 2, which is below 4, so the
			// padding becomes 18. An exact multiple gets a full 16.
			int leftover	= blocksize - (5 + length - enlen) % blocksize;

			while (leftover<MINIMUM_PADDING)
				leftover += blocksize;
			
			repl.padding = new byte[leftover];
			random.NextBytes(repl.padding);
			
			// The whole payload array is kept by reference, so later changes to it show up in the
			// packet.
			if (start == 0 && length == payload.Length)
				repl.data = payload;
			else 
			{
				repl.data = new byte[length];
				Buffer.BlockCopy(payload, start, repl.data, 0, length);
			}
			
			repl.length = 1 + repl.data.Length + repl.padding.Length;

			return repl;
		}


		/// <summary>
		/// Already received packet
		/// </summary>
		public static SshPacket FromPlainBuffer(byte[] buffer, int start, int length) 
		{
			SshPacket repl = new SshPacket();
			repl.length = length;

			if ((repl.length >= MAX_PACKET_LEN) || (repl.length <= 0))  
				throw new SshProtocolException(String.Format("packet size {0} is invalid", repl.length));

			// length counts bytes from the padding-length byte at start onward, and the payload
			// follows that byte.
			int padlen	= buffer[start++];

			// The padding must be at least 4 bytes and must leave room for the padding-length byte
			// itself.
			if (padlen<MINIMUM_PADDING || padlen > repl.length - 1)
				throw new SshProtocolException(String.Format("padding length {0} is invalid", padlen));

			// payload	= total length - padding length - padding length byte (1byte)
			repl.data	= new byte[repl.length-1-padlen];

			Buffer.BlockCopy(buffer, start, repl.data, 0, repl.data.Length);
			return repl;
		}

		/// <summary>
		/// Creates packet from data received from connection
		/// </summary>
		public static SshPacket ReadEncryptedPacket(byte[] firstBlock, byte[] buffer, int offset, ICryptoTransform decryptor, int sequence, EncryptionOptions options) 
		{
			SshPacket repl = new SshPacket();
			// The length is read from the first 4 bytes of firstBlock and checked before any
			// buffer is sized from it.
			repl.length = SshBinary.ReadInt32(firstBlock, 0);

			if ((repl.length >= MAX_PACKET_LEN) || (repl.length <= 0))  
				throw new SshProtocolException(String.Format("packet size {0} is invalid", repl.length));

			OutputBuffer first = new OutputBuffer();
			first.WriteInt(sequence);
			first.WriteBytes(firstBlock);

			byte[] encfirst = null;

			if (options.EncryptThenMac)
			{
				// In encrypt-then-MAC mode the MAC input is the sequence number, the length and
				// length bytes from offset, copied before offset moves.
				encfirst = new byte[8 + repl.length];
				SshBinary.WriteInt32(encfirst, 0, sequence);
				SshBinary.WriteInt32(encfirst, 4, repl.length);
				Buffer.BlockCopy(buffer, offset, encfirst, 8, repl.length);
			}

			// Only the bytes not already in firstBlock are decrypted, and offset then points past
			// them to the received MAC.
			if (repl.length > firstBlock.Length - 4) 
			{
				byte[] encrypted = new byte[repl.length + 4 - firstBlock.Length];
				decryptor.TransformBlock(buffer, offset, encrypted.Length, encrypted, 0);
				offset += encrypted.Length;

				first.WriteBytes(encrypted);
			}

			byte[] raw		= first.ToByteArray();

			// raw starts with 4 sequence bytes and 4 length bytes, so byte 8 is the padding length
			// and the payload begins at 9.
			int    padding	= raw[8];

			if (padding<MINIMUM_PADDING)
				throw new SshProtocolException("padding length is invalid");

			int    payloadOffset	= 9;
			// When the rest was decrypted, raw holds 8 + length bytes, so this equals length - 1 -
			// padding.
			int    payloadLen		= raw.Length - payloadOffset - padding;

			if (payloadLen < 0)
				throw new SshProtocolException("padding length is invalid");

			byte[] payload		= new byte[payloadLen];

			Buffer.BlockCopy(raw, payloadOffset, payload, 0, payload.Length);			
			
			repl.data	= payload;

			// The expected MAC is computed over raw, which begins with the sequence number, or
			// over the encrypt-then-MAC input. It is compared with GetHashLength bytes at offset.
			if (BufferUtils.MemCompare(!options.EncryptThenMac ? options.Mac.ComputeHash(raw) : options.Mac.ComputeHash(encfirst), 0, buffer, offset, options.Mac.GetHashLength()) != 0) 
				throw new SshProtocolException("MAC Error");

			return repl;
		}
	}
}

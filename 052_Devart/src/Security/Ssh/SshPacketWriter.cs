using System;

namespace Devart.Security.Ssh
{
	/// <summary>
	/// Routes packets and errors to the owning session, and records errors on its connection too.
	/// </summary>
	internal class SshPacketWriter : PacketWriterBase, IPacketBase
	{
		internal SshPacketWriter(SshSession session)
		{
			api = session;
		}

		public void SendPacket (SshPacket packet)
		{
			api.SendPacket (packet);
		}

		public void LogError (Exception exception, string message)
		{
			api.SetError (exception, message);
			api.sshConn.SetError (exception, message);
		}

		public void Flush()
		{
			api.sshConn.ClearError();
		}
	}
}

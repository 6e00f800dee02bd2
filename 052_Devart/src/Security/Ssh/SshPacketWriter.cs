using System;

namespace Devart.Security.Ssh
{
	/// <summary>
	/// Hands packets to the session and records errors on both the session and its connection.
	/// Flush sends nothing and only clears the connection's error.
	/// </summary>
	internal class SshPacketWriter : PacketWriterBase, IPacketBase
	{
		internal SshPacketWriter(SshSession session)
		{
			this.session = session;
		}

		public void SendPacket (SshPacket packet)
		{
			session.SendPacket (packet);
		}

		public void LogError (Exception exception, string message)
		{
			session.SetError (exception, message);
			session.sshConn.SetError (exception, message);
		}

		public void Flush()
		{
			session.sshConn.ClearError();
		}
	}
}

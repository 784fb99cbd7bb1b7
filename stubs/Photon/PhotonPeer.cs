// Stands in for the Photon client library (ExitGames.Client.Photon); the peer talks to GameServerStandIn in this process.
using System.Collections.Generic;

namespace ExitGames.Client.Photon
{
	public enum ConnectionProtocol : byte { Udp = 0 }

	public enum DebugLevel : byte { }

	public enum StatusCode
	{
		Connect = 1024,
		Disconnect = 1025,
		DisconnectByServer = 1041,
		DisconnectByServerUserLimit = 1042,
		DisconnectByServerLogic = 1043,
		EncryptionEstablished = 1048
	}

	public interface IPhotonPeerListener
	{
		void OnOperationResponse(OperationResponse operationResponse);
		void OnStatusChanged(StatusCode statusCode);
		void OnEvent(EventData eventData);
	}

	public class OperationResponse
	{
		public byte OperationCode;
		public short ReturnCode;
		public string DebugMessage;
		public Dictionary<byte, object> Parameters;
	}

	public class EventData
	{
		public byte Code;
		public Dictionary<byte, object> Parameters;
	}

	public class PhotonPeer
	{
		readonly IPhotonPeerListener listener;
		readonly Queue<System.Action<IPhotonPeerListener>> incoming = new Queue<System.Action<IPhotonPeerListener>>();
		internal bool connected;

		public PhotonPeer(IPhotonPeerListener listener, ConnectionProtocol protocolType)
		{
			this.listener = listener;
		}

		public bool Connect(string serverAddress, string applicationName)
		{
			if (connected) return false;
			StatusCode status = GameServerStandIn.Attach(this, serverAddress) ? StatusCode.Connect : StatusCode.Disconnect;
			Deliver(l => l.OnStatusChanged(status));
			return true;
		}

		public bool EstablishEncryption()
		{
			if (!connected) return false;
			Deliver(l => l.OnStatusChanged(StatusCode.EncryptionEstablished));
			return true;
		}

		public void Disconnect()
		{
			if (!connected) return;
			GameServerStandIn.Detach(this);
			Deliver(l => l.OnStatusChanged(StatusCode.Disconnect));
		}

		public void StopThread()
		{
			GameServerStandIn.Detach(this);
			lock (incoming) incoming.Clear();
		}

		/// <summary>
		/// sendReliable, channelId and encrypt are ignored here, and the parameters go straight to
		/// GameServerStandIn.Receive; the real client uses these arguments when it queues the
		/// operation for sending.
		/// </summary>
		public bool OpCustom(byte customOpCode, Dictionary<byte, object> customOpParameters, bool sendReliable, byte channelId = 0, bool encrypt = false)
		{
			if (!connected) return false;
			GameServerStandIn.Receive(this, customOpCode, customOpParameters);
			return true;
		}

		public void Service()
		{
			GameServerStandIn.Release(this);
			int count;
			lock (incoming) count = incoming.Count;
			for (; count > 0; count--)
			{
				System.Action<IPhotonPeerListener> next;
				lock (incoming)
				{
					if (incoming.Count == 0) return;
					next = incoming.Dequeue();
				}
				next(listener);
			}
		}

		internal void Deliver(System.Action<IPhotonPeerListener> call)
		{
			lock (incoming) incoming.Enqueue(call);
		}
	}
}

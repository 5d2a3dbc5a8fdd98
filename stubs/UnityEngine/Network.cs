// Stand-in for Unity's legacy networking (Network, NetworkView, NetworkPlayer, BitStream, RPCs).
// This copy of the program plays alone: a server starts and instantiates locally, RPCs reach the
// local views, and a connect finds no server.
using System;
using System.Collections.Generic;

namespace UnityEngine {
	public enum RPCMode { Server, Others, OthersBuffered, All, AllBuffered }
	public enum NetworkStateSynchronization { Off, ReliableDeltaCompressed, Unreliable }
	public enum NetworkDisconnection { LostConnection = 20, Disconnected = 19 }
	public enum NetworkPeerType { Disconnected, Server, Client, Connecting }

	public enum NetworkConnectionError {
		NoError = 0,
		RSAPublicKeyMismatch = 21,
		CreateSocketOrThreadFailure = -2,
		ConnectionFailed = 15,
		AlreadyConnectedToServer = 16,
		InvalidPassword = 23,
		TooManyConnectedPlayers = 18,
		EmptyConnectTarget = -4,
		IncorrectParameters = -3
	}

	public struct NetworkViewID {
		internal int id;
		public override string ToString() { return "NetworkViewID " + id; }
	}

	public struct NetworkPlayer {
		internal int index;
		public string ipAddress;
		public int port;

		public static bool operator ==(NetworkPlayer a, NetworkPlayer b) { return a.index == b.index && a.ipAddress == b.ipAddress; }
		public static bool operator !=(NetworkPlayer a, NetworkPlayer b) { return !(a == b); }
		public override bool Equals(object other) { return other is NetworkPlayer && this == (NetworkPlayer)other; }
		public override int GetHashCode() { return index; }
		public override string ToString() { return index.ToString(); }
	}

	public struct NetworkMessageInfo {
		public NetworkPlayer sender;
		public double timestamp;
		public NetworkView networkView;
	}

	public class BitStream {
		internal List<object> values = new List<object>();
		int readIndex;
		public bool isWriting;
		public bool isReading { get { return !isWriting; } }

		void serialize<T>(ref T value) {
			if(isWriting) values.Add(value);
			else if(readIndex < values.Count) value = (T)values[readIndex++];
		}

		public void Serialize(ref float value) { serialize(ref value); }
		public void Serialize(ref int value) { serialize(ref value); }
		public void Serialize(ref bool value) { serialize(ref value); }
		public void Serialize(ref Vector3 value) { serialize(ref value); }
		public void Serialize(ref Quaternion value) { serialize(ref value); }
	}

	public class NetworkView : Behaviour {
		static int nextViewID = 1;
		public NetworkStateSynchronization stateSynchronization = NetworkStateSynchronization.ReliableDeltaCompressed;
		public Component observed;
		public NetworkViewID viewID = new NetworkViewID { id = nextViewID++ };
		public NetworkPlayer owner;

		public bool isMine {
			get { return owner == Network.player; }
		}

		public void RPC(string name, RPCMode mode, params object[] args) {
			if(mode == RPCMode.Others || mode == RPCMode.OthersBuffered || mode == RPCMode.Server && Network.isServer == false) return;
			foreach(Component c in gameObject.GetComponents<MonoBehaviour>()) {
				System.Reflection.MethodInfo m = c.GetType().GetMethod(name, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic);
				if(m != null) m.Invoke(c, args);
			}
		}
	}

	public static class Network {
		public static NetworkPlayer player = new NetworkPlayer { index = 0, ipAddress = "127.0.0.1" };
		public static bool isServer;
		public static bool isClient;
		public static int sendRate = 15;

		public static NetworkPlayer[] connections {
			get { return new NetworkPlayer[0]; }
		}

		public static NetworkPeerType peerType {
			get { return isServer ? NetworkPeerType.Server : NetworkPeerType.Disconnected; }
		}

		static void tellAll(string message, object value) {
			foreach(GameObject go in Engine.sceneObjects()) {
				if(go.activeInHierarchy) go.SendMessage(message, value, SendMessageOptions.DontRequireReceiver);
			}
		}

		public static NetworkConnectionError InitializeServer(int connections, int listenPort, bool useNat) {
			isServer = true;
			tellAll("OnServerInitialized", null);
			return NetworkConnectionError.NoError;
		}

		public static NetworkConnectionError Connect(string ip, int remotePort) {
			if(string.IsNullOrEmpty(ip)) return NetworkConnectionError.EmptyConnectTarget;
			tellAll("OnFailedToConnect", NetworkConnectionError.ConnectionFailed);
			return NetworkConnectionError.NoError;
		}

		public static void Disconnect() {
			bool was = isServer || isClient;
			isServer = false;
			isClient = false;
			if(was) tellAll("OnDisconnectedFromServer", NetworkDisconnection.Disconnected);
		}

		public static Object Instantiate(Object prefab, Vector3 position, Quaternion rotation, int group) {
			return Object.Instantiate(prefab, position, rotation);
		}

		public static void Destroy(NetworkViewID viewID) {
			foreach(NetworkView view in Object.FindObjectsOfType<NetworkView>()) {
				if(view.viewID.id == viewID.id) Object.Destroy(view.gameObject);
			}
		}

		public static void Destroy(GameObject go) {
			Object.Destroy(go);
		}

		public static void DestroyPlayerObjects(NetworkPlayer owner) {
		}

		public static void RemoveRPCs(NetworkPlayer owner) {
		}
	}
}

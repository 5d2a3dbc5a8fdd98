// Stand-in for Unity's legacy networking (Network, NetworkView, NetworkPlayer, BitStream, RPCs).
// Copies of the program play together over loopback TCP only: the server listens on its own address
// (GAME_NETWORK_ADDRESS, a loopback address, 127.0.0.1 by default), a client connects from its own,
// and all traffic passes the server, which keeps the buffered calls for players that connect later.
// Sockets are read on their own threads; the messages reach the game on the main thread once a frame
// (update, from Engine.frame), and while a session is open the frames keep pace with the wall clock.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;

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
			Network.rpc(this, name, mode, args);
		}

		// Runs an [RPC] method of that name on the scripts of this object (a last NetworkMessageInfo is added).
		internal void call(string name, object[] args, NetworkMessageInfo info) {
			info.networkView = this;
			foreach(MonoBehaviour c in gameObject.GetComponents<MonoBehaviour>()) {
				MethodInfo m = c.GetType().GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
				if(m == null || !m.IsDefined(typeof(RPC), true)) continue;
				object[] a = args;
				if(m.GetParameters().Length == args.Length + 1) {
					a = new object[args.Length + 1];
					args.CopyTo(a, 0);
					a[args.Length] = info;
				}
				Network.invoke(c, m, a);
			}
		}
	}

	public static class Network {
		public static NetworkPlayer player = new NetworkPlayer { index = 0, ipAddress = address() };
		public static bool isServer;
		public static bool isClient;
		public static float sendRate = 15f;

		enum Kind : byte { Hello, Welcome, Instantiate, Rpc, State, Destroy, DestroyPlayer, RemoveRPCs, Bye }

		class Peer {
			public TcpClient tcp;
			public NetworkPlayer player;
			public bool known;
		}

		class Buffered {
			public NetworkPlayer sender;
			public int[] views;
			public byte[] message;
		}

		// Work handed from the socket threads to the main thread; a closed session's work is dropped.
		static ConcurrentQueue<Action> inbox = new ConcurrentQueue<Action>();
		static List<Peer> peers = new List<Peer>();
		static List<Buffered> buffer = new List<Buffered>();
		static Dictionary<int, NetworkView> views = new Dictionary<int, NetworkView>();
		static Dictionary<string, Object> originals = new Dictionary<string, Object>();
		static TcpListener listener;
		static NetworkPlayer server;
		static bool connecting;
		static int session, nextPlayer, nextView;
		static float sendTimer;
		static double paceAt;
		static System.Diagnostics.Stopwatch clock = System.Diagnostics.Stopwatch.StartNew();

		static string address() {
			string a = Environment.GetEnvironmentVariable("GAME_NETWORK_ADDRESS");
			IPAddress ip;
			return a != null && IPAddress.TryParse(a, out ip) && IPAddress.IsLoopback(ip) ? a : "127.0.0.1";
		}

		static bool open {
			get { return isServer || isClient || connecting; }
		}

		public static NetworkPlayer[] connections {
			get {
				List<NetworkPlayer> list = new List<NetworkPlayer>();
				if(isClient) list.Add(server);
				else foreach(Peer p in peers) if(p.known) list.Add(p.player);
				return list.ToArray();
			}
		}

		public static NetworkPeerType peerType {
			get { return isServer ? NetworkPeerType.Server : isClient ? NetworkPeerType.Client : connecting ? NetworkPeerType.Connecting : NetworkPeerType.Disconnected; }
		}

		/// <summary>
		/// The connections limit and useNat are ignored here: Unity turns away players past the
		/// limit, but this server accepts every incoming connection for as long as the session
		/// stays open.
		/// </summary>
		public static NetworkConnectionError InitializeServer(int connections, int listenPort, bool useNat) {
			if(open) return NetworkConnectionError.AlreadyConnectedToServer;
			try {
				listener = new TcpListener(IPAddress.Parse(player.ipAddress), listenPort);
				listener.Start();
			} catch(SocketException e) {
				Debug.LogError("Network: server not started: " + e.Message);
				listener = null;
				return NetworkConnectionError.CreateSocketOrThreadFailure;
			}
			int s = ++session;
			isServer = true;
			player.index = 0;
			player.port = listenPort;
			server = player;
			TcpListener l = listener;
			thread(() => {
				try {
					while(true) {
						TcpClient c = l.AcceptTcpClient();
						inbox.Enqueue(() => { if(s == session) join(c); else c.Close(); });
					}
				} catch(Exception) {
				}
			});
			post(s, () => tellAll("OnServerInitialized", null));
			return NetworkConnectionError.NoError;
		}

		public static NetworkConnectionError Connect(string ip, int remotePort) {
			if(string.IsNullOrEmpty(ip)) return NetworkConnectionError.EmptyConnectTarget;
			if(open) return NetworkConnectionError.AlreadyConnectedToServer;
			IPAddress target;
			if(!IPAddress.TryParse(ip.Trim(), out target)) return NetworkConnectionError.IncorrectParameters;
			TcpClient c;
			try {
				c = new TcpClient(new IPEndPoint(IPAddress.Parse(player.ipAddress), 0));
			} catch(SocketException e) {
				Debug.LogError("Network: no socket on " + player.ipAddress + ": " + e.Message);
				return NetworkConnectionError.CreateSocketOrThreadFailure;
			}
			int s = ++session;
			connecting = true;
			thread(() => {
				// Unlike Unity, a target that is not a loopback address is never dialed; the
				// attempt is reported as a failed connection, through OnFailedToConnect on the
				// next update.
				bool ok = IPAddress.IsLoopback(target);
				try {
					if(ok) c.Connect(target, remotePort);
				} catch(SocketException) {
					ok = false;
				}
				inbox.Enqueue(() => {
					if(s != session) c.Close();
					else if(ok) join(c);
					else failed(c);
				});
			});
			return NetworkConnectionError.NoError;
		}

		public static void Disconnect() {
			if(!open) return;
			bool was = isServer || isClient;
			foreach(Peer p in peers) send(p, new byte[] { (byte)Kind.Bye });
			close();
			if(was) tellAll("OnDisconnectedFromServer", NetworkDisconnection.Disconnected);
		}

		public static Object Instantiate(Object prefab, Vector3 position, Quaternion rotation, int group) {
			Object result = Object.Instantiate(prefab, position, rotation);
			if(!isServer && !isClient) return result;
			string name = gameObjectOf(prefab).name;
			originals[name] = prefab;
			int[] ids = new int[gameObjectOf(result).GetComponentsInChildren<NetworkView>(true).Length];
			for(int i = 0; i < ids.Length; i++) ids[i] = (player.index + 1) * 100000 + ++nextView;
			own(gameObjectOf(result), player, ids);
			spread(message(Kind.Instantiate, w => {
				w.Write(name);
				write(w, position);
				write(w, rotation);
				// The group travels with the message, but the receiving copy reads and discards
				// it, so it has none of the effect Unity's network groups have on the instantiated
				// object's traffic.
				w.Write(group);
				write(w, player);
				w.Write(ids.Length);
				foreach(int id in ids) w.Write(id);
			}), null, true, player, ids);
			gameObjectOf(result).SendMessage("OnNetworkInstantiate", info(player), SendMessageOptions.DontRequireReceiver);
			return result;
		}

		public static void Destroy(NetworkViewID viewID) {
			destroyView(viewID.id);
			spread(message(Kind.Destroy, w => w.Write(viewID.id)), null, false, player, null);
		}

		public static void Destroy(GameObject go) {
			NetworkView view = go.GetComponent<NetworkView>();
			if(view != null) Destroy(view.viewID);
			else Object.Destroy(go);
		}

		public static void DestroyPlayerObjects(NetworkPlayer owner) {
			destroyOwned(owner);
			spread(message(Kind.DestroyPlayer, w => write(w, owner)), null, false, player, null);
		}

		// The server drops the buffered calls of that player; a client asks the server to.
		public static void RemoveRPCs(NetworkPlayer owner) {
			if(isServer) buffer.RemoveAll(b => b.sender == owner);
			else spread(message(Kind.RemoveRPCs, w => write(w, owner)), null, false, player, null);
		}

		internal static void rpc(NetworkView view, string name, RPCMode mode, object[] args) {
			if(mode == RPCMode.All || mode == RPCMode.AllBuffered || mode == RPCMode.Server && !isClient) view.call(name, args, info(player));
			if(mode == RPCMode.Server && isServer) return;
			spread(message(Kind.Rpc, w => {
				w.Write(view.viewID.id);
				w.Write(name);
				w.Write((byte)mode);
				write(w, player);
				w.Write(args.Length);
				foreach(object a in args) writeValue(w, a);
			}), null, mode == RPCMode.AllBuffered || mode == RPCMode.OthersBuffered, player, new int[] { view.viewID.id });
		}

		// Once a frame, on the main thread: keeps pace with the wall clock, hands over what arrived
		// and sends the owned views' state sendRate times a second.
		internal static void update() {
			if(open) {
				double now = clock.Elapsed.TotalSeconds;
				if(paceAt > now) Thread.Sleep(TimeSpan.FromSeconds(paceAt - now));
				paceAt = Math.Max(paceAt, now) + Time.unscaledDeltaTime;
			}
			Action work;
			while(inbox.TryDequeue(out work)) work();
			if(!isServer && !isClient) return;
			sendTimer += Time.unscaledDeltaTime;
			if(sendTimer < 1f / sendRate) return;
			sendTimer = Mathf.Min(sendTimer - 1f / sendRate, 1f / sendRate);
			foreach(NetworkView view in live()) {
				// Unity syncs an observed Transform, Rigidbody or Animation by itself; here only a
				// MonoBehaviour's OnSerializeNetworkView is called, so a view observing anything
				// else sends no state at all.
				if(!view.isMine || view.stateSynchronization == NetworkStateSynchronization.Off || !(view.observed is MonoBehaviour) || !view.isActiveAndEnabled) continue;
				// ReliableDeltaCompressed and Unreliable are treated alike: every value the script
				// writes goes out over TCP on each tick, whereas Unity's delta mode sends nothing
				// for a view whose state did not change.
				BitStream stream = new BitStream { isWriting = true };
				serialize(view, stream, info(player));
				spread(message(Kind.State, w => {
					w.Write(view.viewID.id);
					write(w, player);
					w.Write((double)Time.unscaledTime);
					w.Write(stream.values.Count);
					foreach(object v in stream.values) writeValue(w, v);
				}), null, false, player, null);
			}
		}

		// Clears the session, the views and the queue (each test and scene start starts alone).
		internal static void reset() {
			close();
			Action work;
			while(inbox.TryDequeue(out work)) {
			}
			views.Clear();
			originals.Clear();
			nextView = 0;
			paceAt = 0;
		}

		static void close() {
			session++;
			foreach(Peer p in peers) p.tcp.Close();
			peers.Clear();
			if(listener != null) listener.Stop();
			listener = null;
			buffer.Clear();
			isServer = isClient = connecting = false;
			player.index = 0;
			nextPlayer = 0;
			sendTimer = 0f;
		}

		static void thread(ThreadStart work) {
			Thread t = new Thread(work);
			t.IsBackground = true;
			t.Start();
		}

		static void post(int s, Action work) {
			inbox.Enqueue(() => { if(s == session) work(); });
		}

		static void join(TcpClient c) {
			Peer p = new Peer { tcp = c };
			peers.Add(p);
			int s = session;
			thread(() => {
				try {
					BinaryReader r = new BinaryReader(c.GetStream());
					while(true) {
						int length = r.ReadInt32();
						byte[] m = r.ReadBytes(length);
						if(m.Length < length) break;
						post(s, () => receive(p, m));
					}
				} catch(Exception) {
				}
				post(s, () => lost(p, NetworkDisconnection.LostConnection));
			});
			if(isServer) return;
			send(p, message(Kind.Hello, w => w.Write(player.ipAddress)));
		}

		static void failed(TcpClient c) {
			c.Close();
			connecting = false;
			tellAll("OnFailedToConnect", NetworkConnectionError.ConnectionFailed);
		}

		static void lost(Peer p, NetworkDisconnection how) {
			if(!peers.Remove(p)) return;
			p.tcp.Close();
			if(isServer) {
				if(p.known) tellAll("OnPlayerDisconnected", p.player);
				return;
			}
			bool was = isClient;
			close();
			if(was) tellAll("OnDisconnectedFromServer", how);
			else tellAll("OnFailedToConnect", NetworkConnectionError.ConnectionFailed);
		}

		static void receive(Peer from, byte[] m) {
			if(!peers.Contains(from)) return;
			BinaryReader r = new BinaryReader(new MemoryStream(m));
			switch((Kind)r.ReadByte()) {
			case Kind.Hello:
				from.player = new NetworkPlayer { index = ++nextPlayer, ipAddress = r.ReadString(), port = ((IPEndPoint)from.tcp.Client.RemoteEndPoint).Port };
				from.known = true;
				send(from, message(Kind.Welcome, w => {
					w.Write(from.player.index);
					write(w, player);
				}));
				foreach(Buffered b in buffer) send(from, b.message);
				tellAll("OnPlayerConnected", from.player);
				break;
			case Kind.Welcome:
				player.index = r.ReadInt32();
				server = readPlayer(r);
				from.player = server;
				from.known = true;
				connecting = false;
				isClient = true;
				tellAll("OnConnectedToServer", null);
				break;
			case Kind.Instantiate:
				instantiated(r, m, from);
				break;
			case Kind.Rpc: {
				int id = r.ReadInt32();
				string name = r.ReadString();
				RPCMode mode = (RPCMode)r.ReadByte();
				NetworkPlayer sender = readPlayer(r);
				object[] args = new object[r.ReadInt32()];
				for(int i = 0; i < args.Length; i++) args[i] = readValue(r);
				NetworkView view = find(id);
				// Unlike Unity, where the timestamp marks when the RPC was sent, an RPC's
				// timestamp here is this copy's Time.unscaledTime on arrival; state messages
				// instead carry the sender's unscaledTime.
				if(view != null) view.call(name, args, info(sender));
				if(mode != RPCMode.Server) spread(m, from, mode == RPCMode.AllBuffered || mode == RPCMode.OthersBuffered, sender, new int[] { id });
				break;
			}
			case Kind.State: {
				NetworkView view = find(r.ReadInt32());
				NetworkPlayer sender = readPlayer(r);
				double time = r.ReadDouble();
				BitStream stream = new BitStream();
				int count = r.ReadInt32();
				for(int i = 0; i < count; i++) stream.values.Add(readValue(r));
				if(view != null) serialize(view, stream, new NetworkMessageInfo { sender = sender, timestamp = time });
				spread(m, from, false, sender, null);
				break;
			}
			case Kind.Destroy:
				destroyView(r.ReadInt32());
				spread(m, from, false, from.player, null);
				break;
			case Kind.DestroyPlayer:
				destroyOwned(readPlayer(r));
				spread(m, from, false, from.player, null);
				break;
			case Kind.RemoveRPCs:
				if(isServer) RemoveRPCs(readPlayer(r));
				break;
			case Kind.Bye:
				lost(from, NetworkDisconnection.Disconnected);
				break;
			}
		}

		// Another copy's Network.Instantiate: the prefab by its name, among those this copy instantiated
		// or under the prefabs.
		static void instantiated(BinaryReader r, byte[] m, Peer from) {
			string name = r.ReadString();
			Vector3 position = (Vector3)readValue(r);
			Quaternion rotation = (Quaternion)readValue(r);
			r.ReadInt32();
			NetworkPlayer owner = readPlayer(r);
			int[] ids = new int[r.ReadInt32()];
			for(int i = 0; i < ids.Length; i++) ids[i] = r.ReadInt32();
			spread(m, from, true, from.player, ids);
			Object prefab;
			if(!originals.TryGetValue(name, out prefab) || prefab == null) {
				Transform t = Engine.prefabs.Find(name);
				prefab = t != null ? t.gameObject : null;
			}
			if(prefab == null) {
				Debug.LogError("Network.Instantiate: no prefab named " + name);
				return;
			}
			GameObject go = gameObjectOf(Object.Instantiate(prefab, position, rotation));
			own(go, owner, ids);
			go.SendMessage("OnNetworkInstantiate", info(owner), SendMessageOptions.DontRequireReceiver);
		}

		// A message this copy made (from null) or received goes on to the others: a client's own
		// to the server, the server's to every client but the one it came from; the server keeps it
		// when buffered.
		static void spread(byte[] m, Peer from, bool buffered, NetworkPlayer sender, int[] ids) {
			if(isServer) {
				foreach(Peer p in peers.ToArray()) {
					if(p != from && p.known) send(p, m);
				}
				if(buffered) buffer.Add(new Buffered { sender = sender, views = ids, message = m });
			} else if(isClient && from == null) {
				foreach(Peer p in peers.ToArray()) send(p, m);
			}
		}

		static void send(Peer p, byte[] m) {
			try {
				NetworkStream stream = p.tcp.GetStream();
				stream.Write(BitConverter.GetBytes(m.Length), 0, 4);
				stream.Write(m, 0, m.Length);
			} catch(Exception e) when(e is IOException || e is SocketException || e is ObjectDisposedException || e is InvalidOperationException) {
				// The peer's reader reports the loss.
			}
		}

		static void own(GameObject go, NetworkPlayer owner, int[] ids) {
			NetworkView[] list = go.GetComponentsInChildren<NetworkView>(true);
			for(int i = 0; i < list.Length && i < ids.Length; i++) {
				list[i].viewID = new NetworkViewID { id = ids[i] };
				list[i].owner = owner;
				views[ids[i]] = list[i];
			}
		}

		static List<NetworkView> live() {
			List<NetworkView> list = new List<NetworkView>();
			foreach(KeyValuePair<int, NetworkView> pair in new List<KeyValuePair<int, NetworkView>>(views)) {
				if(pair.Value == null) views.Remove(pair.Key);
				else list.Add(pair.Value);
			}
			return list;
		}

		static NetworkView find(int id) {
			NetworkView view;
			if(views.TryGetValue(id, out view) && view != null) return view;
			foreach(NetworkView v in Object.FindObjectsOfType<NetworkView>()) {
				if(v.viewID.id == id) return v;
			}
			return null;
		}

		static void destroyView(int id) {
			NetworkView view = find(id);
			if(view != null) Object.Destroy(view.gameObject);
			buffer.RemoveAll(b => b.views != null && Array.IndexOf(b.views, id) >= 0);
		}

		static void destroyOwned(NetworkPlayer owner) {
			foreach(NetworkView view in live()) {
				if(view.owner == owner) destroyView(view.viewID.id);
			}
		}

		static GameObject gameObjectOf(Object o) {
			return o is Component ? ((Component)o).gameObject : (GameObject)o;
		}

		static NetworkMessageInfo info(NetworkPlayer sender) {
			return new NetworkMessageInfo { sender = sender, timestamp = Time.unscaledTime };
		}

		static void serialize(NetworkView view, BitStream stream, NetworkMessageInfo info) {
			info.networkView = view;
			MethodInfo m = view.observed == null ? null : view.observed.GetType().GetMethod("OnSerializeNetworkView", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			if(m != null) invoke(view.observed, m, new object[] { stream, info });
		}

		internal static void invoke(object target, MethodInfo m, object[] args) {
			try {
				m.Invoke(target, args);
			} catch(TargetInvocationException e) {
				Debug.LogException(e.InnerException);
			} catch(ArgumentException e) {
				Debug.LogException(e);
			}
		}

		static void tellAll(string message, object value) {
			foreach(GameObject go in Engine.sceneObjects()) {
				if(go.activeInHierarchy) go.SendMessage(message, value, SendMessageOptions.DontRequireReceiver);
			}
		}

		static byte[] message(Kind kind, Action<BinaryWriter> body) {
			MemoryStream m = new MemoryStream();
			BinaryWriter w = new BinaryWriter(m);
			w.Write((byte)kind);
			body(w);
			w.Flush();
			return m.ToArray();
		}

		static void write(BinaryWriter w, NetworkPlayer p) {
			w.Write(p.index);
			w.Write(p.ipAddress ?? "");
			w.Write(p.port);
		}

		static NetworkPlayer readPlayer(BinaryReader r) {
			return new NetworkPlayer { index = r.ReadInt32(), ipAddress = r.ReadString(), port = r.ReadInt32() };
		}

		static void write(BinaryWriter w, Vector3 v) {
			writeValue(w, v);
		}

		static void write(BinaryWriter w, Quaternion q) {
			writeValue(w, q);
		}

		// RPC arguments and state values, each with a type mark.
		static void writeValue(BinaryWriter w, object v) {
			if(v is string) {
				w.Write('s');
				w.Write((string)v);
			} else if(v is int) {
				w.Write('i');
				w.Write((int)v);
			} else if(v is float) {
				w.Write('f');
				w.Write((float)v);
			} else if(v is bool) {
				w.Write('b');
				w.Write((bool)v);
			} else if(v is Vector3) {
				Vector3 a = (Vector3)v;
				w.Write('v');
				w.Write(a.x);
				w.Write(a.y);
				w.Write(a.z);
			} else if(v is Quaternion) {
				Quaternion q = (Quaternion)v;
				w.Write('q');
				w.Write(q.x);
				w.Write(q.y);
				w.Write(q.z);
				w.Write(q.w);
			} else if(v is NetworkPlayer) {
				w.Write('p');
				write(w, (NetworkPlayer)v);
			} else if(v is NetworkViewID) {
				w.Write('n');
				w.Write(((NetworkViewID)v).id);
			} else {
				throw new ArgumentException("Network: a " + (v == null ? "null" : v.GetType().Name) + " can't be sent");
			}
		}

		static object readValue(BinaryReader r) {
			switch(r.ReadChar()) {
			case 's': return r.ReadString();
			case 'i': return r.ReadInt32();
			case 'f': return r.ReadSingle();
			case 'b': return r.ReadBoolean();
			case 'v': return new Vector3(r.ReadSingle(), r.ReadSingle(), r.ReadSingle());
			case 'q': return new Quaternion(r.ReadSingle(), r.ReadSingle(), r.ReadSingle(), r.ReadSingle());
			case 'p': return readPlayer(r);
			default: return new NetworkViewID { id = r.ReadInt32() };
			}
		}
	}
}

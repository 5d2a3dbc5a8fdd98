/*
 * Finds and joins LAN games by UDP broadcast and runs the session on Unity's legacy networking.
 * updateRoles applies the static targetRole. A host starts a server and broadcasts its IP every
 * second from Update. A member listens for one such broadcast, whose address sets needToConnect so
 * that the next Update calls Network.Connect. The static Connected and IsServer flags record the
 * session state for other classes, and each role switch, failure or disconnect closes the sockets
 * and re-enters the matching path.
 */
using UnityEngine;
using System.Net;
using System.Net.Sockets;
using System.Text;

public class ServerManager : MonoBehaviour {

	public enum Roles {
		Host,
		Member,
		None
	}

	public static Roles targetRole = Roles.None;
	private Roles currentRole = Roles.None;
	/// <summary>
	/// The game session uses this port; discovery listens on port + 1, and the host's broadcast
	/// socket binds port + 2.
	/// </summary>
	private int connectionPort = 21247;
	private string gameName = "Pilot Flight";

	[SerializeField]
	PlayerViaNet playerViaNet;
	[SerializeField]
	string announceAddress = "255.255.255.255";

	PlayerViaNet activePlayerNet;

	void Start () {
	}

	public void updateRoles() {
		// Nothing happens unless targetRole differs from the role last applied.
		if(currentRole != targetRole) {
			currentRole = targetRole;
			if(Connected)
				disconnect();
			if(receiver != null) {
				receiver.Close();
				receiver = null;
			}

			switch(currentRole) {
				case Roles.Host:
					createGame();
					break;
				case Roles.Member:
					joinGame();
					break;
			}
		}
	}


	enum NetworkState {
		RequestHost,
		RequestHostWait,
		CreateServer,
		JoinServer,
		ready
	}

	NetworkState state;

	public static ServerManager instance;
	float timer = 3;

	void Awake() {
		instance = this;
	}

	void OnDestroy() {
		// The discovery sockets are released with the manager, so their ports are free again.
		if(sender != null) {
			sender.Close();
			sender = null;
		}
		if(receiver != null) {
			receiver.Close();
			receiver = null;
		}
	}

	string debugText = string.Empty;
	void OnGUI () {
	}

	public static bool Connected;
	public static bool IsServer;

	void createGame() {
		print("became host");
		Connected = true;
		IsServer = true;
		IP = Network.player.ipAddress;

		// Allows up to 32 incoming connections on the game port, without NAT punchthrough.
		Network.InitializeServer(32, connectionPort, false);
		if(sender == null) {
			sender = new UdpClient(connectionPort + 2, AddressFamily.InterNetwork);
			groupEP = new IPEndPoint(IPAddress.Parse(announceAddress), connectionPort + 1);
		}
		if(receiver != null) {
			receiver.Close();
			receiver = null;
		}

		debugLog("Network", "Create game " + IP);
	}

	float sendDuration = 0;
	/// <summary>
	/// ASCII encodes one byte per character, so message.Length is the byte count. If the socket is
	/// missing, createGame is run to open it instead of sending.
	/// </summary>
	void SendData() {
		string message = Network.player.ipAddress;
		if(message != string.Empty) {
			if(sender == null) {
				createGame();
			}
			else {
				sender.Send(Encoding.ASCII.GetBytes(message), message.Length, groupEP);
			}
			Debug.Log("send message " + message);
		}
	}

	public void StartReceivingIP()
	{
		try {
			if(receiver != null) {
				receiver.Close();
				receiver = null;
			}

			receiver = new UdpClient(connectionPort + 1);
			receiver.BeginReceive(new System.AsyncCallback(ReceiveData), receiver);

		}
		catch(SocketException e){
			debugLog("Socket exception", e.Message);
		}

	}

	private void ReceiveData(System.IAsyncResult result)
	{
		// Runs as a socket callback outside the main thread; a result from a receiver that has
		// already been replaced or closed is ignored.
		if(result.AsyncState != receiver) return;
		print("receive data");
		IPEndPoint ip = new IPEndPoint(IPAddress.Any, connectionPort + 1);
		if(IsServer) {
			((UdpClient)result.AsyncState).Close();
			receiver = null;
			return;
		}
		Debug.Log("IP received " + receiver);
		byte[] bytes;
		if(receiver != null)
			try { bytes = receiver.EndReceive(result, ref ip); } catch(System.Exception) { return; }
		else 
			return;

		string message = Encoding.ASCII.GetString(bytes);
		IP = message;
		debugText += "receive:" + message + "\n";
		needToConnect = true;

		// Closing after the first message means only one host address is accepted per join.
		receiver.Close();
		receiver = null;
	}

	void joinGame() {
		Connected = false;
		IsServer = false;
		needToConnect = false;

		IP = string.Empty;
		if(sender != null) {
			sender.Close();
			sender = null;
		}

		print("join game");
		StartReceivingIP();
	}

	void OnFailedToConnect(NetworkConnectionError info) {
		debugLog("Network error", info.ToString());
	}

	void OnServerInitialized() {
		debugLog("Network", "Server initialized and ready");
		addPlayer();
	}
	void debugLog(string category, string message) {
		// Clearing before appending keeps the log near 500 characters plus one entry.
		if(debugText.Length >= 500) {
			debugText = string.Empty;	
		}
		debugText += category + "\t" + message + "\n";
	}
	void OnConnectedToServer() {
		Connected = true;
		debugLog("Network", "Connected to server, Total player" + Network.connections.Length);
		addPlayer();
	}

	void OnDisconnectedFromServer(NetworkDisconnection info) {
		Connected = false;
		IsServer = false;
		needToConnect = false;
		// A member that loses its server goes back to listening for broadcasts.
		if(currentRole == Roles.Member && !Network.isServer) {
				print("try to connect again");
				joinGame();
		}
		if(Network.isServer)
			debugLog("Network", "Local server connection disconnected");
		else
		{
			if (info == NetworkDisconnection.LostConnection)
				debugLog("Network", "Lost connection to the server");
			else
				debugLog("Network", "Successfully disconnected from the server");
		}
	}

	void OnNetworkInstantiate(NetworkMessageInfo info)
	{
		debugLog("Network", "New object instantiated by " + info.sender);
	}

	void OnPlayerConnected(NetworkPlayer player)
	{
		debugLog("Network", "Player connected from " + player.ipAddress + ", Total player: " + Network.connections.Length);
	}

	public void disconnect() {
		Connected = false;
		IsServer = false;
		needToConnect = false;
		Network.Disconnect();
	}

	void addPlayer() {
		// The player object is spawned once per manager and set up again on each later connect or
		// server start.
		if(activePlayerNet == null)
			activePlayerNet = (PlayerViaNet) Network.Instantiate(playerViaNet, transform.position, transform.rotation, 0);
		activePlayerNet.setup(Network.player);
	}

	void OnPlayerDisconnected(NetworkPlayer player) {
		if(player == Network.player) {
			Connected = false;
			IsServer = false;
			needToConnect = false;
		}
		// Removes the departed player's buffered RPCs and network objects, so later joiners do not
		// receive them.
		Network.RemoveRPCs(player);
		Network.DestroyPlayerObjects(player);

		debugLog("Network", "Clean up after player " + player);
	}

	string IP;


	void Update () {
		//start handle network
		if(IsServer) 
		{
			if(sendDuration <= 0) {
				SendData();
				sendDuration = 1f;
			}
			else {
				sendDuration -= Time.deltaTime;
			}
		}

		// A failed connect attempt restarts discovery. needToConnect is cleared either way, so
		// each received address is tried once.
		if(needToConnect) {
			NetworkConnectionError e = Network.Connect(IP, connectionPort);
			if(e == NetworkConnectionError.NoError) {
				debugLog("Network", "Attempt to connect to: " + IP);
			}
			else {
				debugLog("Network", "Failed: "+  e);
				joinGame();
			}
			needToConnect = false;
		}
		//end handle network
	}
	bool needToConnect;
	bool queueRefreshHost;


	UdpClient sender, receiver;
	IPEndPoint groupEP;
}

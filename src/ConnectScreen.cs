/*
 * Start screen: fills the name field with the stored username. Its three actions set the network
 * role to member, host or none, save the typed name and start calibration through
 * Main.instance.premission. joinGame and playAlone start calibration before saving the name,
 * hostGame after.
 */
using UnityEngine;

public class ConnectScreen : MonoBehaviour {


    /// <summary>
    /// Serialized so the private field can be assigned in the editor.
    /// </summary>
    [SerializeField]
    tk2dUITextInput textInput;

	void Start () {
        textInput.Text = GameData.username;
        textInput.emptyDisplayLabel.text = GameData.username;
	}
	
    //JoinGame
    void joinGame()
    {
        ServerManager.targetRole = ServerManager.Roles.Member;

        Main.instance.premission.startCalibrate();

        //store name
        GameData.username = textInput.Text;
        GameData.save();

        Debug.Log("join");
    }

    void hostGame()
    {
        ServerManager.targetRole = ServerManager.Roles.Host;

        GameData.username = textInput.Text;
        GameData.save();

        Main.instance.premission.startCalibrate();
        Debug.Log("host");
    }

    void playAlone()
    {
        ServerManager.targetRole = ServerManager.Roles.None;

        Main.instance.premission.startCalibrate();

        GameData.username = textInput.Text;
        GameData.save();

        Debug.Log("play alone");
    }

    void Update()
    {
    }
}

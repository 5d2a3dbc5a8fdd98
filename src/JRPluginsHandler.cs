/*
 * Bridges Unity code to static methods of an Android plugin class, covering immersive mode, the
 * app's version code, and scheduling or clearing local notifications. Every call follows the same
 * path. It opens the UnityPlayer class, opens the plugin class, reads the current activity, then
 * calls one static Java method by name, passing the activity as the last argument. The nested
 * using blocks release each Java reference when the call ends, so nothing is kept between calls.
 * Two entry points go through the instance recorded in Start rather than being fully static.
 */
using UnityEngine;
using System.Security.Cryptography;

public class JRPluginsHandler : MonoBehaviour
{
	static bool pluginsEnabled = false;
	
	/// <summary>
	/// These statics are reassigned and disposed in every call, so they hold a live reference only
	/// inside a method's using blocks.
	/// </summary>
	static AndroidJavaClass unityPlayer;
	static AndroidJavaObject unityActivity;
	
	static AndroidJavaClass plugins;
	
	static JRPluginsHandler instance;

	static bool initialize = true;

	/// <summary>
	/// Records this component so getVersionCode and enableImmersionMode can reach it; until Start
	/// has run, instance is null and those two calls fail.
	/// </summary>
	void Start() {
		instance = this;
	}
	

	public void _immersion()
	{		
		using (unityPlayer = new AndroidJavaClass ("com.unity3d.player.UnityPlayer")){            

			using (plugins = new AndroidJavaClass ("com.torriro.jrplugins.AndroidPlugins")){
				using (unityActivity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity")){				
					plugins.CallStatic ("enableImmersion", unityActivity);
				}
			}
		
    	}
	}

	/// <summary>
	/// The int is produced inside the innermost block, and the using blocks still dispose all three
	/// Java references as the return leaves them.
	/// </summary>
	public int _versionCode()
	{
		using (unityPlayer = new AndroidJavaClass ("com.unity3d.player.UnityPlayer")){            
			using (plugins = new AndroidJavaClass ("com.torriro.jrplugins.AndroidPlugins")){
				using (unityActivity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity")){				
					return plugins.CallStatic<int> ("getBundleVersion", unityActivity);
				}
			}		
		}
	}

	public static int getVersionCode(){
		return instance._versionCode ();
	}

	public static void enableImmersionMode()
	{	

		instance._immersion ();

	
	}

	/// <summary>
	/// Sends alarmID before the activity, and the argument types and order must match the named
	/// Java method's signature.
	/// </summary>
	public static void clearNotification(int alarmID){
				
		using (unityPlayer = new AndroidJavaClass ("com.unity3d.player.UnityPlayer")){            
			
			using (plugins = new AndroidJavaClass ("com.torriro.jrplugins.AndroidPlugins")){
				using (unityActivity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity")){				
					plugins.CallStatic ("pushNotificationsClear", alarmID, unityActivity);
				}
			}
			
		}
	}

	/// <summary>
	/// The minutes, hours and days values are forwarded unchanged with no range check here, so
	/// validation is left to the Java side.
	/// </summary>
	public static void registerMonthlyNotification(string text, int alarmID, int minutes, int hours, int days){
		using (unityPlayer = new AndroidJavaClass ("com.unity3d.player.UnityPlayer")){            
			
			using (plugins = new AndroidJavaClass ("com.torriro.jrplugins.AndroidPlugins")){
				using (unityActivity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity")){				
					plugins.CallStatic ("repeatMonthlyNotification", text, alarmID, minutes, hours, days, unityActivity);
				}
			}
			
		}
	}

	public static void registerWeeklyNotification(string text, int alarmID, int minutes, int hours, int days){
		using (unityPlayer = new AndroidJavaClass ("com.unity3d.player.UnityPlayer")){            
			
			using (plugins = new AndroidJavaClass ("com.torriro.jrplugins.AndroidPlugins")){
				using (unityActivity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity")){				
					plugins.CallStatic ("repeatWeeklyNotification", text, alarmID, minutes, hours, days, unityActivity);
				}
			}
			
		}
	}

	/// <summary>
	/// time and interval are passed as raw strings without parsing, so their format is whatever the
	/// Java method accepts.
	/// </summary>
	public static void registerRepeatNotification(string text, int alarmID, string time, string interval){

		
		using (unityPlayer = new AndroidJavaClass ("com.unity3d.player.UnityPlayer")){            
			
			using (plugins = new AndroidJavaClass ("com.torriro.jrplugins.AndroidPlugins")){
				using (unityActivity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity")){				
					plugins.CallStatic ("repeatNotification", text, alarmID, time, interval, unityActivity);
				}
			}
			
		}
	}

	/// <summary>
	/// Uses the same kind of alarmID that clearNotification sends to pushNotificationsClear.
	/// </summary>
	public static void registerNotification(string text, int alarmID, string time){
				
		using (unityPlayer = new AndroidJavaClass ("com.unity3d.player.UnityPlayer")){            
			
			using (plugins = new AndroidJavaClass ("com.torriro.jrplugins.AndroidPlugins")){
				using (unityActivity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity")){				
					plugins.CallStatic ("pushNotificationsStart", text, alarmID, time, unityActivity);
				}
			}
			
		}
	}



    void Update()
    {

    }    
  
}

// Stands in for the game's own server messenger (the server is not here): a scene object that
// logs what it would send.
using System.Linq;
using System.Reflection;
using UnityEngine;

public class ServerMessenger : MonoBehaviour
{
	// Null unless a ServerMessenger is in the scene.
	public static ServerMessenger Instance
	{
		get { return FindObjectOfType<ServerMessenger>(); }
	}

	// The achievement's own class is the game's, so its public fields are read by name.
	public void LogAchievementEarned(object achievement)
	{
		FieldInfo[] fields = achievement.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance);
		Debug.Log("ServerMessenger: achievement earned " + string.Join(" ", fields.Select(field => field.Name + "=" + field.GetValue(achievement))));
	}

	public void LogLevelLoaded()
	{
		Debug.Log("ServerMessenger: level loaded " + Application.loadedLevelName);
	}
}

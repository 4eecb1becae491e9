// Stand-in for the Java class com.unity3d.player.UnityPlayer: how the Java side answers the game.
using UnityEngine;

namespace com.unity3d.player
{
	public static class UnityPlayer
	{
		public static void UnitySendMessage(string objectName, string methodName, string message)
		{
			GameObject target = GameObject.Find(objectName);
			if (target == null)
			{
				Debug.LogError("UnitySendMessage: no object named " + objectName);
				return;
			}
			target.SendMessage(methodName, message);
		}
	}
}

/*
 * Keeps a queue of player notifications (new level, unlocked friends and rooms, chest rewards) and
 * persists it to a binary file in Unity's persistent data folder. The list is loaded lazily on
 * first access, and every add or removal rewrites the whole file. Callers check IsNotification and
 * then take items one at a time from the front with GetNotification. When loading, a binder
 * rejects any type other than the notification types.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;

[System.Serializable]
public enum NotificationType {
	NewLevel,
	UnlockedRoom,
	UnlockedFriend,
	ChestRewardCoins,
	ChestRewardItem
}

[System.Serializable]
public class Notification {

	[SerializeField]
	public NotificationType notificationType;
	[SerializeField]
	public string text;
	/// <summary>
	/// The meaning of num and num2 depends on the type: the level for NewLevel, the bot or room
	/// array index for UnlockedFriend or UnlockedRoom, room and item for ChestRewardItem, coins and
	/// tickets for ChestRewardCoins.
	/// </summary>
	[SerializeField]
	public int num;
	[SerializeField]
	public int num2;

}

public class NotificationsController : Singleton<NotificationsController> {

	protected NotificationsController(){
	}

	private const string NotificationsFilePath = "/notifications.gd";
	private static System.Object _lockNotifications = new System.Object();
	private IList<Notification> _Notifications;
	private IList<Notification> Notifications{
		get{
			lock (_lockNotifications) {
				// If no file exists or loading fails, _Notifications stays null and an empty list
				// is created instead.
				if (_Notifications == null) {
					LoadNotifications ();
					if(_Notifications == null){
						_Notifications = new List<Notification> ();
					}
				}
					
				return _Notifications; 
			}
		}
	}
		
	public bool IsNotification(){
		return Notifications.Count > 0;
	}

	public Notification GetNotification(){
		if (Notifications.Count == 0) {
			return null;
		}
		Notification notification = Notifications [0];
		// Saving right after removal keeps the taken notification from coming back on the next
		// launch.
		Notifications.Remove (notification);
		SaveNotifications ();
		return notification;
	}

	public void NotifiqueNewLevel(int level){
		NewNotification (NotificationType.NewLevel, "" + level, level, 0, false);

		// After the level notice, one UnlockedFriend per bot and then one UnlockedRoom per room
		// whose level equals the new level are appended, so they are shown in that order.
		for(var i = 0; i < InfoController.Instance.GameInfo.Bots.Length; i++){
			var bot = InfoController.Instance.GameInfo.Bots[i];
			if (bot.level == level) {
				NewNotification (NotificationType.UnlockedFriend, bot.botName, i, 0, false);
			}
		}
		for(var i = 0; i < InfoController.Instance.GameInfo.Rooms.Length; i++){
			var room = InfoController.Instance.GameInfo.Rooms[i];
			if (room.level == level) {
				NewNotification (NotificationType.UnlockedRoom, room.roomName, i, 0, false);
			}
		}
	}

	public void NotifiqueNewChestItem(int room, int item){
		NewNotification (NotificationType.ChestRewardItem, "", room, item, true);
	}

	public void NotifiqueNewChestReward(int coins, int tickets){
		NewNotification (NotificationType.ChestRewardCoins, "", coins, tickets, true);
	}

	private void NewNotification(NotificationType _NotificationType, string text, int num, int num2, bool first){
		Notification notification = new Notification ();
		notification.notificationType = _NotificationType;
		notification.text = text;
		notification.num = num;
		notification.num2 = num2;
		// Chest rewards pass first=true and jump ahead of pending level notices.
		if (first) {
			Notifications.Insert (0, notification);
		} else {
			Notifications.Add (notification);
		}
		SaveNotifications ();
	}

	private void SaveNotifications(){
		string destination = Application.persistentDataPath + NotificationsFilePath;
		try{
			BinaryFormatter bf = new  BinaryFormatter();  
			FileStream file = File.Create (destination);
			// Uses the field directly; callers have already gone through the Notifications
			// property, so it is non-null here.
			bf.Serialize (file, _Notifications);
			file.Close();
		} catch (System.Exception e) {
			Debug.LogError(e.Message);
		}

	}
	private void LoadNotifications(){
		string destination = Application.persistentDataPath + NotificationsFilePath;
		Debug.Log ("LoadPlayer from " + destination);
		try{
			if (File.Exists(destination)){
				BinaryFormatter bf = new BinaryFormatter();  
				bf.Binder = new NotificationsBinder();
				FileStream file = File.Open(destination, FileMode.Open); 
				try {
					// A SerializationException, including one thrown by the binder, is logged and
					// leaves _Notifications null.
					_Notifications = (List<Notification>)bf.Deserialize(file);
				} catch (System.Runtime.Serialization.SerializationException e){
					Debug.LogError(e.Message);
				}
				file.Close();
			}
		} catch (System.Exception e) {
			Debug.LogError(e.Message);
		}
	}

	private sealed class NotificationsBinder : SerializationBinder {
		public override System.Type BindToType(string assemblyName, string typeName){
			// Resolves the stored type name and returns it only if it is one of the four
			// notification types; otherwise it throws.
			System.Type type = System.Type.GetType(typeName + ", " + assemblyName);
			if (type == typeof(List<Notification>) || type == typeof(Notification) || type == typeof(Notification[]) || type == typeof(NotificationType)) {
				return type;
			}
			throw new SerializationException("Unexpected type in notifications file: " + typeName);
		}
	}
}

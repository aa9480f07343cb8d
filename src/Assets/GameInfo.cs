/*
 * Defines the data shapes of the game configuration that JSON text is parsed into through
 * Info<T>.LoadFromJson, using Unity's JsonUtility to match public field names. GameInfo is the
 * root of that tree. After parsing, CompleteGameInfo walks its Levels, Rooms and Bots arrays in
 * place and fills in image paths and room item collections that the JSON left blank. Field
 * initializers serve as defaults for objects created in code.
 */
using System;
using UnityEngine;


	/// <summary>
	/// A purchasable coin pack entry. The per-platform strings sit beside a shared productid, price
	/// is display text while amount is the matching number, and the onetime fields form a parallel
	/// price set.
	/// </summary>
	[Serializable] public class Deal {
		public int number     = 0;
		public string free    = "+0%";
		public int total      = 0;
		public int coins      = 0;
		public bool best      = false;
		public bool popular   = false;
		public string productid = "";		
		public string apple   = "";
		public string google  = "";
		public string facebook  = "";
		public string tizen   = "";
		public string macosx   = "";
		public string amazon   = "";
		public string samsung   = "";
		public string windows   = "";
		public string price;
		public float amount   = 0.0f;

		public bool onetime = false;

		public string onetimeprice;
		public float onetimeamount = 0.0f;
		public string onetimefacebook  = "";
		public string onetimetizen   = "";
	}

	/// <summary>
	/// A limited bundle entry that grants several currencies at once. Its initializers describe a
	/// complete sample deal, so a bundle built in code without JSON still carries nonzero amounts
	/// and prices.
	/// </summary>
	[Serializable] public class TimeDeal {
		public string desc	 = "Deal";
		public string discount = "80%";
		public int coins	 = 900;
		public int tickets   = 100;
		public int energy    = 40;
		public int keys	     = 40;
		public string localization = "";
		public double time   = 3600;
		public int day       = 1;
		public int month     = 1;
		public string productid  = "";		
		public string apple	 = "";
		public string google = "";
		public string facebook  = "";
		public string tizen   = "";
		public string macosx   = "";
		public string amazon   = "";
		public string samsung   = "";
		public string windows   = "";
		public string value	 = "$35";
		public string price  = "$6,99";
		public float amount  = 6.99f;
	}

	[Serializable] public class DailyReward {
		public int coins;
		public int tickets;
		public double time;
	}

	[Serializable] public class ShowAds {
		public bool payers = false;
		public int games = 1;
		public int timesPlayed = 1;
		public int time2ShowAgain = 1;
		public int reward = 2;
		public int rewardTickets = 1;
		public bool popup = true;
	}

	[Serializable] public class LeaderboardReward {
		public int position = 1;
		public int tickets = 1;
	}

	/// <summary>
	/// Root configuration object. Unlike the nested types it needs no [Serializable] attribute,
	/// because JsonUtility accepts a plain class as the top-level target.
	/// </summary>
	public class GameInfo : Info<GameInfo>{
		public float		version;	
		public string 		onlineVersion;
		public string		periodStatisticsReset;
		public int			friendsResetDays;
		public InitialPlayer		InitialPlayer;
		public InitialPlayer		ResetPlayer;
		public Level[]				Levels;
		public NumCards[]			NumCards;
		public RoomGroup[]			RoomGroups;
		public RoomProperties[]		Rooms;
		public Booster[]			Boosters;
		public RewardedAction[]		RewardedActions;		
		public Bot[]				Bots;
		public RateApp				RateApp;
		public AudioLocalization[]	AudioLocalizations;
		public RoomProperties[]		PrivateRooms;  

		/// <summary>
		/// Mutates the parsed config in place, so call it once after LoadFromJson. Levels, Rooms
		/// and Bots must all be non-null, because each is walked with foreach.
		/// </summary>
		public static void CompleteGameInfo (GameInfo _GameInfo) {
			// Counts array positions, not the Level.level field, so each image name follows the
			// entry's index.
			int level = 0;
			foreach (Level lLevel in _GameInfo.Levels) {				
				if (String.IsNullOrEmpty (lLevel.imageWeb)) {					
					// Indices below 10 get a leading zero to keep two digits: index 3 yields
					// level03.png, and index 12 yields level12.png.
					if (level < 10) {
						lLevel.imageWeb = "https://www.assets-host.example/luabingo/img/levels/level0" + level.ToString() + ".png";									
					} else {
						lLevel.imageWeb = "https://www.assets-host.example/luabingo/img/levels/level" + level.ToString() + ".png";									
					}
				}
				// Advanced for every entry, including those whose imageWeb was already set, so
				// later indices stay aligned with their array positions.
				level++;
			}

			foreach (RoomProperties lRoomProperties in _GameInfo.Rooms) {
				// Each path is derived only when blank, so values given in the JSON win. With
				// pathDir rooms and pathName paris, imagePath becomes rooms/paris and skylinePath
				// becomes rooms/skyline.
				if (String.IsNullOrEmpty (lRoomProperties.imagePath)) {					
					lRoomProperties.imagePath = lRoomProperties.pathDir + "/" + lRoomProperties.pathName;
				}
				if (String.IsNullOrEmpty (lRoomProperties.skylinePath)) {				
					lRoomProperties.skylinePath = lRoomProperties.pathDir + "/" + "skyline";
				}
				if (String.IsNullOrEmpty (lRoomProperties.imageWeb)) {					
					// The web image name uses pathName alone, without pathDir.
					lRoomProperties.imageWeb = "https://www.assets-host.example/luabingo/img/room/" + lRoomProperties.pathName + ".png";
				}
				// A null or empty collection is replaced by exactly eight generated items. A
				// non-empty one is kept as is, even if it has fewer entries.
				if (lRoomProperties.collection == null || lRoomProperties.collection.Length == 0) {
					lRoomProperties.collection = new RoomItem[8];
					for (int i = 0; i < 8; i++) {						
						var lRoomItem = new RoomItem();
						// Item numbers are 1-based behind a literal zero: for rooms/paris this
						// gives rooms/paris01 through rooms/paris08, and itemName keeps its
						// default.
						lRoomItem.path = lRoomProperties.pathDir + "/" + lRoomProperties.pathName + "0" + (i+1).ToString();
						lRoomProperties.collection [i] = lRoomItem;
					}
				}			
			}

			foreach (Bot lBot in _GameInfo.Bots) {				
				// Unlike the fields above, this prefix is added unconditionally. imageWeb must
				// therefore hold a bare file name on entry, and a second call would add the prefix
				// again.
				lBot.imageWeb = "https://www.assets-host.example/luabingo/img/img/bots/" + lBot.imageWeb;				
			}
		}
	}
		
	[Serializable] public class InitialPlayer {
		public int level            = 0;
		public int xp               = 0;
		public int coins            = 0;
		public int tickets          = 0;
		public int energy           = 0;
		public int keys             = 0;
		public int avatar           = 0;
		public int lines            = 0;
		public int doubles          = 0;
		public int bingos           = 0;		
	}
		
	[Serializable] public class Level {
		public int level            = 0;
		public string imageWeb      = "";
		public int xp               = 0;
		public int ticketsReward    = 0;
	}
		
	[Serializable] public class NumCards {
		public int level            = 0;
		public int cards            = 0;
	}

	/// <summary>
	/// collection and the path fields may arrive empty; CompleteGameInfo derives them from pathDir
	/// and pathName.
	/// </summary>
	[Serializable] public class RoomProperties {
		public int level            = 0;
		public int maxPlayers       = 50;
		public BingoType type;
		public bool online          = false;
		public int tickets          = 1;
		public int xpRewardCell     = 1;
		public string roomName      = "???";
		public string imagePath     = "";
		public int callouts         = 60;
		public int calloutsjackpot  = 45;
		public float timeCallouts   = 4.0f;
		public int dailyRewardCoins     = 10;
		public int dailyRewardTickets   = 1;
		public float linepreward        = 1.0f;
		public float doublelinepreward  = 2.0f;
		public float bingopreward       = 4.0f;
		public float jackpotreward      = 1.0f;
		public float pchests        = 0.05f;
		public float pFindItem        = 0.05f;
		public int maxChestCoinsReward        = 20;
		public float probChestTicketsReward     = 0.01f;
		public int maxChestTicketsReward        = 1;
		public float probChestEnergyReward      = 0.2f;
		public int maxChestEnergyReward         = 1;
		public float probChestKeysReward      = 0.05f;
		public int maxChestKeysReward         = 1;
		public int boosterSteps        = 7;
		public string bgcolor          = "white";
		public string skylinePath      = "";
		public string imageWeb 			= "";
		public string pathDir 			= "";
		public string pathName			= "";
		public RoomItem[] collection;
		public int maxBots              = 50;
	}

	[Serializable] public class RoomItem {
		public string 	itemName	= "???";
		public string	path		= "???";	
	}


	[Serializable] public class RoomGroup {
		public bool onlyOneWinner   = false;
		public bool isV3			=	false;
		public string sufix			=	"";
		public string locales       = "*";
		public string countries     = "*";
		public bool nodeServer           = true;
		public string serverAddress      = "http://game-server.example/mps01/";
		public string secureServerAddress    = "https://game-server.example/mps01/";
		public int timeout               = 5000;
	}

	[Serializable] public class Booster {
		public int min;
		public BoosterType type     = BoosterType.CoinsBoost;
		public string description  = "???";
		public float prob           = 1.0f;
		public int max              = 1;
		public int num              = 1;
		public int sprite           = 1;
	}

	[Serializable] public class RewardedAction {
		public ActionType type  = ActionType.PlayGames;
		public string code      = "???";
		public int coins        = 0;
		public int tickets      = 0;
		public string loc      = "???";
		public int level 		= 1;
		public int number 		= 1;
	}
		
	[Serializable] public class Bot {
		public int level            = 1;
		public string botId			= "???";
		public string botName       = "???";
		public string texture       = "???";
		public int mincards         = 1;
		public int maxcards         = 1;
		public float minT2Action    = 0.1f;
		public float maxT2Action    = 0.5f;
		public string imageWeb      = "";
	}

	[Serializable] public class RateApp {
		public int games			= 1;
		public int timesPlayed		= 1;
		public int time2AskAgain	= 1;
	}
		
	[Serializable] public class AudioLocalization {
		public int version;
		public string locale 	= "???";
		public string assetName = "???";
		public string url		= "???";
	}

	/*.************. CLASE Info ******************.*/	
	public class Info<T> where T : class
	{		
		//--->  FROM JSON
		public static T LoadFromJson(string json){
			// JsonUtility fills public fields by matching names, and it populates nested classes
			// only when they are marked [Serializable], which is why the data types above carry
			// that attribute.
			return JsonUtility.FromJson<T>(json);
		}
	}

/*
 * Sends gameplay, purchase and social events to Unity Analytics, gated on the player's analytics
 * consent flag. Init must run once the PlayerController singleton holds a Player, because both
 * Init and every send read Player.gdprAnalyticsConsent. Most public tracking methods build a small
 * dimensions dictionary and hand it to the private TrackEvent. TrackEvent forwards the event name
 * and dimensions to Analytics.CustomEvent only when consent is set. The event-name and parameter
 * strings for the level, tutorial, checkout and rating events come from the nested
 * AppEventsConstants.
 */
using UnityEngine;

using System.Collections.Generic;
using System;

using UnityEngine.Analytics;

public class BingoAnalytics {

    public static void Init()
    {
        // Only the no-consent case changes limitUserTracking; this method never sets it back to
        // false when consent is true.
        if (!Singleton<PlayerController>.Instance.Player.gdprAnalyticsConsent) {
            Analytics.limitUserTracking = true;
        }

        // game_start goes through TrackEvent, so with consent off it is dropped even though
        // tracking was limited just above.
        TrackEvent("game_start", 1, new Dictionary<string, object>());
    }

    /// <summary>
    /// Consent is read on every call rather than cached, so a change to the player's flag applies
    /// from the next event on; without consent the call returns without sending anything.
    /// </summary>
    private static void TrackEvent(string eventName, float valueToSum, Dictionary<string, object> dimensions)
    {
        if (Singleton<PlayerController>.Instance.Player.gdprAnalyticsConsent)
        {
            Analytics.CustomEvent(eventName, dimensions);
        }
    }


    // --
    // Events
    // --

    public static void TrackEventAchievedLevel(int level)
    {
        // The level is also stored as a dimension, e.g. level 7 sends fb_mobile_level_achieved
        // with {fb_level: 7}.
        TrackEvent(AppEventsConstants.EVENT_NAME_ACHIEVED_LEVEL, level, new Dictionary<string, object>
            {
                { AppEventsConstants.EVENT_PARAM_LEVEL, level },
            });
    }

    public static void TrackEventCompletedTutorial()
    {
        TrackEvent(AppEventsConstants.EVENT_NAME_COMPLETED_TUTORIAL, 0, new Dictionary<string, object>());
    }

    public static void TrackEventInitiatedCheckout(string productid, string isoCurrencyCode, decimal localizedPrice)
    {
        // The decimal price is cast to float for the dimension, so a price such as 4.99m is sent
        // as the nearest float value next to the product id and ISO currency code.
        TrackEvent(AppEventsConstants.EVENT_NAME_INITIATED_CHECKOUT, (float)localizedPrice, new Dictionary<string, object>
            {
                { "productid", productid},
                { "price", (float)localizedPrice },
                { AppEventsConstants.EVENT_PARAM_CURRENCY, isoCurrencyCode }
            });
    }

    public static void TrackEventCoinsPurchase(string productid, int coins, string isoCurrencyCode, decimal localizedPrice)
    {
    }

    public static void TrackEventTicketsPurchase(string productid, int tickets, string isoCurrencyCode, decimal localizedPrice)
    {
    }

    public static void TrackEventLimitedTimeDealPurchase(string productid, int coins, int tickets, int energy, int keys, string isoCurrencyCode, decimal localizedPrice)
    {
    }

    public static void TrackEventEnergyPurchase(string productid, int coins, int energy)
    {
    }

    public static void TrackEventKeysPurchase(string productid, int coins, int keys)
    {
    }

    public static void TrackEventOptionsChangeLocale(string locale)
    {
    }

    public static void TrackEventRated()
    {
        // The rating is fixed at 5 of a maximum 5 for every call; the value is a float and the
        // maximum an int in the dictionary.
        TrackEvent(AppEventsConstants.EVENT_NAME_RATED, 5, new Dictionary<string, object>
            {
                { AppEventsConstants.EVENT_PARAM_RATING_VALUE, 5f },
                { AppEventsConstants.EVENT_PARAM_MAX_RATING_VALUE, 5 }
            });
    }

    public static void TrackEventAppRequest(int playersRequested, string[] ids)
    {
        // A count of zero or less sends no event; otherwise the count goes out as a string, e.g. 3
        // becomes "3".
        if (playersRequested > 0)
        {
            TrackEvent("facebook_app_request", playersRequested, new Dictionary<string, object>
            {
                { "players_requested", playersRequested.ToString()},
            });
        }
    }

    public static void TrackEventFeedShare()
    {
        TrackEvent("facebook_feedshare", 1, new Dictionary<string, object>
            {
            });
    }

    public static void TrackMessageSent()
    {
    }

    public static void TrackEventEconomicCollections(int selectedRoom)
    {
        // The room index is stored as a string dimension, e.g. room 2 gives {selected_room: "2"}.
        TrackEvent("economic_collections", selectedRoom, new Dictionary<string, object>
            {
                { "selected_room", selectedRoom.ToString()},
            });
    }

    public static void TrackEventEconomicObjectives()
    {
        TrackEvent("economic_objectives", 1, new Dictionary<string, object>
            {
            });
    }

    public static void TrackEventEconomicFriends(bool IsLoggedIn)
    {
        // The login flag is stored as a bool under the key IsLoggedIn.
        TrackEvent("economic_friends", 1, new Dictionary<string, object>
            {
                { "IsLoggedIn", IsLoggedIn},
            });
    }

    public static void TrackEventEconomicLeaderboard()
    {
        TrackEvent("economic_leaderboard", 1, new Dictionary<string, object>
            {
            });
    }

    public static void TrackEventEconomicSettings()
    {
        TrackEvent("economic_settings", 1, new Dictionary<string, object>
            {
            });
    }

    public static void TrackEventOnFacebookPage()
    {
        // The scene name is compared exactly and case-sensitively with "Loading": in that scene
        // the event gets the loading_ prefix, in any other scene the economic_ prefix, e.g.
        // loading_on_facebook_page vs economic_on_facebook_page.
        if (Application.loadedLevelName.Equals("Loading"))
        {
            TrackEvent("loading_on_facebook_page", 1, new Dictionary<string, object>
            {
            });
        }
        else
        {
            TrackEvent("economic_on_facebook_page", 1, new Dictionary<string, object>
            {
            });
        }
    }

    public static void TrackEventOnTwitterPage()
    {
        // Same scene-based choice of prefix as the Facebook page event.
        if (Application.loadedLevelName.Equals("Loading"))
        {
            TrackEvent("loading_on_twitter_page", 1, new Dictionary<string, object>
            {
            });
        }
        else
        {
            TrackEvent("economic_on_twitter_page", 1, new Dictionary<string, object>
            {
            });
        }
    }

    public static void TrackEventOnGooglePlusPage()
    {
        // Same scene-based choice of prefix as the Facebook page event.
        if (Application.loadedLevelName.Equals("Loading"))
        {
            TrackEvent("loading_on_googleplus_page", 1, new Dictionary<string, object>
            {
            });
        }
        else
        {
            TrackEvent("economic_on_googleplus_page", 1, new Dictionary<string, object>
            {
            });
        }
    }

    public static void TrackEventOnInstagramPage()
    {
        // Same scene-based choice of prefix as the Facebook page event.
        if (Application.loadedLevelName.Equals("Loading"))
        {
            TrackEvent("loading_on_instagram_page", 1, new Dictionary<string, object>
            {
            });
        }
        else
        {
            TrackEvent("economic_on_instagram_page", 1, new Dictionary<string, object>
            {
            });
        }
    }

    public static void TrackEventJoinRoom(string roomName, string matchType, bool isTutorial)
    {
        // The room_ events share the room_name and is_tutorial keys, so tutorial matches can be
        // told apart from normal play in every room.
        TrackEvent("room_join_room", 1, new Dictionary<string, object>
            {
                { "room_name", roomName},
                { "is_tutorial", isTutorial},
            });
    }

    public static void TrackEventMatchBuyCards(string groupName, string matchType, string matchID, bool isTutorial, int ncards, int tickets)
    {
        // The group name is sent under room_name, matching the key used by room_join_room.
        TrackEvent("room_match_buy_cards", ncards, new Dictionary<string, object>
            {
                { "room_name", groupName},
                { "is_tutorial", isTutorial},
            });
    }

    public static void TrackEventMatchLine(string groupName, string matchType, string matchID, bool isTutorial)
    {
        TrackEvent("room_match_line", 1, new Dictionary<string, object>
            {
                { "room_name", groupName},
                { "is_tutorial", isTutorial},
            });
    }

    public static void TrackEventMatchDoubleLine(string groupName, string matchType, string matchID, bool isTutorial)
    {
        TrackEvent("room_match_doubleline", 1, new Dictionary<string, object>
            {
                { "room_name", groupName},
                { "is_tutorial", isTutorial},
            });
    }

    public static void TrackEventMatchBingo(string groupName, string matchType, string matchID, bool isTutorial)
    {
        TrackEvent("room_match_bingo", 1, new Dictionary<string, object>
            {
                { "room_name", groupName},
                { "is_tutorial", isTutorial},
            });
    }

    public static void TrackEventEndMatch(string groupName, string matchType, string matchID, bool isTutorial, int coins, int tickets)
    {
        // Only the room name and tutorial flag are sent for the end of a match.
        TrackEvent("room_match_end", 1, new Dictionary<string, object>
            {
                { "room_name", groupName},
                { "is_tutorial", isTutorial},
            });
    }

    public static void TrackEventOpenChest(string groupName, string matchType, string matchID, int coins, int tickets, int collectionable)
    {
        // Only the group name is sent, under room_name.
        TrackEvent("room_match_open_chest", 1, new Dictionary<string, object>
            {
                { "room_name", groupName},
            });
    }

    public static void TrackEventTutorialSkip(string groupName, string matchType, string matchID)
    {
        // The skipped tutorial's group is sent under room_name, the same key the room events use.
        TrackEvent("tutorial_skip", 1, new Dictionary<string, object>
            {
                { "room_name", groupName},
            });
    }

    public static void TrackEventFriendNotifiqueYes()
    {
        TrackEvent("friend_notifique_yes", 1, new Dictionary<string, object>
            {
            });
    }

    public static void TrackEventFriendNotifiqueNo()
    {
        TrackEvent("friend_notifique_no", 1, new Dictionary<string, object>
            {
            });
    }

    public static void TrackEventReportPlayer()
    {
        TrackEvent("report_player", 1, new Dictionary<string, object>
            {
            });
    }

    /// <summary>
    /// The names and parameter keys for the level, tutorial, checkout and rating events are kept
    /// here so each sender uses the same strings.
    /// </summary>
    private class AppEventsConstants
    {
        public const string EVENT_NAME_COMPLETED_TUTORIAL = "fb_mobile_tutorial_completion";
        public const string EVENT_NAME_ACHIEVED_LEVEL = "fb_mobile_level_achieved";
        public const string EVENT_PARAM_LEVEL = "fb_level";

        public const string EVENT_NAME_INITIATED_CHECKOUT = "fb_mobile_initiated_checkout";
        public const string EVENT_PARAM_CURRENCY = "fb_currency";

        public const string EVENT_NAME_RATED = "fb_mobile_rate";
        public const string EVENT_PARAM_RATING_VALUE = "rating";
        public const string EVENT_PARAM_MAX_RATING_VALUE = "fb_max_rating_value";
    }
}

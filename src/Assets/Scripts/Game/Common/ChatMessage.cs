/*
 * Builds chat payloads through static factory methods, each creating a fresh ChatMessage and
 * filling its type, sender and text. Event and request kinds carry an empty text, stickers carry
 * their number as a decimal string, and the BuildUser variants take the sender id from
 * PlayerController.Instance instead of a parameter.
 */
using PlayFab.ClientModels;
using UnityEngine;

public class ChatMessage
{

	/// <summary>
	/// Tells the reader how to interpret user and text: for Sticker the text is a number, for
	/// request, response and room event kinds it is empty.
	/// </summary>
	public ChatMessageType type;
	public string text;
	public string user;




	public static ChatMessage BuildPrivateChatRequest(string playerId)
	{
		ChatMessage ch = new ChatMessage();
		ch.type = ChatMessageType.PrivateChatRequest;
		ch.user = playerId;
		ch.text = "";
		return ch;
	}
	/// <summary>
	/// wannachat picks the kind: true gives PrivateChatResponseOK, false gives
	/// PrivateChatResponseKO.
	/// </summary>
	public static ChatMessage BuildPrivateChatResponse(string playerId, bool wannachat)
	{
		ChatMessage ch = new ChatMessage();
		if (wannachat)
		{
			ch.type = ChatMessageType.PrivateChatResponseOK;
		}
		else
		{
			ch.type = ChatMessageType.PrivateChatResponseKO;
		}
		ch.user = playerId;
		ch.text = "";
		return ch;
	}	

	public static ChatMessage BuildChatMessage(string playerId, string msg)
	{
		ChatMessage ch = new ChatMessage();
		ch.type = ChatMessageType.Normal;
		ch.user = playerId;
		ch.text = msg;
		return ch;
	}

	public static ChatMessage BuildChatSticker(string playerId, int sticker)
	{
		ChatMessage ch = new ChatMessage();
		ch.type = ChatMessageType.Sticker;
		ch.user = playerId;
		// Sticker 7 becomes the text "7", so whoever reads it must parse it back to an int.
		ch.text = sticker.ToString();
		return ch;
	}

	public static ChatMessage BuildUserChatMessage(string msg)
	{
		ChatMessage ch = new ChatMessage();
		ch.type = ChatMessageType.Normal;
		// PlayerController.Instance must exist when this is called, since the sender is read from
		// it.
		ch.user = PlayerController.Instance.GetPlayerId();
		ch.text = msg;
		return ch;
	}

	public static ChatMessage BuildUserChatSticker(int sticker)
	{
		ChatMessage ch = new ChatMessage();
		ch.type = ChatMessageType.Sticker;
		ch.user = PlayerController.Instance.GetPlayerId();
		ch.text = sticker.ToString();
		return ch;
	}

	public static ChatMessage BuildPlayerJoinRoomChatMessage(string user)
	{
		ChatMessage ch = new ChatMessage();
		ch.type = ChatMessageType.UserEnterRoom;
		ch.user = user;
		ch.text = "";
		return ch;
	}

	public static ChatMessage BuildPlayerLeaveRoomChatMessage(string user)
	{
		ChatMessage ch = new ChatMessage();
		ch.type = ChatMessageType.UserLeaveRoom;
		ch.user = user;
		ch.text = "";
		return ch;
	}

	public static ChatMessage BuildLineChatMessage(string user)
	{
		ChatMessage ch = new ChatMessage();
		ch.type = ChatMessageType.Line;
		ch.user = user;
		ch.text = "";
		return ch;
	}

	public static ChatMessage BuildDoubleLineChatMessage(string user)
	{
		ChatMessage ch = new ChatMessage();
		ch.type = ChatMessageType.DoubleLine;
		ch.user = user;
		ch.text = "";
		return ch;
	}

	public static ChatMessage BuildBingoChatMessage(string user)
	{
		ChatMessage ch = new ChatMessage();
		ch.type = ChatMessageType.Bingo;
		ch.user = user;
		ch.text = "";
		return ch;
	}

	public static ChatMessage BuildPlayerLeavePrivateChatMessage(string user)
	{
		ChatMessage ch = new ChatMessage();
		ch.type = ChatMessageType.UserLeavePrivateChat;
		ch.user = user;
		ch.text = "";
		return ch;
	}

}

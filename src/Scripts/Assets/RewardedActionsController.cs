/*
 * Works out which rewarded actions the player has finished and which ones to show.
 * CheckRewardedActions goes through every action that the player's level has unlocked and that is
 * still Available. For each one it compares the matching player counter with the action's target,
 * saves a "current/target" progress string, and marks the action done once the target is reached.
 * GetActions2Show runs that check first, so the states it filters on are up to date. Action state
 * itself is stored by PlayerController; this class only keeps the progress strings in memory.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;

public class RewardedActionsController : Singleton<RewardedActionsController>
{
	/// <summary>
	/// Maps an action code to a progress string such as "3/10". Only CheckAction writes to it, so
	/// it stays empty until a check has run. Entries are not removed after an action is done.
	/// </summary>
	public Dictionary<string, string> progressDictionary = new Dictionary<string, string>();

	protected RewardedActionsController():base() {}

	/// <summary>
	/// Returns every Done action, but at most one Available action per type: the first one found in
	/// array order. For example, if a level-5 player has two Available CallLines actions, only the
	/// first one listed is returned. Actions above the player's level, or in any other state, are
	/// left out.
	/// </summary>
	public List<RewardedAction> GetActions2Show()
	{
		CheckRewardedActions();

		List<RewardedAction> actions = new List<RewardedAction>();
		List <ActionType> actionTypesAdded = new List <ActionType>();

		for (int i=0; i<Singleton<InfoController>.Instance.GameInfo.RewardedActions.Length; i++)
		{
			RewardedAction action = Singleton<InfoController>.Instance.GameInfo.RewardedActions[i];
			if (action.level <= Singleton<PlayerController>.Instance.GetLevel())
			{
				if (Singleton<PlayerController>.Instance.GetRewardedAction(action.code) == ActionState.Done)
				{
					actions.Add(action);
				}
				else if (Singleton<PlayerController>.Instance.GetRewardedAction(action.code) == ActionState.Available && !actionTypesAdded.Contains(action.type))
				{
					actions.Add(action);
					actionTypesAdded.Add(action.type);
				}
			}
		}

		return actions;
	}

	public ActionState GetActionState(string code)
	{
		return Singleton<PlayerController>.Instance.GetRewardedAction(code);
	}

	public void SetActionDone(string code)
	{
		Singleton<PlayerController>.Instance.SetActionDone(code);
	}

	public void CollectActionReward(string code, int coins, int tickets)
	{
		Singleton<PlayerController>.Instance.CollectActionReward(code, coins, tickets);
	}

	public bool AnyActionDone()
	{
		return Singleton<PlayerController>.Instance.AnyActionDone();
	}

	/// <summary>
	/// Actions that are already Done are skipped, so their progress string keeps whatever value it
	/// had at the last check.
	/// </summary>
	public void CheckRewardedActions()
	{
		for (int i=0; i<Singleton<InfoController>.Instance.GameInfo.RewardedActions.Length; i++)
		{
			RewardedAction action = Singleton<InfoController>.Instance.GameInfo.RewardedActions[i];
			if (action.level <= Singleton<PlayerController>.Instance.GetLevel() && Singleton<PlayerController>.Instance.GetRewardedAction(action.code) == ActionState.Available)
			{
				CheckAction(action);
			}
		}
	}

	private void CheckAction(RewardedAction _Action)
	{
		// Each case writes the progress string before testing the target, so the count is shown
		// even when the goal is not met. A counter equal to or above number completes the action.
		// Action types with no case here get no progress entry and are never completed by this
		// method.
		switch(_Action.type)
		{
			case ActionType.LoginFacebook:
			// Facebook login has no count to show, so its progress is an empty string.
			progressDictionary[_Action.code]="";
			if (FacebookController.IsLoggedIn())
			{
				SetActionDone(_Action.code);
			}
			break;

			case ActionType.CallLines:
			progressDictionary[_Action.code]=Singleton<PlayerController>.Instance.Player.totalLines.ToString()+"/"+_Action.number.ToString();
			if (Singleton<PlayerController>.Instance.Player.totalLines>=_Action.number)
			{
				SetActionDone(_Action.code);
			}
			break;

			case ActionType.CallDoubleLines:
			progressDictionary[_Action.code]=Singleton<PlayerController>.Instance.Player.totalDoubleLines.ToString()+"/"+_Action.number.ToString();
			if (Singleton<PlayerController>.Instance.Player.totalDoubleLines>=_Action.number)
			{
				SetActionDone(_Action.code);
			}
			break;

			case ActionType.CallBingos:
			progressDictionary[_Action.code]=Singleton<PlayerController>.Instance.Player.totalBingos.ToString()+"/"+_Action.number.ToString();
			if (Singleton<PlayerController>.Instance.Player.totalBingos>=_Action.number)
			{
				SetActionDone(_Action.code);
			}
			break;

			case ActionType.CompleteCollections:
			// The number of completed collections is read once and used for both the text and the
			// test.
			int collectionsCompleted = Singleton<PlayerController>.Instance.GetNumCollectionsCompleted();
			progressDictionary[_Action.code]= collectionsCompleted.ToString()+"/"+_Action.number.ToString();
			if (collectionsCompleted>=_Action.number)
			{
				SetActionDone(_Action.code);
			}
			break;

			case ActionType.PlayGames:
			progressDictionary[_Action.code]=Singleton<PlayerController>.Instance.Player.totalGames.ToString()+"/"+_Action.number.ToString();
			if (Singleton<PlayerController>.Instance.Player.totalGames>=_Action.number)
			{
				SetActionDone(_Action.code);
			}
			break;

			case ActionType.ChatMessages:
			progressDictionary[_Action.code]=Singleton<PlayerController>.Instance.Player.totalChatMessages.ToString()+"/"+_Action.number.ToString();
			if (Singleton<PlayerController>.Instance.Player.totalChatMessages>=_Action.number)
			{
				SetActionDone(_Action.code);
			}
			break;

			case ActionType.PrivateChatMessages:
			progressDictionary[_Action.code]=Singleton<PlayerController>.Instance.Player.totalPrivateChatMessages.ToString()+"/"+_Action.number.ToString();
			if (Singleton<PlayerController>.Instance.Player.totalPrivateChatMessages>=_Action.number)
			{
				SetActionDone(_Action.code);
			}
			break;

			case ActionType.VideoAd:
			progressDictionary[_Action.code]=Singleton<PlayerController>.Instance.Player.rewardedVideos.ToString()+"/"+_Action.number.ToString();
			if (Singleton<PlayerController>.Instance.Player.rewardedVideos>=_Action.number)
			{
				SetActionDone(_Action.code);
			}
			break;
		}
	}

	/// <summary>
	/// Returns an empty string for codes that have not been checked yet.
	/// </summary>
	public string GetActionProgress(string code)
	{
		if (progressDictionary.ContainsKey(code))
		{
			return progressDictionary[code];
		}
		return "";
	}
}

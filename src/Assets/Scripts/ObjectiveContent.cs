/*
 * Builds the scrollable list of rewarded-action rows. AddObjectives2Show clears any existing rows,
 * asks the RewardedActionsController singleton for the actions to show, sizes the content rect to
 * fit them and creates one prefab row per action, stacked downward. Each row's ObjectiveGUI gets a
 * localised description, progress text, rewards and state, and is chained to the previous row so
 * that UI navigation runs from row to row and up to the close button. Clear and AddObjective share
 * rows and prevObjectiveGUI, so both are reset together.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using MyExtensions;
using System;

using Random = UnityEngine.Random;
using System.Linq;

using CodeStage.AntiCheat.ObscuredTypes;
using BestHTTP;

public class ObjectiveContent : MonoBehaviour
{
    public GameObject objectivePrefab;

    public Button closeButton;
    public Scrollbar scrollbar;

    /// <summary>
    /// Layout constants: the first row's pivot sits at y = -50, and each later row is 100 units
    /// lower.
    /// </summary>
    private float firstpos = -50.0f;
    private float swift = 100.0f;
    private float width = 760.0f;

    private List<GameObject> rows = new List<GameObject>();
    /// <summary>
    /// The row added most recently; the next row links its upward navigation to it.
    /// </summary>
    ObjectiveGUI prevObjectiveGUI;
    // Start is called before the first frame update
    void Start()
    {
        if (objectivePrefab == null)
        {
            Debug.Log("Objective prefab not set");
        }
    }
    public void AddObjectives2Show()
    {
        // Clearing also nulls prevObjectiveGUI, so the first new row links upward to the close
        // button instead of to a destroyed row.
        Clear();

        List<RewardedAction> rewardedActions2Show = Singleton<RewardedActionsController>.Instance.GetActions2Show();
        // Leaves one spare row of height; with 3 actions the content is 760 x 400.
        GetComponent<RectTransform>().SetSize(new Vector2(width, swift * (rewardedActions2Show.Count() + 1)));

        foreach (RewardedAction item in rewardedActions2Show)
        {
            ActionState actionState = Singleton<RewardedActionsController>.Instance.GetActionState(item.code);
            string progress = Singleton<RewardedActionsController>.Instance.GetActionProgress(item.code);

            Debug.Log("Action " + I2.Loc.LocalizationManager.GetTermTranslation(item.loc) + " " + item.number);
            // The translated term is a format string, and the action's number fills its
            // placeholder.
            string description = string.Format(I2.Loc.LocalizationManager.GetTermTranslation(item.loc), item.number);

            AddObjective(item.code,
                        item.type,
                        description,
                        progress,
                        item.coins,
                        item.tickets,
                        actionState);
        }
        scrollbar.value = 1;
    }
    private void Clear()
    {
        for (int i = 0; i < rows.Count(); i++)
        {
            Destroy(rows[i]);
        }
        rows.Clear();
        prevObjectiveGUI = null;
    }
    private void AddObjective(string code, ActionType type, string description, string progress, int coins, int tickets, ActionState ActionState)
    {
        GameObject row = Instantiate(objectivePrefab);
        row.transform.SetParent(gameObject.transform, true);
        // x is -76 for every row; y is -50 for the first row, -150 for the second, and so on.
        row.GetComponent<RectTransform>().SetPositionOfPivot(new Vector2(-width/10,-rows.Count() * swift + firstpos));
        row.GetComponent<RectTransform>().SetDefaultScale();
        ObjectiveGUI objectiveGUI = row.GetComponent<ObjectiveGUI>();
        objectiveGUI.Init(code, type, description, progress, coins, tickets, ActionState);
        // The row must be linked before it becomes prevObjectiveGUI, because this call also sets
        // the earlier row's down link to it.
        objectiveGUI.SetPrevNavigationElements(prevObjectiveGUI, closeButton, scrollbar);
        rows.Add(row);

        prevObjectiveGUI = objectiveGUI;
    }
}

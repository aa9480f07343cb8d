// Stand-in for GUI Animator's GAui and GEAnim: moves end at once (a move in shows the object) and fire the wired events.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;

public class GAui : MonoBehaviour
{
    public UnityEvent m_OnMoveInEnded = new UnityEvent();
    public UnityEvent m_OnMoveOutEnded = new UnityEvent();

    /// <summary>
    /// The end events run before MoveIn or MoveOut returns, whereas GUI Animator raises them after
    /// its tween finishes.
    /// </summary>
    public void MoveIn(GUIAnimSystem.eGUIMove GUIMoveType) { Move(this, transform, GUIMoveType == GUIAnimSystem.eGUIMove.SelfAndChildren, true); }

    public void MoveOut(GUIAnimSystem.eGUIMove GUIMoveType) { Move(this, transform, GUIMoveType == GUIAnimSystem.eGUIMove.SelfAndChildren, false); }

    internal static void Move(GAui self, Transform root, bool children, bool moveIn)
    {
        if (moveIn && self != null && !self.gameObject.activeSelf) self.gameObject.SetActive(true);
        var moved = new List<GAui>();
        if (self != null) moved.Add(self);
        if (children) moved.AddRange(root.GetComponentsInChildren<GAui>().Where(a => a != self));
        foreach (GAui anim in moved)
        {
            if (moveIn) anim.m_OnMoveInEnded.Invoke();
            else anim.m_OnMoveOutEnded.Invoke();
        }
    }
}

public class GEAnim : GAui
{
}

// Stand-in for GUI Animator's GUIAnimSystem: moves the GAui of a transform (and its children when asked) at once.
using UnityEngine;

public class GUIAnimSystem : MonoBehaviour
{
    public enum eGUIMove
    {
        Self = 0,
        SelfAndChildren = 2,
    }

    static GUIAnimSystem s_Instance;

    public float m_GUISpeed = 1f;
    public bool m_AutoAnimation = true;

    public static GUIAnimSystem Instance
    {
        get
        {
            if (s_Instance == null) s_Instance = FindObjectOfType<GUIAnimSystem>();
            if (s_Instance == null) s_Instance = new GameObject("GUIAnimSystem").AddComponent<GUIAnimSystem>();
            return s_Instance;
        }
    }

    public void MoveIn(Transform trans, bool moveChildren) { GAui.Move(trans.GetComponent<GAui>(), trans, moveChildren, true); }

    public void MoveOut(Transform trans, bool moveChildren) { GAui.Move(trans.GetComponent<GAui>(), trans, moveChildren, false); }
}

/*
 * Empty MonoBehaviour with only a parameterless constructor and no behaviour.
 */
using UnityEngine;

public class Tutorial : MonoBehaviour {

    public Tutorial()
    {

    }

}

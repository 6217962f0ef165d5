/*
 * Keeps exactly one screen visible: the first one at start, then whichever object is passed to
 * ChangeState.
 */
using UnityEngine;

public class StateMachine : MonoBehaviour
{
    [SerializeField]
    private GameObject firstScreen;
    [SerializeField]
    private GameObject secondScreen;

    private GameObject currentScreen;


    void Start()
    {
        firstScreen.SetActive(true);
        currentScreen = firstScreen;
    }
    public void ChangeState(GameObject state)
    {
        // currentScreen is only set in Start, so calls before Start change nothing.
        if (currentScreen != null)
        {
            currentScreen.SetActive(false);
            state.SetActive(true);
            currentScreen = state;
        }
    }

}

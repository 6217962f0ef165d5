using UnityEngine;

public class StateMachine : MonoBehaviour
{
    [SerializeField]
    private GameObject firstScreen;
    [SerializeField]
    private GameObject secondScreen;

    private GameObject currnetScreen;


    void Start()
    {
        // Only the first screen is activated; other screens keep their scene state until switched.
        firstScreen.SetActive(true);
        currnetScreen = firstScreen;
    }
    public void ChangeState(GameObject state)
    {
        // Does nothing before Start has run, since no screen is current yet.
        if (currnetScreen != null)
        {
            currnetScreen.SetActive(false);
            state.SetActive(true);
            currnetScreen = state;
        }
    }

}

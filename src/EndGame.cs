using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Empty behaviour; end-of-game logic lives in GameEngine.EndGame, which drives the panel directly.
/// </summary>
public class EndGame : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}

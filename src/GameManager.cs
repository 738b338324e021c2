using UnityEngine;

public class GameManager : MonoBehaviour
{
    public KeyCode fullscreenKey;

    // Start is called before the first frame update
    void Start()
    {
        // The game is forced fullscreen on start, and the key below toggles it.
        Screen.fullScreen = true;
    }

    // Update is called once per frame
    void Update()
    {
        if (Input.GetKeyDown(fullscreenKey))
            Screen.fullScreen = !Screen.fullScreen;


    }
}

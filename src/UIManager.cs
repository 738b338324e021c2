using UnityEngine;

public class UIManager : MonoBehaviour
{
    Color skyColor;
    Color defaultSkyColor;
    // Start is called before the first frame update
    void Start()
    {
        defaultSkyColor = RenderSettings.ambientSkyColor;
        skyColor = defaultSkyColor;
    }

    // Update is called once per frame
    void Update()
    {
        // Rewritten every frame, so any other change to the ambient colour is overwritten.
        RenderSettings.ambientSkyColor = skyColor;

    }
}

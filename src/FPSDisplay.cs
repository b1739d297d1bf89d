using UnityEngine;

public class FPSDisplay : MonoBehaviour
{
    float deltaTime = 0.0f;

    // Calculo de los FPS y el tiempo de render por frame.
    void Update()
    {
        // This is an exponential moving average that blends in 10% of each new frame time, which
        // keeps the reading from jittering.
        deltaTime += (Time.deltaTime - deltaTime) * 0.1f;
    }

    // Muestra los FPS y el tiempo por frame.
    void OnGUI()
    {
        int w = Screen.width, h = Screen.height;
        GUIStyle style = new GUIStyle();

        // Both the label height and the font size are 2% of the screen height, using integer
        // division.
        Rect rect = new Rect(0, 0, w, h * 2 / 100);
        style.alignment = TextAnchor.UpperLeft;
        style.fontSize = h * 2 / 100;
        style.normal.textColor = new Color(0.0f, 0.0f, 0.5f, 1.0f);
        float msec = deltaTime * 1000.0f;
        float fps = 1.0f / deltaTime;
        string text = string.Format("{0:0.0} ms ({1:0.} fps)", msec, fps);
        GUI.Label(rect, text, style);
    }
}

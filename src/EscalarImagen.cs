using UnityEngine;

/// <summary>
/// Resizes the image to keep its ratio while covering the screen. With 1.7 on a 1000 × 600 screen
/// the width is 1020.
/// </summary>
public class EscalarImagen : MonoBehaviour {

    public float imageRatio = 1.7f;             // Ratio que aplickea en menu principal.
	
    // Ajusta el ratio del objeto que llama el script (tipo Imagen).
    private void Start ()
    {
        float height = Screen.height;
        float width = Screen.height * imageRatio;
        if(width < Screen.width)
        {
            width = Screen.width;
            // When the screen is wider than the ratio allows, width matches the screen. The extra
            // 1 unit of height stops a gap from rounding.
            height = width / imageRatio + 1f;
        }
        GetComponent<RectTransform>().sizeDelta = new Vector2(width, height);
    }
}

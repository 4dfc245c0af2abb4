// Stand-in for the NGUI plug-in (not NGUI): widgets keep their state so the start can print what a
// player would see; nothing is drawn.
using UnityEngine;

public class UIWidget : MonoBehaviour
{
    public float alpha = 1f;
    public Color color = Color.white;
}

public class UILabel : UIWidget
{
    public string text = "";
}

public class UISprite : UIWidget
{
    public float fillAmount = 1f;
}

public class UI2DSprite : UIWidget
{
    public Sprite sprite2D;
    public int width, height;

    public void SetDimensions(int w, int h)
    {
        width = w;
        height = h;
    }

    public void SetDirty() { }
}

public class UIPanel : MonoBehaviour
{
    public float alpha = 1f;
}

public static class NGUITools
{
    public static float soundVolume = 1f;
}

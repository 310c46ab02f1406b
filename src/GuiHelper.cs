/*
 * Draws lines in Unity's immediate-mode GUI, so it must be called from OnGUI. It works by rotating
 * the GUI matrix around the line start, drawing a horizontal rectangle whose length is the line's
 * length, and rotating back. Solid-color lines reuse one cached 1x1 texture. A new texture is
 * created only when the requested color changes.
 */
using UnityEngine;

public static class GuiHelper
{
    static Texture2D _coloredLineTexture;
    static Color _coloredLineColor;

    public static void DrawLine(Vector2 lineStart, Vector2 lineEnd, Color color)
    {
        DrawLine(lineStart, lineEnd, color, 1);
    } 

    public static void DrawLine(Vector2 lineStart, Vector2 lineEnd, Color color, int thickness)
    {
        if (_coloredLineTexture == null
            || _coloredLineColor != color)
        {
            _coloredLineColor = color;
            // The old texture is destroyed before it is replaced, so changing colors does not pile
            // up textures.
            if (_coloredLineTexture != null)
            {
                Object.Destroy(_coloredLineTexture);
            }
            _coloredLineTexture = new Texture2D(1, 1);
            _coloredLineTexture.SetPixel(0, 0, _coloredLineColor);
            _coloredLineTexture.wrapMode = TextureWrapMode.Repeat;
            _coloredLineTexture.Apply();
        }

        DrawLineStretched(lineStart, lineEnd, _coloredLineTexture, thickness);
    }

    public static void DrawLineStretched(Vector2 lineStart, Vector2 lineEnd, Texture2D texture, int thickness)
    {
        Vector2 delta = lineEnd - lineStart;
        // Atan returns only -90..90 degrees. For a line that points left (delta.x < 0), 180
        // degrees are added to turn it around. If delta.x is 0, the division gives an infinity and
        // Atan gives ±90.
        float angle = Mathf.Rad2Deg*Mathf.Atan(delta.y/delta.x);
        if(delta.x < 0) 
            angle += 180;

        if (thickness < 1)
            thickness = 1;

        // thickness / 2 is integer division, so a thickness of 3 gives an offset of 1. The
        // rectangle is shifted up by that much to sit roughly centered on the line.
        int penthickness = (int)Mathf.Ceil(thickness / 2);
        GUIUtility.RotateAroundPivot(angle, lineStart);
        GUI.DrawTexture(new Rect(lineStart.x, lineStart.y - penthickness, delta.magnitude, thickness), texture);
        // Rotating back by the same angle restores the GUI matrix for any drawing that follows.
        GUIUtility.RotateAroundPivot(-angle, lineStart);
    }
    
    public static void DrawLine(Vector2 lineStart, Vector2 lineEnd, Texture2D texture)
    {
        DrawLine(lineStart, lineEnd, texture, 1);
    }

    public static void DrawLine(Vector2 lineStart, Vector2 lineEnd, Texture2D texture, int thickness)
    {
        Vector2 delta = lineEnd - lineStart;
        float angle = Mathf.Rad2Deg*Mathf.Atan(delta.y/delta.x);
        if(delta.x < 0) 
            angle += 180;

        if (thickness < 1)
            thickness = 1;

        int penthickness = (int)Mathf.Ceil(thickness / 2);
        Rect position = new Rect(lineStart.x, lineStart.y - penthickness, Vector2.Distance(lineStart, lineEnd), thickness);

        GUIUtility.RotateAroundPivot(angle, lineStart);
        // The group clips to the line's rectangle. Tiles at the far edge are cut off instead of
        // spilling past the line's end.
        GUI.BeginGroup(position);
        int width = Mathf.RoundToInt(position.width);
        int height = Mathf.RoundToInt(position.height);
        for (int y = 0; y < height; y += texture.height)
        {
            for (int x = 0; x < width; x += texture.width)
            {
                GUI.DrawTexture(new Rect(x, y, texture.width, texture.height), texture);
            }
        }
        GUI.EndGroup();
        GUIUtility.RotateAroundPivot(-angle, lineStart);
    }
}

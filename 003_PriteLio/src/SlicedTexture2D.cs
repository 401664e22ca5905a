using UnityEngine;

/// <summary>
/// A texture drawn nine-sliced: the borders (in pixels) keep their size and the centre and edges
/// stretch to the drawn rect.
/// </summary>
public class SlicedTexture2D
{
    private Texture2D texture;

    public float borderLeft;
    public float borderRight;
    public float borderTop;
    public float borderBottom;

    public SlicedTexture2D(Texture2D texture, float left, float right, float top, float bottom)
    {
        this.texture = texture;
        borderLeft = left;
        borderRight = right;
        borderTop = top;
        borderBottom = bottom;
    }

    public Texture2D GetTexture()
    {
        return texture;
    }

    public void SetTexture(Texture2D texture)
    {
        this.texture = texture;
    }

    /// <summary>
    /// Draws the nine parts into rect, tinted with color; GUI.color is restored afterwards.
    /// </summary>
    public void Draw(Rect rect, Color color)
    {
        if (texture == null) return;

        Color old = GUI.color;
        GUI.color = color;
        float w = texture.width, h = texture.height;
        // Borders shrink together when the rect is smaller than both borders.
        float sx = Mathf.Min(1f, rect.width / Mathf.Max(1f, borderLeft + borderRight));
        float sy = Mathf.Min(1f, rect.height / Mathf.Max(1f, borderTop + borderBottom));
        float[] xs = { rect.x, rect.x + borderLeft * sx, rect.xMax - borderRight * sx, rect.xMax };
        float[] ys = { rect.y, rect.y + borderTop * sy, rect.yMax - borderBottom * sy, rect.yMax };
        // Texture coordinates run bottom-up, screen rows top-down.
        float[] us = { 0f, borderLeft / w, 1f - borderRight / w, 1f };
        float[] vs = { 1f, 1f - borderTop / h, borderBottom / h, 0f };
        for (int row = 0; row < 3; row++)
        {
            for (int col = 0; col < 3; col++)
            {
                Rect part = Rect.MinMaxRect(xs[col], ys[row], xs[col + 1], ys[row + 1]);
                if (part.width <= 0f || part.height <= 0f) continue;
                Rect uv = Rect.MinMaxRect(us[col], vs[row + 1], us[col + 1], vs[row]);
                GUI.DrawTextureWithTexCoords(part, texture, uv);
            }
        }
        GUI.color = old;
    }
}

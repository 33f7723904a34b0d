/*
 * Converts a Unity Color to hue, saturation and brightness and back, using the usual HSV sector
 * formulas, with alpha carried through unchanged.
 */
using UnityEngine;

// Hue, saturation, brightness (all 0..1) and alpha of a Color.
public struct HSBColor
{
    public float h;
    public float s;
    public float b;
    public float a;

    public HSBColor(Color col)
    {
        float max = Mathf.Max(col.r, Mathf.Max(col.g, col.b));
        // d is the chroma; it is zero for greys, which keep hue 0 and skip the division by d.
        float d = max - Mathf.Min(col.r, Mathf.Min(col.g, col.b));
        h = 0f;
        if (d > 0f)
        {
            if (max == col.r)
                h = (col.g - col.b) / d + (col.g < col.b ? 6f : 0f);
            else if (max == col.g)
                h = (col.b - col.r) / d + 2f;
            else
                h = (col.r - col.g) / d + 4f;
            h /= 6f;
        }
        s = max > 0f ? d / max : 0f;
        b = max;
        a = col.a;
    }

    public Color ToColor()
    {
        // Wraps h into [0,1) first, so a hue of 1.25 acts as 0.25; the Min keeps the sector index
        // i within 0..5.
        float hh = (h - Mathf.Floor(h)) * 6f;
        int i = Mathf.Min((int)hh, 5);
        float f = hh - i;
        float p = b * (1f - s);
        float q = b * (1f - s * f);
        float t = b * (1f - s * (1f - f));
        switch (i)
        {
            case 0: return new Color(b, t, p, a);
            case 1: return new Color(q, b, p, a);
            case 2: return new Color(p, b, t, a);
            case 3: return new Color(p, q, b, a);
            case 4: return new Color(t, p, b, a);
            default: return new Color(b, p, q, a);
        }
    }
}

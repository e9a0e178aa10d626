using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
/// <summary>
/// Text subclass that rebuilds the mesh itself so the lineSpacing value spaces glyphs horizontally
/// instead of spacing lines.
/// </summary>
public class ArtNumText : UnityEngine.UI.Text
{
    readonly UIVertex[] m_TempVerts = new UIVertex[4];

    protected override void OnPopulateMesh(VertexHelper toFill)
    {
        if (font == null)
            return;

        // We don't care if we the font Texture changes while we are doing our Update.
        // The end result of cachedTextGenerator will be valid for this instance.
        // Otherwise we can get issues like Case 619238.
        m_DisableFontTextureRebuiltCallback = true;

        Vector2 extents = rectTransform.rect.size;

        var settings = GetGenerationSettings(extents);
        cachedTextGenerator.Populate(text, settings);

        Rect inputRect = rectTransform.rect;

        // get the text alignment anchor point for the text in local space
        Vector2 textAnchorPivot = GetTextAnchorPivot(alignment);
        Vector2 refPoint = Vector2.zero;
        refPoint.x = (textAnchorPivot.x == 1 ? inputRect.xMax : inputRect.xMin);
        refPoint.y = (textAnchorPivot.y == 0 ? inputRect.yMin : inputRect.yMax);

        // Determine fraction of pixel to offset text mesh.
        Vector2 roundingOffset = PixelAdjustPoint(refPoint) - refPoint;

        // Apply the offset to the vertices
        IList<UIVertex> verts = cachedTextGenerator.verts;
        // Generator vertices are in pixels; scaling by 1 / pixelsPerUnit brings them back to local
        // units.
        float unitsPerPixel = 1 / pixelsPerUnit;
        //Last 4 verts are always a new line... (\n)
        int vertCount = verts.Count - 4;

        toFill.Clear();
        if (roundingOffset != Vector2.zero)
        {
            for (int i = 0; i < vertCount; ++i)
            {
                // i & 3 is the corner index within the current glyph quad, since the generator
                // emits four vertices per character.
                int tempVertsIndex = i & 3;
                m_TempVerts[tempVertsIndex] = verts[i];
                m_TempVerts[tempVertsIndex].position *= unitsPerPixel;
                m_TempVerts[tempVertsIndex].position.x += roundingOffset.x;
                m_TempVerts[tempVertsIndex].position.y += roundingOffset.y;
                if (tempVertsIndex == 3)
                    toFill.AddUIVertexQuad(m_TempVerts);
            }
        }
        else
        {
            // Here lineSpacing is truncated to whole units and used as a growing x offset, e.g.
            // spacing 3 shifts glyphs by 3, 6, 9 and so on. This only happens when no pixel
            // rounding offset applies.
            int lineSpace = (int)lineSpacing;
            for (int i = 0; i < vertCount; ++i)
            {
                int tempVertsIndex = i & 3;
                m_TempVerts[tempVertsIndex] = verts[i];
                m_TempVerts[tempVertsIndex].position *= unitsPerPixel;
                m_TempVerts[tempVertsIndex].position += new Vector3(lineSpace, 0);
                if (tempVertsIndex == 3)
                {
                    toFill.AddUIVertexQuad(m_TempVerts);
                    // The offset grows once per finished quad, so each glyph lands one step
                    // further right than the one before.
                    lineSpace += (int)lineSpacing;
                }
            }
        }

        // Restore the callback so later font texture rebuilds dirty this text again.
        m_DisableFontTextureRebuiltCallback = false;
    }

}

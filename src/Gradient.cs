using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;

/// <summary>   Gradient.
/// </summary>
[AddComponentMenu("UI/Effects/Gradient")]
public class Gradient : BaseMeshEffect
{

    public enum Direction
    {
        Horizontal,
        Vertical
    }

    public Direction direction = Direction.Horizontal;

    [SerializeField]
    Color32 leftColor = Color.white;

    [SerializeField]
    Color32 rightColor = Color.black;

    [SerializeField]
    Color32 topColor = Color.white;

    [SerializeField]
    Color32 bottomColor = Color.black;

    /// <summary>
    /// Called by UI when object is drawn.
    /// </summary>
    /// <param name="vh"></param>
    public override void ModifyMesh(VertexHelper vh)
    {

        // Rebuilds the whole mesh. The vertex stream lists each quad as two triangles of six
        // vertices, and the recoloured list replaces the original. The new colours overwrite
        // vertex colours rather than tinting them.
        if (!IsActive())
        {
            return;
        }

        List<UIVertex> vertexList = new List<UIVertex>();
        vh.GetUIVertexStream(vertexList);

        int count = vertexList.Count;
        if (count == 0)
        {
            return;
        }
        // Horizontal uses only leftColor and rightColor, Vertical only bottomColor and topColor;
        // the other pair is ignored.
        switch (direction)
        {
            case Direction.Horizontal:
                ApplyGradientHorizontal(vertexList, 0, count);
                break;
            case Direction.Vertical:
                ApplyGradientVertical(vertexList, 0, count);
                break;
            default:
                break;
        }

        vh.Clear();
        vh.AddUIVertexTriangleStream(vertexList);

    }

    /// <summary>
    /// Gradient Horizontal
    /// </summary>
    /// <param name="vertexList">The vertex to apply the color gradient to</param>
    /// <param name="start">The index of the starting vertex</param>
    /// <param name="end">The index of the ending vertex</param>
    private void ApplyGradientHorizontal(List<UIVertex> vertexList, int start, int end)
    {
        float bottomY, topY;
        // Here bottomY and topY track the smallest and largest x, so leftColor lands on the
        // leftmost vertex.
        bottomY = topY = vertexList[0].position.x;
        for (int i = start; i < end; ++i)
        {
            float y = vertexList[i].position.x;
            if (y > topY)
            {
                topY = y;
            }
            else if (y < bottomY)
            {
                bottomY = y;
            }

        }

        float uiElementHeight = (topY - bottomY);

        for (int i = start; i < end; ++i)
        {
            UIVertex uiVertex = vertexList[i];
            // t is the vertex's place across the whole mesh's span: with x from -50 to 50, a
            // vertex at 0 gets t 0.5, halfway between the colours. For text, each glyph takes its
            // slice of that span.
            uiVertex.color = Color32.Lerp(leftColor, rightColor, (uiVertex.position.x - bottomY) / uiElementHeight);
            vertexList[i] = uiVertex;

        }
    }

    /// <summary>
    /// Gradient Vertical
    /// </summary>
    /// <param name="vertexList">The vertex to apply the color gradient to</param>
    /// <param name="start">The index of the starting vertex</param>
    /// <param name="end">The index of the ending vertex</param>
    private void ApplyGradientVertical(List<UIVertex> vertexList, int start, int end)
    {
        float bottomY, topY;
        bottomY = topY = vertexList[0].position.y;
        for (int i = start; i < end; ++i)
        {
            float y = vertexList[i].position.y;
            if (y > topY)
            {
                topY = y;
            }
            else if (y < bottomY)
            {
                bottomY = y;
            }

        }

        float uiElementHeight = (topY - bottomY);

        for (int i = start; i < end; ++i)
        {
            UIVertex uiVertex = vertexList[i];
            // bottomColor goes to the lowest y and topColor to the highest.
            uiVertex.color = Color32.Lerp(bottomColor, topColor, (uiVertex.position.y - bottomY) / uiElementHeight);
            vertexList[i] = uiVertex;

        }
    }
}

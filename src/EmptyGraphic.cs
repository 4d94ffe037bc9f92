/*
 * Renders nothing, because the mesh is always cleared, yet keeps a rect for raycasts.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts
{
    public class EmptyGraphic : Graphic
    {
        protected override void OnPopulateMesh(VertexHelper vh)
        {
            vh.Clear();
        }
    }
}

/*
 * UI Graphic that builds an empty mesh and skips redraw marking, so it renders nothing.
 */
using UnityEngine;
using UnityEngine.UI;

public class NonDrawingImage : Graphic {
    public override void SetMaterialDirty() { }
    public override void SetVerticesDirty() { }

    protected override void OnPopulateMesh(VertexHelper vh) {
        vh.Clear();
    }
}

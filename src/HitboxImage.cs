/*
 * A Graphic that builds no mesh and updates no material, so nothing is drawn.
 */
using UnityEngine;
using UnityEngine.UI;

public class HitboxImage : Graphic
{
    [System.Obsolete("Unity tells me I need to be obsolete")]
    protected override void OnPopulateMesh(Mesh m) { }
    protected override void UpdateMaterial() { }
    protected override void UpdateGeometry() { }
}

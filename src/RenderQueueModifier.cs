/*
 * Each frame, copies the render queue of the target widget's draw call onto the materials of every
 * child renderer, offset by one, so those meshes draw just in front of or just behind that widget.
 */
using UnityEngine;
using System.Collections.Generic;

public class RenderQueueModifier : MonoBehaviour {

    public UIWidget targetWidget;
    public RenderType renderType;
    public int queue = 3000;
    private Renderer[] renderers;

    private List<Material> mats;

    private int lastQueue;

    void Start() {
        // Renderers are collected only once, so children added after Start are not adjusted.
        renderers = this.gameObject.GetComponentsInChildren<Renderer>();
    }

    public virtual void Update() {
        if (targetWidget == null || targetWidget.drawCall == null) return;
        queue = targetWidget.drawCall.renderQueue;
        // FRONT gives the queue plus one and BACK gives it minus one; a draw call at 3000 yields
        // 3001 or 2999.
        queue += (renderType == RenderType.FRONT) ? 1 : -1;
        if (lastQueue != queue ) {
            lastQueue = queue;
        }

        for (int i = 0; i < renderers.Length; i++) {
            try {
                Renderer r = renderers[i];

                if (r != null && r.sharedMaterial != null) {
                    // The renderer's own Material instance is created once and reused each frame.
                    Material m = r.material;
                    m.renderQueue = queue;
                }
            } catch (System.Exception e) {
                Debug.Log(e.Message);
            }
        }
    }

    public enum RenderType {
        FRONT, BACK
    }
}

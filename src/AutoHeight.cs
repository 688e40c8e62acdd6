/*
 * Keeps the UIRoot height and the main camera's orthographic size matched to a fixed logical
 * width, recomputing them whenever the screen size changes.
 */
using UnityEngine;

public class AutoHeight : MonoBehaviour
{
    int previousHeight;
    int previousWidth;

    [SerializeField]
    private int mManualWidth = 720;

    private void Awake()
    {
        RefreshManualHeight();
    }

    void Update()
    {
        if (Screen.height != previousHeight || Screen.width != previousWidth)
        {
            RefreshManualHeight();
        }
    }

    public void RefreshManualHeight()
    {
        previousHeight = Screen.height;
        previousWidth = Screen.width;

        UIRoot root = GetComponent<UIRoot>();
        if (root != null)
        {
            // Height scales so the width stays mManualWidth. A 1080x1920 screen with width 720
            // gives 1920*720/1080 = 1280, and integer math truncates any remainder. Min and max
            // are pinned to the same value.
            root.manualHeight = Screen.height * mManualWidth / Screen.width;
            root.minimumHeight = root.manualHeight;
            root.maximumHeight = root.manualHeight;
        }

        Camera cam = Camera.main;
        if (cam != null)
        {
            // Half of that same height, because orthographic size is half the view height: 1280
            // gives 640.
            cam.orthographicSize = Screen.height * mManualWidth / Screen.width / 2;
        }
    }

    public static Vector2 GetMainGameViewSize()
    {
        // Finds the editor GameView type by its assembly-qualified name, then calls its non-public
        // static size method through reflection.
        System.Type T = System.Type.GetType("UnityEditor.GameView,UnityEditor");
        System.Reflection.MethodInfo GetSizeOfMainGameView = T.GetMethod("GetSizeOfMainGameView", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static);
        System.Object Res = GetSizeOfMainGameView.Invoke(null, null);
        return (Vector2)Res;
    }
}

/*
 * Renders a cube and a sphere, each through its own disabled camera, into separate 64x64 color and
 * depth render textures after the camera this component sits on finishes rendering. It then draws
 * those four textures and a test texture as 256-pixel tiles. Start must run first, to create the
 * textures and disable both cameras so they render only on demand. Each frame, OnPostRender clears
 * the cube targets, binds each camera's buffers, renders it with only its object active, and
 * restores the previous active texture.
 */
using System.IO;
using UnityEngine;

public class TestCameraTargetBuffers : MonoBehaviour {
    public Camera targetCameraCube; 
    public Camera targetCameraSphere;
    public GameObject cube;
    public GameObject sphere;

    private RenderTexture rtCubeDepth;
    private RenderTexture rtCubeColor;
    private RenderTexture rtSphereDepth;
    private RenderTexture rtSphereColor; 

    public Texture2D m_testTexture;

    /// <summary>
    /// Enables the camera and object only for one manual Render call, so neither shows up in other
    /// cameras' frames.
    /// </summary>
    private void DrawCamera(Camera cam, GameObject obj) {
        cam.enabled = true;
        obj.SetActive(true);
        cam.Render();
        obj.SetActive(false);
        cam.enabled = false;
    }

    protected void Start() {
        rtSphereColor = new RenderTexture(64, 64, 0, RenderTextureFormat.ARGB32);
        rtSphereColor.Create();
        rtSphereDepth = new RenderTexture(64, 64, 24, RenderTextureFormat.Depth); 
        rtSphereDepth.Create();
        rtCubeColor = new RenderTexture(64, 64, 0, RenderTextureFormat.ARGB32);
        rtCubeColor.Create();
        rtCubeDepth = new RenderTexture(64, 64, 24, RenderTextureFormat.Depth);
        rtCubeDepth.Create();
        targetCameraSphere.enabled = false;
        targetCameraCube.enabled = false;
    }

    private void OnPreRender(){
    }

    private void OnPostRender() {
        Debug.Log("OnPostRender");
        RenderTexture previousActive = RenderTexture.active;
        // Both objects are hidden first, so each camera sees only the object DrawCamera turns on.
        sphere.SetActive(false);
        cube.SetActive(false);
        RenderTexture.active = rtCubeColor; //@see https://docs.unity3d.com/540/Documentation/ScriptReference/GL.html
        GL.Clear(true, true, new Color(0f, 1.0f, 0f, 1.0f));
        RenderTexture.active = rtCubeDepth; //@see https://docs.unity3d.com/540/Documentation/ScriptReference/GL.html
        GL.Clear(true, true, new Color(0f, 1.0f, 0f, 1.0f));
        targetCameraSphere.SetTargetBuffers(rtSphereColor.colorBuffer, rtSphereDepth.depthBuffer);//@see https://docs.unity3d.com/ScriptReference/Camera.SetTargetBuffers.html
        DrawCamera(targetCameraSphere, sphere);
        targetCameraCube.SetTargetBuffers(rtCubeColor.colorBuffer, rtCubeDepth.depthBuffer); //@see https://docs.unity3d.com/ScriptReference/Camera.SetTargetBuffers.html
        DrawCamera(targetCameraCube, cube);
        // Restoring the active target before drawing sends the DrawTexture calls to whatever
        // target was active when the callback began.
        RenderTexture.active = previousActive;

        GL.PushMatrix();
        GL.LoadPixelMatrix();
        Graphics.DrawTexture(new Rect(0, Screen.height - 256, 256, 256), rtCubeColor);
        Graphics.DrawTexture(new Rect(256, Screen.height - 256, 256, 256), rtCubeDepth);
        Graphics.DrawTexture(new Rect(0, Screen.height - 512, 256, 256), rtSphereColor);
        Graphics.DrawTexture(new Rect(256, Screen.height - 512, 256, 256), rtSphereDepth);   
        Graphics.DrawTexture(new Rect(512, Screen.height - 256, 256, 256), m_testTexture);
        GL.PopMatrix();
    }
}

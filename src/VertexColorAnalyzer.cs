/*
 * At start, loads resources under a relative path, then checks whether the colors of every loaded
 * Mesh are all white.
 */
using UnityEngine;
using System;

public class VertexColorAnalyzer : MonoBehaviour {
    void Start() {
        Resources.LoadAll("../../Content/Data");

        Mesh[] meshes = (Resources.FindObjectsOfTypeAll(typeof(Mesh)) as Mesh[]);
        
        foreach (Mesh mesh in meshes) {
            if(mesh == null)
                continue;

            if(mesh.colors == null && mesh.colors32 == null)
                continue;

            bool allWhite = true;
            
            // A mesh counts as all white only when every entry in both of its color arrays equals
            // white.
            if(mesh.colors != null)
                allWhite = allWhite && Array.TrueForAll(mesh.colors, (Color c) => { return c.Equals(Color.white); });

            if(mesh.colors32 != null)
                allWhite = allWhite && Array.TrueForAll(mesh.colors32, (Color32 c) => { return c.Equals(Color.white); });

            if(allWhite)
                continue;
        }
    }

    void Update() {
    }
}

/*
 * Sets the loading backdrop's texture for the current DLC and scales it up on screens wider than
 * 16:9.
 */
using UnityEngine;

public class LoadingBackground : JALTAVELMonoBehaviour
{
    protected override void Awake()
    {
        if (!gameManager)
            GameManager.CreateInstance(null);

        renderer.material.mainTexture = gameManager.m_fadeTextures[gameManager.currentDlcNum];

        Vector3 ls = transform.localScale;
        // A 21:9 screen gives 2.33 / 1.78 ≈ 1.31, and 16:9 or narrower stays at 1.
        float extraVertSpace = Mathf.Max((float)Screen.width / (float)Screen.height / (16f / 9f), 1f);
        ls.x = extraVertSpace * 7.2f;
        ls.y = extraVertSpace * 12.8f;
        transform.localScale = ls;
    }
}

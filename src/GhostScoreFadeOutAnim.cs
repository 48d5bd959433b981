/*
 * Each time the object is enabled, the text mesh's top colour and outline fade from opaque to
 * transparent over one second, after a half-second delay.
 */
using UnityEngine;

public class GhostScoreFadeOutAnim : MonoBehaviour
{
    float animTime = 1f;
    void OnEnable()
    {
        EasyFontTextMesh txt = gameObject.GetComponent<EasyFontTextMesh>();
        // iTween calls updateScoreOpecity by name on every update with the tweened alpha, so
        // renaming that method silently stops the fade.
        iTween.ValueTo(gameObject, iTween.Hash("from", 1.0f, "to", 0.0f, "time", animTime, "delay", 0.5f, "easetype", "linear", "onupdate", "updateScoreOpecity", "onupdatetarget", gameObject));
    }

    void updateScoreOpecity(float alpha)
    {
        EasyFontTextMesh txt = gameObject.GetComponent<EasyFontTextMesh>();
        txt.SetColor(new Color(txt.FontColorTop.r, txt.FontColorTop.g, txt.FontColorTop.b, alpha));
        txt.OutlineColor = new Color(txt.OutlineColor.r, txt.OutlineColor.g, txt.OutlineColor.b, alpha);
    }
}

/*
 * Adapts Unity's TextMesh to FixedText by translating its TextAnchor into ANCHOR and writing raw
 * text into it.
 */
using UnityEngine;

[RequireComponent(typeof(TextMesh))]
public class FixedTextMesh : FixedText {

    TextMesh cachedText;

    void Awake() {
        cachedText = GetComponent<TextMesh>();
    }

    protected override ANCHOR getAnchor(){
        // Fetched again because these methods can run before Awake, for example from gizmo drawing
        // in the editor.
        if (cachedText == null) {
            cachedText = GetComponent<TextMesh>();
        }

        switch (cachedText.anchor) {
            case TextAnchor.UpperLeft:
                return ANCHOR.UPPER_LEFT;
            case TextAnchor.UpperCenter:
                return ANCHOR.UPPER_CENTER;
            case TextAnchor.UpperRight:
                return ANCHOR.UPPER_RIGHT;
            case TextAnchor.MiddleLeft:
                return ANCHOR.MIDDLE_LEFT;
            case TextAnchor.MiddleCenter:
                return ANCHOR.MIDDLE_CENTER;
            case TextAnchor.MiddleRight:
                return ANCHOR.MIDDLE_RIGHT;
            case TextAnchor.LowerLeft:
                return ANCHOR.LOWER_LEFT;
            case TextAnchor.LowerCenter:
                return ANCHOR.LOWER_CENTER;
            case TextAnchor.LowerRight:
                return ANCHOR.LOWER_RIGHT;
        }
        // Reached only for a value outside the nine TextAnchor cases.
        return ANCHOR.LOWER_RIGHT;
    }

    protected override void setInternalText(string text) {
        if (cachedText == null) {
            cachedText = GetComponent<TextMesh>();
        }
        // Only the text is set here; scaling and wrapping are left to FixedText.
        cachedText.text = text;
    }
}

/*
 * Adapts an exSpriteFont component to FixedText by mapping its anchor to ANCHOR and writing raw
 * text into it, rebuilding the mesh at once.
 */
using UnityEngine;

[RequireComponent(typeof(exSpriteFont))]
public class FixedSpriteFont : FixedText {
    	
    exSpriteFont cachedText;

    void Awake() {
        cachedText = GetComponent<exSpriteFont>();
    }

    protected override ANCHOR getAnchor() {
        // Fetched again for calls that arrive before Awake has run, such as getAnchor from
        // OnDrawGizmosSelected in the editor.
        if (cachedText == null) {
            cachedText = GetComponent<exSpriteFont>();
        }
        
        switch (cachedText.anchor) {
            case exSpriteFont.Anchor.UpperLeft:
                return ANCHOR.UPPER_LEFT;
	        case exSpriteFont.Anchor.UpperCenter:
                return ANCHOR.UPPER_CENTER;
	        case exSpriteFont.Anchor.UpperRight:
                return ANCHOR.UPPER_RIGHT;
	        case exSpriteFont.Anchor.MiddleLeft:
                return ANCHOR.MIDDLE_LEFT;
	        case exSpriteFont.Anchor.MiddleCenter:
                return ANCHOR.MIDDLE_CENTER;
	        case exSpriteFont.Anchor.MiddleRight:
                return ANCHOR.MIDDLE_RIGHT;
	        case exSpriteFont.Anchor.LowerLeft:
                return ANCHOR.LOWER_LEFT;
	        case exSpriteFont.Anchor.LowerCenter:
                return ANCHOR.LOWER_CENTER;
	        case exSpriteFont.Anchor.LowerRight:
                return ANCHOR.LOWER_RIGHT;
        }
        // Reached only for an anchor value outside the nine cases, which falls back to
        // LOWER_RIGHT.
        return ANCHOR.LOWER_RIGHT;
    }

    protected override void setInternalText(string text) {
        if (cachedText == null) {
            cachedText = GetComponent<exSpriteFont>();
        }
        cachedText.text = text;
        // The mesh is rebuilt right away because FixedText measures the renderer bounds straight
        // after setting text, and those bounds must reflect the new string.
        cachedText.ForceUpdateMesh(cachedText.meshFilter.sharedMesh);
    }
}

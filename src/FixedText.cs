/*
 * Fits a text component into a box, drawableZone, in local units; subclasses supply only the
 * anchor and a way to set raw text. setText stores the text and calls updateScale. When a resize
 * flag is set, updateScale shrinks the scale until the measured bounds fit; otherwise it wraps
 * words onto lines by measuring each candidate line. Measuring sets the text and reads renderer
 * bounds with the transform reset, so one update rewrites the internal text several times. A zero
 * drawableZone.x turns fitting off.
 */
using UnityEngine;
using System;

public abstract class FixedText : MonoBehaviour {

    public enum ANCHOR {
        UPPER_LEFT,
        UPPER_CENTER,
        UPPER_RIGHT,
        MIDDLE_LEFT,
        MIDDLE_CENTER,
        MIDDLE_RIGHT,
        LOWER_LEFT,
        LOWER_CENTER,
        LOWER_RIGHT
    };

    protected abstract ANCHOR getAnchor();
    protected abstract void setInternalText(string text);

    public bool resizeTextWidth = false;
    public bool resizeTextHeight = false;
    public bool keepAspectRatio = true;
    public Vector2 drawableZone;
    public string text;

    public void setText(string _text) {
        text = _text;
        setInternalText(_text);
        updateScale();
    }

    /// <summary>
    /// Leaves the candidate text on the component; updateScale writes the final text once wrapping
    /// is done.
    /// </summary>
    protected float getWordLenghtInPixels(string text){
        setInternalText(text);
        return this.getLocalBounding().x;
    }    

    /// <summary>
    /// Obtiene la caja de colisiones asociada al texto gráfico en dimensiones locales.
    /// </summary>
    protected Vector3 getLocalBounding() {
        // Saves the local transform, detaches and resets it so the world bounds equal the unscaled
        // size, then restores it. The parent is set back before the local values so they keep
        // their former meaning.
        Quaternion parentRotation       = transform.localRotation;
        Vector3 parentPosition          = transform.localPosition;
        Vector3 parentScale             = transform.localScale;
        Transform parent                = transform.parent;
        
        transform.parent                = null;
        transform.rotation              = Quaternion.identity;
        transform.position              = Vector3.zero;
        transform.localScale            = Vector3.one;

        Vector3 localBounding = GetComponent<Renderer>().bounds.size;

        transform.parent                = parent;
        transform.localRotation         = parentRotation;    
        transform.localPosition         = parentPosition;
        transform.localScale            = parentScale;

        return localBounding;
    }

    
    /// <summary>
    /// Draws the zone as a red wire box in the renderer's space, shifted so the anchor sits on its
    /// edge. For example, UPPER_LEFT gives offset (0.5, -0.5), so a 4x2 zone is centred at (2, -1)
    /// and reaches right and down from the anchor.
    /// </summary>
    void OnDrawGizmosSelected() {
        if (drawableZone.x != 0) {
            Vector3 drawableZone3 = new Vector3(drawableZone.x, drawableZone.y, 0);
            Vector3 offset = Vector3.zero;
            ANCHOR anchor = getAnchor();

            if ((anchor == ANCHOR.UPPER_RIGHT) || (anchor == ANCHOR.MIDDLE_RIGHT) || (anchor == ANCHOR.LOWER_RIGHT)) {
                offset.x = -0.5f;
            }
            else if ((anchor == ANCHOR.UPPER_LEFT) || (anchor == ANCHOR.MIDDLE_LEFT) || (anchor == ANCHOR.LOWER_LEFT)) {
                offset.x = 0.5f;
            }

            if ((anchor == ANCHOR.UPPER_RIGHT) || (anchor == ANCHOR.UPPER_CENTER) || (anchor == ANCHOR.UPPER_LEFT)) {
                offset.y = -0.5f;
            }
            else if ((anchor == ANCHOR.LOWER_RIGHT) || (anchor == ANCHOR.LOWER_CENTER) || (anchor == ANCHOR.LOWER_LEFT)) {
                offset.y += 0.5f;
            }           

            // With a resize flag the scale is reset here and recomputed by updateScale below.
            // Without one, only width is bounded and lines wrap freely, so the box is drawn very
            // tall.
            if (resizeTextWidth || resizeTextHeight) {
                transform.localScale = Vector3.one;
            }
            else {
                drawableZone3.y = 100000;
            }
            
            Gizmos.color = Color.red;            
            Gizmos.matrix = GetComponent<Renderer>().localToWorldMatrix;

            Gizmos.DrawWireCube(Vector3.Scale(drawableZone3, offset), drawableZone3);

            Gizmos.matrix = Matrix4x4.identity;

            // Refits on every gizmo draw, so field edits show in the editor while the object is
            // selected.
            updateScale();
        }
    }

    public void updateScale() {
        if (drawableZone.x != 0) {
            if (resizeTextWidth || resizeTextHeight) {
                setInternalText(text);

                Vector3 bounding = this.getLocalBounding();

                float scaleWidth = 1.0f;
                float scaleHeight = 1.0f;

			    // Only shrinks: a side already inside the zone keeps scale 1, and a zero bound is
			    // skipped to avoid dividing by zero. For example, bounds 8x2 in a 4x4 zone with
			    // both flags set give 0.5 and 1.
			    if (bounding.x > drawableZone.x && resizeTextWidth && bounding.x != 0) {
				    scaleWidth = drawableZone.x / bounding.x;
			    }
			    if (bounding.y > drawableZone.y && resizeTextHeight && bounding.y != 0) {
				    scaleHeight = drawableZone.y / bounding.y;
			    }
                // The smaller factor goes on both axes, so 0.5 and 1 become 0.5 and 0.5.
                if (keepAspectRatio && scaleWidth != scaleHeight) {
                    scaleHeight = scaleWidth = System.Math.Min(scaleWidth, scaleHeight);
                }

                transform.localScale = new Vector3(scaleWidth, scaleHeight, 0);
            }        
            else {
                // Greedy wrap on spaces: when adding a word would make the line wider than
                // drawableZone.x, the line is closed with a newline and the word starts the next
                // one. A single word wider than the zone stays whole on its own line.
                string[] tmpWords = text.Split(new Char[] { ' ' });            
                String sentenceBuilder = String.Empty;
                String wordBuilder = String.Empty;
                foreach (string tmpWord in tmpWords) {
                    float expSize = getWordLenghtInPixels(wordBuilder + " " + tmpWord);
                    if (expSize > drawableZone.x && wordBuilder != String.Empty) {                    
                        sentenceBuilder += wordBuilder + "\n";
                        wordBuilder = tmpWord;
                    }
                    else {
                        wordBuilder = (wordBuilder != String.Empty) ? (wordBuilder + " " + tmpWord) : tmpWord;
                    }
                }
                if (wordBuilder != String.Empty) {
                    // Every line, the last one included, ends with a newline.
                    sentenceBuilder += wordBuilder + "\n";
                }
                setInternalText(sentenceBuilder);
            }
        }
        else {
            // With no zone the text is set as is and the scale is left untouched.
            setInternalText(text);
        }
    }
}

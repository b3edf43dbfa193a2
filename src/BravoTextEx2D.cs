using UnityEngine;

/// <summary>
/// A BravoText drawn by the exSpriteFont on the same object, fitted by FixedSpriteFont.
/// </summary>
[RequireComponent(typeof(FixedSpriteFont))]
public class BravoTextEx2D : BravoText
{
	protected override void ShowText(string _text)
	{
		GetComponent<FixedSpriteFont>().setText(_text);
	}

	public void UpdateMesh()
	{
		exSpriteFont font = GetComponent<exSpriteFont>();
		font.ForceUpdateMesh(font.meshFilter.sharedMesh);
		UpdateScale();
	}

	public override void UpdateScale()
	{
		GetComponent<FixedSpriteFont>().updateScale();
	}
}

/*
 * Shows whether an item is unlocked in the Blackboard by switching this renderer's first material
 * between its own shader and color and a locked shader with a fixed color. Start applies the
 * initial look, and Update polls every frame but only touches the material when the state changes.
 */
using UnityEngine;

public class LockedMaterialChanger : MonoBehaviour
{
	public Data.Id itemId;
    public Shader lockedShader;
    
	private MeshRenderer meshRenderer;
	private Material meshRendererMaterial;
	private Shader defaultShader;
	private Color defaultColor;
	private bool wasUnlocked;
    private readonly Color lockedColor = new Color(105f / 255f, 63f / 255f, 36f / 255f);

	void Start()
	{
		meshRenderer = gameObject.GetComponent<MeshRenderer>();
		// Renderer.materials returns instanced copies, so these changes affect this renderer only.
		meshRendererMaterial = meshRenderer.materials[0];
		defaultShader = meshRendererMaterial.shader;
		wasUnlocked = Blackboard.Instance.IsItemUnlocked(itemId);

		meshRendererMaterial.shader = (wasUnlocked) ? defaultShader : lockedShader;

		if(meshRendererMaterial.HasProperty("_Color"))
		{
			// The original color is recorded only when the shader exposes _Color, and the same
			// check guards every later write.
			defaultColor = meshRendererMaterial.color;
            Color color = (wasUnlocked) ? defaultColor : lockedColor;
			meshRendererMaterial.color = color;
		}
	}

	void Update()
	{
		bool unlocked = Blackboard.Instance.IsItemUnlocked(itemId);

		if(unlocked != wasUnlocked)
		{
			meshRendererMaterial.shader = (unlocked) ? defaultShader : lockedShader;
		
			if(meshRendererMaterial.HasProperty("_Color"))
			{
                Color color = (unlocked) ? defaultColor : lockedColor;
                meshRendererMaterial.color = color;
			}
		}

		wasUnlocked = unlocked;
	}
}

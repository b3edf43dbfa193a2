/*
 * On low quality, destroys the listed scene objects and turns scene fog off at start, saving the
 * previous fog setting; disabling the component restores that setting, again only on low quality.
 */
using UnityEngine;

public class ScenarioQuality : MonoBehaviour
{
	public GameObject[] objectsToDisable;
	private bool prevFog;

	private void OnDisable()
	{
		if (Blackboard.Instance.GetQualityLevel() == Blackboard.QualityLevel.LOW)
		{
			RenderSettings.fog = prevFog;
		}
	}

	private void Start()
	{
		if (Blackboard.Instance.GetQualityLevel() == Blackboard.QualityLevel.LOW)
		{
			if (objectsToDisable != null)
			{
				for (var i = 0; i < objectsToDisable.Length; ++i)
				{
					var obj = objectsToDisable[i];
					if (obj != null)
					{
						Destroy(obj);
					}
				}
			}

			prevFog = RenderSettings.fog;
			RenderSettings.fog = false;
		}
	}
}

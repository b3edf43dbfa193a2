/*
 * Plays a lightning strike on launchThunder: a coroutine flashes the HUD overlay, lights each beam
 * and then its children one by one while tinting the skybox white and playing a random clip, then
 * restores the tint saved in Awake and turns everything off in the same order.
 */
using UnityEngine;
using System.Collections;

public class Thunder : MonoBehaviour {
  public GameObject[] beams;
	public AudioClip[] thunderClips;
	public GameObject hudThunder;
	private Color originalSkyboxColor;
	/// <summary>
	/// The tint is saved here so the coroutine can restore it later.
	/// </summary>
	public void Awake() {
		originalSkyboxColor = RenderSettings.skybox.GetColor
			("_Tint");
	}

	public void launchThunder() {
		StartCoroutine(launchThunderCoroutine());
	}
	IEnumerator launchThunderCoroutine() {
		// Each child waits 0.06 s, so a beam with 5 children takes 0.3 s to light.
		float time = .06f;
		iTween.FadeTo(hudThunder, iTween.Hash("alpha", .5f, "time", .2f));
		// The .2 delay starts the fade-out just as the fade-in ends.
		iTween.FadeTo(hudThunder, iTween.Hash("alpha", 0f, "time", .2f, 
																					"delay", .2f));

		foreach (GameObject beam in beams) {
			beam.active = true;
			RenderSettings.skybox.SetColor("_Tint", Color.white);

			if (thunderClips.Length > 0) {
				SoundManager.Instance.Play2DSound(
					thunderClips[Random.Range(0, thunderClips.Length)]);
			}
			for (int i = 0; i < beam.transform.GetChildCount(); i++) {
				yield return new WaitForSeconds(time);
				beam.transform.GetChild(i).gameObject.active = true;
			}
		}
		// The tint is restored only after every beam has lit.
		RenderSettings.skybox.SetColor("_Tint", originalSkyboxColor);
		foreach (GameObject beam in beams) {
			for (int i = 0; i < beam.transform.GetChildCount(); i++) {
				yield return new WaitForSeconds(time);
				beam.transform.GetChild(i).gameObject.active = false;
			}
			yield return new WaitForSeconds(time);
			beam.active = false;
		}
	}
}

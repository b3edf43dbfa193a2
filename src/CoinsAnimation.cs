/*
 * Turns the round's score into coins once, when the scene starts, and shows the new coin total on
 * the stats label.
 */
using UnityEngine;

public class CoinsAnimation : MonoBehaviour 
{
	private HitTracker hitTracker;
	public StatsMenu statsMenu;

	void Start()
	{
		hitTracker = FindObjectOfType(typeof(HitTracker)) as HitTracker;
		// The cast to int drops the fraction, so a score of 1000 gives 12 coins and any score
		// below 84 gives none.
		int newVal = (int) (hitTracker.TotalScore * 0.012f);
		Blackboard.Instance.IncreaseCoinsCount(newVal);
		
		if(statsMenu.coinsLabel != null)
		{
			Debug.Log("Actualizamos el label de arriba");
			statsMenu.coinsLabel.text = Blackboard.Instance.GetCoinsCount().ToString();
			statsMenu.coinsLabel.UpdateMesh(statsMenu.coinsLabel.meshFilter.mesh);
		}
	}
	
	void Update() 
	{
		
	}
}

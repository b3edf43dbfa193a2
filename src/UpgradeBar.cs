/*
 * Fills the first level squares and hides the rest; for example, level 2 of 5 shows squares 0 and
 * 1. Every background square and powerLevel are shown, and upgradeSquaresBack must be at least as
 * long as upgradeSquares.
 */
using UnityEngine;

public class UpgradeBar : MonoBehaviour {

	public GameObject[] upgradeSquares;
	public GameObject[] upgradeSquaresBack;
	public GameObject powerLevel;
	public void SetUpgradeLevel(int level){
		
		for(int i=0;i<upgradeSquares.Length;i++){
			upgradeSquaresBack[i].SetActiveRecursively(true);
			powerLevel.SetActive(true);
			if(i<level){
				upgradeSquares[i].SetActiveRecursively (true);
			}
			else{
				upgradeSquares[i].SetActiveRecursively (false);
			}
		}
	}


}

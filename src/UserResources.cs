/*
 * Copies the coin and credit counts from Blackboard into their labels and shakes a label only when
 * its text changed. Start does this once, and RefreshMoney can be called again after the counts
 * change.
 */
using UnityEngine;

public class UserResources : MonoBehaviour {
	public exSpriteFont coinsLabel;
    public exSpriteFont creditsLabel;
	public void RefreshMoney () {	
		if(coinsLabel!=null){
			// Compared before assigning, so the shake plays only on an actual change.
			bool changed=coinsLabel.text!=Blackboard.Instance.GetCoinsCount ().ToString();
			coinsLabel.text = Blackboard.Instance.GetCoinsCount ().ToString();
			coinsLabel.UpdateMesh(coinsLabel.meshFilter.mesh);
			if(changed){//change the size of coins
				// ignoretimescale lets the shake play even while Time.timeScale is 0.
				iTween.ShakeScale(coinsLabel.gameObject,iTween.Hash("x",0.5f,"y",0.5f,"time",0.7f,
				                                                    "ignoretimescale",true));
			}
		}
		if(creditsLabel!=null){
			bool changed=creditsLabel.text!=Blackboard.Instance.GetCreditsCount ().ToString();
			creditsLabel.text = Blackboard.Instance.GetCreditsCount ().ToString();
			creditsLabel.UpdateMesh(creditsLabel.meshFilter.mesh);
			if(changed){//change the size of credits
				iTween.ShakeScale(creditsLabel.gameObject,iTween.Hash("x",0.5f,"y",0.5f,"time",0.7f,
				                                                    "ignoretimescale",true));
			}
		}
	}

	void Start(){
		RefreshMoney();
	}
}

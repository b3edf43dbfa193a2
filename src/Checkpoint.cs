/*
 * Runs a checkpoint selection screen. At start it reads the last saved checkpoint from
 * PlayerPrefs, derives four zero-based wave indices with getAllCheckPoints, then labels and locks
 * the buttons. Each frame it refreshes the coin and credit counts and the price of the index held
 * in checkpoint, which selectCheckPoint sets. The go button's paid load and a rewarded video's
 * free load both store that index as the zombie burst, pick a scenario from it, set usoCheckPoint
 * and hide this screen before loading.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using System;

public class Checkpoint : MonoBehaviour {

	public GameObject nombreCoche;

	/// <summary>
	/// Last checkpoint reached, read from the PlayerPrefs key "checkpoint"; 0 when nothing is saved
	/// or the key was just deleted.
	/// </summary>
	private int theLastCheckPointPlayer;
	
	public int oleadasToCheckPoint;

	public int multiplicadorPrecioCheckPoint;
	
	public int costeBaseCheckPoint;

	public Button[] botonesCheckPoint;

	public Button botonVideo;

	public Text[] textoBotonesCheckPoint;

	public Button goCheckPoint;

	public Text textoPrecio;

	public Text textoComenzar;

	/// <summary>
	/// Zero-based index of the selected checkpoint, taken from listaCheckPoints; it sets both the
	/// price and the wave that gets loaded.
	/// </summary>
	private int checkpoint;

	private System.DateTime startTime;

	private System.TimeSpan currentTime;

	public GameObject[] candados;

	private List<int> listaCheckPoints;

	public GameObject precio;

	public GameObject comenzar;

	public Text SC;

	public Text HC;

	/// <summary>
	/// Static, so it can be read outside this instance; false from Start until a checkpoint load
	/// begins.
	/// </summary>
	public static bool usoCheckPoint;

	private TimeSpan oneHour = TimeSpan.FromHours(1);

	// Use this for initialization
	void Start () {

		usoCheckPoint = false;

		foreach(GameObject candado in this.candados){
			candado.SetActive(false);
		}

		// The flag is consumed and the saved checkpoint deleted, so the read below falls back to
		// 0.
		if(ArenaMode.finishCofre){
			ArenaMode.finishCofre = false;
			PlayerPrefs.DeleteKey("checkpoint");
			Debug.Log("Reseteamos el checkpoint");
		}

	
		theLastCheckPointPlayer = PlayerPrefs.GetInt("checkpoint", 0);

		Debug.Log("The Last Checkpoint is:" + theLastCheckPointPlayer);

		listaCheckPoints = getAllCheckPoints(theLastCheckPointPlayer);


		// Labels are written in reverse. Example: a saved checkpoint of 0 gives the list 0, 2, 5,
		// 8, so texts 0 to 3 read 9, 6, 3, 1. The list has four entries, so more than four buttons
		// would index past it.
		for(int i = 0; i < botonesCheckPoint.Length; i++){
			int numero = listaCheckPoints[i];
			
			textoBotonesCheckPoint[botonesCheckPoint.Length-1 - i].text = (numero+1).ToString();

		}

		// Button 3 carries the lowest entry, the one selectCheckPoint(3) maps to; its listeners
		// run here before any click.
		botonesCheckPoint[3].onClick.Invoke();

		desactivatedOtherCheckPoints();

		goCheckPoint.onClick.AddListener(loadCheckPoint);
	

	}

	
	// Update is called once per frame
	void Update () {

		SC.text = Blackboard.Instance.GetCoinsCount().ToString();

		HC.text = Blackboard.Instance.GetCreditsCount().ToString();

		// ActionVideoFailed opens this popup; while it is open, the go button cannot be pressed.
		if(GarageManager.popUpNoVideo.activeSelf){
			goCheckPoint.interactable = false;
		}
		else{

			goCheckPoint.interactable = true;
		}

		textoPrecio.text = precioCheckPoint(checkpoint).ToString();

		// The price is parsed back from the text just written; a price above the player's credits
		// turns both labels red.
		if(int.Parse(textoPrecio.text.ToString()) > Blackboard.Instance.GetCreditsCount()){

			textoPrecio.color = Color.red;
			textoComenzar.GetComponent<Text>().color = Color.red;
		}

		// A free checkpoint shows the start label and hides the price and the video button.
		if(textoPrecio.text.CompareTo("0") == 0){
			precio.SetActive(false);
			comenzar.SetActive(true);

			botonVideo.gameObject.SetActive(false);

		}

		else{
			precio.SetActive(true);
			comenzar.SetActive(false);

			botonVideo.gameObject.SetActive(true);

		}
	}


	/// <summary>
	/// Returns four zero-based indices: the first checkpoint, then the three multiples of 3 at or
	/// below the next checkpoint. Up to a next checkpoint of 9 the list is fixed. Example:
	/// lastCheckpoint 13 becomes 14 and rounds down to 12, giving 1, 6, 9, 12 and then 0, 5, 8, 11.
	/// </summary>
	public List<int> getAllCheckPoints(int lastCheckpoint){

		List<int> listaCheckPoint = new List<int>();
		lastCheckpoint++;

		if(lastCheckpoint <= 9){
			listaCheckPoint.Add(1);

			listaCheckPoint.Add(3);

			listaCheckPoint.Add(6);

			listaCheckPoint.Add(9);
		

		}
		else{
			int i = lastCheckpoint;
			while(i % 3 != 0){
				i--;
			}

			listaCheckPoint.Add(1);

			listaCheckPoint.Add(i-6);

			listaCheckPoint.Add(i-3);

			listaCheckPoint.Add(i);


		}


		// Shifts to zero-based indices; Start adds 1 back for the labels.
		for(int i = 0; i < listaCheckPoint.Count; i++){
			listaCheckPoint[i] = listaCheckPoint[i] - 1;

		}

		return listaCheckPoint;
	}


	/// <summary>
	/// Price is (checkpoint + 1) / 3 in integer division, read from the checkpoint field. Example:
	/// indices 0, 2, 5, 8 cost 0, 1, 2, 3 credits.
	/// </summary>
	public int precioCheckPoint(int checkPoint){
		int precio = 0;

		if(checkpoint == 0){
			precio = 0;

		}

		precio = (checkpoint+1) / 3;

		return precio;
	}


	/// <summary>
	/// Each block of seven indices maps to one scenario, cycling Arena, Desert, IceVolcano.
	/// Example: 0 to 5 give Arena, 6 to 12 Desert, 13 to 19 IceVolcano, and 20 Arena again.
	/// </summary>
	public static Data.LevelId GetScenarioCheckPoint(int checkPoint){
		Data.LevelId scenario = Data.LevelId.Arena;

		int auxEscenario = (checkPoint+1) / 7;
		if(auxEscenario % 3 == 0){
			scenario = Data.LevelId.Arena;
		}
		else if(auxEscenario % 3 == 1){
			scenario = Data.LevelId.Desert;

		}
		else if(auxEscenario % 3 == 2){
			scenario = Data.LevelId.IceVolcano;

		}

		return scenario;

	}

	/// <summary>
	/// When credits are short, this only logs; otherwise the price is taken before the scene is
	/// requested.
	/// </summary>
	void loadCheckPoint(){
		int auxCheckPoint = checkpoint;
		int precio = precioCheckPoint(auxCheckPoint);

		if(Blackboard.Instance.GetCreditsCount() >= precio){
			Blackboard.Instance.DecreaseCreditsCount(precio);

			Blackboard.SceneData data = new Blackboard.SceneData();
			data.currentZombieBurst = auxCheckPoint;

			Data.LevelId scenario = GetScenarioCheckPoint(auxCheckPoint);


			Debug.Log("Vamos a cargar el checkpoint" + auxCheckPoint);

			usoCheckPoint = true;

			desactiveImagesAndText();

			Blackboard.Instance.ResetRevives();

			Blackboard.Instance.LoadScenarioNow(scenario, data);
		}

		else{
			Debug.Log("EL USUARIO NO TIENE DINERO PARA HACER EL RESPAWN");
		}

	}

	/// <summary>
	/// Same load as loadCheckPoint without the credit check or charge; checkPointVideo calls it.
	/// </summary>
	void loadCheckPoint2(){
		int auxCheckPoint = checkpoint;
		
		Blackboard.SceneData data = new Blackboard.SceneData();
		data.currentZombieBurst = auxCheckPoint;
		
		Data.LevelId scenario = GetScenarioCheckPoint(auxCheckPoint);
		
		
		Debug.Log("Vamos a cargar el checkpoint" + auxCheckPoint);

		usoCheckPoint = true;
		
		desactiveImagesAndText();
		
		Blackboard.Instance.ResetRevives();
		
		Blackboard.Instance.LoadScenarioNow(scenario, data);

		
	}

	/// <summary>
	/// Maps from the end of the list to match the reversed labels: i 0 picks the highest index, i 3
	/// the lowest.
	/// </summary>
	public void selectCheckPoint(int i){
		checkpoint = listaCheckPoints[listaCheckPoints.Count-1 - i];
	}

	public void DoVideo(){

		Debug.Log("VA A CARGAR EL VIDEO!");
		
		GarageManager.LoadingVideoGarage.SetActive(true);
		
		Singleton<FyberManager>.Instance.LoadVideoReward(checkPointVideo, ActionVideoFailed);

	}

	private void checkPointVideo(){



		GarageManager.LoadingVideoGarage.SetActive(false);

		Debug.Log("Video visualizado satisfactoriamente");
		
		// Disabling the Button component stops further video requests from this button.
		botonVideo.GetComponent<Button>().enabled = false;

		loadCheckPoint2();

	}
	
	void ActionVideoFailed()
	{
		GarageManager.LoadingVideoGarage.SetActive(false);
		Debug.Log("Se ha producido un error");	
		
		
		if(FyberManager.abortoVideo){
			GarageManager.LoadingVideoGarage.SetActive(false);
			GarageManager.popUpNoVideo.SetActive(true);
		}
		
	}

	private void desactivatedOtherCheckPoints(){

		// Locks depend on the next checkpoint number. Up to 2, only button 3 is usable; 3 to 5
		// also opens button 2; 6 to 8 opens button 1; from 9 nothing is locked. Button 3 is never
		// disabled.
		int lastscene = theLastCheckPointPlayer + 1;
		
		if(lastscene <= 2){
			
			botonesCheckPoint[0].GetComponent<Button>().enabled = false;
			
			botonesCheckPoint[1].GetComponent<Button>().enabled = false;
			
			botonesCheckPoint[2].GetComponent<Button>().enabled = false;
			
			textoBotonesCheckPoint[0].enabled = false;
			textoBotonesCheckPoint[1].enabled = false;
			textoBotonesCheckPoint[2].enabled = false;
			
			candados[0].SetActive(true);
			
			candados[1].SetActive(true);
			
			candados[2].SetActive(true);
			
		}
		else if(lastscene > 2 && lastscene <= 5){
			
			botonesCheckPoint[0].GetComponent<Button>().enabled = false;
			
			botonesCheckPoint[1].GetComponent<Button>().enabled = false;
			
			textoBotonesCheckPoint[0].enabled = false;
			textoBotonesCheckPoint[1].enabled = false;
			
			candados[1].SetActive(true);
			
			candados[2].SetActive(true);
			
		}
		else if(lastscene > 5 && lastscene <= 8){
		
			botonesCheckPoint[0].GetComponent<Button>().enabled = false;
		
			textoBotonesCheckPoint[0].enabled = false;
			
			candados[2].SetActive(true);
			
		}
		
	}
	
	/// <summary>
	/// Blanks the screen while loading by turning off the car name and every Image and Text on this
	/// object and its active children.
	/// </summary>
	private void desactiveImagesAndText(){
		
		nombreCoche.SetActive(false);
		
		Image[] imagenes =  gameObject.GetComponentsInChildren<Image>();
		
		foreach(Image imagen in imagenes){
			
			imagen.enabled = false;
			
		}
		
		Text[] textos = gameObject.GetComponentsInChildren<Text>();
		
		foreach(Text texto in textos){
			
			texto.enabled = false;
			
		}
		
	}
	
}

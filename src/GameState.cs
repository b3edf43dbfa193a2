/*
 * Holds the player's progress and settings as a plain object with public fields, saved to disk and
 * carried across scenes. Field initializers size the item arrays from Data.itemTable and set
 * defaults. Each constructor then creates five vehicle entries, clears upgrade levels and unlocks,
 * leaves only the first vehicle unlocked, and unlocks a fixed starter set of items. The
 * parameterless constructor builds a fresh save. The other also copies vehicle presets from a
 * VehicleConfigurationManager and marks the first-upgrade hint as consumed.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

/// <summary>
/// Game state.
/// This will hold any information
/// transverses scene, and will be saved into
/// disk
/// </summary>
public class GameState
{
	public bool				soundOn						= true;
	public bool				musicOn						= true;
	public float			musicVolume					= 0.7f;
	public float			soundVolume					= 1.0f;
	public float			timePlaying					= 0.001f;
	
	public string language;
	
	public GameMode 		currentGameMode				= GameMode.Tutorial;
	
	public bool				hasLoggedIntoFacebook		= false;
	public bool				hasPurchasedSomething		= false;
	
	public int				playsInTutorialMode			= 0;
	
	public int 				itemParts					= 0; //for upgrades
	
	public int 				coins						= 0;
	public int 				credits						= 0;
	public int				buyCoins					= 0;
	public int				rewardCoins					= 0;
	
	/// <summary>
	/// Set to the UTC time of construction, formatted with DateTime.ToString's culture-dependent
	/// default format.
	/// </summary>
	public string 			lnLastGiftDate				= DateTime.UtcNow.ToString();
	public int				notesEarned					= 0;
	
	public string 			weeklyHighscoreLastDate		=  string.Empty;
	
	public int 				weeklyHighscore				= 0;
	public int 				alwaysHighScore				= 0;
	public int 				missionsAcomplished			= 0;
	
	public int[] 			bestScore					= new int[4];
	/// <summary>
	/// Marked NonSerialized, so serializers that honor the attribute leave it out of the saved
	/// file.
	/// </summary>
	[NonSerialized]
	public int 				coinsPick					= 0;
	
	// Upgrades
	public int[]			itemUpgradeLevels			= new int[Data.itemTable.Length];
	
	/// <summary>
	/// Indexed by (int)Data.Id, so every Data.Id used below must be less than
	/// Data.itemTable.Length.
	/// </summary>
	public bool[] 			unlockedItems				= new bool[Data.itemTable.Length];
	
	/// <summary>
	/// Fixed at five entries, matching the five preset names the second constructor maps to slots 0
	/// to 4.
	/// </summary>
	public VehicleData[] 	vehicleDataList				= new VehicleData[5];
	
	public int 				currentVehicleIndex			= 0; 
	
	public Mission 			currentMission				= null;
	
	public List<string> 	missionObjectivesAcomplished	= new List<string>();
	
	public bool 			volcanoUnlock				= false;
	
	public bool				showFirstUpgradeConsumed	= false;
	public bool				showFirstCoinsConsumed		= false;
	public bool				showFirstCoinsInfoConsumed	= false;
	public bool				localNotificationsStarted	= false;
	// ============================================================
	// temporalmente para permitir poder futuros updates
	//Porque se rompe la serialización si quitamos variables de la clase, dejamos ahí los UPDATES y cuendo queramos cambiar algo que no nos obliga aregenerar el archivo.
	public int				updateVersion 				= 1;
	public bool				updateBool0					= false;
	public bool				updateBool1					= false;
	public bool				updateBool2					= false;
	
	public int				updateInt0					= 0;
	public int				updateInt1					= 0;
	public int				updateInt2					= 0;
	
	public float			updateFloat0				= 0.0f;
	public float			updateFloat1				= 0.0f;
	public float			updateFloat2				= 0.0f;
	
	public string			updateString0				= string.Empty;	
	public string			updateString1				= string.Empty;	
	public string			updateString2				= string.Empty;	
	
//=============================================================	
	public enum				GameMode
	{
		Tutorial			= 0,
		RegularGame,
	}

// Default Game State
	public GameState()
	{
		// Each vehicle gets its own VehicleData and configuration, so a later write to one slot
		// never touches another.
		for( int i = 0; i < vehicleDataList.Length; i++ )
		{
			vehicleDataList[i] = new VehicleData();
			vehicleDataList[i].configuration = new VehicleConfiguration();
			vehicleDataList[i].configuration.currentWeapon = Data.Id.MachineGun;
			vehicleDataList[i].configuration.currentFrontal = Data.Id.None;
			vehicleDataList[i].configuration.currentWeapon = Data.Id.None;
		}
		// defaults
		
		//set the item levels
		for( int i = 0; i < Data.itemTable.Length; i++ ) {
			
			itemUpgradeLevels[i] = 0;
		}
		//set up initial unavailable items
		for( int i = 0; i < Data.itemTable.Length; i++ ) {
			
			unlockedItems[i] = false;
		}
		
		unlockedItems[(int)Data.Id.VW_Location] = true;
		
		for(int i = 0; i < bestScore.Length; i++)
			bestScore[i] = 0;
		
		//set the item levels
		for( int i = 0; i < Data.itemTable.Length; i++ ) {
			itemUpgradeLevels[i] = 0;
		}
		//set up initial unavailable items
		for( int i = 0; i < Data.itemTable.Length; i++ ) {
			unlockedItems[i] = false;
		}	
		
		// Vehicle 0 is the only unlocked one; the other four keep the default locked = true.
		vehicleDataList[0].locked = false;
		unlockedItems[(int)Data.Id.VW_Location] = true;
		unlockedItems[(int)Data.Id.MachineGun] = true;
		unlockedItems[(int)Data.Id.Body1] = true;
		unlockedItems[(int)Data.Id.Wheel1] = true;
		
		missionObjectivesAcomplished.Clear();
		showFirstUpgradeConsumed	= false;
		
		// Stores the enum name of the device language, for example "English".
		language = Application.systemLanguage.ToString();
	}
	
// Create Game State with VehicleConfiguration
	public GameState( VehicleConfigurationManager _defaultConfigurations )
	{
		for( int i = 0; i < vehicleDataList.Length; i++ )
		{
			vehicleDataList[i] = new VehicleData();
			vehicleDataList[i].configuration = new VehicleConfiguration();
			vehicleDataList[i].configuration.currentWeapon = Data.Id.MachineGun;
			vehicleDataList[i].configuration.currentFrontal = Data.Id.None;
			vehicleDataList[i].configuration.currentWeapon = Data.Id.None;
		}
		int index = -1;

		// Each preset is routed to a fixed slot by its name, e.g. "HummerConfig" goes to slot 2,
		// and its configuration object replaces the default built above. A name that matches no
		// case keeps the previous preset's index. If the first preset's name matches no case,
		// index is still -1, and the array access throws.
		foreach( VehicleConfigurationPreset preset in _defaultConfigurations.vehicleConfigurationList )
		{

			switch( preset.name )
			{
			case "PontiacConfig":
				index = 0;
			break;
			case "VanConfig":
				index = 1;
			break;
			case "HummerConfig":
				index = 2;
			break;
			case "HearseConfig":
				index = 3;
			break;
			case "LavConfig":
				index = 4;
			break;
			}

			// Every preset vehicle is locked here; slot 0 is unlocked again after the loop.
			vehicleDataList[index].locked = true;
			vehicleDataList[index].configuration = preset.configuration;
		}

		// upgrades
		//set the item levels
		for( int i = 0; i < Data.itemTable.Length; i++ ) {
			
			itemUpgradeLevels[i] = 0;
		}
		//set up initial unavailable items
		for( int i = 0; i < Data.itemTable.Length; i++ ) {
			
			unlockedItems[i] = false;
		}
		
		vehicleDataList[0].locked = false;
		unlockedItems[(int)Data.Id.VW_Location] = true;
		unlockedItems[(int)Data.Id.MachineGun] = true;
		unlockedItems[(int)Data.Id.Body1] = true;
		unlockedItems[(int)Data.Id.Wheel1] = true;
		
		// The parameterless constructor leaves this false.
		showFirstUpgradeConsumed	= true;
		
		missionObjectivesAcomplished.Clear();
		
		language = Application.systemLanguage.ToString();

	}
	
// Nested Classes
	public class VehicleData
	{
		public VehicleConfiguration 	configuration;
		/// <summary>
		/// Defaults to true, so any vehicle not explicitly unlocked starts locked.
		/// </summary>
		public bool						locked 			= true; // for future locked
	}
}

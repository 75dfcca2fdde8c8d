/*
 * Upgrade shop for the selected car. Start shows a disabled copy of the car without its pilot
 * under this object. onClick, onMouseOver and onMouseOut from buttons buy or price the upgrade
 * slot named by the clicked object. Levels are stored as Upgrade{car}-{slot} in PlayerPrefs, the
 * keys RaceScript reads. UpdateItems redraws each slot's level texture, shows a plus where the
 * next level is affordable, unlocks achievements and refreshes the wheels for the tires slot.
 */
using UnityEngine;
using System.Collections.Generic;

public class WorkshopScript : Store {
	public List<GameObject> carPrefabs;
	public List<GameObject> wheelPrefabs;

	public List<GUITexture> items;
	public List<Texture> upgrades;
	public List<GUITexture> pluses;

	public GUIText priceGUI;

	private GameObject car;
	private CarBehaviour carBehaviour;
	/// <summary>
	/// One achievement id per upgrade slot, indexed by slot number.
	/// </summary>
	private string[] achievements = {"831252", "831262", "831272", "831232", "831242"};
	
	/// <summary>
	/// Hides Store.Start and calls it first so money is loaded before UpdateItems compares prices
	/// against it.
	/// </summary>
	protected new void Start () {
		base.Start();

		priceGUI.text = string.Empty;
		
		int selectedCarIndex = PlayerPrefs.GetInt("SelectedCar", 0);
		car = Instantiate(carPrefabs[selectedCarIndex]) as GameObject;
		car.transform.parent = transform;
		
		car.transform.localPosition = new Vector3(0, 0, 0);
		car.transform.rotation = Quaternion.Euler(0, 180, 0);
		
		carBehaviour = car.AddComponent(typeof(CarBehaviour)) as CarBehaviour;
		// Slot 2 holds the tires level, which selects the wheel prefab shown.
		carBehaviour.SetWheels(wheelPrefabs[PlayerPrefs.GetInt("Upgrade" + selectedCarIndex + "-2", 0)], 0, 0);
		carBehaviour.enabled = false;
		
		GameObject pilot = car.transform.Find("Pilot").gameObject;
		Destroy(pilot);

		UpdateItems();
	}

	private void onClick(GameObject click){
		string name = click.name;
		// The slot number is the text after the name's first four characters, so a four-letter
		// prefix followed by 2 gives slot 2; other names fail to parse.
		int i = int.Parse(name.Substring(4,name.Length-4));

		int selectedCarIndex = PlayerPrefs.GetInt("SelectedCar", 0);
		int indexLevel = PlayerPrefs.GetInt("Upgrade" + selectedCarIndex + "-" + i, 0);
		int price = CalculatePrice(selectedCarIndex, i, indexLevel);
		
		// Purchases stop at level 5, and Expend refuses unaffordable prices without changing
		// money.
		if(indexLevel < 5 && Expend(price)){
			PlayerPrefs.SetInt("Upgrade" + selectedCarIndex + "-" + i, Mathf.Min(indexLevel + 1, 5));
			if(indexLevel + 1 < 5){
				// Shows the next level's price, for example car 0 moving to level 1 costs 1*2*200
				// = 400.
				priceGUI.text = "$ " + CalculatePrice(selectedCarIndex, i, indexLevel + 1);
			}
			else{
				priceGUI.text = string.Empty;
			}
		}
		UpdateItems();
	}

	private void onMouseOver(GameObject click) {
		string name = click.name;
		int i = int.Parse(name.Substring(4,name.Length-4));
		
		int selectedCarIndex = PlayerPrefs.GetInt("SelectedCar", 0);
		int indexLevel = PlayerPrefs.GetInt("Upgrade" + selectedCarIndex + "-" + i, 0);
		int price = CalculatePrice(selectedCarIndex, i, indexLevel);

		priceGUI.text = "$ " + price;
    }

    private void onMouseOut(GameObject click) {
		priceGUI.text = string.Empty;
	}
	private void UpdateItems(){
		for(int i=0; i<items.Count; i++){
			int selectedCarIndex = PlayerPrefs.GetInt("SelectedCar", 0);
			int indexLevel = PlayerPrefs.GetInt("Upgrade" + selectedCarIndex + "-" + i, 0);
			int price = CalculatePrice(selectedCarIndex, i, indexLevel);
			// Reaching level 4 unlocks that slot's achievement, repeated on every redraw.
			if(indexLevel == 4){
				OpenFeintScript.Unlock(achievements[i]);
			}
			// Level n shows upgrades[n+1], so upgrades needs one more entry than the highest
			// level.
			items[i].texture = upgrades[indexLevel+1];
			// The plus appears only below level 4 when the current price fits the balance.
			pluses[i].gameObject.active = indexLevel < 4 && price <= money;
		}
		
		int selectedCar = PlayerPrefs.GetInt("SelectedCar", 0);
		carBehaviour.SetWheels(wheelPrefabs[PlayerPrefs.GetInt("Upgrade" + selectedCar + "-2", 0)], 0, 0);
	}
	
	/// <summary>
	/// Price is (car+1)*(level+1)*200, for example car 1 at level 2 costs 2*3*200 = 1200.
	/// </summary>
	private int CalculatePrice(int car, int id, int level){
		return (car+1)*(level+1)*200;
	}
}

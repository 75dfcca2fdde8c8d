/*
 * Runs the car store scene: cars stand side by side, prev and next cycle the selection, and buy
 * either reselects an owned car or spends money through Expend from the Store base. Ownership and
 * the chosen car are saved in PlayerPrefs as Car<n> and SelectedCar, and then the scene fades back
 * to MainMenu.
 */
using UnityEngine;

public class CarStoreScript : Store {

    public GUIText priceGUI, resultGUI;
    public GameObject wheelPrefab;
    private int selected = 0;
    public GameObject buy, next, prev;
    public GameObject[] cars;
    /// <summary>
    /// Price per car, indexed by selection. It needs at least as many entries as cars.
    /// </summary>
    private int[] prices = {
        5000,10000,20000,40000
    };

	// Use this for initialization
	protected void Start () {
        base.Start();
        selected = PlayerPrefs.GetInt("SelectedCar", 0);
        // Browsing opens on the car after the saved one, capped at the last car. This object then
        // moves to x = selected * 8 - 12, which is -4 for car 1.
        selected = Mathf.Min(selected + 1, cars.Length - 1); 
        Vector3 position = transform.position;
        position.x = (selected * 8) - 12;
        transform.position = position;
        foreach (GameObject car in cars) {
            // Each display car gets a disabled CarBehaviour, used only to build its wheel visuals,
            // and its Pilot child is removed.
            CarBehaviour carBehaviour = car.AddComponent(typeof(CarBehaviour)) as CarBehaviour;
            carBehaviour.SetWheels(wheelPrefab);
            carBehaviour.enabled = false;
            GameObject pilot = car.transform.Find("Pilot").gameObject;
            Object.Destroy(pilot);
        }
        UpdatePrice();
	}
	
	// Update is called once per frame
	void Update () {
        if(Input.GetKeyDown(KeyCode.Escape)) {
            Camera.main.SendMessage("fadeOutAndLoadLevel", "MainMenu");
        }
        Camera.main.SendMessage("SetTarget", cars[selected].transform.position);
	}

    void onClick(GameObject click) {
        if (click == buy) {
            // An owned car is reselected for free; otherwise the purchase goes through only if
            // Expend succeeds.
            if (PlayerPrefs.GetInt("Car" + selected, 0) == 1 || Expend(prices[selected])) {
                PlayerPrefs.SetInt("Car" + selected, 1);
                gameObject.SendMessage("OnCarAcquired", selected);
                
                PlayerPrefs.SetInt("SelectedCar", selected);
                CarStoreCamera carStoreCamera = Camera.main.GetComponent(typeof(CarStoreCamera)) as CarStoreCamera;
                carStoreCamera.distance = 4.0f;
                Camera.main.SendMessage("fadeOutAndLoadLevel", "MainMenu");
            }
        } else if (click == prev) {
            selected--;
        } else if (click == next) {
            selected++;
        }
        // Wraps the selection in both directions: with 4 cars, -1 becomes 3 and 4 becomes 0.
        selected = (selected + cars.Length) % cars.Length;
        UpdatePrice();
    }
    private void UpdatePrice() {
        // Buy is shown only when money covers the price and the car is not already the selected
        // one.
        buy.active = prices[selected] <= money && selected != PlayerPrefs.GetInt("SelectedCar", 0);
        if (PlayerPrefs.GetInt("Car" + selected, 0) == 0) {
            priceGUI.text = string.Format("{0:0,0}", prices[selected]);
            // The 0,0 format would print 00 for zero, so a literal 0 is used when money equals the
            // price.
            resultGUI.text = money == prices[selected] ? "0" : string.Format("{0:0,0}", money - prices[selected]);
        }
        else {
            priceGUI.text = string.Empty;
            resultGUI.text = string.Empty;
        }
    }
}

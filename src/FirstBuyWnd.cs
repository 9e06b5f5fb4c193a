/*
 * Shows the stats, price and picture of the selected car until an owned one is selected, then
 * hands over to mainWnd. OnEnable finds the labels under info, ensures a selection exists and
 * subscribes RefreshCar to its onChange until OnDisable removes it, so each change refreshes the
 * window.
 */
using UnityEngine;

public class FirstBuyWnd : MonoBehaviour {
	public GameObject info;

	public GameObject bg;

	public Texture[] carsImage;

	public GameObject mainWnd;

	private UILocalize ultimateTitle;

	private GameObject carTitle;

	private GameObject carHealth;
	
	private GameObject carArmor;
	
	private GameObject carSpeed;
	
	private GameObject carPrice;

	void OnEnable()
	{
		carHealth = info.transform.Find("Health()").gameObject;
		carArmor = info.transform.Find("Armor()").gameObject;
		carSpeed = info.transform.Find("Speed()").gameObject;
		carTitle = info.transform.Find("CarName").gameObject;
		carPrice = info.transform.Find("Price").gameObject;

		if (CsGlobals.mySelectedCar == null)
		{
			CsGlobals.mySelectedCar = new CsGlobals.MySelectedCar(CsGlobals.carList[0].name);
		}

		CsGlobals.mySelectedCar.onChange += RefreshCar;
		
		RefreshCar();
	}
	
	void OnDisable()
	{
		CsGlobals.mySelectedCar.onChange -= RefreshCar;
	}
	
	public void RefreshCar()
	{
		if (CsGlobals.mySelectedCar.isBoughtCar())
		{
			// An owned car closes this window's parent and becomes the current car.
			this.transform.parent.gameObject.SetActive(false);
			
			CsGlobals.myCurrentCar = new CsGlobals.MyCurrentCar(CsGlobals.mySelectedCar.SelectedCar.name);
			
			mainWnd.SetActive(true);
		}
		else
		{
			CsGlobals.Car car = CsGlobals.mySelectedCar.SelectedCar;
			carHealth.GetComponent<UILabel>().text = car.hp.ToString();
			carArmor.GetComponent<UILabel>().text = car.armor.ToString();
			carSpeed.GetComponent<UILabel>().text = car.speed.ToString();
			carTitle.GetComponent<UILabel>().text = car.title;
			// Digits are grouped in threes with spaces, so a price of 1500000 shows its digits as
			// 1 500 000.
			carPrice.GetComponent<UILabel>().text = string.Format("{0:# ### ### ###}", car.price) + " PELF";
			
			// The last image named like the car wins; with no match, the background is left
			// unchanged.
			for (int i = 0; i < carsImage.Length; i++)
			{
				if (carsImage[i].name == car.name)
				{
					bg.GetComponent<UITexture>().mainTexture = carsImage[i];
				}
			}
		}
	}
}

/*
 * Switches a dropdown and its three panels (weapon, consumable, ultUp) on click, showing the panel
 * chosen by type; closeAll also hides the dropdown, while closeEntire hides only the panels.
 */
using UnityEngine;

public class DropdownClick : MonoBehaviour 
{
	public MountedType type;
	public GameObject weapon;
	public GameObject consumable;
	public GameObject ultUp;

	public GameObject dropDown;

	private void OnClick()
	{
		// With the dropdown open, a click whose own panel is already showing calls closeAll, and
		// any other click calls closeEntire; either way, this type's panel is activated afterward.
		if (dropDown.activeSelf)
				{
					switch (type)
					{
							case MountedType.WEAPON:
								if (weapon.activeSelf){					
									closeAll();}
									else
									{																closeEntire();
									}										
									weapon.SetActive(true);
									break;
							case MountedType.CONSUMABLE:
								if (consumable.activeSelf){									
									closeAll();}
									else
									{
										closeEntire();
									}
									consumable.SetActive(true);
									break;
							case MountedType.ULTUP:
								if (ultUp.activeSelf){
									closeAll();}
									else
									{
										closeEntire();
									}									
									ultUp.SetActive(true);
									break;
					}					
				}
						
					else
					{
						// With the dropdown closed, the panels are cleared first so that only this
						// type's panel is visible once the dropdown opens.
						closeEntire();					
						dropDown.SetActive(true);
							switch (type)
								{
									case MountedType.WEAPON:
										weapon.SetActive(true);
											break;
									case MountedType.CONSUMABLE:
										consumable.SetActive(true);
											break;
									case MountedType.ULTUP:
										ultUp.SetActive(true);
											break;					
								}								
							}
			}
	private void closeAll()
		{
				weapon.SetActive(false);
				consumable.SetActive(false);
				ultUp.SetActive(false);
				dropDown.SetActive(false);
		}
	private void closeEntire()
		{
				weapon.SetActive(false);
				consumable.SetActive(false);
				ultUp.SetActive(false);
		}
}

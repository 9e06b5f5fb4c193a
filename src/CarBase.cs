/*
 * Gives car scripts one shared set of accessors to the car's sibling components, including Car,
 * movement, collision, shooting, input, visuals, sounds, gravity, ult and the PhotonView. Each
 * property passes its own private field by ref to Helper.GetCachedComponent on this GameObject, so
 * the helper can store the found component there for later reads. Subclasses such as CarCollision
 * use these properties, for example PhotonView.isMine, instead of calling GetComponent themselves.
 */
using UnityEngine;

public class CarBase : MonoBehaviour
{
	private Car m_Car;
	private CarMovement m_Movement;
	private CarCollision m_Collision;
	private CarShooting m_Shooting;
	private CarShootingSpecWeapon m_ShootingSpec;
	private CarVisuals m_Visuals;
	private CarSounds m_Sounds;
	private GravityController m_GravityController;
	private CarInput m_Input;
	private CarUlt m_Ult;
	private PhotonView m_View;

	public Car Car {
		get {
			return Helper.GetCachedComponent (gameObject, ref m_Car);
		}
	}

	public CarMovement CarMovement {
		get {
			return Helper.GetCachedComponent (gameObject, ref m_Movement);
		}
	}

	public CarCollision CarCollision {
		get {
			return Helper.GetCachedComponent (gameObject, ref m_Collision);
		}
	}

	public CarShooting CarShooting {
		get {
			return Helper.GetCachedComponent (gameObject, ref m_Shooting);
		}
	}

	public CarShootingSpecWeapon CarShootingSpecWeapon {
		get {
			return Helper.GetCachedComponent (gameObject, ref m_ShootingSpec);
		}
	}

	public CarVisuals CarVisuals {
		get {
			return Helper.GetCachedComponent (gameObject, ref m_Visuals);
		}
	}

	public CarSounds CarSounds {
		get {
			return Helper.GetCachedComponent (gameObject, ref m_Sounds);
		}
	}

	public GravityController GravityController {
		get {
			return Helper.GetCachedComponent (gameObject, ref m_GravityController);
		}
	}

	public CarInput CarInput {
		get {
			return Helper.GetCachedComponent (gameObject, ref m_Input);
		}
	}

	public CarUlt CarUlt {
		get {
			return Helper.GetCachedComponent (gameObject, ref m_Ult);
		}
	}

	public PhotonView PhotonView {
		get {
			return Helper.GetCachedComponent (gameObject, ref m_View);
		}
	}
}

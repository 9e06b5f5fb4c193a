/*
 * Turns a car's gun mounts toward its autocannon aim target each frame, choosing a routine by the
 * object's name with any "(Clone)" suffix removed. The Crusher routine swings a flat turret and
 * pitches a separate barrel within -11 to 9 degrees. The Ruiner routine aims a single turret with
 * pitch held to -7 to 7 degrees. Both ease with Quaternion.Lerp and, without a target, ease back
 * to the car body's rotation.
 */
using UnityEngine;

public class CarRotateTurel : MonoBehaviour
{
	public GameObject Turel;
	public GameObject Barrel;
	private GameObject aimForRot;
	public float rotationSpeed = 3f;
	
	void Start ()
	{
		
	}

	void Update ()
	{
		RotateCarTurel();
	}

	public void RotateCarTurel()
	{
		// Any other name gets no turret motion.
		if(gameObject.name.Replace("(Clone)",string.Empty) == "Crusher")
		{
			CrusherRotation();
		}

		if(gameObject.name.Replace("(Clone)",string.Empty) == "Ruiner")
		{
			RuinerRotation();
		}

	}

	public void CrusherRotation()
	{
		aimForRot = GetComponent<Car>().autocannonAimTarget;

		if(Turel!=null && Barrel!=null)
		{
			if(aimForRot!=null)
			{
				
				Vector3 TurelForward = Turel.transform.rotation*Vector3.forward;
				
				Vector3 directionTurel = (aimForRot.transform.position - Turel.transform.position).normalized;
				// Zeroing y keeps this turret turning only about the vertical axis, and the barrel
				// supplies the pitch.
				directionTurel.y=0f;
				
				Quaternion rotationTurel = Quaternion.LookRotation (directionTurel);
				
				
				// Rotation is skipped once the forward vector and the target direction nearly
				// agree; a dot of 0.999 is about 2.6 degrees.
				if(Vector3.Dot(TurelForward,directionTurel)<0.999f)
				{
					// Each frame covers deltaTime*rotationSpeed of the remaining turn, about 5
					// percent at 60 fps with speed 3, so the motion slows as it closes in.
					Turel.transform.rotation = Quaternion.Lerp(Turel.transform.rotation,rotationTurel,Time.deltaTime*rotationSpeed);
				}
				
				
				
				
				
				Vector3 TurelForwardBar = Barrel.transform.rotation*Vector3.forward;
				
				Vector3 directionTurelBar = (aimForRot.transform.position - Barrel.transform.position).normalized;
				
				Quaternion rotationTurelBar = Quaternion.LookRotation (directionTurelBar);
				
				
				if(Vector3.Dot(TurelForwardBar,directionTurelBar)<0.999f)
				{
					Barrel.transform.rotation = Quaternion.Lerp(Barrel.transform.rotation,rotationTurelBar,Time.deltaTime*rotationSpeed);
					// DeltaAngle maps the 0 to 360 euler pitch into -180 to 180 so the clamp
					// works; for example, 350 becomes -10. Yaw is copied from the turret so barrel
					// and turret stay lined up.
					Barrel.transform.eulerAngles = new Vector3(Mathf.Clamp(Mathf.DeltaAngle(0f,Barrel.transform.eulerAngles.x),-11f,9),Turel.transform.eulerAngles.y,transform.eulerAngles.z);
				}
				
				
			}
			
			
			else
			{
				
				Turel.transform.rotation = Quaternion.Lerp(Turel.transform.rotation,transform.rotation,rotationSpeed*Time.deltaTime);
				
				Barrel.transform.rotation = Quaternion.Lerp(Barrel.transform.rotation,transform.rotation,rotationSpeed*Time.deltaTime);
				
				
			}
		}
		
	}

	public void RuinerRotation()
	{
		aimForRot = GetComponent<Car>().autocannonAimTarget;
		
		if(Turel!=null)
		{
			if(aimForRot!=null)
			{
				Vector3 TurelForward = Turel.transform.rotation*Vector3.forward;
				
				Vector3 directionTurel = (aimForRot.transform.position - Turel.transform.position).normalized;
				
				Quaternion rotationTurel = Quaternion.LookRotation (directionTurel);
				
				
				if(Vector3.Dot(TurelForward,directionTurel)<0.999f)
				{
					Turel.transform.rotation = Quaternion.Lerp(Turel.transform.rotation,rotationTurel,Time.deltaTime*rotationSpeed);

					// The same pitch clamp as the Crusher barrel, but applied to the whole turret
					// with tighter limits.
					Turel.transform.eulerAngles = new Vector3(Mathf.Clamp(Mathf.DeltaAngle(0f,Turel.transform.eulerAngles.x),-7f,7),Turel.transform.eulerAngles.y,transform.eulerAngles.z);
				}
				
				
			}
			
			
			else
			{
				
				Turel.transform.rotation = Quaternion.Lerp(Turel.transform.rotation,transform.rotation,rotationSpeed*Time.deltaTime);

			}

		}
		

	}




} 

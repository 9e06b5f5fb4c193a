using UnityEngine;

/// <summary>
/// What a car shows: the body its guns fire along (VisualParent), the shield while its timer
/// runs, the name plate's health bar measured against healthSav, and the wheels.
/// </summary>
public class CarVisuals : CarBase
{
	public Transform VisualParent;
	public GameObject Shield;
	public bool OnShield;
	public float timerShield;
	public float healthSav;

	void Awake()
	{
		if (VisualParent == null)
			VisualParent = transform;
	}

	void Update()
	{
		if (OnShield)
		{
			timerShield -= Time.deltaTime;
			if (timerShield <= 0f)
			{
				OnShield = false;
				Shield.SetActive(false);
			}
		}
	}

	public void OnHealthChanged(float health)
	{
		Transform bar = transform.Find("NamePlayer/CanvasSliderHP/HealthBar/HealthBG/HealthFG");
		if (bar != null && healthSav > 0f)
			bar.localScale = new Vector3(Mathf.Clamp01(health / healthSav), 1f, 1f);
	}

	public void OnRespawn()
	{
		OnShield = false;
		timerShield = 0f;
		if (Shield != null)
			Shield.SetActive(false);
		RepairWheel();
		OnHealthChanged(healthSav);
	}

	/// <summary>Shows the wheels that an explosion hid.</summary>
	public void RepairWheel()
	{
		Transform wheels = transform.Find("Wheel Transforms");
		if (wheels != null)
			foreach (Renderer wheel in wheels.GetComponentsInChildren<Renderer>())
				wheel.enabled = true;
	}

	public void SerializeState(PhotonStream stream, PhotonMessageInfo info)
	{
		if (stream.isWriting)
		{
			stream.SendNext(OnShield);
			stream.SendNext(timerShield);
		}
		else
		{
			OnShield = (bool)stream.ReceiveNext();
			timerShield = (float)stream.ReceiveNext();
		}
	}
}

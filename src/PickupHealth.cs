using UnityEngine;

/// <summary>
/// A repair kit: a damaged car that drives through it is healed to full (Car.SendHeal); the kit
/// hides and comes back after RespawnTime.
/// </summary>
public class PickupHealth : PickupBase
{
	public float RespawnTime = 20f;

	private float m_RespawnTimer = -1f;
	private bool m_IsPickedUp;

	private void Update()
	{
		if (m_RespawnTimer >= 0f)
		{
			m_RespawnTimer -= Time.deltaTime;
			if (m_RespawnTimer <= 0f)
			{
				m_RespawnTimer = -1f;
				m_IsPickedUp = false;
				SetVisibility(true);
			}
		}
	}

	private void SetVisibility(bool visible)
	{
		foreach (Renderer renderer in GetComponentsInChildren<Renderer>())
			renderer.enabled = visible;
	}

	public override bool CanBePickedUpBy(Car Car)
	{
		return !m_IsPickedUp && Car.Health < Car.MaxHealth;
	}

	public override void OnPickup(Car Car)
	{
		Car.SendHeal();
		SetVisibility(false);
		m_IsPickedUp = true;
		m_RespawnTimer = RespawnTime;
	}
}

/*
 * Moves a networked projectile along its forward direction from the start point and creation time
 * given through SetStartPosition and SetCreationTime. It also holds its owner, id, damage and
 * effect prefabs.
 */
using UnityEngine;

public class ProjectileBase : MonoBehaviour {

	public TypeSpecWeapon typeSpecWeapon;

	public float Speed;
	public float LifeTime;

	public GameObject HitFX;
	public GameObject GroundFX;

	public double m_CreationTime;
	public Vector3 m_StartPosition;
	private int m_ProjectileId;

	public PhotonView pv;

	public Car m_Owner;

	public bool flagBoom;

	public float damage;

	public GameObject HookPrefab;

	protected int bounceCount = 0;

	private void OnEnable(){
		pv = GetComponent<PhotonView>();
	}

	public void SetStartPosition(Vector3 position)
	{
		m_StartPosition = position;
	}

	public void SetCreationTime(double time)
	{
		m_CreationTime = time;
	}
	
	public void SetProjectileId(int id)
	{
		m_ProjectileId = id;
	}
	
	public Car Owner
	{
		get	{ return m_Owner; }
		set {m_Owner = value; }
	}
	
	public int ProjectileId
	{
		get { return m_ProjectileId; }
	}
	
	// Update is called once per frame
	void Update () 
	{
		float timeDiff = (float)(PhotonNetwork.time - m_CreationTime);
		
		// Position is recomputed from network time rather than stepped per frame, so clients given
		// the same start and time place it alike. For example, Speed 20 and 0.5 s elapsed put it
		// 10 units ahead of its start. Setting flagBoom freezes it.
		if (!flagBoom)
			transform.position = m_StartPosition + transform.forward * Speed * timeDiff;
	}

	public Transform target;
	public float seekRate = 1;
}

/*
 * Per-prefab data that PickupWeapon.newPickup reads: weapon type, charges and respawn time.
 */
using UnityEngine;

public class WeaponPickupController : MonoBehaviour
{
    public TypeSpecWeapon typeSpecWeapon;
    public int numberCharges;
    public float RespawnTime;
}

/*
 * Adds nothing to ProjectileBase; all movement and fields are inherited.
 */
using UnityEngine;


public class ProjectileLaser : ProjectileBase {

}

using UnityEngine;

/// <summary>
/// The earlier smooth-follow camera; ChangeCameraDistance keeps a field of this type, and nothing
/// uses it.
/// </summary>
public class SmoothFollowMy : MonoBehaviour
{
}

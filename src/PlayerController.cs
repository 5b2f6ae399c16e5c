using UnityEngine;

/// <summary>
/// Marks a player; the host moves players in and out of the zone.
/// </summary>
public class PlayerController : MonoBehaviour
{
}

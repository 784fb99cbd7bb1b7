using UnityEngine;

/// <summary>
/// Empty MonoBehaviour subclass with no members of its own.
/// </summary>
public class JalralinBeHaviour : MonoBehaviour
{
}

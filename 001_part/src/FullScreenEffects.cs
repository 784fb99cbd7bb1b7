/*
 * Empty marker component that FullScreenFXMgr finds among its children and disables.
 */
using UnityEngine;

public class FullScreenEffects : MonoBehaviour
{
}

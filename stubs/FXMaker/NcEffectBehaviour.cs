// Stands in for FXMaker's NcEffectBehaviour, the base of its effect scripts.
using UnityEngine;

public class NcEffectBehaviour : MonoBehaviour
{
}

using UnityEngine;

//on the arena matching effect (UI/Arena/PanelEffect); disabled when a match is found
public class ArenaEffectManager : MonoBehaviour
{
}

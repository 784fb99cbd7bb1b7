using UnityEngine;

//stone particles of the guild altar hero
public class JalralinStoneParticle : MonoBehaviour
{
}

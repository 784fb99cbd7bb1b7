using UnityEngine;

//联盟祭坛英雄的石头粒子
public class JalralinStoneParticle : MonoBehaviour
{
}

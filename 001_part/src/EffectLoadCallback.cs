using UnityEngine;

//特效加载完成回调
public delegate void EffectLoadCallback(GameObject obj);

/*
 * Flies a projectile to the target's hit point, then applies the hit and returns the hit node and
 * the particle to their pools. Init raises animTimer and useCout, and the completion callback
 * lowers animTimer again.
 */
using UnityEngine;
using DG.Tweening;
public class JalralinBoom:MonoBehaviour
{
    protected HitNode hitNode;

    public void Init(HitNode _hitNode)
    {
        JalralinBtLogicCharactor.animTimer++;
        hitNode = _hitNode;
        hitNode.useCout++;

        transform.parent = JalralinBattleCtrl.shared.BattleRootTrans;
        transform.eulerAngles = Vector3.zero;
        AnimTo(hitNode.beAtker.body.fbxModel.hitPt.position);
    }
    protected void AnimTo(Vector3 to)
    {
        transform.LookAt(to);
        // SetSpeedBased makes 10 a speed rather than a duration.
        transform.DOMove(to, 10, false).SetSpeedBased().OnComplete(OnCompleteMoveTo);
    }
    protected void OnCompleteMoveTo()
    {
        hitNode.beAtker.body.DoBeHit(hitNode);
        HitNodePool.shared.Free(hitNode);
        JalralinBtLogicCharactor.SubAnimTimer();
        JalralinEffectCtrl.shared.FreeParticle(GetComponent<JalralinParticle>());
    }
}

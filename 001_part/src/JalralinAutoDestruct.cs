/*
 * Returns a finished particle effect to a pool instead of destroying it. City effects go to the
 * TEEffectCtrl manager, which either resets them for reuse or frees them; other effects go to
 * JalralinEffectCtrl.shared.
 */
using UnityEngine;

public class JalralinAutoDestruct : NcAutoDestruct {
    public bool m_IsCity = false;
    public bool m_CityRepeat = false;

    protected override void AutoDestruct(){
        if (m_IsCity) {
            // A repeating city effect is reset and queued again only if it has a JalralinParticle
            // component.
            if (m_CityRepeat) {
                JalralinParticle effectGo = gameObject.GetComponent<JalralinParticle>();
                if (effectGo != null) {
                    effectGo.Reset();
                    TEEffectCtrl.Manager().RepeatReset(effectGo, false);
                }
            } else {
                TEEffectCtrl.Manager().FreeParticle(gameObject);
            }
            return;
        }

       if (JalralinEffectCtrl.shared != null) {
            JalralinEffectCtrl.shared.FreeParticle(GetComponent<JalralinParticle>());
        }
    }
}

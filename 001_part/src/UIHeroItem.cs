/*
 * Keeps a health bar and floating text over a battle character. Init binds the character and the
 * battle and UI cameras, and it must run before the other calls. ValueTo, ShowText and ShowTips
 * push text to HUDText. UpdateHpSprite sets the bar from life/maxLife and toggles its visibility.
 * LateUpdate projects the character's head point into UI space every frame and hides the visuals
 * whenever the model is not rendering.
 */
using UnityEngine;

public class UIHeroItem : MonoBehaviour {
    public UISprite sprite;
    protected JalralinBtLogicCharactor link;
    protected Camera btCamera;
    protected Camera uiCamera;
    /// <summary>
    /// Cleared when health reaches zero, so LateUpdate stops placing and re-showing the bar; set
    /// again once health is above zero.
    /// </summary>
    public bool followTg = true;
    public HUDText hudDmHp;
    /// <summary>
    /// Base size for text; crit text uses 1.2 times it, so 20 becomes 24.
    /// </summary>
    public int orgFontSize;

    /// <summary>
    /// Both curves scale from 0 to 1 between key times 0 and 0.25; they stay identical unless
    /// edited.
    /// </summary>
    public AnimationCurve _critScaleCurve = new AnimationCurve(new Keyframe(0, 0), new Keyframe(0.25f, 1.0f));
    public AnimationCurve _normalScaleCurve = new AnimationCurve(new Keyframe(0, 0), new Keyframe(0.25f, 1.0f));
    public bool m_IsBoss = false;
    public UIProgressBar m_Bar;

    public void Init(JalralinBtLogicCharactor tg) {
        btCamera = JalralinBattleCtrl.shared.btMainCamera.mCamera;
        uiCamera = UIBattle.shared.uiCamera;
        link = tg;

        UpdateSprtie();
    }

    public void UpdateSprtie() {
        // Camp 0 gets blood_2 on the local player's side and blood_6 on any other side; every
        // other camp gets blood_3.
        if (link.CampSide == 0) {
            if (link.PlayerSide == JalralinBattleCtrl.shared.SelfPlayerSide) {
                if (sprite) {
                    sprite.spriteName = "FightUI_blood_2";
                }
            }
            else {
                if (sprite) {
                    sprite.spriteName = "FightUI_blood_6";
                }
            }
        }
        else {
            if (sprite) {
                sprite.spriteName = "FightUI_blood_3";
            }
        }
    }

    public void OnDestroy() {
        sprite = null;
        link = null;
        btCamera = null;
        uiCamera = null;
        hudDmHp = null;
    }

    public void ValueTo(float stepValue, Color color, bool isBj) {
        // Size and curve are reset on each call because a crit changes them. For a crit, the
        // localized entry becomes the format string and {0} takes the value.
        string str = "{0}";
        hudDmHp.scaleCurve = _normalScaleCurve;
        hudDmHp.fontSize = orgFontSize;
        if (isBj) {
            hudDmHp.scaleCurve = _critScaleCurve;
            hudDmHp.fontSize = (int)((1.2f) * orgFontSize);
            str = TELocalization.Localize("UIPublic", "11");
        }
        // Positive values get a plus sign, so 15 shows "+15"; zero and negative values print as
        // they are, such as -15.
        if(stepValue <= 0)
            hudDmHp.Add(string.Format(str, stepValue), color, 0.05f);
        else
            hudDmHp.Add(string.Format(str, string.Format ("+{0}",stepValue)), color, 0.05f);
        UpdateHpSprite();
    }

    public void ShowText(string text, Color color) {
        hudDmHp.scaleCurve = _normalScaleCurve;
        hudDmHp.fontSize = orgFontSize;
        // This overwrites the normal settings set just above, so ShowText always shows at crit
        // size.
        hudDmHp.scaleCurve = _critScaleCurve;
        hudDmHp.fontSize = (int)((1.2f) * orgFontSize);
        hudDmHp.Add(text, color, 0.05f);
    }

    public void UpdateHpSprite() {
        if (sprite) {
            // Multiplying by 1f forces float division: a life of 30 out of a maxLife of 120 gives
            // 0.25.
            sprite.fillAmount = link.btNode.life * 1f / link.btNode.maxLife * 1f;
            // An empty bar is hidden and stops following until health comes back above zero.
            if (sprite.fillAmount == 0) {
                followTg = false;
                sprite.gameObject.SetActive(false);
            }
            else if (sprite.fillAmount > 0) {
                followTg = true;
                sprite.gameObject.SetActive(true);
            }
        }
        if (m_Bar) {
            m_Bar.value = link.btNode.life * 1f / link.btNode.maxLife * 1f;
            if (m_Bar.value == 0) {
                followTg = false;
                m_Bar.gameObject.SetActive(false);
            }
            else if (m_Bar.value > 0) {
                followTg = true;
                m_Bar.gameObject.SetActive(true);
            }
        }
    }

    // 显示提示飘字
    public void ShowTips(string str,Color color){
        // Unlike ShowText, this keeps whatever size and curve the last call left.
        hudDmHp.Add(str, color, 0.05f);
    }

    /// <summary>
    /// Sets the sprite and the progress bar to the same fraction.
    /// </summary>
    protected void UpdateValue(float f){
        if (sprite) {
            sprite.fillAmount = f;
        }
        if (m_Bar) {
            m_Bar.value = f;
        }
    }

    /// <summary>
    /// Hides any bar at or below zero; unlike UpdateHpSprite, it leaves followTg as it is.
    /// </summary>
    protected void CompValueTo(){
        if (sprite) {
            if (sprite.fillAmount <= 0) {
                sprite.gameObject.SetActive(false);
            }
        }

        if (m_Bar) {
            if (m_Bar.value <= 0) {
                m_Bar.gameObject.SetActive(false);
            }
        }
    }

    protected void LateUpdate() {
        // The visuals show only while the linked model exists and is rendering; otherwise both are
        // hidden on every frame.
        if (link != null && link.fbxModel != null && link.fbxModel.isRendering) {
            if (followTg) {
                // Re-shows visuals that were hidden by the else branch or by UpdateHpSprite once
                // following is on again.
                if (sprite && !sprite.gameObject.activeSelf) {
                    sprite.gameObject.SetActive(true);
                }

                if (m_Bar && !m_Bar.gameObject.activeSelf) {
                    m_Bar.gameObject.SetActive(true);
                }

                // The head point is turned into battle-camera screen coordinates and its depth is
                // dropped; the UI camera then maps it back into world space for this object.
                Vector3 pos = btCamera.WorldToScreenPoint(link.fbxModel.headPt.position);
                pos.z = 0;
                Vector3 pos1 = uiCamera.ScreenToWorldPoint(pos);
                transform.position = pos1;
            }
        }
        else {
            if (sprite && sprite.gameObject.activeSelf) {
                sprite.gameObject.SetActive(false);
            }

            if (m_Bar && m_Bar.gameObject.activeSelf) {
                m_Bar.gameObject.SetActive(false);
            }
        }
    }
}

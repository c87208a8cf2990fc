using System.Collections;
using System.Collections.Generic;
using Gokit;
using UnityEngine;

// Each skill symbol's reel becomes that symbol; the cells it takes are link symbols. Frozen symbols stay.
public class SkillChangeVertical : MonoBehaviour
{
    public IEnumerator DoSkill(List<Symbol> skillSymbols)
    {
        foreach (var skill in skillSymbols)
        {
            for (int y = 0; y < Slot.Reel.GetReel(skill.LINE_X).SymbolCount; ++y)
            {
                var target = Slot.FindPayLinkSymbol(skill.LINE_X, y);
                if (target != null && target != skill && !target.IsFreezing)
                    Slot.ChangeSymbol(target, skill.m_symbolName, true).IsLinkSymbol = true;
            }
        }
        if (Singleton<iAudio>.Instance != null) AudioController.Play("skill_change");
        if (!SlotDefine.DebugFastMode) yield return new WaitForSeconds(0.5f);
    }
}

/*
 * Picks one normal symbol that has no skill, then gives each passed symbol an even chance to
 * become it. In free spins, frozen symbols are spared.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Gokit;
using UnityEngine;

// A random part of the symbols becomes one random normal symbol. In free spins frozen symbols stay.
public class SkillChangeRandom : MonoBehaviour
{
    public IEnumerator DoSkill(List<Symbol> symbols, bool bFreeSpin)
    {
        // Only cherry, lemon, bell, bar and seven are of normal type with no skill.
        var normals = Enum.GetValues<SymbolInfo.SymbolName>()
            .Where(n => SymbolInfo.TypeOf(n) == SymbolInfo.TYPE.normal && SymbolInfo.SkillOf(n) == SymbolInfo.SKILL.none).ToList();
        var name = normals[UnityEngine.Random.Range(0, normals.Count)];
        foreach (var symbol in symbols)
        {
            // Range with ints excludes the top, so this is 0 or 1, a half chance.
            if (!(bFreeSpin && symbol.IsFreezing) && UnityEngine.Random.Range(0, 2) == 0)
                Slot.ChangeSymbol(symbol, name, true);
        }
        if (Singleton<iAudio>.Instance != null) AudioController.Play("skill_change");
        if (!SlotDefine.DebugFastMode) yield return new WaitForSeconds(0.5f);
    }
}

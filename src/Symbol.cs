/*
 * One cell's symbol: its name, reel and row, and its result, link and frozen flags. Type and skill
 * follow from the name through SymbolInfo.
 */
using UnityEngine;

public class Symbol : MonoBehaviour
{
    public SymbolInfo.SymbolName m_symbolName;
    public int LINE_X, LINE_Y;
    public bool IsResultSymbol, IsLinkSymbol, IsFreezing;
    public SymbolInfo.TYPE GetSymbolType { get { return SymbolInfo.TypeOf(m_symbolName); } }
    public SymbolInfo.SKILL GetSymbolSkill { get { return SymbolInfo.SkillOf(m_symbolName); } }
    public Transform _transform { get { return transform; } }
}

using System;

public static class SymbolInfo
{
    public enum SymbolName { cherry, lemon, bell, bar, seven, wild, scatter, bonus, change_vertical, change_vertical_big, change_bomb, change_random, change_sword }
    public enum TYPE { normal, wild, scatter, bonus }
    public enum SKILL { none, change_vertical, change_vertical_big, change_bomb, change_random, change_sword }

    // wild, scatter and bonus are their own type; a skill symbol is named after its skill.
    public static TYPE TypeOf(SymbolName name) { return Enum.TryParse(name.ToString(), out TYPE type) ? type : TYPE.normal; }
    public static SKILL SkillOf(SymbolName name) { return Enum.TryParse(name.ToString(), out SKILL skill) ? skill : SKILL.none; }
}

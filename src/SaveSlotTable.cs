/// <summary>
/// The player's saved progress: credits, level, experience, spin counts and the tutorial countdown,
/// kept as public fields for JSON. Each method changes a field and saves at once. DecreaseCredits
/// returns false and leaves credits unchanged when they are short.
/// </summary>
public class SaveSlotTable
{
    // A tutorial slot supplies a line every this many paid spins.
    const int TUTORIAL_SPIN_COUNT = 5;
    public int Credits = 1000, CurLevel = 1, Exp, TotalSpinCount, TotalFreeSpinModeCount;
    public int RemainTutorialCount = TUTORIAL_SPIN_COUNT;

    public bool DecreaseCredits(int credits)
    {
        if (Credits < credits) return false;
        Credits -= credits;
        JsonTable_SavePath<SaveSlotTable>.Save();
        return true;
    }
    public void IncreaseCredits(int credits)
    {
        Credits += credits;
        JsonTable_SavePath<SaveSlotTable>.Save();
    }
    public void ResetRemainTutorialCount()
    {
        RemainTutorialCount = TUTORIAL_SPIN_COUNT;
        JsonTable_SavePath<SaveSlotTable>.Save();
    }
    public void IncreaseSpinCount()
    {
        TotalSpinCount++;
        JsonTable_SavePath<SaveSlotTable>.Save();
    }
}

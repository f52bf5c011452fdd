/// <summary>
/// Keeps a set of OptionFlags bits in one field. Each Has method tests a single flag, and
/// SetOptions and ClearOptions add or remove any combination of flags. A new instance starts at
/// zero, so every Has method returns false until flags are set.
/// </summary>
internal class OptionSet {
    private OptionFlags fev;
    internal bool HasOptionOne() {
        return (fev & OptionFlags.OptionOne) != 0;
    }
    internal bool HasOptionTwo() {
        return (fev & OptionFlags.OptionTwo) != 0;
    }
    internal bool HasOptionThree() {
        return (fev & OptionFlags.OptionThree) != 0;
    }
    internal bool HasOptionFour() {
        return (fev & OptionFlags.OptionFour) != 0;
    }
    internal bool HasOptionFive() {
        return (fev & OptionFlags.OptionFive) != 0;
    }
    internal bool HasOptionSix() {
        return (fev & OptionFlags.OptionSix) != 0;
    }
    internal bool HasOptionSeven() {
        return (fev & OptionFlags.OptionSeven) != 0;
    }
    internal bool HasOptionEight() {
        return (fev & OptionFlags.OptionEight) != 0;
    }
    internal bool HasOptionNine() {
        return (fev & OptionFlags.OptionNine) != 0;
    }
    internal bool HasOptionTen() {
        return (fev & OptionFlags.OptionTen) != 0;
    }
    /// <summary>
    /// Clears only the bits in A_0 by AND-ing with their complement. Other bits are kept, and
    /// passing zero changes nothing.
    /// </summary>
    internal void ClearOptions(OptionFlags A_0) {
        fev &= ~A_0;
    }
    /// <summary>
    /// ORs A_0 into the field, so setting a flag that is already set has no effect.
    /// </summary>
    internal void SetOptions(OptionFlags A_0) {
        fev |= A_0;
    }
    public OptionSet() {
    }
}

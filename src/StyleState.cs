/// <summary>
/// Holds four flags, a first marker and five StyleValue slots (primary, secondary, tertiary, last
/// and previous) that callers read and write through getters and setters. Begin starts from a new
/// primary value, clearing the other four slots and the applied flag while leaving the active,
/// pending, dirty and first flags untouched. Reset clears every slot and flag except dirty and sets
/// active from its argument.
/// </summary>
internal class StyleState
{
    private StyleValue lastValue = null;
    private StyleValue previousValue = null;
    private StyleValue primary = null;
    private StyleValue secondary = null;
    private StyleValue tertiary = null;
    private bool isActive;
    private bool isPending;
    private bool isApplied;
    private bool isDirty;
    private bool isFirst;
    internal void Begin(StyleValue value)
    {
        this.primary = value;
        this.secondary = null;
        this.tertiary = null;
        // The chained assignment sets both the previous and the last slot to null.
        this.lastValue = (this.previousValue = null);
        this.isApplied = false;
    }

    /// <summary>
    /// Reset leaves the dirty flag alone, so only this method or SetDirty(false) clears it.
    /// </summary>
    internal void ClearDirty()
    {
        this.isDirty = false;
    }
    internal void Reset(bool active)
    {
        this.isActive = active;
        this.isFirst = false;
        this.isPending = (this.isApplied = false);
        // The chained assignment nulls all five slots in one statement.
        this.lastValue = (this.previousValue = (this.primary = (this.secondary = (this.tertiary = null))));
    }
    internal bool IsActive()
    {
        return this.isActive;
    }
    internal void SetActive(bool value)
    {
        this.isActive = value;
    }
    internal bool IsApplied()
    {
        return this.isApplied;
    }
    internal void SetApplied(bool value)
    {
        this.isApplied = value;
    }
    internal bool IsPending()
    {
        return this.isPending;
    }
    internal void SetPending(bool value)
    {
        this.isPending = value;
    }
    internal bool IsDirty()
    {
        return this.isDirty;
    }
    internal void SetDirty(bool value)
    {
        this.isDirty = value;
    }
    internal bool IsFirst()
    {
        return this.isFirst;
    }
    internal void SetFirst(bool value)
    {
        this.isFirst = value;
    }
    internal StyleValue GetPrimary()
    {
        return this.primary;
    }
    internal void SetPrimary(StyleValue value)
    {
        this.primary = value;
    }
    internal StyleValue GetSecondary()
    {
        return this.secondary;
    }
    internal void SetSecondary(StyleValue value)
    {
        this.secondary = value;
    }
    internal StyleValue GetTertiary()
    {
        return this.tertiary;
    }
    internal void SetTertiary(StyleValue value)
    {
        this.tertiary = value;
    }
    internal StyleValue GetLast()
    {
        return this.lastValue;
    }
    internal void SetLast(StyleValue value)
    {
        this.lastValue = value;
    }
    internal StyleValue GetPrevious()
    {
        return this.previousValue;
    }
    internal void SetPrevious(StyleValue value)
    {
        this.previousValue = value;
    }
}

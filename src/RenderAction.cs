/// <summary>
/// Base for actions; subclasses implement Execute on the passed workbookSet.
/// </summary>
internal abstract class RenderAction
{
    internal abstract void Execute(꼖 workbookSet);
    
    protected RenderAction()
    {
    }
}

/*
 * Abstract renderer: subclasses implement Render; the base Visit does nothing.
 */
using System;

internal abstract class GraphicRenderer
{
    internal abstract void Render();
    
    internal virtual void Visit<T>(RenderAction action, Action<T> callback)
    {
    }
    
    protected GraphicRenderer()
    {
    }
}

/// <summary>
/// Keeps the first instance of any subclass in a static field.
/// </summary>
internal abstract
class 
NotifierBase
:
sg_찇
{
    static private
    NotifierBase firstInstance;
    protected 
    NotifierBase() 
    {
        if(firstInstance == null)
            firstInstance = this;
    }
}

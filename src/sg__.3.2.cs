/// <summary>
/// A List whose indexer calls 쀒 on the constructor's sg_졇 when the index is at or past Count, and
/// whose setter calls 빻 on the new item and 빏 on the replaced one. 비 adds then calls 빻, 븹() calls 빏
/// on each item, and the sg_잸.uo overload also passes each sg_졝 with nonzero 뻞() and null 빚() to
/// A_0.
/// </summary>
internal class sg_썡<T0, T1> : System.Collections.Generic.List<T0> where T0 : sg_옡<T0, T1>, sg_앛<T0>, sg_옋, sg_였 where T1 : sg_옡<T0, T1>.nj
{
    private sg_졇 dcp;

    internal sg_썡(sg_졇 A_0)
    {
        dcp = A_0;
    }

    internal T0 this[int A_0]
    {
        get
        {
            if (A_0 >= Count)
            {
                dcp.쀒();
            }

            return base[A_0];
        }
        set
        {
            value.빻();
            ((sg_옡<T0, T1>)base[A_0]).빏();
            base[A_0] = value;
        }
    }

    internal void 비(T0 A_0)
    {
        Add(A_0);
        A_0.빻();
    }

    internal void 븹(T0 A_0)
    {
        Add(A_0);
    }

    internal void 븹()
    {
        int count = Count;
        for (int i = 0; i < count; i++)
        {
            ((sg_옡<T0, T1>)base[i]).빏();
        }
    }

    internal void 븹(sg_잸.uo A_0)
    {
        int count = Count;
        for (int i = 0; i < count; i++)
        {
            sg_졝 val = (sg_졝)(object)base[i];
            ((sg_옡<sg_졝, sg_졝.xc>)val).빏();
            if (((sg_옡<sg_졝, sg_졝.xc>)val).뻞() != 0 && val.빚() == null)
            {
                A_0.븹(val);
            }
        }
    }
}

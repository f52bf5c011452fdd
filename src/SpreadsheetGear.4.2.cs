/// <summary>
/// Keeps five integer values, three of them exposed through sg_쵯 along with a rectangle built from
/// 뺧(), the base's 뺜() and the fourth and fifth values; 죡 adds the inserted count to the fourth
/// value after the base shift. The nested aax list holds sg_쵯 entries plus a value store, and it
/// needs a context set by 비(host) before 븹(host, source), 븹(host) or the store callbacks run;
/// 븹(owner) then hands the result back and clears it. Entries added by 븹(host, source) are either
/// the source itself or a new sg_춐 that the source fills through that context.
/// </summary>
internal class sg_춐 : sg_쵃, sg_쵯, sg_쵙
{
    private int firstValue;

    private int secondValue;

    private int thirdValue;

    private int fourthValue;

    private int fifthValue;

    internal int 빥()
    {
        return firstValue;
    }

    internal void 빥(int value)
    {
        firstValue = value;
    }

    internal int 빚()
    {
        return secondValue;
    }

    internal void 빚(int value)
    {
        secondValue = value;
    }

    internal int 빏()
    {
        return thirdValue;
    }

    internal void 빏(int value)
    {
        thirdValue = value;
    }

    internal int 비()
    {
        return fourthValue;
    }

    internal void 비(int value)
    {
        fourthValue = value;
    }

    internal int 븹()
    {
        return fifthValue;
    }

    internal void 븹(int value)
    {
        fifthValue = value;
    }

    /// <summary>
    /// After the base shift the fourth value grows by count, e.g. 5 with count 3 becomes 8.
    /// </summary>
    internal override void 죡(int start, int count)
    {
        base.죡(start, count);
        비(비() + count);
    }

    int sg_쵯.뻴()
    {
        return 빥();
    }

    int sg_쵯.뻿()
    {
        return 빚();
    }

    int sg_쵯.뼊()
    {
        return 빏();
    }

    sg_춅 sg_쵯.뼕()
    {
        return null;
    }

    sg_쪃 sg_쵯.뼠()
    {
        return new sg_쪃(뺧(), 비(), base.뺜(), 븹());
    }

    bool sg_쵯.뺧(sg_칀 host)
    {
        return 븹(host, 빥(), 비(), 븹());
    }

    void sg_쵯.비(sg_짞 graphics, sg_켑 color)
    {
        븹(graphics, color, 비(), 븹());
    }

    internal class aax : sg_쌉<sg_쵯>, sg_컻, sg_셽, sg_쵺
    {
        private sg_솞<sg_컏, sg_솓> values;

        private sg_켑 context;

        /// <summary>
        /// The value store is initialized through 빏() here and again whenever 븹(int) resets the
        /// list.
        /// </summary>
        internal aax()
        {
            values.빏();
        }

        /// <summary>
        /// First entry, or null when the list is empty.
        /// </summary>
        internal sg_쵙 비()
        {
            if (base.빰() <= 0)
            {
                return null;
            }
            return base[0];
        }

        private sg_켑 Context()
        {
            return context;
        }

        private void Context(sg_켑 value)
        {
            context = value;
        }

        /// <summary>
        /// The context comes from host.뻩() and stays set until 븹(owner) passes the result back and
        /// clears it.
        /// </summary>
        internal sg_컻 비(sg_칀 host)
        {
            Context(host.뻩());
            return Context().비(this);
        }

        internal void 븹(sg_컻 owner)
        {
            Context().비(owner);
            Context(null);
        }

        /// <summary>
        /// When source.빰() is true after its own 븹(host) call, host.빚() runs and the source itself
        /// is added; otherwise a new sg_춐 takes the source's values and is filled by the source
        /// through the current context, so Context() must already be set.
        /// </summary>
        internal void 븹(sg_칀 host, sg_춅 source)
        {
            ((sg_춼)source).븹(host);
            sg_쵯 entry;
            if (((sg_춼)source).빰())
            {
                host.빚();
                entry = source;
            }
            else
            {
                sg_짞 graphics = host.뿐();
                sg_춐 copy = new sg_춐();
                copy.빥(((sg_춼)source).뺲());
                ((sg_쵃)copy).빏(source.뽸());
                copy.빚(source.빏());
                copy.빏(source.비());
                ((sg_쵃)copy).비(((sg_쪤)source).비());
                copy.비(((sg_쪤)source).븹());
                ((sg_쵃)copy).븹(((sg_쪤)source).빏());
                copy.븹(((sg_쪤)source).뺽());
                ((sg_쵃)copy).븹(source.뽢());
                source.븹(graphics, Context(), (sg_쨕)copy);
                entry = copy;
            }
            빚(entry);
        }

        internal sg_춅 븹(sg_칀 host)
        {
            sg_춅 result = host.빻();
            Context().븹((sg_쵙)result);
            return result;
        }

        /// <summary>
        /// index is not read; the list and the value store are both reset.
        /// </summary>
        internal void 븹(int index)
        {
            base.빚();
            values.빏();
        }

        bool sg_컻.뻓()
        {
            return true;
        }

        sg_춐.aax sg_쵺.빻()
        {
            return this;
        }

        sg_춅.aaw sg_쵺.뺆()
        {
            return null;
        }

        int sg_쵺.뺑()
        {
            return base.빰();
        }

        sg_쵯 sg_쵺.this[int index]
        {
            get
            {
                return base[index];
            }
            set
            {
                base[index] = value;
            }
        }

        /// <summary>
        /// values.븹 returns the base slot for index; value is written at that base plus offset, and
        /// the base is returned.
        /// </summary>
        int sg_컻.뻓(ref sg_컏 value, int index, int offset)
        {
            int start = values.븹(index, offset, offset + 1, (sg_셽)this);
            values[start + offset] = value;
            return start;
        }

        void sg_컻.뻓(int index, out int number, out double amount)
        {
            sg_컏[] items = values.bhw;
            number = items[index].fih;
            amount = items[index].fii;
        }

        void sg_컻.뻓(int index, out ushort number, out double amount)
        {
            sg_컏[] items = values.bhw;
            number = items[index].fij;
            amount = items[index].fii;
        }

        void sg_컻.뻓(int index, out double amount, out bool flag)
        {
            sg_컏[] items = values.bhw;
            amount = items[index].fii;
            flag = items[index].븹();
        }

        void sg_컻.뻓(int index, int count)
        {
            values.븹(index, count);
        }

        int sg_컻.뻓(ref int first, ref int second, sg_컏[] items, int start, int count, ref int position, int low, int high)
        {
            return values.븹(ref first, ref second, items, start, count, ref position, low, high, true);
        }

        /// <summary>
        /// The cast through object turns the generic array into sg_컏[] and throws at run time for
        /// any other element type; each entry's 뺧 returns the position passed to the next, so
        /// entries fill the array in list order, and the context's final call receives the last
        /// position.
        /// </summary>
        void sg_셽.빏<TValue, TKey>(ref sg_솞<TValue, TKey> store, TValue[] items, int position, int limit, ref int count, int first, int last)
        {
            sg_컏[] array = (sg_컏[])(object)items;
            for (int i = 0; i < base.빰(); i++)
            {
                position = ((sg_쵙)base[i]).뺧(this, array, position, limit, ref count, first, last);
            }
            Context().뻴().뺧(this, array, position, limit, ref count, first, last);
        }

        sg_춅 sg_쵺.빻(sg_칀 host)
        {
            return 븹(host);
        }

        void sg_쵺.빻(int index, int count)
        {
            base.븹(index, count);
        }

        void sg_쵺.빏(int index)
        {
            븹(index);
        }
    }
}

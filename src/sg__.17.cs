/// <summary>
/// Holds thirteen sg_썡 lists, each built in the constructor with the sg_졇 taken from the given
/// sg_쌵's boi, which a list calls when read at an index at or past its Count. 븹 goes through the
/// lists in a fixed order: eleven go through their own 븹(), 빥 is passed to 뻈.쁉().븹, and 뺧 gets
/// 뻈.샍() for its sg_잸.uo overload.
/// </summary>
internal class sg_썬
{
    internal sg_썡<sg_팦.aha, sg_팦.aha.ahb> dcq;

    internal sg_썡<sg_팦.aha, sg_팦.aha.ahb> 비;

    internal sg_썡<sg_쎹, sg_쎹.ql> 빏;

    internal sg_썡<sg_쓭, sg_쓭.sa> 빚;

    internal sg_썡<sg_썋.켲, sg_썋.켲.pb> 빥;

    internal sg_썡<sg_썋.싳, sg_썋.싳.ni> 빰;

    internal sg_썡<sg_썋.퐂, sg_썋.퐂.pn> 빻;

    internal sg_썡<sg_쓸, sg_쓸.sj> 뺆;

    internal sg_썡<sg_잸, sg_잸.uo> 뺑;

    internal sg_썡<sg_졝, sg_졝.xc> 뺜;

    internal sg_썡<sg_졝, sg_졝.xc> 뺧;

    internal sg_썡<sg_쒠, sg_쒠.re> 뺲;

    internal sg_썡<sg_썋.싾, sg_썋.싾.nw> 뺽;

    private sg_쌵 뻈;

    internal sg_썬(sg_쌵 A_0)
    {
        뻈 = A_0;
        sg_졇 a = A_0.boi;
        dcq = new sg_썡<sg_팦.aha, sg_팦.aha.ahb>(a);
        비 = new sg_썡<sg_팦.aha, sg_팦.aha.ahb>(a);
        빏 = new sg_썡<sg_쎹, sg_쎹.ql>(a);
        빚 = new sg_썡<sg_쓭, sg_쓭.sa>(a);
        빥 = new sg_썡<sg_썋.켲, sg_썋.켲.pb>(a);
        빰 = new sg_썡<sg_썋.싳, sg_썋.싳.ni>(a);
        빻 = new sg_썡<sg_썋.퐂, sg_썋.퐂.pn>(a);
        뺆 = new sg_썡<sg_쓸, sg_쓸.sj>(a);
        뺑 = new sg_썡<sg_잸, sg_잸.uo>(a);
        뺜 = new sg_썡<sg_졝, sg_졝.xc>(a);
        뺧 = new sg_썡<sg_졝, sg_졝.xc>(a);
        뺲 = new sg_썡<sg_쒠, sg_쒠.re>(a);
        뺽 = new sg_썡<sg_썋.싾, sg_썋.싾.nw>(a);
    }

    internal void 븹()
    {
        dcq.븹();
        비.븹();
        빏.븹();
        빚.븹();
        뻈.쁉().븹(빥);
        빰.븹();
        빻.븹();
        뺆.븹();
        뺑.븹();
        뺜.븹();
        뺲.븹();
        뺧.븹(뻈.샍());
        뺽.븹();
    }
}

/*
 * Fills the static tables of sg_쓌 once, in its static constructor. It clears two flags and sets up
 * a shared empty sg_씙 array, a list of ten pool types and a 383-slot sg_썋.쌵 array. It then builds
 * small sg_씙 arrays used as the last argument of the registration calls that follow. Each call
 * passes a key, two integers, two sg_씙 values and one of those arrays. The first batch is keyed by
 * sg_썋.mr members and goes through dkw.븹, the second by plain integers through 븹, and the filled
 * dkw is finally handed to sg_썋.븹 by reference.
 */
using System.Collections.Generic;
using RENNOTIA;

internal sealed partial class sg_쓌 : sg_윴 {
    /// <summary>
    /// The runtime runs a static constructor once, before the first instance is created or any
    /// static member is used. Within it, statements run top to bottom, so every field a call reads
    /// has to be assigned earlier in this body.
    /// </summary>
    static sg_쓌() {
        dkl = false;
        // Shared empty array, passed as the last argument wherever an entry supplies no sg_씙 list.
        // It must be assigned before the first dkw.븹 call reads it.
        dko = new sg_씙[0];
        // Ten pool types, grouped by scope: column, worksheet, workbook, engine. Column has only
        // the determinant kind. Each of the other three scopes lists determinant, volatile and
        // circular in that same order.
        dll = new RENNOTIA.SS.PoolType[] {
            SS.PoolType.ColumnDeterminant,
            SS.PoolType.WorksheetDeterminant,
            SS.PoolType.WorksheetVolatile,
            SS.PoolType.WorksheetCircular,
            SS.PoolType.WorkbookDeterminant,
            SS.PoolType.WorkbookVolatile,
            SS.PoolType.WorkbookCircular,
            SS.PoolType.EngineDeterminant,
            SS.PoolType.EngineVolatile,
            SS.PoolType.EngineCircular,
        };
        dlr = false;
        // 383 slots. The integer keys given to 븹 below run from 0 to 382, with gaps.
        dkt = new sg_썋.쌵[383];
        dkv = default(sg_썋.쌵.ob);
        _ = new sg_씙[] { sg_씙.빰 };
        // Each array is named after the sg_씙 values it holds, in order. The same array object is
        // passed to several calls, for example argsO and argsXZ.
        sg_씙[] argsA2 = new sg_씙[] { sg_씙.빰, sg_씙.빰 };
        sg_씙[] argsB = new sg_씙[] { sg_씙.뺲 };
        sg_씙[] argsB2 = new sg_씙[] { sg_씙.뺲, sg_씙.뺲 };
        sg_씙[] argsB3 = new sg_씙[] { sg_씙.뺲, sg_씙.뺲, sg_씙.뺲 };
        sg_씙[] argsG = new sg_씙[] { sg_씙.뺆 };
        sg_씙[] argsO = new sg_씙[] { sg_씙.뺽 };
        sg_씙[] argsX = new sg_씙[] { sg_씙.빥 };
        sg_씙[] argsXY = new sg_씙[] { sg_씙.빥, sg_씙.빚 };
        sg_씙[] argsY = new sg_씙[] { sg_씙.빚 };
        sg_씙[] argsY3 = new sg_씙[] { sg_씙.빚, sg_씙.빚, sg_씙.빚 };
        sg_씙[] argsYO = new sg_씙[] { sg_씙.빚, sg_씙.뺽 };
        sg_씙[] argsYX = new sg_씙[] { sg_씙.빚, sg_씙.빥 };
        sg_씙[] argsYXX = new sg_씙[] { sg_씙.빚, sg_씙.빥, sg_씙.빥 };
        sg_씙[] argsXZ = new sg_씙[] { sg_씙.빥, sg_씙.빻 };
        // dkw starts from its default value here. Every dkw.븹 call below works on this static
        // field, so this assignment has to stay ahead of them.
        dkw = default(sg_썋.ms.mt);
        // Capacity 256 is enough for the 255 items added below, so the list never has to grow.
        List<sg_씙> patternList = new List<sg_씙>(256);
        patternList.Add(sg_씙.빥);
        // Worked count: one leading 빥, then 127 passes of 빥 and 빚. That gives 1 + 127 × 2 = 255
        // items: 빥, 빥, 빚, 빥, 빚, ... ending in 빚.
        for (int i = 0; i < 127; ++i) {
            patternList.Add(sg_씙.빥);
            patternList.Add(sg_씙.빚);
        }
        // The snapshot is taken before RemoveAt changes the list, so alternating keeps all 255
        // items. Swapping these steps would make both arrays 254 long.
        sg_씙[] alternating = patternList.ToArray();
        patternList.RemoveAt(0);
        // Dropping the first item leaves 254 items that strictly alternate 빥, 빚 from the start.
        sg_씙[] alternatingTail = patternList.ToArray();
        // First batch, keyed by sg_썋.mr members. The two integers are 2 and 3, and the last
        // argument is argsXY.
        dkw.븹(sg_썋.mr.뺧, 2, 3, sg_씙.빚, sg_씙.빥, argsXY);
        // The third argument is alternating.Length, 255, so it always equals the length of the
        // array passed with it. The same pairing is used for 윈 further down.
        dkw.븹(sg_썋.mr.뺲, 3, alternating.Length, sg_씙.빚, sg_씙.빚, alternating);
        // dko here means this entry passes no sg_씙 list. Every dko entry with a third argument
        // above 1 relies on that.
        dkw.븹(sg_썋.mr.뻿, 4, 6, sg_씙.빚, sg_씙.빚, dko);
        dkw.븹(sg_썋.mr.뼊, 3, 5, sg_씙.빚, sg_씙.빚, dko);
        dkw.븹(sg_썋.mr.뼶, 4, 4, sg_씙.빚, sg_씙.빚, dko);
        dkw.븹(sg_썋.mr.뽁, 3, 3, sg_씙.빚, sg_씙.빚, dko);
        dkw.븹(sg_썋.mr.뾤, 3, 3, sg_씙.빚, sg_씙.빚, dko);
        dkw.븹(sg_썋.mr.뾯, 2, 2, sg_씙.빚, sg_씙.빚, dko);
        dkw.븹(sg_썋.mr.뾺, 2, 2, sg_씙.빚, sg_씙.빚, dko);
        dkw.븹(sg_썋.mr.뿅, 2, 2, sg_씙.빚, sg_씙.빚, dko);
        // One of several entries in this batch whose fifth argument is 빰 instead of 빚. The others
        // are 삀, 삋 and 숭.
        dkw.븹(sg_썋.mr.뿐, 2, 2, sg_씙.빚, sg_씙.빰, dko);
        dkw.븹(sg_썋.mr.뿼, 3, 3, sg_씙.빚, sg_씙.빚, dko);
        dkw.븹(sg_썋.mr.쀇, 3, 3, sg_씙.빚, sg_씙.빚, dko);
        // Uses the 254-item tail, with the third argument again taken from the array length.
        // Worked: 2 and 254 for 쀳, against 3 and 255 for the full alternating array.
        dkw.븹(sg_썋.mr.쀳, 2, alternatingTail.Length, sg_씙.빚, sg_씙.빚, alternatingTail);
        dkw.븹(sg_썋.mr.삀, 2, 2, sg_씙.빚, sg_씙.빰, dko);
        dkw.븹(sg_썋.mr.삋, 2, 2, sg_씙.빚, sg_씙.빰, dko);
        dkw.븹(sg_썋.mr.사, 3, 4, sg_씙.빚, sg_씙.빚, dko);
        dkw.븹(sg_썋.mr.삷, 2, 3, sg_씙.빚, sg_씙.빚, dko);
        dkw.븹(sg_썋.mr.샂, 3, 3, sg_씙.빚, sg_씙.빚, dko);
        dkw.븹(sg_썋.mr.샍, 3, 4, sg_씙.빚, sg_씙.빚, dko);
        dkw.븹(sg_썋.mr.샘, 2, 5, sg_씙.빚, sg_씙.빚, dko);
        dkw.븹(sg_썋.mr.샣, 1, 1, sg_씙.빚, sg_씙.빚, dko);
        // 255 is the largest third argument anywhere in this constructor, and it matches
        // alternating.Length.
        dkw.븹(sg_썋.mr.샮, 1, 255, sg_씙.빚, sg_씙.빚, dko);
        dkw.븹(sg_썋.mr.솿, 1, 1, sg_씙.빚, sg_씙.빚, dko);
        dkw.븹(sg_썋.mr.쇕, 1, 1, sg_씙.빚, sg_씙.빚, dko);
        dkw.븹(sg_썋.mr.쇫, 3, 3, sg_씙.빚, sg_씙.빚, dko);
        dkw.븹(sg_썋.mr.숁, 4, 4, sg_씙.빚, sg_씙.빚, dko);
        dkw.븹(sg_썋.mr.숌, 3, 3, sg_씙.빚, sg_씙.빚, dko);
        dkw.븹(sg_썋.mr.숗, 3, 3, sg_씙.빚, sg_씙.빚, dko);
        dkw.븹(sg_썋.mr.숢, 3, 3, sg_씙.빚, sg_씙.빚, dko);
        dkw.븹(sg_썋.mr.숭, 2, 2, sg_씙.빚, sg_씙.빰, dko);
        dkw.븹(sg_썋.mr.쉎, 1, 2, sg_씙.빚, sg_씙.빚, dko);
        dkw.븹(sg_썋.mr.슱, 4, 4, sg_씙.빚, sg_씙.빚, dko);
        dkw.븹(sg_썋.mr.슼, 3, 3, sg_씙.빚, sg_씙.빚, dko);
        dkw.븹(sg_썋.mr.싇, 1, 1, sg_씙.빚, sg_씙.빚, dko);
        dkw.븹(sg_썋.mr.쌔, 5, 5, sg_씙.빚, sg_씙.빚, dko);
        // argsG holds the single value 뺆. It is also used for 쌪 and for integer keys 1 and 100,
        // each time with 빥 as the fifth argument.
        dkw.븹(sg_썋.mr.쌟, 2, 2, sg_씙.빚, sg_씙.빥, argsG);
        dkw.븹(sg_썋.mr.쒠, 4, 4, sg_씙.빚, sg_씙.빚, dko);
        dkw.븹(sg_썋.mr.쒫, 3, 3, sg_씙.빚, sg_씙.빚, dko);
        // 254 as the third argument appears only with 뺽 as the fifth, here and for 쓢, 웲, 웽, 잢, 잭
        // and 웑.
        dkw.븹(sg_썋.mr.쓗, 1, 254, sg_씙.빚, sg_씙.뺽, dko);
        dkw.븹(sg_썋.mr.쓢, 1, 254, sg_씙.빚, sg_씙.뺽, dko);
        dkw.븹(sg_썋.mr.씎, 4, 4, sg_씙.빚, sg_씙.빚, dko);
        // argsY3 is shared with 쟤, and both entries pass 2, 4 and 뺲.
        dkw.븹(sg_썋.mr.씤, 2, 4, sg_씙.빚, sg_씙.뺲, argsY3);
        dkw.븹(sg_썋.mr.씺, 4, 4, sg_씙.빚, sg_씙.빚, dko);
        dkw.븹(sg_썋.mr.악, 3, 3, sg_씙.빚, sg_씙.빚, dko);
        dkw.븹(sg_썋.mr.앐, 2, 2, sg_씙.빚, sg_씙.빚, dko);
        dkw.븹(sg_썋.mr.앛, 1, 1, sg_씙.빚, sg_씙.빚, dko);
        // Seven entries in this batch pass argsO, the one-item array holding 뺽, with 빚 in both
        // value slots.
        dkw.븹(sg_썋.mr.엉, 2, 2, sg_씙.빚, sg_씙.빚, argsO);
        dkw.븹(sg_썋.mr.엔, 2, 2, sg_씙.빚, sg_씙.빚, argsO);
        dkw.븹(sg_썋.mr.엟, 2, 3, sg_씙.빚, sg_씙.빚, argsO);
        dkw.븹(sg_썋.mr.엪, 2, 3, sg_씙.빚, sg_씙.빚, argsO);
        dkw.븹(sg_썋.mr.옋, 3, 3, sg_씙.빚, sg_씙.빚, dko);
        dkw.븹(sg_썋.mr.옷, 2, 2, sg_씙.빚, sg_씙.빚, argsO);
        dkw.븹(sg_썋.mr.왂, 2, 2, sg_씙.빚, sg_씙.빚, argsO);
        dkw.븹(sg_썋.mr.왣, 2, 3, sg_씙.빚, sg_씙.빚, argsYX);
        dkw.븹(sg_썋.mr.왮, 2, 3, sg_씙.빚, sg_씙.빚, argsYX);
        dkw.븹(sg_썋.mr.웲, 1, 254, sg_씙.빚, sg_씙.뺽, dko);
        dkw.븹(sg_썋.mr.웽, 1, 254, sg_씙.빚, sg_씙.뺽, dko);
        dkw.븹(sg_썋.mr.윈, 3, alternating.Length, sg_씙.빚, sg_씙.빚, alternating);
        dkw.븹(sg_썋.mr.읊, 3, 3, sg_씙.빚, sg_씙.빚, dko);
        dkw.븹(sg_썋.mr.읕, 2, 2, sg_씙.빚, sg_씙.빚, dko);
        dkw.븹(sg_썋.mr.읠, 2, 2, sg_씙.빚, sg_씙.빚, dko);
        dkw.븹(sg_썋.mr.읫, 2, 2, sg_씙.빚, sg_씙.빚, dko);
        dkw.븹(sg_썋.mr.읶, 2, 2, sg_씙.빚, sg_씙.빚, dko);
        // argsB2, two 뺲 values, is shared with the integer entries 49, 51 and 252.
        dkw.븹(sg_썋.mr.잁, 4, 4, sg_씙.빚, sg_씙.빚, argsB2);
        dkw.븹(sg_썋.mr.잢, 1, 254, sg_씙.빚, sg_씙.뺽, dko);
        dkw.븹(sg_썋.mr.잭, 1, 254, sg_씙.빚, sg_씙.뺽, dko);
        dkw.븹(sg_썋.mr.쟎, 4, 4, sg_씙.빚, sg_씙.빚, dko);
        dkw.븹(sg_썋.mr.쟤, 2, 4, sg_씙.빚, sg_씙.뺲, argsY3);
        dkw.븹(sg_썋.mr.젼, 2, 3, sg_씙.빚, sg_씙.빚, argsB);
        // These five keys are sg_썋.mr members named like sg_씙 members. They all pass 1, 1, 빚, 빚
        // and dko.
        dkw.븹(sg_썋.mr.빚, 1, 1, sg_씙.빚, sg_씙.빚, dko);
        dkw.븹(sg_썋.mr.빥, 1, 1, sg_씙.빚, sg_씙.빚, dko);
        dkw.븹(sg_썋.mr.뺑, 1, 1, sg_씙.빚, sg_씙.빚, dko);
        dkw.븹(sg_썋.mr.뺜, 1, 1, sg_씙.빚, sg_씙.빚, dko);
        dkw.븹(sg_썋.mr.뺽, 1, 1, sg_씙.빚, sg_씙.빚, dko);
        dkw.븹(sg_썋.mr.뻈, 2, 3, sg_씙.빚, sg_씙.빚, dko);
        dkw.븹(sg_썋.mr.뽌, 3, 4, sg_씙.빚, sg_씙.빚, dko);
        dkw.븹(sg_썋.mr.뽗, 2, 2, sg_씙.빚, sg_씙.빚, dko);
        dkw.븹(sg_썋.mr.뽢, 2, 2, sg_씙.빚, sg_씙.빚, dko);
        dkw.븹(sg_썋.mr.뽭, 2, 2, sg_씙.빚, sg_씙.빚, dko);
        dkw.븹(sg_썋.mr.뽸, 2, 2, sg_씙.빚, sg_씙.빚, dko);
        dkw.븹(sg_썋.mr.뾃, 2, 2, sg_씙.빚, sg_씙.빚, dko);
        dkw.븹(sg_썋.mr.뾎, 1, 3, sg_씙.빚, sg_씙.빚, dko);
        dkw.븹(sg_썋.mr.뿛, 2, 2, sg_씙.빚, sg_씙.빚, dko);
        dkw.븹(sg_썋.mr.쀝, 1, 1, sg_씙.빚, sg_씙.빚, dko);
        dkw.븹(sg_썋.mr.쀨, 1, 1, sg_씙.빚, sg_씙.빚, dko);
        dkw.븹(sg_썋.mr.삖, 1, 1, sg_씙.빚, sg_씙.빚, dko);
        dkw.븹(sg_썋.mr.삡, 1, 1, sg_씙.빚, sg_씙.빚, dko);
        dkw.븹(sg_썋.mr.섏, 2, 2, sg_씙.빚, sg_씙.빚, dko);
        dkw.븹(sg_썋.mr.섚, 1, 1, sg_씙.빚, sg_씙.빚, dko);
        dkw.븹(sg_썋.mr.셆, 2, 2, sg_씙.빚, sg_씙.빚, dko);
        dkw.븹(sg_썋.mr.솞, 1, 1, sg_씙.빚, sg_씙.빚, dko);
        dkw.븹(sg_썋.mr.쇠, 3, 5, sg_씙.빚, sg_씙.빚, dko);
        dkw.븹(sg_썋.mr.숸, 2, 2, sg_씙.빚, sg_씙.빚, dko);
        dkw.븹(sg_썋.mr.쉃, 1, 3, sg_씙.빚, sg_씙.빚, dko);
        dkw.븹(sg_썋.mr.슐, 1, 1, sg_씙.빚, sg_씙.빥, dko);
        dkw.븹(sg_썋.mr.슦, 1, 1, sg_씙.빚, sg_씙.빚, dko);
        dkw.븹(sg_썋.mr.싒, 1, 1, sg_씙.빚, sg_씙.빚, dko);
        dkw.븹(sg_썋.mr.쌪, 2, 2, sg_씙.빚, sg_씙.빥, argsG);
        dkw.븹(sg_썋.mr.쑩, 1, 1, sg_씙.빚, sg_씙.빥, dko);
        dkw.븹(sg_썋.mr.쑴, 1, 2, sg_씙.빚, sg_씙.빚, dko);
        dkw.븹(sg_썋.mr.쒊, 1, 1, sg_씙.빚, sg_씙.빚, dko);
        // The only entry in the sg_썋.mr batch whose fourth argument is not 빚. It passes 빰 and 뺧,
        // the same pair as integer key 83.
        dkw.븹(sg_썋.mr.씃, 1, 1, sg_씙.빰, sg_씙.뺧, dko);
        dkw.븹(sg_썋.mr.앦, 1, 3, sg_씙.빚, sg_씙.빚, dko);
        dkw.븹(sg_썋.mr.얾, 3, 3, sg_씙.빚, sg_씙.빚, dko);
        dkw.븹(sg_썋.mr.엵, 2, 2, sg_씙.빚, sg_씙.빚, dko);
        dkw.븹(sg_썋.mr.였, 1, 1, sg_씙.빚, sg_씙.빚, dko);
        dkw.븹(sg_썋.mr.욄, 3, 3, sg_씙.빚, sg_씙.빚, dko);
        dkw.븹(sg_썋.mr.욚, 1, 1, sg_씙.빚, sg_씙.빚, dko);
        dkw.븹(sg_썋.mr.욥, 1, 1, sg_씙.빚, sg_씙.빚, dko);
        // First second argument of 0. Here and for 웆 the first integer is 0 and the second is 1.
        dkw.븹(sg_썋.mr.욻, 0, 1, sg_씙.빚, sg_씙.빥, dko);
        dkw.븹(sg_썋.mr.웆, 0, 1, sg_씙.빚, sg_씙.빥, dko);
        dkw.븹(sg_썋.mr.웑, 1, 254, sg_씙.빚, sg_씙.뺽, dko);
        dkw.븹(sg_썋.mr.잌, 1, 1, sg_씙.빚, sg_씙.빚, dko);
        dkw.븹(sg_썋.mr.잗, 1, 1, sg_씙.빚, sg_씙.빚, dko);
        // From here the sg_썋.mr batch ends with entries whose second integer is 6, 7 or 255 and
        // whose lower bound is 2 or 3.
        dkw.븹(sg_썋.mr.욏, 3, 255, sg_씙.빚, sg_씙.뺽, dko);
        dkw.븹(sg_썋.mr.뿱, 1, 255, sg_씙.빚, sg_씙.뺽, dko);
        dkw.븹(sg_썋.mr.쉙, 3, 6, sg_씙.빚, sg_씙.빚, dko);
        dkw.븹(sg_썋.mr.쉤, 3, 7, sg_씙.빚, sg_씙.빚, dko);
        dkw.븹(sg_썋.mr.쉯, 2, 4, sg_씙.빚, sg_씙.빚, dko);
        dkw.븹(sg_썋.mr.쉺, 3, 6, sg_씙.빚, sg_씙.빚, dko);
        dkw.븹(sg_썋.mr.슅, 3, 3, sg_씙.빚, sg_씙.빚, dko);
        dkw.븹(sg_썋.mr.쌵, 2, 255, sg_씙.빚, sg_씙.뺽, dko);
        dkw.븹(sg_썋.mr.쒶, 3, 255, sg_씙.빚, sg_씙.뺽, dko);
        dkw.븹(sg_썋.mr.쓌, 3, 255, sg_씙.빚, sg_씙.뺽, dko);
        dkw.븹(sg_썋.mr.윓, 3, 255, sg_씙.빚, sg_씙.뺽, dko);
        dkw.븹(sg_썋.mr.윿, 3, 255, sg_씙.빚, sg_씙.뺽, dko);
        // The integer batch starts with key 255, ahead of 0. It is the only call in the
        // constructor whose integers are 0 and 255.
        븹(255, 0, 255, sg_씙.빚, sg_씙.뺽, dko);
        븹(0, 1, 255, sg_씙.빚, sg_씙.뺽, dko);
        븹(1, 2, 3, sg_씙.빚, sg_씙.빥, argsG);
        븹(2, 1, 1, sg_씙.빚, sg_씙.빚, dko);
        븹(3, 1, 1, sg_씙.빚, sg_씙.빚, dko);
        븹(4, 1, 255, sg_씙.빚, sg_씙.뺽, dko);
        븹(5, 1, 255, sg_씙.빚, sg_씙.뺽, dko);
        븹(6, 1, 255, sg_씙.빚, sg_씙.뺽, dko);
        븹(7, 1, 255, sg_씙.빚, sg_씙.뺽, dko);
        븹(8, 0, 1, sg_씙.빚, sg_씙.빥, dko);
        븹(9, 0, 1, sg_씙.빚, sg_씙.빥, dko);
        // Keys 10, 19, 34, 35, 63, 74 and 221 pass 0 for both integers, with dko and 빚 twice.
        븹(10, 0, 0, sg_씙.빚, sg_씙.빚, dko);
        븹(11, 2, 255, sg_씙.빚, sg_씙.뺽, argsY);
        븹(12, 1, 255, sg_씙.빚, sg_씙.뺽, dko);
        븹(13, 1, 2, sg_씙.빚, sg_씙.빚, dko);
        // Key 204 sits here between 13 and 14, out of numeric order, with the same arguments as
        // 13.
        븹(204, 1, 2, sg_씙.빚, sg_씙.빚, dko);
        븹(14, 1, 3, sg_씙.빚, sg_씙.빚, dko);
        븹(15, 1, 1, sg_씙.빚, sg_씙.빚, dko);
        븹(16, 1, 1, sg_씙.빚, sg_씙.빚, dko);
        븹(17, 1, 1, sg_씙.빚, sg_씙.빚, dko);
        븹(18, 1, 1, sg_씙.빚, sg_씙.빚, dko);
        븹(19, 0, 0, sg_씙.빚, sg_씙.빚, dko);
        븹(20, 1, 1, sg_씙.빚, sg_씙.빚, dko);
        븹(21, 1, 1, sg_씙.빚, sg_씙.빚, dko);
        븹(22, 1, 1, sg_씙.빚, sg_씙.빚, dko);
        븹(23, 1, 1, sg_씙.빚, sg_씙.빚, dko);
        븹(24, 1, 1, sg_씙.빚, sg_씙.빚, dko);
        븹(25, 1, 1, sg_씙.빚, sg_씙.빚, dko);
        븹(26, 1, 1, sg_씙.빚, sg_씙.빚, dko);
        븹(27, 2, 2, sg_씙.빚, sg_씙.빚, dko);
        븹(28, 2, 3, sg_씙.빚, sg_씙.뺲, argsY);
        // 29 and 78 both pass 빥 and 뻈, but with different integers and arrays: 1 to 4 with argsB,
        // and 3 to 5 with argsX.
        븹(29, 1, 4, sg_씙.빥, sg_씙.뻈, argsB);
        븹(30, 2, 2, sg_씙.빚, sg_씙.빚, dko);
        븹(31, 3, 3, sg_씙.빚, sg_씙.빚, dko);
        븹(32, 1, 1, sg_씙.빚, sg_씙.빚, dko);
        븹(33, 1, 1, sg_씙.빚, sg_씙.빚, dko);
        븹(34, 0, 0, sg_씙.빚, sg_씙.빚, dko);
        븹(35, 0, 0, sg_씙.빚, sg_씙.빚, dko);
        븹(36, 1, 255, sg_씙.빚, sg_씙.뺽, dko);
        븹(37, 1, 255, sg_씙.빚, sg_씙.뺽, dko);
        븹(38, 1, 1, sg_씙.빚, sg_씙.빚, dko);
        븹(39, 2, 2, sg_씙.빚, sg_씙.빚, dko);
        // Keys 40 to 45 and 47 share one shape: 3, 3, 빚, 빥, argsXZ. The later 189, 195, 196, 199
        // and 235 repeat it exactly.
        븹(40, 3, 3, sg_씙.빚, sg_씙.빥, argsXZ);
        븹(41, 3, 3, sg_씙.빚, sg_씙.빥, argsXZ);
        븹(42, 3, 3, sg_씙.빚, sg_씙.빥, argsXZ);
        븹(43, 3, 3, sg_씙.빚, sg_씙.빥, argsXZ);
        븹(44, 3, 3, sg_씙.빚, sg_씙.빥, argsXZ);
        븹(45, 3, 3, sg_씙.빚, sg_씙.빥, argsXZ);
        븹(46, 1, 255, sg_씙.빚, sg_씙.뺽, dko);
        븹(47, 3, 3, sg_씙.빚, sg_씙.빥, argsXZ);
        븹(48, 2, 2, sg_씙.빚, sg_씙.빚, dko);
        // Keys 49 to 52 all pass 1, 4, 빰, 빻. Their arrays alternate between argsB2 (two 뺲) and
        // argsB3 (three 뺲).
        븹(49, 1, 4, sg_씙.빰, sg_씙.빻, argsB2);
        븹(50, 1, 4, sg_씙.빰, sg_씙.빻, argsB3);
        븹(51, 1, 4, sg_씙.빰, sg_씙.빻, argsB2);
        븹(52, 1, 4, sg_씙.빰, sg_씙.빻, argsB3);
        // Keys 53 to 55 have no call, so 52 jumps straight to 56.
        븹(56, 3, 5, sg_씙.빚, sg_씙.빚, dko);
        븹(57, 3, 5, sg_씙.빚, sg_씙.빚, dko);
        븹(58, 3, 5, sg_씙.빚, sg_씙.빚, dko);
        븹(59, 3, 5, sg_씙.빚, sg_씙.빚, dko);
        븹(60, 3, 6, sg_씙.빚, sg_씙.빚, dko);
        븹(61, 3, 3, sg_씙.빚, sg_씙.빚, argsB);
        븹(62, 1, 2, sg_씙.빚, sg_씙.빚, argsB);
        븹(63, 0, 0, sg_씙.빚, sg_씙.빚, dko);
        // argsYO, holding 빚 then 뺽, is used only here, with 뻞 as the fifth argument.
        븹(64, 2, 3, sg_씙.빚, sg_씙.뻞, argsYO);
        븹(65, 3, 3, sg_씙.빚, sg_씙.빚, dko);
        븹(66, 3, 3, sg_씙.빚, sg_씙.빚, dko);
        븹(67, 1, 1, sg_씙.빚, sg_씙.빚, dko);
        븹(68, 1, 1, sg_씙.빚, sg_씙.빚, dko);
        븹(69, 1, 1, sg_씙.빚, sg_씙.빚, dko);
        븹(70, 1, 2, sg_씙.빚, sg_씙.빚, dko);
        븹(71, 1, 1, sg_씙.빚, sg_씙.빚, dko);
        븹(72, 1, 1, sg_씙.빚, sg_씙.빚, dko);
        븹(73, 1, 1, sg_씙.빚, sg_씙.빚, dko);
        븹(74, 0, 0, sg_씙.빚, sg_씙.빚, dko);
        븹(75, 1, 1, sg_씙.빚, sg_씙.빥, dko);
        븹(76, 1, 1, sg_씙.빚, sg_씙.뺲, dko);
        븹(77, 1, 1, sg_씙.빚, sg_씙.뺲, dko);
        // 78 is followed by 82. Gaps like this one recur through the rest of the integer batch.
        븹(78, 3, 5, sg_씙.빥, sg_씙.뻈, argsX);
        븹(82, 2, 3, sg_씙.빚, sg_씙.빚, dko);
        븹(83, 1, 1, sg_씙.빰, sg_씙.뺧, dko);
        븹(86, 1, 1, sg_씙.빚, sg_씙.뺑, dko);
        븹(97, 2, 2, sg_씙.빚, sg_씙.빚, dko);
        븹(98, 1, 1, sg_씙.빚, sg_씙.빚, dko);
        븹(99, 1, 1, sg_씙.빚, sg_씙.빚, dko);
        븹(100, 2, 255, sg_씙.빚, sg_씙.빥, argsG);
        // argsYXX is shared by keys 101 and 102, both passing 3 and 4.
        븹(101, 3, 4, sg_씙.빚, sg_씙.빚, argsYXX);
        븹(102, 3, 4, sg_씙.빚, sg_씙.빚, argsYXX);
        븹(105, 1, 1, sg_씙.빚, sg_씙.뺽, dko);
        븹(109, 1, 2, sg_씙.빚, sg_씙.빚, dko);
        븹(111, 1, 1, sg_씙.빚, sg_씙.빚, dko);
        븹(112, 1, 1, sg_씙.빚, sg_씙.빚, dko);
        븹(113, 1, 1, sg_씙.빚, sg_씙.빚, dko);
        븹(114, 1, 1, sg_씙.빚, sg_씙.빚, dko);
        븹(115, 1, 2, sg_씙.빚, sg_씙.빚, dko);
        븹(116, 1, 2, sg_씙.빚, sg_씙.빚, dko);
        븹(117, 2, 2, sg_씙.빚, sg_씙.빚, dko);
        븹(118, 1, 1, sg_씙.빚, sg_씙.빚, dko);
        븹(119, 4, 4, sg_씙.빚, sg_씙.빚, dko);
        븹(120, 3, 4, sg_씙.빚, sg_씙.빚, dko);
        븹(121, 1, 1, sg_씙.빚, sg_씙.빚, dko);
        븹(124, 2, 3, sg_씙.빚, sg_씙.빚, dko);
        븹(125, 1, 2, sg_씙.빚, sg_씙.빥, argsY);
        븹(126, 1, 1, sg_씙.빚, sg_씙.빚, dko);
        븹(127, 1, 1, sg_씙.빚, sg_씙.빚, dko);
        븹(128, 1, 1, sg_씙.빚, sg_씙.빚, dko);
        븹(129, 1, 1, sg_씙.빚, sg_씙.빚, dko);
        // 130 and 131 pass 뻞 as the fifth argument with dko, unlike 64, which pairs 뻞 with argsYO.
        븹(130, 1, 1, sg_씙.빚, sg_씙.뻞, dko);
        븹(131, 1, 1, sg_씙.빚, sg_씙.뻞, dko);
        븹(140, 1, 1, sg_씙.빚, sg_씙.빚, dko);
        븹(141, 1, 1, sg_씙.빚, sg_씙.빚, dko);
        븹(142, 3, 3, sg_씙.빚, sg_씙.빚, dko);
        븹(143, 4, 4, sg_씙.빚, sg_씙.빚, dko);
        븹(144, 4, 5, sg_씙.빚, sg_씙.빚, dko);
        븹(148, 1, 2, sg_씙.빥, sg_씙.뻈, dko);
        븹(150, 1, 255, sg_씙.빚, sg_씙.뺽, dko);
        븹(162, 1, 1, sg_씙.빚, sg_씙.빚, dko);
        븹(163, 1, 1, sg_씙.빚, sg_씙.빰, dko);
        // 164 and 165 pass 빰 in both value slots and differ only in their integers, 1 and 2.
        븹(164, 1, 1, sg_씙.빰, sg_씙.빰, dko);
        븹(165, 2, 2, sg_씙.빰, sg_씙.빰, dko);
        븹(167, 4, 6, sg_씙.빚, sg_씙.빚, dko);
        븹(168, 4, 6, sg_씙.빚, sg_씙.빚, dko);
        븹(169, 1, 255, sg_씙.빚, sg_씙.뺽, dko);
        븹(183, 1, 255, sg_씙.빚, sg_씙.뺽, dko);
        븹(184, 1, 1, sg_씙.빚, sg_씙.빚, dko);
        븹(189, 3, 3, sg_씙.빚, sg_씙.빥, argsXZ);
        븹(190, 1, 1, sg_씙.빚, sg_씙.빚, dko);
        븹(193, 1, 255, sg_씙.빚, sg_씙.뺽, dko);
        븹(194, 1, 255, sg_씙.빚, sg_씙.뺽, dko);
        븹(195, 3, 3, sg_씙.빚, sg_씙.빥, argsXZ);
        븹(196, 3, 3, sg_씙.빚, sg_씙.빥, argsXZ);
        븹(197, 1, 2, sg_씙.빚, sg_씙.빚, dko);
        븹(198, 1, 1, sg_씙.빚, sg_씙.빚, dko);
        븹(199, 3, 3, sg_씙.빚, sg_씙.빥, argsXZ);
        븹(205, 2, 3, sg_씙.빚, sg_씙.빚, dko);
        븹(206, 2, 3, sg_씙.빚, sg_씙.빚, dko);
        븹(207, 4, 4, sg_씙.빚, sg_씙.빚, dko);
        븹(208, 1, 2, sg_씙.빚, sg_씙.빚, dko);
        븹(209, 1, 2, sg_씙.빚, sg_씙.빚, dko);
        븹(210, 3, 3, sg_씙.빚, sg_씙.빚, dko);
        븹(211, 1, 1, sg_씙.빚, sg_씙.빚, dko);
        븹(212, 2, 2, sg_씙.빚, sg_씙.빚, dko);
        븹(213, 2, 2, sg_씙.빚, sg_씙.빚, dko);
        븹(214, 1, 1, sg_씙.빚, sg_씙.빚, dko);
        븹(215, 1, 1, sg_씙.빚, sg_씙.빚, dko);
        븹(216, 2, 3, sg_씙.빚, sg_씙.빚, argsYX);
        븹(219, 2, 5, sg_씙.빚, sg_씙.빚, dko);
        븹(220, 2, 3, sg_씙.빚, sg_씙.빚, dko);
        븹(221, 0, 0, sg_씙.빚, sg_씙.빚, dko);
        븹(222, 5, 7, sg_씙.빚, sg_씙.빚, dko);
        븹(227, 1, 255, sg_씙.빚, sg_씙.뺽, dko);
        // 228 and 330 pair 빰 with 1 and 255, while most 1-and-255 entries pass 뺽.
        븹(228, 1, 255, sg_씙.빚, sg_씙.빰, dko);
        븹(229, 1, 1, sg_씙.빚, sg_씙.빚, dko);
        븹(230, 1, 1, sg_씙.빚, sg_씙.빚, dko);
        븹(231, 1, 1, sg_씙.빚, sg_씙.빚, dko);
        븹(232, 1, 1, sg_씙.빚, sg_씙.빚, dko);
        븹(233, 1, 1, sg_씙.빚, sg_씙.빚, dko);
        븹(234, 1, 1, sg_씙.빚, sg_씙.빚, dko);
        븹(235, 3, 3, sg_씙.빚, sg_씙.빥, argsXZ);
        븹(244, 1, 1, sg_씙.빚, sg_씙.빚, dko);
        븹(247, 4, 5, sg_씙.빚, sg_씙.빚, dko);
        // 252 passes 빰 and 빥 with argsB2 and 2, 2.
        븹(252, 2, 2, sg_씙.빰, sg_씙.빥, argsB2);
        븹(261, 1, 1, sg_씙.빚, sg_씙.빚, dko);
        븹(267, 2, 3, sg_씙.빚, sg_씙.빚, dko);
        븹(269, 1, 255, sg_씙.빚, sg_씙.뺽, dko);
        븹(270, 3, 5, sg_씙.빚, sg_씙.빚, dko);
        븹(271, 1, 1, sg_씙.빚, sg_씙.빚, dko);
        븹(272, 3, 5, sg_씙.빚, sg_씙.빚, dko);
        븹(273, 4, 4, sg_씙.빚, sg_씙.빚, dko);
        븹(274, 2, 2, sg_씙.빚, sg_씙.빚, dko);
        븹(275, 2, 2, sg_씙.빚, sg_씙.빚, dko);
        븹(276, 2, 2, sg_씙.빚, sg_씙.빚, dko);
        븹(277, 3, 3, sg_씙.빚, sg_씙.빚, dko);
        븹(278, 3, 3, sg_씙.빚, sg_씙.빚, dko);
        븹(279, 1, 1, sg_씙.빚, sg_씙.빚, dko);
        븹(280, 3, 3, sg_씙.빚, sg_씙.빚, dko);
        븹(281, 3, 3, sg_씙.빚, sg_씙.빚, dko);
        븹(282, 3, 3, sg_씙.빚, sg_씙.빚, dko);
        븹(283, 1, 1, sg_씙.빚, sg_씙.빚, dko);
        븹(284, 1, 1, sg_씙.빚, sg_씙.빚, dko);
        븹(285, 2, 2, sg_씙.빚, sg_씙.빚, dko);
        븹(286, 4, 4, sg_씙.빚, sg_씙.빚, dko);
        븹(287, 3, 3, sg_씙.빚, sg_씙.빚, dko);
        븹(288, 2, 2, sg_씙.빚, sg_씙.빚, dko);
        븹(289, 4, 4, sg_씙.빚, sg_씙.빚, dko);
        븹(290, 3, 3, sg_씙.빚, sg_씙.빚, dko);
        븹(291, 3, 3, sg_씙.빚, sg_씙.빚, dko);
        븹(292, 3, 3, sg_씙.빚, sg_씙.빚, dko);
        븹(293, 4, 4, sg_씙.빚, sg_씙.빚, dko);
        븹(294, 1, 1, sg_씙.빚, sg_씙.빚, dko);
        븹(295, 3, 3, sg_씙.빚, sg_씙.빚, dko);
        븹(296, 1, 1, sg_씙.빚, sg_씙.빚, dko);
        븹(297, 3, 3, sg_씙.빚, sg_씙.빚, dko);
        븹(298, 1, 1, sg_씙.빚, sg_씙.빚, dko);
        븹(299, 2, 2, sg_씙.빚, sg_씙.빚, dko);
        븹(300, 3, 3, sg_씙.빚, sg_씙.빚, dko);
        븹(301, 3, 3, sg_씙.빚, sg_씙.빚, dko);
        븹(302, 4, 4, sg_씙.빚, sg_씙.빚, dko);
        // Keys 303 to 315 form a run that passes 빰 as the fifth argument. All of them pass 2, 2
        // except 309, which passes 3, 3 and argsY.
        븹(303, 2, 2, sg_씙.빚, sg_씙.빰, dko);
        븹(304, 2, 2, sg_씙.빚, sg_씙.빰, dko);
        븹(305, 2, 2, sg_씙.빚, sg_씙.빰, dko);
        븹(306, 2, 2, sg_씙.빚, sg_씙.빰, dko);
        븹(307, 2, 2, sg_씙.빚, sg_씙.빰, dko);
        븹(308, 2, 2, sg_씙.빚, sg_씙.빰, dko);
        븹(309, 3, 3, sg_씙.빚, sg_씙.빰, argsY);
        븹(310, 2, 2, sg_씙.빚, sg_씙.빰, dko);
        븹(311, 2, 2, sg_씙.빚, sg_씙.빰, dko);
        븹(312, 2, 2, sg_씙.빚, sg_씙.빰, dko);
        븹(313, 2, 2, sg_씙.빚, sg_씙.빰, dko);
        븹(314, 2, 2, sg_씙.빚, sg_씙.빰, dko);
        븹(315, 2, 2, sg_씙.빚, sg_씙.빰, dko);
        // argsA2, two 빰 values, is used only by keys 316 and 317.
        븹(316, 4, 4, sg_씙.빚, sg_씙.빚, argsA2);
        븹(317, 3, 4, sg_씙.빚, sg_씙.빚, argsA2);
        // Keys 318 to 323, and later 361 to 367, repeat 1, 255, 빚, 뺽, dko.
        븹(318, 1, 255, sg_씙.빚, sg_씙.뺽, dko);
        븹(319, 1, 255, sg_씙.빚, sg_씙.뺽, dko);
        븹(320, 1, 255, sg_씙.빚, sg_씙.뺽, dko);
        븹(321, 1, 255, sg_씙.빚, sg_씙.뺽, dko);
        븹(322, 1, 255, sg_씙.빚, sg_씙.뺽, dko);
        븹(323, 1, 255, sg_씙.빚, sg_씙.뺽, dko);
        븹(324, 2, 3, sg_씙.빚, sg_씙.빚, argsO);
        븹(325, 2, 2, sg_씙.빚, sg_씙.빚, argsO);
        븹(326, 2, 2, sg_씙.빚, sg_씙.빚, argsO);
        븹(327, 2, 2, sg_씙.빚, sg_씙.빚, argsO);
        븹(328, 2, 2, sg_씙.빚, sg_씙.빚, argsO);
        븹(329, 2, 3, sg_씙.빚, sg_씙.빚, argsO);
        븹(330, 1, 255, sg_씙.빚, sg_씙.빰, dko);
        븹(331, 2, 2, sg_씙.빚, sg_씙.빚, argsO);
        븹(332, 2, 2, sg_씙.빚, sg_씙.빚, dko);
        // 336 and 358 take 255 as the upper integer with 빚 in both value slots, unlike the 뺽
        // entries around them.
        븹(336, 1, 255, sg_씙.빚, sg_씙.빚, dko);
        븹(337, 2, 2, sg_씙.빚, sg_씙.빚, dko);
        븹(342, 1, 1, sg_씙.빚, sg_씙.빚, dko);
        븹(343, 1, 1, sg_씙.빚, sg_씙.빚, dko);
        // 344 and 345 pass 빥 as the fifth argument, with argsY and argsXY.
        븹(344, 2, 255, sg_씙.빚, sg_씙.빥, argsY);
        븹(345, 2, 3, sg_씙.빚, sg_씙.빥, argsXY);
        븹(346, 2, 2, sg_씙.빚, sg_씙.빚, argsX);
        븹(347, 1, 1, sg_씙.빚, sg_씙.빥, dko);
        븹(350, 4, 4, sg_씙.빚, sg_씙.빚, dko);
        븹(351, 3, 3, sg_씙.빚, sg_씙.빚, dko);
        븹(352, 1, 1, sg_씙.빚, sg_씙.빚, dko);
        븹(353, 2, 2, sg_씙.빚, sg_씙.빚, dko);
        븹(354, 1, 2, sg_씙.빚, sg_씙.빚, dko);
        븹(358, 2, 255, sg_씙.빚, sg_씙.빚, dko);
        븹(359, 1, 2, sg_씙.빚, sg_씙.빚, dko);
        븹(360, 1, 1, sg_씙.빚, sg_씙.빥, dko);
        븹(361, 1, 255, sg_씙.빚, sg_씙.뺽, dko);
        븹(362, 1, 255, sg_씙.빚, sg_씙.뺽, dko);
        븹(363, 1, 255, sg_씙.빚, sg_씙.뺽, dko);
        븹(364, 1, 255, sg_씙.빚, sg_씙.뺽, dko);
        븹(365, 1, 255, sg_씙.빚, sg_씙.뺽, dko);
        븹(366, 1, 255, sg_씙.빚, sg_씙.뺽, dko);
        븹(367, 1, 255, sg_씙.빚, sg_씙.뺽, dko);
        븹(379, 3, 255, sg_씙.빚, sg_씙.뺽, dko);
        // The last three keys, 380 to 382, pass 빥 in both value slots. 382 is the highest key, one
        // less than the 383 slots of dkt.
        븹(380, 2, 2, sg_씙.빥, sg_씙.빥, dko);
        븹(381, 2, 2, sg_씙.빥, sg_씙.빥, dko);
        븹(382, 2, 2, sg_씙.빥, sg_씙.빥, dko);
        // dkw goes to sg_썋.븹 by reference only after every dkw.븹 call above has run, so any new
        // sg_썋.mr entry must be added before this line. Because it is passed by ref, sg_썋.븹 can
        // also change or replace the field itself.
        sg_썋.븹(ref dkw);
    }
}

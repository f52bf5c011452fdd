internal partial class sg_桀
{
	/// <summary>
	/// Builds the evaluator object for a function call. It first finds the function token in the
	/// expression, then looks up its descriptor, then maps the descriptor's kind to one nested sg_桀
	/// type, whose constructor receives the calculator, scope, arguments and the full expression.
	/// It returns null in three cases: when sg_뛃.ezo is false, when the token has no descriptor,
	/// and when the kind matches no case. Callers must therefore treat null as "no evaluator" and
	/// not as a failure that throws.
	/// </summary>
	internal static sg_桀.ur 쐲(sg_暲 workbook, sg_桀.徳.쓹 scope, sg_桀.ur[] arguments, sg_桀.ur expression)
	{
		// The calculator is fetched before the ezo gate, so workbook.ᰒ() runs even on the path
		// that returns null. Each constructor below shares this one instance, so every evaluator
		// built here is tied to the workbook that was passed in.
		sg_羒 calculator = workbook.ᰒ();
		// This static flag is checked on each call and is not cached. While it is false, no token
		// search or descriptor lookup takes place, and the method returns null at once.
		if (!sg_뛃.ezo)
		{
			return null;
		}
		sg_굯 functionToken;
		// The walk starts at the expression itself, so an expression that is already a 奃 or 娊
		// gives its token without any descent. The original expression is still the one passed to
		// the constructor, not the node where the token was found.
		sg_桀.ur current = expression;
		// The loop ends only when a 奃 or 娊 node is reached. Nothing else stops it, and no depth is
		// counted.
		while (true)
		{
			// 奃 is tested before 娊. A node that is both types takes its token from 奃's 쐲 overload.
			sg_桀.奃 direct = current as sg_桀.奃;
			if (direct != null)
			{
				direct.쐲(out functionToken);
				break;
			}
			// 娊 is the second form of node that carries the function token. It is tried only when
			// the node is not a 奃.
			sg_桀.娊 indirect = current as sg_桀.娊;
			if (indirect != null)
			{
				indirect.쐲(out functionToken);
				break;
			}
			// When a node is neither form, the walk moves to its child at index 0. Other children
			// are never visited, so a token held only under a later operand is not found. For
			// example, a wrapper whose first child is a 娊 gives that 娊's token after one step.
			current = current.荵(0);
		}
		// 칍() runs on the token before the token reaches the lookup below. Any effect it has on
		// the token is therefore already in place when the descriptor is looked up.
		functionToken.칍();
		// The descriptor comes from the shared table sg_羒.eej and is keyed by the extracted token,
		// not by the expression or the arguments. Two calls whose tokens map to the same
		// descriptor kind get the same evaluator type.
		sg_桀.si descriptor = sg_羒.eej.쐲(functionToken);
		// A token that is not registered in eej gives no descriptor. The method then returns null
		// without trying any default evaluator.
		if (descriptor == null)
		{
			return null;
		}
		// The kind returned by descriptor.쐲() picks the type to build. Named members and cast
		// numeric values such as (sg_桀.sh)28 are matched in the same way, so a cast case is a full
		// member of the mapping. When adding a kind, give it exactly one case here, because C#
		// rejects duplicate case labels.
		switch (descriptor.쐲())
		{
		// Constructors that take workbook.Date1904 get the workbook's 1904 date-system flag at
		// build time. If that flag changes later on the workbook, an evaluator that already exists
		// is not updated by this method.
		case sg_桀.sh.쓹:
			return new sg_桀.킢(calculator, scope, arguments, expression, workbook.Date1904);
		case sg_桀.sh.엀:
			return new sg_桀.텩(calculator, scope, arguments, expression, workbook.Date1904);
		case sg_桀.sh.욇:
			// Most cases pass just the four shared inputs. The choice of type is the only thing
			// that sets these evaluators apart.
			return new sg_桀.筷(calculator, scope, arguments, expression);
		case sg_桀.sh.읎:
			return new sg_桀.纓(calculator, scope, arguments, expression);
		case sg_桀.sh.정:
			return new sg_桀.鶫(calculator, scope, arguments, expression);
		case sg_桀.sh.죜:
			return new sg_桀.哑(calculator, scope, arguments, expression, workbook.Date1904);
		case sg_桀.sh.즣:
			return new sg_桀.喘(calculator, scope, arguments, expression, workbook.Date1904);
		case sg_桀.sh.쩪:
			return new sg_桀.謃(calculator, scope, arguments, expression);
		case sg_桀.sh.쯸:
			return new sg_桀.ꌜ(calculator, scope, arguments, expression);
		case sg_桀.sh.첿:
			return new sg_桀.ꆎ(calculator, scope, arguments, expression);
		case sg_桀.sh.춆:
			return new sg_桀.쫁(calculator, scope, arguments, expression);
		case sg_桀.sh.칍:
			return new sg_桀.襵(calculator, scope, arguments, expression);
		case sg_桀.sh.켔:
			return new sg_桀.㩣(calculator, scope, arguments, expression);
		case sg_桀.sh.쿛:
			return new sg_桀.㬪(calculator, scope, arguments, expression);
		case sg_桀.sh.킢:
			return new sg_桀.㯱(calculator, scope, arguments, expression);
		case sg_桀.sh.텩:
			return new sg_桀.㲸(calculator, scope, arguments, expression);
		case sg_桀.sh.툰:
			return new sg_桀.ꏣ(calculator, scope, arguments, expression);
		case sg_桀.sh.틷:
			return new sg_桀.ww(calculator, scope, arguments, expression);
		case sg_桀.sh.펾:
			return new sg_桀.tm(calculator, scope, arguments, expression);
		case sg_桀.sh.풅:
			return new sg_桀.ㄏ(calculator, scope, arguments, expression);
		case sg_桀.sh.핌:
			return new sg_桀.tn(calculator, scope, arguments, expression);
		case sg_桀.sh.혓:
			return new sg_桀.ꕱ(calculator, scope, arguments, expression);
		case sg_桀.sh.훚:
			return new sg_桀.wx(calculator, scope, arguments, expression);
		case sg_桀.sh.힡:
			return new sg_桀.遴(calculator, scope, arguments, expression);
		case sg_桀.sh.ᝨ:
			return new sg_桀.薒(calculator, scope, arguments, expression);
		case sg_桀.sh.ᠯ:
			return new sg_桀.蟧(calculator, scope, arguments, expression);
		// Kinds written as numeric casts behave just like named ones. Renumbering sg_桀.sh would
		// silently move these cases to different kinds.
		case (sg_桀.sh)28:
			return new sg_桀.虙(calculator, scope, arguments, expression);
		case sg_桀.sh.ᦽ:
			return new sg_桀.袮(calculator, scope, arguments, expression);
		case (sg_桀.sh)30:
			return new sg_桀.蜠(calculator, scope, arguments, expression);
		case sg_桀.sh.ᭋ:
			return new sg_桀.诊(calculator, scope, arguments, expression);
		case sg_桀.sh.ᰒ:
			return new sg_桀.줳(calculator, scope, arguments, expression);
		case (sg_桀.sh)33:
			return new sg_桀.wy(calculator, scope, arguments, expression);
		case sg_桀.sh.ᶠ:
			return new sg_桀.Ᶎ(calculator, scope, arguments, expression);
		case sg_桀.sh.ṧ:
			return new sg_桀.ꢍ(calculator, scope, arguments, expression);
		case sg_桀.sh.Ἦ:
			return new sg_桀.wz(calculator, scope, arguments, expression);
		case (sg_桀.sh)37:
			return new sg_桀.ꨛ(calculator, scope, arguments, expression);
		case (sg_桀.sh)38:
			return new sg_桀.鋉(calculator, scope, arguments, expression);
		case sg_桀.sh.Ↄ:
			return new sg_桀.ṧ(calculator, scope, arguments, expression);
		case (sg_桀.sh)40:
			// 쫁 serves here and in many other cases across the switch. Several distinct kinds
			// therefore share one evaluator type and receive the same inputs. Changing 쫁 affects
			// every kind that maps to it.
			return new sg_桀.쫁(calculator, scope, arguments, expression);
		case (sg_桀.sh)41:
			return new sg_桀.ꫢ(calculator, scope, arguments, expression);
		case (sg_桀.sh)42:
			return new sg_桀.ꮩ(calculator, scope, arguments, expression);
		case (sg_桀.sh)43:
			return new sg_桀.䛓(calculator, scope, arguments, expression);
		case (sg_桀.sh)44:
			return new sg_桀.礢(calculator, scope, arguments, expression);
		case (sg_桀.sh)45:
			return new sg_桀.簾(calculator, scope, arguments, expression);
		case (sg_桀.sh)46:
			return new sg_桀.ꃇ(calculator, scope, arguments, expression);
		case (sg_桀.sh)47:
			return new sg_桀.펾(calculator, scope, arguments, expression, workbook.Date1904);
		case (sg_桀.sh)48:
			return new sg_桀.풅(calculator, scope, arguments, expression, workbook.Date1904);
		case (sg_桀.sh)49:
			return new sg_桀.핌(calculator, scope, arguments, expression, workbook.Date1904);
		case (sg_桀.sh)50:
			return new sg_桀.혓(calculator, scope, arguments, expression, workbook.Date1904);
		case (sg_桀.sh)51:
			return new sg_桀.훚(calculator, scope, arguments, expression, workbook.Date1904);
		case (sg_桀.sh)52:
			return new sg_桀.힡(calculator, scope, arguments, expression, workbook.Date1904);
		// 거 serves two kinds, and only the literal passed last tells them apart: 53 here and 54 in
		// the next case. Keep the literal matched to its case when editing, because swapping them
		// would swap the two behaviours.
		case sg_桀.sh.ⱥ:
			return new sg_桀.거(calculator, scope, arguments, expression, 53);
		case (sg_桀.sh)54:
			return new sg_桀.거(calculator, scope, arguments, expression, 54);
		case (sg_桀.sh)55:
			return new sg_桀.窰(calculator, scope, arguments, expression);
		case (sg_桀.sh)56:
			return new sg_桀.紅(calculator, scope, arguments, expression);
		// These seven stacked labels fall through to one 쫁 construction, so all seven kinds give
		// evaluators built the same way.
		case (sg_桀.sh)57:
		case sg_桀.sh.え:
		case sg_桀.sh.ㄏ:
		case (sg_桀.sh)60:
		case (sg_桀.sh)61:
		case (sg_桀.sh)62:
		case sg_桀.sh.㐫:
			return new sg_桀.쫁(calculator, scope, arguments, expression);
		case sg_桀.sh.㓲:
			return new sg_桀.툰(calculator, scope, arguments, expression);
		case sg_桀.sh.㖹:
			return new sg_桀.틷(calculator, scope, arguments, expression);
		case sg_桀.sh.㚀:
			// 踟 is built with the date-system flag as an extra fifth argument. This changes the
			// constructor's signature compared with the four-argument cases nearby.
			return new sg_桀.踟(calculator, scope, arguments, expression, workbook.Date1904);
		case sg_桀.sh.㠎:
			return new sg_桀.tp(calculator, scope, arguments, expression);
		case sg_桀.sh.㣕:
			return new sg_桀.㐫(calculator, scope, arguments, expression);
		case sg_桀.sh.㦜:
			return new sg_桀.㓲(calculator, scope, arguments, expression);
		case sg_桀.sh.㩣:
			return new sg_桀.証(calculator, scope, arguments, expression);
		case sg_桀.sh.㬪:
			return new sg_桀.䎷(calculator, scope, arguments, expression);
		case sg_桀.sh.㯱:
			return new sg_桀.况(calculator, scope, arguments, expression, workbook.Date1904);
		case sg_桀.sh.㲸:
			return new sg_桀.䕅(calculator, scope, arguments, expression);
		case sg_桀.sh.㵿:
			return new sg_桀.䘌(calculator, scope, arguments, expression);
		case sg_桀.sh.㹆:
			return new sg_桀.千(calculator, scope, arguments, expression, workbook.Date1904);
		case sg_桀.sh.㼍:
			return new sg_桀.첿(calculator, scope, arguments, expression, workbook.Date1904);
		case sg_桀.sh.㿔:
			return new sg_桀.䈩(calculator, scope, arguments, expression);
		case sg_桀.sh.䂛:
			return new sg_桀.駈(calculator, scope, arguments, expression);
		case sg_桀.sh.䅢:
			return new sg_桀.춆(calculator, scope, arguments, expression, workbook.Date1904);
		// 䂛 is shared by the two kinds that follow, and the literal 81 or 82 marks which kind it
		// is. For example, kind 䋰 gives new 䂛(..., 82).
		case sg_桀.sh.䈩:
			return new sg_桀.䂛(calculator, scope, arguments, expression, 81);
		case sg_桀.sh.䋰:
			return new sg_桀.䂛(calculator, scope, arguments, expression, 82);
		// The kinds 䎷 and 䑾 both build 䅢 with no distinguishing literal. The object it builds
		// cannot tell which of the two kinds caused it.
		case sg_桀.sh.䎷:
		case sg_桀.sh.䑾:
			return new sg_桀.䅢(calculator, scope, arguments, expression);
		case sg_桀.sh.䕅:
			return new sg_桀.쫁(calculator, scope, arguments, expression);
		case sg_桀.sh.䘌:
			return new sg_桀.괷(calculator, scope, arguments, expression);
		case sg_桀.sh.䛓:
			return new sg_桀.즣(calculator, scope, arguments, expression);
		case sg_桀.sh.䞚:
			return new sg_桀.꾌(calculator, scope, arguments, expression);
		case sg_桀.sh.䡡:
			return new sg_桀.귾(calculator, scope, arguments, expression);
		case sg_桀.sh.䤨:
			return new sg_桀.끓(calculator, scope, arguments, expression);
		case sg_桀.sh.䧯:
			return new sg_桀.껅(calculator, scope, arguments, expression);
		case sg_桀.sh.䪶:
			return new sg_桀.삦(calculator, scope, arguments, expression);
		case sg_桀.sh.䭽:
			return new sg_桀.甿(calculator, scope, arguments, expression);
		case sg_桀.sh.䱄:
			return new sg_桀.貑(calculator, scope, arguments, expression);
		case sg_桀.sh.䴋:
			return new sg_桀.짺(calculator, scope, arguments, expression);
		// Another group of stacked labels falls through to 쫁, here six kinds including the cast
		// (sg_桀.sh)96.
		case (sg_桀.sh)96:
		case sg_桀.sh.亙:
		case sg_桀.sh.你:
		case sg_桀.sh.倧:
		case sg_桀.sh.僮:
		case sg_桀.sh.况:
			return new sg_桀.쫁(calculator, scope, arguments, expression);
		case sg_桀.sh.剼:
			return new sg_桀.圦(calculator, scope, arguments, expression);
		case sg_桀.sh.千:
			return new sg_桀.鄻(calculator, scope, arguments, expression);
		case sg_桀.sh.吊:
			return new sg_桀.넚(calculator, scope, arguments, expression);
		case sg_桀.sh.哑:
			return new sg_桀.뇡(calculator, scope, arguments, expression);
		case sg_桀.sh.喘:
			return new sg_桀.늨(calculator, scope, arguments, expression);
		case sg_桀.sh.噟:
			return new sg_桀.鈂(calculator, scope, arguments, expression);
		case sg_桀.sh.圦:
			return new sg_桀.ᦽ(calculator, scope, arguments, expression);
		case sg_桀.sh.埭:
			return new sg_桀.䑾(calculator, scope, arguments, expression);
		case sg_桀.sh.墴:
			return new sg_桀.㖹(calculator, scope, arguments, expression);
		case sg_桀.sh.奻:
			return new sg_桀.㚀(calculator, scope, arguments, expression);
		case sg_桀.sh.婂:
			return new sg_桀.㝇(calculator, scope, arguments, expression);
		case sg_桀.sh.嬉:
			return new sg_桀.덯(calculator, scope, arguments, expression);
		case sg_桀.sh.寐:
			return new sg_桀.鼹(calculator, scope, arguments, expression);
		case sg_桀.sh.岗:
			return new sg_桀.魖(calculator, scope, arguments, expression);
		case sg_桀.sh.嵞:
			return new sg_桀.쫁(calculator, scope, arguments, expression);
		case sg_桀.sh.帥:
			return new sg_桀.su(calculator, scope, arguments, expression);
		case sg_桀.sh.廬:
			return new sg_桀.sv(calculator, scope, arguments, expression);
		case sg_桀.sh.徳:
			return new sg_桀.Ↄ(calculator, scope, arguments, expression);
		case sg_桀.sh.恺:
			return new sg_桀.sw(calculator, scope, arguments, expression);
		case sg_桀.sh.慁:
			return new sg_桀.sx(calculator, scope, arguments, expression);
		case sg_桀.sh.戈:
			return new sg_桀.罚(calculator, scope, arguments, expression);
		case sg_桀.sh.拏:
			return new sg_桀.耡(calculator, scope, arguments, expression);
		case sg_桀.sh.掖:
			return new sg_桀.胨(calculator, scope, arguments, expression);
		case sg_桀.sh.摝:
			return new sg_桀.膯(calculator, scope, arguments, expression);
		case sg_桀.sh.攤:
			return new sg_桀.sy(calculator, scope, arguments, expression);
		case sg_桀.sh.旫:
			return new sg_桀.sz(calculator, scope, arguments, expression);
		case sg_桀.sh.暲:
			return new sg_桀.ta(calculator, scope, arguments, expression);
		case sg_桀.sh.杹:
			return new sg_桀.tb(calculator, scope, arguments, expression);
		case sg_桀.sh.桀:
			return new sg_桀.tc(calculator, scope, arguments, expression);
		case sg_桀.sh.椇:
			return new sg_桀.td(calculator, scope, arguments, expression);
		case sg_桀.sh.槎:
			return new sg_桀.te(calculator, scope, arguments, expression);
		case sg_桀.sh.檕:
			return new sg_桀.tf(calculator, scope, arguments, expression);
		case sg_桀.sh.歜:
			return new sg_桀.艶(calculator, scope, arguments, expression);
		case sg_桀.sh.氣:
			return new sg_桀.茽(calculator, scope, arguments, expression);
		case sg_桀.sh.泪:
			return new sg_桀.tg(calculator, scope, arguments, expression);
		case sg_桀.sh.涱:
			return new sg_桀.萄(calculator, scope, arguments, expression);
		case sg_桀.sh.湸:
			return new sg_桀.th(calculator, scope, arguments, expression);
		case sg_桀.sh.漿:
			return new sg_桀.ti(calculator, scope, arguments, expression);
		case sg_桀.sh.瀆:
			return new sg_桀.tk(calculator, scope, arguments, expression);
		case sg_桀.sh.烍:
			return new sg_桀.蓋(calculator, scope, arguments, expression);
		case sg_桀.sh.熔:
			// The date-system flag is passed to 僮 as well, even though many cases in this stretch
			// do not receive it.
			return new sg_桀.僮(calculator, scope, arguments, expression, workbook.Date1904);
		case sg_桀.sh.牛:
			return new sg_桀.쬱(calculator, scope, arguments, expression);
		case sg_桀.sh.猢:
			return new sg_桀.鳤(calculator, scope, arguments, expression);
		case sg_桀.sh.珩:
			// 줳 is also built for kind ᰒ earlier in the switch. Both kinds get the same evaluator
			// type.
			return new sg_桀.줳(calculator, scope, arguments, expression);
		case sg_桀.sh.環:
			return new sg_桀.쯸(calculator, scope, arguments, expression);
		case sg_桀.sh.畷:
			return new sg_桀.赘(calculator, scope, arguments, expression, workbook.Date1904);
		case sg_桀.sh.瘾:
			return new sg_桀.ss(calculator, scope, arguments, expression);
		case sg_桀.sh.眅:
			return new sg_桀.됶(calculator, scope, arguments, expression);
		case sg_桀.sh.矌:
			return new sg_桀.듽(calculator, scope, arguments, expression);
		case sg_桀.sh.碓:
			return new sg_桀.쫁(calculator, scope, arguments, expression);
		case sg_桀.sh.祚:
			return new sg_桀.吊(calculator, scope, arguments, expression, workbook.Date1904);
		case sg_桀.sh.稡:
			return new sg_桀.쫁(calculator, scope, arguments, expression);
		case sg_桀.sh.竨:
			return new sg_桀.쏂(calculator, scope, arguments, expression);
		case sg_桀.sh.箯:
			return new sg_桀.싻(calculator, scope, arguments, expression);
		case sg_桀.sh.籶:
			return new sg_桀.쩪(calculator, scope, arguments, expression);
		case sg_桀.sh.紽:
			return new sg_桀.噟(calculator, scope, arguments, expression);
		case sg_桀.sh.縄:
			return new sg_桀.靳(calculator, scope, arguments, expression);
		case sg_桀.sh.绋:
			return new sg_桀.뗄(calculator, scope, arguments, expression);
		case sg_桀.sh.羒:
			return new sg_桀.st(calculator, scope, arguments, expression, workbook.Date1904);
		case sg_桀.sh.聙:
			return new sg_桀.졬(calculator, scope, arguments, expression, workbook.Date1904);
		case sg_桀.sh.脠:
			return new sg_桀.䋰(calculator, scope, arguments, expression);
		case sg_桀.sh.臧:
			return new sg_桀.뚋(calculator, scope, arguments, expression);
		case sg_桀.sh.芮:
			return new sg_桀.띒(calculator, scope, arguments, expression);
		case sg_桀.sh.荵:
			return new sg_桀.렙(calculator, scope, arguments, expression);
		case sg_桀.sh.萼:
			return new sg_桀.룠(calculator, scope, arguments, expression);
		case sg_桀.sh.蔃:
			return new sg_桀.鹲(calculator, scope, arguments, expression);
		case sg_桀.sh.藊:
			return new sg_桀.㠎(calculator, scope, arguments, expression);
		case sg_桀.sh.蚑:
			return new sg_桀.㣕(calculator, scope, arguments, expression);
		case sg_桀.sh.蝘:
			return new sg_桀.㦜(calculator, scope, arguments, expression);
		case sg_桀.sh.蠟:
			return new sg_桀.䪶(calculator, scope, arguments, expression, workbook.Date1904);
		case sg_桀.sh.裦:
			return new sg_桀.䭽(calculator, scope, arguments, expression, workbook.Date1904);
		case sg_桀.sh.覭:
			return new sg_桀.䴋(calculator, scope, arguments, expression, workbook.Date1904);
		case sg_桀.sh.詴:
			return new sg_桀.䱄(calculator, scope, arguments, expression, workbook.Date1904);
		case sg_桀.sh.謻:
			return new sg_桀.闥(calculator, scope, arguments, expression);
		// 쒉 takes 176 and 177 for these two kinds, and later 186 and 187 for 鏈 and 钏. In all, four
		// kinds share it, each with its own literal.
		case sg_桀.sh.谂:
			return new sg_桀.쒉(calculator, scope, arguments, expression, 176);
		case sg_桀.sh.賉:
			return new sg_桀.쒉(calculator, scope, arguments, expression, 177);
		// 앐 follows the same pattern, with 178 and 179 for its two kinds.
		case sg_桀.sh.趐:
			return new sg_桀.앐(calculator, scope, arguments, expression, 178);
		case sg_桀.sh.蹗:
			return new sg_桀.앐(calculator, scope, arguments, expression, 179);
		case sg_桀.sh.輞:
			return new sg_桀.鎐(calculator, scope, arguments, expression);
		case sg_桀.sh.迥:
			return new sg_桀.鑗(calculator, scope, arguments, expression);
		case sg_桀.sh.邬:
			return new sg_桀.릧(calculator, scope, arguments, expression);
		case sg_桀.sh.酳:
			return new sg_桀.䤨(calculator, scope, arguments, expression, workbook.Date1904);
		case sg_桀.sh.鈺:
			return new sg_桀.你(calculator, scope, arguments, expression, workbook.Date1904);
		case sg_桀.sh.錁:
			return new sg_桀.tr(calculator, scope, arguments, expression, workbook.Date1904);
		case sg_桀.sh.鏈:
			return new sg_桀.쒉(calculator, scope, arguments, expression, 186);
		case sg_桀.sh.钏:
			return new sg_桀.쒉(calculator, scope, arguments, expression, 187);
		case sg_桀.sh.镖:
			return new sg_桀.sm(calculator, scope, arguments, expression);
		case sg_桀.sh.阝:
			return new sg_桀.sn(calculator, scope, arguments, expression);
		// 옗 is split by the literals 190 and 191.
		case sg_桀.sh.雤:
			return new sg_桀.옗(calculator, scope, arguments, expression, 190);
		case sg_桀.sh.鞫:
			return new sg_桀.옗(calculator, scope, arguments, expression, 191);
		case sg_桀.sh.顲:
			return new sg_桀.剼(calculator, scope, arguments, expression, workbook.Date1904);
		case sg_桀.sh.餹:
			return new sg_桀.隬(calculator, scope, arguments, expression);
		case sg_桀.sh.騀:
			return new sg_桀.쫁(calculator, scope, arguments, expression);
		case sg_桀.sh.髇:
			return new sg_桀.秩(calculator, scope, arguments, expression);
		case sg_桀.sh.鮎:
			return new sg_桀.緌(calculator, scope, arguments, expression);
		case sg_桀.sh.鱕:
			return new sg_桀.ᰒ(calculator, scope, arguments, expression);
		case sg_桀.sh.鴜:
			return new sg_桀.頺(calculator, scope, arguments, expression);
		case sg_桀.sh.鷣:
			return new sg_桀.餁(calculator, scope, arguments, expression);
		case sg_桀.sh.麪:
			return new sg_桀.锞(calculator, scope, arguments, expression);
		case sg_桀.sh.齱:
			return new sg_桀.쫁(calculator, scope, arguments, expression);
		case sg_桀.sh.ꀸ:
			return new sg_桀.so(calculator, scope, arguments, expression);
		// 뿟 is used for four kinds, with the literals 203, 204, 219 and 220. The number is the
		// only thing that distinguishes them, so each must stay unique to its case.
		case sg_桀.sh.ꃿ:
			return new sg_桀.뿟(calculator, scope, arguments, expression, 203);
		case sg_桀.sh.ꇆ:
			return new sg_桀.뿟(calculator, scope, arguments, expression, 204);
		case sg_桀.sh.ꊍ:
			return new sg_桀.ꀀ(calculator, scope, arguments, expression);
		case sg_桀.sh.ꍔ:
			return new sg_桀.쫁(calculator, scope, arguments, expression);
		case sg_桀.sh.ꐛ:
			return new sg_桀.㹆(calculator, scope, arguments, expression, workbook.Date1904);
		case sg_桀.sh.ꓢ:
			return new sg_桀.㼍(calculator, scope, arguments, expression, workbook.Date1904);
		case sg_桀.sh.ꖩ:
			return new sg_桀.㿔(calculator, scope, arguments, expression, workbook.Date1904);
		// This cast kind maps to the shared 쫁 type, like many other kinds in this switch.
		case (sg_桀.sh)210:
			return new sg_桀.쫁(calculator, scope, arguments, expression);
		case sg_桀.sh.ꜷ:
			return new sg_桀.멮(calculator, scope, arguments, expression);
		case sg_桀.sh.ꟾ:
			return new sg_桀.묵(calculator, scope, arguments, expression);
		case (sg_桀.sh)213:
			return new sg_桀.민(calculator, scope, arguments, expression);
		case sg_桀.sh.ꦌ:
			return new sg_桀.붊(calculator, scope, arguments, expression);
		case (sg_桀.sh)215:
			return new sg_桀.볃(calculator, scope, arguments, expression);
		case (sg_桀.sh)216:
			return new sg_桀.셭(calculator, scope, arguments, expression);
		case sg_桀.sh.ꯡ:
			return new sg_桀.辭(calculator, scope, arguments, expression);
		case sg_桀.sh.겨:
			return new sg_桀.軦(calculator, scope, arguments, expression);
		case sg_桀.sh.굯:
			return new sg_桀.뿟(calculator, scope, arguments, expression, 219);
		case sg_桀.sh.긶:
			return new sg_桀.뿟(calculator, scope, arguments, expression, 220);
		case sg_桀.sh.껽:
			return new sg_桀.骏(calculator, scope, arguments, expression);
		case sg_桀.sh.꿄:
			return new sg_桀.칍(calculator, scope, arguments, expression, workbook.Date1904);
		case sg_桀.sh.낋:
			return new sg_桀.빑(calculator, scope, arguments, expression);
		case sg_桀.sh.녒:
			// ᶠ is built with the date-system flag. Note that the nested type names here also
			// appear elsewhere as enum member names, such as sh.ᶠ, but they are separate symbols.
			return new sg_桀.ᶠ(calculator, scope, arguments, expression, workbook.Date1904);
		case sg_桀.sh.눙:
			return new sg_桀.장(calculator, scope, arguments, expression, workbook.Date1904);
		case sg_桀.sh.닠:
			return new sg_桀.sr(calculator, scope, arguments, expression, workbook.Date1904);
		case sg_桀.sh.뎧:
			return new sg_桀.ᭋ(calculator, scope, arguments, expression, workbook.Date1904);
		case sg_桀.sh.둮:
			return new sg_桀.鰝(calculator, scope, arguments, expression);
		case sg_桀.sh.딵:
			return new sg_桀.쿛(calculator, scope, arguments, expression, workbook.Date1904);
		case sg_桀.sh.뗼:
			return new sg_桀.䧯(calculator, scope, arguments, expression, workbook.Date1904);
		case sg_桀.sh.뛃:
			return new sg_桀.倧(calculator, scope, arguments, expression, workbook.Date1904);
		case sg_桀.sh.랊:
			return new sg_桀.亙(calculator, scope, arguments, expression, workbook.Date1904);
		case sg_桀.sh.롑:
			// 롑 is the last kind mapped. Any value of sg_桀.sh with no label, including a value
			// cast from an integer, falls through to the null below.
			return new sg_桀.숴(calculator, scope, arguments, expression);
		}
		// This is reached only when the descriptor's kind has no case. The caller gets the same
		// null it would get for a missing descriptor or a false ezo flag, so it cannot tell these
		// three causes apart from the return value.
		return null;
	}
}

/*
 * Provides helpers for a spreadsheet formula engine. The nested si class tags a function node with
 * its function id, looks up its worksheet function name in a table the static constructor fills,
 * and flags a listed subset of ids. The outer methods classify token classes by numeric band and
 * by flag combinations, and check whether a name in a text buffer breaks character rules or reads
 * as an R/C index or an R1C1 reference. They also evaluate Gaussian-style density and scaling
 * formulas and turn an XPath node's text into a result. That XML path normalises text unless an
 * enclosing xml:space says preserve, then tries several scans in a fixed order before falling
 * back.
 */
using System;
using System.Xml.XPath;
using SpreadsheetGear;

internal partial class sg_桀
{
	internal partial class si : 嵞
	{
		/// <summary>
		/// Name table indexed by the numeric value of sh and filled once by the static constructor.
		/// Any registered sh value must cast below 234, or Register throws during type
		/// initialisation. Slots that are never registered stay null.
		/// </summary>
		private static string[] dfm;
		private si 쓹;
		internal readonly byte 엀;
		/// <summary>
		/// Set only by the constructor's switch; false for every id not listed there.
		/// </summary>
		internal readonly bool 욇;
		/// <summary>
		/// The static constructor has already filled dfm before any instance is built, so the
		/// lookup sees every registered name. An id that Register never named leaves 쩪 null.
		/// </summary>
		internal si(sh function, int first, int second, 碥 firstNode, 碥 secondNode, 碥[] nodes) : base(255, first, second, firstNode, secondNode, nodes)
		{
			// Not every registered function appears here. The ids registered as ASC, DBCS and
			// EUROCONVERT, for example, are absent and leave 욇 false.
			switch (function)
			{
				case sh.욇:
				case sh.읎:
				case sh.정:
				case sh.쩪:
				case sh.쯸:
				case sh.첿:
				case sh.춆:
				case sh.칍:
				case sh.툰:
				case sh.틷:
				case sh.혓:
				case sh.훚:
				case sh.힡:
				case sh.ᝨ:
				case sh.ᠯ:
				case sh.dep:
				case sh.ᦽ:
				case sh.deq:
				case sh.ᭋ:
				case sh.ᰒ:
				case sh.der:
				case sh.ᶠ:
				case sh.ṧ:
				case sh.Ἦ:
				case sh.des:
				case sh.det:
				case sh.deu:
				case sh.dev:
				case sh.onx:
				case sh.onz:
				case sh.ooa:
				case sh.oob:
				case sh.ⱥ:
				case sh.dew:
				case sh.dex:
				case sh.dey:
				case sh.dez:
				case sh.え:
				case sh.ㄏ:
				case sh.dfa:
				case sh.dfb:
				case sh.dfc:
				case sh.㐫:
				case sh.㚀:
				case sh.㩣:
				case sh.䂛:
				case sh.䋰:
				case sh.䑾:
				case sh.䘌:
				case sh.䞚:
				case sh.䡡:
				case sh.䤨:
				case sh.䧯:
				case sh.䪶:
				case sh.䭽:
				case sh.䱄:
				case sh.䴋:
				case sh.dfd:
				case sh.亙:
				case sh.你:
				case sh.倧:
				case sh.僮:
				case sh.况:
				case sh.千:
				case sh.吊:
				case sh.哑:
				case sh.喘:
				case sh.噟:
				case sh.嬉:
				case sh.寐:
				case sh.岗:
				case sh.嵞:
				case sh.戈:
				case sh.拏:
				case sh.掖:
				case sh.摝:
				case sh.歜:
				case sh.氣:
				case sh.涱:
				case sh.烍:
				case sh.猢:
				case sh.珩:
				case sh.畷:
				case sh.眅:
				case sh.矌:
				case sh.碓:
				case sh.稡:
				case sh.竨:
				case sh.箯:
				case sh.縄:
				case sh.绋:
				case sh.聙:
				case sh.臧:
				case sh.芮:
				case sh.荵:
				case sh.萼:
				case sh.蔃:
				case sh.謻:
				case sh.谂:
				case sh.賉:
				case sh.趐:
				case sh.蹗:
				case sh.輞:
				case sh.迥:
				case sh.邬:
				case sh.鏈:
				case sh.钏:
				case sh.雤:
				case sh.鞫:
				case sh.餹:
				case sh.騀:
				case sh.髇:
				case sh.鮎:
				case sh.鴜:
				case sh.鷣:
				case sh.麪:
				case sh.ꃿ:
				case sh.ꇆ:
				case sh.ꊍ:
				case sh.ꍔ:
				case sh.onl:
				case sh.ꜷ:
				case sh.ꟾ:
				case sh.onm:
				case sh.ꦌ:
				case sh.onn:
				case sh.onv:
				case sh.ꯡ:
				case sh.겨:
				case sh.굯:
				case sh.긶:
				case sh.껽:
				case sh.낋:
				case sh.눙:
				case sh.둮:
				case sh.롑:
					욇 = true;
					break;
			}
			// The id is stored as a byte, so 쐲() gives back the same sh only while its value fits
			// in 0–255. The 234-slot table already bounds every registered id below that.
			엀 = (byte)function;
			쩪 = dfm[엀];
		}
		static si()
		{
			dfm = new string[234];
			Register(sh.쯸, "AVERAGEIF");
			Register(sh.첿, "AVERAGEIFS");
			Register(sh.툰, "BETA.DIST");
			Register(sh.틷, "BETA.INV");
			Register(sh.혓, "BINOM.DIST");
			Register(sh.훚, "BINOM.INV");
			Register(sh.der, "CHISQ.DIST");
			Register(sh.ᶠ, "CHISQ.DIST.RT");
			Register(sh.ṧ, "CHISQ.INV");
			Register(sh.Ἦ, "CHISQ.INV.RT");
			Register(sh.des, "CHISQ.TEST");
			Register(sh.dev, "CONFIDENCE.NORM");
			Register(sh.onx, "CONFIDENCE.T");
			Register(sh.oob, "COUNTIFS");
			Register(sh.ⱥ, "COVARIANCE.P");
			Register(sh.dew, "COVARIANCE.S");
			Register(sh.dez, "CUBEKPIMEMBER");
			Register(sh.え, "CUBEMEMBER");
			Register(sh.ㄏ, "CUBEMEMBERPROPERTY");
			Register(sh.dfa, "CUBERANKEDMEMBER");
			Register(sh.dfb, "CUBESET");
			Register(sh.dfc, "CUBESETCOUNT");
			Register(sh.㐫, "CUBEVALUE");
			Register(sh.䋰, "ERF.PRECISE");
			Register(sh.䑾, "ERFC.PRECISE");
			Register(sh.䘌, "EXPON.DIST");
			Register(sh.䞚, "F.DIST");
			Register(sh.䡡, "F.DIST.RT");
			Register(sh.䤨, "F.INV");
			Register(sh.䧯, "F.INV.RT");
			Register(sh.䪶, "F.TEST");
			Register(sh.䴋, "FLOOR.PRECISE");
			Register(sh.吊, "GAMMA.DIST");
			Register(sh.哑, "GAMMA.INV");
			Register(sh.喘, "GAMMALN.PRECISE");
			Register(sh.嬉, "HYPGEOM.DIST");
			Register(sh.寐, "IFERROR");
			Register(sh.眅, "LOGNORM.DIST");
			Register(sh.矌, "LOGNORM.INV");
			Register(sh.竨, "MODE.MULT");
			Register(sh.箯, "MODE.SNGL");
			Register(sh.绋, "NEGBINOM.DIST");
			Register(sh.聙, "NETWORKDAYS.INTL");
			Register(sh.臧, "NORM.DIST");
			Register(sh.芮, "NORM.INV");
			Register(sh.荵, "NORM.S.DIST");
			Register(sh.萼, "NORM.S.INV");
			Register(sh.谂, "PERCENTILE.EXC");
			Register(sh.賉, "PERCENTILE.INC");
			Register(sh.趐, "PERCENTRANK.EXC");
			Register(sh.蹗, "PERCENTRANK.INC");
			Register(sh.邬, "POISSON.DIST");
			Register(sh.鏈, "QUARTILE.EXC");
			Register(sh.钏, "QUARTILE.INC");
			Register(sh.雤, "RANK.AVG");
			Register(sh.鞫, "RANK.EQ");
			Register(sh.ꃿ, "STDEV.P");
			Register(sh.ꇆ, "STDEV.S");
			Register(sh.ꊍ, "SUMIFS");
			Register(sh.ꜷ, "T.DIST");
			Register(sh.ꟾ, "T.DIST.2T");
			Register(sh.onm, "T.DIST.RT");
			Register(sh.ꦌ, "T.INV");
			Register(sh.onn, "T.INV.2T");
			Register(sh.onv, "T.TEST");
			Register(sh.굯, "VAR.P");
			Register(sh.긶, "VAR.S");
			Register(sh.낋, "WEIBULL.DIST");
			Register(sh.눙, "WORKDAY.INTL");
			Register(sh.롑, "Z.TEST");
			Register(sh.욇, "ACOT");
			Register(sh.읎, "ACOTH");
			Register(sh.쩪, "ARABIC");
			Register(sh.쬱, "ASC");
			Register(sh.춆, "BAHTTEXT");
			Register(sh.칍, "BASE");
			Register(sh.힡, "BINOM.DIST.RANGE");
			Register(sh.ᝨ, "BITAND");
			Register(sh.ᠯ, "BITLSHIFT");
			Register(sh.dep, "BITOR");
			Register(sh.ᦽ, "BITRSHIFT");
			Register(sh.deq, "BITXOR");
			Register(sh.ᭋ, "CEILING.MATH");
			Register(sh.det, "COMBINA");
			Register(sh.onz, "COT");
			Register(sh.ooa, "COTH");
			Register(sh.dex, "CSC");
			Register(sh.dey, "CSCH");
			Register(sh.㚀, "DAYS");
			Register(sh.㝇, "DBCS");
			Register(sh.㩣, "DECIMAL");
			Register(sh.䂛, "ENCODEURL");
			Register(sh.䕅, "EUROCONVERT");
			Register(sh.䭽, "FILTERXML");
			Register(sh.䱄, "FLOOR.MATH");
			Register(sh.况, "FORMULATEXT");
			Register(sh.千, "GAMMA");
			Register(sh.噟, "GAUSS");
			Register(sh.岗, "IFNA");
			Register(sh.猢, "ISFORMULA");
			Register(sh.珩, "ISO.CEILING");
			Register(sh.畷, "ISOWEEKNUM");
			Register(sh.縄, "MUNIT");
			Register(sh.蔃, "NUMBERVALUE");
			Register(sh.謻, "PDURATION");
			Register(sh.輞, "PERMUTATIONA");
			Register(sh.迥, "PHI");
			Register(sh.餹, "RRI");
			Register(sh.髇, "SEC");
			Register(sh.鮎, "SECH");
			Register(sh.鴜, "SHEET");
			Register(sh.鷣, "SHEETS");
			Register(sh.麪, "SKEW.P");
			Register(sh.ꯡ, "UNICHAR");
			Register(sh.겨, "UNICODE");
			Register(sh.쓹, "ACCRINT");
			Register(sh.엀, "ACCRINTM");
			Register(sh.정, "AGGREGATE");
			Register(sh.죜, "AMORDEGRC");
			Register(sh.즣, "AMORLINC");
			Register(sh.켔, "BESSELI");
			Register(sh.쿛, "BESSELJ");
			Register(sh.킢, "BESSELK");
			Register(sh.텩, "BESSELY");
			Register(sh.펾, "BIN2DEC");
			Register(sh.풅, "BIN2HEX");
			Register(sh.핌, "BIN2OCT");
			Register(sh.Ↄ, "COMPLEX");
			Register(sh.ony, "CONVERT");
			Register(sh.ooc, "COUPDAYBS");
			Register(sh.ood, "COUPDAYS");
			Register(sh.ooe, "COUPDAYSNC");
			Register(sh.oof, "COUPNCD");
			Register(sh.oog, "COUPNUM");
			Register(sh.ooh, "COUPPCD");
			Register(sh.㓲, "CUMIPMT");
			Register(sh.㖹, "CUMPRINC");
			Register(sh.㠎, "DEC2BIN");
			Register(sh.㣕, "DEC2HEX");
			Register(sh.㦜, "DEC2OCT");
			Register(sh.㬪, "DELTA");
			Register(sh.㯱, "DISC");
			Register(sh.㲸, "DOLLARDE");
			Register(sh.㵿, "DOLLARFR");
			Register(sh.㹆, "DURATION");
			Register(sh.㼍, "EDATE");
			Register(sh.㿔, "EFFECT");
			Register(sh.䅢, "EOMONTH");
			Register(sh.䈩, "ERF");
			Register(sh.䎷, "ERFC");
			Register(sh.䛓, "FACTDOUBLE");
			Register(sh.剼, "FVSCHEDULE");
			Register(sh.圦, "GCD");
			Register(sh.埭, "GESTEP");
			Register(sh.墴, "HEX2BIN");
			Register(sh.奻, "HEX2DEC");
			Register(sh.婂, "HEX2OCT");
			Register(sh.帥, "IMABS");
			Register(sh.廬, "IMAGINARY");
			Register(sh.徳, "IMARGUMENT");
			Register(sh.恺, "IMCONJUGATE");
			Register(sh.慁, "IMCOS");
			Register(sh.攤, "IMDIV");
			Register(sh.旫, "IMEXP");
			Register(sh.暲, "IMLN");
			Register(sh.杹, "IMLOG10");
			Register(sh.桀, "IMLOG2");
			Register(sh.椇, "IMPOWER");
			Register(sh.槎, "IMPRODUCT");
			Register(sh.檕, "IMREAL");
			Register(sh.泪, "IMSIN");
			Register(sh.湸, "IMSQRT");
			Register(sh.漿, "IMSUB");
			Register(sh.瀆, "IMSUM");
			Register(sh.熔, "INTRATE");
			Register(sh.牛, "ISEVEN");
			Register(sh.環, "ISODD");
			Register(sh.瘾, "LCM");
			Register(sh.祚, "MDURATION");
			Register(sh.籶, "MROUND");
			Register(sh.紽, "MULTINOMIAL");
			Register(sh.羒, "NETWORKDAYS");
			Register(sh.脠, "NOMINAL");
			Register(sh.藊, "OCT2BIN");
			Register(sh.蚑, "OCT2DEC");
			Register(sh.蝘, "OCT2HEX");
			Register(sh.蠟, "ODDFPRICE");
			Register(sh.裦, "ODDFYIELD");
			Register(sh.覭, "ODDLPRICE");
			Register(sh.詴, "ODDLYIELD");
			Register(sh.酳, "PRICE");
			Register(sh.鈺, "PRICEDISC");
			Register(sh.錁, "PRICEMAT");
			Register(sh.镖, "QUOTIENT");
			Register(sh.阝, "RANDBETWEEN");
			Register(sh.顲, "RECEIVED");
			Register(sh.鱕, "SERIESSUM");
			Register(sh.齱, "SQL.REQUEST");
			Register(sh.ꀸ, "SQRTPI");
			Register(sh.ꐛ, "TBILLEQ");
			Register(sh.ꓢ, "TBILLPRICE");
			Register(sh.ꖩ, "TBILLYIELD");
			Register(sh.껽, "WEBSERVICE");
			Register(sh.꿄, "WEEKNUM");
			Register(sh.녒, "WORKDAY");
			Register(sh.닠, "XIRR");
			Register(sh.뎧, "XNPV");
			Register(sh.딵, "YEARFRAC");
			Register(sh.뗼, "YIELD");
			Register(sh.뛃, "YIELDDISC");
			Register(sh.랊, "YIELDMAT");
			Register(sh.戈, "IMCOSH");
			Register(sh.拏, "IMCOT");
			Register(sh.掖, "IMCSC");
			Register(sh.摝, "IMCSCH");
			Register(sh.歜, "IMSEC");
			Register(sh.氣, "IMSECH");
			Register(sh.涱, "IMSINH");
			Register(sh.烍, "IMTAN");
			Register(sh.ᰒ, "CEILING.PRECISE");
			Register(sh.둮, "XOR");
			Register(sh.騀, "RTD");
			Register(sh.deu, "CONCAT");
			Register(sh.dfd, "FORECAST.ETS");
			Register(sh.亙, "FORECAST.ETS.CONFINT");
			Register(sh.你, "FORECAST.ETS.SEASONALITY");
			Register(sh.倧, "FORECAST.ETS.STAT");
			Register(sh.僮, "FORECAST.LINEAR");
			Register(sh.嵞, "IFS");
			Register(sh.稡, "MINIFS");
			Register(sh.碓, "MAXIFS");
			Register(sh.ꍔ, "SWITCH");
			Register(sh.onl, "TEXTJOIN");
		}
		/// <summary>
		/// Writes straight into dfm by enum value. Registering the same id twice keeps the later
		/// name.
		/// </summary>
		private static void Register(sh function, string name)
		{
			int index = (int)function;
			dfm[index] = name;
		}
		/// <summary>
		/// Reverses the byte cast made in the constructor.
		/// </summary>
		internal sh 쐲()
		{
			return (sh)엀;
		}
	}

	/// <summary>
	/// Picks the month entry from dee when sg_紽.엀 accepts the year, otherwise from ded. The two
	/// tables differ only at index 2. Month indexes the tables directly, so it must lie in 0–12.
	/// </summary>
	private static int 쓹(int year, int month)
	{
		return !sg_紽.엀(year) ? ded[month] : dee[month];
	}

	/// <summary>
	/// Same lookup as the method above, but gated by sg_紽.쓹 instead of sg_紽.엀, so the two can
	/// disagree for a given year.
	/// </summary>
	private static int 쐲(int year, int month)
	{
		return !sg_紽.쓹(year) ? ded[month] : dee[month];
	}

	internal static bool 쐲(sg_ꃿ context, ref EscapedNameBuffer text, ref 徳.쓹 tokenClass)
	{
		TextCursor scanner = new TextCursor(context, text);
		bool result;
		if (scanner.쐲(ref tokenClass))
		{
			// Runs only after a successful scan. text is passed by ref, so the caller sees the
			// change made by text.첿.
			text.첿(text.즣() - scanner.쯸());
			result = true;
		}
		else
		{
			result = false;
		}

		return result;
	}

	/// <summary>
	/// Folds the two upper bands down into the 32–63 band and leaves lower values unchanged. For
	/// example 100 becomes 36, 70 becomes 38 and 10 stays 10.
	/// </summary>
	internal static 徳.쓹 죜(徳.쓹 tokenClass)
	{
		徳.쓹 result;
		if ((int)tokenClass >= 96)
		{
			result = tokenClass - 64;
		}
		else if ((int)tokenClass >= 64)
		{
			result = tokenClass - 32;
		}
		else
		{
			result = tokenClass;
		}

		return result;
	}

	internal static bool 정(徳.쓹 tokenClass)
	{
		return (int)tokenClass >= 96;
	}

	/// <summary>
	/// True for values of 96 and above, or for values in 32–63.
	/// </summary>
	internal static bool 읎(徳.쓹 tokenClass)
	{
		return 정(tokenClass) || 엀(tokenClass);
	}

	internal static bool 욇(矌 flags)
	{
		// Of the four bits 욇, 정, 죜 and 쿛, only 쿛 may be set; other bits are ignored.
		return (flags & (矌.욇 | 矌.정 | 矌.죜 | 矌.쿛)) == 矌.쿛;
	}

	internal static bool 엀(矌 flags)
	{
		// Requires 죜 and 쿛 set and 정 clear. The 욇 bit is not examined here, unlike in the test
		// above.
		return (flags & (矌.정 | 矌.죜 | 矌.쿛)) == (矌.죜 | 矌.쿛);
	}

	internal static bool 쓹(矌 flags)
	{
		return (flags & (矌.욇 | 矌.정 | 矌.죜)) == 0;
	}

	internal static bool 쐲(矌 flags)
	{
		return (flags & (矌.욇 | 矌.정 | 矌.죜 | 矌.쩪)) == 矌.쩪;
	}

	/// <summary>
	/// Negative values also fall in this band.
	/// </summary>
	internal static bool 욇(徳.쓹 tokenClass)
	{
		return (int)tokenClass < 32;
	}

	internal static bool 엀(徳.쓹 tokenClass)
	{
		return (int)tokenClass >= 32 && (int)tokenClass < 64;
	}

	internal static bool 쓹(徳.쓹 tokenClass)
	{
		return (int)tokenClass >= 64 && (int)tokenClass < 96;
	}

	/// <summary>
	/// True below 32 or in 64–95, so it is the complement of 읎 for non-negative values.
	/// </summary>
	internal static bool 쐲(徳.쓹 tokenClass)
	{
		return 쓹(tokenClass) || 욇(tokenClass);
	}

	/// <summary>
	/// Math.Log(x) is standardised by mean and standardDeviation, squared and halved in the
	/// exponent, while x and standardDeviation also scale the prefactor. A zero x yields an
	/// infinite log and a negative x yields NaN.
	/// </summary>
	internal static double 욇(double x, double mean, double standardDeviation)
	{
		return 1.0 / Math.Sqrt(6.283185307179586 * x * x * standardDeviation * standardDeviation) * Math.Exp(-0.5 * Math.Pow((Math.Log(x) - mean) / standardDeviation, 2.0));
	}

	/// <summary>
	/// Covers the whole buffer by passing start 0 and the buffer's full length.
	/// </summary>
	internal static bool 쐲(sg_ꃿ context, ref EscapedNameBuffer text, bool allowDigitStart)
	{
		return 쐲(context, ref text, 0, text.즣(), allowDigitStart);
	}

	/// <summary>
	/// Returns true on the first condition that holds, and false for an empty range or when none
	/// hold. The conditions are checked in order: the leading character fails sg_ꃿ.엀, unless
	/// allowDigitStart is set and it passes sg_ꃿ.정; a lone C or R; a C or R followed by a number
	/// whose value minus one is in range; any later character failing sg_ꃿ.쓹; or a successful R1C1
	/// reference parse.
	/// </summary>
	internal static bool 쐲(sg_ꃿ context, ref EscapedNameBuffer text, int start, int length, bool allowDigitStart)
	{
		if (length > 0)
		{
			char current = text.읎(start);
			if (!sg_ꃿ.엀(current))
			{
				if (!allowDigitStart || !sg_ꃿ.정(current))
				{
					return true;
				}
			}

			// The C/R tests use the character as mapped by context.켔, not the raw character.
			char upper = context.켔(current);
			if (upper == 'C' || upper == 'R')
			{
				// A single C or R returns true at once. For example, text "C" with length 1
				// returns true here.
				if (length == 1)
				{
					return true;
				}

				if (sg_ꃿ.정(text.읎(start + 1)))
				{
					TextCursor numberScanner = new TextCursor(context, text, start + 1, start + length);
					int number;
					if (numberScanner.쐲(out number))
					{
						// The scanned number is shifted down by one before the range check, so
						// text like "R1" is tested as 0. The R form is checked with sg_齱.엀 and the
						// C form with sg_齱.읎.
						number--;
						bool inRange = upper == 'R'
							? sg_齱.엀(number)
							: sg_齱.읎(number);
						if (inRange)
						{
							return true;
						}
					}
				}
			}

			// mayBeReference is seeded from the first character and updated pair by pair as the
			// loop also validates every remaining character. The costlier R1C1 parse below runs
			// only if it stays true.
			bool mayBeReference = TextCursor.욇(current);
			for (int i = 1; i < length; i++)
			{
				char previous = current;
				current = text.읎(start + i);
				if (!sg_ꃿ.쓹(current))
				{
					return true;
				}

				mayBeReference = TextCursor.쐲(current, previous, mayBeReference);
			}

			if (mayBeReference)
			{
				TextCursor referenceScanner = new TextCursor(context, text, start, start + length);
				sg_ꟾ reference;
				// Only success matters here; the parsed reference itself is discarded.
				if (referenceScanner.쐲(0, 0, out reference, ReferenceStyle.R1C1))
				{
					return true;
				}
			}
		}

		return false;
	}

	internal static double 엀(double x, double mean, double standardDeviation)
	{
		// Standardises x and delegates to sg_蚑.즣 through 쓹(double).
		return 쓹((x - mean) / standardDeviation);
	}

	internal static double 쓹(double probability, double mean, double standardDeviation)
	{
		// Maps the result of 쐲(probability) back to the caller's scale by multiplying by
		// standardDeviation and adding mean.
		return 쐲(probability) * standardDeviation + mean;
	}

	internal static double 엀(double z)
	{
		// Depends only on z squared, so the result is symmetric in z and peaks at z = 0.
		return Math.Exp(-(z * z) * 0.5) * 0.3989422804014327;
	}

	internal static double 쐲(double x, double mean, double standardDeviation)
	{
		// Standardises x and divides by standardDeviation, so widening the spread lowers the peak
		// value.
		return 엀((x - mean) / standardDeviation) / standardDeviation;
	}

	internal static double 쓹(double z)
	{
		return sg_蚑.즣(z);
	}

	internal static double 쐲(double probability)
	{
		return sg_蚑.죜(probability);
	}

	/// <summary>
	/// Returns first when the two are equal.
	/// </summary>
	internal static 拏 쐲(拏 first, 拏 second)
	{
		return first >= second ? first : second;
	}

	private static bool 쐲(玱 value)
	{
		return (int)value >= 11;
	}

	/// <summary>
	/// Takes the node's own value for an attribute, otherwise its first text child. An element with
	/// no text child is handled as empty text. MoveToChild moves the caller's navigator as well.
	/// </summary>
	private static void 쐲(ref sg_羒.zf result, 戈 state, XPathNavigator navigator, bool deferResult)
	{
		XPathNodeType nodeType = navigator.NodeType;
		if (nodeType != XPathNodeType.Attribute && !navigator.MoveToChild(XPathNodeType.Text))
		{
			navigator = null;
		}

		// The buffer is reset before any text is written, so nothing from an earlier call carries
		// over.
		state.dmk.쩪();
		if (navigator != null)
		{
			state.dmk.정(navigator.Value);
			// The extra buffer step 핌 is skipped when the nearest xml:space setting is preserve.
			if (state.dmk.쐲() && !쐲(navigator))
			{
				state.dmk.핌();
			}
		}

		// With empty text, the error is always recorded on state. It is written into result too,
		// unless deferResult asks the caller to do that.
		if (state.dmk.즣() == 0)
		{
			state.욇(SpreadsheetGear.ValueError.Value);
			if (!deferResult)
			{
				result.쐲(SpreadsheetGear.ValueError.Value);
				return;
			}
		}
		else
		{
			TextCursor scanner = new TextCursor(sg_ꃿ.esw, state.dmk);
			scanner.펾();
			// The scans run in a fixed order. Any result other than 춆 from the first scan, or
			// success in either of the next two, ends with dmx. A boolean parse followed by an
			// exhausted scanner stores that boolean. Anything else falls through to dmy.
			if (scanner.쐲(ref state.dmj, false, false) != TextCursor.abs.춆)
			{
				state.dmx();
				return;
			}

			int position = 0;
			if (scanner.쐲(ref state.dmj, ref position, result.쿛(), -1, false))
			{
				state.dmx();
				return;
			}

			if (scanner.쐲(ref state.dmj, result.쿛()))
			{
				state.dmx();
				return;
			}

			bool boolValue;
			if (scanner.쐲(out boolValue))
			{
				// The boolean is accepted only if nothing but what 훚 skips remains after it.
				scanner.훚();
				if (scanner.즣())
				{
					state.욇(boolValue);
					return;
				}
			}

			state.dmy();
		}
	}

	/// <summary>
	/// Walks from the node towards the root. The nearest element carrying xml:space decides:
	/// default gives false and preserve gives true. Other values are ignored and the walk
	/// continues, and reaching the root gives false.
	/// </summary>
	private static bool 쐲(XPathNavigator navigator)
	{
		while (true)
		{
			XPathNodeType nodeType = navigator.NodeType;
			if (nodeType == XPathNodeType.Root)
			{
				return false;
			}

			if (nodeType == XPathNodeType.Element && navigator.HasAttributes)
			{
				switch (navigator.GetAttribute("space", "http://www.w3.org/XML/1998/namespace"))
				{
					case "default":
						return false;
					case "preserve":
						return true;
				}
			}

			// This moves the same navigator object the caller holds, so its position is not
			// restored afterwards.
			navigator.MoveToParent();
		}
	}

	/// <summary>
	/// These overloads give ur and 爣 converters one shared call shape, so callers can pick a
	/// converter without changing the call.
	/// </summary>
	internal static int 엀(ref sg_羒.zf value, ur converter)
	{
		return converter.賉(ref value);
	}

	internal static double 쓹(ref sg_羒.zf value, ur converter)
	{
		return converter.謻(ref value);
	}

	internal static double 쐲(ref sg_羒.zf value, ur converter, double defaultValue)
	{
		return converter.輞(ref value, ref defaultValue);
	}

	internal static bool 쐲(ref sg_羒.zf value, ur converter)
	{
		return converter.戈(ref value);
	}

	internal static int 엀(ref sg_羒.zf value, 爣 converter)
	{
		return converter.ᭋ(ref value);
	}

	internal static double 쓹(ref sg_羒.zf value, 爣 converter)
	{
		return converter.쿛(ref value);
	}

	internal static double 쐲(ref sg_羒.zf value, 爣 converter, double defaultValue)
	{
		// Unlike the ur version, which passes defaultValue into 輞, this returns defaultValue
		// without converting value whenever converter.ᭋ() reports true.
		return converter.ᭋ() ? defaultValue : converter.쿛(ref value);
	}

	internal static bool 쐲(ref sg_羒.zf value, 爣 converter)
	{
		return converter.춆(ref value);
	}

	/// <summary>
	/// Both tables have 13 entries, so a valid index lies in 0–12.
	/// </summary>
	private static byte[] ded = new byte[]
	{
		0, 31, 28, 31, 30, 31, 30, 31, 31, 30,
		31, 30, 31
	};
	private static byte[] dee = new byte[]
	{
		0, 31, 29, 31, 30, 31, 30, 31, 31, 30,
		31, 30, 31
	};
	/// <summary>
	/// Seven rows of seven entries. Rows 0 and 6 are all zero, and every row begins and ends with
	/// 0.
	/// </summary>
	internal static byte[][] def = new byte[][]
	{
		new byte[]
			{ 0, 0, 0, 0, 0, 0, 0 }, new byte[]
			{ 0, 1, 2, 3, 4, 5, 0 }, new byte[]
			{ 0, 5, 1, 2, 3, 4, 0 }, new byte[]
			{ 0, 4, 5, 1, 2, 3, 0 }, new byte[]
			{ 0, 3, 4, 5, 1, 2, 0 }, new byte[]
			{ 0, 2, 3, 4, 5, 1, 0 }, new byte[]
			{ 0, 0, 0, 0, 0, 0, 0 }
	};

	private static double deg = 1.0;
	internal static long[] deh = new long[]
	{
		0L, 140737488355328L, 211106232532992L, 246290604621824L,
		263882790666240L, 272678883688448L, 277076930199552L,
		279275953455104L, 280375465082880L, 280925220896768L, 281200098803712L,
		281337537757184L, 281406257233920L, 281440616972288L, 281457796841472L,
		281466386776064L, 281470681743360L, 281472829227008L, 281473902968832L,
		281474439839744L, 281474708275200L, 281474842492928L, 281474909601792L,
		281474943156224L, 281474959933440L, 281474968322048L, 281474972516352L,
		281474974613504L, 281474975662080L, 281474976186368L, 281474976448512L,
		281474976579584L, 281474976645120L, 281474976677888L, 281474976694272L,
		281474976702464L, 281474976706560L, 281474976708608L, 281474976709632L,
		281474976710144L, 281474976710400L, 281474976710528L, 281474976710592L,
		281474976710624L, 281474976710640L, 281474976710648L, 281474976710652L,
		281474976710654L, 281474976710655L, 281474976710655L, 281474976710655L,
		281474976710655L, 281474976710655L, 281474976710655L
	};
}

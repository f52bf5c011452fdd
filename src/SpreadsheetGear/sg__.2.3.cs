/*
 * Defines a nested type that pairs two text values, a service and a topic, plus a state flag. The
 * pair can be copied, hashed, compared through a comparer, and rendered into a shared builder in
 * two textual forms. It is also written as either ddeService/ddeTopic attributes or as a
 * relationship id plus progId, and can be filled piecewise from a reader. The file also declares
 * two small interfaces and three numeric enums, one of them short-based with gaps and repeated
 * values.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
namespace SpreadsheetGear
{
	internal partial class sg_桀
	{
		/// <summary>
		/// Both text fields start as sg_겨.eux and are only replaced by whole assignments or by
		/// passing them by reference to readers, sources and builders.
		/// </summary>
		internal class 챏
		{
			internal bool dun;

			private sg_겨 service;

			private sg_겨 topic;

			/// <summary>
			/// True while dun is unset.
			/// </summary>
			internal bool 쓹()
			{
				return !this.dun;
			}

			internal 챏()
			{
				this.service = sg_겨.eux;
				this.topic = sg_겨.eux;
			}

			/// <summary>
			/// The fields are first set to sg_겨.eux, so each source's 엀 call receives an
			/// initialized value to fill by reference.
			/// </summary>
			internal 챏(sg_굯 serviceSource, sg_굯 topicSource)
			{
				this.service = sg_겨.eux;
				this.topic = sg_겨.eux;
				serviceSource.엀(ref this.service);
				topicSource.엀(ref this.topic);
			}

			/// <summary>
			/// Builds a new instance with each field passed to the sg_겨 constructor, and carries
			/// dun over unchanged.
			/// </summary>
			internal 챏 쐲()
			{
				return new 챏
				{
					service = new sg_겨(ref this.service),
					topic = new sg_겨(ref this.topic),
					dun = this.dun
				};
			}

			/// <summary>
			/// The hash is combined from the 텩 results of service and topic only, so dun does not
			/// affect it.
			/// </summary>
			public override int GetHashCode()
			{
				return sg_詴.쐲(this.service.텩(), this.topic.텩());
			}

			public override bool Equals(object other)
			{
				return false;
			}

			/// <summary>
			/// Compares service first and topic only if service matched, with the comparer deciding
			/// what counts as equal.
			/// </summary>
			internal bool 쐲(챏 other, sg_ꃿ comparer)
			{
				return comparer.욇(ref this.service, ref other.service) && comparer.욇(ref this.topic, ref other.topic);
			}

			internal void 쐲(ref sg_겨 service)
			{
				this.service = new sg_겨(ref service);
			}

			/// <summary>
			/// Appends "service|topic!" to builder. Each part's span is measured as the builder's 즣
			/// value after appending minus the value before. If sg_桀.쐲 flags the service span, that
			/// span is passed with an apostrophe to builder.쐲. The flag then forces the same
			/// treatment on the topic even if the topic alone would not be flagged. The method
			/// returns true only when neither part was treated. For example, if only the service is
			/// flagged, both spans get the apostrophe call and the result is false.
			/// </summary>
			internal bool 쐲(sg_ꃿ comparer, ref sg_겨 builder)
			{
				int i = builder.즣();
				bool flag = false;
				bool result = true;
				builder.쓹(ref this.service);
				int num = builder.즣() - i;
				if (sg_桀.쐲(comparer, ref builder, i, num, false))
				{
					builder.쐲(i, num, '\'');
					flag = true;
					result = false;
				}
				// The separator goes in after the service span is handled, so the length passed
				// for the service excludes it.
				builder.욇('|');
				// Re-reads the start position so the topic span excludes the '|' separator.
				i = builder.즣();
				builder.쓹(ref this.topic);
				num = builder.즣() - i;
				if (flag || sg_桀.쐲(comparer, ref builder, i, num, false))
				{
					builder.쐲(i, num, '\'');
					result = false;
				}
				builder.욇('!');
				return result;
			}

			internal void 쓹(ref sg_겨 topic)
			{
				this.topic = new sg_겨(ref topic);
			}

			internal void 쐲(string topic)
			{
				this.topic = new sg_겨(topic);
			}

			internal void 쐲(cl reader)
			{
				reader.쓹(ref this.service);
			}

			internal void 쓹(cl reader)
			{
				reader.쓹(ref this.topic);
			}

			internal void 쐲(cs writer)
			{
				writer.쓹("ddeService", ref this.service);
				writer.쓹("ddeTopic", ref this.topic);
			}

			/// <summary>
			/// Obtains an id from the writer and hands it, the topic text and the Open XML
			/// oleObject relationship type to writer.쐲. The same id is then written as the r:id
			/// attribute, and the service is written as progId.
			/// </summary>
			internal void 쓹(cs writer)
			{
				string text = writer.죜();
				string value = this.topic.ToString();
				writer.쐲(value, "http://schemas.openxmlformats.org/officeDocument/2006/relationships/oleObject", text);
				// Declares the r prefix before the r:id attribute is written, since that attribute
				// names the prefix with a null namespace and relies on it already being in scope.
				writer.정().WriteAttributeString("xmlns", "r", null, ce.bbl);
				writer.정().WriteAttributeString("r", "id", null, text);
				writer.쓹("progId", ref this.service);
			}

			/// <summary>
			/// Joins service and topic with the U+0003 control character rather than the '|' and
			/// '!' used by the quoted form above.
			/// </summary>
			internal void 엀(ref sg_겨 builder)
			{
				builder.쓹(ref this.service);
				builder.욇('\u0003');
				builder.쓹(ref this.topic);
			}
		}

		internal interface 䳓
		{
			bool 鱕(int value);
		}

		/// <summary>
		/// Values are not contiguous: 52 is followed by 56, for example. Two pairs share a value: 윖
		/// and 쟝 are both 379, and 쨲 and 쫹 are both 382. Converting 379 or 382 back to this enum
		/// therefore cannot tell those names apart.
		/// </summary>
		internal enum 帥 : short
		{
			쐲 = 0,
			쓹 = 1,
			엀 = 2,
			욇 = 3,
			읎 = 4,
			정 = 5,
			죜 = 6,
			즣 = 7,
			쩪 = 8,
			쬱 = 9,
			쯸 = 10,
			첿 = 11,
			춆 = 12,
			칍 = 13,
			켔 = 14,
			쿛 = 15,
			킢 = 16,
			텩 = 17,
			툰 = 18,
			틷 = 19,
			펾 = 20,
			풅 = 21,
			핌 = 22,
			혓 = 23,
			훚 = 24,
			힡 = 25,
			ᝨ = 26,
			ᠯ = 27,
			djq = 28,
			ᦽ = 29,
			djr = 30,
			ᭋ = 31,
			ᰒ = 32,
			djs = 33,
			ᶠ = 34,
			ṧ = 35,
			Ἦ = 36,
			djt = 37,
			dju = 38,
			Ↄ = 39,
			djv = 40,
			djw = 41,
			djx = 42,
			djy = 43,
			djz = 44,
			dka = 45,
			dkb = 46,
			dkc = 47,
			dkd = 48,
			dke = 49,
			dkf = 50,
			dkg = 51,
			dkh = 52,
			ⱥ = 56,
			dki = 57,
			dkj = 58,
			dkk = 59,
			dkl = 60,
			え = 61,
			ㄏ = 62,
			dkm = 63,
			dkn = 64,
			dko = 65,
			㐫 = 66,
			㓲 = 67,
			㖹 = 68,
			㚀 = 69,
			㝇 = 70,
			㠎 = 71,
			㣕 = 72,
			㦜 = 73,
			㩣 = 74,
			㬪 = 75,
			㯱 = 76,
			㲸 = 77,
			㵿 = 78,
			㹆 = 82,
			㼍 = 83,
			㿔 = 86,
			䂛 = 97,
			䅢 = 98,
			䈩 = 99,
			䋰 = 100,
			䎷 = 101,
			䑾 = 102,
			䕅 = 103,
			䘌 = 104,
			䛓 = 105,
			䞚 = 109,
			䡡 = 111,
			䤨 = 112,
			䧯 = 113,
			䪶 = 114,
			䭽 = 115,
			䱄 = 116,
			䴋 = 117,
			dkp = 118,
			亙 = 119,
			你 = 120,
			倧 = 121,
			僮 = 124,
			况 = 125,
			剼 = 126,
			千 = 127,
			吊 = 128,
			哑 = 129,
			喘 = 130,
			噟 = 131,
			圦 = 140,
			埭 = 141,
			墴 = 142,
			奻 = 143,
			婂 = 144,
			嬉 = 148,
			寐 = 150,
			岗 = 162,
			嵞 = 163,
			帥 = 164,
			廬 = 165,
			徳 = 167,
			恺 = 168,
			慁 = 169,
			戈 = 183,
			拏 = 184,
			掖 = 189,
			摝 = 190,
			攤 = 193,
			旫 = 194,
			暲 = 195,
			杹 = 196,
			桀 = 197,
			椇 = 198,
			槎 = 199,
			檕 = 204,
			歜 = 205,
			氣 = 206,
			泪 = 207,
			涱 = 208,
			湸 = 209,
			漿 = 210,
			瀆 = 211,
			烍 = 212,
			熔 = 213,
			牛 = 214,
			猢 = 215,
			珩 = 216,
			環 = 219,
			畷 = 220,
			瘾 = 221,
			眅 = 222,
			矌 = 227,
			碓 = 228,
			祚 = 229,
			稡 = 230,
			竨 = 231,
			箯 = 232,
			籶 = 233,
			紽 = 234,
			縄 = 235,
			绋 = 244,
			羒 = 247,
			聙 = 252,
			脠 = 255,
			臧 = 261,
			芮 = 267,
			荵 = 269,
			萼 = 270,
			蔃 = 271,
			藊 = 272,
			蚑 = 273,
			蝘 = 274,
			蠟 = 275,
			裦 = 276,
			覭 = 277,
			詴 = 278,
			謻 = 279,
			谂 = 280,
			賉 = 281,
			趐 = 282,
			蹗 = 283,
			輞 = 284,
			迥 = 285,
			邬 = 286,
			酳 = 287,
			鈺 = 288,
			錁 = 289,
			鏈 = 290,
			钏 = 291,
			镖 = 292,
			阝 = 293,
			雤 = 294,
			鞫 = 295,
			顲 = 296,
			餹 = 297,
			騀 = 298,
			髇 = 299,
			鮎 = 300,
			鱕 = 301,
			鴜 = 302,
			鷣 = 303,
			麪 = 304,
			齱 = 305,
			ꀸ = 306,
			ꃿ = 307,
			ꇆ = 308,
			ꊍ = 309,
			ꍔ = 310,
			ꐛ = 311,
			ꓢ = 312,
			ꖩ = 313,
			dkq = 314,
			ꜷ = 315,
			ꟾ = 316,
			dkr = 317,
			ꦌ = 318,
			dks = 319,
			dkt = 320,
			ꯡ = 321,
			겨 = 322,
			굯 = 323,
			긶 = 324,
			껽 = 325,
			꿄 = 326,
			낋 = 327,
			녒 = 328,
			눙 = 329,
			닠 = 330,
			뎧 = 331,
			둮 = 332,
			딵 = 336,
			뗼 = 337,
			뛃 = 342,
			랊 = 343,
			롑 = 344,
			뤘 = 345,
			맟 = 346,
			몦 = 347,
			뭭 = 350,
			밴 = 351,
			볻 = 352,
			뷂 = 353,
			뺉 = 354,
			뽐 = 358,
			쀗 = 359,
			샞 = 360,
			솥 = 361,
			쉬 = 362,
			쌳 = 363,
			쏺 = 364,
			쓁 = 365,
			얈 = 366,
			왏 = 367,
			윖 = 379,
			쟝 = 379,
			좤 = 380,
			쥫 = 381,
			쨲 = 382,
			쫹 = 382,
			쯀 = 383
		}

		/// <summary>
		/// Fifteen members with implicit values 0 through 14.
		/// </summary>
		internal enum 玱 : int
		{
			쐲,
			쓹,
			엀,
			욇,
			읎,
			정,
			죜,
			즣,
			쩪,
			쬱,
			쯸,
			첿,
			춆,
			칍,
			켔
		}

		/// <summary>
		/// Uses many of the same member names as 帥, but its values run without gaps from 0 to 234.
		/// Same-named members therefore differ past 52: ⱥ is 56 in 帥 but 53 here. A numeric cast
		/// between the two enums does not preserve names.
		/// </summary>
		internal enum sh : int
		{
			쐲 = 0,
			쓹 = 1,
			엀 = 2,
			욇 = 3,
			읎 = 4,
			정 = 5,
			죜 = 6,
			즣 = 7,
			쩪 = 8,
			쬱 = 9,
			쯸 = 10,
			첿 = 11,
			춆 = 12,
			칍 = 13,
			켔 = 14,
			쿛 = 15,
			킢 = 16,
			텩 = 17,
			툰 = 18,
			틷 = 19,
			펾 = 20,
			풅 = 21,
			핌 = 22,
			혓 = 23,
			훚 = 24,
			힡 = 25,
			ᝨ = 26,
			ᠯ = 27,
			dei = 28,
			ᦽ = 29,
			dej = 30,
			ᭋ = 31,
			ᰒ = 32,
			dek = 33,
			ᶠ = 34,
			ṧ = 35,
			Ἦ = 36,
			del = 37,
			dem = 38,
			Ↄ = 39,
			den = 40,
			deo = 41,
			dep = 42,
			deq = 43,
			der = 44,
			des = 45,
			det = 46,
			deu = 47,
			dev = 48,
			dew = 49,
			dex = 50,
			dey = 51,
			dez = 52,
			ⱥ = 53,
			dfa = 54,
			dfb = 55,
			dfc = 56,
			dfd = 57,
			え = 58,
			ㄏ = 59,
			dfe = 60,
			dff = 61,
			dfg = 62,
			㐫 = 63,
			㓲 = 64,
			㖹 = 65,
			㚀 = 66,
			㝇 = 67,
			㠎 = 68,
			㣕 = 69,
			㦜 = 70,
			㩣 = 71,
			㬪 = 72,
			㯱 = 73,
			㲸 = 74,
			㵿 = 75,
			㹆 = 76,
			㼍 = 77,
			㿔 = 78,
			䂛 = 79,
			䅢 = 80,
			䈩 = 81,
			䋰 = 82,
			䎷 = 83,
			䑾 = 84,
			䕅 = 85,
			䘌 = 86,
			䛓 = 87,
			䞚 = 88,
			䡡 = 89,
			䤨 = 90,
			䧯 = 91,
			䪶 = 92,
			䭽 = 93,
			䱄 = 94,
			䴋 = 95,
			dfh = 96,
			亙 = 97,
			你 = 98,
			倧 = 99,
			僮 = 100,
			况 = 101,
			剼 = 102,
			千 = 103,
			吊 = 104,
			哑 = 105,
			喘 = 106,
			噟 = 107,
			圦 = 108,
			埭 = 109,
			墴 = 110,
			奻 = 111,
			婂 = 112,
			嬉 = 113,
			寐 = 114,
			岗 = 115,
			嵞 = 116,
			帥 = 117,
			廬 = 118,
			徳 = 119,
			恺 = 120,
			慁 = 121,
			戈 = 122,
			拏 = 123,
			掖 = 124,
			摝 = 125,
			攤 = 126,
			旫 = 127,
			暲 = 128,
			杹 = 129,
			桀 = 130,
			椇 = 131,
			槎 = 132,
			檕 = 133,
			歜 = 134,
			氣 = 135,
			泪 = 136,
			涱 = 137,
			湸 = 138,
			漿 = 139,
			瀆 = 140,
			烍 = 141,
			熔 = 142,
			牛 = 143,
			猢 = 144,
			珩 = 145,
			環 = 146,
			畷 = 147,
			瘾 = 148,
			眅 = 149,
			矌 = 150,
			碓 = 151,
			祚 = 152,
			稡 = 153,
			竨 = 154,
			箯 = 155,
			籶 = 156,
			紽 = 157,
			縄 = 158,
			绋 = 159,
			羒 = 160,
			聙 = 161,
			脠 = 162,
			臧 = 163,
			芮 = 164,
			荵 = 165,
			萼 = 166,
			蔃 = 167,
			藊 = 168,
			蚑 = 169,
			蝘 = 170,
			蠟 = 171,
			裦 = 172,
			覭 = 173,
			詴 = 174,
			謻 = 175,
			谂 = 176,
			賉 = 177,
			趐 = 178,
			蹗 = 179,
			輞 = 180,
			迥 = 181,
			邬 = 182,
			酳 = 183,
			鈺 = 184,
			錁 = 185,
			鏈 = 186,
			钏 = 187,
			镖 = 188,
			阝 = 189,
			雤 = 190,
			鞫 = 191,
			顲 = 192,
			餹 = 193,
			騀 = 194,
			髇 = 195,
			鮎 = 196,
			鱕 = 197,
			鴜 = 198,
			鷣 = 199,
			麪 = 200,
			齱 = 201,
			ꀸ = 202,
			ꃿ = 203,
			ꇆ = 204,
			ꊍ = 205,
			ꍔ = 206,
			ꐛ = 207,
			ꓢ = 208,
			ꖩ = 209,
			dfi = 210,
			ꜷ = 211,
			ꟾ = 212,
			dfj = 213,
			ꦌ = 214,
			dfk = 215,
			dfl = 216,
			ꯡ = 217,
			겨 = 218,
			굯 = 219,
			긶 = 220,
			껽 = 221,
			꿄 = 222,
			낋 = 223,
			녒 = 224,
			눙 = 225,
			닠 = 226,
			뎧 = 227,
			둮 = 228,
			딵 = 229,
			뗼 = 230,
			뛃 = 231,
			랊 = 232,
			롑 = 233,
			뤘 = 234
		}

		/// <summary>
		/// Implementers receive a sg_羒 context together with one sg_桀.ur item per call and return
		/// nothing.
		/// </summary>
		internal interface 慁
		{
			void 쐲(sg_羒 context, sg_桀.ur item);
		}
	}
}

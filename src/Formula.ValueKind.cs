internal partial class 壔
{
	/// <summary>
	/// Kind of a formula value (匬): the plain kinds empty, number, text, logical and error come
	/// first; the later kinds are the array and reference forms that lookups walk.
	/// </summary>
	internal enum 匱
	{
		/// <summary>Empty.</summary>
		뽔 = 0,
		/// <summary>Number.</summary>
		쀉 = 1,
		/// <summary>Text.</summary>
		삾 = 2,
		/// <summary>Logical.</summary>
		셳 = 3,
		/// <summary>Error.</summary>
		숨 = 4,
		식 = 5,
		쑇 = 7,
		얱 = 9,
		왦 = 10,
		윛 = 11,
		쟐 = 12,
		종 = 13,
		줺 = 14
	}
}

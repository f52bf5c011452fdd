internal partial class 壔
{
	/// <summary>
	/// The value a formula node is evaluated into (Formula2.Calc): a 匬 whose kinds past error
	/// (arrays, references) it handles itself.
	/// </summary>
	internal partial class 凇 : 匬
	{
		internal 凇() : base(false)
		{
		}
	}
}

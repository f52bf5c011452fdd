/// <summary>
/// A renderer whose font lookups share one dictionary across instances, created once under a lock
/// and kept in a static holder. A cache miss loads the font, falling back to Arial. Every measuring
/// method forwards to one render context and an instance-owned line-layout helper.
/// </summary>
internal class ScreenRenderer : RenderDevice
{
	internal ScreenRenderer()
	{
		// The lock makes the check-and-create atomic, so concurrent constructors end up with the
		// same dictionary.
		lock (sharedFontCache.黌())
		{
			if (!sharedFontCache.鳮(out fontCache))
				sharedFontCache.鳮(fontCache = new System.Collections.Concurrent.ConcurrentDictionary<sg_쑥, sg_㭩>());
		}
		context = new sg_㢜.RenderContext();
		lineLayout = new sg_㩺();
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal System.Collections.Concurrent.ConcurrentDictionary<sg_쑥, sg_㭩> FontCache() => fontCache;

	internal override sg_짿 CreateState() => new sg_㸶();

	internal override void Release()
	{
		// Only this instance's references are cleared; the shared dictionary stays in the static
		// holder for other instances.
		base.Release();
		fontCache = null;
		context = null;
		lineLayout = null;
	}

	internal override sg_㭩 ⱹ(sg_쑥 key)
	{
		sg_㭩 LFont;
		while (!FontCache().TryGetValue(key, out LFont))
		{
			// The rename below and the cached key apply to this new object, leaving the caller's
			// key untouched.
			key = new sg_쑥(key);
			try
			{
				LFont = sg_㱘.鳮(key);
			}
			catch
			{
				LFont = null;
			}
			// A load that throws or returns null falls back to the same key with the name set to
			// Arial, unless the name already is Arial.
			if (LFont == null && key.鷝 != "Arial")
			{
				string LName = key.鷝;
				key.鷝 = "Arial";
				// The recursive call caches the Arial entry as well. The failed name then maps to
				// that same font, or to null if Arial also fails.
				LFont = ⱹ(key);
				key.鷝 = LName;
			}
			// TryAdd fails when another thread cached the key meanwhile; the loop then rereads and
			// returns that thread's value.
			if (FontCache().TryAdd(key, LFont))
				break;
		}
		return LFont;
	}

	internal override int Compare(샃 item, FontRecord style) => Context().鳮(this, item, style);

	internal override void ApplyPageSetup(SpreadsheetGear.IPageSetup pageSetup)
	{
	}

	internal override void RenderCell(꼖 cell, FontRecord style, bool option, int value) =>
		base.鳮(cell, style, option, value, 96.0, 96.0);

	internal override void RenderChart(SpreadsheetGear.Charts.IChart chart) => new sg_㼥(chart).鳮(this);

	/// <summary>
	/// The measuring overloads differ only in the two flags and the width passed: false/false here,
	/// false/true with maxWidth below, true/true for bounds.
	/// </summary>
	internal override void MeasureString(샃 item, string text, FontRecord style, out float width, out float height) =>
		Context().鳮(this, LineLayout(), item, style, text, false, false, 0f, 0f, out width, out height);

	internal override void __nd9956ffadccee0f89a24cfc0(샃 item, string text, FontRecord style, float maxWidth, out float width, out float height) =>
		Context().鳮(this, LineLayout(), item, style, text, false, true, maxWidth, 0f, out width, out height);

	internal override void MeasureStyledText(샃 item, EscapedNameBuffer.FormatRun[] runs, ref EscapedNameBuffer text, CellFormat format, float maxWidth, out float width, out float height) =>
		Context().鳮(this, LineLayout(), item, runs, ref text, format, maxWidth, out width, out height);

	internal override void MeasureTextBounds(샃 item, string text, FontRecord style, out float width, out float height) =>
		Context().鳮(this, LineLayout(), item, style, text, true, true, 0f, 0f, out width, out height);

	[System.Runtime.CompilerServices.SpecialName]
	internal override bool 㓠() => true;

	[System.Runtime.CompilerServices.SpecialName]
	private sg_㢜.RenderContext Context() => context;

	[System.Runtime.CompilerServices.SpecialName]
	private sg_㩺 LineLayout() => lineLayout;

	private static sg_ἦ<System.Collections.Concurrent.ConcurrentDictionary<sg_쑥, sg_㭩>> sharedFontCache = new sg_ἦ<System.Collections.Concurrent.ConcurrentDictionary<sg_쑥, sg_㭩>>(null);
	private System.Collections.Concurrent.ConcurrentDictionary<sg_쑥, sg_㭩> fontCache;
	private sg_㢜.RenderContext context;
	private sg_㩺 lineLayout;
}

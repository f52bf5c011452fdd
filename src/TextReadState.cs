/// <summary>
/// What a DrawingML text body reader (TextBody.ReadTextBody and its paragraph/run readers)
/// carries between the elements of one txBody: the fonts met so far, whether a paragraph or a
/// run has started, and whether bodyPr set a rotation. The StyleElementReader holds one
/// (GetRunState); TextBody.ReadTextBody resets it at the start of each text body.
/// </summary>
internal sealed class TextReadState
{
	private bool hostMode;
	private bool hasParagraph;
	private bool hasEndParagraphFont;
	private bool runStarted;
	private bool rotationSet;
	private FontRecord defaultFont;
	private FontRecord currentFont;
	private FontRecord lastFont;
	private FontRecord paragraphFont;
	private FontRecord pendingFont;

	/// <summary>Forgets everything read: the start of a new text body.</summary>
	internal void Reset()
	{
		hostMode = false;
		hasParagraph = false;
		hasEndParagraphFont = false;
		runStarted = false;
		rotationSet = false;
		defaultFont = null;
		currentFont = null;
		lastFont = null;
		paragraphFont = null;
		pendingFont = null;
	}

	/// <summary>Chart text (the host's IsChartText): paragraph fonts merge into run fonts.</summary>
	internal bool IsHostMode() { return hostMode; }
	internal void SetHostMode(bool value) { hostMode = value; }

	/// <summary>A paragraph of the body has been read (later ones add a newline first).</summary>
	internal bool HasParagraph() { return hasParagraph; }
	internal void SetHasParagraph(bool value) { hasParagraph = value; }

	/// <summary>The last paragraph had end-paragraph run properties (endParaRPr).</summary>
	internal bool HasEndParagraphFont() { return hasEndParagraphFont; }
	internal void SetHasEndParagraphFont(bool value) { hasEndParagraphFont = value; }

	/// <summary>A run entry exists for the current r element.</summary>
	internal bool IsRunStarted() { return runStarted; }
	internal void SetRunStarted(bool value) { runStarted = value; }

	/// <summary>An r element starts: its t needs a run entry unless its rPr makes one.</summary>
	internal void BeginRun() { runStarted = false; }

	/// <summary>bodyPr gave a rot or vert attribute.</summary>
	internal bool IsRotationSet() { return rotationSet; }
	internal void SetRotationSet(bool value) { rotationSet = value; }

	/// <summary>The host's default font of a paragraph, the base of each run font.</summary>
	internal FontRecord GetDefaultFont() { return defaultFont; }
	internal void SetDefaultFont(FontRecord font) { defaultFont = font; }

	/// <summary>The interned font of the current run entry.</summary>
	internal FontRecord GetCurrentFont() { return currentFont; }
	internal void SetCurrentFont(FontRecord font) { currentFont = font; }

	/// <summary>The font of the last rPr or endParaRPr read.</summary>
	internal FontRecord GetLastFont() { return lastFont; }
	internal void SetLastFont(FontRecord font) { lastFont = font; }

	/// <summary>The font of the paragraph's pPr defRPr, not yet folded into runs.</summary>
	internal FontRecord GetParagraphFont() { return paragraphFont; }
	internal void SetParagraphFont(FontRecord font) { paragraphFont = font; }

	/// <summary>In chart mode, the paragraph font that every later run font merges.</summary>
	internal FontRecord GetPendingFont() { return pendingFont; }
	internal void SetPendingFont(FontRecord font) { pendingFont = font; }
}

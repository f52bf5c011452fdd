using System;
using System.Collections;
using SpreadsheetGear;
using SpreadsheetGear.Data.Core.Icons;

/// <summary>
/// A workbook: its worksheets in tab order, and its place in the workbook set. It is the calculation
/// parent of its sheets (戅 passes it as their ChainGroup), below the set's engine.
/// </summary>
internal partial class Workbook : ChainGroup, IWorkbook
{
	/// <summary>
	/// Workbooks open in the process; the licence reset refuses while any is open.
	/// </summary>
	private static int openCount;

	private static readonly Worksheet[] emptySheets = new Worksheet[0];

	internal readonly 꼖 workbookSet;

	private string name;

	private string fullName;

	/// <summary>Whether the workbook was made new (Workbooks.Add) rather than read from a file.</summary>
	private bool newlyCreated = true;

	private readonly bool displayWaitScreen;

	private Worksheet[] sheets = emptySheets;

	private int sheetCount;

	private readonly SheetCollection sheetCollection;

	private readonly ChartSheetCollection chartSheetCollection;

	private IIconSets iconSets;

	private bool isOpen;

	/// <summary>
	/// Whether the links to other books are saved with their cells' values (on, as the set's close
	/// turns it off before the books close, WorkbookCollection).
	/// </summary>
	internal bool SaveLinkValues = true;

	internal bool isEncrypted;

	private PasswordKey encryptionPassword;

	private KeyDataProvider keyDataProvider;

	private bool isClosed;

	private readonly CellFormat.CellFormatCollection cellFormats;

	private readonly Fill.FillCollection fills;

	private readonly CellFormat.CellFormatCollection styleFormats;

	private readonly CellStyleRecord.CellStyleCollection cellStyles;

	private readonly FontRecord.FontTable fonts;

	private readonly CellBorderSet.BorderCollection borders;

	private readonly DifferentialFormat.DifferentialFormatCollection differentialFormats;

	private readonly NumberFormat.NumberFormatCollection numberFormats;

	private readonly SharedStringTable sharedStrings;

	private readonly FormulaCore.ExternSheetEntry.QuoteEntry sheetReferences;

	private FontRecord defaultFont;

	private CellFormat defaultFormat;

	private CellStyleRecord normalStyle;

	private FontRecord commentFont;

	private FontRecord controlFont;

	private ColorSchemeMapper theme;

	private FormulaCore.DefinedName.CellReferenceState definedNames;

	private BuiltinDocumentProperties builtinProperties;

	private FormatWin customProperties;

	/// <summary>The workbook's shape factories, one for each drawing format.</summary>
	private readonly ShapeFactory.DocumentContext drawings;

	/// <summary>
	/// Scratch run store over rows of the row-wide formats that a range's format edit gathers and
	/// then folds back into a sheet (Worksheet.CellRange.CellCursor).
	/// </summary>
	internal CellBlock rowFormats;

	/// <summary>The VBA project a macro-enabled package was read with, kept to be written back.</summary>
	private byte[] vbaProject;

	/// <summary>The workbook's window, the first of its windows.</summary>
	internal readonly WindowInfo windowInfo;

	private readonly System.Collections.Generic.List<WindowInfo> windowInfos = new System.Collections.Generic.List<WindowInfo>();

	/// <summary>
	/// The default palette as files index it: 0 to 7 the first eight colours, 8 to 63 the 56
	/// palette colours (RGB).
	/// </summary>
	private static readonly int[] defaultPalette =
	{
		0x000000, 0xFFFFFF, 0xFF0000, 0x00FF00, 0x0000FF, 0xFFFF00, 0xFF00FF, 0x00FFFF,
		0x000000, 0xFFFFFF, 0xFF0000, 0x00FF00, 0x0000FF, 0xFFFF00, 0xFF00FF, 0x00FFFF,
		0x800000, 0x008000, 0x000080, 0x808000, 0x800080, 0x008080, 0xC0C0C0, 0x808080,
		0x9999FF, 0x993366, 0xFFFFCC, 0xCCFFFF, 0x660066, 0xFF8080, 0x0066CC, 0xCCCCFF,
		0x000080, 0xFF00FF, 0xFFFF00, 0x00FFFF, 0x800080, 0x800000, 0x008080, 0x0000FF,
		0x00CCFF, 0xCCFFFF, 0xCCFFCC, 0xFFFF99, 0x99CCFF, 0xFF99CC, 0xCC99FF, 0xFFCC99,
		0x3366FF, 0x33CCCC, 0x99CC00, 0xFFCC00, 0xFF9900, 0xFF6600, 0x666699, 0x969696,
		0x003366, 0x339966, 0x003300, 0x333300, 0x993300, 0x993366, 0x333399, 0x333333
	};

	/// <summary>
	/// A workbook of the set, named name; the set adds it, then calls CompleteOpen.
	/// </summary>
	internal Workbook(꼖 workbookSet, string name, bool displayWaitScreen)
		: base(workbookSet, (ChainGroup)workbookSet.calcEngine, CalcChainKind.WorkbookDeterminant)
	{
		this.workbookSet = workbookSet;
		this.name = System.IO.Path.GetFileName(name);
		fullName = name;
		this.displayWaitScreen = displayWaitScreen;
		sheetCollection = new SheetCollection(this);
		chartSheetCollection = new ChartSheetCollection(this);
		cellFormats = new CellFormat.CellFormatCollection(this, false);
		fills = new Fill.FillCollection(this);
		styleFormats = new CellFormat.CellFormatCollection(this, true);
		cellStyles = new CellStyleRecord.CellStyleCollection(this);
		fonts = new FontRecord.FontTable(this);
		borders = new CellBorderSet.BorderCollection(this);
		differentialFormats = new DifferentialFormat.DifferentialFormatCollection(this);
		numberFormats = new NumberFormat.NumberFormatCollection(workbookSet);
		sharedStrings = new SharedStringTable(workbookSet);
		sheetReferences = new FormulaCore.ExternSheetEntry.QuoteEntry(this);
		windowInfo = new WindowInfo(this, 0);
		windowInfos.Add(windowInfo);
		drawings = new ShapeFactory.DocumentContext(this);
		rowFormats.InitializeStore(cellFormats, (CellFormat)null, 1048575);
	}

	/// <summary>
	/// A workbook read from a package (OpenXmlPackage.ReadWorkbook); any part but the workbook
	/// part may be missing (null). The styles come first, then the shared strings and the document
	/// properties, then the sheets and the defined names the workbook part lists, each sheet read
	/// from its own part. The theme part is not read here.
	/// </summary>
	internal Workbook(꼖 workbookSet, string fileName, bool readMacros, StyleElementReader workbook, StyleElementReader theme, StyleElementReader styles, StyleElementReader sharedStrings, StyleElementReader core, StyleElementReader custom, System.IO.Stream vbaProject, bool isMacroEnabled)
		: this(workbookSet, fileName, false)
	{
		newlyCreated = false;
		OpenXmlPackage package = workbook.GetPackage();
		workbook.ReopenStream();
		styles?.ReopenStream();
		sharedStrings?.ReopenStream();
		core?.ReopenStream();
		custom?.ReopenStream();
		package.Workbook = this;
		package.StyleTables = new WorkbookPools(this);
		if (styles != null)
		{
			ReadStyles(styles);
			InitializeNormalStyle(package.StyleTables);
		}
		if (sharedStrings != null)
		{
			package.SetSheetIndexMap(this.sharedStrings.Load(sharedStrings));
		}
		if (core != null)
		{
			GetBuiltinDocumentProperties().Read(core);
		}
		if (custom != null)
		{
			GetCustomDocumentProperties().Read(custom);
		}
		if (vbaProject != null)
		{
			using (vbaProject)
			{
				if (readMacros && isMacroEnabled)
				{
					System.IO.MemoryStream buffer = new System.IO.MemoryStream();
					vbaProject.CopyTo(buffer);
					this.vbaProject = buffer.ToArray();
				}
			}
		}
		ReadWorkbookPart(workbook, package);
		if (sharedStrings != null)
		{
			this.sharedStrings.Load(package);
		}
		package.StyleTables.ReleaseAll();
	}

	/// <summary>The styleSheet element: each list goes to its pool and to the package's read tables.</summary>
	private void ReadStyles(StyleElementReader reader)
	{
		reader.ReadDescendants("styleSheet", OpenXmlPackage.WorksheetNamespace, delegate
		{
			switch (reader.LocalName())
			{
			case "numFmts":
				numberFormats.LoadNumFmts(reader);
				break;
			case "fonts":
				fonts.ReadFontTable(reader);
				break;
			case "fills":
				fills.Read(reader);
				break;
			case "borders":
				borders.Read(reader);
				break;
			case "cellStyleXfs":
				styleFormats.ReadAll(reader);
				break;
			case "cellXfs":
				cellFormats.ReadAll(reader);
				break;
			case "dxfs":
				differentialFormats.ReadXml(reader);
				break;
			default:
				// cellStyles, colors, tableStyles, extLst: not read here.
				reader.SkipElement();
				break;
			}
		});
	}

	/// <summary>
	/// The workbook element: the 1904 date system, the active tab, the sheets and the links to
	/// other books (each from its externalLink part). Every sheet is made first, in tab order, so
	/// formulas can name any of them; then each is read from the part its relationship id names (a
	/// chartsheet part gives a chart sheet).
	/// </summary>
	private void ReadWorkbookPart(StyleElementReader reader, OpenXmlPackage package)
	{
		System.Collections.Generic.List<string> relationshipIds = new System.Collections.Generic.List<string>();
		int activeTab = 0;
		reader.ReadDescendants("workbook", OpenXmlPackage.WorksheetNamespace, delegate
		{
			switch (reader.LocalName())
			{
			case "workbookPr":
				reader.ForEachAttribute(delegate
				{
					if (reader.CurrentLocalName() == "date1904")
					{
						Date1904 = reader.ReadBoolean();
					}
				});
				reader.SkipElement();
				break;
			case "bookViews":
				reader.ReadChildren(delegate
				{
					reader.ForEachAttribute(delegate
					{
						if (reader.CurrentLocalName() == "activeTab")
						{
							activeTab = reader.ReadInt();
						}
					});
					reader.SkipElement();
				});
				break;
			case "sheets":
				reader.ReadChildren(delegate
				{
					string sheetName = null;
					string relationshipId = null;
					SpreadsheetGear.SheetVisibility visibility = SpreadsheetGear.SheetVisibility.Visible;
					reader.ForEachAttribute(delegate
					{
						switch (reader.CurrentLocalName())
						{
						case "name":
							sheetName = reader.GetValue();
							break;
						case "id":
							relationshipId = reader.GetValue();
							break;
						case "state":
							visibility = reader.GetValue() == "veryHidden" ? SpreadsheetGear.SheetVisibility.VeryHidden : reader.GetValue() == "hidden" ? SpreadsheetGear.SheetVisibility.Hidden : SpreadsheetGear.SheetVisibility.Visible;
							break;
						}
					});
					reader.SkipElement();
					SheetType type = package.WorkbookPart.GetRelationship(relationshipId).RelationshipType == OpenXmlPackage.ChartsheetRelationshipType ? SheetType.Chart : SheetType.Worksheet;
					InsertSheet(sheetCount, sheetName, visibility, type);
					relationshipIds.Add(relationshipId);
				});
				break;
			case "externalReferences":
				reader.ReadChildren(delegate
				{
					using (StyleElementReader linkReader = reader.OpenRelatedReader(reader.GetReader().GetAttribute("id", OpenXmlPackage.RelationshipsNamespace)))
					{
						GetExternalReferencesInternal().ReadExternalLinkPart(linkReader);
					}
					reader.SkipElement();
				});
				break;
			case "definedNames":
				GetDefinedNamesInternal().Load(reader);
				break;
			default:
				// fileVersion, calcPr, extLst and the rest: not read here.
				reader.SkipElement();
				break;
			}
		});
		for (int i = 0; i < sheetCount; i++)
		{
			using (StyleElementReader sheetReader = reader.OpenRelatedReader(relationshipIds[i]))
			{
				if (((ISheet)sheets[i]).Type == SheetType.Chart)
				{
					sheets[i].readChartsheet(sheetReader);
				}
				else
				{
					sheets[i].readWorksheet(sheetReader, false, versionFlags);
				}
			}
		}
		if (activeTab < sheetCount)
		{
			windowInfo.ActiveSheet = sheets[activeTab];
		}
	}

	/// <summary>
	/// The shape factory of the drawing format (a sheet's ClientHandle.GetFactory): made, with its
	/// default properties, when create asks for it; else null while the workbook has none.
	/// </summary>
	internal ShapeFactory GetShapeFactory(WorkbookFormat format, bool create)
	{
		return create ? drawings.GetOrCreateFactory(format, true) : drawings.GetFactory(format);
	}

	/// <summary>The workbook's windows; each worksheet keeps one window state per window.</summary>
	internal System.Collections.Generic.List<WindowInfo> WindowInfos => windowInfos;

	/// <summary>The workbook's cell formats.</summary>
	internal CellFormat.CellFormatCollection GetCellFormats()
	{
		return cellFormats;
	}

	/// <summary>The workbook's fills.</summary>
	internal Fill.FillCollection GetFills()
	{
		return fills;
	}

	/// <summary>The workbook's cell style formats.</summary>
	internal CellFormat.CellFormatCollection GetStyleFormats()
	{
		return styleFormats;
	}

	/// <summary>The workbook's named cell styles.</summary>
	internal CellStyleRecord.CellStyleCollection GetCellStyles()
	{
		return cellStyles;
	}

	/// <summary>The workbook's fonts.</summary>
	internal FontRecord.FontTable GetFonts()
	{
		return fonts;
	}

	/// <summary>The old name of GetFonts, until its callers use that.</summary>
	internal FontRecord.FontTable ᾏ()
	{
		return fonts;
	}

	/// <summary>The workbook's defined names, made on first use.</summary>
	internal FormulaCore.DefinedName.CellReferenceState GetDefinedNamesInternal()
	{
		return definedNames ?? (definedNames = new FormulaCore.DefinedName.CellReferenceState(this));
	}

	/// <summary>The workbook's built-in document properties, made on first use.</summary>
	internal BuiltinDocumentProperties GetBuiltinDocumentProperties()
	{
		return builtinProperties ?? (builtinProperties = new BuiltinDocumentProperties(this));
	}

	/// <summary>The workbook's custom document properties, made on first use.</summary>
	internal FormatWin GetCustomDocumentProperties()
	{
		return customProperties ?? (customProperties = new FormatWin(this));
	}

	/// <summary>The workbook's borders.</summary>
	internal CellBorderSet.BorderCollection GetBorders()
	{
		return borders;
	}

	/// <summary>The workbook's differential formats (conditional formats, table styles).</summary>
	internal DifferentialFormat.DifferentialFormatCollection GetDifferentialFormats()
	{
		return differentialFormats;
	}

	/// <summary>The workbook's number formats.</summary>
	internal NumberFormat.NumberFormatCollection Ớ()
	{
		return numberFormats;
	}

	/// <summary>The workbook's shared strings: the text of its cells.</summary>
	/// <summary>The workbook's pool of external-book references (made on first use).</summary>
	private FormulaCore.AreaReferencePtg.xa externalReferences;

	/// <summary>The largest text rotation that a cell format in use holds (see 쎒(int)).</summary>
	private int maxTextRotation;

	/// <summary>
	/// A cell format taking its first reference registers the absolute value of its text rotation
	/// (CellFormat.OnFirstReference): the workbook keeps the largest one in use.
	/// </summary>
	internal void RegisterTextRotation(int rotation)
	{
		if (rotation > maxTextRotation)
		{
			maxTextRotation = rotation;
		}
	}

	/// <summary>
	/// The workbook's external-link pool (V4 callers: cep()): formulas that name another book
	/// share its entries (Formula.CopyContext Share, CalcEngine GetOrAdd, Rebuild on recalc).
	/// </summary>
	internal FormulaCore.AreaReferencePtg.xa GetExternalReferencesInternal()
	{
		if (externalReferences == null)
		{
			externalReferences = new FormulaCore.AreaReferencePtg.xa(this);
		}
		return externalReferences;
	}

	internal SharedStringTable GetExternalLinksInternal()
	{
		return sharedStrings;
	}

	/// <summary>
	/// Sheets first to last of workbook were removed (꼖.BroadcastRemoval): the workbook's sheet
	/// references into that workbook are pulled in, its links to that workbook drop the sheets'
	/// entries, and the chains of the formulas over other sheets (this workbook's and the set's)
	/// are marked.
	/// </summary>
	internal void OnSheetsRemoved(Workbook workbook, int first, int last)
	{
		sheetReferences.OnSheetsRemoved(workbook, first, last);
		GetExternalReferencesInternal().RemoveSheets(workbook, first, last);
		뽔(CalcChainKind.WorksheetDeterminant, false);
	}

	/// <summary>
	/// A sheet of workbook was moved (꼖.BroadcastChange): the links to that workbook take its
	/// order, the sheet references into it keep their first sheet no later than their last, and
	/// the chains of the formulas over other sheets are marked.
	/// </summary>
	internal void OnSheetMoved(Workbook workbook, int index)
	{
		GetExternalReferencesInternal().OrderSheets(workbook);
		sheetReferences.FixSheetOrder(workbook, index, index);
		뽔(CalcChainKind.WorksheetDeterminant, false);
	}

	/// <summary>
	/// count sheets were inserted at first in workbook (꼖.BroadcastInsertion): the sheet references
	/// into that workbook keep their first sheet no later than their last.
	/// </summary>
	internal void OnSheetsInserted(Workbook workbook, int first, int count)
	{
		GetExternalReferencesInternal().InsertSheets(workbook, first, count);
		sheetReferences.FixSheetOrder(workbook, first, first + count - 1);
	}

	/// <summary>Trims the workbook's tables to their items (꼖.GC).</summary>
	internal void TrimTables()
	{
		cellFormats.GC();
		fills.GC();
		styleFormats.GC();
		cellStyles.GC();
		fonts.GC();
		borders.GC();
		differentialFormats.GC();
		sheetReferences.GC();
	}

	/// <summary>The sheet references (own and external) that the workbook's formulas use.</summary>
	internal FormulaCore.ExternSheetEntry.QuoteEntry GetSheetReferences()
	{
		return sheetReferences;
	}

	/// <summary>
	/// The font of the workbook's Normal style: the set's default font name, size and theme font.
	/// </summary>
	internal FontRecord GetDefaultFont()
	{
		if (defaultFont == null)
		{
			FontRecord font = fonts.TakeSpare();
			font.Initialize(workbookSet);
			defaultFont = fonts.Intern(font);
		}
		return defaultFont;
	}

	/// <summary>
	/// The default font of comment text: the set's primary font (Tahoma 9 unless the locale gives
	/// another face).
	/// </summary>
	internal FontRecord cds()
	{
		return commentFont ?? (commentFont = CreateFont(workbookSet.GetPrimaryFontName(), workbookSet.GetPrimaryFontSize()));
	}

	/// <summary>
	/// The default font of form controls other than buttons: the set's secondary font (Segoe UI 8
	/// unless the locale gives another face).
	/// </summary>
	internal FontRecord cdt()
	{
		return controlFont ?? (controlFont = CreateFont(workbookSet.GetSecondaryFontName(), workbookSet.GetSecondaryFontSize()));
	}

	/// <summary>A plain font of the given face and size (in twips), pooled.</summary>
	private FontRecord CreateFont(string fontName, int size)
	{
		FontRecord font = fonts.TakeSpare();
		font.Initialize(size, FontRecord.FontFlags.None, FontRecord.DefaultTextColor, UnderlineStyle.None, SpreadsheetGear.Themes.ThemeFont.None, 0, 0, fontName);
		return fonts.Intern(font);
	}

	/// <summary>
	/// The workbook's default cell format: the Normal style's font, number format, borders and
	/// fill, with the Normal style's format as its parent (CellFormat.InitializeDefault).
	/// </summary>
	internal CellFormat GetDefaultFormat()
	{
		if (defaultFormat == null)
		{
			CellFormat format = cellFormats.TakeSpare();
			format.InitializeDefault();
			defaultFormat = cellFormats.Intern(format);
			((SharedItem<CellFormat, CellFormat.CellFormatCollection>)defaultFormat).AddReference();
		}
		return defaultFormat;
	}

	/// <summary>
	/// The default cell format a file gives (the first cell format of a package, the sixteenth
	/// record of a binary file).
	/// </summary>
	internal void SetDefaultFormat(CellFormat format)
	{
		defaultFormat = format;
		((SharedItem<CellFormat, CellFormat.CellFormatCollection>)defaultFormat).AddReference();
	}

	/// <summary>
	/// A package's cell format names no style format read so far (CellFormat.Read): unless the
	/// workbook already has its Normal style, the first style format the package gave (which files
	/// keep for Normal) becomes it; with none read, 쀉() makes the default one.
	/// </summary>
	internal void InitializeNormalStyle(WorkbookPools tables)
	{
		if (normalStyle == null && tables.StyleFormatList.Count != 0)
		{
			CellFormat xf = tables.StyleFormatList[0];
			if (xf.CellStyle() == null)
			{
				cellStyles.AddForFormat(xf, true);
			}
			normalStyle = xf.CellStyle();
		}
	}

	/// <summary>
	/// Lets visitor see, and replace, every cell format reference of the workbook's sheets and the
	/// workbook's default format (a merged duplicate is pointed at its twin).
	/// </summary>
	internal void VisitFormats(StyleVisitor visitor)
	{
		for (int i = 0; i < sheetCount; i++)
		{
			sheets[i].VisitFormats(visitor);
		}
		if (defaultFormat != null)
		{
			visitor(ref defaultFormat);
		}
	}

	/// <summary>
	/// The Normal style, whose style format every new cell format starts from
	/// (CellFormat.InitializeDefault): the Normal font, the General number format (0), no borders
	/// and no fill. Made on first use, on a style format built here, since
	/// CellStyleCollection.뽔(0, 0) would start from this style itself.
	/// </summary>
	internal CellStyleRecord GetNormalStyle()
	{
		if (normalStyle == null)
		{
			CellFormat xf = styleFormats.TakeSpare();
			xf.Initialize(GetDefaultFont(), numberFormats.GetItem(0), borders.CreateEmpty(), fills.CreateEmpty());
			xf = styleFormats.Intern(xf);
			if (xf.CellStyle() == null)
			{
				cellStyles.AddForFormat(xf, true);
			}
			normalStyle = xf.CellStyle();
		}
		return normalStyle;
	}

	/// <summary>The workbook's theme; a workbook that no file gave one has the default theme.</summary>
	internal ColorSchemeMapper GetThemeInternal()
	{
		return theme ?? (theme = new ColorSchemeMapper());
	}

	/// <summary>
	/// The palette colour at a file palette index (0 to 63); past the palette the system colours
	/// of the file's indexes: 64 automatic foreground, 65 automatic background, 80 and 81 the
	/// comment (tooltip) background and text, 82 none; any other past 63 is automatic foreground.
	/// </summary>
	internal Color GetPaletteColor(int paletteIndex)
	{
		if (paletteIndex < 64)
		{
			return Color.FromArgb(unchecked((int)0xFF000000) | defaultPalette[paletteIndex]);
		}
		switch (paletteIndex)
		{
		case 65:
			return SystemColors.Window;
		case 80:
			return Color.FromKnownColor(Color.KnownColor.Info);
		case 81:
			return Color.FromKnownColor(Color.KnownColor.InfoText);
		case 82:
			return SystemColors.Transparent;
		default:
			return SystemColors.WindowText;
		}
	}

	/// <summary>
	/// The file palette index (8 to 63) of the palette colour nearest to color: the first exact
	/// match, else the least sum of squared red, green and blue differences.
	/// </summary>
	internal int GetNearestPaletteIndex(Color color)
	{
		int best = 8;
		int bestDistance = int.MaxValue;
		for (int i = 8; i < 64; i++)
		{
			int rgb = defaultPalette[i];
			int r = ((rgb >> 16) & 0xFF) - color.R;
			int g = ((rgb >> 8) & 0xFF) - color.G;
			int b = (rgb & 0xFF) - color.B;
			int distance = r * r + g * g + b * b;
			if (distance < bestDistance)
			{
				best = i;
				bestDistance = distance;
				if (distance == 0)
				{
					break;
				}
			}
		}
		return best;
	}

	/// <summary>Throws once the workbook is closed.</summary>
	internal void EnsureWorkbookOpen()
	{
		if (isClosed)
		{
			throw new InvalidOperationException("The workbook is closed.");
		}
	}

	internal static int GetOpenCount()
	{
		return openCount;
	}

	/// <summary>
	/// Runs once the set holds the workbook. A workbook that no reader filled gets the set's
	/// SheetsInNewWorkbook worksheets; the workbook then counts as open.
	/// </summary>
	internal void CompleteOpen()
	{
		if (sheetCount == 0)
		{
			for (int i = 0; i < workbookSet.SheetsInNewWorkbook; i++)
			{
				InsertNewSheet(i, SheetType.Worksheet);
			}
		}
		if (!isOpen)
		{
			isOpen = true;
			openCount++;
		}
	}

	/// <summary>
	/// Inserts a new sheet of the given type at index, named with the first free "SheetN"; the
	/// sheets after it move up one place.
	/// </summary>
	internal Worksheet InsertNewSheet(int index, SheetType type)
	{
		return InsertSheet(index, GetUniqueSheetName(), SpreadsheetGear.SheetVisibility.Visible, type);
	}

	private Worksheet InsertSheet(int index, string sheetName, SpreadsheetGear.SheetVisibility visibility, SheetType type)
	{
		Worksheet sheet = new Worksheet(this, index);
		sheet.Initialize(sheetName, visibility);
		sheet.ChangeSheetType(type);
		if (sheetCount == sheets.Length)
		{
			Array.Resize(ref sheets, sheetCount + 4);
		}
		Array.Copy(sheets, index, sheets, index + 1, sheetCount - index);
		sheets[index] = sheet;
		sheetCount++;
		for (int i = index + 1; i < sheetCount; i++)
		{
			sheets[i].SetCachedRowIndex(i);
		}
		// The sheets are the workbook's calculation groups (ChainGroup children), as the workbook set gives
		// its engine the workbooks after every add (꼖.AddWorkbook): else CalcEngine.CollectNodes
		// never reaches a sheet's chains and a formula moved onto them is not calculated again.
		SetChildren(sheets, sheetCount);
		workbookSet.BroadcastInsertion(this, index, 1);
		return sheet;
	}

	/// <summary>
	/// Removes sheets first to last (Worksheet.Delete): each one's own names are deleted (a local
	/// name is written by its sheet's index) and it is torn down, every workbook of the set pulls in
	/// its references to them, and the sheets after them move down.
	/// </summary>
	internal void RemoveSheets(int first, int last)
	{
		for (int i = first; i <= last; i++)
		{
			GetDefinedNamesInternal().GetSheetNames(sheets[i], out FormulaCore.DefinedName[] names);
			foreach (FormulaCore.DefinedName name in names)
			{
				name.ClearFormula();
			}
			sheets[i].disposeState();
		}
		workbookSet.BroadcastRemoval(this, first, last);
		int count = last - first + 1;
		Array.Copy(sheets, last + 1, sheets, first, sheetCount - last - 1);
		sheetCount -= count;
		Array.Clear(sheets, sheetCount, count);
		for (int i = first; i < sheetCount; i++)
		{
			sheets[i].SetCachedRowIndex(i);
		}
		SetChildren(sheets, sheetCount);
	}

	/// <summary>
	/// Moves sheet to index, its place once taken out (Worksheet.MoveAfter/MoveBefore); the sheets
	/// between move one place, and every workbook of the set is told (꼖.BroadcastChange).
	/// </summary>
	internal void MoveSheet(Worksheet sheet, int index)
	{
		int from = sheet.Index;
		if (from < index)
		{
			Array.Copy(sheets, from + 1, sheets, from, index - from);
		}
		else
		{
			Array.Copy(sheets, index, sheets, index + 1, from - index);
		}
		sheets[index] = sheet;
		for (int i = Math.Min(from, index); i <= Math.Max(from, index); i++)
		{
			sheets[i].SetCachedRowIndex(i);
		}
		workbookSet.BroadcastChange(this, index);
	}

	/// <summary>
	/// A package save begins (OpenXmlPackage.Save): the shape factories drop unused pictures,
	/// number their shapes, and write their pictures into the package.
	/// </summary>
	internal void BeginWrite(OpenXmlPackage package)
	{
		drawings.CollectBlips();
		drawings.PrepareForSave();
		drawings.WriteBlips(package);
	}

	/// <summary>The save has ended, written or not: the pictures forget their package parts.</summary>
	internal void EndWrite()
	{
		drawings.ResetBlips();
		drawings.Complete();
	}

	/// <summary>
	/// Whether the package gets a core properties part: the built-in properties first take their
	/// defaults (BuiltinDocumentProperties.SetDefaults, with the same two flags).
	/// </summary>
	internal bool HasCoreProperties(bool notify, bool saving)
	{
		BuiltinDocumentProperties properties = GetBuiltinDocumentProperties();
		properties.SetDefaults(notify, saving);
		return !properties.IsEmpty();
	}

	internal void WriteCoreProperties(XmlPartWriter writer)
	{
		GetBuiltinDocumentProperties().Write(writer);
	}

	internal void WriteCustomProperties(XmlPartWriter writer)
	{
		GetCustomDocumentProperties().Write(writer);
	}

	/// <summary>
	/// The theme part: the workbook theme's twelve colours and its major and minor fonts. The
	/// format scheme, which the part must hold and the theme does not keep, is the plainest one
	/// (three fills, lines and effects of the placeholder colour).
	/// </summary>
	internal void WriteTheme(XmlPartWriter writer)
	{
		string ns = OpenXmlPackage.DrawingNamespace;
		ColorSchemeMapper theme = GetThemeInternal();
		System.Xml.XmlWriter xmlWriter = writer.GetXmlWriter();
		xmlWriter.WriteStartElement("a", "theme", ns);
		xmlWriter.WriteAttributeString("name", "Office Theme");
		xmlWriter.WriteStartElement("a", "themeElements", ns);
		xmlWriter.WriteStartElement("a", "clrScheme", ns);
		xmlWriter.WriteAttributeString("name", "Office");
		string[] colorNames = { "dk1", "lt1", "dk2", "lt2", "accent1", "accent2", "accent3", "accent4", "accent5", "accent6", "hlink", "folHlink" };
		for (int i = 0; i < colorNames.Length; i++)
		{
			Color rgb = theme.GetColor((SpreadsheetGear.Themes.ColorSchemeIndex)i).RGB;
			xmlWriter.WriteStartElement("a", colorNames[i], ns);
			xmlWriter.WriteStartElement("a", "srgbClr", ns);
			xmlWriter.WriteAttributeString("val", rgb.R.ToString("X2") + rgb.G.ToString("X2") + rgb.B.ToString("X2"));
			xmlWriter.WriteEndElement();
			xmlWriter.WriteEndElement();
		}
		xmlWriter.WriteEndElement();
		xmlWriter.WriteStartElement("a", "fontScheme", ns);
		xmlWriter.WriteAttributeString("name", "Office");
		foreach (SpreadsheetGear.Themes.ThemeFont font in new[] { SpreadsheetGear.Themes.ThemeFont.Major, SpreadsheetGear.Themes.ThemeFont.Minor })
		{
			xmlWriter.WriteStartElement("a", font == SpreadsheetGear.Themes.ThemeFont.Major ? "majorFont" : "minorFont", ns);
			foreach (string script in new[] { "latin", "ea", "cs" })
			{
				xmlWriter.WriteStartElement("a", script, ns);
				xmlWriter.WriteAttributeString("typeface", script == "latin" ? theme.GetFontName(font) : "");
				xmlWriter.WriteEndElement();
			}
			xmlWriter.WriteEndElement();
		}
		xmlWriter.WriteEndElement();
		xmlWriter.WriteStartElement("a", "fmtScheme", ns);
		xmlWriter.WriteAttributeString("name", "Office");
		foreach (string list in new[] { "fillStyleLst", "lnStyleLst", "effectStyleLst", "bgFillStyleLst" })
		{
			xmlWriter.WriteStartElement("a", list, ns);
			for (int i = 0; i < 3; i++)
			{
				if (list == "effectStyleLst")
				{
					xmlWriter.WriteStartElement("a", "effectStyle", ns);
					xmlWriter.WriteStartElement("a", "effectLst", ns);
					xmlWriter.WriteEndElement();
					xmlWriter.WriteEndElement();
					continue;
				}
				if (list == "lnStyleLst")
				{
					xmlWriter.WriteStartElement("a", "ln", ns);
					xmlWriter.WriteAttributeString("w", "9525");
				}
				xmlWriter.WriteStartElement("a", "solidFill", ns);
				xmlWriter.WriteStartElement("a", "schemeClr", ns);
				xmlWriter.WriteAttributeString("val", "phClr");
				xmlWriter.WriteEndElement();
				xmlWriter.WriteEndElement();
				if (list == "lnStyleLst")
				{
					xmlWriter.WriteEndElement();
				}
			}
			xmlWriter.WriteEndElement();
		}
		xmlWriter.WriteEndElement();
		xmlWriter.WriteEndElement();
		xmlWriter.WriteEndElement();
	}

	/// <summary>
	/// The styleSheet part. Every pool numbers its items anew in the order written: the Normal
	/// style's format and the default cell format first, fill 0 none and fill 1 gray125 (the two
	/// fills a package reserves), then the fonts, fills and borders as the formats use them; the
	/// sheets' parts, written later, take these numbers.
	/// </summary>
	internal void WriteStyles(XmlPartWriter writer)
	{
		fonts.ResetIndexes();
		fills.ResetIndexes();
		borders.ResetIndexes();
		styleFormats.ResetIndexes();
		cellFormats.ResetIndexes();
		differentialFormats.ResetIndexes();
		System.Collections.Generic.List<CellFormat> styleList = new System.Collections.Generic.List<CellFormat>();
		System.Collections.Generic.List<CellFormat> cellList = new System.Collections.Generic.List<CellFormat>();
		((SharedItem<CellFormat, CellFormat.CellFormatCollection>)GetNormalStyle().GetStyleFormat()).CollectUnindexed(styleList);
		styleFormats.ForEachUnordered(delegate (CellFormat xf)
		{
			((SharedItem<CellFormat, CellFormat.CellFormatCollection>)xf).CollectUnindexed(styleList);
		});
		((SharedItem<CellFormat, CellFormat.CellFormatCollection>)GetDefaultFormat()).CollectUnindexed(cellList);
		cellFormats.ForEachUnordered(delegate (CellFormat xf)
		{
			((SharedItem<CellFormat, CellFormat.CellFormatCollection>)xf).CollectUnindexed(cellList);
		});
		foreach (CellFormat xf in cellList)
		{
			((SharedItem<CellFormat, CellFormat.CellFormatCollection>)xf.CellStyleXf()).CollectUnindexed(styleList);
		}
		System.Collections.Generic.List<FontRecord> fontList = new System.Collections.Generic.List<FontRecord>();
		System.Collections.Generic.List<Fill> fillList = new System.Collections.Generic.List<Fill>();
		System.Collections.Generic.List<CellBorderSet> borderList = new System.Collections.Generic.List<CellBorderSet>();
		((SharedItem<Fill, Fill.FillCollection>)fills.CreateEmpty()).CollectUnindexed(fillList);
		((SharedItem<Fill, Fill.FillCollection>)fills.Create(Pattern.Gray16, default(ColorSpec), default(ColorSpec))).CollectUnindexed(fillList);
		foreach (System.Collections.Generic.List<CellFormat> list in new[] { styleList, cellList })
		{
			foreach (CellFormat xf in list)
			{
				((SharedItem<FontRecord, FontRecord.FontTable>)xf.Font()).CollectUnindexed(fontList);
				((SharedItem<Fill, Fill.FillCollection>)xf.Fill()).CollectUnindexed(fillList);
				((SharedItem<CellBorderSet, CellBorderSet.BorderCollection>)xf.Borders()).CollectUnindexed(borderList);
			}
		}
		System.Collections.Generic.List<DifferentialFormat> differentialList = new System.Collections.Generic.List<DifferentialFormat>();
		differentialFormats.ForEachUnordered(delegate (DifferentialFormat format)
		{
			((SharedItem<DifferentialFormat, DifferentialFormat.DifferentialFormatCollection>)format).CollectUnindexed(differentialList);
		});
		System.Xml.XmlWriter xmlWriter = writer.GetXmlWriter();
		xmlWriter.WriteStartElement("styleSheet", OpenXmlPackage.WorksheetNamespace);
		numberFormats.WriteXml(writer);
		fonts.WriteFontTable(writer, fontList);
		fills.Write(writer, fillList);
		borders.Write(writer, borderList);
		styleFormats.Write(writer, styleList);
		cellFormats.Write(writer, cellList);
		differentialFormats.WriteXml(writer, differentialList);
		xmlWriter.WriteEndElement();
	}

	/// <summary>
	/// The workbook element of workbook.xml, its children in the schema's order: the 1904 date
	/// system, the window's active tab, the sheets (each with the relationship id that
	/// OpenXmlPackage gives the part of sheet i), the links to other books, then the defined names.
	/// </summary>
	internal void WriteWorkbookElement(XmlPartWriter writer)
	{
		System.Xml.XmlWriter xmlWriter = writer.GetXmlWriter();
		xmlWriter.WriteStartElement("workbook", OpenXmlPackage.WorksheetNamespace);
		xmlWriter.WriteAttributeString("xmlns", "r", null, OpenXmlPackage.RelationshipsNamespace);
		if (Date1904)
		{
			writer.WriteStartElement("workbookPr");
			writer.WriteBoolAttribute("date1904", true);
			writer.WriteEndElement();
		}
		writer.WriteStartElement("bookViews");
		writer.WriteStartElement("workbookView");
		if (windowInfo.GetActiveSheetIndex() != 0)
		{
			writer.WriteIntAttribute("activeTab", windowInfo.GetActiveSheetIndex());
		}
		writer.WriteEndElement();
		writer.WriteEndElement();
		writer.WriteStartElement("sheets");
		for (int i = 0; i < sheetCount; i++)
		{
			Worksheet sheet = sheets[i];
			writer.WriteStartElement("sheet");
			writer.WriteAttribute("name", sheet.Name);
			writer.WriteIntAttribute("sheetId", i + 1);
			if (sheet.Visible == SheetVisibility.Hidden)
			{
				writer.WriteAttribute("state", "hidden");
			}
			else if (sheet.Visible == SheetVisibility.VeryHidden)
			{
				writer.WriteAttribute("state", "veryHidden");
			}
			writer.WriteAttribute("r", "id", OpenXmlPackage.RelationshipsNamespace, writer.GetPackageWriter().FormatRelationshipId(i));
			writer.WriteEndElement();
		}
		writer.WriteEndElement();
		GetExternalReferencesInternal().WriteLinks(writer);
		GetDefinedNamesInternal().Save(writer);
		xmlWriter.WriteEndElement();
	}

	/// <summary>Whether the workbook holds a VBA project (read from a macro-enabled package).</summary>
	internal bool HasVbaProject()
	{
		return vbaProject != null;
	}

	internal void WriteVbaProject(System.IO.Stream stream)
	{
		stream.Write(vbaProject, 0, vbaProject.Length);
	}

	/// <summary>
	/// The sheet named name (case is ignored, as Sheets[name]); null when the workbook has none. A
	/// sheet taking a new name (between 삾(Worksheet) and 셳(Worksheet)) is not found.
	/// </summary>
	internal Worksheet FindSheetByName(EscapedNameBuffer name)
	{
		Worksheet sheet = (Worksheet)sheetCollection[name.ToString()];
		return sheet == renamingSheet ? null : sheet;
	}

	/// <summary>The sheet named by the text of name (ParsedReference.FindWorksheet), as 뽔(EscapedNameBuffer).</summary>
	internal Worksheet FindWorksheet(TextCursor name)
	{
		return (Worksheet)sheetCollection[name.ToString()];
	}

	/// <summary>Selects sheet (Worksheet.Select): it becomes the active sheet of the workbook's window.</summary>
	internal void SetActiveSheet(Worksheet sheet)
	{
		windowInfo.ActiveSheet = sheet;
	}

	/// <summary>
	/// Once sheets are deleted or hidden, each window's active sheet is again a visible sheet.
	/// </summary>
	internal void EnsureVisibleActiveSheets()
	{
		foreach (WindowInfo window in windowInfos)
		{
			window.EnsureVisibleActiveSheet();
		}
	}

	/// <summary>
	/// Called first by every edit of the sheet structure (copy, move, rename, hide, delete a sheet):
	/// the place where a protected structure refuses it. The workbook holds no structure
	/// protection (IWorkbook has no ProtectStructure), so no edit is refused.
	/// </summary>
	internal void CheckStructureProtection()
	{
	}

	/// <summary>
	/// Opens a copy of cells or sheets out of this workbook (paired with 짯() in a finally): while
	/// it lasts, the set lets formats and other pooled items remember their translated copies
	/// (SharedItem.SetShared).
	/// </summary>
	internal void BeginCopy()
	{
		workbookSet.SetFlag();
	}

	/// <summary>Closes the copy that 쪤() opened: the remembered translations are dropped.</summary>
	internal void EndCopy()
	{
		workbookSet.ProcessPendingItems();
	}

	/// <summary>The sheet between 삾(Worksheet) and 셳(Worksheet), which name lookups pass over.</summary>
	private Worksheet renamingSheet;

	/// <summary>
	/// Called before a sheet of the workbook takes a new name (a rename or a copy); 셳 follows once
	/// it has it. Until then the sheet is out of the lookup by name (뽔(EscapedNameBuffer)), so a
	/// copy's check for its source's name does not find the copy's own first name.
	/// </summary>
	internal void BeginSheetRename(Worksheet sheet)
	{
		renamingSheet = sheet;
	}

	/// <summary>Called once sheet has its new name (see 삾(Worksheet)).</summary>
	internal void EndSheetRename(Worksheet sheet)
	{
		renamingSheet = null;
	}

	/// <summary>Whether the workbook's formulas are written in R1C1 style (the set's reference style).</summary>
	internal bool IsR1C1()
	{
		return workbookSet.GetReferenceStyle() == ReferenceStyle.R1C1;
	}

	/// <summary>
	/// A sheet was hidden, before 톶(): the windows hold only their active sheet, which 톶() moves,
	/// and no selection of several sheets, so nothing more is dropped here.
	/// </summary>
	internal void OnSheetHidden()
	{
	}

	/// <summary>
	/// The workbook is about to change (its sheets copied, deleted or moved): the set's command
	/// manager, if one is attached, is told.
	/// </summary>
	internal void NotifyChanging(WorkbookChangingKind change)
	{
		workbookSet.GetActiveCommandManager()?.OnWorkbookChanging(this, change);
	}

	/// <summary>The workbook was changed by an edit (its sheets, its document properties): told as 뽔(WorkbookChangeKind).</summary>
	internal void NotifyEdited(WorkbookChangeKind change)
	{
		NotifyChanged(change);
	}

	/// <summary>
	/// The workbook has changed, also where a save or a print brings its document properties up to
	/// date: the set's command manager, if one is attached, is told.
	/// </summary>
	internal void NotifyChanged(WorkbookChangeKind change)
	{
		workbookSet.GetActiveCommandManager()?.OnWorkbookChanged(this, change);
	}

	/// <summary>A sheet's settings changed (Worksheet.뽔(SheetChangeKind)); the command manager is told.</summary>
	internal void NotifySheetChanged(Worksheet sheet, SheetChangeKind change)
	{
		workbookSet.ResetUniqueId();
		workbookSet.GetActiveCommandManager()?.OnSheetChanged(sheet, change);
	}

	/// <summary>
	/// A range changed: the set takes a new unique id, so a sheet whose change stamp was reset
	/// takes a new one (Worksheet.cachedHash), as every change below does; the command manager is told.
	/// </summary>
	internal void NotifyRangeChanged(IRange range, RangeChangeKind change)
	{
		workbookSet.ResetUniqueId();
		workbookSet.GetActiveCommandManager()?.OnRangeChanged(range, change);
	}

	internal void NotifyChartChanged(SpreadsheetGear.Charts.IChart chart, ChartChangeKind change)
	{
		workbookSet.ResetUniqueId();
		workbookSet.GetActiveCommandManager()?.OnChartChanged(chart, change);
	}

	internal void NotifyShapeChanged(IShapeList shapes, ShapeChange change)
	{
		workbookSet.ResetUniqueId();
		workbookSet.GetActiveCommandManager()?.OnShapeChanged(shapes, change);
	}

	/// <summary>The value of a cell of sheet changed (Worksheet.OnCellChanged).</summary>
	internal void NotifyValueChanged(Worksheet sheet, int row, int column, bool fireRangeChanged)
	{
		workbookSet.ResetUniqueId();
		workbookSet.GetActiveCommandManager()?.OnValueChanged(sheet, row, column, fireRangeChanged);
	}

	/// <summary>The values of an area of sheet changed (Worksheet.OnAreaChanged).</summary>
	internal void NotifyValueChanged(Worksheet sheet, int row1, int column1, int row2, int column2, bool fireRangeChanged)
	{
		workbookSet.ResetUniqueId();
		workbookSet.GetActiveCommandManager()?.OnValueChanged(sheet, row1, column1, row2, column2, fireRangeChanged);
	}

	/// <summary>A sheet window's state changed (Worksheet.OnActiveCellChanged).</summary>
	internal void NotifyWindowInfoChanged(Worksheet.ActiveCellState window, WindowChangeKind change)
	{
		workbookSet.ResetUniqueId();
		workbookSet.GetActiveCommandManager()?.OnWorksheetWindowInfoChanged(window, change);
	}

	private string GetUniqueSheetName()
	{
		for (int id = 1; ; id++)
		{
			string sheetName = "Sheet" + id;
			if (sheetCollection[sheetName] == null)
			{
				return sheetName;
			}
		}
	}

	/// <summary>
	/// The app-version flags of the file the workbook was read from (0 for a new workbook or
	/// while the package reader has not learnt the version); the worksheet reader gets them too.
	/// </summary>
	internal AppVersionFlags versionFlags;

	internal AppVersionFlags GetVersionFlags()
	{
		return versionFlags;
	}

	/// <summary>
	/// Which Excel versions' features a package being read carries, as the worksheet reader
	/// passes them on (Worksheet.SheetReaders.cs: sheet data from 2007, borders and comments from 2010).
	/// </summary>
	[Flags]
	internal enum AppVersionFlags
	{
		Excel2007 = 1,
		Excel2010 = 2
	}

	/// <summary>
	/// Opens a stream that is neither a binary nor a package workbook as a text file
	/// (WorkbookCollection.OpenWorkbookInternal): its values go to the first worksheet of a new
	/// workbook, which the caller then adds to the set. The text is read in the single-byte code
	/// page the csv writer writes, comma-separated, unless a byte order mark names another
	/// encoding: then it is unicode text (what the UnicodeText writer writes), tab-separated, but
	/// for a file named .csv (a csv saved as UTF-8 carries the mark too).
	/// </summary>
	internal static class CsvLoader
	{
		internal static Workbook Load(꼖 workbookSet, string name, bool displayWaitScreen, System.IO.Stream stream)
		{
			Workbook workbook = new Workbook(workbookSet, name, displayWaitScreen);
			Worksheet sheet = workbook.InsertNewSheet(0, SheetType.Worksheet);
			System.IO.StreamReader text = new System.IO.StreamReader(stream, System.Text.CodePagesEncodingProvider.Instance.GetEncoding(1252));
			text.Peek();
			Worksheet.CsvExporter.Import(sheet, new CsvCharReader(text), name.EndsWith(".csv", StringComparison.OrdinalIgnoreCase) || text.CurrentEncoding.CodePage == 1252 ? ',' : '\t');
			return workbook;
		}
	}

	/// <summary>
	/// Leaves the workbook set; the workbook no longer counts as open.
	/// </summary>
	internal void Close()
	{
		workbookSet.RemoveWorkbook(this);
		isClosed = true;
		if (isOpen)
		{
			isOpen = false;
			openCount--;
		}
	}

	/// <summary>
	/// Whether name is this workbook's full name (useFullName) or its short name; case is ignored.
	/// The set tries full names first, then short names.
	/// </summary>
	internal bool MatchesName(string name, bool useFullName)
	{
		return string.Equals(useFullName ? fullName : this.name, name, StringComparison.OrdinalIgnoreCase);
	}

	internal bool MatchesName(EscapedNameBuffer name, bool useFullName)
	{
		return MatchesName(name.ToString(), useFullName);
	}

	/// <summary>
	/// Whether two workbook names are the same: in the locale without regard to case (ignoreCase),
	/// or exactly.
	/// </summary>
	internal static bool NamesEqual(WorkbookCulture locale, string first, string second, bool ignoreCase)
	{
		return ignoreCase ? locale.NamesEqual(first, second) : WorkbookCulture.EqualsOrdinal(first, second);
	}

	internal bool MatchesName(TextCursor name, bool useFullName)
	{
		return MatchesName(name.ToString(), useFullName);
	}

	/// <summary>The workbook's short name.</summary>
	public string Name => name;

	/// <summary>
	/// Applies a formula update of the set to the formulas of the workbook's calculation chains, to
	/// its defined names and to each sheet's drawings, conditional formats and validations
	/// (Worksheet.ApplyToDrawings).
	/// </summary>
	internal void ApplyFormulaUpdate(FormulaCore.FormulaAdjuster update)
	{
		VisitAll(update);
		GetDefinedNamesInternal().Adjust(update);
		for (int i = 0; i < sheetCount; i++)
		{
			sheets[i].ApplyToDrawings(update);
		}
	}

	/// <summary>Adds up the statistics of every cell column of every sheet (꼖.CollectStatistics).</summary>
	internal void CollectStatistics(ref long stat0, ref long stat1, ref long stat2, ref long stat3, ref long stat4, ref long stat5, ref long stat6, ref long stat7, ref long stat8, ref long stat9, ref long stat10, ref double ratio0, ref double ratio1)
	{
		for (int i = 0; i < sheetCount; i++)
		{
			CellTable sheet = sheets[i];
			for (int k = 0; k < sheet.GetColumnCount(); k++)
			{
				sheet.GetColumn(k).CollectStatistics(ref stat0, ref stat1, ref stat2, ref stat3, ref stat4, ref stat5, ref stat6, ref stat7, ref stat8, ref stat9, ref stat10, ref ratio0, ref ratio1);
			}
		}
	}

	/// <summary>Whether the workbook is saved with the strong (primary) cipher.</summary>
	internal bool UseStrongEncryption { get; set; }

	/// <summary>The password an encrypted workbook was opened with.</summary>
	internal void SetEncryptionPassword(PasswordKey password)
	{
		encryptionPassword = password;
	}

	/// <summary>
	/// The password of a file read with its records encrypted, and whether the strong cipher was
	/// in use (BiffRecordStream.InitDecryption).
	/// </summary>
	internal void SetEncryption(PasswordKey password, bool useStrongEncryption)
	{
		encryptionPassword = password;
		UseStrongEncryption = useStrongEncryption;
	}

	/// <summary>The key data an encrypted package was opened with.</summary>
	internal void SetKeyDataProvider(KeyDataProvider provider)
	{
		keyDataProvider = provider;
	}

	internal bool Date1904 { get; set; }

	/// <summary>How the workbook's drawing objects are shown; a new workbook shows them.</summary>
	internal DisplayDrawingObjects DisplayDrawingObjects { get; set; }

	public IWorkbookSet WorkbookSet => workbookSet;

	IFactory IFactoryChild.Factory => 꼖.GetFactory();

	public string FullName => fullName;

	internal bool IsNewlyCreatedInternal()
	{
		return newlyCreated;
	}

	internal SheetCollection Sheets => sheetCollection;

	ISheets IWorkbook.Sheets => sheetCollection;

	public IWorksheets Worksheets => sheetCollection;

	public IChartSheets ChartSheets => chartSheetCollection;

	/// <summary>The active sheet of the workbook's window.</summary>
	internal ISheet ActiveSheet => windowInfo.ActiveSheet;

	public IIconSets IconSets => iconSets ?? (iconSets = new IconReference.IconSetEntry.IconSetCollection());

	internal int GetSheetCountInternal()
	{
		return sheetCount;
	}

	internal Worksheet GetSheet(int index)
	{
		return sheets[index];
	}

	/// <summary>Whether sheet is one of the workbook's sheets.</summary>
	internal bool ContainsSheet(Worksheet sheet)
	{
		return Array.IndexOf(sheets, sheet, 0, sheetCount) >= 0;
	}

	internal CalcEngine ḥ()
	{
		return workbookSet.calcEngine;
	}

	internal WorkbookCulture GetWorkbookSetCulture()
	{
		return workbookSet.GetLocale();
	}

	/// <summary>
	/// A window of the workbook: its place among the workbook's windows and its active sheet (the
	/// first sheet until one is made active).
	/// </summary>
	internal class WindowInfo : IWorkbookWindowInfo
	{
		private readonly Workbook workbook;

		private readonly int index;

		private int activeSheet;

		internal WindowInfo(Workbook workbook, int index)
		{
			this.workbook = workbook;
			this.index = index;
		}

		public int Index => index;

		/// <summary>The index of the active sheet.</summary>
		internal int GetActiveSheetIndex()
		{
			return activeSheet;
		}

		/// <summary>
		/// Moves the active sheet off a deleted or hidden sheet: to the first visible sheet from its
		/// place on, else to the last visible sheet before it.
		/// </summary>
		internal void EnsureVisibleActiveSheet()
		{
			int count = workbook.sheetCount;
			int start = Math.Min(activeSheet, count - 1);
			for (int i = start; i < count; i++)
			{
				if (workbook.sheets[i].Visible == SheetVisibility.Visible)
				{
					activeSheet = i;
					return;
				}
			}
			for (int i = start - 1; i >= 0; i--)
			{
				if (workbook.sheets[i].Visible == SheetVisibility.Visible)
				{
					activeSheet = i;
					return;
				}
			}
		}

		public ISheet ActiveSheet
		{
			get
			{
				return workbook.sheets[activeSheet];
			}
			set
			{
				activeSheet = value.Index;
			}
		}
	}

	/// <summary>
	/// The sheets of one workbook by index or by name; names match without regard to case.
	/// </summary>
	internal class SheetCollection : ISheets, IWorksheets
	{
		private readonly Workbook workbook;

		internal SheetCollection(Workbook workbook)
		{
			this.workbook = workbook;
		}

		/// <summary>
		/// The sheet as callers of ISheet see it.
		/// </summary>
		internal static ISheet GetSheetInterface(Worksheet sheet)
		{
			return sheet.getSheetImpl();
		}

		public int Count => workbook.sheetCount;

		public ISheet this[int index] => GetSheetInterface(workbook.sheets[index]);

		IWorksheet IWorksheets.this[int index] => workbook.sheets[index];

		/// <summary>A new worksheet right after sheet.</summary>
		public IWorksheet AddAfter(ISheet sheet)
		{
			return workbook.InsertNewSheet(sheet.Index + 1, SheetType.Worksheet);
		}

		internal ISheet this[string name]
		{
			get
			{
				for (int i = 0; i < workbook.sheetCount; i++)
				{
					if (string.Equals(workbook.sheets[i].Name, name, StringComparison.OrdinalIgnoreCase))
					{
						return workbook.sheets[i];
					}
				}
				return null;
			}
		}

		public IEnumerator GetEnumerator()
		{
			ISheet[] snapshot = new ISheet[workbook.sheetCount];
			Array.Copy(workbook.sheets, snapshot, workbook.sheetCount);
			return snapshot.GetEnumerator();
		}
	}

	/// <summary>
	/// The chart sheets of one workbook, in tab order: the sheets of type Chart, as callers of
	/// IChartSheet see them. A new chart sheet goes after the last sheet.
	/// </summary>
	internal class ChartSheetCollection : IChartSheets
	{
		private readonly Workbook workbook;

		internal ChartSheetCollection(Workbook workbook)
		{
			this.workbook = workbook;
		}

		public int Count
		{
			get
			{
				int count = 0;
				for (int i = 0; i < workbook.sheetCount; i++)
				{
					if (((ISheet)workbook.sheets[i]).Type == SheetType.Chart)
					{
						count++;
					}
				}
				return count;
			}
		}

		public IWorkbookSet WorkbookSet => workbook.workbookSet;

		public IChartSheet Add()
		{
			return Insert(workbook.sheetCount);
		}

		public IChartSheet AddAfter(ISheet sheet)
		{
			return Insert(sheet.Index + 1);
		}

		public IChartSheet AddBefore(ISheet sheet)
		{
			return Insert(sheet.Index);
		}

		private IChartSheet Insert(int index)
		{
			return (IChartSheet)workbook.InsertNewSheet(index, SheetType.Chart).getSheetImpl();
		}

		public bool Contains(IChartSheet chartSheet)
		{
			return chartSheet != null && chartSheet.Workbook == workbook;
		}

		public IEnumerator GetEnumerator()
		{
			System.Collections.Generic.List<IChartSheet> chartSheets = new System.Collections.Generic.List<IChartSheet>();
			for (int i = 0; i < workbook.sheetCount; i++)
			{
				if (((ISheet)workbook.sheets[i]).Type == SheetType.Chart)
				{
					chartSheets.Add((IChartSheet)workbook.sheets[i].getSheetImpl());
				}
			}
			return chartSheets.GetEnumerator();
		}
	}
}

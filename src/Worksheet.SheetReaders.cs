/*
 * Reads the XML of a worksheet or chart-sheet part into a Worksheet while a workbook loads, and
 * declares the flag and state enums the sheet uses elsewhere. Each nested reader class holds the
 * current StyleElementReader and the target sheet. The loader calls its ReadElement for each child
 * element or its ReadAttribute for each attribute, and the method dispatches on the local name to
 * a sheet method, a member store or a skip. Some readers keep state across these calls:
 * ColumnsContext tracks the next uncovered column, MergeCellReader the previous merged range,
 * SheetViewsContext the view index, and ProtectionContext and SheetFormatContext collect values
 * for their caller. Names a reader does not recognise go to SkipIgnorable or CheckAttribute
 * instead of to a sheet member.
 */
using System;
using System.Threading;

internal partial class Worksheet : CellTable, SpreadsheetGear.IWorksheet, SpreadsheetGear.ISheet, SpreadsheetGear.IPrintable, SpreadsheetGear.IFactoryChild, SpreadsheetGear.Advanced.Cells.IValues, SpreadsheetGear.IWorksheetWindowInfos, ITabColorOwner, SpreadsheetGear.ITab, IBaseEquatable<Worksheet>, ShapeFactory.ShapeImpl.ShapeCollection.ClientHandle
{
	#region Loading

	private sealed partial class DeferredAction
	{
		/// <summary>
		/// Adds the key's range to Visit and then passes the whole Visit collection to Callback, so
		/// each call sees every range added so far, not only this one. The cast goes through
		/// object, so it compiles for any key type but throws InvalidCastException at run time if
		/// the key is not a BucketRange.
		/// </summary>
		internal void Run(CellKey key)
		{
			BucketRange range = (BucketRange)(object)key;
			this.Visit.Add(range);
			this.Callback(this.Visit);
		}
	}

	/// <summary>
	/// Dispatches the children of a chart sheet's root element. Only the elements a chart sheet
	/// uses are read; customSheetViews, legacyDrawingHF, picture, webPublishItems and extLst are
	/// skipped whole, and unknown names go to SkipIgnorable.
	/// </summary>
	private sealed class ChartSheetContext
	{
		public StyleElementReader element;
		public Worksheet sheet;
		internal void ReadElement()
		{
			switch (this.element.LocalName())
			{
				case "sheetPr":
					this.sheet.readChartSheetPr(this.element);
					break;
				case "sheetViews":
					this.sheet.readChartSheetViews(this.element);
					break;
				case "sheetProtection":
					this.sheet.readChartProtection(this.element);
					break;
				case "customSheetViews":
					this.element.SkipElement();
					break;
				case "pageMargins":
					this.sheet.readPageMargins(this.element);
					break;
				case "pageSetup":
					// Page setup and header/footer go through GetPageSetup, the same calls the
					// worksheet body reader makes, so both sheet kinds share one page setup store.
					this.sheet.GetPageSetup().ReadPageSetup(this.element);
					break;
				case "headerFooter":
					this.sheet.GetPageSetup().ReadHeaderFooter(this.element);
					break;
				case "drawing":
					this.sheet.readDrawing(this.element);
					break;
				case "legacyDrawing":
					this.sheet.readLegacyDrawing(this.element);
					break;
				case "legacyDrawingHF":
					this.element.SkipElement();
					break;
				case "picture":
					this.element.SkipElement();
					break;
				case "webPublishItems":
					this.element.SkipElement();
					break;
				case "extLst":
					this.element.SkipElement();
					break;
				default:
					this.element.SkipIgnorable();
					break;
			}
		}
	}

	/// <summary>
	/// Dispatches each child of a worksheet's root element. The options field holds the file's
	/// app-version bits: Excel2007 is passed to the sheet-data read, and Excel2010 to the
	/// conditionalFormatting and dataValidations reads.
	/// </summary>
	private sealed class BodyElementReader
	{
		public StyleElementReader element;
		public Worksheet sheet;
		public Workbook.AppVersionFlags options;
		internal void ReadElement()
		{
			// The names are distinct, so the order of this chain changes no result, only how many
			// comparisons a name needs before it matches.
			if (element.LocalName() == "sheetPr")
				sheet.readSheetPr(element);
			else if (element.LocalName() == "dimension")
				sheet.readDimension(element);
			else if (element.LocalName() == "sheetViews")
				sheet.readSheetViews(element);
			else if (element.LocalName() == "sheetFormatPr")
				sheet.readSheetFormat(element);
			else if (element.LocalName() == "cols")
				sheet.readColumns(element);
			else if (element.LocalName() == "sheetData")
			{
				// An empty sheetData element calls neither ReadSheetData nor FinishCellLoad, so
				// FinishCellLoad runs only after cell data was actually read.
				if (!element.GetReader().IsEmptyElement)
				{
					// ReadSheetData has to finish before FinishCellLoad is called; the cast
					// reaches the CellTable base-class member.
					sheet.ReadSheetData(element, (options & Workbook.AppVersionFlags.Excel2007) != 0);
					((CellTable)sheet).FinishCellLoad();
				}
			}
			else if (element.LocalName() == "sheetCalcPr")
				element.SkipElement();
			else if (element.LocalName() == "sheetProtection")
				sheet.readProtection(element);
			else if (element.LocalName() == "protectedRanges")
				element.SkipElement();
			else if (element.LocalName() == "scenarios")
				element.SkipElement();
			else if (element.LocalName() == "autoFilter")
			{
				// The autoFilter element is read only while 꼖.isEnabled is set; otherwise it is
				// skipped whole and sheet.autoFilter is left unchanged.
				if (꼖.isEnabled)
					sheet.readAutoFilter(element);
				else
					element.SkipElement();
			}
			else if (element.LocalName() == "sortState")
				element.SkipElement();
			else if (element.LocalName() == "dataConsolidate")
				element.SkipElement();
			else if (element.LocalName() == "customSheetViews")
				element.SkipElement();
			else if (element.LocalName() == "mergeCells")
				sheet.readMergeCells(element);
			else if (element.LocalName() == "phoneticPr")
				element.SkipElement();
			else if (element.LocalName() == "conditionalFormatting")
				sheet.borderResolver.ReadRule(element, (options & Workbook.AppVersionFlags.Excel2010) != 0);
			else if (element.LocalName() == "dataValidations")
				sheet.comments.ReadXml(element, (options & Workbook.AppVersionFlags.Excel2010) != 0);
			else if (element.LocalName() == "hyperlinks")
				sheet.cellRules.Load(element);
			else if (element.LocalName() == "printOptions")
				sheet.GetPageSetup().ReadPrintOptions(element);
			else if (element.LocalName() == "pageMargins")
				sheet.readPageMargins(element);
			else if (element.LocalName() == "pageSetup")
				sheet.GetPageSetup().ReadPageSetup(element);
			else if (element.LocalName() == "headerFooter")
				sheet.GetPageSetup().ReadHeaderFooter(element);
			else if (element.LocalName() == "rowBreaks")
				sheet.horizontalBreaks.ReadXml(element, true);
			else if (element.LocalName() == "colBreaks")
				sheet.dataValidations.ReadXml(element, false);
			else if (element.LocalName() == "customProperties")
				element.SkipElement();
			else if (element.LocalName() == "cellWatches")
				element.SkipElement();
			else if (element.LocalName() == "ignoredErrors")
				element.SkipElement();
			else if (element.LocalName() == "smartTags")
				element.SkipElement();
			else if (element.LocalName() == "drawing")
				sheet.readDrawing(element);
			else if (element.LocalName() == "legacyDrawing")
				sheet.readLegacyDrawing(element);
			else if (element.LocalName() == "legacyDrawingHF")
				sheet.readLegacyDrawingHF(element);
			else if (element.LocalName() == "picture")
				element.SkipElement();
			else if (element.LocalName() == "oleObjects")
				element.SkipElement();
			else if (element.LocalName() == "controls")
			{
				if (sheet.ckb.ReadObjects)
				{
					// The sheet is pushed as the shape registry before ReadControls, so the
					// controls read from this element register with this sheet.
					element.GetPackage().PushShapeRegistry(sheet);
					ShapeFactory.ShapeImpl.ShapeCollection.ControlReaders.ReadControls(element);
				}
			}
			else if (element.LocalName() == "webPublishItems")
				element.SkipElement();
			else if (element.LocalName() == "tableParts")
				element.SkipElement();
			else if (element.LocalName() == "extLst")
				sheet.readExtList(element);
			else if (element.LocalName() == "AlternateContent")
				element.ReadChildren(OpenXmlPackage.MarkupCompatibilityNamespace, delegate
				{
					// Inside AlternateContent only the Choice branch is read, and within it only a
					// controls element in the spreadsheet namespace; every other child, Fallback
					// included, is skipped whole.
					if (element.LocalName() == "Choice")
						element.ReadChildren(OpenXmlPackage.SpreadsheetNamespace, delegate
						{
							if (element.LocalName() == "controls")
							{
								if (sheet.ckb.ReadObjects)
								{
									element.GetPackage().PushShapeRegistry(sheet);
									ShapeFactory.ShapeImpl.ShapeCollection.ControlReaders.ReadControls(element);
								}
								else
									element.SkipElement();
							}
							else
								element.SkipElement();
						});
					else
						element.SkipElement();
				});
			else
				element.SkipIgnorable();
		}
	}

	/// <summary>
	/// Reads the ext children of a worksheet's extLst. Of all extensions, only the
	/// conditional-formatting one is read into the sheet.
	/// </summary>
	private sealed class ExtListReader
	{
		public StyleElementReader element;
		public Worksheet sheet;
		internal void ReadElement()
		{
			// A new ExtensionUriReader is created for each child, so its state never carries over
			// from one ext element to the next.
			ExtensionUriReader uriReader = new ExtensionUriReader();
			uriReader.owner = this;
			if (element.LocalName() == "ext")
			{
				uriReader.state = ExtensionState.None;
				element.ForEachAttribute(uriReader.ReadAttribute);
				// ForEachAttribute runs first and sets state from the uri attribute, so the
				// decision to read or skip the children is made before any child is visited.
				// Matching children are read in the X14 namespace.
				if (uriReader.state == ExtensionState.ConditionalFormattings)
					element.ReadChildren(OpenXmlPackage.X14Namespace, delegate
					{
						if (element.LocalName() == "conditionalFormattings")
							sheet.borderResolver.ReadConditionalFormatting(element);
						else
							((XmlPartReader)element).SkipIgnorable();
					});
				else
					element.SkipElement();
			}
			else
				element.SkipIgnorable();
		}
	}

	/// <summary>
	/// Sets state to ConditionalFormattings when the uri attribute equals the fixed value; any
	/// other uri goes to CheckAttribute and leaves state as it was.
	/// </summary>
	private sealed class ExtensionUriReader
	{
		public ExtensionState state;
		public ExtListReader owner;
		internal void ReadAttribute()
		{
			if (this.owner.element.CurrentLocalName() == "uri")
			{
				if ((this.owner.element as XmlPartReader).GetValue() == "{78C0D931-6437-407d-A8EE-F0AAD7539E65}")
					state = ExtensionState.ConditionalFormattings;
				else
					this.owner.element.CheckAttribute();
			}
			else
				(this.owner.element as XmlPartReader).CheckAttribute();
		}
	}

	/// <summary>
	/// Reads the attributes and children of sheetPr for a chart sheet. The published attribute is
	/// accepted silently, and codeName is stored only when sheet.ckb.ReadVBA is true.
	/// </summary>
	private sealed class SheetPrTabContext
	{
		public StyleElementReader element;
		public Worksheet sheet;
		internal void ReadAttribute()
		{
			string a = element.CurrentLocalName();
			if (a != "published")
			{
				if (a == "codeName")
				{
					if (sheet.ckb.ReadVBA)
						sheet.codeName.SetText((element as XmlPartReader).GetValue());
				}
				else
					(element as XmlPartReader).CheckAttribute();
			}
		}
		/// <summary>
		/// Of the children, only tabColor is stored; everything else goes to SkipIgnorable.
		/// </summary>
		internal void ReadElement()
		{
			if (element.LocalName() == "tabColor")
				sheet.tabColor = element.ReadColor(false, false);
			else
				(element as XmlPartReader).SkipIgnorable();
		}
	}

	/// <summary>
	/// Reads the attributes and children of sheetPr for a worksheet. syncHorizontal, syncVertical,
	/// syncRef, published, filterMode and enableFormatConditionsCalculation are accepted without
	/// storing anything, and unknown names go to CheckAttribute.
	/// </summary>
	private sealed class OutlinePrContext
	{
		public StyleElementReader element;
		public Worksheet sheet;
		internal void ReadAttribute()
		{
			switch (element.CurrentLocalName())
			{
				case "transitionEvaluation":
					sheet.isRightToLeft = (element as XmlPartReader).ReadBoolean();
					break;
				case "transitionEntry":
					sheet.showFormulas = (element as XmlPartReader).ReadBoolean();
					break;
				case "codeName":
					if (sheet.ckb.ReadVBA)
						sheet.codeName.SetText((element as XmlPartReader).GetValue());
					break;
				case "syncHorizontal":
					break;
				case "syncVertical":
					break;
				case "syncRef":
					break;
				case "published":
					break;
				case "filterMode":
					break;
				case "enableFormatConditionsCalculation":
					break;
				default:
					(element as XmlPartReader).CheckAttribute();
					break;
			}
		}
		/// <summary>
		/// The outlinePr and pageSetUpPr children are handed to sheet methods that run their own
		/// attribute readers.
		/// </summary>
		internal void ReadElement()
		{
			if (element.LocalName() == "tabColor")
				sheet.tabColor = element.ReadColor(false, false);
			else if (element.LocalName() == "outlinePr")
				sheet.readOutlinePr(element);
			else if (element.LocalName() == "pageSetUpPr")
				sheet.readPageSetUpPr(element);
			else
				(element as XmlPartReader).SkipIgnorable();
		}
	}

	/// <summary>
	/// Reads the pageSetUpPr attributes. autoPageBreaks goes to sheet.autoCalc and fitToPage goes
	/// to the page setup's FitToPagesEnabled.
	/// </summary>
	private sealed class PageSetUpPrReader
	{
		public StyleElementReader element;
		public Worksheet sheet;
		internal void ReadAttribute()
		{
			switch (element.CurrentLocalName())
			{
				case "autoPageBreaks":
					this.sheet.autoCalc = (element as XmlPartReader).ReadBoolean();
					break;
				case "fitToPage":
					this.sheet.GetPageSetup().FitToPagesEnabled = (element as XmlPartReader).ReadBoolean();
					break;
				default:
					(element as XmlPartReader).CheckAttribute();
					break;
			}
		}
	}

	/// <summary>
	/// Reads the outlinePr attributes into sheet.dirtyState and sets whether the active selection
	/// displays outline symbols.
	/// </summary>
	private sealed class OutlinePrReader
	{
		public StyleElementReader element;
		public Worksheet sheet;
		internal void ReadAttribute()
		{
			switch (element.CurrentLocalName())
			{
				case "applyStyles":
					this.sheet.dirtyState.Expanded = (element as XmlPartReader).ReadBoolean();
					break;
				case "summaryBelow":
					this.sheet.dirtyState.SummaryBelow = (element as XmlPartReader).ReadBoolean();
					break;
				case "summaryRight":
					this.sheet.dirtyState.ApplyStyles = (element as XmlPartReader).ReadBoolean();
					break;
				case "showOutlineSymbols":
					this.sheet.activeSelection.SetDisplayOutline((element as XmlPartReader).ReadBoolean());
					break;
				default:
					(element as XmlPartReader).CheckAttribute();
					break;
			}
		}
	}

	/// <summary>
	/// Collects a sheetProtection element. The password hash, algorithm name, hash, salt, spin
	/// count and the two select flags are kept in these fields for the caller; every other
	/// attribute goes straight to the sheet or its protection object.
	/// </summary>
	private sealed class ProtectionContext
	{
		public StyleElementReader element;
		public ushort passwordHash;
		public Worksheet sheet;
		public string algorithmName;
		public byte[] hashValue;
		public byte[] saltValue;
		public uint spinCount;
		public bool selectLockedCells;
		public bool selectUnlockedCells;
		internal void ReadAttribute()
		{
			switch (this.element.CurrentLocalName())
			{
				case "password":
					// The attribute holds the legacy 16-bit password hash in hex.
					this.passwordHash = StyleElementReader.ParseHexUInt16((this.element as XmlPartReader).GetValue());
					break;
				case "content":
				// Both content and sheet set ProtectContents; if both attributes are present, the
				// one read last wins.
				case "sheet":
					this.sheet.SetProtectContents((this.element as XmlPartReader).ReadBoolean());
					break;
				case "algorithmName":
					this.algorithmName = this.element.GetValue();
					break;
				case "hashValue":
					// Convert.FromBase64String throws FormatException if the attribute is not
					// valid base64.
					this.hashValue = System.Convert.FromBase64String((this.element as XmlPartReader).GetValue());
					break;
				case "saltValue":
					this.saltValue = System.Convert.FromBase64String((this.element as XmlPartReader).GetValue());
					break;
				case "spinCount":
					this.spinCount = (this.element as XmlPartReader).ReadUInt();
					break;
				// Each of these permission attributes is negated before it reaches its Allow
				// setter, so true in the file clears the permission. For example, formatCells="1"
				// calls SetAllowFormattingCells(false).
				case "formatCells":
					this.sheet.getProtection().SetAllowFormattingCells(!(this.element as XmlPartReader).ReadBoolean());
					break;
				case "formatColumns":
					this.sheet.getProtection().SetAllowFormattingColumns(!(this.element as XmlPartReader).ReadBoolean());
					break;
				case "formatRows":
					this.sheet.getProtection().SetAllowFormattingRows(!(this.element as XmlPartReader).ReadBoolean());
					break;
				case "insertColumns":
					this.sheet.getProtection().SetAllowInsertingColumns(!(this.element as XmlPartReader).ReadBoolean());
					break;
				case "insertRows":
					this.sheet.getProtection().SetAllowInsertingRows(!(this.element as XmlPartReader).ReadBoolean());
					break;
				case "insertHyperlinks":
					this.sheet.getProtection().SetAllowInsertingHyperlinks(!(this.element as XmlPartReader).ReadBoolean());
					break;
				case "deleteColumns":
					this.sheet.getProtection().SetAllowDeletingColumns(!(this.element as XmlPartReader).ReadBoolean());
					break;
				case "deleteRows":
					this.sheet.getProtection().SetAllowDeletingRows(!(this.element as XmlPartReader).ReadBoolean());
					break;
				case "sort":
					this.sheet.getProtection().SetAllowSorting(!(this.element as XmlPartReader).ReadBoolean());
					break;
				case "autoFilter":
					this.sheet.getProtection().SetAllowFiltering(!(this.element as XmlPartReader).ReadBoolean());
					break;
				case "pivotTables":
					this.sheet.getProtection().SetAllowUsingPivotTables(!(this.element as XmlPartReader).ReadBoolean());
					break;
				// Both select flags are also stored negated, so selectLockedCells="1" leaves this
				// field false.
				case "selectLockedCells":
					this.selectLockedCells = !(this.element as XmlPartReader).ReadBoolean();
					break;
				case "selectUnlockedCells":
					this.selectUnlockedCells = !(this.element as XmlPartReader).ReadBoolean();
					break;
				case "objects":
					this.sheet.SetProtectDrawingObjects((this.element as XmlPartReader).ReadBoolean());
					break;
				case "scenarios":
					this.sheet.SetProtectScenarios((this.element as XmlPartReader).ReadBoolean());
					break;
				default:
					(this.element as XmlPartReader).CheckAttribute();
					break;
			}
		}
	}

	/// <summary>
	/// Reads an autoFilter element. The ref attribute replaces sheet.autoFilter with a new
	/// AutoFilterImpl for that range.
	/// </summary>
	private sealed class AutoFilterReader
	{
		public StyleElementReader element;
		public Worksheet sheet;
		internal void ReadAttribute()
		{
			if (element.CurrentLocalName() == "ref")
			{
				GridRect range;
				element.ReadRange(out range);
				sheet.autoFilter = new AutoFilterImpl(sheet, range);
			}
			else
				(element as XmlPartReader).CheckAttribute();
		}
		/// <summary>
		/// filterColumn children go to sheet.autoFilter, so the ref attribute must have been read
		/// first; without it, the calls reach whatever autoFilter the sheet already had.
		/// </summary>
		internal void ReadElement()
		{
			if (element.LocalName() == "filterColumn")
				sheet.autoFilter.ReadFilterColumn(element);
			else if (element.LocalName() == "sortState")
				element.SkipElement();
			else if (element.LocalName() == "extLst")
				element.SkipElement();
			else
				(element as XmlPartReader).SkipIgnorable();
		}
	}

	/// <summary>
	/// Sets each page margin found in the element from a double, in inches; margins not present
	/// keep their current page setup values.
	/// </summary>
	private sealed class PageMarginsContext
	{
		public StyleElementReader element;
		public Worksheet sheet;
		internal void ReadAttribute()
		{
			string a = element.CurrentLocalName();
			if (a == "left")
				this.sheet.GetPageSetup().LeftMarginInches = (element as XmlPartReader).ReadDouble();
			else if (a == "right")
				this.sheet.GetPageSetup().RightMarginInches = (element as XmlPartReader).ReadDouble();
			else if (a == "top")
				this.sheet.GetPageSetup().TopMarginInches = (element as XmlPartReader).ReadDouble();
			else if (a == "bottom")
				this.sheet.GetPageSetup().BottomMarginInches = (element as XmlPartReader).ReadDouble();
			else if (a == "header")
				this.sheet.GetPageSetup().HeaderMarginInches = (element as XmlPartReader).ReadDouble();
			else if (a == "footer")
				this.sheet.GetPageSetup().FooterMarginInches = (element as XmlPartReader).ReadDouble();
			else
				(element as XmlPartReader).CheckAttribute();
		}
	}

	/// <summary>
	/// Reads the id attribute as a relationship id. When sheet.ckb.ReadObjects is true, it opens
	/// the related part and reads its drawing into GetChartDrawing, with the sheet pushed as shape
	/// registry first. The using block disposes the related reader when the read ends.
	/// </summary>
	private sealed class ColsContext
	{
		public StyleElementReader element;
		public Worksheet sheet;
		internal void ReadAttribute()
		{
			if (element.CurrentLocalName() == "id")
			{
				string relationshipId = (this.element as XmlPartReader).GetValue();
				if (this.sheet.ckb.ReadObjects)
				{
					StyleElementReader part = this.element.OpenRelatedReader(relationshipId);
					using (part)
					{
						part.GetPackage().PushShapeRegistry(this.sheet);
						ShapeFactory.ShapeImpl.ShapeCollection.ControlReaders.ReadDrawing(this.sheet.GetChartDrawing(), part);
					}
				}
			}
			else
				(this.element as XmlPartReader).CheckAttribute();
		}
	}

	/// <summary>
	/// Reads the id attribute as a relationship id. When objects are read, it loads the related
	/// drawing part through ShapeLayoutSerializer into GetChartDrawing, with the sheet pushed as
	/// shape registry first.
	/// </summary>
	private sealed class DrawingContext
	{
		public StyleElementReader element;
		public Worksheet sheet;
		internal void ReadAttribute()
		{
			if (element.CurrentLocalName() == "id")
			{
				string a = (this.element as XmlPartReader).GetValue();
				if (this.sheet.ckb.ReadObjects)
				{
					DrawingPartReader part = this.element.OpenRelatedPart(a);
					using (part)
					{
						part.GetPackage().PushShapeRegistry(this.sheet);
						ShapeFactory.ShapeImpl.ShapeCollection.ShapeLayoutSerializer.Read(this.sheet.GetChartDrawing(), part);
					}
					// The comments part is read only when objects are read, after the VML shapes
					// have given the comment count.
					this.sheet.readComments(element);
				}
			}
			else
				(element as XmlPartReader).CheckAttribute();
		}
	}

	/// <summary>
	/// Loads the drawing part named by the id attribute into the sheet's GetChartManager
	/// collection. Unlike the readers above, it does not check ReadObjects.
	/// </summary>
	private sealed class ControlReader
	{
		public StyleElementReader element;
		public Worksheet sheet;
		internal void ReadAttribute()
		{
			if (element.CurrentLocalName() == "id")
			{
				string relationshipId = (this.element as XmlPartReader).GetValue();
				DrawingPartReader part = this.element.OpenRelatedPart(relationshipId);
				using (part)
				{
					ShapeFactory.ShapeImpl.ShapeCollection shapes = this.sheet.GetChartManager();
					// The collection's owner is pushed before Read and popped after it, so the
					// registry is back to its earlier depth once Read returns.
					part.GetPackage().PushShapeRegistry(shapes.GetOwner());
					ShapeFactory.ShapeImpl.ShapeCollection.ShapeLayoutSerializer.Read(shapes, part);
					part.GetPackage().PopShapeRegistry(shapes.GetOwner());
				}
			}
			else
				(element as XmlPartReader).CheckAttribute();
		}
	}

	/// <summary>
	/// Hands each sheetView element to the next listener in order, counted by viewIndex.
	/// </summary>
	private sealed class SheetViewsContext
	{
		public StyleElementReader element;
		public int viewIndex;
		public Worksheet sheet;
		internal void ReadElement()
		{
			string a = element.LocalName();
			if (a == "sheetView")
			{
				// viewIndex advances only when a listener exists. sheetView elements beyond the
				// listener count are not passed to any listener.
				if (this.viewIndex < this.sheet.listeners.GetCount())
				{
					this.sheet.listeners.GetItem(this.viewIndex++).ReadSheetView(element);
				}
			}
			else if (a == "extLst")
				element.SkipElement();
			else
				(element as XmlPartReader).SkipIgnorable();
		}
	}

	/// <summary>
	/// Reads the sheetFormatPr attributes. Default column and row flags are collected in
	/// defaultColumnFlags and defaultRowFlags for the caller, while widths and heights go straight
	/// to the sheet.
	/// </summary>
	private sealed class SheetFormatContext
	{
		public StyleElementReader element;
		public bool hasDefaultColWidth;
		public Worksheet sheet;
		public ColumnFlags defaultColumnFlags;
		public RowFlags defaultRowFlags;
		internal void ReadAttribute()
		{
			switch (element.CurrentLocalName())
			{
				case "baseColWidth":
					// A non-zero defaultColWidth takes priority in either order: read first, it
					// sets hasDefaultColWidth and this attribute is ignored; read second, it
					// overwrites the value set here.
					if (this.hasDefaultColWidth)
						break;
					// Example: baseColWidth 8 gives (8 + 1.42578125) * 256 = 2048 + 365 = 2413.
					this.sheet.columnWidths.SetDefault((int)Math.Round((((XmlPartReader)this.element).ReadDouble() + 1.42578125) * 256.0));
					this.sheet.hasCustomColumnWidth = true;
					break;
				case "defaultColWidth":
					// Example: 9.140625 gives 2340. A width that rounds to 0, including any value
					// below about 0.002, marks the default columns hidden and leaves the stored
					// default width as it was.
					int a = (int)Math.Round(((XmlPartReader)this.element).ReadDouble() * 256.0);
					if (a == 0)
						this.defaultColumnFlags |= ColumnFlags.Hidden;
					else
					{
						this.sheet.columnWidths.SetDefault(a);
						this.sheet.hasCustomColumnWidth = true;
						this.hasDefaultColWidth = true;
					}
					break;
				case "defaultRowHeight":
					// The height is stored in twentieths: 15 becomes 300. A height of 0 marks the
					// default rows hidden instead of setting a height.
					int b = (int)Math.Round(((XmlPartReader)this.element).ReadDouble() * 20.0);
					if (b == 0)
						this.defaultRowFlags |= RowFlags.Hidden;
					else
						this.sheet.columnHeights.SetDefault(b);
					break;
				case "customHeight":
					if (!((XmlPartReader)this.element).ReadBoolean())
						break;
					this.defaultRowFlags |= RowFlags.CustomHeight;
					break;
				case "zeroHeight":
					if (!((XmlPartReader)this.element).ReadBoolean())
						break;
					this.defaultRowFlags |= RowFlags.Hidden;
					break;
				case "thickTop":
					if (!((XmlPartReader)this.element).ReadBoolean())
						break;
					this.defaultRowFlags |= RowFlags.ThickTop;
					break;
				case "thickBottom":
					if (!((XmlPartReader)this.element).ReadBoolean())
						break;
					this.defaultRowFlags |= RowFlags.ThickBottom;
					break;
				// The level is range-checked to 0..7, and the sheet is marked as having row
				// outline changes.
				case "outlineLevelRow":
					((XmlPartReader)this.element).ReadInt(0, 7);
					this.sheet.dirtyState.MarkRowsChanged(true);
					break;
				case "outlineLevelCol":
					((XmlPartReader)this.element).ReadInt(0, 7);
					this.sheet.dirtyState.MarkColumnsChanged(true);
					break;
				default:
					(element as XmlPartReader).CheckAttribute();
					break;
			}
		}
	}

	/// <summary>
	/// Applies each col element to the sheet's column stores. nextColumn holds the first column
	/// index not yet covered by a col element, so a gap between col elements is reset to the
	/// default style.
	/// </summary>
	private sealed class ColumnsContext
	{
		public StyleElementReader element;
		public Worksheet sheet;
		public int nextColumn;
		internal void ReadElement()
		{
			if (element.LocalName() == "col")
			{
				// A new ColumnReader is created for each col element. The -1 values mark min, max
				// and width as not yet read, and style 0 is used when the element has no style
				// attribute.
				ColumnReader column = new ColumnReader();
				column.owner = this;
				column.minIndex = -1;
				column.maxIndex = -1;
				column.width = -1;
				column.flags = (ColumnFlags)0;
				column.styleIndex = 0;
				element.ForEachAttribute(column.ReadAttribute);
				関.梃(column.minIndex, column.maxIndex);
				// A width of 0 hides the column and is reset to -1, so no width range is written
				// for it.
				if (column.width == 0)
				{
					column.flags |= ColumnFlags.Hidden;
					column.width = -1;
				}
				CellFormat style = element.GetPackage().StyleTables.CellFormatList[column.styleIndex];
				// Example: if the previous col ended at index 2, nextColumn is 3, and a col with
				// min="6" (index 5) resets columns 3..4 to the default style.
				if (column.minIndex > this.nextColumn)
					this.sheet.columnStyles.SetRange(this.nextColumn, column.minIndex - 1, this.sheet.columnStyles.GetDefault());
				// A max index of 16383 (max="16384") makes this style the column default instead
				// of a range.
				if (column.maxIndex == 16383)
					this.sheet.columnStyles.SetDefault(style);
				else
					this.sheet.columnStyles.SetRange(column.minIndex, column.maxIndex, style);
				// Widths equal to the default are not stored as a range, and flags equal to the
				// default flags are not stored either, which keeps the range stores small.
				if ((column.width > 0) && (column.width != this.sheet.columnWidths.GetDefault()))
					this.sheet.columnWidths.SetRange(column.minIndex, column.maxIndex, column.width);
				if ((int)column.flags != this.sheet.columnFlags.GetDefault())
					this.sheet.columnFlags.SetRange(column.minIndex, column.maxIndex, (int)column.flags);
				this.nextColumn = column.maxIndex + 1;
			}
			else
				((XmlPartReader)element).SkipIgnorable();
		}
	}

	/// <summary>
	/// Holds the attributes of one col element for ColumnsContext, with min and max converted to
	/// zero-based indexes and flags built up bit by bit.
	/// </summary>
	private sealed class ColumnReader
	{
		public int minIndex;
		public int maxIndex;
		public int width;
		public int styleIndex;
		public ColumnFlags flags;
		public Worksheet.ColumnsContext owner;
		internal void ReadAttribute()
		{
			switch (this.owner.element.CurrentLocalName())
			{
				case "min":
					// The 1-based min is made zero-based: min="1" becomes 0.
					minIndex = ((XmlPartReader)this.owner.element).ReadInt() - 1;
					break;
				case "max":
					this.maxIndex = ((XmlPartReader)this.owner.element).ReadInt() - 1;
					break;
				case "width":
					// The width is capped at 255 before scaling: 10 gives 2560, and 300 is read as
					// 255, giving 65280.
					this.width = (int)Math.Round(Math.Min(((XmlPartReader)this.owner.element).ReadDouble(), 255.0) * 256.0);
					break;
				case "style":
					this.styleIndex = ((XmlPartReader)this.owner.element).ReadInt();
					break;
				case "hidden":
					if (!((XmlPartReader)this.owner.element).ReadBoolean())
						break;
					this.flags |= ColumnFlags.Hidden;
					break;
				case "bestFit":
					if (!((XmlPartReader)this.owner.element).ReadBoolean())
						break;
					this.flags |= ColumnFlags.BestFit;
					break;
				case "customWidth":
					if (!((XmlPartReader)this.owner.element).ReadBoolean())
						break;
					this.flags |= ColumnFlags.CustomWidth;
					break;
				case "phonetic":
					if (!((XmlPartReader)this.owner.element).ReadBoolean())
						break;
					this.flags |= ColumnFlags.Phonetic;
					break;
				case "outlineLevel":
					// The outline level, checked to 0..7, is ORed into the low three bits covered
					// by OutlineLevelMask; a level of 2 sets bit value 2.
					this.flags = (ColumnFlags)((ushort)this.flags | (ushort)((XmlPartReader)this.owner.element).ReadInt(0, 7));
					this.owner.sheet.dirtyState.MarkColumnsChanged(true);
					break;
				case "collapsed":
					if (!((XmlPartReader)this.owner.element).ReadBoolean())
						break;
					this.flags |= ColumnFlags.Collapsed;
					break;
				default:
					(this.owner.element as XmlPartReader).CheckAttribute();
					break;
			}
		}
	}

	/// <summary>
	/// Appends each mergeCell range to sheet.cellStore in document order. lastRange and
	/// overlapFound carry over from call to call, so one reader instance has to serve the whole
	/// mergeCells element.
	/// </summary>
	private sealed class MergeCellReader
	{
		public StyleElementReader element;
		public Worksheet sheet;
		public GridRect lastRange;
		public bool overlapFound;
		internal void ReadElement()
		{
			if (element.LocalName() == "mergeCell")
			{
				// The reader is moved onto the ref attribute to parse it, then back to the element
				// so SkipElement can finish it.
				element.GetReader().MoveToAttribute("ref");
				GridRect range;
				element.ReadRange(out range);
				element.GetReader().MoveToElement();
				// Ranges are appended unsorted; a range that sorts before the previous one marks the
				// store for one sort after the last mergeCell (readMergeCells).
				if ((this.sheet.cellStore.GetCount() != 0) && (this.lastRange.CompareTo(ref range) > 0))
					this.overlapFound = true;
				this.sheet.cellStore.Append(range);
				this.lastRange = range;
				element.SkipElement();
			}
			else
				(element as XmlPartReader).SkipIgnorable();
		}
	}

	#endregion // Loading

		#region detail

		/// <summary>
		/// Kinds of copy: none, a single cell or a merged area.
		/// </summary>
		internal enum CopyFlags
	{
		None,
		Single,
		Merged
	}

		/// <summary>
		/// The options of a range copy, one bit per CopyRange flag parameter, in its order.
		/// </summary>
		[Flags]
		internal enum ItemFlags
	{
		Formats = 1,
		PasteFormats = 2,
		MergeFormats = 4,
		AdjustFormulas = 8,
		Values = 16,
		SkipBlanks = 32,
		Transpose = 64,
		MoveCells = 128,
		ContextOption = 256,
		CopyComments = 512,
		CopyShapes = 1024,
		SkipCellStore = 2048,
		SkipConditionalFormats = 4096
	}

		/// <summary>
		/// Display applies the number format of a matching conditional format; Formatted and
		/// Clipboard are the same mode.
		/// </summary>
		[Flags]
		internal enum DisplayMode
	{
		None = 0,
		Display = 1,
		Formatted = Display,
		Clipboard = Display
	}

		/// <summary>
		/// How a cell's formula is stored: plain, array, data table or shared.
		/// </summary>
		private enum FormulaKind
	{
		Normal,
		Array,
		DataTable,
		Shared
	}

		/// <summary>
		/// Bits that can be combined on one formula cell; for example, HasFormula together with
		/// SharedIndex gives 129.
		/// </summary>
		[Flags]
		private enum FormulaFlags
	{
		None = 0,
		HasFormula = 1,
		AlwaysCalculateArray = 2,
		DataTable2D = 4,
		DataTableRow = 8,
		Deleted1 = 16,
		Deleted2 = 32,
		CalculateCell = 64,
		SharedIndex = 128,
		DynamicArray = 256
	}

		/// <summary>
		/// The kind of value a cell holds.
		/// </summary>
		private enum CellState
	{
		Zero,
		Number,
		SharedString,
		Boolean,
		Error,
		String,
		InlineString
	}

		/// <summary>
		/// Per-column state while cells are written: LastSharedRow ends the open shared-formula
		/// block, whose anchor cell (or index) is AnchorRow/AnchorColumn; SegmentHint speeds the cursor.
		/// </summary>
		private struct CellPosition
	{
		internal int AnchorRow;
		internal int LastSharedRow;
		internal int SegmentHint;
		internal short AnchorColumn;
	}

		/// <summary>
		/// Fit-to-page directions as bits; fitting both ways is FitWidth | FitHeight = 3.
		/// </summary>
		[Flags]
		private enum PageLayout
	{
		FitWidth = 1,
		FitHeight = 2
	}

		/// <summary>
		/// The value kind used to choose a cell's alignment, with EmptyText kept separate from
		/// Text.
		/// </summary>
		internal enum CellAlignmentKind
	{
		None,
		Number,
		Text,
		Logical,
		Error,
		EmptyText
	}

		/// <summary>
		/// The low three bits hold the outline level, 0..7, and each higher bit is one flag; All =
		/// 255 covers every bit through Phonetic.
		/// </summary>
		[Flags]
		internal enum ColumnFlags : ushort
	{
		OutlineLevelMask = 7,
		Hidden = 8,
		Collapsed = 16,
		CustomWidth = 32,
		BestFit = 64,
		Phonetic = 128,
		All = 255
	}

		/// <summary>
		/// Same layout as ColumnFlags for rows, with CustomFormat added at 256, so All = 511.
		/// </summary>
		[Flags]
		internal enum RowFlags : ushort
	{
		OutlineLevelMask = 7,
		Hidden = 8,
		Collapsed = 16,
		CustomHeight = 32,
		ThickTop = 64,
		ThickBottom = 128,
		CustomFormat = 256,
		All = 511
	}

		/// <summary>
		/// Tells ExtListReader what to do with an ext element; only None and ConditionalFormattings
		/// are assigned in this file.
		/// </summary>
		internal enum ExtensionState
	{
		None,
		ConditionalFormattings,
		Other
	}

		#endregion // detail
}

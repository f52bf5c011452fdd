/*
 * Fills ShapeFactory's static tables, which map numeric shape codes to a ShapeType, an
 * AutoShapeType, a preset geometry name and an optional display name. It also holds the part of
 * ShapeImpl that answers type and publishing questions for one shape. A shape's kind comes from
 * its ObjRecord when it has one, and otherwise from its shape code. CanPublish and
 * IsPublishableControl combine that kind with the shape code, the picture property and the
 * anchors. LoadPicture reads an image part from an OpenXmlPackage into the workbook's shared blip
 * store. It caches each blip per part URI in the package, so shapes that point at the same part
 * share one blip.
 */
using System;
using System.IO;
using System.Collections.Generic;

using SpreadsheetGear;
using SpreadsheetGear.Shapes;
using SpreadsheetGear.Charts;

internal partial class ShapeFactory : IDrawingNode
{
	/// <summary>
	/// Creates every table before the first Register call. PresetGeometryNames, ShapeTypes,
	/// AutoShapeTypes and DisplayNames all have the length ShapeCodeCount, while AutoShapeCodes has
	/// a fixed length of its own.
	/// </summary>
	static ShapeFactory()
	{
		DefaultOptionData = new byte[] { 13, 0, 0, 8, 12, 0, 0, 8, 23, 0, 0, 8, 247, 0, 0, 16 };
		DefaultRecordB = new byte[] { 255, 255, 0, 0, 0, 0, 255, 0, 128, 128, 128, 0, 247, 0, 0, 16 };
		ShapeTypes = new ShapeType[ShapeCodeCount];
		AutoShapeTypes = new AutoShapeType[ShapeCodeCount];
		PresetGeometryNames = new string[ShapeCodeCount];
		DisplayNames = new string[ShapeCodeCount];
		NameToId = new Dictionary<string, byte>(ShapeCodeCount);
		AutoShapeCodes = new ShapeCode[138];
		// Holds 31 ShapeType entries in a fixed order. Most are AutoShape or FormControl, and
		// Group, Line, Chart, TextBox, Picture and Comment each appear exactly once.
		ObjTypeShapes = new ShapeType[]
		{
			ShapeType.Group, ShapeType.Line, ShapeType.AutoShape, ShapeType.AutoShape, ShapeType.AutoShape,
			ShapeType.Chart, ShapeType.TextBox, ShapeType.FormControl, ShapeType.Picture, ShapeType.AutoShape,
			ShapeType.AutoShape, ShapeType.FormControl, ShapeType.FormControl, ShapeType.FormControl, ShapeType.FormControl,
			ShapeType.FormControl, ShapeType.FormControl, ShapeType.FormControl, ShapeType.FormControl, ShapeType.FormControl,
			ShapeType.FormControl, ShapeType.AutoShape, ShapeType.AutoShape, ShapeType.AutoShape, ShapeType.AutoShape,
			ShapeType.Comment, ShapeType.AutoShape, ShapeType.AutoShape, ShapeType.AutoShape, ShapeType.AutoShape,
			ShapeType.AutoShape
		};

		// Code 0 is registered as a Group with no AutoShapeType, preset name or display name.
		Register(0, ShapeType.Group);
		// Codes 75 and 202 below, and 201 at the end, all reuse the "rect" geometry that code 1
		// also uses. Several codes therefore share one preset name.
		Register(75, ShapeType.Picture, AutoShapeType.Rectangle, "rect", null, false);
		Register(202, ShapeType.TextBox, AutoShapeType.Rectangle, "rect", null, false);
		Register(1, AutoShapeType.Rectangle, "rect");
		Register(2, AutoShapeType.RoundedRectangle, "roundRect", "Rectangle: Rounded Corners");
		Register(3, AutoShapeType.Oval, "ellipse");
		Register(4, AutoShapeType.Diamond, "diamond");
		Register(5, AutoShapeType.IsoscelesTriangle, "triangle");
		Register(6, AutoShapeType.RightTriangle, "rtTriangle");
		Register(7, AutoShapeType.Parallelogram, "parallelogram");
		Register(8, AutoShapeType.Trapezoid, "trapezoid");
		Register(9, AutoShapeType.Hexagon, "hexagon");
		Register(10, AutoShapeType.Octagon, "octagon");
		Register(11, AutoShapeType.Cross, "plus");
		Register(12, AutoShapeType.Star5Point, "star5", "Star: 5 Points");
		Register(13, AutoShapeType.RightArrow, "rightArrow", "Arrow: Right");
		Register(15, AutoShapeType.Pentagon, "homePlate", "Arrow: Pentagon");
		Register(16, AutoShapeType.Cube, "cube");
		// Balloon gets no preset name. CanPublish rejects Balloon shapes explicitly in any case.
		Register(17, AutoShapeType.Balloon);
		Register(19, AutoShapeType.Arc, "arc");
		// Codes 20 and 32 are both registered as ShapeType.Line, with the names "line" and
		// "straightConnector1".
		Register(20, ShapeType.Line, "line");
		Register(21, AutoShapeType.Plaque, "plaque");
		Register(22, AutoShapeType.Can, "can", "Cylinder");
		Register(23, AutoShapeType.Donut, "donut", "Circle: Hollow");
		Register(32, ShapeType.Line, "straightConnector1");
		// Codes 34 and 38 register only AutoShapeType.Mixed, with no geometry name.
		Register(34, AutoShapeType.Mixed);
		Register(38, AutoShapeType.Mixed);
		// Line callouts are registered without preset or display names. CanPublish returns false
		// for every Callout before it reaches the preset-name check.
		Register(41, ShapeType.Callout, AutoShapeType.LineCallout2NoBorder);
		Register(42, ShapeType.Callout, AutoShapeType.LineCallout3NoBorder);
		Register(43, ShapeType.Callout, AutoShapeType.LineCallout4NoBorder);
		Register(44, ShapeType.Callout, AutoShapeType.LineCallout2AccentBar);
		Register(45, ShapeType.Callout, AutoShapeType.LineCallout3AccentBar);
		Register(46, ShapeType.Callout, AutoShapeType.LineCallout4AccentBar);
		Register(47, ShapeType.Callout, AutoShapeType.LineCallout2);
		Register(48, ShapeType.Callout, AutoShapeType.LineCallout3);
		Register(49, ShapeType.Callout, AutoShapeType.LineCallout4);
		Register(50, ShapeType.Callout, AutoShapeType.LineCallout2BorderandAccentBar);
		Register(51, ShapeType.Callout, AutoShapeType.LineCallout3BorderandAccentBar);
		Register(52, ShapeType.Callout, AutoShapeType.LineCallout4BorderandAccentBar);
		Register(53, AutoShapeType.DownRibbon, "ribbon", "Ribbon: Tilted Down");
		Register(54, AutoShapeType.UpRibbon, "ribbon2", "Ribbon: Tilted Up");
		Register(55, AutoShapeType.Chevron, "chevron", "Arrow: Chevron");
		Register(56, AutoShapeType.RegularPentagon, "pentagon", "Pentagon");
		Register(57, AutoShapeType.NoSymbol, "noSmoking", "\"Not Allowed\" Symbol");
		Register(58, AutoShapeType.Star8Point, "star8", "Star: 8 Points");
		Register(59, AutoShapeType.Star16Point, "star16", "Star: 16 Points");
		Register(60, AutoShapeType.Star32Point, "star32", "Star: 32 Points");
		// From here on, callouts that carry a preset name pass ShapeType.Callout explicitly.
		// Entries that pass only an AutoShapeType leave the ShapeType choice to the Register
		// overload.
		Register(61, ShapeType.Callout, AutoShapeType.RectangularCallout, "wedgeRectCallout", "Speech Bubble: Rectangle");
		Register(62, ShapeType.Callout, AutoShapeType.RoundedRectangularCallout, "wedgeRoundRectCallout", "Speech Bubble: Rectangle with Corners Rounded");
		Register(63, ShapeType.Callout, AutoShapeType.OvalCallout, "wedgeEllipseCallout", "Speech Bubble: Oval");
		Register(64, AutoShapeType.Wave, "wave");
		Register(65, AutoShapeType.FoldedCorner, "foldedCorner", "Rectangle: Folded Corner");
		Register(66, AutoShapeType.LeftArrow, "leftArrow", "Arrow: Left");
		Register(67, AutoShapeType.DownArrow, "downArrow", "Arrow: Down");
		Register(68, AutoShapeType.UpArrow, "upArrow", "Arrow: Up");
		Register(69, AutoShapeType.LeftRightArrow, "leftRightArrow", "Arrow: Left-Right");
		Register(70, AutoShapeType.UpDownArrow, "upDownArrow", "Arrow: Up-Down");
		Register(71, AutoShapeType.Explosion1, "irregularSeal1", "Explosion: 8 Points");
		Register(72, AutoShapeType.Explosion2, "irregularSeal2", "Explosion: 14 Points");
		Register(73, AutoShapeType.LightningBolt, "lightningBolt");
		Register(74, AutoShapeType.Heart, "heart");
		Register(76, AutoShapeType.QuadArrow, "quadArrow", "Arrow: Quad");
		Register(77, ShapeType.Callout, AutoShapeType.LeftArrowCallout, "leftArrowCallout", "Callout: Left Arrow");
		Register(78, ShapeType.Callout, AutoShapeType.RightArrowCallout, "rightArrowCallout", "Callout: Right Arrow");
		Register(79, ShapeType.Callout, AutoShapeType.UpArrowCallout, "upArrowCallout", "Callout: Up Arrow");
		Register(80, ShapeType.Callout, AutoShapeType.DownArrowCallout, "downArrowCallout", "Callout: Down Arrow");
		Register(81, ShapeType.Callout, AutoShapeType.LeftRightArrowCallout, "leftRightArrowCallout", "Callout: Left-Right Arrow");
		Register(82, ShapeType.Callout, AutoShapeType.UpDownArrowCallout, "upDownArrowCallout", "Callout: Up-Down Arrow");
		Register(83, ShapeType.Callout, AutoShapeType.QuadArrowCallout, "quadArrowCallout", "Callout: Quad Arrow");
		Register(84, AutoShapeType.Bevel, "bevel", "Rectangle: Beveled");
		Register(85, AutoShapeType.LeftBracket, "leftBracket");
		Register(86, AutoShapeType.RightBracket, "rightBracket");
		Register(87, AutoShapeType.LeftBrace, "leftBrace");
		Register(88, AutoShapeType.RightBrace, "rightBrace");
		Register(89, AutoShapeType.LeftUpArrow, "leftUpArrow", "Arrow: Left-Up");
		Register(90, AutoShapeType.BentUpArrow, "bentUpArrow", "Arrow: Bent-Up");
		Register(91, AutoShapeType.BentArrow, "bentArrow", "Arrow: Bent");
		Register(92, AutoShapeType.Star24Point, "star24", "Star: 24 Points");
		Register(93, AutoShapeType.StripedRightArrow, "stripedRightArrow", "Arrow: Striped Right");
		Register(94, AutoShapeType.NotchedRightArrow, "notchedRightArrow", "Arrow: Notched Right");
		Register(95, AutoShapeType.BlockArc, "blockArc");
		Register(96, AutoShapeType.SmileyFace, "smileyFace");
		Register(97, AutoShapeType.VerticalScroll, "verticalScroll", "Scroll: Vertical");
		Register(98, AutoShapeType.HorizontalScroll, "horizontalScroll", "Scroll: Horizontal");
		Register(99, AutoShapeType.CircularArrow, "circularArrow", "Arrow: Circular");
		Register(101, AutoShapeType.UTurnArrow, "uturnArrow", "Arrow: U-Turn");
		Register(102, AutoShapeType.CurvedRightArrow, "curvedRightArrow", "Arrow: Curved Right");
		Register(103, AutoShapeType.CurvedLeftArrow, "curvedLeftArrow", "Arrow: Curved Left");
		Register(104, AutoShapeType.CurvedUpArrow, "curvedUpArrow", "Arrow: Curved Up");
		Register(105, AutoShapeType.CurvedDownArrow, "curvedDownArrow", "Arrow: Curved Down");
		Register(106, ShapeType.Callout, AutoShapeType.CloudCallout, "cloudCallout", "Thought Bubble: Cloud");
		Register(107, AutoShapeType.CurvedDownRibbon, "ellipseRibbon", "Ribbon: Curved and Tilted Down");
		Register(108, AutoShapeType.CurvedUpRibbon, "ellipseRibbon2", "Ribbon: Curved and Tilted Up");
		Register(109, AutoShapeType.FlowchartProcess, "flowChartProcess");
		Register(110, AutoShapeType.FlowchartDecision, "flowChartDecision");
		Register(111, AutoShapeType.FlowchartData, "flowChartInputOutput");
		Register(112, AutoShapeType.FlowchartPredefinedProcess, "flowChartPredefinedProcess");
		Register(113, AutoShapeType.FlowchartInternalStorage, "flowChartInternalStorage");
		Register(114, AutoShapeType.FlowchartDocument, "flowChartDocument");
		Register(115, AutoShapeType.FlowchartMultidocument, "flowChartMultidocument");
		Register(116, AutoShapeType.FlowchartTerminator, "flowChartTerminator");
		Register(117, AutoShapeType.FlowchartPreparation, "flowChartPreparation");
		Register(118, AutoShapeType.FlowchartManualInput, "flowChartManualInput");
		Register(119, AutoShapeType.FlowchartManualOperation, "flowChartManualOperation");
		Register(120, AutoShapeType.FlowchartConnector, "flowChartConnector");
		Register(121, AutoShapeType.FlowchartCard, "flowChartPunchedCard");
		Register(122, AutoShapeType.FlowchartPunchedTape, "flowChartPunchedTape");
		Register(123, AutoShapeType.FlowchartSummingJunction, "flowChartSummingJunction");
		Register(124, AutoShapeType.FlowchartOr, "flowChartOr");
		Register(125, AutoShapeType.FlowchartCollate, "flowChartCollate");
		Register(126, AutoShapeType.FlowchartSort, "flowChartSort");
		Register(127, AutoShapeType.FlowchartExtract, "flowChartExtract");
		Register(128, AutoShapeType.FlowchartMerge, "flowChartMerge");
		Register(130, AutoShapeType.FlowchartStoredData, "flowChartOnlineStorage");
		Register(131, AutoShapeType.FlowchartSequentialAccessStorage, "flowChartMagneticTape");
		Register(132, AutoShapeType.FlowchartMagneticDisk, "flowChartMagneticDisk");
		Register(133, AutoShapeType.FlowchartDirectAccessStorage, "flowChartMagneticDrum");
		Register(134, AutoShapeType.FlowchartDisplay, "flowChartDisplay");
		Register(135, AutoShapeType.FlowchartDelay, "flowChartDelay");
		Register(176, AutoShapeType.FlowchartAlternateProcess, "flowChartAlternateProcess");
		Register(177, AutoShapeType.FlowchartOffpageConnector, "flowChartOffpageConnector");
		// Codes 178 to 181 add the single-segment line callouts, again without names.
		Register(178, ShapeType.Callout, AutoShapeType.LineCallout1NoBorder);
		Register(179, ShapeType.Callout, AutoShapeType.LineCallout1AccentBar);
		Register(180, ShapeType.Callout, AutoShapeType.LineCallout1);
		Register(181, ShapeType.Callout, AutoShapeType.LineCallout1BorderandAccentBar);
		Register(182, AutoShapeType.LeftRightUpArrow, "leftRightUpArrow", "Arrow: Left-Right-Up");
		Register(183, AutoShapeType.Sun, "sun");
		Register(184, AutoShapeType.Moon, "moon");
		Register(185, AutoShapeType.DoubleBracket, "bracketPair");
		Register(186, AutoShapeType.DoubleBrace, "bracePair");
		Register(187, AutoShapeType.Star4Point, "star4", "Star: 4 Points");
		Register(188, AutoShapeType.DoubleWave, "doubleWave");
		Register(189, AutoShapeType.ActionButtonCustom, "actionButtonBlank", "Action Button: Blank");
		Register(190, AutoShapeType.ActionButtonHome, "actionButtonHome", "Action Button: Go Home");
		Register(191, AutoShapeType.ActionButtonHelp, "actionButtonHelp");
		Register(192, AutoShapeType.ActionButtonInformation, "actionButtonInformation", "Action Button: Get Information");
		Register(193, AutoShapeType.ActionButtonForwardorNext, "actionButtonForwardNext", "Action Button: Go Forward or Next");
		Register(194, AutoShapeType.ActionButtonBackorPrevious, "actionButtonBackPrevious", "Action Button: Go Back or Previous");
		Register(195, AutoShapeType.ActionButtonEnd, "actionButtonEnd", "Action Button: Go to End");
		Register(196, AutoShapeType.ActionButtonBeginning, "actionButtonBeginning", "Action Button: Go to Beginning");
		Register(197, AutoShapeType.ActionButtonReturn, "actionButtonReturn");
		Register(198, AutoShapeType.ActionButtonDocument, "actionButtonDocument");
		Register(199, AutoShapeType.ActionButtonSound, "actionButtonSound");
		Register(200, AutoShapeType.ActionButtonMovie, "actionButtonMovie", "Action Button: Video");
		// The form control entry uses AutoShapeType.Mixed with "rect". The trailing false matches
		// the picture and text box entries.
		Register(201, ShapeType.FormControl, AutoShapeType.Mixed, "rect", null, false);
	}

	/// <summary>
	/// Returns the factory's own blob store. LoadPicture reaches the same store through the
	/// blipStore field of the workbook's factory for the package kind.
	/// </summary>
	internal Blip.BlipCollection GetBlipStore() { return blipStore; }

	/// <summary>
	/// Resolves the workbook through the serializer context held by the factory.
	/// </summary>
	internal Workbook GetWorkbook() { return this.context.GetSerializerContext(); }

	/// <summary>
	/// As a drawing node the factory has no style and ignores property change notifications.
	/// Marking it unsupported throws NotSupportedException instead of recording a flag.
	/// </summary>
	ShapeStyle IDrawingNode.GetStyle() { return null; }
	Workbook IDrawingNode.GetWorkbook() { return this.GetWorkbook(); }
	void IDrawingNode.MarkUnsupported() { throw new NotSupportedException(); }
	void IDrawingNode.OnPropertyChanged(PropertyCategory value) { }

	internal partial class ShapeImpl : IShape, IFactoryChild, IShapeList, IShapePropertySource, IDrawingNode, TextBody.ITextBodyHost, ITextBodySource
	{
		/// <summary>
		/// The fields that the methods below rely on are _type (the shape code), _obj (the object
		/// record, which overrides _type when present), _properties (which holds the pib picture
		/// property) and the two anchors read by GetClientAnchor.
		/// </summary>
		private ShapeImpl _next;
		private ShapeImpl _prev;
		private ChartImpl _chart;
		private ChildShapeCollection _childShapes;
		private ClientAnchor _clientAnchor;
		private ChildAnchor _childAnchor;
		private DrawingRecords.RawRecord _clientData;
		private ShapeFlags _flags;
		private int _id;
		private ObjRecord _obj;
		private global::ShapeProperty.ShapePropertyList _properties;
		private TextBody _text;
		internal ShapeFactory.ShapeCode _type;
		private bool _unsupported;
		private ShapeStyle _style;

		private int _shapeID;
		private bool _published;

		private bool _hasMetroBlob;

		private ChildShapeCollection.ChildSortKey _cachedSortedType;
		private readonly Worksheet _worksheet;
		private ShapeImpl _parentGroup;
		private ShapeCollection _shapes;
		private bool _disposed;
		private PictureFormat2 _pictureFormatImpl;
		private GroupState _poppedUp;

		/// <summary>
		/// Exposes the shape's property list itself rather than a copy. This is the same list that
		/// LoadPicture inserts into.
		/// </summary>
		public global::ShapeProperty.ShapePropertyList Properties { get { return _properties; }}
		public ShapeStyle Style { get { return _style; }}
		
		public SpreadsheetGear.Charts.IChart Chart { get { return _chart; } }

		/// <summary>
		/// Together with the IShapeList indexer, which returns this for any index, lets a single
		/// shape act as a one-element shape list.
		/// </summary>
		public int Count { get { return 1; } }

		bool TextBody.ITextBodyHost.IsChartText { get { return false; } }
		/// <summary>
		/// Reports disposed when either this shape was disposed or its worksheet was, so a live
		/// shape on a disposed sheet also counts as disposed.
		/// </summary>
		public bool IsDisposed { get { return _disposed || _worksheet.IsDisposed; } }
		/// <summary>
		/// Ignores flag. It writes the same value to isFormControl that it returns, so both are
		/// true only for form controls.
		/// </summary>
		bool TextBody.ITextBodyHost.RequiresFullFont(bool flag, out bool isFormControl) { return isFormControl = (Type == ShapeType.FormControl); }
		/// <summary>
		/// Chooses the default font by shape kind. Comments use workbook.cds() and button form
		/// controls use the workbook default font. Any other form control uses workbook.cdt(), and
		/// all remaining kinds use the default font.
		/// </summary>
		FontRecord TextBody.ITextBodyHost.GetDefaultFont(bool flag)
		{
			var workbook = Workbook;
			switch (Type)
			{
				case ShapeType.Comment:
					return workbook.cds();
				case ShapeType.FormControl:
					// Obj is read without a null check. A form control that reaches this branch is
					// therefore expected to carry an object record.
					if (Obj.GetObjType() == ObjRecord.ObjType.Button)
						return workbook.GetDefaultFont();
					else
						return workbook.cdt();
				default:
					return workbook.GetDefaultFont();
			}
		}
		/// <summary>
		/// Shape text has no default text. Rotation is reported as 0 with fixed flags, and rotation
		/// and font adjustments from the text body are ignored.
		/// </summary>
		string TextBody.ITextBodyHost.GetDefaultText() { return null; }
		void TextBody.ITextBodyHost.GetRotation(out double value, out bool first, out bool second) { value = 0.0; first = false; second = true; }
		void TextBody.ITextBodyHost.SetRotation(double value, bool flag) {}
		void TextBody.ITextBodyHost.AdjustFont(FontRecord style) {}

		/// <summary>
		/// A shape owns either a client anchor or a child anchor. When only the child anchor
		/// exists, a client anchor is derived from it. Keep the Unbind and ToGroupRelative calls around the derivation
		/// paired and in this order.
		/// </summary>
		private static ClientAnchor GetClientAnchor(ShapeImpl shape)
		{
			ClientAnchor result = shape._clientAnchor;
			if (result == null)
			{
				// If _childAnchor is also null, this local is null and the Unbind call below
				// throws a NullReferenceException.
				ChildAnchor childAnchor = shape._childAnchor;
				childAnchor.Unbind(shape);
				result = childAnchor.ToClientAnchor(shape);
				childAnchor.ToGroupRelative(shape);
			}
			return result;
		}

		/// <summary>
		/// An object record, when present, decides the type from its ObjType. Otherwise the stored
		/// shape code decides. For example, a shape whose code is HostControl but whose object is a
		/// Comment is typed from the Comment.
		/// </summary>
		private static ShapeType GetEffectiveShapeType(ShapeImpl shape)
		{
			if (shape._obj == null)
				return ShapeFactory.GetShapeType(shape._type);
			else
				return ShapeFactory.GetShapeType(shape._obj.GetObjType());
		}

		/// <summary>
		/// Returns true at once only for Chart and Group. Callout and Comment are always rejected,
		/// and form controls depend on ClientType and IsPublishableControl. Pictures need a blip
		/// with a part name, and Balloon auto shapes are rejected. Any type that breaks out of the
		/// switch, or that no case names, is publishable only if its shape code has a preset
		/// geometry name.
		/// </summary>
		private static bool CanPublish(ShapeImpl shape, ShapeType shapeType)
		{
			switch (shapeType)
			{
				case ShapeType.Picture:
					// Reads the pib property with the indexer and then dereferences it. A picture
					// is expected to carry this property, and LoadPicture inserts it.
					var embedPictureProp = shape._properties[global::ShapeProperty.PropertyId.pib];
					var image = embedPictureProp.Blip;
					if (image == null || image.GetPartName() == null)
						return false;
					break;
				case ShapeType.Chart:
					return true;
				case ShapeType.Group:
					return true;
				case ShapeType.FormControl:
					// The ClientType byte must be non-zero. The control check then looks at the
					// object record and the shape code.
					return (byte)shape.ClientType != 0 && IsPublishableControl(shape);
				case ShapeType.Callout:
				case ShapeType.Comment:
					return false;
				case ShapeType.AutoShape:
					if (shape._type == ShapeFactory.ShapeCode.Balloon)
						return false;
					break;
				case ShapeType.Canvas:
				case ShapeType.Diagram:
				case ShapeType.EmbeddedOLEObject:
				case ShapeType.FreeForm:
					break;
			}
			// A picture that passed the blip check still needs a preset name here. Code 75 is
			// registered with "rect", so it has one.
			return ShapeFactory.GetPresetName(shape._type) != null;
		}

		/// <summary>
		/// Returns false when there is no object record, and for any object type the switch does
		/// not list. Comment objects count only on a TextBox shape code. Standard controls count
		/// only with the HostControl code and a non-internal object.
		/// </summary>
		private static bool IsPublishableControl(ShapeImpl shape)
		{
			ObjRecord reserved = shape._obj;
			if (reserved != null) switch (reserved.GetObjType())
			{
				case ObjRecord.ObjType.Comment:
					return shape._type == ShapeFactory.ShapeCode.TextBox;
				case ObjRecord.ObjType.Button:
				case ObjRecord.ObjType.CheckBox:
				case ObjRecord.ObjType.OptionButton:
				case ObjRecord.ObjType.Label:
				case ObjRecord.ObjType.Spinner:
				case ObjRecord.ObjType.ScrollBar:
				case ObjRecord.ObjType.ListBox:
				case ObjRecord.ObjType.GroupBox:
				case ObjRecord.ObjType.ComboBox:
					// Standard controls need the matching shape code and must not have the
					// object's internal (UI object) flag set.
					return shape._type == ShapeFactory.ShapeCode.HostControl && !reserved.IsInternal();
				case ObjRecord.ObjType.Picture:
					// A picture object counts only as a picture frame in a collection of kind WorkbookFormat.OpenXml,
					// and only when its image data is present.
					if (shape._type == ShapeFactory.ShapeCode.PictureFrame && shape.ParentShapes.GetVersion() == WorkbookFormat.OpenXml)
					{
						var embedPictureProp = shape._properties[global::ShapeProperty.PropertyId.pib];
						var image = embedPictureProp.Blip;
						if (image != null && image.GetPartName() != null)
							return true;

					}
					break;
			}
			return false;
		}

		/// <summary>
		/// Needs both text on the shape and an object record of a text-bearing control or comment.
		/// Text on a spinner, scroll bar, list box or combo box returns false.
		/// </summary>
		private static bool HasControlText(ShapeImpl shape)
		{
			if (shape.HasText) 
			{
				var obj = shape.Obj;
				if (obj != null)
					switch (obj.GetObjType())
					{
						case ObjRecord.ObjType.Button:
						case ObjRecord.ObjType.CheckBox:
						case ObjRecord.ObjType.OptionButton:
						case ObjRecord.ObjType.Label:
						case ObjRecord.ObjType.GroupBox:
						case ObjRecord.ObjType.Comment:
							return true;
					};
			}
			return false;
		}

		/// <summary>
		/// Looks up the part URI in package.Blips first, so a second shape that uses the same part
		/// skips the read and shares the cached blip.
		/// </summary>
		private static void LoadPicture(ShapeImpl shape, OpenXmlPackage package, WorkbookFormat kind, Uri uri)
		{
			Blip blip;
			if (!package.Blips.TryGetValue(uri, out blip))
			{
				SpreadsheetGear.IO.Packaging.IPackagePart part = package.GetPart(uri);
				ImageFormat format;
				// Only PNG, JPEG, EMF and WMF are accepted. Any other content type marks the shape
				// through AxisSide and stops, and nothing is added to the cache.
				switch (part.ContentType)
				{
					case "image/png":
						format = ImageFormat.Png;
						break;
					case "image/jpeg":
						format = ImageFormat.Jpeg;
						break;
					case "image/x-emf":
						format = ImageFormat.WindowsEnhancedMetafile;
						break;
					case "image/x-wmf":
						format = ImageFormat.WindowsMetafile;
						break;
					default:
						shape.MarkUnsupported();
						return;
				}
				// The blip is taken from the workbook's factory for this kind, and that factory is
				// created if missing. A package of one kind therefore always fills a single store.
				Blip.BlipCollection blips = package.Workbook.GetShapeFactory(kind, true).blipStore;
				blip = blips.TakeSpare();
				byte[] data;
				using (Stream stream = part.GetStreamReader())
				{
					// Sizes the buffer from stream.Length, so the stream must report its length.
					data = new byte[stream.Length];
					int total = 0;
					// Stream.Read may return fewer bytes than asked for, so the loop repeats until
					// the buffer is full. It stops on 0 at end of stream, which leaves the rest of
					// the buffer as zeros. For a 10,000-byte part read as 4096, 4096 and 1808
					// bytes, total runs through 4096, 8192 and 10000.
					while (total < data.Length)
					{
						int read = stream.Read(data, total, data.Length - total);
						if (read <= 0)
							break;
						total += read;
					}
				}
				blip.SetImage(shape.Worksheet, data, format);
				// Keeps whatever Intern returns, and that result is what gets cached under the
				// URI.
				blip = blips.Intern(blip);
				package.Blips.Add(uri, blip);
			}
			// Runs for both cached and newly loaded blips. When metrics are missing, the blip
			// stays in the cache but this shape takes no reference and gets no pib property.
			if (blip.MetricsUnavailable())
			{
				shape.MarkUnsupported();
				return;
			}
			((SharedItem<Blip, Blip.BlipCollection>)blip).AddReference();
			// InsertSorted keeps the property list ordered by id, which lets later lookups such as
			// the pib indexer in CanPublish find the entry.
			shape._properties.InsertSorted(new global::ShapeProperty(global::ShapeProperty.PropertyId.pib, blip));
		}

		/// <summary>
		/// The bitwise | is deliberate: all four setters must run even when an earlier one already
		/// reported a change. The NotifyChanged call happens only once and only if something changed.
		/// </summary>
		internal bool SetBounds(double left, double top, double width, double height)
		{
			bool dirty =
				  this.SetLeft(left)
				| this.SetTop(top)
				| this.SetWidth(width)
				| this.SetHeight(height);
			if (dirty)
				this.NotifyChanged(ShapeChange.Bounds);
			// Callers get true only if at least one of the four edges or sizes actually changed.
			return dirty;
		}

		IFactory IFactoryChild.Factory { get { return 꼖.GetFactory(); } }
		/// <summary>
		/// Ignores the index and always returns this shape's own property list, in line with Count
		/// being 1.
		/// </summary>
		global::ShapeProperty.ShapePropertyList IShapePropertySource.this[int index] { get { return _properties; } }
		ShapeImpl IShapeList.this[int index] { get { return this; } }
		bool IShapeList.IsShape { get { return true; } }
		ShapeStyle IShapePropertySource.GetStyle() { return _style; }
		ShapeStyle IDrawingNode.GetStyle() { return _style; }
		Workbook IShapePropertySource.GetWorkbook() { return Workbook; }
		Workbook IDrawingNode.GetWorkbook() { return Workbook; }
	}
}

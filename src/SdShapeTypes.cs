/*
 * Holds the shape-list and picture-format helpers nested in dl, along with flag and property-ID
 * enums. eu keeps shapes in a doubly linked list: bhm is the head, bhp is the tail, bdr links to
 * the next shape and bds to the previous one. A cursor (index bhk, node bhl) lets GetAt walk from
 * the last position it reached instead of from an end. PictureFormatImpl keeps crop, brightness,
 * contrast and transparency values as keyed entries in the owning shape's beb store. ShapeSwap
 * deletes one shape and places another at a saved index in its container.
 */
using System;
using S = SpreadsheetGear;

internal partial class sg_湬 : sg_潼
{
	internal partial class dl : S.Shapes.IShape, sg_澍, sg_潚, sg_潼, sg_湽.fi, sg_澞
	{
		internal partial class eu
		{
			/// <summary>
			/// Walks from the cached cursor rather than from an end. With the cursor at 2 and index
			/// 5, it follows bdr three times and leaves bhk at 5. An index equal to bhk returns the
			/// cached node with no walk. Index 0 jumps straight to the head, and the index one
			/// below 栝() jumps straight to the tail.
			/// </summary>
			private dl GetAt(int index)
			{
				if (index > bhk)
				{
					if (index + 1 != 栝())
					{
						do
						{
							bhl = bhl.bdr;
						} while (++bhk != index);
					}
					else
					{
						bhk = index;
						bhl = bhp;
					}
				}
				else if (index < bhk)
				{
					if (index != 0)
					{
						do
						{
							bhl = bhl.bds;
						} while (--bhk != index);
					}
					else
					{
						bhk = 0;
						bhl = bhm;
					}
				}
				return bhl;
			}

			/// <summary>
			/// Unlinks the shape and drops bhj by one. It then passes 桐 a negative amount: -1 when
			/// the shape has no bdu, otherwise the negation of bdu.栮(), so a result of 3 gives
			/// 桐(-3).
			/// </summary>
			internal void RemoveShape(dl shape)
			{
				UnlinkShape(shape);
				bhj--;
				桐(shape.bdu == null ? -1 : -shape.bdu.栮());
			}

			/// <summary>
			/// Patches the neighbours, or the head or tail when the shape sits at an end, then
			/// clears the shape's own links so it can be inserted again.
			/// </summary>
			internal void UnlinkShape(dl shape)
			{
				if ((object)bhm == (object)shape)
					bhm = shape.bdr;
				else
					shape.bds.bdr = shape.bdr;
				if ((object)bhp == (object)shape)
					bhp = shape.bds;
				else
					shape.bdr.bds = shape.bds;
				shape.bdr = null;
				shape.bds = null;
				// The cursor may have pointed at the removed node, so it is reset to the head at
				// index 0, or to -1 when the list is now empty.
				bhk = 0;
				if ((bhl = bhm) == null)
					bhk = -1;
			}

			/// <summary>
			/// A null before appends at the tail. Otherwise the shape goes immediately ahead of
			/// before, and becomes the new head when before had no predecessor. bhj is not changed
			/// here.
			/// </summary>
			internal void InsertShape(dl shape, dl before)
			{
				if (before == null)
				{
					shape.bds = bhp;
					if (bhp != null)
						bhp.bdr = shape;
					bhp = shape;
					if (bhm == null)
						bhm = shape;
				}
				else
				{
					shape.bds = before.bds;
					shape.bdr = before;
					before.bds = shape;
					if (shape.bds != null)
						shape.bds.bdr = shape;
					else
						bhm = shape;
				}
				// Parks the cursor on the tail at index bhj - 1, which matches the tail's position
				// only if bhj already counts the inserted shape.
				bhk = bhj - 1;
				bhl = bhp;
			}
		}

		/// <summary>
		/// Every accessor except ColorType calls EnsureValid, so the shape's 榵 runs before each
		/// read or write of its beb store.
		/// </summary>
		internal class PictureFormatImpl : S.Shapes.IPictureFormat
		{
			private dl m_shape;

			internal PictureFormatImpl(dl shape)
			{
				m_shape = shape;
			}

			public double CropLeft
			{
				get { EnsureValid(); return m_shape.beb.栿(sg_溎.検.樛); }
				set { EnsureValid(); m_shape.beb.査(sg_溎.検.樛, value); }
			}

			public double CropTop
			{
				get { EnsureValid(); return m_shape.beb.栿(sg_溎.検.槹); }
				set { EnsureValid(); m_shape.beb.査(sg_溎.検.槹, value); }
			}

			public double CropRight
			{
				get { EnsureValid(); return m_shape.beb.栿(sg_溎.検.樬); }
				set { EnsureValid(); m_shape.beb.査(sg_溎.検.樬, value); }
			}

			public double CropBottom
			{
				get { EnsureValid(); return m_shape.beb.栿(sg_溎.検.樊); }
				set { EnsureValid(); m_shape.beb.査(sg_溎.検.樊, value); }
			}

			public double Brightness
			{
				get { EnsureValid(); return m_shape.beb.栿(sg_溎.検.檒); }
				set { EnsureValid(); m_shape.beb.査(sg_溎.検.檒, value); }
			}

			public double Contrast
			{
				get { EnsureValid(); return m_shape.beb.栿(sg_溎.検.檁); }
				set { EnsureValid(); m_shape.beb.査(sg_溎.検.檁, value); }
			}

			public S.Shapes.PictureColorType ColorType
			{
				// Always reports Automatic; the setter discards the value and does not validate
				// the shape.
				get { return S.Shapes.PictureColorType.Automatic; }
				set { }
			}

			public S.Color TransparencyColor
			{
				// The getter also passes 榓().coj to the lookup, and the setter converts the colour
				// through sg_溎.査 before storing it.
				get { EnsureValid(); return m_shape.beb.査(m_shape.榓().coj, sg_溎.検.橰); }
				set { EnsureValid(); m_shape.beb.査(sg_溎.検.橰, sg_溎.査(value)); }
			}

			internal de GetBlip()
			{
				// Returns null when the shape holds no entry under 検.樽.
				sg_溎 property = m_shape.beb.栌(sg_溎.検.樽);
				if (property != null)
					return property.査();
				return null;
			}

			internal void EnsureValid()
			{
				m_shape.榵();
			}
		}

		internal class ShapeSwap
		{
			private dl m_removedShape;
			private dl m_shape;
			private int m_index;

			internal ShapeSwap(dl removedShape, dl shape, int index)
			{
				m_removedShape = removedShape;
				m_shape = shape;
				m_index = index;
			}

			internal void Revert()
			{
				m_shape.桡(false);
			}

			/// <summary>
			/// Deletes the replaced shape first and then gives m_shape the container from 榓().汌().
			/// bek is read from 棇() before 栝(1) is called, and the shape is finally placed at
			/// m_index through 棘().査.
			/// </summary>
			internal void Apply()
			{
				m_removedShape.Delete();
				dn container = m_shape.榓().汌();
				m_shape.bel = container;
				m_shape.bek = container.棇();
				container.栝(1);
				container.棘().査(m_shape, m_index);
			}
		}

		/// <summary>
		/// Several names share a value: Default equals None (0), SecondOnly equals Second (2), and
		/// Both, All and Any equal First | Second (3).
		/// </summary>
		[Flags]
		internal enum SdStateFlags : short
		{
			None = 0,
			First = 1,
			Second = 2,
			Both = 3,
			All = 3,
			SecondOnly = 2,
			Default = 0,
			Any = 3,
		}

		internal enum SdStateKind
		{
			None = 0,
			First = 1,
			Second = 2,
		}
	}

	internal class AdjustHandle
	{
		private int m_index;
		private int m_pendings;
		internal int Index() { return m_index; }
		internal void SetIndex(int index) { m_index = index; }
		internal int Pendings() { return m_pendings; }
		internal AdjustHandle(int index, int pendings)
		{
			m_index = index;
			m_pendings = pendings;
		}
		/// <summary>
		/// The argument is ignored; each call adds exactly one pending.
		/// </summary>
		internal void IncPendings(int forWhatUsageChange) { ++m_pendings; }
	}

	internal enum SdByteOption : byte
	{
		Option0 = 0,
		Option1 = 1,
	}

	internal enum SdByteKind : byte
	{
		Kind0 = 0, Kind1 = 1, Kind2 = 2, Kind3 = 3, Kind4 = 4, Kind5 = 5, Kind6 = 6, Kind7 = 7,
	}

	internal enum SdKind10
	{
		Kind0 = 0, Kind1 = 1, Kind2 = 2, Kind3 = 3, Kind4 = 4, Kind5 = 5, Kind6 = 6, Kind7 = 7, Kind8 = 8, Kind9 = 9,
	}

	internal enum SdKind11
	{
		Kind0 = 0, Kind1 = 1, Kind2 = 2, Kind3 = 3, Kind4 = 4, Kind5 = 5, Kind6 = 6, Kind7 = 7, Kind8 = 8, Kind9 = 9, Kind10 = 10,
	}

	/// <summary>
	/// Each member is a distinct single bit from 1 to 2048, so states combine with | and are tested
	/// with &amp;.
	/// </summary>
	[Flags]
	internal enum SdShapeMask : int
	{
		Visible = 1,
		BeFlashedOut = 2, 
		ShowShadow = 4,
		Flipped = 8,
		Hired = 16,
		ViewChanged = 32,
		Ungrouped = 64, 
		Hidden = 128,
		ShowAdjustHandle = 256,
		Locked = 512,
		InvalidShape = 1024,
		NamePropertySet = 2048
	}

	/// <summary>
	/// Members take implicit values counting up from 0 in declaration order, so inserting or
	/// reordering a name shifts every later value.
	/// </summary>
	internal enum ShpPropertyID : int
	{
		Shape,ShapeKind,geometryShape,pVertices,displayShape,lineWidth,style,Tag,Name,List1,
		ItemCountOnList,
		List2,Dash,DashPattern,Color,ShadowColor,Shadow,ShadowXOffset,ShadowYOffset,ShadowOpacity
		,ShadowCompoundLineStyle, Logic, LineJoin, LineCap, Mitandd, ApplyChange, Flipped, Hired
		,Picture, PictureFormat, OleObject, FormControl, FormControlKind, OleControl
		,XformField, GroupItems, GroupEditState, AdjustHandle, List2Selection, ClientRect, FlipH
		,Merge, IsCustomShape, AdjustHandleIndex, List3, AdjustHandleValue, ConnectionPoints
		,StartArrow, EndArrow, Hidden, Locked, DrawingBoundingBox, EncryptedBitmap, PrintObject
		,Disabled, Selected, PlacementType, TextFrame, TextBox, Value, DefaultSize,Background
		,SmartArtState, CShpShapeView, Win32Stretched, ActualSize, Opacity, Win32ShapeView
		,Adjusts,ExtrusionColor, Volume,Depth,DepthColorMode,BevelTop,BevelBottom, IsLocked
		,BevelTopDepth,BevelBottomDepth,AngleFace,Angle,Perspective,LightAngle,Intensity,AmbientIntensity,CameraLocation
		,FieldOfView, AccessModifiers, StickID, ConnectedPointIndex, TopRow,LeftCol, FormatStr
		,Location,GroupID,ClientPt, VerticalScrollBarVisible, HorizontalScrollBarVisible
		,CopieeInfo, CopiedData, LineRight, LineBottom, PasteSpecialFormats,
		CopySourceID
		, ShapeState
		, ShapePixelsToAbsolutePointsWidthRat,ShapePixelsToAbsolutePointsHeightRat, VisualStyle, VisualStyleBackground
		, FlipV, ShowMotion, ShowObject
		, Property111, Property112, Property113, Property114, Property115, Property116, Property117, Property118, Property119
		, Property120, Property121, Property122, Property123, Property124, Property125, Property126, Property127, Property128, Property129
		, Property130, Property131, Property132, Property133, Property134, Property135, Property136, Property137, Property138, Property139
		, Property140, Property141, Property142, Property143, Property144, Property145, Property146, Property147, Property148, Property149
		, Property150, Property151, Property152, Property153, Property154, Property155, Property156, Property157, Property158, Property159
		, Property160, Property161, Property162, Property163, Property164, Property165, Property166, Property167, Property168, Property169
		, Property170, Property171, Property172, Property173, Property174, Property175, Property176, Property177, Property178, Property179
		, Property180, Property181, Property182, Property183, Property184, Property185, Property186, Property187, Property188, Property189
		, Property190, Property191, Property192, Property193, Property194, Property195, Property196, Property197, Property198, Property199
		, Property200, Property201, Property202
	}
}

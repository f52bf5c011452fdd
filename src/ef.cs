/*
 * Provides shape support for worksheets: a print graphic kept as a picture shape, option buttons
 * grouped by the group boxes that contain them, a control-format view that applies each setting to
 * a whole set of shapes, and a doubly linked shape list. The list `ajr` links shapes through `bwb`
 * (next) and `bwc` (previous) between head `gmr` and tail `gmt`, and counts them in `gmk`. `ajq`
 * and the option-button grouping read and walk these lists. `ajk` makes and deletes pictures
 * through the worksheet's shape collection, and it caches a picture-format wrapper that must be
 * reset whenever its shape changes.
 */
using System;
using System.Collections.Generic;
using SpreadsheetGear;
using SpreadsheetGear.Shapes;

internal partial class sg_팦 : sg_포
{
	internal partial class eu : SpreadsheetGear.Shapes.IShape, SpreadsheetGear.IFactoryChild, sg_퐂, sg_폖, sg_포, sg_팱.agw, sg_퐍
	{
		internal partial class ajg
		{
		} // class ajg
		
		/// <summary>
		/// Print graphic whose picture lives as a shape. The crop, size and aspect properties all
		/// forward to that shape, so each one throws until a picture has been added.
		/// </summary>
		internal class ajk : SpreadsheetGear.Printing.IGraphic
		{
			readonly sg_썀 worksheet;
			readonly string graphicName;
			sg_팦.eu pictureShape;
			/// <summary>
			/// Lazily built wrapper over `pictureShape`, made by `비()`; `SetPictureShape` clears it
			/// so it never points at a replaced shape.
			/// </summary>
			sg_팦.eu.aka pictureFormat;
			/// <summary>
			/// The crop properties go through `비()`, which checks that a picture exists and builds
			/// the format wrapper on first use.
			/// </summary>
			double SpreadsheetGear.Printing.IGraphic.CropBottom
			{
				get
				{
					return 비().CropBottom;
				}
				
				set
				{
					비().CropBottom = value;
				}
			}
			
			double SpreadsheetGear.Printing.IGraphic.CropLeft
			{
				get
				{
					return 비().CropLeft;
				}
				
				set
				{
					비().CropLeft = value;
				}
			}
			
			double SpreadsheetGear.Printing.IGraphic.CropRight
			{
				get
				{
					return 비().CropRight;
				}
				
				set
				{
					비().CropRight = value;
				}
			}
			
			double SpreadsheetGear.Printing.IGraphic.CropTop
			{
				get
				{
					return 비().CropTop;
				}
				
				set
				{
					비().CropTop = value;
				}
			}
			
			internal bool 뺧()
			{
				return 비().뺑();
			}

			/// <summary>
			/// With only a file name, the picture takes its size from the image itself.
			/// </summary>
			void SpreadsheetGear.Printing.IGraphic.Add(string fileName)
			{
				AddPicture(fileName, null, 0.0, 0.0, true);
			}

			void SpreadsheetGear.Printing.IGraphic.Add(string fileName, double width, double height)
			{
				AddPicture(fileName, null, width, height, false);
			}

			void SpreadsheetGear.Printing.IGraphic.Add(byte[] data, double width, double height)
			{
				AddPicture(null, data, width, height, false);
			}
			
			/// <summary>
			/// Creates the picture at zero size, works out its final size, places it at the origin,
			/// tags it with the graphic name, and then replaces any earlier picture.
			/// </summary>
			void AddPicture(string fileName, byte[] data, double width, double height, bool useImageSize)
			{
				뺆();
				sg_팦.eu picture;
				// A null `data` means the image comes from `fileName` alone; otherwise the bytes
				// are passed along with the name.
				if (data == null)
				{
					picture = GetShapes().븹(fileName, 0.0, 0.0, 0.0, 0.0);
				}
				else
				{
					picture = GetShapes().븹(fileName, data, 0.0, 0.0, 0.0, 0.0);
				}
				if (useImageSize)
				{
					double horizontalResolution;
					double verticalResolution;
					// Reads the image's pixel size and resolution into `width` and `height`,
					// overwriting the ignored arguments.
					GetWorksheet().삷().GetImageMetrics().븹(picture.PictureFormat, out width, out height, out horizontalResolution, out verticalResolution);
					// Converts pixels to points at 72 points per inch, with a floor of 0.5; e.g.
					// 192 px at 96 dpi gives 192*72/96 = 144 points.
					width = Math.Max(width * 72.0 / horizontalResolution, 0.5);
					height = Math.Max(height * 72.0 / verticalResolution, 0.5);
				}
				else
				{
					// Explicit sizes below 0.75 points are raised to 0.75, and the aspect lock is
					// released so the two sizes apply independently.
					if (width < GetMinimumSize())
					{
						width = GetMinimumSize();
					}
					if (height < GetMinimumSize())
					{
						height = GetMinimumSize();
					}
					picture.LockAspectRatio = false;
				}
				picture.bwf.븹(0.0, 0.0, width, height);
				// Stores `graphicName` on the new shape under the property selector `896`.
				picture.bwl.븹((sg_팼.뻴)896, graphicName);
				// Done last, so the previous picture is deleted only after the new one has been
				// fully set up.
				SetPictureShape(picture);
			}

			double GetMinimumSize()
			{
				return 0.75;
			}

			void SpreadsheetGear.Printing.IGraphic.Delete()
			{
				SetPictureShape(null);
			}

			double SpreadsheetGear.Printing.IGraphic.Height
			{
				get
				{
					CheckPictureAdded();
					return GetShape().Height;
				}
				set
				{
					CheckPictureAdded();
					GetShape().Height = value;
				}
			}

			double SpreadsheetGear.Printing.IGraphic.Width
			{
				get
				{
					CheckPictureAdded();
					return GetShape().Width;
				}
				set
				{
					CheckPictureAdded();
					GetShape().Width = value;
				}
			}
			
			/// <summary>
			/// Calls the worksheet's `삡()` before a new picture is made.
			/// </summary>
			internal void 뺆()
			{
				GetWorksheet().삡();
			}

			internal bool 빻()
			{
				return pictureShape != null;
			}
			
			IShape GetShape()
			{
				return GetPictureShape();
			}
			
			sg_팦.eu GetPictureShape()
			{
				return pictureShape;
			}
			
			/// <summary>
			/// Same-shape assignments do nothing; otherwise the old shape is deleted from the sheet
			/// before the field moves on, and the cached format is dropped.
			/// </summary>
			void SetPictureShape(sg_팦.eu shape)
			{
				if (pictureShape != shape)
				{
					if (pictureShape != null)
					{
						((IShape)pictureShape).Delete();
					}
					pictureShape = shape;
					pictureFormat = null;
				}
			}
			
			sg_썀 GetWorksheet()
			{
				return worksheet;
			}

			bool SpreadsheetGear.Printing.IGraphic.LockAspectRatio
			{
				get
				{
					CheckPictureAdded();
					return GetShape().LockAspectRatio;
				}
				set
				{
					CheckPictureAdded();
					GetShape().LockAspectRatio = value;
				}
			}
			
			void CheckPictureAdded()
			{
				if (!빻())
				{
					throw new InvalidOperationException("No picture has been added. Use the IGraphic.Filename property.");
				}
			}
			
			/// <summary>
			/// Builds the format wrapper once per picture shape and reuses it until
			/// `SetPictureShape` swaps the shape.
			/// </summary>
			internal sg_팦.eu.aka 비()
			{
				CheckPictureAdded();
				if (pictureFormat == null)
				{
					pictureFormat = new sg_팦.eu.aka(GetPictureShape());
				}
				return pictureFormat;
			}
			
			sg_팦.eu.ev GetShapes()
			{
				return GetWorksheet().뽁();
			}
			
			/// <summary>
			/// The shape may be null, meaning no picture yet; `pictureFormat` starts null and is
			/// built on demand.
			/// </summary>
			internal ajk(sg_썀 sheet, sg_팦.eu shape, string name)
			{
				worksheet = sheet;
				pictureShape = shape;
				graphicName = name;
			}
		} // class ajk
		
		/// <summary>
		/// One set of option buttons that select exclusively, optionally tied to the group box that
		/// contains them, and tracking at most one selected button.
		/// </summary>
		internal class ajl : sg_쌉<sg_팦.eu>
		{
			readonly sg_팦.eu.ajl.ajm groups;
			sg_팦.eu groupBox;
			sg_팦.eu selectedButton;

			internal ajl(sg_팦.eu.ajl.ajm owner)
			{
				groups = owner;
			}
			
			/// <summary>
			/// The first button in the group; `Synchronize` also treats it as the anchor for shared
			/// links.
			/// </summary>
			internal sg_팦.eu 빚()
			{
				return this[0];
			}
			
			/// <summary>
			/// Gives 0 when nothing is selected; otherwise asks the selected button's control for
			/// its value.
			/// </summary>
			internal int 빏()
			{
				if (!HasSelection())
				{
					return 0;
				}
				return selectedButton.쁟().뺑(false).븹();
			}
			
			/// <summary>
			/// `position` is 1-based: position 2 selects `this[1]`, and 0 or anything past the
			/// count clears the selection.
			/// </summary>
			internal void 븹(int position)
			{
				비(position > 0 && position <= 빰() ? this[position - 1] : null);
			}
			
			/// <summary>
			/// The field is set before either button is notified, so handlers see the new
			/// selection; the old button is cleared before the new one is set.
			/// </summary>
			internal void 비(sg_팦.eu button)
			{
				if (selectedButton != button)
				{
					sg_팦.eu previous = selectedButton;
					selectedButton = button;
					SetSelected(previous, false, true);
					SetSelected(selectedButton, true, true);
				}
			}
			
			bool HasSelection()
			{
				return selectedButton != null;
			}
			
			/// <summary>
			/// Registers the control with this group, passing whether it is the first member and
			/// its 1-based place, then appends it.
			/// </summary>
			void AddButton(sg_팦.eu button)
			{
				int count = 빰();
				sg_퐮 control = button.쁟();
				control.븹(this, count == 0, control.뻞(), count + 1);
				빚(button);
			}
			
			/// <summary>
			/// Links every button's control in a ring, aligns link sources with the first button,
			/// and reduces the selection to at most one button. It expects at least one button,
			/// which is true of every group `ajm` creates.
			/// </summary>
			void Synchronize()
			{
				sg_퐮 first = null;
				sg_썋.od linkedSource = null;
				sg_퐮.anf.anm previousLink = null;
				for (int i = 0; i < 빰(); i++)
				{
					sg_팦.eu button = this[i];
					sg_퐮 control = button.쁟();
					if (i == 0)
					{
						first = button.쁟();
						sg_퐮.anf.anj firstLink = first.뻿();
						if (firstLink != null)
						{
							linkedSource = firstLink.췒();
						}
					}
					else
					{
						// Chains the previous button's link to this control; after the loop the
						// last one is chained back to the first, closing the ring.
						previousLink.뺜(control.뻞());
						sg_퐮.anf.anj link = control.뻿();
						if (link != null)
						{
							// If the first button had no linked source but this one does, that
							// link is handed to the first button and `linkedSource` is recorded so
							// later buttons don't repeat the handoff.
							if (linkedSource == null && link.췒() != null)
							{
								first.븹((sg_퐮.anf)link, link.뺑());
								control.비((sg_퐮.anf)link);
								linkedSource = link.췒();
							}
							else
							{
								control.빏((sg_퐮.anf)link);
							}
						}
					}
					// Of the buttons that report selected, the first one met becomes the selection
					// and the rest are turned off.
					if (control.뻈())
					{
						if (!HasSelection())
						{
							비(button);
						}
						else
						{
							SetSelected(button, false, true);
						}
					}
					previousLink = control.뺑(false);
				}
				previousLink.뺜(first.뻞());
				// Completes the first button's setup, calling `first.뽌()` once a selection exists;
				// any exception thrown here is caught and discarded.
				try
				{
					if (HasSelection())
					{
						first.뽌();
					}
					else
					{
						first.븹(false, true, false);
						if (!HasSelection())
						{
							first.뽌();
						}
					}
				}
				catch (Exception)
				{
				}
			}
			
			/// <summary>
			/// Notification is raised only when the control's state actually flips, so repeated
			/// calls make no extra events.
			/// </summary>
			void SetSelected(sg_팦.eu button, bool selected, bool notify)
			{
				if (button != null)
				{
					sg_퐮 control = button.쁟();
					if (control.뻈() != selected)
					{
						control.뺆(selected);
						if (notify)
						{
							button.쳶(sg_왣.뺑);
						}
					}
				}
			}
			
			/// <summary>
			/// Builds the option-button groups for a shape collection and orders group boxes for
			/// that work.
			/// </summary>
			internal class ajm : sg_쌉<sg_팦.eu.ajl>, IComparer<sg_팦.eu>
			{
				readonly sg_팦.eu.ev shapes;

				internal ajm(sg_팦.eu.ev owner)
				{
					shapes = owner;
				}
				
				/// <summary>
				/// Puts each option button into the innermost group box that contains it, collects
				/// the leftovers into one ungrouped set, and then synchronizes every group. Nothing
				/// happens when the collection has no top-level list or no option buttons.
				/// </summary>
				internal void 븹()
				{
					ajn collector = new ajn();
					if (shapes.뻩() == null)
					{
						return;
					}
					collector.optionButtons = new sg_쌉<sg_팦.eu>();
					collector.groupBoxes = new sg_쌉<sg_팦.eu>();
					shapes.뻩().비(new Action<sg_팦.eu>(collector.Collect));
					if (collector.optionButtons.빰() > 0)
					{
						if (collector.groupBoxes.빰() > 0)
						{
							// Sorting with this comparer puts nested boxes before the boxes around
							// them, so a button inside both is claimed by the inner box.
							if (collector.groupBoxes.빰() > 1)
							{
								collector.groupBoxes.븹(this);
							}
							for (int i = 0; i < collector.groupBoxes.빰(); i++)
							{
								sg_팦.eu box = collector.groupBoxes[i];
								sg_쪙 bounds = box.샮();
								sg_팦.eu.ajl group = null;
								int index = 0;
								int start = -1;
								// Matched buttons are taken out of `optionButtons` in runs. When a
								// match run ends, `븹(start, length)` drops it and the scan
								// restarts at 0, so each button joins at most one group.
								while (index < collector.optionButtons.빰())
								{
									sg_팦.eu button = collector.optionButtons[index];
									if (bounds.븹(button.샮()))
									{
										if (group == null)
										{
											group = new sg_팦.eu.ajl(this);
											group.groupBox = box;
										}
										group.AddButton(button);
										if (start == -1)
										{
											start = index;
										}
										index++;
									}
									else if (start != -1)
									{
										collector.optionButtons.븹(start, index - start);
										index = 0;
										start = -1;
									}
									else
									{
										index++;
									}
								}
								// Drops a run that reaches the end of the list, which the loop
								// itself never handles.
								if (start != -1)
								{
									collector.optionButtons.븹(start, index - start);
								}
								if (group != null)
								{
									AddGroup(group);
								}
							}
						}
						// Buttons that no group box contains form one more group that has no
						// `groupBox`.
						if (collector.optionButtons.빰() > 0)
						{
							sg_팦.eu.ajl ungrouped = new sg_팦.eu.ajl(this);
							for (int j = 0; j < collector.optionButtons.빰(); j++)
							{
								ungrouped.AddButton(collector.optionButtons[j]);
							}
							AddGroup(ungrouped);
						}
						for (int k = 0; k < 빰(); k++)
						{
							this[k].Synchronize();
						}
					}
				}
				
				void AddGroup(sg_팦.eu.ajl group)
				{
					빚(group);
				}

				/// <summary>
				/// Contained bounds sort first: if B contains A then Compare(A, B) is -1. Boxes
				/// that don't nest are ordered by their controls' `뻞()` values. It never returns 0.
				/// </summary>
				int IComparer<sg_팦.eu>.Compare(sg_팦.eu left, sg_팦.eu right)
				{
					sg_쪙 leftBounds = left.샮();
					sg_쪙 rightBounds = right.샮();
					if (rightBounds.븹(leftBounds))
					{
						return -1;
					}
					if (leftBounds.븹(rightBounds))
					{
						return 1;
					}
					if (left.쁟().뻞() < right.쁟().뻞())
					{
						return -1;
					}
					return 1;
				}
				
				/// <summary>
				/// Sorts the visited shapes into option buttons and group boxes by their control
				/// kind, skipping shapes that have no control.
				/// </summary>
				private sealed class ajn
				{
					public sg_쌉<sg_팦.eu> optionButtons;
					public sg_쌉<sg_팦.eu> groupBoxes;

					internal void Collect(sg_팦.eu shape)
					{
						sg_퐮 control = shape.쁟();
						if (control != null)
						{
							switch (control.빏())
							{
								case sg_퐮.anp.뺲:
									optionButtons.빚(shape);
									break;
								
								case sg_퐮.anp.뻿:
									groupBoxes.빚(shape);
									break;
							}
						}
					}
				} // class ajn
			} // class ajm
		} // class ajl
		
		/// <summary>
		/// Control-format view over a set of shapes. Getters read only the first shape's control,
		/// while setters and item edits apply to every shape and then raise one change notification
		/// for the set.
		/// </summary>
		internal class ajp : SpreadsheetGear.Shapes.IControlFormat
		{
			sg_퐂 shapes;
			/// <summary>
			/// When true, `Validate` skips the per-control `뺑()` check.
			/// </summary>
			bool skipValidation;
			public int DropDownLines
			{
				get
				{
					// Every member first calls `븹()`, which forwards to the shape set's `빻()`.
					븹();
					sg_퐮 control = shapes[0].bwk;
					Validate(control);
					return control.뾯();
				}
				set
				{
					븹();
					for (int count = shapes.Count, i = 0; i < count; i++)
					{
						sg_퐮 control = shapes[i].bwk;
						Validate(control);
						control.빚(value);
					}
					shapes.쳶(sg_왣.뺑);
				}
			}
			public string LinkedCell
			{
				get
				{
					븹();
					sg_퐮 control = shapes[0].bwk;
					Validate(control);
					return control.뺜(false);
				}
				set
				{
					븹();
					for (int count = shapes.Count, i = 0; i < count; i++)
					{
						sg_퐮 control = shapes[i].bwk;
						Validate(control);
						control.븹(value, true, false);
					}
					shapes.쳶(sg_왣.뺑);
				}
			}
			public string ListFillRange
			{
				get
				{
					븹();
					sg_퐮 control = shapes[0].bwk;
					Validate(control);
					return control.뻴();
				}
				set
				{
					븹();
					for (int count = shapes.Count, i = 0; i < count; i++)
					{
						sg_퐮 control = shapes[i].bwk;
						Validate(control);
						control.비(value, false);
					}
					shapes.쳶(sg_왣.뺑);
				}
			}
			public string[] List
			{
				// Unlike the other members, this one does not call `Validate` on the control.
				get
				{
					븹();
					return shapes[0].bwk.뾤();
				}
			}
			
			/// <summary>
			/// Computed from a fresh `List` each time, so it costs a full list read.
			/// </summary>
			public int ListCount
			{
				get
				{
					return this.List.Length;
				}
			}
			
			public int ListIndex
			{
				get
				{
					븹();
					sg_퐮 control = shapes[0].bwk;
					Validate(control);
					return control.뽢();
				}
				set
				{
					븹();
					for (int count = shapes.Count, i = 0; i < count; i++)
					{
						sg_퐮 control = shapes[i].bwk;
						Validate(control);
						control.빏(value);
					}
					shapes.쳶(sg_왣.뺑);
				}
			}
			public double Min
			{
				get
				{
					븹();
					sg_퐮 control = shapes[0].bwk;
					Validate(control);
					return control.뾎();
				}
				set
				{
					븹();
					for (int count = shapes.Count, i = 0; i < count; i++)
					{
						sg_퐮 control = shapes[i].bwk;
						Validate(control);
						control.빏(value);
					}
					shapes.쳶(sg_왣.뺑);
				}
			}
			public double Max
			{
				get
				{
					븹();
					sg_퐮 control = shapes[0].bwk;
					Validate(control);
					return control.뾙();
				}
				set
				{
					븹();
					for (int count = shapes.Count, i = 0; i < count; i++)
					{
						sg_퐮 control = shapes[i].bwk;
						Validate(control);
						control.빚(value);
					}
					shapes.쳶(sg_왣.뺑);
				}
			}
			public double LargeChange
			{
				get
				{
					븹();
					sg_퐮 control = shapes[0].bwk;
					Validate(control);
					return control.뾃();
				}
				set
				{
					븹();
					for (int count = shapes.Count, i = 0; i < count; i++)
					{
						sg_퐮 control = shapes[i].bwk;
						Validate(control);
						control.비(value);
					}
					shapes.쳶(sg_왣.뺑);
				}
			}
			public double SmallChange
			{
				get
				{
					븹();
					sg_퐮 control = shapes[0].bwk;
					Validate(control);
					return control.뽸();
				}
				set
				{
					븹();
					for (int count = shapes.Count, i = 0; i < count; i++)
					{
						sg_퐮 control = shapes[i].bwk;
						Validate(control);
						control.븹(value);
					}
					shapes.쳶(sg_왣.뺑);
				}
			}
			public double Value
			{
				get
				{
					븹();
					sg_퐮 control = shapes[0].bwk;
					Validate(control);
					return control.뺽(true);
				}
				set
				{
					븹();
					for (int count = shapes.Count, i = 0; i < count; i++)
					{
						sg_퐮 control = shapes[i].bwk;
						Validate(control);
						control.븹(value, true);
					}
					shapes.쳶(sg_왣.뺑);
				}
			}
			public void AddItem(string text)
			{
				븹();
				for (int count = shapes.Count, i = 0; i < count; i++)
				{
					sg_퐮 control = shapes[i].bwk;
					Validate(control);
					control.빏(text);
				}
				shapes.쳶(sg_왣.뺑);
			}
			public void AddItem(string text, int index)
			{
				븹();
				for (int count = shapes.Count, i = 0; i < count; i++)
				{
					sg_퐮 control = shapes[i].bwk;
					Validate(control);
					control.븹(text, index);
				}
				shapes.쳶(sg_왣.뺑);
			}
			public void RemoveAllItems()
			{
				븹();
				for (int count = shapes.Count, i = 0; i < count; i++)
				{
					sg_퐮 control = shapes[i].bwk;
					Validate(control);
					control.뽭();
				}
				shapes.쳶(sg_왣.뺑);
			}
			public void RemoveItem(int index, int count)
			{
				븹();
				for (int shapeCount = shapes.Count, i = 0; i < shapeCount; i++)
				{
					sg_퐮 control = shapes[i].bwk;
					Validate(control);
					control.비(index, count);
				}
				shapes.쳶(sg_왣.뺑);
			}

			internal ajp(sg_퐂 owner, bool skip)
			{
				shapes = owner;
				skipValidation = skip;
			}
			
			/// <summary>
			/// Returns the single cell that the first control reports as linked, or null if it
			/// reports none.
			/// </summary>
			internal IRange 비()
			{
				sg_썀 worksheet;
				int row;
				int column;
				if (shapes[0].bwk.븹(out worksheet, out row, out column))
				{
					return worksheet.Cells[row, column];
				}
				return null;
			}
			
			internal void 븹()
			{
				((sg_폖)shapes).빻();
			}
			
			void Validate(sg_퐮 control)
			{
				if (!skipValidation)
				{
					control.뺑();
				}
			}
		} // class ajp
		
		/// <summary>
		/// Group-shapes view over one child list. Every access first calls the list's `뺧()`, which
		/// runs the worksheet's `삡()`.
		/// </summary>
		internal class ajq : SpreadsheetGear.Shapes.IGroupShapes
		{
			readonly sg_팦.eu.ajr shapes;
			public int Count
			{
				get
				{
					븹();
					return shapes.뻴();
				}
			}
			
			public IShapeRange Range
			{
				get
				{
					븹();
					return shapes.뺑();
				}
			}
			
			public IShape this[int index]
			{
				get
				{
					븹();
					return shapes.빏(index);
				}
			}
			
			public IShape this[string name]
			{
				get
				{
					븹();
					return shapes.븹(name);
				}
			}

			internal ajq(sg_팦.eu.ajr owner)
			{
				shapes = owner;
			}
			
			internal void 븹()
			{
				shapes.뺧();
			}
		} // class ajq
		
		internal partial class ajr
		{
			int gmi;
			int gmj;
			int gmk;
			int gml;
			int gmm;
			int gmn;
			/// <summary>
			/// `gmq` and `gmn` cache the last node reached by the indexer and its position, so
			/// nearby lookups are short walks.
			/// </summary>
			sg_팦.eu gmo;
			sg_팦.eu gmp;
			sg_팦.eu gmq;
			sg_팦.eu gmr;
			int gms;
			sg_팦.eu gmt;
			sg_팦.eu.ajr gmu;
			sg_팦.eu.ev.ew gmv;
			sg_팦.eu.ajr.ajt gmw;
			internal int 뻴()
			{
				return gmk;
			}

			internal sg_팦.eu 뻩()
			{
				return gmr;
			}

			internal int 뻞()
			{
				return gms;
			}
			
			/// <summary>
			/// Starts from the cached node, or from the head if there is none, and jumps to the
			/// nearer end when the gap is over half the count. E.g. with 10 shapes, cursor at 2 and
			/// index 9, the gap 7 exceeds 5, so it jumps to the tail at 9.
			/// </summary>
			internal sg_팦.eu this[int index]
			{
				get
				{
					sg_팦.eu shape = gmq;
					int position = gmn;
					if (shape == null)
					{
						shape = gmr;
						position = 0;
					}
					while (true)
					{
						int distance = index - position;
						if (distance == 0)
						{
							return shape;
						}
						if (distance > 0)
						{
							if (distance > 뻴() >> 1)
							{
								shape = gmt;
								position = 뻴() - 1;
								continue;
							}
							do
							{
								shape = shape.bwb;
								position++;
							}
							while (position != index);
							break;
						}
						if (-distance > 뻴() >> 1)
						{
							shape = gmr;
							position = 0;
							continue;
						}
						do
						{
							shape = shape.bwc;
							position--;
						}
						while (position != index);
						break;
					}
					// The cache is updated only after a walk; a jump that lands exactly on the
					// index returns before this point.
					gmq = shape;
					gmn = position;
					return shape;
				}
			}
			
			/// <summary>
			/// Fills `result` with the `ajs.븹` shapes first and the `ajs.비` shapes after them, each
			/// group in list order, so the second layer always comes last.
			/// </summary>
			internal void 븹(List<sg_팦.eu> result)
			{
				int count = 빏();
				int regularCount = count - gml;
				result.Capacity = count;
				if (regularCount != 0)
				{
					for (sg_팦.eu shape = gmr; shape != null; shape = shape.bwb)
					{
						if (빏(shape) == sg_팦.eu.ajr.ajs.븹)
						{
							result.Add(shape);
						}
					}
				}
				if (gml != 0)
				{
					for (sg_팦.eu shape = gmr; shape != null; shape = shape.bwb)
					{
						if (빏(shape) == sg_팦.eu.ajr.ajs.비)
						{
							result.Add(shape);
						}
					}
				}
			}
			
			/// <summary>
			/// Searches only this level's shapes, not their children, and returns the first whose
			/// `비(name)` is true, or null.
			/// </summary>
			internal sg_팦.eu this[string name]
			{
				get
				{
					for (sg_팦.eu shape = gmr; shape != null; shape = shape.bwb)
					{
						if (shape.비(name))
						{
							return shape;
						}
					}
					return null;
				}
			}
			
			/// <summary>
			/// Assigns `created` before anything else, so the caller's variable holds the new list
			/// right away; the copy routine relies on this.
			/// </summary>
			internal ajr(sg_팦.eu.ev.ew owner, sg_팦.eu.ajr parent, ref sg_팦.eu.ajr created)
			{
				created = this;
				gmv = owner;
				gmu = parent;
			}
			
			sg_팦.eu.ev.ew 뻓()
			{
				return gmv;
			}
			
			internal sg_쾶 뻈()
			{
				return (object)뻓() as sg_쾶;
			}
			
			internal sg_썀 뺽()
			{
				return 뻓().뺲();
			}
			
			internal void 뺲()
			{
				for (sg_팦.eu shape = gmr; shape != null; shape = shape.bwb)
				{
					shape.빚();
				}
			}
			
			/// <summary>
			/// Reads, in stream order, row, column, anchor kind and shape id, then an optional
			/// formula. The formula bytes are consumed even when the id matches no shape, which
			/// keeps the reader in place for the next record.
			/// </summary>
			internal void 븹(sg_쎂 reader)
			{
				sg_쌪.븹 context = reader.뻓();
				int row = ((sg_썷)reader).빰();
				int column = ((sg_썷)reader).빰();
				sg_푻.anv kind = (sg_푻.anv)((sg_썷)reader).빰();
				ushort shapeId = ((sg_썷)reader).빰();
				reader.dcx.뺲(0);
				string formula = "";
				sg_팦.eu shape;
				if (reader.뽁() != 0)
				{
					int formulaLength = ((sg_썷)reader).빰();
					int formulaOptions = ((sg_썷)reader).뺲();
					reader.빏(formulaLength, formulaOptions, ref reader.dcx);
					formula = reader.dcx.ToString();
				}
				shape = context.bnu(shapeId);
				if (shape != null)
				{
					// Calls `reader.야()` when `sg_웆.빚` rejects the row and column pair; the anchor
					// is still applied afterwards.
					if (!sg_웆.빚(row, column))
					{
						reader.야();
					}
					sg_푻 anchor = shape.섄();
					shape.빥();
					anchor.븹(row, column, kind, formula);
					븹(shape, true);
				}
			}
			
			/// <summary>
			/// Appends at the tail, or makes the shape both head and tail when the list is empty.
			/// The `비` call gets 1 for a shape without children, or its child list's `뻞()` plus
			/// one.
			/// </summary>
			internal void 뺧(sg_팦.eu shape)
			{
				if (gmr != null)
				{
					gmt.bwb = shape;
					shape.bwc = gmt;
					gmt = shape;
				}
				else
				{
					gmr = gmt = shape;
				}
				gmk++;
				비(shape.bwe == null ? 1 : shape.bwe.뻞() + 1);
				븹(shape, 1);
			}
			
			/// <summary>
			/// Steps `position` places from the head; a position past the end leaves `next` null,
			/// so the shape is appended.
			/// </summary>
			internal void 비(sg_팦.eu shape, int position)
			{
				sg_팦.eu next = gmr;
				for (; position != 0 && next != null; position--, next = next.bwb)
				{
				}
				비(shape, next);
			}
			
			/// <summary>
			/// Inserts `shape` before `next`, where null means the end. A shape with `뾯()` set,
			/// placed before a `뾃()` shape, is marked `ajs.비` and counted in `gml`.
			/// </summary>
			internal void 비(sg_팦.eu shape, sg_팦.eu next)
			{
				gmk++;
				비(shape.bwe == null ? 1 : shape.bwe.뻞() + 1);
				if (shape.뾯() && next != null && next.뾃())
				{
					shape.bwt = sg_팦.eu.ajr.ajs.비;
					gml++;
				}
				else
				{
					븹(shape, 1);
				}
				븹(shape, next);
			}
			
			/// <summary>
			/// Ungroups `group` in place, splicing its children right after it: A, G(x, y), B
			/// becomes A, G, x, y, B, and the count goes from 3 to 5. The group node stays in the
			/// list and loses its child list.
			/// </summary>
			internal void 뺜(sg_팦.eu group)
			{
				sg_팦.eu.ajr children = group.bwe;
				int childCount = children.gmk;
				if (group.뾃())
				{
					gml += children.gml;
				}
				children.gmr.bwc = group;
				sg_팦.eu next = group.bwb;
				if (next != null)
				{
					next.bwc = children.gmt;
					children.gmt.bwb = next;
				}
				else
				{
					gmt = children.gmt;
				}
				group.bwb = children.gmr;
				group.bwe = null;
				gmk += childCount;
			}
			
			/// <summary>
			/// Moves the shape one step toward the end by reinserting it before the shape two
			/// places ahead; e.g. A, S, B, C becomes A, B, S, C. A null target means the end.
			/// </summary>
			internal void 뺑(sg_팦.eu shape)
			{
				if (shape.bwb != null)
				{
					sg_팦.eu target = shape.bwb.bwb;
					븹(shape);
					븹(shape, target);
				}
			}
			
			/// <summary>
			/// Moves the shape to the end; a shape already last is left alone.
			/// </summary>
			internal void 뺆(sg_팦.eu shape)
			{
				if (shape.bwb != null)
				{
					븹(shape);
					븹(shape, (sg_팦.eu)null);
				}
			}
			
			internal void 뺧()
			{
				뺽().삡();
			}
			
			/// <summary>
			/// Depth-first walk: each matching shape is written at `result[count]` before its
			/// children are searched, so `result` must have room for every match.
			/// </summary>
			internal void 븹(sg_푥 range, sg_팦.eu[] result, ref int count)
			{
				for (sg_팦.eu shape = gmr; shape != null; shape = shape.bwb)
				{
					if (range.븹(shape))
					{
						result[count++] = shape;
					}
					if (shape.뾯())
					{
						shape.뿦().븹(range, result, ref count);
					}
				}
			}
			
			/// <summary>
			/// Gives the top-level shapes' common auto-shape type, or Mixed at the first
			/// difference. It reads the head directly, so the list must not be empty.
			/// </summary>
			internal AutoShapeType 뺜()
			{
				AutoShapeType type = gmr.AutoShapeType;
				if (type != AutoShapeType.Mixed)
				{
					for (sg_팦.eu shape = gmr.bwb; shape != null; shape = shape.bwb)
					{
						if (shape.AutoShapeType != type)
						{
							return AutoShapeType.Mixed;
						}
					}
				}
				return type;
			}
			
			/// <summary>
			/// Takes a snapshot of this level's shapes, in list order, as a shape range owned by
			/// this list's owner.
			/// </summary>
			internal sg_푥 뺑()
			{
				sg_팦.eu[] shapes = new sg_팦.eu[뻴()];
				int i = 0;
				for (sg_팦.eu shape = gmr; shape != null; shape = shape.bwb)
				{
					shapes[i++] = shape;
				}
				sg_팦.eu.ev.ew owner = 뻓();
				IShape[] items = shapes;
				return new sg_푥(owner, items, false);
			}
			
			/// <summary>
			/// Computes the shape's place in the flattened order: the parent's place plus one for a
			/// child, plus one for each earlier shape of the same kind together with that shape's
			/// `뻞()`. E.g. regular A, then group B with `뻞()` = 2, then C puts C at 1 + 3 = 4.
			/// </summary>
			internal int 빻(sg_팦.eu shape)
			{
				sg_팦.eu.ajr.ajs kind = 빚(shape);
				bool isSecondLayer = kind == sg_팦.eu.ajr.ajs.비;
				int position = shape.IsChild ? 빻(shape.bwv) + 1 : 0;
				while ((shape = shape.bwc) != null)
				{
					if (kind == 빚(shape))
					{
						if (shape.bwe != null)
						{
							position += shape.bwe.뻞();
						}
						position++;
					}
					else if (isSecondLayer && shape.bwe != null)
					{
						position += shape.bwe.뻞();
					}
				}
				// Shapes marked `ajs.비` come after every regular shape, so the regular count `빏()
				// - gml` is added to their place.
				if (isSecondLayer)
				{
					position += 빏() - gml;
				}
				return position;
			}
			
			/// <summary>
			/// Moves the shape one step toward the head by reinserting it before its previous
			/// neighbour.
			/// </summary>
			internal void 빰(sg_팦.eu shape)
			{
				if (shape.bwc != null)
				{
					sg_팦.eu target = shape.bwc;
					븹(shape);
					븹(shape, target);
				}
			}

			/// <summary>
			/// Moves the shape to the head; a shape already first is left alone.
			/// </summary>
			internal void 빥(sg_팦.eu shape)
			{
				if (shape.bwc != null)
				{
					븹(shape);
					븹(shape, gmr);
				}
			}
			
			/// <summary>
			/// Builds a new list through the constructor's `ref` and appends a copy of each shape
			/// that `촁()` does not exclude, keeping the original order.
			/// </summary>
			internal sg_팦.eu.ajr 븹(sg_팦.eu.ev shapes, sg_팦.eu.ajr parent, sg_팦.eu group, ref sg_팦.eu.ajr copy)
			{
				new sg_팦.eu.ajr(shapes.뽌(), parent, ref copy);
				for (sg_팦.eu shape = gmr; shape != null; shape = shape.bwb)
				{
					if (!shape.촁())
					{
						copy.뺧(shape.븹(shapes.뻈(), shapes, group));
					}
				}
				return copy;
			}
			
			/// <summary>
			/// Copies every shape whose anchor `븹` accepts for the given rows and columns, and
			/// records the original, the copy and its place among all shapes. `affected` is created
			/// only when the first match is found.
			/// </summary>
			internal void 븹(int firstRow, int firstColumn, int lastRow, int lastColumn, ref List<sg_팦.eu.akc> affected)
			{
				int index = 0;
				for (sg_팦.eu shape = gmr; shape != null; shape = shape.bwb)
				{
					sg_푻 anchor = shape.섄();
					if (anchor != null && anchor.븹(firstRow, firstColumn, lastRow, lastColumn))
					{
						sg_팦.eu copy = shape.븹(뺽(), (sg_팦.eu.ev)null, (sg_팦.eu)null);
						if (affected == null)
						{
							affected = new List<sg_팦.eu.akc>();
						}
						affected.Add(new sg_팦.eu.akc(shape, copy, index));
					}
					index++;
				}
			}
			
			/// <summary>
			/// Re-marks every shape reached through `뽌()` as `ajs.비` when `뾃()` holds and as
			/// `ajs.븹` otherwise, then resets `gml` to the number marked `ajs.비`.
			/// </summary>
			internal void 뺆()
			{
				int count = 0;
				for (sg_팦.eu shape = gmr; shape != null; shape = shape.뽌())
				{
					sg_팦.eu.ajr.ajs kind = sg_팦.eu.ajr.ajs.븹;
					if (shape.뾃())
					{
						count++;
						kind = sg_팦.eu.ajr.ajs.비;
					}
					shape.bwt = kind;
				}
				gml = count;
			}
			
			/// <summary>
			/// The next link is read before `뿱()` runs, so the walk still continues if that call
			/// changes or clears the shape's links.
			/// </summary>
			internal void 빻()
			{
				for (sg_팦.eu shape = gmr; shape != null;)
				{
					sg_팦.eu next = shape.bwb;
					shape.뿱();
					shape = next;
				}
			}
			
			/// <summary>
			/// Asks each top-level shape in turn and returns the first non-null result, or null;
			/// `빚` and `비(name)` below search the same way.
			/// </summary>
			internal sg_팦.eu 빥(int id)
			{
				for (sg_팦.eu shape = gmr; shape != null; shape = shape.bwb)
				{
					sg_팦.eu found = shape.비(id);
					if (found != null)
					{
						return found;
					}
				}
				return null;
			}
			
			internal sg_팦.eu 빚(int id)
			{
				for (sg_팦.eu shape = gmr; shape != null; shape = shape.bwb)
				{
					sg_팦.eu found = shape.븹(id);
					if (found != null)
					{
						return found;
					}
				}
				return null;
			}
			
			internal sg_팦.eu 비(string name)
			{
				for (sg_팦.eu shape = gmr; shape != null; shape = shape.bwb)
				{
					sg_팦.eu found = shape.븹(name);
					if (found != null)
					{
						return found;
					}
				}
				return null;
			}
			
			internal void 븹(sg_썋.쌉 context)
			{
				for (sg_팦.eu shape = gmr; shape != null; shape = shape.bwb)
				{
					shape.븹(context);
				}
			}
			
			internal void 빰()
			{
				for (sg_팦.eu shape = gmr; shape != null; shape = shape.bwb)
				{
					shape.뻈();
				}
			}
			
			internal void 빥()
			{
				for (sg_팦.eu shape = gmr; shape != null; shape = shape.bwb)
				{
					shape.뺽();
				}
			}
			
			/// <summary>
			/// Hands `action` to each shape's own `븹`, unlike the overload below, which invokes
			/// `action` directly on this level's shapes only.
			/// </summary>
			internal void 비(Action<sg_팦.eu> action)
			{
				for (sg_팦.eu shape = gmr; shape != null; shape = shape.bwb)
				{
					shape.븹(action);
				}
			}
			
			internal void 븹(Action<sg_팦.eu> action)
			{
				for (sg_팦.eu shape = gmr; shape != null; shape = shape.bwb)
				{
					action.Invoke(shape);
				}
			}
			
			internal void 븹(sg_폷 context, sg_즽 settings, bool flag, ref sg_읠 start, ref sg_읠 end)
			{
				for (sg_팦.eu shape = gmr; shape != null; shape = shape.bwb)
				{
					shape.븹(context, settings, flag, ref start, ref end);
				}
			}
		} // class ajr
	} // class eu
} // class sg_팦

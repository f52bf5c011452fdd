/*
 * Tracks shape-parsing state: nodes mapped by name and by id, sg_섚 entries by name, a list of ids
 * with one flag, a stack of cf coordinate frames, and a running id counter. The maps and list are
 * created on first add, and lookups return false while they are absent. 비() creates the stack and
 * pushes a frame, so it must come before 뺽() or pushes. 븹(bool) resets everything for reuse.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using RENNOTIA;
using SG.IO.Packaging;
using _sg = SG.sg_문;

namespace SpreadsheetGear.Windows.Controls
{
	internal class sg_섏
	{
		#region Public Properties

		internal sg_팦.eu.ev.ew 뻈()
		{
			return state;
		}

		internal void 븹(sg_팦.eu.ev.ew value)
		{
			state = value;
		}

		/// <summary>
		/// Needs a frame pushed through 비(); Stack.Peek throws on an empty stack.
		/// </summary>
		internal sg_섏.cf 뺽()
		{
			return frames.Peek();
		}

		internal void 비(sg_팦.eu node)
		{
			primaryNode = node;
		}

		internal void 븹(sg_팦.eu node)
		{
			secondaryNode = node;
		}

		internal bool 뺲()
		{
			return shapeIds != null && shapeIds.Count > 0;
		}

		internal bool 뺧()
		{
			return flagged;
		}

		internal void 비(bool value)
		{
			flagged = value;
		}

		internal bool 뺜()
		{
			return nodesByName != null && nodesByName.Count > 0;
		}

		internal bool 뺑()
		{
			return phantomShapes != null && phantomShapes.Count > 0;
		}

		internal bool 뺆()
		{
			return 빻() != null;
		}

		internal string 빻()
		{
			return lastNodeName;
		}

		internal void 비(string value)
		{
			lastNodeName = value;
		}

		internal int 빰()
		{
			return lastId;
		}

		internal void 빏(int value)
		{
			lastId = value;
		}

		internal string 빥()
		{
			return label;
		}

		internal void 븹(string value)
		{
			label = value;
		}

		#endregion

		#region Methods

		/// <summary>
		/// After a reset to 0, the first call returns 1.
		/// </summary>
		internal int 빚()
		{
			int iRet = 빰() + 1;
			빏(iRet);
			return iRet;
		}

		/// <summary>
		/// Only bInPlace true clears the name and id maps. Every other field and collection is
		/// reset either way.
		/// </summary>
		internal void 븹(bool bInPlace)
		{
			if (bInPlace && ((뺜())))
			{
				nodesByName.Clear();
				nodesById.Clear();
			}

			비((string)null);
			비((sg_팦.eu)null);
			븹((sg_팦.eu)null);
			빏(0);
			비(false);

			if (뺲())
				shapeIds.Clear();

			if (뺑())
				phantomShapes.Clear();
		}

		internal void 빏()
		{
			비((string)null);
			븹((string)null);
		}

		/// <summary>
		/// Duplicates are kept, and the flag can only be turned on here.
		/// </summary>
		internal void 븹(int id, bool flag)
		{
			if (shapeIds == null)
				shapeIds = new List<int>();

			shapeIds.Add(id);

			if (flag)
				비(true);
		}

		internal bool 비(int id)
		{
			return 뺲() && shapeIds.Contains(id);
		}

		/// <summary>
		/// A node already under this name gets 촢() before it is replaced. The id key is node.삡() as
		/// uint.
		/// </summary>
		internal void 븹(string name, sg_팦.eu node)
		{
			if (!(뺜()))
			{
				nodesByName = new Dictionary<string, sg_팦.eu>((System.StringComparer.Ordinal));
				nodesById = new Dictionary<uint, sg_팦.eu>();
			}

			sg_팦.eu @object;
			if (nodesByName.TryGetValue(name, out @object))
				@object.촢();

			nodesByName[name] = node;
			nodesById[(uint)node.삡()] = node;
			비(name);
		}

		/// <summary>
		/// A repeated name makes Dictionary.Add throw.
		/// </summary>
		internal void 븹(sg_섚 phantomShape)
		{
			if (phantomShapes == null)
				phantomShapes = new Dictionary<string , sg_섚>();

			phantomShapes.Add(phantomShape.빚(), phantomShape);
		}

		/// <summary>
		/// Call only after an id has been added, because shapeIds is created lazily.
		/// </summary>
		internal int 븹(int id)
		{
			for (int i = 0; i < shapeIds.Count; i++)
			{
				if (shapeIds[i] == id)
					return i;
			}

			return -1;
		}

		internal void 비()
		{
			if (frames == null)
			 	frames = new Stack<sg_섏.cf>();

			븹(new sg_섏.cf());
		}

		internal void 븹(sg_섏.cf cfVar)
		{
			frames.Push(cfVar);
		}

		internal sg_섏.cf 븹()
		{
			return frames.Pop();
		}

		internal bool 븹(string name, out sg_팦.eu gridNode)
		{
			if (뺜())
				return nodesByName.TryGetValue(name, out gridNode);

			gridNode = null;
			return false;
		}

		internal bool 븹(uint key, out sg_팦.eu gridNode)
		{
			if (뺜())
				return nodesById.TryGetValue(key, out gridNode);

			gridNode = null;
			return false;
		}

		internal bool 븹(string name, out sg_섚 phantomShape)
		{
			if (뺑())
				return phantomShapes.TryGetValue(name, out phantomShape);

			phantomShape = null;
			return false;
		}

		#endregion

		#region Members

		Dictionary<string, sg_팦.eu> nodesByName;
		Dictionary<uint, sg_팦.eu> nodesById;
		Dictionary<string, sg_섚> phantomShapes;

		List<int> shapeIds;

		Stack<sg_섏.cf> frames;

		sg_팦.eu.ev.ew state;
		sg_팦.eu primaryNode;
		sg_팦.eu secondaryNode;
		bool flagged;
		string lastNodeName;
		int lastId;
		string label;

		#endregion

		/// <summary>
		/// Frame with an origin, a size and the last offset, used to turn absolute coordinates into
		/// fractions of the frame.
		/// </summary>
		internal class cf
		{
			internal double 빰()
			{
				return offsetX;
			}

			internal void 빰(double value)
			{
				offsetX = value;
			}

			internal double 빥()
			{
				return offsetY;
			}

			internal void 빥(double value)
			{
				offsetY = value;
			}

			internal double 빚()
			{
				return originX;
			}

			internal void 빚(double value)
			{
				originX = value;
			}

			internal double 빏()
			{
				return originY;
			}

			internal void 빏(double value)
			{
				originY = value;
			}

			internal double 비()
			{
				return width;
			}

			internal void 비(double value)
			{
				width = value;
			}

			internal double 븹()
			{
				return height;
			}

			internal void 븹(double value)
			{
				height = value;
			}

			#region Public Methods

			internal void 비(sg_셆 source)
			{
				double x, y;
				source.비(out x, out y, true);
				비(x, y);
			}

			internal void 븹(sg_셆 source)
			{
				double width, height;
				source.븹(out width, out height, true);
				븹(width, height);
			}

			internal void 비(sg_팦.eu node, sg_셆 source)
			{
				double x, y;
				source.비(out x, out y, true);
				비(node, x, y);
			}

			internal void 븹(sg_팦.eu node, sg_셆 source)
			{
				double width, height;
				source.븹(out width, out height, true);
				븹(node, width, height);
			}

			/// <summary>
			/// With origin (100,50) and size 200×100, the point (150,75) gives offsets 50 and 25
			/// and fractions 0.25 and 0.25. A zero size gives 0 instead of dividing.
			/// </summary>
			internal void 비(sg_팦.eu node, double x, double y)
			{
				sg_팦.eu.ajf cpVar = node.븹();
				빰(x - 빚());
				빥(y - 빏());
				cpVar.빚(비() > 0 ? 빰() / 비() : 0);
				cpVar.빏(븹() > 0 ? 빥() / 븹() : 0);
			}

			/// <summary>
			/// Uses the offsets from the preceding 비 call, so that call must come first. Continuing
			/// the example, a 100×50 size gives (50+100)/200=0.75 and (25+50)/100=0.75.
			/// </summary>
			internal void 븹(sg_팦.eu node, double width, double height)
			{
				sg_팦.eu.ajf cpVar = node.븹();
				cpVar.비(비() > 0 ? (빰() + width) / 비() : 0);
				cpVar.븹(븹() > 0 ? (빥() + height) / 븹() : 0);
				cpVar.븹();
			}

			internal void 비(double x, double y)
			{
				빚(x);
				빏(y);
			}

			internal void 븹(double width, double height)
			{
				비(width);
				븹(height);
			}
			#endregion

			#region Member

			double offsetX;
			double offsetY;
			double originX;
			double originY;
			double width;
			double height;

			#endregion
		}
	}
}

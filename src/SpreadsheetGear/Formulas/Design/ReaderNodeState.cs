/*
 * Tracks one pass that builds sg_狟 nodes: root, current, pending, first and last nodes, plus
 * active, start, end, pending and complete flags. Begin installs a new root and clears the other
 * node links and the end flag, but leaves active, startSeen, isPending and isComplete as they are.
 * Reset clears every node and flag and sets active from its argument. PartXmlReader hands out the
 * package's instance through GetNodeState.
 */
#define SKIP_INLINEARRAY_NULLCHECK
#pragma warning disable IDE0049 // Name can be simplified
#pragma warning disable IDE1006 // Naming Styles
using System;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;
#nullable disable
using s16 = System.Int16;
using u16 = System.UInt16;
namespace SpreadsheetGear.Formulas.Design
{
	internal class ReaderNodeState
	{
		#region Helpers
		internal void Begin( sg_狟 root )
		{
			rootNode = root;

			currentNode = null;

			pendingNode = lastNode = firstNode = null;
			endSeen = false;
		}

		/// <summary>
		/// Clears only the flag; pendingNode keeps its value.
		/// </summary>
		internal void ClearPending()
		{
			isPending = false;
		}
		/// <summary>
		/// Unlike Begin, this also clears rootNode, startSeen, isPending and isComplete.
		/// </summary>
		internal void Reset( bool isActive )
		{
			active = isActive;

			isComplete = isPending = false;
			startSeen = endSeen = false;
			pendingNode = lastNode = firstNode = rootNode = currentNode = null;
		}
		[SpecialName]
		internal bool IsActive() { return active; }
		[SpecialName]
		internal bool EndSeen() { return endSeen; }
		[SpecialName]
		internal void SetEndSeen( bool value ) { endSeen = value; }
		[SpecialName]
		internal bool StartSeen() { return startSeen; }
		[SpecialName]
		internal void SetStartSeen( bool value ) { startSeen = value; }
		[SpecialName]
		internal bool IsPending() { return isPending; }
		[SpecialName]
		internal void SetPending( bool value ) { isPending = value; }
		[SpecialName]
		internal bool IsComplete() { return isComplete; }
		[SpecialName]
		internal void SetComplete( bool value ) { isComplete = value; }
	
		[SpecialName]
		internal sg_狟 GetRootNode()
		{
			return rootNode;
		}
	
		[SpecialName]
		internal sg_狟 GetCurrentNode()
		{
			return currentNode;
		}
	
		[SpecialName]
		internal void SetCurrentNode( sg_狟 value )
		{
			currentNode = value;
		}
	
		[SpecialName]
		internal sg_狟 GetPendingNode()
		{
			return pendingNode;
		}
	
		[SpecialName]
		internal void SetPendingNode( sg_狟 value )
		{
			pendingNode = value;
		}
	
		[SpecialName]
		internal sg_狟 GetFirstNode()
		{
			return firstNode;
		}
	
		[SpecialName]
		internal void SetFirstNode( sg_狟 value )
		{
			firstNode = value;
		}
	
		[SpecialName]
		internal sg_狟 GetLastNode()
		{
			return lastNode;
		}
	
		[SpecialName]
		internal void SetLastNode( sg_狟 value )
		{
			lastNode = value;
		}
		#endregion

		#region member variables
		/// <summary>
		/// firstNode and lastNode change only through their setters, Begin and Reset, and both are
		/// null after Begin or Reset.
		/// </summary>
		sg_狟 firstNode;
		sg_狟 lastNode;
		sg_狟 rootNode;
		sg_狟 currentNode;
		sg_狟 pendingNode;
		bool active;
		bool startSeen;
		bool endSeen;
		bool isPending;
		bool isComplete;
		#endregion
	}
}

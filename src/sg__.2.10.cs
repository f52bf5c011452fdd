/*
 * Keeps a linked list of entries, each of which can yield an sg_槨 listener through 査(out), and
 * prunes entries lazily during walks. First and Next both go through SkipReleased. SkipReleased
 * removes every entry whose 査 returns false, and each removal also calls into the container. Built
 * on this walk are accessors for the first live listener, the first listener whose own 査 is true,
 * and a pass that calls 梔 on each live listener. The async 査 forwards its arguments to the live
 * listeners in list order.
 */
using System;
using System.Threading.Tasks;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Xml.Serialization;

	internal class sg_橎
	{
		private sg_樬 container;

		private LinkedList<sg_泃<sg_槨>> entries;

		private sg_槨 primary;

		internal sg_橎(sg_樬 A_0)
		{
			container = A_0;
			entries = new LinkedList<sg_泃<sg_槨>>();
		}

		[SpecialName]
		internal sg_槨 栌()
		{
			sg_槨 listener;
			First(out listener);
			return listener;
		}

		[SpecialName]
		internal sg_榓 栝()
		{
			sg_槨 listener;
			LinkedListNode<sg_泃<sg_槨>> linkedListNode = First(out listener);
			while (linkedListNode != null)
			{
				if (((sg_榓)listener).査())
				{
					return (sg_榓)listener;
				}
				linkedListNode = Next(linkedListNode, out listener);
			}
			return null;
		}

		[SpecialName]
		internal bool 栮()
		{
			return 栌() != null;
		}

		[SpecialName]
		internal LinkedList<sg_泃<sg_槨>> 栿()
		{
			return entries;
		}

		[SpecialName]
		internal sg_槨 桐()
		{
			return primary;
		}

		internal void 桡()
		{
			sg_槨 listener;
			LinkedListNode<sg_泃<sg_槨>> linkedListNode = First(out listener);
			while (linkedListNode != null)
			{
				listener.梔();
				linkedListNode = Next(linkedListNode, out listener);
			}
		}

		/// <summary>
		/// A node taken out of its list has a null List. Next relies on this to restart from the
		/// head when the current node was pruned.
		/// </summary>
		internal bool 栌(LinkedListNode<sg_泃<sg_槨>> A_0)
		{
			return A_0.List != null;
		}

		private LinkedListNode<sg_泃<sg_槨>> First(out sg_槨 A_0)
		{
			return SkipReleased(entries.First, out A_0);
		}

		private LinkedListNode<sg_泃<sg_槨>> Next(LinkedListNode<sg_泃<sg_槨>> A_0, out sg_槨 A_1)
		{
			return SkipReleased((!栌(A_0)) ? entries.First : A_0.Next, out A_1);
		}

		private LinkedListNode<sg_泃<sg_槨>> SkipReleased(LinkedListNode<sg_泃<sg_槨>> A_0, out sg_槨 A_1)
		{
			while (A_0 != null)
			{
				if (A_0.Value.査(out A_1))
				{
					return A_0;
				}
				// The successor is read before removal, because a removed node no longer links to
				// its neighbours.
				LinkedListNode<sg_泃<sg_槨>> next = A_0.Next;
				Remove(A_0);
				A_0 = next;
				// If the saved successor is no longer in the list after Remove returns, scanning
				// restarts from the head.
				if (A_0 != null && !栌(A_0))
				{
					A_0 = entries.First;
				}
			}
			A_1 = null;
			return null;
		}

		private void Remove(LinkedListNode<sg_泃<sg_槨>> A_0)
		{
			entries.Remove(A_0);
			Container().樛();
			Container().棺().梃();
		}

		internal async Task 査(sg_芾 A_0, object A_1, sg_樽 A_2)
		{
			LinkedListNode<sg_泃<sg_槨>> node = First(out sg_槨 listener);
			while (node != null)
			{
				// Skips the listener that A_2.梥 returns. That call returns null when no owner was
				// ever assigned to A_2.
				if (listener != A_2.梥())
				{
					// Each call is awaited before moving to the next node, so listeners are
					// handled one at a time.
					await sg_苏.栌(listener.査(A_0, A_1, A_2));
				}
				node = Next(node, out listener);
			}
		}

		[SpecialName]
		private sg_樬 Container()
		{
			return container;
		}
	}

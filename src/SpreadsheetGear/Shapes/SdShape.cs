/*
 * Provides a reference-counted base for shape records and a container that pools and serializes
 * them. The counter base.査 is also the value GetID returns. AddRef registers a shape with its
 * container on the first reference, and Release unregisters it when the count returns to zero,
 * with OnAdd and OnRemove as hooks. The container hands out shapes from a one-slot free cache and
 * deduplicates copies through 桲. During serialization it numbers shapes in the order
 * CommitPendingChanges reaches them, after BeginSerializeShapes resets every marker.
 */
namespace SpreadsheetGear.Shapes
{
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using S = SpreadsheetGear;

	internal abstract class SdShape<T, TContainer> : sg_瑄<T>, sg_琳, sg_琢
		where T : SdShape<T, TContainer>, sg_獸<T>, sg_琳, sg_琢
		where TContainer : SdShape<T, TContainer>.SdShapeContainer
	{
		private TContainer m_container;

		internal abstract T Self();

		public override int GetHashCode() { return base.GetHashCode(); }
		public override bool Equals(object obj) { return base.Equals(obj); }

		internal SdShape(TContainer container)
        {
			this.m_container = container;
		}

		internal uint GetID() { return base.査; }
		internal uint GetCurrentID() { return base.査; }

		internal sg_疇 SerializationManager { get { return m_container.DocumentSerializer; } }
		internal int StartOffset { get { return 澍(); } }
		internal int Offset { get { return 澍(); } }
		internal sg_犛 GetShapeCollection() { return m_container.ShapeCollection; }
		internal T GetInstantiatedShape() { return 栮; }
		/// <summary>
		/// Does nothing unless ShapeSetSite.槹() is true. Otherwise it links the instance, registers
		/// this shape with the site, and takes a reference that sg_琢.査 later releases.
		/// </summary>
		internal void SetInstantiatedShape(T instantiatedShape)
		{
			if (ShapeSetSite.槹())
			{
				栮 = instantiatedShape;
				ShapeSetSite.査((sg_琢)this);
				instantiatedShape.AddRef();
			}
		}
		internal TContainer GetContainer() { return m_container; }
		internal sg_灻 ShapeSerializer { get { return m_container.ShapeSerializer; } }
		internal sg_督 ShapeSetSite { get { return m_container.ShapeSetSite; } }

		internal void AddRef()
		{
			uint count = base.査;
			base.査 = count + 1u;
			if (count == 0u)
			{
				m_container.梃(Self());
				OnAdd();
			}
		}
		internal void InvalidateCount() { m_container.InvalidateCount(); }
		/// <summary>
		/// Zeroes the count and unregisters the shape, returning the old value so RestoreID can
		/// restore both. A zero count is returned with no unregister.
		/// </summary>
		internal uint ReleaseID()
		{
			uint id = base.査;
			if (id != 0)
			{
				base.査 = 0u;
				m_container.梥(Self());
			}
			return id;
		}
		internal void RestoreID(uint id)
		{
			if (id != 0)
			{
				base.査 = id;
				m_container.梃(Self());
			}
		}
		
		internal virtual void OnAdd() {}
		/// <summary>
		/// Expects a positive count. Going from 1 to 0 unregisters the shape, calls OnRemove and
		/// clears the flag that SetHasValueChanged sets.
		/// </summary>
		internal void Release()
		{
			uint count = base.査 - 1u;
			base.査 = count;
			if (count == 0u)
			{
				m_container.梥(Self());
				OnRemove();
				this.栌 = false;
			}
		}
		internal virtual void OnRemove() {}

		protected void SetHasValueChanged() { this.栌 = true; }

		internal void CommitPendingChanges(List<T> shapes)
		{
			// 0xFFFF is ushort.MaxValue, the value BeginSerializeShapes writes to each shape's 栝.
			// Only a shape still holding it is given an index and added to the list.
			if (澍() == 0xFFFF)
			{
				GetContainer().AssignSerializeIndex(Self());
				shapes.Add(Self());
			}
		}

		#region sg_琳 Members
		void sg_琳.査() { AddRef(); }
		void sg_琳.栌() { Release(); }
		uint sg_琳.栝() { return GetID(); }
		#endregion sg_琳 Members

		#region sg_琢 Members
		void sg_琢.査()
		{
			栮.Release();
			栮 = default(T);
		}
		#endregion sg_琢 Members

		internal abstract class SdShapeContainer : sg_玉<T>.rk
		{
			private ushort m_countForSerializer;
			private T m_freeShape;
			private readonly sg_灻 m_serializer;
			internal abstract T NewShape();

			internal SdShapeContainer(sg_灻 serializer, int blockSize) : base(blockSize) { m_serializer = serializer; }
			internal sg_犛 ShapeCollection { get { return m_serializer.樛(); } }
			internal sg_疇 DocumentSerializer { get { return m_serializer.樽(); } }
			internal sg_灻 ShapeSerializer { get { return m_serializer; } }
			internal sg_督 ShapeSetSite { get { return m_serializer.bpy; } }

			internal SdShape<T, TContainer> Cast(T shape) { return shape; }

			internal void For(Action<T> action)
			{
				T[] array = ToSortedArray();
				for (int i = 0; i < array.Length; ++i)
					action(array[i]);
			}

			/// <summary>
			/// Orders by GetID descending, which is the reference count, so counts 5, 2, 9 come out
			/// as 9, 5, 2. Arrays with zero or one element skip the sort.
			/// </summary>
			internal T[] ToSortedArray()
			{
				T[] array = 検();
				if (array.Length > 1)
					sg_癵.査<T>(array, 0, array.Length, s_comparer, true);
				return array;
			}

			internal void InvalidateCount() { m_serializer.楱(); }

			internal void FinishSerializeShape() {}

			internal void BeginSerializeShapeChildsAndNames() { FinishSerializeShape(); }

			internal void BeginSerializeShapes()
			{
				base.栌(delegate (T shape) { ((sg_瑄<T>)shape).栝 = ushort.MaxValue; });
				m_countForSerializer = 0;
			}

			/// <summary>
			/// Reuses the instance already linked to the source. Otherwise it copies the source
			/// into this container, swaps the copy for an equal existing shape if one is found, and
			/// links the result to the source.
			/// </summary>
			internal T AddNewShapeToSerialize(T shape)
			{
				SdShape<T, TContainer> source = Cast(shape);
				T instance = source.GetInstantiatedShape();
				if (instance == null)
				{
					instance = FindOrNewInstance(NewCopy(shape));
					source.SetInstantiatedShape(instance);
				}
				return instance;
			}

			/// <summary>
			/// The free slot holds at most one shape and is emptied on use; DisposeShape and
			/// FindOrNewInstance each overwrite it.
			/// </summary>
			internal T AddNew()
			{
				T shape = m_freeShape;
				m_freeShape = default(T);
				if (shape == null)
					shape = NewShape();
				return shape;
			}

			internal T NewCopy(T source)
			{
				T shape = AddNew();
				shape.椭(source);
				return shape;
			}

			internal void DisposeShape(T shape)
			{
				shape.検();
				m_freeShape = shape;
			}

			/// <summary>
			/// When 桲 finds an equal shape, the candidate is cleared through 検() and parked in the
			/// free slot for the next AddNew.
			/// </summary>
			internal T FindOrNewInstance(T shape)
			{
				T existing = 桲(shape);
				if (existing != null)
				{
					shape.検();
					m_freeShape = shape;
					return existing;
				}
				return shape;
			}

			/// <summary>
			/// A shape already owned by this container is returned unchanged; a shape from another
			/// container is copied in.
			/// </summary>
			internal T CopyShape(T shape)
			{
				if ((object)Cast(shape).m_container == (object)this)
					return shape;
				return AddNewShapeToSerialize(shape);
			}

			/// <summary>
			/// The post-increment numbers shapes 0, 1, 2 in call order after BeginSerializeShapes
			/// resets the counter.
			/// </summary>
			internal void AssignSerializeIndex(T shape)
			{
				((sg_瑄<T>)shape).梃(m_countForSerializer++);
			}

			private static IdIndexComparer s_comparer = new IdIndexComparer();

			private class IdIndexComparer : IComparer<T>
			{
				int IComparer<T>.Compare(T shape1, T shape2)
				{
					uint id1 = shape1.GetID();
					uint id2 = shape2.GetID();
					if (id1 > id2) return -1;
					if (id1 < id2) return 1;
					return 0;
				}
			}
		}
	}
}

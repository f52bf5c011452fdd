/// <summary>
/// Abstract base for visual elements holding a flags field whose Labels bit SetLabels sets or
/// clears without touching the other bits. The constructor calls virtual Initialize, so subclass
/// overrides run before their own constructor bodies. The nested Group and Section classes each
/// report their own element type, and GetEffectiveElementType defaults to GetElementType.
/// </summary>
internal abstract class VisualElement
{
	ElementFlags flags;

	internal VisualElement()
	{
		this.Initialize();
	}

	internal void SetLabels(bool value)
	{
		if (!value)
		{
			this.flags = this.flags & ~ElementFlags.Labels;
		}
		else
		{
			this.flags = this.flags | ElementFlags.Labels;
		}
	}

	internal abstract ElementType GetElementType();

	internal virtual ElementType GetEffectiveElementType()
	{
		return this.GetElementType();
	}

	internal virtual void Initialize()
	{
	}

	internal abstract class Group : VisualElement
	{
		internal override ElementType GetElementType()
		{
			return ElementType.Group;
		}

		protected Group()
		{
		}

		internal abstract class Section : Group
		{
			internal override ElementType GetElementType()
			{
				return ElementType.Section;
			}

			protected Section()
			{
			}
		}
	}
}
